/*
 * Turns mouse or primary-touch input on 2D colliders into clicks and drags, frame by frame. A
 * press that is not over UI takes the first collider found at the point. Moving more than
 * dragThreshold screen pixels drives the SpriteDrag on that object. Releasing without such a move
 * sends OnClick upward with a TouchEvent, which SpriteTouch receives.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SpriteLayerInputManager : MonoBehaviour
{
    public class TouchEvent
    {
        public GameObject pointerOnObject;
        public Vector3 position;
    }

    public float dragThreshold = 10;

    private GameObject m_pressed;
    private SpriteDrag m_drag;
    private Vector3 m_pressPos;
    private bool m_moved;

    void Update()
    {
        Vector3 world = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        if (Input.GetMouseButtonDown(0))
        {
            m_pressed = null;
            if (EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }
            Collider2D[] hits = Physics2D.OverlapPointAll(world);
            if (hits.Length > 0)
            {
                m_pressed = hits[0].gameObject;
                // Only a SpriteDrag on the hit object itself is found, while OnClick also reaches
                // its parents.
                m_drag = m_pressed.GetComponent<SpriteDrag>();
                m_pressPos = Input.mousePosition;
                m_moved = false;
            }
            return;
        }

        if (m_pressed == null)
        {
            return;
        }

        if (Input.GetMouseButton(0))
        {
            // The frame that crosses the threshold (10 pixels by default) calls BeginDrag, which
            // also places the target; later frames call Drag.
            if (!m_moved && Vector3.Distance(Input.mousePosition, m_pressPos) > dragThreshold)
            {
                m_moved = true;
                if (m_drag)
                {
                    m_drag.BeginDrag(world);
                }
            }
            else if (m_moved && m_drag)
            {
                m_drag.Drag(world);
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (m_moved)
            {
                if (m_drag)
                {
                    m_drag.EndDrag();
                }
            }
            else if (m_pressed)
            {
                // A press that crossed the threshold never counts as a click, even on an object
                // without SpriteDrag.
                m_pressed.SendMessageUpwards("OnClick", new TouchEvent { pointerOnObject = m_pressed, position = world }, SendMessageOptions.DontRequireReceiver);
            }
            m_pressed = null;
            m_drag = null;
        }
    }
}
