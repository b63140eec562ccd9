// Stand-in for Unity's UI: UnityEvents, the event system's pointer events and graphic raycaster, Canvas, CanvasGroup, Graphic, Image, Text, Button, Toggle and VerticalLayoutGroup.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal class PersistentCall
        {
            public Object target;
            public string method;
            public object argument;
            public bool hasArgument;
        }

        [NonSerialized] internal List<PersistentCall> m_calls = new List<PersistentCall>();

        // what the editor's event binding stores: a target, a method name and an optional static argument
        public void AddPersistentListener(Object target, string method)
        {
            Bind(target, method, null, false);
        }

        public void AddPersistentListener(Object target, string method, object argument)
        {
            Bind(target, method, argument, true);
        }

        void Bind(Object target, string method, object argument, bool hasArgument)
        {
            if (target.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic) == null)
            {
                throw new ArgumentException(target.GetType().Name + " has no method " + method);
            }
            m_calls.Add(new PersistentCall { target = target, method = method, argument = argument, hasArgument = hasArgument });
        }

        protected void InvokePersistent(object eventArgument, bool hasEventArgument)
        {
            foreach (PersistentCall call in m_calls.ToArray())
            {
                if (call.target)
                {
                    bool withArg = call.hasArgument || hasEventArgument;
                    EngineHost.CallWith(call.target, call.method, call.hasArgument ? call.argument : eventArgument, withArg);
                }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] List<UnityAction> m_listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_listeners.Add(call); }
        public void RemoveListener(UnityAction call) { m_listeners.Remove(call); }

        public void Invoke()
        {
            InvokePersistent(null, false);
            foreach (UnityAction a in m_listeners.ToArray())
            {
                a();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] List<UnityAction<T0>> m_listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { m_listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_listeners.Remove(call); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0, true);
            foreach (UnityAction<T0> a in m_listeners.ToArray())
            {
                a(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 pressPosition;
        public Vector2 delta;
        public bool dragging;
    }

    public static class ExecuteEvents
    {
        public static GameObject GetEventHandler<T>(GameObject go) where T : IEventSystemHandler
        {
            for (Transform t = go ? go.transform : null; t != null; t = t.parent)
            {
                foreach (T h in t.GetComponents<T>())
                {
                    if (h is Behaviour && ((Behaviour)(object)h).isActiveAndEnabled)
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }

        public static bool Execute<T>(GameObject go, Action<T> handler) where T : IEventSystemHandler
        {
            bool any = false;
            if (go)
            {
                foreach (T h in go.GetComponents<T>())
                {
                    if (h is Behaviour && ((Behaviour)(object)h).isActiveAndEnabled)
                    {
                        any = true;
                        handler(h);
                    }
                }
            }
            return any;
        }
    }

    // the part of the event system and its input module that turns the host's pointer into UI events
    public class EventSystem
    {
        /// <summary>
        /// This is a plain static object that Input.Reset replaces. Unity's EventSystem is a
        /// MonoBehaviour in the scene that sets current when it is enabled.
        /// </summary>
        public static EventSystem current = new EventSystem();

        const float DragThreshold = 10;
        const float ClickDistance = 12;

        GameObject m_target;
        GameObject m_press;
        GameObject m_drag;
        PointerEventData m_data;

        public bool IsPointerOverGameObject() { return m_target != null; }

        // the graphic raycaster: the top-most raycast target at the point, canvases by sorting order, later siblings and children on top
        public static GameObject Raycast(Vector2 position)
        {
            GameObject top = null;
            int order = 0;
            foreach (GameObject root in EngineHost.SceneRoots().OrderBy(SortingOrder).ToArray())
            {
                GameObject hit = Hit(root.transform, position);
                if (hit != null)
                {
                    top = hit;
                    order = SortingOrder(root);
                }
            }
            if (top == null)
            {
                return null;
            }
            // a sprite drawn over that canvas takes the pointer first
            Collider2D[] sprites = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(position));
            Renderer renderer = sprites.Length > 0 ? sprites[0].GetComponent<Renderer>() : null;
            return renderer != null && renderer.sortingOrder > order ? null : top;
        }

        static int SortingOrder(GameObject root)
        {
            Canvas canvas = root.GetComponent<Canvas>();
            return canvas ? canvas.sortingOrder : 0;
        }

        static GameObject Hit(Transform t, Vector2 position)
        {
            if (!t.gameObject.activeSelf)
            {
                return null;
            }
            UI.Graphic graphic = t.GetComponent<UI.Graphic>();
            GameObject top = graphic != null && graphic.enabled && graphic.raycastTarget && Contains(graphic.rectTransform, position) && Raycastable(t, position) ? t.gameObject : null;
            foreach (Transform child in t)
            {
                top = Hit(child, position) ?? top;
            }
            return top;
        }

        internal void Process(Vector2 position, bool down, bool up, bool pressed)
        {
            if (down)
            {
                m_target = Raycast(position);
                if (m_target != null)
                {
                    m_data = new PointerEventData { position = position, pressPosition = position };
                    m_press = ExecuteEvents.GetEventHandler<IPointerDownHandler>(m_target) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(m_target);
                    m_drag = ExecuteEvents.GetEventHandler<IDragHandler>(m_target);
                    ExecuteEvents.Execute<IPointerDownHandler>(m_press, h => h.OnPointerDown(m_data));
                }
                return;
            }
            if (m_target == null)
            {
                return;
            }
            m_data.delta = position - m_data.position;
            m_data.position = position;
            if (pressed && m_drag != null)
            {
                if (!m_data.dragging && Vector2.Distance(m_data.pressPosition, position) >= DragThreshold)
                {
                    m_data.dragging = true;
                    ExecuteEvents.Execute<IBeginDragHandler>(m_drag, h => h.OnBeginDrag(m_data));
                }
                if (m_data.dragging && m_data.delta.magnitude > 0)
                {
                    ExecuteEvents.Execute<IDragHandler>(m_drag, h => h.OnDrag(m_data));
                }
            }
            if (up)
            {
                ExecuteEvents.Execute<IPointerUpHandler>(m_press, h => h.OnPointerUp(m_data));
                // A click needs the release to land within 12 pixels of the press. Unity instead
                // sends a click when the release happens over the same handler that took the
                // press.
                if (Vector2.Distance(m_data.pressPosition, position) < ClickDistance)
                {
                    ExecuteEvents.Execute<IPointerClickHandler>(ExecuteEvents.GetEventHandler<IPointerClickHandler>(m_target), h => h.OnPointerClick(m_data));
                }
                if (m_data.dragging)
                {
                    ExecuteEvents.Execute<IEndDragHandler>(m_drag, h => h.OnEndDrag(m_data));
                }
                m_target = null;
            }
        }

        static bool Contains(RectTransform rect, Vector2 position)
        {
            Vector2 local;
            return rect.lossyScale.x != 0 && rect.lossyScale.y != 0 && RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, position, Camera.main, out local)
                && Mathf.Abs(local.x) <= rect.sizeDelta.x / 2 && Mathf.Abs(local.y) <= rect.sizeDelta.y / 2;
        }

        static bool Raycastable(Transform target, Vector2 position)
        {
            for (Transform t = target; t != null; t = t.parent)
            {
                foreach (ICanvasRaycastFilter filter in t.GetComponents<ICanvasRaycastFilter>())
                {
                    if ((!(filter is Behaviour) || ((Behaviour)filter).isActiveAndEnabled) && !filter.IsRaycastLocationValid(position, Camera.main))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}

namespace UnityEngine
{
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class CanvasGroup : Behaviour, ICanvasRaycastFilter
    {
        /// <summary>
        /// alpha is only stored, while Unity's CanvasGroup multiplies it into the alpha of every
        /// graphic below the group.
        /// </summary>
        public float alpha = 1;
        public bool blocksRaycasts = true;

        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) { return blocksRaycasts; }
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            // A null camera gives false here. Unity treats a null camera as a Screen Space Overlay
            // canvas and maps the point in screen space.
            if (rect == null || cam == null)
            {
                return false;
            }
            localPoint = rect.InverseTransformPoint(cam.ScreenToWorldPoint(screenPoint));
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        Color m_color = Color.white;
        public bool raycastTarget = true;
        public Material material;

        public virtual Color color { get { return m_color; } set { m_color = value; } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Image : Graphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        public Sprite sprite;
        public Type type;
        public float fillAmount = 1;

        public void SetNativeSize()
        {
            if (sprite)
            {
                rectTransform.sizeDelta = sprite.rect.size;
            }
        }
    }

    public class Text : Graphic
    {
        string m_text = "";

        public string text
        {
            get { return m_text; }
            set
            {
                if (m_text != value && !gameObject.isAsset)
                {
                    EngineHost.Log("text " + name + ": " + value);
                }
                m_text = value;
            }
        }
    }

    public class Selectable : MonoBehaviour
    {
        public enum Transition
        {
            None,
            ColorTint
        }

        public bool interactable = true;
        public Transition transition = Transition.ColorTint;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } }

        /// <summary>
        /// Only the button's own interactable flag counts. Unity's Button also respects
        /// interactable on enclosing CanvasGroups and reacts only to the left mouse button.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && isActiveAndEnabled)
            {
                m_OnClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public Graphic graphic;
        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn != value)
                {
                    // The graphic is never shown or hidden here, while Unity's Toggle fades
                    // graphic with isOn. This stub also has no toggle group.
                    m_IsOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && isActiveAndEnabled)
            {
                isOn = !isOn;
            }
        }
    }

    // lays its children out from its top, one under another by their height
    public class VerticalLayoutGroup : MonoBehaviour
    {
        /// <summary>
        /// There is no padding, spacing or child alignment, and children are never resized, unlike
        /// Unity's VerticalLayoutGroup.
        /// </summary>
        void LateUpdate()
        {
            RectTransform rect = (RectTransform)transform;
            float y = rect.sizeDelta.y / 2;
            foreach (Transform child in transform)
            {
                RectTransform item = child as RectTransform;
                if (item != null && item.gameObject.activeSelf)
                {
                    item.anchoredPosition = new Vector2(0, y - item.sizeDelta.y / 2);
                    y -= item.sizeDelta.y;
                }
            }
        }
    }
}
