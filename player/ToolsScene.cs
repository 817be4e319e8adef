using UnityEngine;
using static SOLNETIA.Player.SceneKit;

namespace SOLNETIA.Player
{
    public static class ToolsScene
    {
        public static void Build()
        {
        }
    }
}
