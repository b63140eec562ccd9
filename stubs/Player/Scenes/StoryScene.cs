// Stand-in for the StoryPage scene: Kylie and Nicki's dialog and the skip button.
using UnityEngine;
using static Player.Build;

namespace Player
{
    public static class StoryScene
    {
        public static void Register()
        {
            EngineHost.RegisterScene("StoryPage", Build);
        }

        static void Build()
        {
            MainCamera();
            RectTransform canvas = Canvas();
            StoryPageManager manager = Obj("StoryPageManager").AddComponent<StoryPageManager>();
            StoryViewController view = Obj("StoryView").AddComponent<StoryViewController>();
            manager.viewController = view;

            view.kylie = Obj("kylie", view.transform, -0.7f, -1).transform;
            Character("kylie_loading", view.kylie, 0, 0,
                Talk("kylie_loading_omgbestday", 3), Talk("kylie_loading_reallygreat", 3),
                Talk("kylie_loading_yealets", 3), Talk("kylie_cutoff_phone", 3));
            view.nicki = Obj("nicki", view.transform, -7, -1).transform;
            Character("nicki_loading", view.nicki, 0, 0,
                Talk("nicki_1.Hey girl", 3), Talk("nicki_2.Not sure", 3), Talk("nicki_3.Sure", 3));
            view.btnSkip = Button("btnSkip", canvas, 300, 450, view, "OnSkip").transform;
        }
    }
}
