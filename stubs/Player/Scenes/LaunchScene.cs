// Stand-in for the Launch scene: the studio logo and LaunchManager.
using UnityEngine;
using static Player.Build;

namespace Player
{
    public static class LaunchScene
    {
        public static void Register()
        {
            EngineHost.RegisterScene("Launch", Build);
        }

        static void Build()
        {
            MainCamera();
            RectTransform canvas = Canvas();
            LaunchManager launch = Obj("LaunchManager").AddComponent<LaunchManager>();
            launch.LogoAni = Image("Logo", canvas, 0, 0, 400, 400).transform;
        }
    }
}
