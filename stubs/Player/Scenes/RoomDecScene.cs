// Stand-in for the RoomDecPage scene: the party room on its scrolling map, Kylie and Nicki's phone-call dialog, the zone type bars and icon lists.
using UnityEngine;
using static Player.Build;

namespace Player
{
    public static class RoomDecScene
    {
        public static void Register()
        {
            EngineHost.RegisterScene("RoomDecPage", Build);
        }

        static void Build()
        {
            MainCamera();
            RectTransform canvas = Canvas();
            RoomDecManager manager = Obj("RoomDecManager").AddComponent<RoomDecManager>();
            manager.preloadAssets.Add(Asset("Party/stage_d.png"));

            RoomDecViewController view = Obj("RoomDecView").AddComponent<RoomDecViewController>();
            manager.viewController = view;
            view.map = Obj("map", view.transform).transform;
            view.stage = Obj("stage", view.map, 0, -2).AddComponent<SpriteRenderer>();
            view.soundsTopL = Decor("soundsTopL", view.map, -7, 1);
            view.soundsTopR = Decor("soundsTopR", view.map, -3, 1);
            view.soundsBottomL = Decor("soundsBottomL", view.map, -7, -1);
            view.soundsBottomR = Decor("soundsBottomR", view.map, -3, -1);
            view.lighting = Decor("lighting", view.map, -5, 3.5f);
            view.partyTitle = Decor("partyTitle", view.map, 0, 3);
            view.line = Decor("line", view.map, 0, 4.5f);
            view.balloon1 = Decor("balloon1", view.map, 5.5f, 2);
            view.balloon2 = Decor("balloon2", view.map, 7.5f, 2);
            view.balloon3 = Decor("balloon3", view.map, 9.5f, 2);
            view.balloon4 = Decor("balloon4", view.map, 11.5f, 2);
            view.decoration = Decor("decoration", view.map, 8.5f, -1);

            RoomDecDialogController dialog = Obj("dialog").AddComponent<RoomDecDialogController>();
            manager.dialogController = dialog;
            dialog.kylie = Obj("kylie", dialog.transform, 7, -1.5f).transform;
            Character("kylie_roomdec", dialog.kylie, 0, 0,
                Clip("kylie_breath", 2), Clip("kylie_roomdecoration_telephonering", 1.5f),
                Talk("kylie_roomdecoration_idontwanna", 2), Talk("kylie_roomdecoration_okeyokeyontheway", 2));
            dialog.nicki = Obj("nicki", dialog.transform, -7, -1.5f).transform;
            Character("nicki_roomdec", dialog.nicki, 0, 0, Talk("nicki_11.kylie,come", 2), Talk("armatureName_nicki_12.hey come", 2));

            RoomDecUIController ui = Obj("RoomDecUI", canvas).AddComponent<RoomDecUIController>();
            manager.uiController = ui;
            RectTransform left = Rect("left", canvas, -384, 0, 0, 1024);
            RectTransform right = Rect("right", canvas, 384, 0, 0, 1024);
            ui.firstIconBar = Image("firstIconBar", left, -100, 250, 120, 300).rectTransform;
            ui.firstContent = Rect("firstContent", ui.firstIconBar, 0, 0, 100, 0);
            ui.secondIconBar = Image("secondIconBar", left, -150, -150, 120, 400).rectTransform;
            ui.secondContent = Rect("secondContent", ui.secondIconBar, 0, 0, 100, 0);
            ui.secondIconBar.gameObject.SetActive(false);

            ui.soundsIcons = Icons("soundsIcons", ui, view, "ChangeSound");
            ui.lightIcons = Icons("lightIcons", ui, view, "ChangeColorLight");
            ui.partyTitleIcons = Icons("partyTitleIcons", ui, view, "ChangePartyTitle");
            ui.lineIcons = Icons("lineIcons", ui, view, "ChangeColorLine");
            ui.balloonIcon = Icons("balloonIcon", ui, view, "ChangeBalloon1", "ChangeBalloon2", "ChangeBalloon3");
            ui.decorationIcons = Icons("decorationIcons", ui, view, "ChangeDecoration");
            ui.zone1TypeIcons = TypeBar("zone1TypeIcons", ui, ui.soundsIcons, ui.lightIcons);
            ui.zone2TypeIcons = TypeBar("zone2TypeIcons", ui, ui.partyTitleIcons, ui.lineIcons);
            ui.zone3TypeIcons = TypeBar("zone3TypeIcons", ui, ui.balloonIcon, ui.decorationIcons);

            ui.btnPrev = (RectTransform)Button("btnPrev", left, -40, -440, ui, "OnClickPrev").transform;
            ui.btnNext = (RectTransform)Button("btnNext", right, 40, -440, ui, "OnClickNext").transform;
            ui.buttonFinish = Button("btnFinish", right, 60, -300, ui, "OnClickFinish");
            dialog.mask = Image("mask", canvas, 0, 0, 768, 1024);
            MapButton(canvas);
        }

        // a room part that an item changes, with the particle played when its texture is loaded
        static SpriteRenderer Decor(string name, Transform map, float x, float y)
        {
            SpriteRenderer sr = Obj(name, map, x, y).AddComponent<SpriteRenderer>();
            Particle("particle", sr.transform);
            return sr;
        }

        // an icon list parked under the UI controller: items 1..3 for each method, a column a method (named b<method>_<index> when the list has several methods)
        static RectTransform Icons(string name, RoomDecUIController ui, RoomDecViewController view, params string[] methods)
        {
            RectTransform list = Rect(name, ui.transform, 2000, 2000, methods.Length * 110, 330);
            for (int m = 0; m < methods.Length; m++)
            {
                for (int i = 1; i <= 3; i++)
                {
                    string item = methods.Length > 1 ? "b" + (m + 1) + "_" + i : i.ToString();
                    Button(item, list, m * 110, 220 - i * 110, view, methods[m], i).gameObject.AddComponent<ToolIconButton>();
                }
            }
            list.gameObject.SetActive(false);
            return list;
        }

        // a zone's type bar: a button for each of its icon lists, opening it in the second bar
        static RectTransform TypeBar(string name, RoomDecUIController ui, RectTransform first, RectTransform second)
        {
            RectTransform bar = Rect(name, ui.transform, 2000, 2000, 100, 220);
            Button(first.name, bar, 0, 55, ui, "ShowSecondBar", first);
            Button(second.name, bar, 0, -55, ui, "ShowSecondBar", second);
            bar.gameObject.SetActive(false);
            return bar;
        }
    }
}
