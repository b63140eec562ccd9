/*
 * Wipes foam off a SpriteFoamTool by dragging this object over it. Each drag step clamps the drag
 * target's local y to maxY and asks the foam tool to remove foam within triggerRadius of the
 * trigger point. Once no foam remains, Over disables dragging, sends the object back and destroys
 * its collider. onComplete is called only later, when the return tween finishes and
 * OnTweenBackAction runs. Begin-drag and end-drag switch the sprite, tips, particles and sounds.
 */
using UnityEngine;
using System;

public class SpriteFoamCleanTool : MonoBehaviour
{
    public Sprite used;
    public ParticleSystem dragParticle;
    public SpriteFoamTool foamTool;
    public Action onComplete;
    public GameObject tip;
    public GameObject draggingTip;
    /// <summary>
    /// Upper limit for the drag target's local y; any drag step above it is pulled back down to it.
    /// </summary>
    public float maxY;
    [Header("Sound Effect")]
    public string startDragSoundPath;
    public string dragingToolSoundPath;
    public string startDragSoundTipPath;

    protected SpriteDrag m_drag;

    /// <summary>
    /// Removal radius in foamAddContainer local units, because RemoveFoam converts the trigger
    /// position into that space before comparing distances.
    /// </summary>
    public float triggerRadius = 0.5f;
    private int m_count;
    private bool m_isOver = false;
    private Sprite m_default;
    private SpriteRenderer m_render;
    private void Start()
    {
        m_drag = GetComponent<SpriteDrag>();
        
        m_drag.OnTweenBackAction += OnTweenBackAction;
        m_drag.OnDragAction += OnDragAction;
        m_drag.OnBeginDragAction += OnBeginDragAction;
        m_drag.OnEndDragAction += OnEndDragAction;
        if (m_drag.dragTarget)
        {
            m_render = m_drag.dragTarget.GetComponent<SpriteRenderer>();
        }
        else
        {
            m_render = transform.GetComponent<SpriteRenderer>();
        }
        m_default = m_render.sprite;
    }

    private void OnTweenBackAction(SpriteDrag obj)
    {
        // m_isOver is set only by Over, so a tween back after an ordinary release restores the
        // sprite without reporting completion.
        if (m_isOver && onComplete != null)
        {
            onComplete();
        }
        m_render.sprite = m_default;
    }

    protected virtual void OnDragAction(SpriteDrag obj)
    {
        Vector3 pos = obj.dragTarget.localPosition;
        if (pos.y > maxY)
        {
            pos.y = maxY;
            
        }
        obj.dragTarget.localPosition = pos;
        // A trigger transform, when set, lets the cleaning point differ from the dragged object's
        // pivot.
        Transform triggerPos = obj.triggerPos ? obj.triggerPos : obj.dragTarget;
        foamTool.RemoveFoam(triggerPos.position, triggerRadius);
        // IsCleanOver only checks that no foam is left, so it is also true when the foam tool
        // holds no foam at all.
        if (foamTool.IsCleanOver())
        {
            Over();
        }
    }









    protected void Over()
    {
        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
        }
        // Dragging is disabled before BackPosition, and destroying the collider keeps the tool
        // from being picked up again; m_isOver lets the later tween-back callback fire onComplete.
        m_drag.canDrag = false;
        m_isOver = true;
        m_drag.BackPosition();
        Destroy(GetComponent<Collider2D>());
        if (dragParticle)
        {
            dragParticle.Stop();
        }
        if (tip)
        {
            tip.SetActive(false);
        }
        if (draggingTip)
        {
            draggingTip.SetActive(false);
        }
    }

    protected virtual void OnBeginDragAction(SpriteDrag drag)
    {
        if (used)
        {
            m_render.sprite = used;
        }
        if (tip)
        {
            tip.SetActive(false);
        }
        if (draggingTip)
        {
            draggingTip.SetActive(true);
        }
        if (dragParticle)
        {
            dragParticle.Play();
        }
        if (!string.IsNullOrEmpty(startDragSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(startDragSoundPath);
        }

        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.PlayMusic(dragingToolSoundPath, 1, true);
        }
        if (!string.IsNullOrEmpty(startDragSoundTipPath))
        {
            AudioManager.Instance.PlayMusic(startDragSoundTipPath);
        }
    }
    protected virtual void OnEndDragAction(SpriteDrag drag)
    {
        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
        }
        if (draggingTip)
        {
            draggingTip.SetActive(false);
        }
        if (dragParticle)
        {
            dragParticle.Stop();
        }
    }
}
