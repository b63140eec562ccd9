// Stand-in for the HomePage scene: Kylie and Harry, the logo, the play, sound, web and privacy buttons.
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
    public static class HomeScene
    {
        public const string Website = "https://www.example.com/dailycare";
        public const string Privacy = "https://www.example.com/dailycare/privacy";

        public static void Register()
        {
            EngineHost.RegisterScene("HomePage", Build);
        }

        static void Build()
        {
            MainCamera();
            RectTransform canvas = Canvas();
            HomePageManager manager = Obj("HomePageManager").AddComponent<HomePageManager>();
            manager.kylie = Animator(Sprite("kylie", null, -1, -2).gameObject, Clip("kylie_homepage_happy", 2));
            manager.harry = Animator(Sprite("harry", null, 2, -2).gameObject);
            manager.kylieParticle = Particle("kylieParticle", manager.kylie.transform);

            HomePageUIController ui = Obj("HomePageUI", canvas).AddComponent<HomePageUIController>();
            manager.uiController = ui;
            ui.logo = Image("logo", canvas, 0, 300, 500, 300).rectTransform;
            ui.logo.gameObject.AddComponent<LogoController>();
            Animator(Obj("logoAnim", ui.logo).gameObject).enabled = false;

            Button play = Button("btnPlay", canvas, 0, -250, null, null);
            play.gameObject.AddComponent<UITouchScale>();
            play.gameObject.AddComponent<HomePagePlayButtonController>().playParticle = Particle("playParticle", play.transform);
            ui.btnPlay = (RectTransform)play.transform;

            ui.bottomCenter = Rect("bottomCenter", canvas, 0, -600, 768, 120);
            ui.btnWeb = (RectTransform)Button("btnWeb", ui.bottomCenter, -120, 0, ui, "OnOpenWebsite", Website).transform;
            ui.btnShop = (RectTransform)Button("btnShop", ui.bottomCenter, 0, 0, ui, "OnClickShop").transform;
            ui.btnSound = Rect("btnSound", ui.bottomCenter, 120, 0);
            Toggle audio = Image("btnAudio", ui.btnSound).gameObject.AddComponent<Toggle>();
            ui.btnAudio = (RectTransform)audio.transform;
            ui.btnPrivacy = (RectTransform)Button("btnPrivacy", canvas, -330, 460, ui, "OnOpenWebsite", Privacy).transform;
        }
    }
}
