using UnityEngine;
using static SOLNETIA.Player.SceneKit;

namespace SOLNETIA.Player
{
    public static class AircraftScene
    {
        public static void Build()
        {
        }
    }
}
