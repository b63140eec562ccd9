// Stand-in for the MakeupPage scene.
using UnityEngine;
using static Player.Build;

namespace Player
{
    public static class MakeupScene
    {
        public static void Register()
        {
        }
    }
}
