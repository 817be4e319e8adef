using UnityEngine;
using static SOLNETIA.Player.SceneKit;

namespace SOLNETIA.Player
{
    public static class MenuScene
    {
        public static void Build()
        {
        }
    }
}
