// Stand-in for the SpaPage scene.
using UnityEngine;
using static Player.Build;

namespace Player
{
    public static class SpaScene
    {
        public static void Register()
        {
        }
    }
}
