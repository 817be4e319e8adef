using System.Linq;
using SOLNETIA.Player;
using UnityEngine;

namespace SOLNETIA.Tests
{
    /// <summary>Starts the game through the player's scenes, unpaced, and drives it as the player's commands do.</summary>
    public static class Play
    {
        public static void Main(float seconds = 1)
        {
            Game.Paced = false;
            Game.Start(Scenes.Main);
            Game.Wait(seconds);
        }

        public static string Run(string commands) => string.Concat(commands.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).Select(Program.Run));
        public static GameObject Find(string name) => SceneKit.Find(name);
        public static string Screen() => ScreenPrinter.Print();
    }
}
