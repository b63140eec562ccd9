// Stand-in for the ShoppingPage scene.
using UnityEngine;
using static Player.Build;

namespace Player
{
    public static class ShoppingScene
    {
        public static void Register()
        {
        }
    }
}
