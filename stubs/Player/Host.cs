// Stand-in for the Unity player: registers the scenes and prefabs, starts a scene, runs frames and turns typed commands into input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Start wipes the engine, the page manager's shared data and its sprite and texture caches,
    /// and the previous scene name. It then registers every scene and prefab builder and loads the
    /// scene at once. Run reads commands until input ends or the engine quits, skipping blank lines
    /// and lines starting with #, and echoes each one; Execute dispatches on the first word: wait,
    /// click, drag, key, call, tree or prefs. A missing argument, a bad number or an
    /// ArgumentException, such as a path with no active object, prints an error line instead of
    /// stopping the run. Time counts at 60 frames a second: wait 0.5 steps 30 frames, a click holds
    /// the pointer for 6 frames and releases on a seventh, and a 1-second drag moves in 60 steps,
    /// never fewer than 2. Call invokes the first public method of that name with zero or one
    /// parameter declared outside the engine assembly, converting the text argument to that
    /// parameter's type.
    /// </summary>
    public static class Host
    {
        public static readonly string[] SceneNames =
        {
            "Launch", "HomePage", "StoryPage", "MapPage", "PimpleTreatmentPage", "SpaPage",
            "ShoppingPage", "RoomDecPage", "MakeupPage", "PartyPage", "ExamplePage"
        };

        static void Register()
        {
            Prefabs.Register();
            LaunchScene.Register();
            HomeScene.Register();
            StoryScene.Register();
            MapScene.Register();
            PimpleScene.Register();
            SpaScene.Register();
            ShoppingScene.Register();
            RoomDecScene.Register();
            MakeupScene.Register();
            PartyScene.Register();
            ExampleScene.Register();
        }

        // a clean engine and game state, then the scene built as the player opens it
        public static void Start(string scene = "Launch")
        {
            EngineHost.Reset();
            BasePageManager.sharedData.Clear();
            BasePageManager.cacheSprite.Clear();
            BasePageManager.cacheTexture2D.Clear();
            Loading.prevSceneName = null;
            Register();
            UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
            EngineHost.LoadPendingScene();
        }

        public static void Run(TextReader input)
        {
            string line;
            while (!EngineHost.quit && (line = input.ReadLine()) != null)
            {
                if (line.Trim().Length > 0 && !line.TrimStart().StartsWith("#"))
                {
                    EngineHost.output("> " + line.Trim());
                    Execute(line);
                }
            }
        }

        public static void Execute(string line)
        {
            string[] args = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (args[0])
                {
                    case "wait":
                        Wait(Number(args[1]));
                        return;
                    case "click":
                        if (IsNumber(args[1]))
                        {
                            Click(Point(args, 1), null);
                        }
                        else
                        {
                            Click(args[1]);
                        }
                        return;
                    case "drag":
                        if (IsNumber(args[1]))
                        {
                            Drag(Point(args, 1), null, Number(args[3]), Number(args[4]), args.Length > 5 ? Number(args[5]) : 1);
                        }
                        else
                        {
                            Drag(args[1], Number(args[2]), Number(args[3]), args.Length > 4 ? Number(args[4]) : 1);
                        }
                        return;
                    case "key":
                        Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), args[1]));
                        Frames(1);
                        return;
                    case "call":
                        Call(args[1], args[2], args.Length > 3 ? string.Join(" ", args, 3, args.Length - 3) : null);
                        return;
                    case "tree":
                        Tree(args.Length > 1 ? args[1] : null);
                        return;
                    case "prefs":
                        foreach (KeyValuePair<string, int> pref in PlayerPrefs.all)
                        {
                            EngineHost.output(pref.Key + " = " + pref.Value);
                        }
                        return;
                }
                EngineHost.output("error: unknown command " + args[0]);
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                EngineHost.output("error: " + (e is IndexOutOfRangeException ? "missing argument" : e.Message));
            }
        }

        static float Number(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        static bool IsNumber(string s)
        {
            float value;
            return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        static Vector2 Point(string[] args, int index)
        {
            return new Vector2(Number(args[index]), Number(args[index + 1]));
        }

        static void Frames(int count)
        {
            for (int i = 0; i < count && !EngineHost.quit; i++)
            {
                EngineHost.Step();
            }
        }

        public static void Wait(float seconds)
        {
            Frames(Mathf.RoundToInt(seconds * 60));
        }

        public static GameObject Find(string path)
        {
            GameObject go = GameObject.Find(path);
            if (go == null)
            {
                throw new ArgumentException("no active object at " + path);
            }
            return go;
        }

        public static Vector2 ScreenPoint(GameObject go)
        {
            return Camera.main.WorldToScreenPoint(go.transform.position);
        }

        // where a person can put a finger on the object: it is on the screen and not scaled away
        static Vector2 TouchPoint(string path)
        {
            GameObject go = Find(path);
            Vector2 at = ScreenPoint(go);
            if (at.x < 0 || at.x > Screen.width || at.y < 0 || at.y > Screen.height || go.transform.lossyScale.x == 0 || go.transform.lossyScale.y == 0)
            {
                throw new ArgumentException(path + " is not on the screen");
            }
            return at;
        }

        // a tap on the object's screen point: pointer down, up a little later
        public static void Click(string path)
        {
            Click(TouchPoint(path), Find(path));
        }

        public static void Click(Vector2 at, GameObject aimed)
        {
            Aim(at, aimed);
            Input.SetPointer(at, true);
            Frames(6);
            Input.SetPointer(at, false);
            Frames(1);
        }

        // press on the object, move to a screen point, release
        public static void Drag(string path, float x, float y, float seconds = 1)
        {
            Drag(TouchPoint(path), Find(path), x, y, seconds);
        }

        public static void Drag(Vector2 from, GameObject aimed, float x, float y, float seconds = 1)
        {
            Vector2 to = new Vector2(x, y);
            int steps = Mathf.Max(2, Mathf.RoundToInt(seconds * 60));
            Aim(from, aimed);
            Input.SetPointer(from, true);
            Frames(1);
            for (int i = 1; i <= steps; i++)
            {
                Input.SetPointer(Vector2.Lerp(from, to, i / (float)steps), true);
                Frames(1);
            }
            Input.SetPointer(to, false);
            Frames(1);
        }

        // what is on top at the point gets the press: the UI's raycast target, else the top-most collider
        static void Aim(Vector2 at, GameObject aimed)
        {
            GameObject hit = EventSystem.Raycast(at);
            if (hit == null)
            {
                Collider2D[] hits = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(at));
                hit = hits.Length > 0 ? hits[0].gameObject : null;
            }
            if (aimed != null && hit != null && !hit.transform.IsChildOf(aimed.transform))
            {
                EngineHost.output(string.Format(CultureInfo.InvariantCulture, "tap at ({0:0}, {1:0}) lands on {2}", at.x, at.y, PathOf(hit.transform)));
            }
        }

        static string PathOf(Transform t)
        {
            return (t.parent == null ? "" : PathOf(t.parent)) + "/" + t.name;
        }

        // what a button bound in the editor would call: a public method of one of the object's scripts
        public static void Call(string path, string method, string argument = null)
        {
            GameObject go = Find(path);
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (m.Name == method && ps.Length == (argument == null ? 0 : 1) && !m.IsSpecialName && m.DeclaringType.Assembly != typeof(MonoBehaviour).Assembly)
                    {
                        object[] values = argument == null ? null : new[] { Convert.ChangeType(argument, ps[0].ParameterType, CultureInfo.InvariantCulture) };
                        m.Invoke(mb, values);
                        return;
                    }
                }
            }
            throw new ArgumentException("no public " + method + " on " + path);
        }

        public static void Tree(string path = null)
        {
            IEnumerable<GameObject> roots = path == null ? EngineHost.SceneRoots().ToArray() : new[] { Find(path) };
            foreach (GameObject root in roots)
            {
                Print(root.transform, 0);
            }
        }

        static void Print(Transform t, int depth)
        {
            StringBuilder line = new StringBuilder(new string(' ', depth * 2));
            Vector2 at = ScreenPoint(t.gameObject);
            line.AppendFormat(CultureInfo.InvariantCulture, "{0} ({1:0}, {2:0})", t.name, at.x, at.y);
            if (!t.gameObject.activeSelf)
            {
                line.Append(" inactive");
            }
            if (t.localScale.x == 0)
            {
                line.Append(" scale 0");
            }
            foreach (Component c in t.GetComponents<Component>())
            {
                if (c is Transform)
                {
                    continue;
                }
                line.Append(' ').Append(c.GetType().Name);
                if ((c is Behaviour && !((Behaviour)c).enabled) || (c is Renderer && !((Renderer)c).enabled))
                {
                    line.Append("(off)");
                }
                Color? color = c is SpriteRenderer ? ((SpriteRenderer)c).color : c is Graphic ? ((Graphic)c).color : (Color?)null;
                if (color.HasValue && color.Value.a < 1)
                {
                    line.AppendFormat(CultureInfo.InvariantCulture, "(a {0:0.00})", color.Value.a);
                }
                if (c is Image && ((Image)c).type == Image.Type.Filled)
                {
                    line.AppendFormat(CultureInfo.InvariantCulture, "(fill {0:0.00})", ((Image)c).fillAmount);
                }
                if (c is Text)
                {
                    line.Append(" \"").Append(((Text)c).text).Append('"');
                }
            }
            EngineHost.output(line.ToString());
            foreach (Transform child in t)
            {
                Print(child, depth + 1);
            }
        }
    }
}
