// Stand-in for the ExamplePage scene: the components that no page of the game holds (locked place, camera button, scene fade, steps, sprite and painting tools).
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
    public static class ExampleScene
    {
        public static void Register()
        {
            EngineHost.RegisterScene("ExamplePage", Build);
        }

        static void Build()
        {
            MainCamera();
            RectTransform canvas = Canvas();

            Image mask = Image("locked", canvas, -250, 420, 200, 160);
            ScenLockedController locked = mask.gameObject.AddComponent<ScenLockedController>();
            locked.mask = mask;
            locked.unlockId = "PartyPage";
            locked.lockBtn = Button("lockBtn", mask.transform, 0, 0, locked, "OnClickLock").transform;

            Button camera = Button("btnCamera", canvas, 0, 420, null, null);
            Bind(camera.onClick, camera.gameObject.AddComponent<CameraButtonController>(), "OnClickButton");
            camera.gameObject.AddComponent<UITouchScale>();

            RectTransform fade = Canvas("SceneLoadingFade", "Untagged");
            SceneLoadingFade loadingFade = fade.gameObject.AddComponent<SceneLoadingFade>();
            loadingFade.group = fade.gameObject.AddComponent<CanvasGroup>();
            loadingFade.nextScene = "HomePage";
            Image("fadeMask", fade, 0, 0, 768, 1024).color = Color.black;
            fade.gameObject.SetActive(false);
            Bind(Button("btnFade", canvas, 250, 420, null, null).onClick, fade.gameObject, "SetActive", true);

            Steps("steps", canvas, -200, false);
            Steps("cycle", canvas, 200, true);

            SpriteRenderer board = Sprite("board", null, 0, 1);
            SpriteFoamTool foam = SpriteTool<SpriteFoamTool>("foamTool", -2.8f);
            foam.foamAddContainer = Obj("foams", board.transform, -1.8f, 0).transform;
            foam.foamPrefab = Prefab(() => Sprite("foam", null).gameObject).transform;
            foam.checkData = Grid(1.8f, 1.2f, 0.6f);
            foam.addFoamSoundPath = "Example/foam_add";
            foam.removeFoamSoundPath = "Example/foam_remove";
            SpriteFoamCleanTool clean = SpriteTool<SpriteFoamCleanTool>("sponge", -1.6f);
            clean.foamTool = foam;
            clean.maxY = 5;
            SpriteDrag sponge = clean.GetComponent<SpriteDrag>();
            sponge.canDrag = false;
            foam.onComplete = () => sponge.canDrag = true;
            SpriteScribbleTool scribble = SpriteTool<SpriteScribbleTool>("scribbleTool", 2.8f);
            RenderTexturePainter stain = Painter("stain", board.transform, 1.8f, 0, 150, 2);
            stain.isAutoInit = true;
            stain.gameObject.AddComponent<PaintCompleteChecker>().checkData = Grid(1.2f, 1.2f, 0.6f);
            scribble.painters = new[] { stain };

            RenderTexturePainter face = Painter("face", board.transform, 0, -2.2f, 100, 1);
            MakeupTool makeup = UITool<MakeupTool>("makeupTool", canvas, -80);
            makeup.painterCanvas = face;
            makeup.sourceTex = Resources.Load<Texture2D>("Example/face");
            makeup.penScale = 2;
            EarserTool eraser = UITool<EarserTool>("eraserTool", canvas, 80);
            eraser.painterCanvas = new[] { face };
            eraser.restrict = true;
            Bind(eraser.onToolStart, face, "SetIsEraser", true);
        }

        // a step strip: three steps, the first shown, and its prev / next / last buttons
        static void Steps(string name, Transform canvas, float x, bool recycle)
        {
            StepCollect steps = Rect(name, canvas, x, 280, 300, 100).gameObject.AddComponent<StepCollect>();
            steps.isRecycle = recycle;
            steps.steps = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                steps.steps[i] = Image("step" + i, steps.transform, 0, 0).gameObject;
                steps.steps[i].SetActive(i == 0);
            }
            Button("btnPrev", steps.transform, -100, -110, steps, "PrevStep");
            Button("btnNext", steps.transform, 0, -110, steps, "NextStep");
            Button("btnLast", steps.transform, 100, -110, steps, "SetStep", 2);
        }

        static T SpriteTool<T>(string name, float x) where T : Component
        {
            SpriteRenderer tool = Sprite(name, null, x, -3);
            Box(tool.gameObject, 0.8f, 0.8f);
            tool.gameObject.AddComponent<SpriteDrag>();
            return tool.gameObject.AddComponent<T>();
        }

        // a square painting canvas
        static RenderTexturePainter Painter(string name, Transform parent, float x, float y, int size, float brushScale)
        {
            RenderTexturePainter painter = Obj(name, parent, x, y).AddComponent<RenderTexturePainter>();
            painter.useSourceTexSize = false;
            painter.canvasWidth = painter.canvasHeight = size;
            painter.brushScale = brushScale;
            return painter;
        }

        static T UITool<T>(string name, Transform canvas, float x) where T : BaseTool
        {
            Image image = Image(name, canvas, x, -430);
            image.gameObject.AddComponent<UGUIDrag>();
            T tool = image.gameObject.AddComponent<T>();
            tool.tool_default_Image = image;
            return tool;
        }
    }
}
