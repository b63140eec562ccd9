/*
 * Draws onto painterCanvas in one of two modes. In MouseMove mode, a click toggles the tool as the
 * shared currentTool with a hand cursor, and Update draws under the hand while the pointer is
 * dragged. In DragPen mode, the UGUIDrag callbacks draw at the dragged object, and click toggling
 * and Update do nothing. Both modes prepare the canvas with the same steps before drawing. Unless
 * keepStatus is set, ResetStatus fades the drawing out and disposes the canvas.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScribbleTool : BaseTool
{
    /// <summary>
    /// Picks the input path that draws: MouseMove uses clicks and Update, DragPen uses the drag
    /// callbacks.
    /// </summary>
    public enum ScribbleMode
    {
        MouseMove,
        DragPen
    }

    [Space]
    [Header("Scribble Tool")]
    public ScribbleMode scribbleMode;

    public RenderTexturePainter painterCanvas;
    public Image                hand;
    public Texture2D            penTex;
    /// <summary>
    /// Key into BasePageManager.cacheTexture2D for the texture handed to the canvas each time
    /// drawing starts.
    /// </summary>
    public string               sourceTexPath;

    public float                 penScale = 1.0f;


    private Vector3 m_cacheHandPos;

    private bool    m_isMouseMoved;
    private Vector3 m_mousePressPos;

    /// <summary>
    /// The running fade-out is kept so a later ResetStatus can stop it before starting another.
    /// </summary>
    private Coroutine m_fadeCoroutine;


    protected override void Start()
    {
        base.Start();
        // Only MouseMove mode places the hand in OnClickTool, so the hand's start position is
        // cached only in that mode.
        if (scribbleMode == ScribbleMode.MouseMove)
        {
            m_cacheHandPos = hand.transform.localPosition;
        }
    }

    protected override void OnClickTool()
    {
        base.OnClickTool();

        // DragPen tools start and stop through the drag callbacks instead.
        if (scribbleMode == ScribbleMode.DragPen)
        {
            return;
        }

        // Resets the animation of whichever scribble tool is current, this one included, before
        // toggling.
        if (currentTool != null && (currentTool is ScribbleTool))
        {
            currentTool.ResetAnim();
        }

        if (this != currentTool)
        {
            PlayRotateAnim();
            currentTool = this;

            // An initialised canvas only gets its source texture swapped; an uninitialised one is
            // configured and initialised.
            if (painterCanvas.isInited)
            {
                painterCanvas.SetSourceTexture(BasePageManager.cacheTexture2D[sourceTexPath]);
            }
            else
            {
                painterCanvas.sourceTex   = BasePageManager.cacheTexture2D[sourceTexPath];
                painterCanvas.brushScale = penScale;
                painterCanvas.penTex     = penTex != null ? penTex : painterCanvas.penTex;
                painterCanvas.isEraser    = false;
                painterCanvas.Init();
            }
            // Pen settings are reapplied after both branches, so a canvas left in eraser mode or
            // set up elsewhere draws with this tool's pen and scale.
            painterCanvas.brushScale = penScale;
            painterCanvas.penTex     = penTex != null ? penTex : painterCanvas.penTex;
            painterCanvas.SetIsEraser(false);

            hand.gameObject.SetActive(true);
            hand.transform.SetAsLastSibling();
            hand.DOKill();
            hand.transform.localPosition = m_cacheHandPos;
            hand.color                   = new Color(1, 1, 1, 0);
            hand.DOFade(1, 0.5f);
        }
        else
        {
            // Clicking the active tool turns it off and fades the hand out, deactivating it when
            // the 0.5 s fade ends.
            currentTool = null;
            hand.DOKill();
            hand.DOFade(0, 0.5f).OnComplete(() => { hand.gameObject.SetActive(false); });
        }
    }

    /// <summary>
    /// Static so other tools, such as ScribbleCleanTool, can stop whichever scribble tool is
    /// current. The hand is null-checked before fading.
    /// </summary>
    public static void DisableCurrentScribbleTool()
    {
        if (currentTool != null && currentTool is ScribbleTool)
        {
            var currentScribbleTool = currentTool as ScribbleTool;
            if (currentScribbleTool.scribbleMode == ScribbleMode.MouseMove)
            {
                currentScribbleTool.ResetAnim();
            }

            if (currentScribbleTool.hand)
            {
                currentScribbleTool.hand.DOKill();
                currentScribbleTool.hand.DOFade(0, 0.5f).OnComplete(() => { currentScribbleTool.hand.gameObject.SetActive(false); });
            }

            currentTool = null;
        }
    }

    /// <summary>
    /// Lowers the canvas alpha from 1 by 0.02 at each frame end, 50 steps down to 0.02, then
    /// disposes the canvas. A canvas that was never initialised is left alone.
    /// </summary>
    protected IEnumerator FadeOutPaintCanvas()
    {
        if (painterCanvas.isInited)
        {
            for (int i = 0; i < 100; i += 2)
            {
                painterCanvas.SetCanvasAlpha(1 - i * 0.01f);
                yield return new WaitForEndOfFrame();
            }
            painterCanvas.Dispose();
        }
    }

    public override void ResetStatus()
    {
        if (!keepStatus)
        {
            // Stopping the previous fade first keeps two coroutines from driving the alpha at
            // once.
            if (m_fadeCoroutine != null)
            {
                StopCoroutine(m_fadeCoroutine);
            }
            m_fadeCoroutine = StartCoroutine(FadeOutPaintCanvas());
        }
        // Runs even with keepStatus set, so the tool is always deactivated.
        DisableCurrentScribbleTool();
    }

    public override void InitStatus() { }


    protected override void OnDragToolBegin(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);

        // Uses the same canvas setup as OnClickTool, done at each drag start in DragPen mode.
        if (scribbleMode == ScribbleMode.DragPen)
        {
            currentTool = this;
            if (painterCanvas.isInited)
            {
                painterCanvas.SetSourceTexture(BasePageManager.cacheTexture2D[sourceTexPath]);
            }
            else
            {
                painterCanvas.sourceTex  = BasePageManager.cacheTexture2D[sourceTexPath];
                painterCanvas.brushScale = penScale;
                painterCanvas.penTex     = penTex != null ? penTex : painterCanvas.penTex;
                painterCanvas.isEraser    = false;
                painterCanvas.Init();
            }
            painterCanvas.brushScale = penScale;
            painterCanvas.penTex     = penTex != null ? penTex : painterCanvas.penTex;
            painterCanvas.SetIsEraser(false);
        }
    }

    protected override void OnDragTool(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);
        // Also requires m_drag to be set. Drawing happens at triggerPos when it is set, otherwise
        // at dragTarget.
        if (scribbleMode == ScribbleMode.DragPen && m_drag)
        {
            var triggerPos = m_drag.triggerPos != null ? m_drag.triggerPos : m_drag.dragTarget;
            painterCanvas.Drawing(Camera.main.WorldToScreenPoint(triggerPos.position));
        }
    }

    protected override void OnDragToolEnd(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        if (scribbleMode == ScribbleMode.DragPen)
        {
            painterCanvas.EndDraw();
            m_OnToolEnd.Invoke();
        }
    }

    private void Update()
    {
        if (scribbleMode == ScribbleMode.DragPen)
        {
            return;
        }
        // Follows the same input flow as FoamTool. A press records the start point, 10 pixels of
        // travel start the drag and its looping sound, and a release after a drag stops the sound
        // and ends the stroke.
        if (currentTool == this)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (!m_isMouseMoved)
                {
                    m_mousePressPos = Input.mousePosition;
                }

                m_OnToolStart.Invoke();

                if (startDragSound)
                {
                    AudioManager.Instance.PlaySoundEffect(startDragSound);
                }
                else if (!string.IsNullOrEmpty(startDragSoundPath))
                {
                    AudioManager.Instance.PlaySoundEffect(startDragSoundPath);
                }
            }

            if (Input.GetMouseButton(0))
            {
                if (!m_isMouseMoved && Vector3.Distance(Input.mousePosition, m_mousePressPos) > 10)
                {
                    m_isMouseMoved = true;

                    if (dragingToolSound)
                    {
                        m_dragingToolSoundId = AudioManager.Instance.PlayMusic(dragingToolSound, 1.0f, true);
                    }
                    else if (!string.IsNullOrEmpty(dragingToolSoundPath))
                    {
                        m_dragingToolSoundId = AudioManager.Instance.PlayMusic(dragingToolSoundPath, 1.0f, true);
                    }
                }

                if (m_isMouseMoved)
                {
                    Vector2 localPositon;
                    if (hand && RectTransformUtility.ScreenPointToLocalPointInRectangle(hand.transform.parent as RectTransform, Input.mousePosition, Camera.main, out localPositon))
                    {
                        // Draws only while the hand is the top sibling, at the hand's world
                        // position converted back to screen space.
                        if (hand.transform.GetSiblingIndex() == hand.transform.parent.childCount - 1)
                        {
                            hand.rectTransform.anchoredPosition = (localPositon);
                            painterCanvas.Drawing(Camera.main.WorldToScreenPoint(hand.transform.position));
                        }
                    }
                    else
                    {
                        // Without a hand or a mappable point, drawing uses the raw pointer
                        // position.
                        painterCanvas.Drawing(Input.mousePosition);
                    }
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                if (m_isMouseMoved)
                {
                    if (endDragSound)
                    {
                        AudioManager.Instance.PlaySoundEffect(endDragSound);
                    }
                    else if (!string.IsNullOrEmpty(endDragSoundPath))
                    {
                        AudioManager.Instance.PlaySoundEffect(endDragSoundPath);
                    }
                    if (!string.IsNullOrEmpty(m_dragingToolSoundId))
                    {
                        AudioManager.Instance.StopMusicByGUID(m_dragingToolSoundId);
                        m_dragingToolSoundId = null;
                    }
                    m_isMouseMoved = false;
                    // EndDraw runs only after an actual drag; a plain click calls neither Drawing
                    // nor EndDraw.
                    painterCanvas.EndDraw();
                    m_OnToolEnd.Invoke();
                }
            }
        }
    }
}
