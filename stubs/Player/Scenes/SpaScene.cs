// Stand-in for the SpaPage scene: the dialog, Kylie with her drops, spots, foam and face mask, the five tool pages, and the juice mini game prefabs.
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
    public static class SpaScene
    {
        static readonly string[] Fruits = { "Kiwi", "Mango", "Tomato", "Orange", "Strawberry", "Lemon" };

        public static void Register()
        {
            EngineHost.RegisterScene("SpaPage", Build);
            EngineHost.RegisterPrefab("JuiceMiniGame", JuiceMiniGame);
            foreach (string fruit in Fruits)
            {
                string piece = fruit.ToLower() + "_piece";
                EngineHost.RegisterPrefab("juice/" + piece, () => Sprite(piece, null).gameObject);
            }
        }

        static void Build()
        {
            MainCamera();
            RectTransform canvas = Canvas();
            SpaPageManager manager = Obj("SpaPageManager").AddComponent<SpaPageManager>();
            manager.preloadAssets.Add(Asset("Comm/UI/UIbar_below.png"));
            manager.preloadAssets.Add(Asset("Spa/facemask1.png", BasePageManager.AssetType.Texture2D));
            manager.preloadAssets.Add(Asset("Spa/facemask2.png", BasePageManager.AssetType.Texture2D));

            SpaPageViewController view = Obj("SpaView").AddComponent<SpaPageViewController>();
            manager.viewController = view;
            Transform kylie = Sprite("kylie", view.transform).transform;
            Transform face = Sprite("face", kylie, 0, 2).transform;
            Transform spots = Obj("spots", face).transform;
            for (int i = 0; i < 3; i++)
            {
                Box(Sprite("spot" + (i + 1), spots, -0.5f + i * 0.5f, i == 1 ? 0.5f : 0.2f).gameObject, 0.4f, 0.4f);
            }
            BoxCollider2D mouth = Box(Sprite("mouth", face, 0, -0.5f).gameObject, 0.6f, 0.3f);
            RenderTexturePainter painter = Obj("faceMask", face).AddComponent<RenderTexturePainter>();
            view.waterDropsContainer = Obj("waterDrops", kylie).transform;
            for (int i = 0; i < 3; i++)
            {
                SpriteRenderer drop = Sprite("drop" + (i + 1), view.waterDropsContainer, 0, 1 - i * 0.8f);
                drop.color = new Color(1, 1, 1, 0);
                Box(drop.gameObject, 0.5f, 0.5f);
            }
            Transform foams = Obj("foams", kylie, 0, -1).transform;
            view.aloePrefab = Prefab(() => Sprite("aloe_cream", null).gameObject).transform;
            view.teaTreePrefab = Prefab(() => Sprite("teatree_cream", null).gameObject).transform;

            SpaPageUIController ui = Obj("SpaUI", canvas).AddComponent<SpaPageUIController>();
            manager.uiController = ui;
            ui.uibar_below = Image("uibar_below", canvas, 0, -432, 768, 160);
            ui.toolPageViewController = PageStrip("tools", canvas, -432, 160, 5);
            ui.toolsPageView = (RectTransform)ui.toolPageViewController.transform;
            ui.pageContent = ui.toolPageViewController.pageView.content;
            ui.pageViewTouchBlockLayer = Image("touchBlock", ui.toolsPageView, 0, 0, 768, 160).rectTransform;
            Transform[] pages = new Transform[5];
            for (int i = 0; i < pages.Length; i++)
            {
                pages[i] = Rect(i.ToString(), ui.pageContent, i * 768, 0, 768, 160);
            }
            ui.buttonFinish = Button("btnFinish", Rect("right", canvas, 384, -300), 60, 0, ui, "OnClickFinish");
            MapButton(canvas);
            Image gelHand = Hand("gelHand", canvas);
            Image maskHand = Hand("maskHand", canvas);
            ui.mask = Image("mask", canvas, 0, 0, 768, 1024);
            ui.mask.gameObject.SetActive(false);

            // 0 shower: gel, shower, towel
            FoamTool gel = Tool<FoamTool>("gel", pages[0], 200);
            gel.checkData = Grid(1.2f, 0.8f, 0.4f);
            gel.hand = gelHand;
            gel.foamPrefab = Prefab(() => Sprite("foam", null).gameObject).transform;
            gel.foamAddContainer = foams;
            FoamCleanTool shower = Tool<FoamCleanTool>("shower", pages[0], -200);
            shower.GetComponent<UGUIDrag>().triggerPos = Obj("trigger", shower.transform, 0, -60).transform;
            shower.showerParticle = Particle("water", shower.transform, 0, -60);
            shower.foamTools = new FoamTool[] { gel };
            shower.clearRadius = 0.6f;
            Bind(shower.onToolStart, view, "OnShowerStart");
            Bind(shower.onToolEnd, view, "OnShowerEnd");
            CollisionTriggerTool towel = Tool<CollisionTriggerTool>("towel", pages[0], 0);
            towel.collidersContainer = view.waterDropsContainer;
            Bind(towel.onHoverCollisionsEvt, view, "OnTowel", towel);

            // 1 aloe tree and tea tree
            CollisionTriggerTool aloe = Tool<CollisionTriggerTool>("aloe", pages[1], -150);
            aloe.collidersContainer = spots;
            Bind(aloe.onHoverCollisionsEvt, view, "OnAloeTool", aloe);
            CollisionTriggerTool teaTree = Tool<CollisionTriggerTool>("teaTree", pages[1], 150);
            teaTree.collidersContainer = spots;
            Bind(teaTree.onHoverCollisionsEvt, view, "OnTeaTreeTool", teaTree);

            // 2 skin care: two face masks on one canvas and the sponge that washes them
            for (int i = 1; i <= 2; i++)
            {
                ScribbleTool faceMask = Tool<ScribbleTool>("mask" + i, pages[2], -350 + i * 200);
                faceMask.painterCanvas = painter;
                faceMask.hand = maskHand;
                faceMask.sourceTexPath = "Spa/facemask" + i + ".png";
                faceMask.penScale = 3;
                Bind(faceMask.onToolClick, view, "ClearFaceMask", faceMask);
            }
            ScribbleCleanTool sponge = Tool<ScribbleCleanTool>("sponge", pages[2], 200);
            sponge.painterCanvas = new[] { painter };
            sponge.penScale = 3;

            // 3 sweet bathing: the juicer opens the mini game; the juice bowl drags its cup to the mouth
            BaseTool juicer = Tool<BaseTool>("juicer", pages[3], -150);
            juicer.enableClickAnim = false;
            Bind(juicer.onToolClick, view, "ShowJuiceMiniGame", juicer);
            CollisionTriggerTool juiceBowl = Tool<CollisionTriggerTool>("juiceBowl", pages[3], 150);
            juiceBowl.colliders = new Collider2D[] { mouth };
            Bind(juiceBowl.onHoverCollisionsEvt, view, "OnJuiceToMouth", juiceBowl);
            view.juiceBowlTool = juiceBowl;
            Image bowl = Image("bowl", juiceBowl.transform, 0, 0, 200, 200);
            bowl.transform.localScale = Vector3.one * 0.5f;
            juiceBowl.tool_default_Image = bowl;
            juiceBowl.GetComponent<UGUIDrag>().dragTarget = bowl.transform;
            view.juiceWater = Image("juiceWater", bowl.transform, 0, -20, 160, 160);
            view.juiceWater.type = UnityEngine.UI.Image.Type.Filled;
            view.juiceWater.fillAmount = 0;

            SpaDialogController dialog = Obj("Dialog", null, 0.7f, -1).AddComponent<SpaDialogController>();
            manager.dialogController = dialog;
            dialog.mask = ui.mask;
            dialog.kylie = Obj("kylie", dialog.transform, 7).transform;
            Character("kylie_spa", dialog.kylie, 0, 0, Clip("kylie_breath", 2), Clip("kylie_spa_ohno", 3),
                Clip("kylie_roomdecoration_telephonering", 1.5f, Event(0.5f, "OnAnimationEvent", "phone")),
                Talk("kylie_spa_igotalot", 2), Talk("kylie002_kylie_spa_ok", 2));
            dialog.nicki = Obj("nicki", dialog.transform, -7).transform;
            Character("nicki_spa", dialog.nicki, 0, 0, Talk("nicki_4.Hey girl let's", 2), Talk("nicki_5.Oh..no", 2));
        }

        static T Tool<T>(string name, Transform page, float x) where T : BaseTool
        {
            Image image = Image(name, page, x, 0, 120, 120);
            image.gameObject.AddComponent<UGUIDrag>();
            T tool = image.gameObject.AddComponent<T>();
            tool.tool_default_Image = image;
            return tool;
        }

        static Image Hand(string name, Transform canvas)
        {
            Image hand = Image(name, canvas, 0, 0, 120, 120);
            hand.raycastTarget = false;
            hand.gameObject.SetActive(false);
            return hand;
        }

        // the world-space pop-up, drawn over the page's UI: fruits to drag into the juicer, its lid, start button and bowl, the cup to pour into
        static GameObject JuiceMiniGame()
        {
            GameObject root = Obj("JuiceMiniGame", null, 0, 0.5f, -5);
            JuiceMiniGameController game = root.AddComponent<JuiceMiniGameController>();
            game.juicerBowl = Sprite("juicerBowl", root.transform, 0, -0.1f).transform;
            game.juicerTop = Sprite("juicerTop", game.juicerBowl, 0, 1.2f).transform;
            BoxCollider2D top = Box(game.juicerTop.gameObject, 1.4f, 0.6f);
            game.juice = Sprite("juice", game.juicerBowl);
            game.juiceRectMat = game.juice.sharedMaterial = new Material(Shader.Find("Sprites/ClipRect"));
            game.juice1RectMat = new Material(Shader.Find("Sprites/ClipRect"));
            game.juiceDao = Resources.Load<Sprite>("juiceDao");
            game.juiceParticle = Particle("juiceParticle", game.juicerBowl, -0.6f, 0.8f);

            game.juices = new Collider2D[Fruits.Length];
            for (int i = 0; i < Fruits.Length; i++)
            {
                GameObject fruit = Sprite(Fruits[i], root.transform, i < 3 ? -3.2f : 3.2f, 2.5f - i % 3 * 1.5f).gameObject;
                game.juices[i] = Box(fruit, 0.8f, 0.8f, false);
                Draggable(fruit, top, game, "OnAddJuiceToJuicer", fruit.transform);
            }

            GameObject lid = Sprite("juicerLid", game.juicerBowl, -2.22f, -2.07f).gameObject;
            game.juicerLid = Box(lid, 1, 0.6f);
            Draggable(lid, top, game, "OnAddJuicerLid");

            game.juicerBtn = Sprite("juicerBtn", root.transform, 0.9f, -1.9f).transform;
            Box(game.juicerBtn.gameObject, 0.5f, 0.5f, false);
            Bind(game.juicerBtn.gameObject.AddComponent<SpriteTouch>().onTouch, game, "OnClickStartButton");
            Sprite("Light_on", game.juicerBtn).gameObject.SetActive(false);
            game.juicerTriggerTip = Tip("juicerTriggerTip", root.transform, 1.5f, -1.9f);

            BoxCollider2D cup = Box(Sprite("cup", root.transform, -2, -0.4f).gameObject, 1.2f, 1.4f);
            Box(game.juicerBowl.gameObject, 1.6f, 2, false);
            game.juicerBowl.gameObject.AddComponent<EdgeCollider2D>();
            Draggable(game.juicerBowl.gameObject, cup, game, "OnJuicerHoverBowl").GetComponent<SpriteDrag>().enabled = false;
            game.dragJuicerToBowlTip = Tip("dragJuicerToBowlTip", root.transform, -1, 0.6f);

            game.completeParticle = Particle("completeParticle", root.transform);
            game.closeBtn = Box(Sprite("btnClose", root.transform, 3.2f, 4).gameObject);
            foreach (SpriteRenderer sprite in root.GetComponentsInChildren<SpriteRenderer>(true))
            {
                sprite.sortingOrder = 1;
            }
            return root;
        }

        static SpriteCollisionTriggerTool Draggable(GameObject go, Collider2D target, Component receiver, string method, object argument = null)
        {
            go.AddComponent<SpriteDrag>();
            SpriteCollisionTriggerTool tool = go.AddComponent<SpriteCollisionTriggerTool>();
            tool.cols = new[] { target };
            Bind(tool.onHover, receiver, method, argument);
            return tool;
        }

        static Transform Tip(string name, Transform parent, float x, float y)
        {
            GameObject tip = Sprite(name, parent, x, y).gameObject;
            tip.SetActive(false);
            return tip.transform;
        }
    }
}
