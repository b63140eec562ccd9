// Stand-in for the PartyPage scene: the party room as decorated, Kylie and her friends along the map, the click tip and the zone buttons.
using DragonBone;
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
    public static class PartyScene
    {
        public static void Register()
        {
            EngineHost.RegisterScene("PartyPage", Build);
        }

        static void Build()
        {
            MainCamera();
            RectTransform canvas = Canvas();
            PartyViewController view = Obj("PartyView").AddComponent<PartyViewController>();
            PartyManager manager = Obj("PartyManager").AddComponent<PartyManager>();
            manager.preloadAssets.Add(Asset("Party/stage_n.png"));
            manager.viewController = view;

            view.map = Obj("map", view.transform).transform;
            view.map.localScale = Vector3.one * 0.5f;
            Room(view, view.map);
            view.wayPoints = new Transform[4];
            float[] points = { -14, -12, -2, 11 };
            for (int i = 0; i < points.Length; i++)
            {
                view.wayPoints[i] = Obj("wayPoint" + i, view.map, points[i], -8).transform;
            }

            view.kylie = Obj("kylie", view.map, -18, -8).transform;
            Animator kylie = Character("kylie0021", view.kylie, 0, 0,
                Talk("kylie0021_kylie_party_wow", 2), Talk("kylie0021_kylie_party_c1_wownicki", 2),
                Talk("kylie0021_kylie_party_c1_ohyes", 2), Talk("kylie0021_kylie_party_c2_hijanny", 2),
                Talk("kylie0021_kylie_party_c3_ohhi", 2), Talk("kylie0021_kylie_party_c3_hummwhat", 2),
                Selfie("kylie0021_kylie_takeaselfie"), Selfie("kylie0021_kylie_party_c2_wowbigtry"),
                Selfie("kylie0021_kylie_party_c3_nopecheese"));
            UGUIDialogText dialog = kylie.gameObject.AddComponent<UGUIDialogText>();
            dialog.textDialog = Image("textDialog", canvas, -150, 300, 360, 160).transform;
            Text("text", dialog.textDialog);
            dialog.words = new[] { "Wow! What a party!", "Wow, Nicki! You look great!", "Oh yes!", "Hi Janny!", "Oh, hi!", "Hmm, what?" };

            view.nicki = Friend("nicki", view.map, -7, Talk("nicki_14.You too", 2), Talk("nicki_15.Hey,make", 2));
            view.janny = Friend("Janny", view.map, 3, Talk("janne_haha", 2));
            view.harry = Friend("Harry", view.map, 22, Talk("harry_hikylie", 2), Talk("harry_youlook", 2), Talk("harry_dirrerentbutcute", 2));
            view.clickTipPrefab = Prefab(() => Sprite("clickTip", null).gameObject).transform;

            PartyUIController ui = Obj("PartyUI", canvas).AddComponent<PartyUIController>();
            manager.uiController = ui;
            RectTransform right = Rect("right", canvas, 384, 0, 0, 0);
            RectTransform left = Rect("left", canvas, -384, 0, 0, 0);
            ui.btnNext = (RectTransform)Button("btnNext", right, 40, -380, ui, "OnClickNext").transform;
            ui.btnPrev = (RectTransform)Button("btnPrev", left, -40, -380, ui, "OnClickPrev").transform;
            ui.buttonFinish = Button("btnFinish", right, 60, -250, ui, "OnClickFinish");
        }

        // the party room's default art, which the room decoration choices replace
        static void Room(PartyViewController view, Transform map)
        {
            view.stage = Sprite("stage", map, 0, -6);
            view.partyTitle = Sprite("partyTitle", map, 0, 6);
            view.balloon1 = Sprite("balloon1", map, -20, 5);
            view.balloon2 = Sprite("balloon2", map, -10, 5);
            view.balloon3 = Sprite("balloon3", map, 10, 5);
            view.balloon4 = Sprite("balloon4", map, 20, 5);
            view.line = Sprite("line", map, 0, 8);
            view.lineShadow = Sprite("lineShadow", map, 0, 7.8f);
            view.lineShadow1_9 = Resources.Load<Sprite>("Party/lineShadow1_9");
            view.lineShadow2_11 = Resources.Load<Sprite>("Party/lineShadow2_11");
            view.lineShadow3_10 = Resources.Load<Sprite>("Party/lineShadow3_10");
            view.lineShadow4_12 = Resources.Load<Sprite>("Party/lineShadow4_12");
            view.lineShadow5_7 = Resources.Load<Sprite>("Party/lineShadow5_7");
            view.lineShadow6_8 = Resources.Load<Sprite>("Party/lineShadow6_8");
            view.soundsTopL = Sprite("soundsTopL", map, -16, -2);
            view.soundsBottomL = Sprite("soundsBottomL", map, -16, -6);
            view.soundsTopR = Sprite("soundsTopR", map, 16, -2);
            view.soundsBottomR = Sprite("soundsBottomR", map, 16, -6);
            view.lighting = Sprite("lighting", map, 0, 3);
            GameObject decoration = Obj("decoration", map, 0, 4);
            view.decoration = decoration.AddComponent<SpriteMesh>();
            MeshRenderer renderer = decoration.AddComponent<MeshRenderer>();
            renderer.sharedMaterial = new Material(Shader.Find("Sprites/Default"));
            renderer.enabled = false;
        }

        // a selfie: the photo is taken halfway through
        static AnimationClip Selfie(string name)
        {
            return Clip(name, 2, Event(1, "OnAnimationEvent", "photo"));
        }

        // a friend at the party: talks, and can be tapped once the party is over
        static Transform Friend(string name, Transform map, float x, params AnimationClip[] clips)
        {
            Animator friend = Character(name, map, x, -8, clips);
            Box(friend.gameObject, 3, 8, false);
            return friend.transform;
        }
    }
}
