/*
 * Turns a dragged sprite into a tool, such as a washing or scrubbing brush, that reacts only to
 * chosen colliders while it is being dragged. Start hooks begin-drag, end-drag and tween-back
 * callbacks on the SpriteDrag component and passes it the names of the hover methods. Begin-drag
 * swaps the sprite, starts particles, sounds and tips, and enables the target colliders. Hover
 * matches the touched collider against those targets and raises onHover. End-drag undoes the
 * effects and sounds, and tween-back shows the shadow again and clears the once-per-drag hover
 * flag. Every callback is virtual, so subclasses can override any of them.
 */
using UnityEngine;
using UnityEngine.Events;
/// <summary>
/// 拖动层上碰撞触发：比如清洗，擦洗
/// </summary>
public class SpriteCollisionTriggerTool : MonoBehaviour
{
    public Sprite usedSprite;
    public GameObject shadow;
    /// <summary>
    /// Target colliders the tool can hover over. Start disables them, and they are enabled only
    /// between begin-drag and end-drag, so hovers are matched only during a drag.
    /// </summary>
    public Collider2D[] cols;
    /// <summary>
    /// When true, only the first matching hover in a drag cycle is handled and the hover sound
    /// plays once as an effect. When false, every matching hover is handled and the hover sound
    /// loops until hover-out.
    /// </summary>
    public bool sendHoverOnce = false;
    protected SpriteDrag m_drag;
    /// <summary>
    /// Set after a handled hover and cleared only in OnTweenBackAction, not at the end of a drag.
    /// </summary>
    protected bool m_isSendedHover = false;
    private Collider2D m_hoverCollider2D;
    protected SpriteRenderer m_render;
    /// <summary>
    /// The drag target's sprite, captured in Start and put back at the end of each drag.
    /// </summary>
    protected Sprite m_default;
    [SerializeField]
    protected UnityEvent m_onHover = new UnityEvent();
    [SerializeField]
    protected UnityEvent m_onBeginDrag = new UnityEvent();
    public UnityEvent onHover
    {
        get
        {
            return m_onHover;
        }
    }
    public UnityEvent onBeginDrag
    {
        get
        {
            return m_onBeginDrag;
        }
    }
    public Collider2D hoverCollider2D
    {
        get
        {
            return m_hoverCollider2D;
        }
    }
    public Sprite defaultSprite
    {
        get
        {
            return m_default;
        }
    }
    public string beginDragSoundPath;
    public string draggingSoundPath;
    public string hoverSoundPath;
    public string startDragSoundTipPath;
    public ParticleSystem dragingParticle;
    public Transform tips;
    public Transform draggingTips;
    protected virtual void Start()
    {
        foreach (var c in cols)
        {
            c.enabled = false;
        }
        m_drag = GetComponent<SpriteDrag>();
        m_drag.OnBeginDragAction += OnBeginDragAction;
        m_drag.OnEndDragAction += OnEndDragAction;
        // The hover methods are handed over as name strings, so renaming OnToolHover or
        // OnToolHoverOut must be matched in these two assignments.
        m_drag.sendHoverEvent = true;
        m_drag.onHoverMethodName = "OnToolHover";
        m_drag.onHoverOutMethodName = "OnToolHoverOut";
        m_drag.OnTweenBackAction += OnTweenBackAction;
        // Without an explicit drag target, the dragged object itself is used, and its renderer
        // supplies the default sprite.
        if (m_drag.dragTarget == null)
        {
            m_drag.dragTarget = m_drag.transform;
        }
        m_render = m_drag.dragTarget.GetComponent<SpriteRenderer>();
        if (m_render)
        {
            m_default = m_render.sprite;
        }
    }
    protected virtual void OnTweenBackAction(SpriteDrag obj)
    {
        if (draggingTips)
        {
            draggingTips.gameObject.SetActive(false);
        }
        if (shadow)
        {
            shadow.SetActive(true);
        }
        // Resetting here lets a tool with sendHoverOnce handle a hover again on its next drag.
        m_isSendedHover = false;
    }
    protected virtual void OnToolHover(GameObject target)
    {
    }
    protected virtual void OnToolHover(Collider2D[] hoverObjs)
    {
        if (sendHoverOnce && m_isSendedHover)
        {
            return;
        }
        // Only the first collider in the array is compared against cols.
        Collider2D collider2dHover = hoverObjs[0];
        foreach (var c in cols)
        {
            if (c && c.gameObject == collider2dHover.gameObject)
            {
                if (!string.IsNullOrEmpty(hoverSoundPath))
                {
                    // A one-shot effect when hovers are limited to once per cycle, otherwise
                    // looping music that OnToolHoverOut or end-drag stops.
                    if (sendHoverOnce)
                    {
                        AudioManager.Instance.PlaySoundEffect(hoverSoundPath);
                    }
                    else
                    {
                        AudioManager.Instance.PlayMusic(hoverSoundPath, 1, true);
                    }
                }
                // Stored before invoking onHover so listeners can read hoverCollider2D; the break
                // stops at the first matching target.
                m_hoverCollider2D = collider2dHover;
                m_onHover.Invoke();
                m_isSendedHover = true;
                break;
            }
        }
    }
    protected virtual void OnToolHoverOut()
    {
        if (!string.IsNullOrEmpty(hoverSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(hoverSoundPath);
        }
        m_hoverCollider2D = null;
    }
    protected virtual void OnBeginDragAction(SpriteDrag drag)
    {
        if (dragingParticle)
        {
            dragingParticle.Play();
        }
        if (draggingTips)
        {
            draggingTips.gameObject.SetActive(true);
        }
        if (tips)
        {
            tips.gameObject.SetActive(false);
        }
        if (!string.IsNullOrEmpty(beginDragSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(beginDragSoundPath);
        }
        if (!string.IsNullOrEmpty(draggingSoundPath))
        {
            AudioManager.Instance.PlayMusic(draggingSoundPath, 1, true);
        }
        if (!string.IsNullOrEmpty(startDragSoundTipPath))
        {
            AudioManager.Instance.PlayMusic(startDragSoundTipPath);
        }
        foreach (var c in cols)
        {
            if (c)
            {
                c.enabled = true;
            }
        }
        if (shadow)
        {
            shadow.SetActive(false);
        }
        if (m_render && usedSprite)
        {
            m_render.sprite = usedSprite;
        }
        // Invoked last, after the colliders are enabled and the sprite is swapped, so listeners
        // see the tool already in its dragging state.
        m_onBeginDrag.Invoke();
    }
    /// <summary>
    /// Reverses begin-drag except for the shadow, which comes back in OnTweenBackAction, and the
    /// tips object, which stays hidden.
    /// </summary>
    protected virtual void OnEndDragAction(SpriteDrag drag)
    {
        if (dragingParticle)
        {
            dragingParticle.Stop();
        }
        if (draggingTips)
        {
            draggingTips.gameObject.SetActive(false);
        }
        if (!string.IsNullOrEmpty(hoverSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(hoverSoundPath);
        }
        if (!string.IsNullOrEmpty(draggingSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(draggingSoundPath);
        }
        foreach (var c in cols)
        {
            if (c)
            {
                c.enabled = false;
            }
        }
        OnToolHoverOut();
        if (m_render)
        {
            m_render.sprite = m_default;
        }
        m_hoverCollider2D = null;
    }
}
