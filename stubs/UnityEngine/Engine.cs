// Stand-in for the Unity player loop: lifecycle, frames, coroutines, Invoke, messages, destroy, Instantiate and scene loads, driven by the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// EngineHost keeps static lists of objects, behaviours, coroutines, pending invokes and
    /// pending destroys. Step runs one frame in a fixed order: Start for awoken, unstarted active
    /// behaviours, Update, due Invokes, coroutines, animators, LateUpdate, end-of-frame coroutines,
    /// due destroys, a pending scene load, and finally a purge of destroyed entries. Lifecycle
    /// messages are found by reflection, cached per type and name, and exceptions they throw are
    /// logged rather than rethrown. Inside a batch (a scene build or Instantiate), Awake is held
    /// until the outermost EndBatch, so builders and field copies finish first. Each coroutine
    /// keeps a stack of nested enumerators and a wait value that Ready checks every frame.
    /// </summary>
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float waitStart;
        internal int waitFrame;
        internal bool waitAtEnd;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_done;

        public bool isDone { get { return m_done; } }
        /// <summary>
        /// Progress is 0 until the load finishes and then jumps to 1, while Unity reports values in
        /// between.
        /// </summary>
        public float progress { get { return m_done ? 1 : 0; } }
    }

    public static class EngineHost
    {
        class Pending
        {
            public Object target;
            public MonoBehaviour owner;
            public string method;
            public float time;
        }

        static List<GameObject> s_objects = new List<GameObject>();
        static List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static List<Coroutine> s_coroutines = new List<Coroutine>();
        static List<Pending> s_invokes = new List<Pending>();
        static List<Pending> s_destroys = new List<Pending>();
        static List<MonoBehaviour> s_batchAwake = new List<MonoBehaviour>();
        static Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        static Dictionary<string, Func<GameObject>> s_prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static Dictionary<string, Object> s_assets = new Dictionary<string, Object>();
        static Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        static int s_batch;
        static int s_order;
        static bool s_endOfFrame;
        static string s_pendingScene;
        static AsyncOperation s_pendingOperation;

        internal static bool buildingAsset;
        internal static string activeScene = "";
        internal static int frame;

        public static Action<string> output = Console.WriteLine;
        public static bool quit;

        public static void Log(string message)
        {
            output(string.Format("[{0,6:0.00}] {1}", Time.time, message));
        }

        public static void RegisterScene(string name, Action build) { s_scenes[name] = build; }
        public static void RegisterPrefab(string path, Func<GameObject> build) { s_prefabBuilders[path] = build; }

        public static GameObject BuildAsset(Func<GameObject> build)
        {
            bool was = buildingAsset;
            buildingAsset = true;
            try
            {
                return build();
            }
            finally
            {
                buildingAsset = was;
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in SceneRoots().ToArray())
            {
                DestroyNow(go);
            }
            foreach (GameObject go in s_objects)
            {
                go.m_destroyed = true;
            }
            s_objects.Clear();
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_destroys.Clear();
            s_batchAwake.Clear();
            s_assets.Clear();
            s_batch = 0;
            s_pendingScene = null;
            activeScene = "";
            frame = 0;
            quit = false;
            Input.Reset();
            // Every start begins with empty prefs and the same random sequence, while Unity keeps
            // PlayerPrefs between launches and does not seed Random with a fixed value.
            PlayerPrefs.DeleteAll();
            AudioListener.s_volume = 1;
            Random.InitState(0);
        }

        // one frame of the player loop
        public static void Step()
        {
            frame++;
            Input.NextFrame();
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (!mb.m_started && mb.m_awoken && mb.isActiveAndEnabled)
                {
                    mb.m_started = true;
                    object r = Call(mb, "Start");
                    if (r is IEnumerator)
                    {
                        StartCoroutine(mb, (IEnumerator)r);
                    }
                }
            }
            // No FixedUpdate or physics step runs in this loop, unlike Unity's, which calls
            // FixedUpdate on its own fixed timestep.
            CallAll("Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (Animator animator in Components<Animator>())
            {
                animator.Tick(Time.deltaTime);
            }
            CallAll("LateUpdate");
            s_endOfFrame = true;
            RunCoroutines(true);
            s_endOfFrame = false;
            foreach (Pending p in s_destroys.ToArray())
            {
                if (p.time <= Time.time + 1e-4f)
                {
                    s_destroys.Remove(p);
                    DestroyNow(p.target);
                }
            }
            if (s_pendingScene != null)
            {
                LoadPendingScene();
            }
            s_behaviours.RemoveAll(b => b.m_destroyed);
            s_objects.RemoveAll(o => o.m_destroyed);
        }

        static void CallAll(string method)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (mb.m_started && mb.isActiveAndEnabled)
                {
                    Call(mb, method);
                }
            }
        }

        internal static IEnumerable<T> Components<T>()
        {
            foreach (GameObject go in SceneObjects().ToArray())
            {
                if (go.activeInHierarchy)
                {
                    foreach (T c in go.GetComponents<T>())
                    {
                        yield return c;
                    }
                }
            }
        }

        // ---- objects and lifecycle ----

        internal static void Register(GameObject go)
        {
            go.m_order = ++s_order;
            s_objects.Add(go);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return s_objects.Where(o => !o.m_destroyed && !o.isAsset);
        }

        public static IEnumerable<GameObject> SceneRoots()
        {
            return SceneObjects().Where(o => o.transform.m_parent == null);
        }

        internal static bool NeedsRect(Type type)
        {
            return typeof(Graphic).IsAssignableFrom(type) || typeof(Selectable).IsAssignableFrom(type) || type == typeof(Canvas);
        }

        internal static void OnComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
            {
                return;
            }
            s_behaviours.Add(mb);
            if (s_batch > 0)
            {
                s_batchAwake.Add(mb);
            }
            else if (!c.gameObject.isAsset && c.gameObject.activeInHierarchy)
            {
                Awake(mb);
            }
        }

        static void Awake(MonoBehaviour mb)
        {
            if (mb.m_awoken || mb.m_destroyed)
            {
                return;
            }
            mb.m_awoken = true;
            Call(mb, "Awake");
            if (mb.isActiveAndEnabled && !mb.m_onEnableCalled)
            {
                mb.m_onEnableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        public static void BeginBatch() { s_batch++; }

        public static void EndBatch()
        {
            if (--s_batch > 0)
            {
                return;
            }
            MonoBehaviour[] list = s_batchAwake.ToArray();
            s_batchAwake.Clear();
            foreach (MonoBehaviour mb in list)
            {
                if (!mb.m_destroyed && !mb.gameObject.isAsset && mb.gameObject.activeInHierarchy)
                {
                    Awake(mb);
                }
            }
        }

        internal static void OnActivationChanged(GameObject go, bool active)
        {
            if (s_batch > 0 || go.isAsset)
            {
                return;
            }
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (mb.gameObject.activeInHierarchy != active)
                {
                    continue;
                }
                if (active)
                {
                    if (!mb.m_awoken)
                    {
                        Awake(mb);
                    }
                    else
                    {
                        OnEnabledChanged(mb);
                    }
                }
                else
                {
                    OnEnabledChanged(mb);
                    s_coroutines.RemoveAll(c => c.owner == mb);
                }
            }
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || !mb.m_awoken)
            {
                return;
            }
            bool on = mb.isActiveAndEnabled;
            if (on != mb.m_onEnableCalled)
            {
                mb.m_onEnableCalled = on;
                Call(mb, on ? "OnEnable" : "OnDisable");
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj)
            {
                s_destroys.Add(new Pending { target = obj, time = Time.time + t });
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
                {
                    DestroyBehaviour(mb);
                }
                foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
                {
                    foreach (Component c in t.gameObject.m_components)
                    {
                        c.m_destroyed = true;
                    }
                    t.gameObject.m_destroyed = true;
                }
                if (go.transform.m_parent != null)
                {
                    go.transform.m_parent.m_children.Remove(go.transform);
                }
                return;
            }
            Component component = obj as Component;
            if (component != null && !(component is Transform))
            {
                if (component is MonoBehaviour)
                {
                    DestroyBehaviour((MonoBehaviour)component);
                }
                component.m_destroyed = true;
                component.gameObject.m_components.Remove(component);
                return;
            }
            obj.m_destroyed = true;
        }

        static void DestroyBehaviour(MonoBehaviour mb)
        {
            if (mb.m_destroyed)
            {
                return;
            }
            if (mb.m_onEnableCalled)
            {
                mb.m_onEnableCalled = false;
                Call(mb, "OnDisable");
            }
            if (mb.m_awoken)
            {
                Call(mb, "OnDestroy");
            }
            mb.m_destroyed = true;
            s_coroutines.RemoveAll(c => c.owner == mb);
        }

        // ---- reflection calls and messages ----

        static MethodInfo FindMethod(Type type, string name, Type argType, bool withArg)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (withArg && ps.Length == 1 && (argType == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsAssignableFrom(argType)))
                    {
                        return m;
                    }
                    if (!withArg && ps.Length == 0)
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        internal static MethodInfo Method(Type type, string name)
        {
            MethodInfo m;
            if (!s_methods.TryGetValue((type, name), out m))
            {
                m = FindMethod(type, name, null, false);
                s_methods[(type, name)] = m;
            }
            return m;
        }

        internal static object Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Log("exception in " + m.DeclaringType.Name + "." + m.Name + ": " + e.InnerException);
                return null;
            }
        }

        static object Call(MonoBehaviour mb, string method)
        {
            MethodInfo m = Method(mb.GetType(), method);
            return m == null ? null : Invoke(m, mb, null);
        }

        // the method of that name that takes the argument, or takes nothing
        internal static bool CallWith(object target, string method, object arg, bool withArg)
        {
            MethodInfo m = withArg ? FindMethod(target.GetType(), method, arg?.GetType(), true) : null;
            if (m != null)
            {
                Invoke(m, target, new[] { arg });
                return true;
            }
            m = Method(target.GetType(), method);
            if (m != null)
            {
                Invoke(m, target, null);
            }
            return m != null;
        }

        internal static void Send(GameObject go, string method, object value)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                if (!mb.m_destroyed)
                {
                    CallWith(mb, method, value, value != null);
                }
            }
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            // An inactive owner gets null back silently; Unity also returns null but logs an error
            // saying the object is inactive.
            if (routine == null || !owner.gameObject.activeInHierarchy)
            {
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            s_coroutines.Add(c);
            Run(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, object which)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.owner == owner && (which == null || which == c || which == c.root))
                {
                    s_coroutines.Remove(c);
                }
            }
        }

        static void Run(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                IEnumerator e = c.stack.Peek();
                bool more;
                try
                {
                    more = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Log("exception in coroutine of " + c.owner.GetType().Name + ": " + ex);
                    break;
                }
                if (!more)
                {
                    c.stack.Pop();
                    continue;
                }
                object y = e.Current;
                if (y is IEnumerator)
                {
                    c.stack.Push((IEnumerator)y);
                    continue;
                }
                c.wait = y;
                c.waitStart = Time.time;
                c.waitFrame = frame;
                c.waitAtEnd = s_endOfFrame;
                return;
            }
            c.done = true;
            s_coroutines.Remove(c);
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (c.wait is WaitForEndOfFrame)
            {
                return endOfFrame && (c.waitFrame < frame || !c.waitAtEnd);
            }
            if (endOfFrame)
            {
                return false;
            }
            if (c.wait is WaitForSeconds)
            {
                return Time.time >= c.waitStart + ((WaitForSeconds)c.wait).seconds - 1e-4f;
            }
            if (c.wait is Coroutine)
            {
                return ((Coroutine)c.wait).done || !s_coroutines.Contains((Coroutine)c.wait);
            }
            if (c.wait is AsyncOperation)
            {
                return ((AsyncOperation)c.wait).isDone;
            }
            return c.waitFrame < frame;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (s_coroutines.Contains(c) && !c.owner.m_destroyed && Ready(c, endOfFrame))
                {
                    Run(c);
                }
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time)
        {
            s_invokes.Add(new Pending { owner = owner, method = method, time = Time.time + time });
        }

        static void RunInvokes()
        {
            foreach (Pending p in s_invokes.ToArray())
            {
                if (p.time <= Time.time + 1e-4f)
                {
                    s_invokes.Remove(p);
                    if (p.owner)
                    {
                        Call(p.owner, p.method);
                    }
                }
            }
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)original.GetType().GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            bool wasAsset = buildingAsset;
            buildingAsset = false;
            BeginBatch();
            try
            {
                GameObject root = CloneObjects(source, null, map);
                root.name = source.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                {
                    if (pair.Key is Component)
                    {
                        CopyFields(pair.Key, pair.Value, map);
                    }
                }
                return map[original];
            }
            finally
            {
                buildingAsset = wasAsset;
                EndBatch();
            }
        }

        static GameObject CloneObjects(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.m_activeSelf = source.m_activeSelf;
            if (source.transform is RectTransform)
            {
                copy.transform.MakeRect();
            }
            copy.transform.m_parent = parent;
            if (parent != null)
            {
                parent.m_children.Add(copy.transform);
            }
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.m_components)
            {
                if (!(c is Transform) && !c.m_destroyed)
                {
                    Component cc = (Component)Activator.CreateInstance(c.GetType());
                    cc.m_gameObject = copy;
                    copy.m_components.Add(cc);
                    map[c] = cc;
                }
            }
            foreach (Transform child in source.transform.m_children)
            {
                CloneObjects(child.gameObject, copy.transform, map);
            }
            foreach (Component c in copy.m_components)
            {
                OnComponentAdded(c);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)
                        || (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null))
                    {
                        continue;
                    }
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            UnityEventBase evt = value as UnityEventBase;
            if (evt != null)
            {
                UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(value.GetType());
                foreach (UnityEventBase.PersistentCall call in evt.m_calls)
                {
                    copy.m_calls.Add(new UnityEventBase.PersistentCall { target = (Object)Remap(call.target, map), method = call.method, argument = Remap(call.argument, map), hasArgument = call.hasArgument });
                }
                return copy;
            }
            // Any other reference, such as a plain class instance, a dictionary or such an object
            // inside an array, ends up shared by the original and the clone. Unity's Instantiate
            // gives serializable class fields their own copies and leaves unserializable ones,
            // such as dictionaries, at the clone's initial value.
            return value;
        }

        // ---- scenes and assets ----

        internal static void RequestScene(string name, AsyncOperation operation)
        {
            s_pendingScene = name;
            s_pendingOperation = operation;
        }

        public static void LoadPendingScene()
        {
            string name = s_pendingScene;
            AsyncOperation operation = s_pendingOperation;
            s_pendingScene = null;
            s_pendingOperation = null;
            foreach (GameObject root in SceneRoots().ToArray())
            {
                if (!root.m_keepOnLoad)
                {
                    DestroyNow(root);
                }
            }
            Action build;
            if (!s_scenes.TryGetValue(name, out build))
            {
                // The current scene's roots are already destroyed at this point, so an unknown
                // name leaves an empty scene, whereas Unity logs an error and keeps the current
                // scene.
                Log("error: no scene named " + name);
                return;
            }
            activeScene = name;
            Log("scene loaded: " + name);
            BeginBatch();
            try
            {
                build();
            }
            finally
            {
                EndBatch();
            }
            if (operation != null)
            {
                operation.m_done = true;
            }
        }

        internal static Object LoadAsset(string path, Type type)
        {
            Func<GameObject> build;
            if (s_prefabBuilders.TryGetValue(path, out build))
            {
                Object prefab;
                if (!s_assets.TryGetValue(path, out prefab))
                {
                    prefab = BuildAsset(build);
                    prefab.name = path.Substring(path.LastIndexOf('/') + 1);
                    s_assets[path] = prefab;
                }
                GameObject go = (GameObject)prefab;
                return type == typeof(GameObject) || type == typeof(Object) ? go : go.GetComponent(type);
            }
            // Any Sprite, Texture2D or AudioClip path yields a 1-by-1 placeholder cached per type
            // and path, where Unity's Resources.Load gives null for a path with no asset.
            if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(AudioClip))
            {
                string key = type.Name + ":" + path;
                Object asset;
                if (!s_assets.TryGetValue(key, out asset))
                {
                    Texture2D tex = new Texture2D(1, 1) { name = path };
                    asset = type == typeof(Texture2D) ? tex : type == typeof(Sprite) ? Sprite.Create(tex, new Rect(0, 0, 1, 1), Vector2.one * 0.5f) : (Object)new AudioClip();
                    asset.name = path;
                    s_assets[key] = asset;
                }
                return asset;
            }
            return null;
        }
    }
}
