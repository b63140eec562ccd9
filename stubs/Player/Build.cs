// Stand-in for the Unity editor's scene and prefab files: helpers with which the Player's builders make objects, components, clips and event bindings in code.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Static helpers that create GameObjects, UI elements, sprites, colliders, clips and event
    /// bindings in code, each placing the new object under its parent at a local position. Images
    /// load their sprite from Resources at "UI/" plus the object name, plain sprites at the bare
    /// name, and a character's voices at "Voice/" plus each clip name. Talk appends an
    /// OnAnimationEvent "over" event at the clip's end, and Character adds a PlayAudio event with
    /// the clip's index at time 0 only to clips carrying that event. Grid lays check points centred
    /// on the origin, one step apart: width 2, height 1 and step 0.5 give x of -0.75, -0.25, 0.25
    /// and 0.75 and y of -0.25 and 0.25, eight points, with a grid size of 50 by 50.
    /// </summary>
    public static class Build
    {
        public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }

        public static T Add<T>(GameObject go) where T : Component
        {
            return go.AddComponent<T>();
        }

        // the main camera, with the world-space touch input of the page scenes
        public static Camera MainCamera()
        {
            GameObject go = Obj("Main Camera", null, 0, 0, -10);
            go.tag = "MainCamera";
            go.AddComponent<SpriteLayerInputManager>();
            return go.AddComponent<Camera>();
        }

        // a page's map button and the page manager's scene root
        public static Button MapButton(Transform canvas)
        {
            MapButtonController controller = Obj("MapButton", canvas).AddComponent<MapButtonController>();
            return Button("btnMap", controller.transform, -330, 460, controller, "OnClickButton");
        }

        // the screen-space UI root: at the world origin, 100 UI units to a world unit
        public static RectTransform Canvas(string name = "Canvas", string tag = "Canvas")
        {
            GameObject go = Obj(name);
            go.tag = tag;
            go.AddComponent<Canvas>();
            go.transform.localScale = Vector3.one * 0.01f;
            return (RectTransform)go.transform;
        }

        public static RectTransform Rect(string name, Transform parent, float x = 0, float y = 0, float width = 100, float height = 100)
        {
            GameObject go = Obj(name, parent, x, y);
            go.AddComponent<RectTransform>();
            RectTransform rect = (RectTransform)go.transform;
            rect.sizeDelta = new Vector2(width, height);
            return rect;
        }

        public static Image Image(string name, Transform parent, float x = 0, float y = 0, float width = 100, float height = 100)
        {
            Image image = Rect(name, parent, x, y, width, height).gameObject.AddComponent<Image>();
            image.sprite = Resources.Load<Sprite>("UI/" + name);
            return image;
        }

        public static Text Text(string name, Transform parent, float x = 0, float y = 0)
        {
            return Rect(name, parent, x, y, 400, 100).gameObject.AddComponent<Text>();
        }

        public static Button Button(string name, Transform parent, float x, float y, Component target, string method, object argument = null)
        {
            Button button = Image(name, parent, x, y).gameObject.AddComponent<Button>();
            if (target != null)
            {
                Bind(button.onClick, target, method, argument);
            }
            return button;
        }

        // a strip of tool pages the width of the screen, clear but catching swipes, and the controller that reports its page changes
        public static PageViewController PageStrip(string name, Transform parent, float y, float height, int pages, string content = "content")
        {
            Image image = Image(name, parent, 0, y, 768, height);
            image.color = new Color(0, 0, 0, 0);
            RectTransform strip = image.rectTransform;
            PageView pageView = strip.gameObject.AddComponent<PageView>();
            pageView.content = Rect(content, strip, 0, 0, 768 * pages, height);
            PageViewController controller = strip.gameObject.AddComponent<PageViewController>();
            controller.pageView = pageView;
            return controller;
        }

        public static void Bind(UnityEventBase evt, UnityEngine.Object target, string method, object argument = null)
        {
            if (argument == null)
            {
                evt.AddPersistentListener(target, method);
            }
            else
            {
                evt.AddPersistentListener(target, method, argument);
            }
        }

        public static SpriteRenderer Sprite(string name, Transform parent, float x = 0, float y = 0, float z = 0)
        {
            SpriteRenderer sr = Obj(name, parent, x, y, z).AddComponent<SpriteRenderer>();
            sr.sprite = Resources.Load<Sprite>(name);
            return sr;
        }

        public static BoxCollider2D Box(GameObject go, float width = 1, float height = 1, bool enabled = true)
        {
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(width, height);
            box.enabled = enabled;
            return box;
        }

        public static ParticleSystem Particle(string name, Transform parent, float x = 0, float y = 0)
        {
            return Obj(name, parent, x, y).AddComponent<ParticleSystem>();
        }

        public static GameObject Prefab(Func<GameObject> build)
        {
            return EngineHost.BuildAsset(build);
        }

        public static AnimationEvent Event(float time, string function, string parameter = null)
        {
            return new AnimationEvent { time = time, functionName = function, stringParameter = parameter };
        }

        public static AnimationClip Clip(string name, float length, params AnimationEvent[] events)
        {
            return new AnimationClip { name = name, length = length, events = events };
        }

        // a dialog line, which says "over" when it ends
        public static AnimationClip Talk(string name, float length, params AnimationEvent[] events)
        {
            AnimationClip clip = Clip(name, length, events);
            Array.Resize(ref clip.events, events.Length + 1);
            clip.events[events.Length] = Event(length, "OnAnimationEvent", "over");
            return clip;
        }

        public static Animator Animator(GameObject go, params AnimationClip[] clips)
        {
            Animator animator = go.AddComponent<Animator>();
            animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = clips, name = go.name };
            return animator;
        }

        // a talking character: its animator's clips, the voice of each dialog line played as it starts, and the dialog event receiver
        public static Animator Character(string name, Transform parent, float x, float y, params AnimationClip[] clips)
        {
            GameObject go = Sprite(name, parent, x, y).gameObject;
            Animator animator = Animator(go, clips);
            AnimationAudios audios = go.AddComponent<AnimationAudios>();
            audios.clips = new AudioClip[clips.Length];
            for (int i = 0; i < clips.Length; i++)
            {
                audios.clips[i] = Resources.Load<AudioClip>("Voice/" + clips[i].name);
                if (Array.Exists(clips[i].events, e => e.stringParameter == "over"))
                {
                    AnimationEvent[] events = new AnimationEvent[clips[i].events.Length + 1];
                    events[0] = Event(0, "PlayAudio", i.ToString());
                    Array.Copy(clips[i].events, 0, events, 1, clips[i].events.Length);
                    clips[i].events = events;
                }
            }
            go.AddComponent<DialogAnimController>();
            return animator;
        }

        public static ScribbleCheckData Grid(float width, float height, float step)
        {
            ScribbleCheckData data = ScriptableObject.CreateInstance<ScribbleCheckData>();
            data.gridSize = new Vector2(step * 100, step * 100);
            for (float x = -width / 2 + step / 2; x < width / 2; x += step)
            {
                for (float y = -height / 2 + step / 2; y < height / 2; y += step)
                {
                    data.checkPoints.Add(new Vector2(x, y));
                }
            }
            return data;
        }

        public static BasePageManager.Asset Asset(string path, BasePageManager.AssetType type = BasePageManager.AssetType.Sprite)
        {
            return new BasePageManager.Asset { path = path, type = type };
        }
    }
}
