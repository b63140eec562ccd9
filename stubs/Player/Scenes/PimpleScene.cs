// Stand-in for the PimpleTreatmentPage scene.
using UnityEngine;
using static Player.Build;

namespace Player
{
    public static class PimpleScene
    {
        public static void Register()
        {
        }
    }
}
