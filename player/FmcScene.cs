using UnityEngine;
using static SOLNETIA.Player.SceneKit;

namespace SOLNETIA.Player
{
    public static class FmcScene
    {
        public static void Build()
        {
        }
    }
}
