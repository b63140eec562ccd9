/*
 * Paints a stroke by first drawing it into a short-lived scribble painter, then handing that
 * painter's render texture to the main painterCanvas on each drag event. Drag begin initialises
 * painterCanvas once, sets a white pen and canvas, and builds the temp painter. Each drag event
 * draws into the temp painter, transfers the result and resets it. Drag end finishes the temp
 * painter and destroys it, so CreateTempPainter must run before any drag event.
 */
using UnityEngine;

public class MakeupTool : BaseTool
{
    [Space]
    [Header("Makeup Tool")]
    public RenderTexturePainter painterCanvas;
    public Texture2D            penTex;
    public Texture2D            sourceTex;
    public string               sourceTexPath;

    public float                 penScale = 1.0f;
    /// <summary>
    /// Exists only between drag begin and drag end and is null otherwise.
    /// </summary>
    protected   RenderTexturePainter m_tempPainterCanvas;




    protected override void OnDragToolBegin(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);

        currentTool = this;

        // Setup runs only on first use; later drags reuse the initialised canvas.
        if (!painterCanvas.isInited)
        {
            if (sourceTex)
            {
                painterCanvas.sourceTex = sourceTex;
            }
            else
            {
                // Without a sourceTex asset, the texture is looked up by sourceTexPath in the page
                // cache.
                painterCanvas.sourceTex = BasePageManager.cacheTexture2D[sourceTexPath];
            }
            // In Scribble mode, the canvas gets a new ARGB32 texture with the source's width and
            // height in place of the source image.
            if (painterCanvas.paintType == RenderTexturePainter.PaintType.Scribble)
            {
                Texture2D tempTex = new Texture2D(painterCanvas.sourceTex.width, painterCanvas.sourceTex.height, TextureFormat.ARGB32, false);
                painterCanvas.sourceTex = tempTex;
            }
            painterCanvas.isEraser = false;
            painterCanvas.Init();
        }

        painterCanvas.SetPenColor(Color.white);
        painterCanvas.SetCanvasColor(Color.white);
        painterCanvas.SetIsEraser(false);
        CreateTempPainter();
        m_OnToolStart.Invoke();
    }

    /// <summary>
    /// The temp painter is built to match painterCanvas in sorting, canvas size, shaders and
    /// transform, so its marks line up with the canvas they are handed to.
    /// </summary>
    protected virtual void CreateTempPainter()
    {
        GameObject canvasObj = new GameObject("temp paint canvas");
        m_tempPainterCanvas = canvasObj.AddComponent<RenderTexturePainter>();
        m_tempPainterCanvas.sortingLayer    = painterCanvas.sortingLayer;
        m_tempPainterCanvas.sortingOrder    = painterCanvas.sortingOrder;
        m_tempPainterCanvas.useSourceTexSize = false;
        m_tempPainterCanvas.canvasWidth     = painterCanvas.canvasWidth;
        m_tempPainterCanvas.canvasHeight    = painterCanvas.canvasHeight;
        m_tempPainterCanvas.paintShader     = painterCanvas.paintShader;
        m_tempPainterCanvas.scribbleShader  = painterCanvas.scribbleShader;
        m_tempPainterCanvas.paintType       = RenderTexturePainter.PaintType.Scribble;
        if (sourceTex)
        {
            m_tempPainterCanvas.sourceTex       = sourceTex;
        }
        else
        {
            m_tempPainterCanvas.sourceTex = BasePageManager.cacheTexture2D[sourceTexPath];
        }
        m_tempPainterCanvas.penTex          = penTex != null ? penTex : painterCanvas.penTex;
        m_tempPainterCanvas.brushScale      = penScale;
        // Auto-init is off so that Init runs only after every field is set, and auto-destroy is
        // on.
        m_tempPainterCanvas.isAutoInit      = false;
        m_tempPainterCanvas.isAutoDestroy   = true;
        m_tempPainterCanvas.transform.parent        = painterCanvas.transform.parent;
        // Placement matches painterCanvas except for an offset of 0.001 toward negative z within
        // the same parent.
        m_tempPainterCanvas.transform.localPosition = painterCanvas.transform.localPosition + new Vector3(0, 0, -0.001f);
        m_tempPainterCanvas.transform.localScale    = painterCanvas.transform.localScale;
        m_tempPainterCanvas.transform.localRotation = painterCanvas.transform.localRotation;

        m_tempPainterCanvas.Init();
    }

    protected override void OnDragTool(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);
        var triggerPos = m_drag.triggerPos != null ? m_drag.triggerPos : m_drag.dragTarget;
        m_tempPainterCanvas.Drawing(Camera.main.WorldToScreenPoint(triggerPos.position));
        // The temp painter's render texture and material go to painterCanvas at the temp canvas's
        // screen position. The temp canvas is then reset before the next drag event.
        painterCanvas.ClickDraw(
            Camera.main.WorldToScreenPoint(m_tempPainterCanvas.transform.position),
            Camera.main,
            m_tempPainterCanvas.renderTexture,
            m_tempPainterCanvas.canvasMat
        );
        m_tempPainterCanvas.ResetCanvas();
    }

    protected override void OnDragToolEnd(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        m_tempPainterCanvas.EndDraw();
        // The temp painter is destroyed at once rather than at frame end, and the field is nulled
        // so nothing uses it after the drag.
        DestroyImmediate(m_tempPainterCanvas.gameObject);
        m_tempPainterCanvas = null;
        m_OnToolEnd.Invoke();


    }

}
