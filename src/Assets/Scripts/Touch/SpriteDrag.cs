/*
 * Drags a world-space object for an outside caller, such as SpriteLayerInputManager, which calls
 * BeginDrag, Drag and EndDrag with world positions. On release it tweens the object back to where
 * the drag began. With sendHoverEvent set, each move uses SendMessage to pass this object's
 * components the other 2D colliders under the trigger point, and one hover-out message once none
 * remain. The events report each phase, including the end of the return tween.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class SpriteDrag : MonoBehaviour
{
    public Transform dragTarget;
    public Transform triggerPos;
    public bool canDrag = true;
    public float backTime = 0.25f;

    public bool sendHoverEvent;
    public string onHoverMethodName;
    public string onHoverOutMethodName;

    public event Action<SpriteDrag> OnBeginDragAction;
    public event Action<SpriteDrag> OnDragAction;
    public event Action<SpriteDrag> OnEndDragAction;
    public event Action<SpriteDrag> OnTweenBackAction;

    private bool m_isDragging;
    private bool m_isHovering;
    private bool m_isBacking;
    private Vector3 m_defaultPos;

    void Start()
    {
        if (dragTarget == null)
        {
            dragTarget = transform;
        }
        m_defaultPos = dragTarget.localPosition;
    }

    public void BeginDrag(Vector3 worldPos)
    {
        if (!enabled || !canDrag || m_isDragging)
        {
            return;
        }
        // A drag that starts during the return tween keeps the earlier home position rather than
        // the half-way point.
        if (!m_isBacking)
        {
            m_defaultPos = dragTarget.localPosition;
        }
        m_isDragging = true;
        dragTarget.DOKill();
        if (OnBeginDragAction != null)
        {
            OnBeginDragAction(this);
        }
        Drag(worldPos);
    }

    // the trigger point follows the pointer
    public void Drag(Vector3 worldPos)
    {
        if (!m_isDragging || !canDrag)
        {
            return;
        }
        // The offset keeps triggerPos, not the pivot, under the pointer. With the target at (0,0),
        // the trigger at (1,2) and the pointer at (5,5), the target goes to (4,3), which puts the
        // trigger on (5,5). z is unchanged.
        Vector3 offset = triggerPos != null ? dragTarget.position - triggerPos.position : Vector3.zero;
        dragTarget.position = new Vector3(worldPos.x + offset.x, worldPos.y + offset.y, dragTarget.position.z);

        if (OnDragAction != null)
        {
            OnDragAction(this);
        }

        // this is false once the component has been destroyed, and hover handling is then skipped.
        if (sendHoverEvent && this)
        {
            List<Collider2D> hovers = new List<Collider2D>();
            foreach (Collider2D c in Physics2D.OverlapPointAll((triggerPos != null ? triggerPos : dragTarget).position))
            {
                // Colliders on the dragged object, on this object or on their children are
                // ignored, so it never hovers over itself.
                if (!c.transform.IsChildOf(dragTarget) && !c.transform.IsChildOf(transform))
                {
                    hovers.Add(c);
                }
            }
            if (hovers.Count > 0)
            {
                m_isHovering = true;
                SendMessage(onHoverMethodName, hovers.ToArray(), SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                HoverOut();
            }
        }
    }

    public void EndDrag()
    {
        if (!m_isDragging)
        {
            return;
        }
        m_isDragging = false;
        HoverOut();
        if (OnEndDragAction != null)
        {
            OnEndDragAction(this);
        }
        // If canDrag is off, the target stays where it was dropped.
        if (canDrag)
        {
            BackPosition();
        }
    }

    void HoverOut()
    {
        if (m_isHovering)
        {
            m_isHovering = false;
            SendMessage(onHoverOutMethodName, null, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Can also be called from outside. OnTweenBackAction fires only if the tween reaches its end;
    /// a later DOKill on the target skips it, and m_isBacking then stays true.
    /// </summary>
    public void BackPosition()
    {
        m_isBacking = true;
        dragTarget.DOKill();
        dragTarget.DOLocalMove(m_defaultPos, backTime).OnComplete(() =>
        {
            m_isBacking = false;
            if (OnTweenBackAction != null)
            {
                OnTweenBackAction(this);
            }
        });
    }
}
