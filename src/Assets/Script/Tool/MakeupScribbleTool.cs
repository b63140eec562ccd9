/*
 * A scribble tool that copies each drag-pen stroke onto a second RenderTexturePainter, painter2,
 * as well as onto the inherited painterCanvas. When a drag begins it replaces the base handler
 * without calling it: it swaps the tool sprite, fades the bottom image, starts the sounds and, in
 * DragPen mode, prepares both painters from the same cached source texture and pen settings.
 * During the drag the base handling runs first, and then the same pointer position is drawn on
 * painter2. When the drag ends, painter2's stroke is closed after the base end handling.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.EventSystems;

public class MakeupScribbleTool : ScribbleTool
{
    public RenderTexturePainter painter2;

    public MakeupScribbleTool()
    {

    }

    public override void ResetStatus()
    {
    }

    public override void InitStatus()
    {

    }

    /// <summary>
    /// m_OnToolPreStart fires on every drag start, but m_OnToolStart fires only in DragPen mode,
    /// after both painters are ready.
    /// </summary>
    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        m_OnToolPreStart.Invoke();

        if (tool_used_sprite)
        {
            tool_default_Image.sprite = tool_used_sprite;
            tool_default_Image.SetNativeSize();
        }
        if (tool_bottom_img)
        {
            tool_bottom_img.DOKill();
            tool_bottom_img.DOFade(0, 0.5f);
        }
        m_isDragTool = true;

        if (startDragSound)
        {
            AudioManager.Instance.PlaySoundEffect(startDragSound);
        }
        else if (!string.IsNullOrEmpty(startDragSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(startDragSoundPath);
        }

        if (dragingToolSound)
        {
            // The looping drag sound's id is kept in m_dragingToolSoundId so that the loop can be
            // identified later. A clip asset takes priority over the path string.
            m_dragingToolSoundId = AudioManager.Instance.PlayMusic(dragingToolSound, 1f, true);
        }
        else if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            m_dragingToolSoundId = AudioManager.Instance.PlayMusic(dragingToolSoundPath, 1f, true);
        }

        if (scribbleMode == ScribbleMode.DragPen)
        {
            // Init runs only the first time, because isInited guards it. The brush scale, pen
            // texture and eraser flag are set again on every drag, so later changes to penScale or
            // penTex still apply. A null penTex keeps the painter's current texture.
            if (!painterCanvas.isInited)
            {
                painterCanvas.sourceTex = BasePageManager.cacheTexture2D[sourceTexPath];
                painterCanvas.brushScale = penScale;
                painterCanvas.penTex = penTex != null ? penTex : painterCanvas.penTex;
                painterCanvas.isEraser = false;
                painterCanvas.Init();
            }
            painterCanvas.brushScale = penScale;
            painterCanvas.penTex = penTex != null ? penTex : painterCanvas.penTex;
            painterCanvas.SetIsEraser(false);

            // painter2 is optional. When it is unassigned or destroyed, only painterCanvas is
            // prepared.
            if (painter2)
            {
                if (!painter2.isInited)
                {
                    painter2.sourceTex = BasePageManager.cacheTexture2D[sourceTexPath];
                    painter2.brushScale = penScale;
                    painter2.penTex = penTex != null ? penTex : painter2.penTex;
                    painter2.isEraser = false;
                    painter2.Init();
                }
                painter2.brushScale = penScale;
                painter2.penTex = penTex != null ? penTex : painter2.penTex;
                painter2.SetIsEraser(false);
            }

            m_OnToolStart.Invoke();
        }
    }

	protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData)
	{
		base.OnDragTool(drag, eventData);

		if (painter2 && scribbleMode == ScribbleMode.DragPen && m_drag)
		{
			// triggerPos is used in preference to dragTarget. Its world position is converted to
			// screen space with Camera.main before drawing, matching the point the base class
			// receives.
			Transform point = m_drag.triggerPos != null ? m_drag.triggerPos : m_drag.dragTarget;
			painter2.Drawing(Camera.main.WorldToScreenPoint(point.position));
		}
	}

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);

        // This runs after the base end handling, so both painters end their stroke on the same
        // drag end.
        if (painter2 && scribbleMode == ScribbleMode.DragPen)
        {
            painter2.EndDraw();
        }
    }
}
