// Stand-in for the MapPage scene: the six places, their unlock particles, Kylie and the selected marker.
using UnityEngine;
using static Player.Build;

namespace Player
{
    public static class MapScene
    {
        static readonly Vector2[] Places =
        {
            new Vector2(-2, 3), new Vector2(1.6f, 2.5f), new Vector2(-1.6f, 0.6f),
            new Vector2(2, 0), new Vector2(-2, -1.8f), new Vector2(1.6f, -2.4f)
        };

        public static void Register()
        {
            EngineHost.RegisterScene("MapPage", Build);
        }

        static void Build()
        {
            MainCamera();
            Canvas();
            MapPageManager manager = Obj("MapPageManager").AddComponent<MapPageManager>();
            MapViewController view = Obj("MapView").AddComponent<MapViewController>();
            manager.viewController = view;

            view.menuContainer = Obj("menus", view.transform).transform;
            Animator(view.menuContainer.gameObject).enabled = false;
            for (int i = 0; i < Places.Length; i++)
            {
                SpriteRenderer place = Sprite((i + 1).ToString(), view.menuContainer, Places[i].x, Places[i].y);
                place.color = new Color(0.4f, 0.4f, 0.4f, 1);
                Box(place.gameObject, 1.6f, 1.6f);
                Particle("unlockParticle", place.transform);
            }
            view.kylie = Sprite("kylie", view.transform, 0, -4).gameObject;
            view.selectedPrefab = Prefab(() => Sprite("selected", null).gameObject).transform;
        }
    }
}
