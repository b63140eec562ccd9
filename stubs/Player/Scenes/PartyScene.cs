// Stand-in for the PartyPage scene.
using UnityEngine;
using static Player.Build;

namespace Player
{
    public static class PartyScene
    {
        public static void Register()
        {
        }
    }
}
