/*
 * Turns every initialised painter in painterCanvas into an eraser for the length of a drag,
 * erasing at the drag's trigger point on each drag event, with an optional shower particle effect.
 * Drag begin also shuts down the current ScribbleTool. Drag end finishes the strokes and switches
 * the painters back to drawing. The particle stops only when the drag tween ends.
 */
using UnityEngine;

public class ScribbleCleanTool : BaseTool
{
    [Space]
    [Header("Scribble Clean Tool")]
    public ParticleSystem       showerParticle;
    public RenderTexturePainter[] painterCanvas;
    public Texture2D            penTex;
    public float                 penScale = 1.0f;






    protected override void OnDragToolBegin(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);

        if (showerParticle)
        {
            showerParticle.Play();
        }

        // Painters not yet initialised are skipped here and in the other drag handlers.
        foreach (var painter in painterCanvas)
        {
            if (painter.isInited)
            {
                // A null penTex keeps the painter's current pen texture.
                painter.penTex = penTex != null ? penTex : painter.penTex;
                painter.brushScale = penScale;
                painter.SetIsEraser(true);
            }
        }
        // Clears an active ScribbleTool, so its Update stops drawing onto the painters while they
        // erase.
        ScribbleTool.DisableCurrentScribbleTool();
        m_OnToolStart.Invoke();
    }

    protected override void OnDragTool(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);
        foreach (var painter in painterCanvas)
        {
            if (painter.isInited)
            {
                // Erases at triggerPos when it is set, otherwise at the dragged object.
                var triggerPos = m_drag.triggerPos != null ? m_drag.triggerPos : m_drag.dragTarget;
                painter.Drawing(Camera.main.WorldToScreenPoint(triggerPos.position));
            }
        }
    }

    protected override void OnDragToolEnd(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);

        foreach (var painter in painterCanvas)
        {
            if (painter.isInited)
            {
                painter.EndDraw();
                painter.SetIsEraser(false);
            }
        }

        m_OnToolEnd.Invoke();
    }

    protected override void OnDragToolTweenOver(UGUIDrag drag)
    {
        base.OnDragToolTweenOver(drag);
        if (showerParticle)
        {
            showerParticle.Stop();
        }
    }

    public override void ResetStatus() { }
    public override void InitStatus() { }

}
