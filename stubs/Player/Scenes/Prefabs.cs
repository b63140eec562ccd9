// Stand-in for the game's Resources prefabs shared by the pages: loading screen, pop-ups, block layer, particles and the video alert.
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
    public static class Prefabs
    {
        public static void Register()
        {
            EngineHost.RegisterPrefab("Loading", LoadingScreen);
            EngineHost.RegisterPrefab("ConfirmPopUp", ConfirmPopUp);
            EngineHost.RegisterPrefab("BackMapAlertPop", BackMapAlertPop);
            EngineHost.RegisterPrefab("GameTipAlertPop", GameTipAlertPop);
            EngineHost.RegisterPrefab("RateUsPopUp", RateUsPopUp);
            EngineHost.RegisterPrefab("IapPopUp", IapPopUp);
            EngineHost.RegisterPrefab("BlockLayer", BlockLayerPrefab);
            EngineHost.RegisterPrefab("PimpleParticle", () => Obj("PimpleParticle").AddComponent<ParticleSystem>().gameObject);
            EngineHost.RegisterPrefab("PhotoPopUp", PhotoPopUp);
            EngineHost.RegisterPrefab("AndroidVideoAlert", AndroidVideoAlert);
        }

        static GameObject LoadingScreen()
        {
            RectTransform root = Canvas("Loading", "Untagged");
            root.GetComponent<Canvas>().sortingOrder = 10;
            Image("mask", root, 0, 0, 768, 1024);
            Loading loading = root.gameObject.AddComponent<Loading>();
            loading.group = root.gameObject.AddComponent<CanvasGroup>();
            return root.gameObject;
        }

        // a pop-up: a dimming mask and the container that scales in
        static RectTransform PopUp(string name, out Image mask)
        {
            RectTransform root = Rect(name, null, 0, 0, 768, 1024);
            mask = Image("mask", root, 0, 0, 768, 1024);
            mask.color = new Color(0, 0, 0, 0.5f);
            return root;
        }

        static GameObject ConfirmPopUp()
        {
            Image mask;
            RectTransform root = PopUp("ConfirmPopUp", out mask);
            ConfirmPopUpController popUp = root.gameObject.AddComponent<ConfirmPopUpController>();
            popUp.mask = mask;
            popUp.container = Image("container", root, 0, 0, 600, 400).rectTransform;
            popUp.txtInfo = Text("txtInfo", popUp.container, 0, 80);
            Button("btnYes", popUp.container, -120, -100, popUp, "OnClickYES");
            Button("btnNo", popUp.container, 120, -100, popUp, "OnClickNO");
            return root.gameObject;
        }

        static GameObject BackMapAlertPop()
        {
            Image mask;
            RectTransform root = PopUp("BackMapAlertPop", out mask);
            BackMapAlertPopController popUp = root.gameObject.AddComponent<BackMapAlertPopController>();
            popUp.mask = mask;
            popUp.container = Image("container", root, 0, 0, 600, 400).rectTransform;
            Button("btnYes", popUp.container, -120, -100, popUp, "OnClickYES");
            Button("btnNo", popUp.container, 120, -100, popUp, "OnClickNO");
            return root.gameObject;
        }

        static GameObject GameTipAlertPop()
        {
            Image mask;
            RectTransform root = PopUp("GameTipAlertPop", out mask);
            GameTipAlertPopController popUp = root.gameObject.AddComponent<GameTipAlertPopController>();
            popUp.mask = mask;
            popUp.container = Image("container", root, 0, 0, 600, 400).rectTransform;
            popUp.word = Text("word", popUp.container, 0, 80);
            Button("btnClose", popUp.container, 250, 170, popUp, "OnClickClose");
            return root.gameObject;
        }

        static GameObject RateUsPopUp()
        {
            Image mask;
            RectTransform root = PopUp("RateUsPopUp", out mask);
            RateUsPopUp popUp = root.gameObject.AddComponent<RateUsPopUp>();
            popUp.mask = mask;
            popUp.container = Image("container", root, 0, 0, 600, 500).rectTransform;
            Button("btnRate", popUp.container, 0, -150, popUp, "OnClickRateUs");
            Button("btnClose", popUp.container, 250, 200, popUp, "OnClickClose");
            return root.gameObject;
        }

        static GameObject IapPopUp()
        {
            Image mask;
            RectTransform root = PopUp("IapPopUp", out mask);
            IapPopUp popUp = root.gameObject.AddComponent<IapPopUp>();
            popUp.mask = mask;
            popUp.container = Image("container", root, 0, 0, 700, 800).rectTransform;
            popUp.p1 = Button("btnFullVersion", popUp.container, 0, 150, popUp, "OnClickGetFullVersion").transform;
            popUp.p2 = Button("btnAllContent", popUp.container, 0, -100, popUp, "OnClickGetAllContent").transform;
            Button("btnRestore", popUp.container, 0, -320, popUp, "OnClickRestore");
            popUp.btnClose = Button("btnClose", popUp.container, 300, 370, popUp, "OnClickClose");
            popUp.btnClose.gameObject.SetActive(false);
            return root.gameObject;
        }

        static GameObject BlockLayerPrefab()
        {
            RectTransform root = Canvas("BlockLayer", "Untagged");
            Image("block", root, 0, 0, 768, 1024).color = new Color(0, 0, 0, 0);
            root.gameObject.AddComponent<BlockLayer>();
            return root.gameObject;
        }

        static GameObject PhotoPopUp()
        {
            RectTransform root = Rect("PhotoPopUp", null, 0, 0, 768, 1024);
            PhotoPopUpController popUp = root.gameObject.AddComponent<PhotoPopUpController>();
            popUp.photo = Image("photo", root, 0, 0, 600, 800);
            popUp.flash = Image("flash", root, 0, 0, 768, 1024);
            popUp.flash.color = new Color(1, 1, 1, 0);
            return root.gameObject;
        }

        static GameObject AndroidVideoAlert()
        {
            RectTransform root = Rect("AndroidVideoAlert", null, 0, 0, 600, 400);
            VideoAlert alert = root.gameObject.AddComponent<VideoAlert>();
            Text("info", root, 0, 50);
            Button("btnClose", root, 250, 170, alert, "Close");
            return root.gameObject;
        }
    }
}
