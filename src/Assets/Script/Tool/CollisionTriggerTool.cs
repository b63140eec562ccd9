/*
 * Extends BaseTool so that, while the tool is dragged, a list of 2D colliders is live and
 * UGUIDrag's hover reports are checked against it. Start asks UGUIDrag to send hover events to
 * OnToolHover by name, gathers the colliders and disables them. Drag begin enables them, while
 * drag end and ResetStatus disable them. When a hovered collider is in the list, it is stored as
 * currentCollider and onHoverCollisionsEvt fires, at most once per drag when sendHoverEvtOnce is
 * set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class CollisionTriggerTool : BaseTool
{
    [SerializeField]
    protected UnityEvent m_onHoverCollisions = new UnityEvent();
    public UnityEvent onHoverCollisionsEvt { get { return m_onHoverCollisions; } }
    //only work at hovercollisions
    [Header("Collision Trigger Tool")]
    //send event once
    public bool sendHoverEvtOnce;
    /// <summary>
    /// Number of hover events fired since the last drag began; reset at the end of OnDragToolBegin.
    /// </summary>
    protected int m_sendCount;
    //optional dragZone with collision container
    public Collider2D[] colliders;
    /// <summary>
    /// When set, replaces the colliders array in Start with every Collider2D under this container.
    /// </summary>
    public Transform collidersContainer;
    public ParticleSystem dragingParticle;

    protected override void Start()
    {
        base.Start();

        if (m_drag)
        {
            m_drag.sendHoverEvent = true;
            // This string must match the hover handler's method name below.
            m_drag.onHoverMethodName = "OnToolHover";
        }

        if (collidersContainer != null)
            colliders = collidersContainer.GetComponentsInChildren<Collider2D>();

        if (colliders != null)
        {
            foreach (Collider2D coll in colliders)
            {
                if (coll)
                {
                    coll.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// First listed collider found in the latest matching hover; it keeps its value after the drag
    /// ends.
    /// </summary>
    Collider2D m_currentCollider;
    public Collider2D currentCollider
    {
        get
        {
            return m_currentCollider;
        }
    }

    /// <summary>
    /// Checks each hovered collider against the list, keeping the first match in hover order. Hover
    /// [A, B] against colliders [B, A] stores A, and the event fires once per call however many
    /// match. With an empty or null list nothing fires.
    /// </summary>
    protected virtual void OnToolHover(Collider2D[] hoverObjs)
    {
        if (sendHoverEvtOnce && m_sendCount > 0)
            return;

        if (colliders != null && colliders.Length > 0)
        {
            bool hoverCollide = false;
            foreach (Collider2D hover in hoverObjs)
            {
                foreach (Collider2D coll in colliders)
                {
                    if (hover == coll)
                    {
                        if (!hoverCollide)
                        {
                            m_currentCollider = hover;
                        }
                        hoverCollide = true;
                    }
                }
            }
            if (hoverCollide)
            {
                m_sendCount++;
                m_onHoverCollisions.Invoke();
            }
        }
    }

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);

        if (colliders != null && colliders.Length > 0)
        {
            if (colliders != null)
            {
                foreach (Collider2D coll in colliders)
                {
                    if (coll)
                    {
                        coll.enabled = true;
                    }
                }
            }
        }
        if (dragingParticle)
        {
            dragingParticle.Play();
        }

        m_OnToolStart.Invoke();
        // Reset after the start events so the next drag can fire the hover event again.
        m_sendCount = 0;
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);

        if (colliders != null && colliders.Length > 0)
        {
            if (colliders != null)
            {
                foreach (Collider2D coll in colliders)
                {
                    if (coll)
                    {
                        coll.enabled = false;
                    }
                }
            }
        }
        if (dragingParticle)
        {
            dragingParticle.Stop();
        }
        m_OnToolEnd.Invoke();
    }

    public override void ResetStatus()
    {
        if (!keepStatus)
        {
	        // Disables the colliders so they cannot register hits outside a drag, unless
	        // keepStatus is set.
	        foreach (Collider2D coll in colliders)
	        {
	            if (coll)
	            {
	                coll.enabled = false;
	            }
	        }
        }
    }

    public override void InitStatus()
    {
    }
}
