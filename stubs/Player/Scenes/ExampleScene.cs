// Stand-in for the ExamplePage scene.
using UnityEngine;
using static Player.Build;

namespace Player
{
    public static class ExampleScene
    {
        public static void Register()
        {
        }
    }
}
