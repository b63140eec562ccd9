// Stand-in for the MakeupPage scene: Kylie's face with its painters, the nine tool pages, the icon bars, the dialog and the dress view.
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
    public static class MakeupScene
    {
        public static void Register()
        {
            EngineHost.RegisterScene("MakeupPage", Build);
        }

        static void Build()
        {
            MainCamera();
            RectTransform canvas = Canvas();
            MakeupManager manager = Obj("MakeupManager").AddComponent<MakeupManager>();
            foreach (string path in new[] { "Makeup/HighLightLine.png", "Makeup/HighLight1.png", "Makeup/FoundationLine.png", "Makeup/Foundation1.png", "Comm/UI/UIbar_below.png" })
            {
                manager.preloadAssets.Add(Asset(path));
            }
            foreach (string path in new[] { "HighLight", "Foundation", "eyelash/1_1", "eyelash/2_1", "eyelash/3_1", "eyelash/4_1", "mouth/mouth1/1u", "mouth/mouth1/1d" })
            {
                manager.preloadAssets.Add(Asset("Makeup/" + path + ".png", BasePageManager.AssetType.Texture2D));
            }

            MakeupViewController view = manager.viewController = View();
            MakeupUIController ui = manager.uiController = Obj("MakeupUI", canvas).AddComponent<MakeupUIController>();
            Image mask = manager.mask = ui.mask = Image("mask", canvas, 0, 0, 768, 1024);
            mask.gameObject.SetActive(false);

            MakeupDialogController dialog = manager.dialogController = Obj("MakeupDialog").AddComponent<MakeupDialogController>();
            dialog.mask = mask;
            dialog.kylie = Obj("kylie", dialog.transform, 6.5f, -1).transform;
            Character("kylie_makeup", dialog.kylie, 0, 0, Clip("kylie_breath", 2), Talk("kylie_makeup", 3));

            MakeupDressViewController dress = manager.dressViewController = Obj("MakeupDressView").AddComponent<MakeupDressViewController>();
            dress.kylie = Obj("kylie", dress.transform, 0, -1).transform;
            Kylie.Dressable(dress.kylie, 0, 0, Clip("kylie_dressup_breath", 2));
            dress.spriteMask = Shader.Find("Sprites/Mask");
            dress.gameObject.SetActive(false);

            Bars(ui, view, Rect("left", canvas, -384, 0, 0, 1024), Rect("right", canvas, 384, 0, 0, 1024), Rect("top", canvas, 0, 512, 768, 0));
            Pages(ui, view, canvas);
            MapButton(canvas);
        }

        // Kylie's face: the pimples, the line tips, the painters, her eye and hair
        static MakeupViewController View()
        {
            MakeupViewController view = Obj("MakeupView").AddComponent<MakeupViewController>();
            view.kylieScaleTransform = Sprite("kylie", view.transform).transform;
            Transform face = Obj("face", view.kylieScaleTransform, 0, 2.2f).transform;
            Box(Obj("faceZone", face, 0, 0.1f), 1.4f, 1);
            Transform pimples = Obj("pimples", face).transform;
            float[] spots = { -0.5f, -0.2f, 0.5f, -0.2f, -0.3f, 0.4f, 0.3f, 0.4f };
            for (int i = 0; i < 4; i++)
            {
                Box(Sprite("pimple" + (i + 1), pimples, spots[i * 2], spots[i * 2 + 1]).gameObject, 0.3f, 0.3f);
            }
            view.cottectPrefab = Prefab(() => Sprite("cottect", null).gameObject).transform;

            view.foundation = Sprite("foundation", face);
            view.foundation.color = new Color(1, 1, 1, 0);
            view.foundationLine = Sprite("foundationLine", face);
            view.foundationPainter = Painter("foundationPainter", face, 0, 0, Grid(1.2f, 0.4f, 0.4f));
            view.highLight = Sprite("highLight", face, 0, 0.3f);
            view.highLight.color = new Color(1, 1, 1, 0);
            view.highLightLine = Sprite("highLightLine", face, 0, 0.3f);
            view.highLightPainter = Painter("highLightPainter", face, 0, 0.3f, Grid(0.8f, 0.4f, 0.4f));

            Transform facepaint = Obj("facepaint", face).transform;
            view.facePainters = new RenderTexturePainter[3];
            view.eyelashPainters = new RenderTexturePainter[4];
            for (int i = 0; i < 4; i++)
            {
                view.eyelashPainters[i] = Painter("eyelashPainter" + (i + 1), face, 0, 0.2f);
                if (i < 3)
                {
                    view.facePainters[i] = Painter("facePainter" + (i + 1), facepaint, 0, 0);
                }
            }
            view.lipstickUpPainter = Painter("lipstickUpPainter", face, 0, -0.4f);
            view.lipstickBottomPainter = Painter("lipstickBottomPainter", face, 0, -0.5f);

            view.kylieEye = Sprite("eye", face, 0, 0.2f);
            view.kylieEye.enabled = false;
            Animator(view.kylieEye.gameObject, Clip("kylie_blink", 3));
            view.hair = Sprite("hair", face, 0, 0.5f);
            view.hair_front = Sprite("hair_front", face, 0, 0.5f);
            view.hair_back = Sprite("hair_back", face, 0, 0.3f);
            view.hair_front.sprite = view.hair_back.sprite = null;
            view.replaceParticle = Particle("replaceParticle", face);
            return view;
        }

        static RenderTexturePainter Painter(string name, Transform parent, float x, float y, ScribbleCheckData check = null)
        {
            RenderTexturePainter painter = Obj(name, parent, x, y, -0.01f).AddComponent<RenderTexturePainter>();
            if (check != null)
            {
                painter.gameObject.AddComponent<PaintCompleteChecker>().checkData = check;
            }
            return painter;
        }

        // the icon bar, its icon lists, the progress bar and the finish button
        static void Bars(MakeupUIController ui, MakeupViewController view, Transform left, Transform right, Transform top)
        {
            ui.toolIconBar = Image("toolIconBar", left, -160, 0, 130, 940).rectTransform;
            ui.content = Rect("content", ui.toolIconBar, 0, 0, 120, 600);
            ui.toolBarBtnBack = Button("btnBack", ui.toolIconBar, 0, 420, ui, "HideToolBar").gameObject;
            ui.toolIconBar.gameObject.SetActive(false);

            ui.eyelash1Icons = Icons("eyelash1Icons", ui, ui, "ChangeEyelash1Bursh");
            ui.eyelash2Icons = Icons("eyelash2Icons", ui, ui, "ChangeEyelash2Bursh");
            ui.eyelash3Icons = Icons("eyelash3Icons", ui, ui, "ChangeEyelash3Bursh");
            ui.eyelash4Icons = Icons("eyelash4Icons", ui, ui, "ChangeEyelash4Bursh");
            ui.lipstickIcons = Icons("lipstickIcons", ui, ui, "ChangeLipstick");
            ui.facePaintingIcons = Icons("facePaintingIcons", ui, ui, "ChangeFacePaintTool", true);
            ui.hairIcons = Icons("hairIcons", ui, view, "ChangeHair");
            ui.dressupIcons = Rect("dressupIcons", ui.transform, 0, 0, 120, 0);
            ui.dressupIcons.gameObject.AddComponent<VerticalLayoutGroup>();
            ui.dressupIcons.gameObject.SetActive(false);

            ui.progressBar = Rect("progressBar", top, 0, 100, 400, 40).gameObject.AddComponent<ProgressBar>();
            ui.progressBar.bar = Image("bar", ui.progressBar.transform, 0, 0, 400, 40);
            ui.progressBar.bar.fillAmount = 0;
            Particle("particle", ui.progressBar.transform);
            ui.buttonFinish = Button("btnFinish", right, 60, 300, ui, "OnClickFinish");
        }

        // a list of items: each icon is bound to the method with its item number; a face-paint icon is also a Toggle, numbered as its place in the list
        static RectTransform Icons(string name, MakeupUIController ui, Component target, string method, bool toggles = false)
        {
            RectTransform bar = Rect(name, ui.transform, 0, 0, 120, 360);
            for (int i = 1; i <= 3; i++)
            {
                Button icon = Button("icon" + i, bar, 0, 240 - i * 120, target, method, toggles ? i - 1 : i);
                if (toggles)
                {
                    icon.gameObject.AddComponent<Toggle>();
                }
            }
            bar.gameObject.SetActive(false);
            return bar;
        }

        // the bottom tool strip: its nine pages, the page buttons and the bar under them
        static void Pages(MakeupUIController ui, MakeupViewController view, Transform canvas)
        {
            ui.bottomToolAnchor = Obj("bottom", canvas, 0, -512);
            Transform bottom = ui.bottomToolAnchor.transform;
            ui.uibar_below = Image("uibar_below", bottom, 0, 80, 768, 160);
            ui.toolPageViewController = PageStrip("toolsPageView", bottom, 90, 180, 9);
            ui.toolsPageView = (RectTransform)ui.toolPageViewController.transform;
            ui.pageContent = ui.toolPageViewController.pageView.content;
            ui.pageViewTouchBlockLayer = Image("touchBlockLayer", bottom, 0, 90, 768, 180).rectTransform;
            ui.nextPageBtn = PageButton("btnNext", bottom, 330, 230, ui, 0);
            ui.prevPageBtn = PageButton("btnPrev", bottom, -330, 230, ui, 0);

            Transform[] pages = new Transform[9];
            for (int i = 0; i < 9; i++)
            {
                pages[i] = Rect("page" + i, ui.pageContent, i * 768, 0, 768, 180);
            }

            CollisionTriggerTool cotton = ui.cotterTool = Tool<CollisionTriggerTool>("cotton", pages[0], 0);
            cotton.colliders = view.transform.Find("kylie/face/pimples").GetComponentsInChildren<Collider2D>();
            Bind(cotton.onHoverCollisionsEvt, view, "OnCottectTool", cotton);
            cotton.dragDestroyTip = Image("tip", cotton.transform, 0, 80).gameObject;
            cotton.dragDestroyTip.SetActive(false);

            Collider2D faceZone = view.transform.Find("kylie/face/faceZone").GetComponent<Collider2D>();
            Brush(ui, view, "foundationBrush", pages[1], view.foundationPainter, "Makeup/Foundation.png", "OnFoundationToolWorking", "OnFoundationToolComplete");
            FadeBrush(view, "foundationFadeBrush", pages[2], faceZone, "OnFoundationBrushTool");
            Brush(ui, view, "highLightBrush", pages[3], view.highLightPainter, "Makeup/HighLight.png", "OnHighLightToolWorking", "OnHighLightToolComplete");
            FadeBrush(view, "highLightFadeBrush", pages[4], faceZone, "OnHighLightBrushTool");

            Transform bowls = Rect("bowls", pages[5], 0, 0, 768, 180);
            Button bowl = Button("bowl", bowls, 0, 0, ui, "ShowFacePaintBar");
            ui.facePaintTools = new MakeupScribbleTool[3];
            for (int i = 0; i < 3; i++)
            {
                MakeupScribbleTool tool = ui.facePaintTools[i] = Image("paint" + (i + 1), bowls, i * 200 - 200, 0).gameObject.AddComponent<MakeupScribbleTool>();
                tool.scribbleMode = ScribbleTool.ScribbleMode.DragPen;
                tool.painterCanvas = view.facePainters[i];
                Image("d", tool.transform, 0, -30, 60, 60);
                Transform pen = Rect("u", tool.transform, 0, 20, 60, 100);
                tool.tool_default_Image = Image("Pen", pen, 0, 0, 40, 100);
                tool.gameObject.AddComponent<UGUIDrag>().dragTarget = pen;
            }
            Image palette = Image("palette", bowls, 0, 0, 700, 160);
            palette.raycastTarget = false;
            foreach (Transform t in new[] { bowl.transform, ui.facePaintTools[0].transform, ui.facePaintTools[1].transform, ui.facePaintTools[2].transform, palette.transform })
            {
                t.localScale = Vector3.zero;
            }

            ui.eyelashBurshTools = new ScribbleTool[4];
            for (int i = 0; i < 4; i++)
            {
                ScribbleTool brush = ui.eyelashBurshTools[i] = Tool<MakeupScribbleTool>("eyelashBrush" + (i + 1), pages[6], i * 160 - 240);
                brush.painterCanvas = view.eyelashPainters[i];
                brush.sourceTexPath = "Makeup/eyelash/" + (i + 1) + "_1.png";
                brush.keepStatus = true;
                Bind(brush.onToolStart, ui, "OnEyelashBrushToolStart", brush);
                Bind(brush.onToolClick, ui, "ShowEyeliner" + (i + 1) + "Bar");
            }

            MakeupScribbleTool lipstick = ui.lipstickTool = Tool<MakeupScribbleTool>("lipstick", pages[7], 0);
            lipstick.painterCanvas = view.lipstickUpPainter;
            lipstick.painter2 = view.lipstickBottomPainter;
            Bind(lipstick.onToolStart, ui, "OnLipstickToolStart", lipstick);
            Bind(lipstick.onToolClick, ui, "ShowLipstickBar");

            Button("btnHair", pages[8], 0, 0, ui, "ShowHairBar");
        }

        static T Tool<T>(string name, Transform page, float x) where T : BaseTool
        {
            GameObject go = Image(name, page, x, 0, 100, 160).gameObject;
            go.AddComponent<UGUIDrag>();
            T tool = go.AddComponent<T>();
            tool.tool_default_Image = Image("img", go.transform, 0, 0, 80, 140);
            if (tool is ScribbleTool)
            {
                (tool as ScribbleTool).scribbleMode = ScribbleTool.ScribbleMode.DragPen;
            }
            return tool;
        }

        // a foundation or highlight brush that paints its layer until the checker beside the painter reaches the rate
        static void Brush(MakeupUIController ui, MakeupViewController view, string name, Transform page, RenderTexturePainter painter, string source, string working, string complete)
        {
            ScribbleCheckTool brush = Tool<ScribbleCheckTool>(name, page, 0);
            brush.painterCanvas = painter;
            brush.sourceTexPath = source;
            brush.keepStatus = true;
            Bind(brush.onToolStart, view, "kylieCloseEye");
            Bind(brush.onDraggingTool, ui, working, painter.GetComponent<PaintCompleteChecker>());
            Bind(brush.onComplete, ui, complete, brush);
        }

        // a brush that brings a layer in while it is held over the face
        static void FadeBrush(MakeupViewController view, string name, Transform page, Collider2D faceZone, string method)
        {
            CollisionTriggerTool brush = Tool<CollisionTriggerTool>(name, page, 0);
            brush.colliders = new[] { faceZone };
            Bind(brush.onHoverCollisionsEvt, view, method, brush);
        }

        static NextPageTool PageButton(string name, Transform parent, float x, float y, MakeupUIController ui, int nextPage)
        {
            NextPageTool button = Image(name, parent, x, y, 100, 100).gameObject.AddComponent<NextPageTool>();
            button.pageViewController = ui.toolPageViewController;
            button.nextPage = nextPage;
            return button;
        }
    }
}
