// Stand-in for the ShoppingPage scene: the shop map with Kylie, Nicki and the bag, the dialog, and the clothes, jewelry and shoes bars.
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
    public static class ShoppingScene
    {
        // Kylie's stops on the map: zone 1, zone 2, zone 3 (two points) and the way out
        static readonly float[] WayPoints = { 3.6f, 12.1f, 16, 19.6f, 26 };

        public static void Register()
        {
            EngineHost.RegisterScene("ShoppingPage", Build);
        }

        static void Build()
        {
            MainCamera();
            RectTransform canvas = Canvas();
            ShoppingPageManager manager = Obj("ShoppingPageManager").AddComponent<ShoppingPageManager>();
            manager.viewController = View();
            manager.dialogController = Dialog(canvas);
            manager.uiController = UI(canvas, manager.viewController);
            MapButton(canvas);
        }

        static ShoppingViewController View()
        {
            ShoppingViewController view = Obj("ShoppingView").AddComponent<ShoppingViewController>();
            view.map = Sprite("map", view.transform).transform;
            view.wayPoints = new Transform[WayPoints.Length];
            for (int i = 0; i < WayPoints.Length; i++)
            {
                view.wayPoints[i] = Obj("wayPoint" + i, view.map, WayPoints[i], -0.3f).transform;
            }

            view.kylie = Obj("kylie", view.map, -1.5f, -0.3f).transform;
            Kylie.Dressable(view.kylie, 0, 0, Clip("kylie_dressup_breath", 2), Clip("kylie_walk", 1));
            view.kylieHand = Obj("kylieHand", view.kylie, 0.5f, 0.2f).transform;
            BoxCollider2D hand = Box(view.kylieHand.gameObject, 0.6f, 0.6f);
            view.topParticle = Particle("topParticle", view.kylie, 0, 0.5f);
            view.bottomParticle = Particle("bottomParticle", view.kylie, 0, -0.5f);
            view.shoeParticle = Particle("shoeParticle", view.kylie, 0, -2);
            view.headParticle = Particle("headParticle", view.kylie, 0, 2);
            view.handwearParticle = Particle("handwearParticle", view.kylie, 0.5f, 0.2f);
            view.necklaceParticle = Particle("necklaceParticle", view.kylie, 0, 1);
            view.nicki = Obj("nicki", view.map, -3.5f, -0.1f, 10).transform;
            Animator(Sprite("nicki_dressup", view.nicki).gameObject, Clip("armatureName_nicki_0.shop standby", 2));

            view.bag = Sprite("bag", view.transform, 9.5f, -1.5f).transform;
            foreach (string part in new[] { "shoe", "cloth", "wear" })
            {
                Sprite(part, view.bag).sortingOrder = 10;
            }
            Box(view.bag.gameObject, 1.2f, 1.2f);
            view.bag.gameObject.AddComponent<SpriteDrag>();
            SpriteCollisionTriggerTool tool = view.bag.gameObject.AddComponent<SpriteCollisionTriggerTool>();
            tool.cols = new Collider2D[] { hand };
            Bind(tool.onHover, view, "OnBagHoverHand", tool);
            view.bagGestureTip = Sprite("bagGestureTip", view.transform).transform;
            view.bagGestureTip.gameObject.SetActive(false);
            return view;
        }

        // the dialog's own Kylie and Nicki, which leave with it
        static ShoppingPageDialogController Dialog(RectTransform canvas)
        {
            ShoppingPageDialogController dialog = Obj("ShoppingDialog").AddComponent<ShoppingPageDialogController>();
            dialog.mask = Image("dialogMask", canvas, 0, 0, 768, 1024);
            dialog.mask.gameObject.SetActive(false);
            dialog.kylie = Obj("kylie", dialog.transform, 6, -1.5f).transform;
            Character("kylie_dressup", dialog.kylie, 0, 0, Clip("kylie_dressup_breath", 2), Talk("kylie_dressup_hi", 2),
                Talk("kylie_dressup_yeahopethey", 3), Talk("kylie002_kylie_dressup_ok", 2));
            dialog.nicki = Obj("nicki", dialog.transform, -6, -1.5f).transform;
            Character("nicki_dressup", dialog.nicki, 0, 0, Clip("armatureName_nicki_0.shop standby", 2),
                Talk("nicki_9.Oh you pimples", 3), Talk("nicki_10.There there", 3));
            return dialog;
        }

        // the controller sits on the canvas; "left", "right" and "bottom" hold what is anchored to the screen's edges
        static ShoppingUIController UI(RectTransform canvas, ShoppingViewController view)
        {
            ShoppingUIController ui = canvas.gameObject.AddComponent<ShoppingUIController>();
            RectTransform left = Rect("left", canvas, -384, 0, 0, 1024);
            RectTransform right = Rect("right", canvas, 384, 0, 0, 1024);
            RectTransform bottom = Rect("bottom", canvas, 0, -512, 768, 0);

            ui.dressBar = Bar("dressBar", bottom, ui, "btnTop", "ShowClothTopBar", "btnBottom", "ShowClothDownBar", "btnSkirt", "ShowClothSkirtBar");
            ui.jewelryBar = Bar("jewelryBar", bottom, ui, "btnHeadwear", "ShowHeadwearBar", "btnHandwear", "ShowHandwearBar", "btnNecklace", "ShowNecklaceBar");
            ui.shoesBar = Bar("shoesBar", bottom, ui, "btnShoe", "ShowShoeBar");

            ui.toolIconBar = Image("toolIconBar", left, -150, 0, 130, 600).rectTransform;
            ui.content = Rect("content", ui.toolIconBar, 0, 0, 130, 0);
            ui.clothTopIcons = Icons("clothTopIcons", ui, view, "ChangeTopCloth");
            ui.clothBottomIcons = Icons("clothBottomIcons", ui, view, "ChangeBottomCloth");
            ui.clothSkirtIcons = Icons("clothSkirtIcons", ui, view, "ChangeSkirt");
            ui.headwearIcons = Icons("headwearIcons", ui, view, "ChangeHeadwear");
            ui.handwearIcons = Icons("handwearIcons", ui, view, "ChangeHandwear");
            ui.necklaceIcons = Icons("necklaceIcons", ui, view, "ChangeNecklace");
            ui.shoesIcons = Icons("shoesIcons", ui, view, "ChangeShoe");

            Button prev = Button("btnPrev", left, -40, -250, view, "OnClickPrev");
            Button next = Button("btnNext", right, 40, -250, view, "OnClickNext");
            ui.buttonFinish = Button("btnFinish", right, 60, 300, ui, "OnClickFinish");
            ui.btnPrev = (RectTransform)prev.transform;
            ui.btnNext = (RectTransform)next.transform;
            prev.enabled = next.enabled = ui.buttonFinish.enabled = false;
            return ui;
        }

        // a bottom bar with its buttons (pairs of name and UI method), which the bar enables once it has risen
        static RectTransform Bar(string name, Transform parent, ShoppingUIController ui, params string[] buttons)
        {
            RectTransform bar = Image(name, parent, 0, -450, 768, 200).rectTransform;
            int count = buttons.Length / 2;
            for (int i = 0; i < count; i++)
            {
                Button(buttons[i * 2], bar, (i - (count - 1) / 2f) * 200, 40, ui, buttons[i * 2 + 1]).enabled = false;
            }
            return bar;
        }

        // an icon list of three items, each calling the view's method with its 1-based index; the last one is locked
        static RectTransform Icons(string name, ShoppingUIController ui, ShoppingViewController view, string method)
        {
            RectTransform list = Rect(name, ui.transform, 2000, 2000, 130, 420);
            for (int i = 1; i <= 3; i++)
            {
                Button item = Button(i.ToString(), list, 0, 140 * (2 - i), view, method, i);
                ToolIconButton icon = item.gameObject.AddComponent<ToolIconButton>();
                Image("Icon", item.transform, 0, 0, 90, 90).sprite = Resources.Load<Sprite>("Icons/" + name + "/" + i);
                if (i == 3)
                {
                    icon.lockIcon = Image("lock", item.transform, 30, -30, 40, 40).gameObject;
                }
            }
            list.gameObject.SetActive(false);
            return list;
        }
    }
}
