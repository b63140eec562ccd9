/*
 * While the tool is dragged, each drag event draws on every initialized RenderTexturePainter at
 * the screen position of the drag's trigger point. Drag end closes the stroke on each painter. The
 * particle effect starts with the drag and stops only when the return tween finishes, so it lasts
 * while the tool slides back.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EarserTool : BaseTool
{
    [Space]
    [Header("Earser Tool")]
    public RenderTexturePainter[] painterCanvas;
    public ParticleSystem dragingParticle;

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);

        if (dragingParticle)
        {
            dragingParticle.Play();
        }

        m_OnToolStart.Invoke();
    }

    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);

        // Uses the trigger point when UGUIDrag has one; otherwise it uses the dragged object
        // itself.
        Transform triggerObj = null != m_drag.triggerPos ? m_drag.triggerPos : m_drag.dragTarget;
        foreach (RenderTexturePainter rtp in painterCanvas)
        {
            // Uninitialized painters are skipped on every step.
            if (rtp.isInited)
            {
                // Painters take screen coordinates, so the world position is converted through
                // Camera.main.
                rtp.Drawing(Camera.main.WorldToScreenPoint(triggerObj.position), null);
            }
        }
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);

        foreach (RenderTexturePainter rtp in painterCanvas)
        {
            if (rtp.isInited)
            {
                // Ends the stroke on each painter so the next drag starts a new one.
                rtp.EndDraw();
            }
        }

        m_OnToolEnd.Invoke();
    }

    protected override void OnDragToolTweenOver(UGUIDrag drag)
    {
        base.OnDragToolTweenOver(drag);

        if (dragingParticle)
        {
            dragingParticle.Stop();
        }
    }

    public override void ResetStatus()
    {

    }

    public override void InitStatus()
    {
    }
}
