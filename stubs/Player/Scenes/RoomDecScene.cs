// Stand-in for the RoomDecPage scene.
using UnityEngine;
using static Player.Build;

namespace Player
{
    public static class RoomDecScene
    {
        public static void Register()
        {
        }
    }
}
