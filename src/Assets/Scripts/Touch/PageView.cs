/*
 * Horizontal pager over the children of content, each pageWidth wide: page n sits at anchored x =
 * -n*pageWidth. Dragging moves content with the pointer. On release, a swipe longer than
 * turnDistance moves one page in that direction, and a shorter one snaps back. GotoPage also
 * handles jumps from code, and it raises OnPageChanged only when the page changes.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class PageView : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public RectTransform content;
    public float pageWidth = 768;
    public float turnDistance = 60;
    public bool dragEnable = true;

    public event Action<PageView> OnPageChanged;

    private int m_currentPage;
    private bool m_isDragging;
    private float m_dragStartX;

    public int currentPage { get { return m_currentPage; } }

    public void GotoPage(int page, bool animated)
    {
        // Out-of-range pages are clamped: with 4 children and width 768, page 7 becomes page 3 at
        // x = -2304.
        page = Mathf.Clamp(page, 0, content.childCount - 1);
        // Stops a running slide or snap so it cannot fight the new position.
        content.DOKill();
        if (animated)
        {
            content.DOAnchorPosX(-page * pageWidth, 0.3f).SetEase(Ease.OutCubic);
        }
        else
        {
            content.anchoredPosition = new Vector2(-page * pageWidth, content.anchoredPosition.y);
        }

        if (page != m_currentPage)
        {
            m_currentPage = page;
            if (OnPageChanged != null)
            {
                OnPageChanged(this);
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (dragEnable)
        {
            m_isDragging = true;
            content.DOKill();
            m_dragStartX = content.anchoredPosition.x;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (m_isDragging)
        {
            // The screen-pixel offset from the press point is added directly to the anchored x.
            content.anchoredPosition = new Vector2(m_dragStartX + eventData.position.x - eventData.pressPosition.x, content.anchoredPosition.y);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!m_isDragging)
        {
            return;
        }
        m_isDragging = false;
        // A negative distance means a swipe to the left, which goes to the next page. At exactly
        // ±turnDistance the view snaps back.
        float distance = eventData.position.x - eventData.pressPosition.x;
        if (distance < -turnDistance)
        {
            GotoPage(m_currentPage + 1, true);
        }
        else if (distance > turnDistance)
        {
            GotoPage(m_currentPage - 1, true);
        }
        else
        {
            GotoPage(m_currentPage, true);
        }
    }
}
