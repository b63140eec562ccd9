// Stand-in for the PimpleTreatmentPage scene: Kylie with her water drops and pimples, the two tool pages, the dialog, the finish and map buttons.
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
    public static class PimpleScene
    {
        static readonly Vector2[] Drops = { new Vector2(-0.6f, 2.1f), new Vector2(0, 2.4f), new Vector2(0.6f, 2.1f) };
        static readonly Vector2[] Pimples = { new Vector2(-0.6f, 1.2f), new Vector2(-0.2f, 1.2f), new Vector2(0.2f, 1.2f), new Vector2(0.6f, 1.2f) };

        public static void Register()
        {
            EngineHost.RegisterScene("PimpleTreatmentPage", Build);
        }

        static void Build()
        {
            MainCamera();
            RectTransform canvas = Canvas();
            PimpleTreatmentPageManager manager = Obj("PimpleTreatmentPageManager").AddComponent<PimpleTreatmentPageManager>();
            manager.preloadAssets.Add(Asset("Comm/UI/UIbar_below.png"));

            PimpleTreatmentViewController view = Obj("PimpleTreatmentView").AddComponent<PimpleTreatmentViewController>();
            manager.viewController = view;
            view.kylie = Sprite("kylie", view.transform, 0, -1).transform;
            view.kylieEye = Sprite("kylieEye", view.kylie, 0, 1.8f);
            view.kylieEye.enabled = false;
            Animator(view.kylieEye.gameObject);

            view.waterDropsContainer = Obj("waterDrops", view.kylie).transform;
            Collider2D[] drops = new Collider2D[Drops.Length];
            for (int i = 0; i < Drops.Length; i++)
            {
                SpriteRenderer drop = Sprite("waterDrop", view.waterDropsContainer, Drops[i].x, Drops[i].y, -0.1f);
                drop.color = new Color(1, 1, 1, 0);
                drops[i] = Box(drop.gameObject, 0.6f, 0.6f);
            }

            view.pimpleContainer = Obj("pimples", view.kylie).transform;
            view.pimpleClickZone = Obj("pimpleClickZone", view.kylie, 0, 0, -0.2f).transform;
            Collider2D[] pimples = new Collider2D[Pimples.Length];
            for (int i = 0; i < Pimples.Length; i++)
            {
                string name = "pimple" + (i + 1);
                pimples[i] = Box(Sprite(name, view.pimpleContainer, Pimples[i].x, Pimples[i].y, -0.1f).gameObject, 0.3f, 0.3f);
                GameObject zone = Obj(name, view.pimpleClickZone, Pimples[i].x, Pimples[i].y);
                Box(zone, 0.4f, 0.4f, false);
                SpriteTouch touch = zone.AddComponent<SpriteTouch>();
                touch.enabled = false;
                Bind(touch.onTouch, view, "OnClickPox", pimples[i]);
            }
            view.pimple2 = Resources.Load<Sprite>("pimple2");
            view.poxSlurryPrefab = Prefab(() => Sprite("poxSlurry", null).gameObject).transform;
            view.toothpastePrefab = Prefab(() => Sprite("toothpasteSlurry", null).gameObject).transform;
            view.clickTipPrefab = Prefab(() => Sprite("clickTip", null).gameObject).transform;
            view.magnifierSpritePrefab = Prefab(() => Sprite("magnifierSprite", null).gameObject).transform;
            view.iceSpritePrefab = Prefab(() => Sprite("iceSprite", null).gameObject).transform;

            PimpleTreatmentPageUIController ui = Obj("PimpleTreatmentUI", canvas).AddComponent<PimpleTreatmentPageUIController>();
            manager.uiController = ui;
            ui.uibar_below = Image("uibar_below", canvas, 0, -432, 768, 160);
            ui.toolPageViewController = PageStrip("toolsPageView", canvas, -432, 160, 2, "pageContent");
            ui.toolsPageView = (RectTransform)ui.toolPageViewController.transform;
            ui.pageContent = ui.toolPageViewController.pageView.content;

            Transform page = Rect("page0", ui.pageContent).transform;
            CollisionTriggerTool shower = Tool("shower", page, -150, new Collider2D[0], view, null);
            Bind(shower.onToolStart, view, "OnShowerStart");
            Bind(shower.onToolStart, view, "kylieCloseEye");
            Bind(shower.onToolEnd, view, "OnShowerEnd");
            Bind(shower.onToolEnd, view, "KylieOpenEye");
            Tool("towel", page, 150, drops, view, "OnTowel");

            page = Rect("page1", ui.pageContent, 768).transform;
            Tool("magnifier", page, -250, pimples, view, "OnMagnifierTool").tool_default_Image.transform.localRotation = Quaternion.Euler(0, 0, 60);
            Tool("icePack", page, 0, pimples, view, "OnIcePackTool");
            Tool("toothpaste", page, 250, pimples, view, "OnToothpasteTool");

            Image block = Image("touchBlockLayer", ui.toolsPageView, 0, 0, 768, 160);
            block.color = new Color(0, 0, 0, 0);
            ui.pageViewTouchBlockLayer = block.rectTransform;
            ui.buttonFinish = Button("btnFinish", Rect("right", canvas, 384, 0, 0, 1024), 60, 440, ui, "OnClickFinish");
            ui.buttonFinish.enabled = false;
            MapButton(canvas);

            PimpleTreatmentDialogController dialog = Obj("PimpleTreatmentDialog").AddComponent<PimpleTreatmentDialogController>();
            manager.dialog = dialog;
            dialog.mask = Image("mask", canvas, 0, 0, 768, 1024);
            dialog.mask.gameObject.SetActive(false);
            dialog.kylie = Obj("kylie", dialog.transform, 6.5f, -1).transform;
            Character("kylie_pimple", dialog.kylie, 0, 0, Clip("kylie_pimple_breath", 2), Talk("kylie_pimple_yawn", 3));
        }

        // a tool of the page view: its image dragged by the tip, the colliders it touches; the hover event bound to the view with the tool
        static CollisionTriggerTool Tool(string name, Transform page, float x, Collider2D[] colliders, PimpleTreatmentViewController view, string onHover)
        {
            GameObject go = Image(name, page, x, 0, 150, 150).gameObject;
            UGUIDrag drag = go.AddComponent<UGUIDrag>();
            CollisionTriggerTool tool = go.AddComponent<CollisionTriggerTool>();
            tool.tool_default_Image = Image(name + "Image", go.transform, 0, 0, 120, 120);
            drag.dragTarget = tool.tool_default_Image.transform;
            drag.triggerPos = Obj("tip", drag.dragTarget, 0, 50).transform;
            tool.colliders = colliders;
            if (onHover != null)
            {
                Bind(tool.onHoverCollisionsEvt, view, onHover, tool);
            }
            return tool;
        }
    }
}
