/*
 * Extends the scribble tool so that in drag-pen mode each drag step sends the pen's screen
 * position to a completion checker on the painter canvas. It fires onComplete when the checker's
 * progress reaches completeRate, and it fires onDraggingTool on every drag step in any mode.
 * Ending a drag in drag-pen mode closes the checker's stroke. The checker is looked up in Start,
 * so Start must run before drags are handled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using DG.Tweening;

public class ScribbleCheckTool : ScribbleTool
{
    [SerializeField]
    protected UnityEvent m_OnComplete = new UnityEvent();

    [SerializeField]
    protected UnityEvent m_OnDraggingTool = new UnityEvent();

    [Range(0.0f,1.0f)]
    public float completeRate = 0.97f;

    PaintCompleteChecker m_Checker;

    public UnityEvent onComplete
    {
        get
        {
            return m_OnComplete;
        }
    }

    public UnityEvent onDraggingTool
    {
        get
        {
            return m_OnDraggingTool;
        }
    }

    public PaintCompleteChecker checker
    {
        get
        {
            return m_Checker;
        }
    }

    protected override void Start ()
    {
        base.Start ();
        m_Checker = painterCanvas.GetComponent<PaintCompleteChecker>();
    }

    protected override void OnDragTool (UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragTool (drag, eventData);
        
        if(scribbleMode == ScribbleMode.DragPen && m_drag)
        {
            // When triggerPos is set it is the painting point instead of the dragged object
            // itself.
            Transform targetTransform = m_drag.triggerPos != null? m_drag.triggerPos : m_drag.dragTarget;
            m_Checker.Drawing(Camera.main.WorldToScreenPoint(targetTransform.position), null, false);
            if(m_Checker.Progress >= completeRate)
            {
                m_OnComplete.Invoke();
            }
        }

        onDraggingTool.Invoke();
    }

    protected override void OnDragToolEnd (UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd (drag, eventData);

        if(scribbleMode == ScribbleMode.DragPen)
        {
            m_Checker.EndDraw();
        }
    }
}
