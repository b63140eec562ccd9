/*
 * Drags an object with the EventSystem's drag callbacks and places it in world space through
 * Camera.main. By default it tweens back to its starting local position on release. A
 * DragValidCheckEvent handler can refuse a drag at its start, and the action events report each
 * phase with the pointer data. With sendHoverEvent set, each move passes the 2D colliders under
 * the trigger point to this object's components by SendMessage.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Transform dragTarget;
    public Transform triggerPos;
    public bool canDrag = true;
    public bool releaseAutoBack = true;
    public float backTime = 0.25f;

    public bool sendHoverEvent;
    public string onHoverMethodName;

    public event Func<PointerEventData, bool> DragValidCheckEvent;
    public event Action<UGUIDrag, PointerEventData> OnBeginDragAction;
    public event Action<UGUIDrag, PointerEventData> OnDragAction;
    public event Action<UGUIDrag, PointerEventData> OnEndDragAction;
    public event Action<UGUIDrag> OnTweenOverAction;

    private bool m_isDragging;
    private Vector3 m_defaultPos;

    public bool isDragging { get { return m_isDragging; } }

    public Vector3 dragTargetWorldPos
    {
        get { return dragTarget.position; }
        set { dragTarget.position = value; }
    }

    void Awake()
    {
        if (dragTarget == null)
        {
            dragTarget = transform;
        }
        // The home position is read only here, unlike SpriteDrag, so every return goes to the spot
        // the object had in Awake.
        m_defaultPos = dragTarget.localPosition;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // With several handlers attached, invoking the delegate returns only the last handler's
        // result.
        if (!canDrag || m_isDragging || (DragValidCheckEvent != null && !DragValidCheckEvent(eventData)))
        {
            return;
        }
        m_isDragging = true;
        dragTarget.DOKill();
        if (OnBeginDragAction != null)
        {
            OnBeginDragAction(this, eventData);
        }
        Follow(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (m_isDragging && canDrag)
        {
            Follow(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!m_isDragging)
        {
            return;
        }
        m_isDragging = false;
        if (OnEndDragAction != null)
        {
            OnEndDragAction(this, eventData);
        }
        // With releaseAutoBack off, the object stays where it was dropped until something calls
        // BackPosition.
        if (releaseAutoBack && canDrag)
        {
            BackPosition();
        }
    }

    // the trigger point follows the pointer
    void Follow(PointerEventData eventData)
    {
        // Only x and y of the converted point are used; the target keeps its own z.
        Vector3 pointer = Camera.main.ScreenToWorldPoint(eventData.position);
        Vector3 offset = triggerPos != null ? dragTarget.position - triggerPos.position : Vector3.zero;
        dragTargetWorldPos = new Vector3(pointer.x + offset.x, pointer.y + offset.y, dragTarget.position.z);

        if (OnDragAction != null)
        {
            OnDragAction(this, eventData);
        }

        if (sendHoverEvent)
        {
            // Unlike SpriteDrag, colliders on the dragged object are not filtered out, and there
            // is no hover-out message.
            Collider2D[] hovers = Physics2D.OverlapPointAll((triggerPos != null ? triggerPos : dragTarget).position);
            if (hovers.Length > 0)
            {
                SendMessage(onHoverMethodName, hovers, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public void BackPosition()
    {
        dragTarget.DOKill();
        // OnTweenOverAction fires only if the tween runs to its end; a DOKill on the target before
        // that skips it.
        dragTarget.DOLocalMove(m_defaultPos, backTime).OnComplete(() =>
        {
            if (OnTweenOverAction != null)
            {
                OnTweenOverAction(this);
            }
        });
    }
}
