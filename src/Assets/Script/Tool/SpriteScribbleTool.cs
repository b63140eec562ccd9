/*
 * Lets a dragged tool scrub marks away by painting into one or more render textures, each paired
 * with a completion checker. Start collects a PaintCompleteChecker from every painter's object.
 * Each drag step converts the trigger position to a screen point with the main camera and draws it
 * into every painter and checker. When every checker's Progress reaches checkOverRate, OnOver ends
 * drawing, disables and returns the tool, and calls onComplete at once; otherwise onProgress
 * receives the averaged progress. Releasing the tool ends drawing and restores the sprite.
 */
using DG.Tweening;
using System;
using UnityEngine;

/// <summary>
/// 擦擦工具：蛋液，血迹
/// </summary>
public class SpriteScribbleTool : MonoBehaviour
{
    /// <summary>
    /// The progress every checker must reach; it also shifts the reported progress so that it nears
    /// 1 at completion.
    /// </summary>
    public float checkOverRate = 0.9f;
    public Action onComplete;
    public Action<float>  onProgress;
    public Sprite usedSprite;
    public RenderTexturePainter[] painters;
    public GameObject tip;
    public GameObject draggingTip;

    [Header("Sound Effect")]
    public string startDragSoundPath;
    public string dragingToolSoundPath;
    private PaintCompleteChecker[] m_checkers;
    private SpriteDrag m_drag;
    private Sprite m_default;
    private SpriteRenderer m_render;
    private void Start()
    {
        m_drag = GetComponent<SpriteDrag>(); 
        // Unlike in the foam tools, the renderer comes from this object rather than from the drag
        // target.
        m_render = GetComponent<SpriteRenderer>();
        m_default = m_render.sprite;
        m_drag.OnDragAction += OnDragAction;
        m_drag.OnBeginDragAction += OnBeginDragAction;
        m_drag.OnEndDragAction += OnEndDragAction;
        m_checkers = new PaintCompleteChecker[painters.Length];
        for (int i = 0; i < painters.Length; i++)
        {
            m_checkers[i] = painters[i].GetComponent<PaintCompleteChecker>();
        }
    }

    private void OnBeginDragAction(SpriteDrag obj)
    {
        if (tip)
        {
            tip.SetActive(false);
        }
        if (draggingTip)
        {
            draggingTip.SetActive(true);
        }
      
        if (usedSprite)
        {
            m_render.sprite = usedSprite;
        }
        if (!string.IsNullOrEmpty(startDragSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(startDragSoundPath);
        }

        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.PlayMusic(dragingToolSoundPath, 1, true, true);
        }
    }

    private void OnDragAction(SpriteDrag obj)
    {
        Transform triggerPos = obj.triggerPos ? obj.triggerPos : obj.dragTarget;
        Vector3 point = Camera.main.WorldToScreenPoint(triggerPos.position);
        // Starts true and is cleared by any checker below the rate, so with no painters the first
        // drag step completes at once.
        bool isCheckedOver = true;
        float value = 0;
        for (int i = 0; i < painters.Length; i++)
        {
            painters[i].Drawing(point, null);
            m_checkers[i].Drawing(point, null, false);
            if (m_checkers[i].Progress < checkOverRate)
            {
                isCheckedOver = false;
            }
            value += m_checkers[i].Progress;
        }
        if (isCheckedOver)
        {
            OnOver();
        }
        else if (onProgress != null)
        {
            // The average plus the missing margin; two checkers at 0.5 and 0.7 with a rate of 0.9
            // report 0.6 + 0.1 = 0.7.
            onProgress(value / painters.Length + (1 - checkOverRate));
        }
    }
    private void OnOver()
    {
        for (int i = 0; i < painters.Length; i++)
        {
            painters[i].EndDraw();
            m_checkers[i].EndDraw();
        }
        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
        }
        m_drag.canDrag = false;
        m_drag.BackPosition();
        m_drag.transform.localScale = Vector3.one;
        m_render.sprite = m_default;
        if (draggingTip)
        {
            draggingTip.SetActive(false);
        }
        // Unlike in the foam tools, completion is reported right away instead of after the return
        // tween.
        if (onComplete != null)
        {
            onComplete();
        }
        
    }
    private void OnEndDragAction(SpriteDrag obj)
    {
        m_render.sprite = m_default;
        // Drawing on each painter and checker is ended on release the same way as at completion.
        for (int i = 0; i < painters.Length; i++)
        {
            painters[i].EndDraw();
            m_checkers[i].EndDraw();
        }
        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
        }
    }
}
