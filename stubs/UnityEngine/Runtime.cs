// Stand-in for Unity's runtime services: Time, Input, Screen, Application, PlayerPrefs, Debug, Resources, SceneManager, Camera and WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly 1/60 s and time follows EngineHost.frame, while Unity measures
        /// both from real frame times.
        /// </summary>
        public static float deltaTime { get { return 1f / 60f; } }
        public static float time { get { return EngineHost.frame / 60f; } }
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    public static class Input
    {
        static Vector3 s_nextPosition;
        static bool s_nextPressed;
        static bool s_pressed;
        static bool s_down;
        static bool s_up;
        static KeyCode s_nextKey;
        static KeyCode s_key;

        public static bool multiTouchEnabled { get; set; }
        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_up; }
        public static bool GetMouseButton(int button) { return button == 0 && s_pressed; }
        public static bool GetKeyDown(KeyCode key) { return key != KeyCode.None && s_key == key; }

        // the host's pointer and keys for the next frame
        public static void SetPointer(Vector2 screenPosition, bool pressed)
        {
            s_nextPosition = screenPosition;
            s_nextPressed = pressed;
        }

        public static void PressKey(KeyCode key) { s_nextKey = key; }

        internal static void Reset()
        {
            s_nextPressed = s_pressed = s_down = s_up = false;
            s_nextKey = s_key = KeyCode.None;
            EventSystems.EventSystem.current = new EventSystems.EventSystem();
        }

        internal static void NextFrame()
        {
            s_down = s_nextPressed && !s_pressed;
            s_up = !s_nextPressed && s_pressed;
            s_pressed = s_nextPressed;
            mousePosition = s_nextPosition;
            s_key = s_nextKey;
            s_nextKey = KeyCode.None;
            EventSystems.EventSystem.current.Process(mousePosition, s_down, s_up, s_pressed);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is a fixed 768 by 1024, while Unity reports the real window or display size.
        /// </summary>
        public static int width { get { return 768; } }
        public static int height { get { return 1024; } }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }
        public static string streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static void OpenURL(string url) { EngineHost.Log("open URL " + url); }

        public static void Quit()
        {
            EngineHost.Log("quit");
            EngineHost.quit = true;
        }
    }

    public static class PlayerPrefs
    {
        static SortedDictionary<string, int> s_values = new SortedDictionary<string, int>();

        public static IEnumerable<KeyValuePair<string, int>> all { get { return s_values; } }
        public static bool HasKey(string key) { return s_values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { int v; return s_values.TryGetValue(key, out v) ? v : defaultValue; }
        /// <summary>
        /// This does nothing, and values live only in memory as ints. Unity writes prefs to disk
        /// and also stores floats and strings.
        /// </summary>
        public static void Save() { }
        public static void DeleteAll() { s_values.Clear(); }

        public static void SetInt(string key, int value)
        {
            s_values[key] = value;
            EngineHost.Log("prefs " + key + " = " + value);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { EngineHost.Log("log: " + message); }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object { return (T)EngineHost.LoadAsset(path, typeof(T)); }
        /// <summary>
        /// This unloads nothing and returns an operation that is already done.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { m_done = true }; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5.12f;
        public float nearClipPlane = 0.3f;
        Color m_backgroundColor = Color.black;

        public static Camera main
        {
            get { return EngineHost.Components<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); }
        }

        public Color backgroundColor
        {
            get { return m_backgroundColor; }
            set
            {
                if (m_backgroundColor != value && !gameObject.isAsset)
                {
                    EngineHost.Log("background " + (Color32)value);
                }
                m_backgroundColor = value;
            }
        }

        float pixelsPerUnit { get { return Screen.height / (2 * orthographicSize); } }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 d = world - transform.position;
            return new Vector3(d.x * pixelsPerUnit + Screen.width / 2f, d.y * pixelsPerUnit + Screen.height / 2f, d.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 c = transform.position;
            return new Vector3((screen.x - Screen.width / 2f) / pixelsPerUnit + c.x, (screen.y - Screen.height / 2f) / pixelsPerUnit + c.y, screen.z + c.z);
        }
    }

    public class WWW : YieldInstruction, IDisposable
    {
        byte[] m_bytes;

        /// <summary>
        /// The file is read at once in the constructor, so isDone is always true, while Unity loads
        /// in the background.
        /// </summary>
        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            if (File.Exists(path))
            {
                m_bytes = File.ReadAllBytes(path);
                this.url = path;
            }
            else
            {
                error = "file not found: " + url;
            }
        }

        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return true; } }

        public Texture2D textureNonReadable
        {
            get
            {
                // Unlike Unity, no pixels are decoded. The texture only gets a width and a height
                // read from the bytes.
                if (m_bytes == null || m_bytes.Length < 24)
                {
                    return null;
                }
                int w = (m_bytes[16] << 24) | (m_bytes[17] << 16) | (m_bytes[18] << 8) | m_bytes[19];
                int h = (m_bytes[20] << 24) | (m_bytes[21] << 16) | (m_bytes[22] << 8) | m_bytes[23];
                return new Texture2D(w, h) { name = Path.GetFileNameWithoutExtension(url) };
            }
        }

        public void Dispose() { m_bytes = null; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public string name { get; internal set; }

        public GameObject[] GetRootGameObjects()
        {
            return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(EngineHost.SceneRoots(), go => !go.m_keepOnLoad));
        }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = EngineHost.activeScene }; }
        public static void LoadScene(string sceneName) { EngineHost.RequestScene(sceneName, null); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            AsyncOperation operation = new AsyncOperation();
            EngineHost.RequestScene(sceneName, operation);
            return operation;
        }
    }
}
