/*
 * Runs a draggable UI tool on a paging screen. Start finds the UGUIDrag on the same object and
 * subscribes its handlers, so UGUIDrag drives the begin, move, end and tween-over steps that swap
 * sprites, fade the bottom image, play sounds and fire the public UnityEvents. Pointer events that
 * reach the tool directly are passed on to the parent PageView, so a swipe that starts on a tool
 * still scrolls the page. An upward drag is kept for the tool instead. Siblings sharing a groupId
 * share lock state, and m_isDragTool both routes drag ends and hides the tool from raycasts while
 * it is dragged.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class BaseTool : MonoBehaviour, IPointerClickHandler, IDragHandler, IEndDragHandler, IBeginDragHandler, ICanvasRaycastFilter
{
    public static BaseTool currentTool;

    /// <summary>
    /// CollisionTriggerTool.ResetStatus leaves its colliders as they are when this is true.
    /// </summary>
    public bool keepStatus = false;

    [Header("Unlock Settting")]
    public string id;
    /// <summary>
    /// Tools under the same parent with an equal non-empty groupId are locked and unlocked
    /// together, and one lock image stands for all of them.
    /// </summary>
    public string groupId;
    public Sprite iapUnlockSprite;
    public Sprite adUnlockSprite;
    /// <summary>
    /// In the ad branch of SetLocked this is also multiplied by lockImgScale, so (10, 20) at scale
    /// 1.5 becomes (15, 30); the IAP branch uses it unscaled.
    /// </summary>
    public Vector2 lockImgPos;
    public float lockImgScale = 1f;

    [Header("Images")]
    public Image tool_default_Image;
    public Image tool_bottom_img;
    public Sprite tool_used_sprite;

    [Header("Anim")]
    public bool enableClickAnim = true;
    /// <summary>
    /// Peak of the click bounce in local units; the second hop is half as high, so 25 gives 25 and
    /// then 12.5.
    /// </summary>
    public float jumpHeight = 25;
    /// <summary>
    /// PlayRotateAnim swings the image between +rotateAngle and -rotateAngle degrees.
    /// </summary>
    public float rotateAngle = 15;
    /// <summary>
    /// Width in screen pixels of the left and right strips where FlipTool mirrors or restores the
    /// image.
    /// </summary>
    public float edgeDistance = 20;

    [Header("Edge Flip")]
    public bool canEdgeFlip = false;

    [Header("Drag Zone Restrict")]
    public bool restrict;
    /// <summary>
    /// World-space clamp rectangle for the drag target; the default spans x from -3.84 to 3.84 and
    /// y from -3 to 5.
    /// </summary>
    public Rect dragZone = new Rect(-3.84f, -3f, 7.68f, 8f);

    [Header("Sound AudioClip")]
    public AudioClip clickToolSound;
    public AudioClip startDragSound;
    public AudioClip dragingToolSound;
    public AudioClip endDragSound;

    /// <summary>
    /// These paths are played only when the matching AudioClip field above is empty.
    /// </summary>
    public string clickToolSoundPath;
    public string startDragSoundPath;
    public string dragingToolSoundPath;
    public string endDragSoundPath;

    [Header("Call Functions")]
    [SerializeField]
    protected UnityEvent m_OnToolPreStart = new UnityEvent();
    [SerializeField]
    protected UnityEvent m_OnToolStart = new UnityEvent();
    [SerializeField]
    protected UnityEvent m_OnToolEnd = new UnityEvent();
    [SerializeField]
    protected UnityEvent m_OnToolClick = new UnityEvent();
    public UnityEvent onToolPreStart { get { return m_OnToolPreStart; } }
    public UnityEvent onToolStart { get { return m_OnToolStart; } }
    public UnityEvent onToolEnd { get { return m_OnToolEnd; } }
    public UnityEvent onToolClick { get { return m_OnToolClick; } }

    [Header("Tips")]
    public GameObject dragDestroyTip;
    public GameObject draggingTip;

    /// <summary>
    /// Sprite captured in Start, put back by OnDragToolTweenOver after a drag that used
    /// tool_used_sprite.
    /// </summary>
    protected Sprite m_tool_default_sprite;
    protected UGUIDrag m_drag;
    protected PageView m_pageView;
    /// <summary>
    /// These three pose caches are read from tool_default_Image in Start and are the targets the
    /// jump, rotate and reset animations return to.
    /// </summary>
    protected Vector3 m_cacheToolScale;
    protected Vector3 m_cacheDefaultPos;
    protected Vector3 m_cacheDefaultRotate;
    /// <summary>
    /// Handle returned by PlayMusic for the looping drag sound; OnDragToolEnd stops it by this id
    /// and clears it.
    /// </summary>
    protected string m_dragingToolSoundId;

    protected Image m_lockImg;
    public Image lockImg { get { return m_lockImg; } set { m_lockImg = value; } }

    /// <summary>
    /// Set by SetLocked on a group sibling so that each other member points at the tool that locked
    /// the group.
    /// </summary>
    private BaseTool m_groupTool;
    public BaseTool groupTool { set { m_groupTool = value; } }

    /// <summary>
    /// True while the tool itself is being dragged. It makes IsRaycastLocationValid reject hits,
    /// and it makes OnEndDrag snap the page back instead of finishing a swipe.
    /// </summary>
    protected bool m_isDragTool = false;
    /// <summary>
    /// Set by OnBeginDrag and cleared by OnEndDrag and SetDragEnable(false). OnDrag ignores events
    /// while it is false, and a second OnBeginDrag returns early while it is true.
    /// </summary>
    protected bool m_isDown = false;

    /// <summary>
    /// Caches the image pose and sprite before any tween moves them, then hooks the UGUIDrag
    /// callbacks. Tools without UGUIDrag only forward pointer events to the PageView.
    /// </summary>
    protected virtual void Start()
    {
        if (string.IsNullOrEmpty(id))
            id = "tool_" + gameObject.name;
        if (tool_default_Image)
        {
            m_cacheDefaultPos = tool_default_Image.rectTransform.anchoredPosition;
            m_cacheToolScale = tool_default_Image.transform.localScale;
            m_cacheDefaultRotate = tool_default_Image.transform.localEulerAngles;
            m_tool_default_sprite = tool_default_Image.sprite;
        }

        m_pageView = GetComponentInParent<PageView>();

        m_drag = GetComponent<UGUIDrag>();
        if (m_drag)
        {
            m_drag.DragValidCheckEvent += DragValidCheck;
            m_drag.OnBeginDragAction += OnDragToolBegin;
            m_drag.OnEndDragAction += OnDragToolEnd;
            m_drag.OnDragAction += OnDragTool;
            m_drag.OnTweenOverAction += OnDragToolTweenOver;
        }

        // After Start, SetLocked falls through to the ad sprite unless iapUnlockSprite is assigned
        // again later.
        iapUnlockSprite = null;
    }

    /// <summary>
    /// Returns true when this tool owns a lock image and has an ad sprite. A grouped tool with no
    /// lock image of its own instead asks whether another member holds an ad-sprite lock image. A
    /// tool with a lock image but no ad sprite returns false without checking the group.
    /// </summary>
    public bool IsAdsUnlockType()
    {
        if (m_lockImg)
        {
            if (adUnlockSprite != null)
                return true;
        }
        else if (!string.IsNullOrEmpty(groupId))
        {
            // GetComponentsInChildren on the parent also returns this tool and deeper descendants,
            // and by default skips inactive ones; the loop filters on groupId and excludes itself.
            BaseTool[] tools = transform.parent.GetComponentsInChildren<BaseTool>();
            foreach (BaseTool tool in tools)
            {
                if (tool != this && tool.groupId == groupId && tool.lockImg != null && tool.adUnlockSprite != null)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Removes the lock image only when an unlock sprite is set. It always re-enables this tool's
    /// UGUIDrag and the UGUIDrag of every other member of its group.
    /// </summary>
    public void SetUnlocked()
    {
        if (iapUnlockSprite != null || adUnlockSprite != null)
        {
            if (m_lockImg)
            {
                Destroy(m_lockImg.gameObject);
                m_lockImg = null;
            }
        }
        if (m_drag)
        {
            m_drag.enabled = true;
        }
        if (!string.IsNullOrEmpty(groupId))
        {
            BaseTool[] tools = transform.parent.GetComponentsInChildren<BaseTool>();
            foreach (BaseTool tool in tools)
            {
                if (tool != this && tool.groupId == groupId)
                {
                    UGUIDrag drag = tool.GetComponent<UGUIDrag>();
                    if (drag)
                    {
                        drag.enabled = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The IAP sprite takes precedence over the ad sprite. The lock image is created only when none
    /// exists, so repeated calls do not stack images, and dragging is then disabled on the whole
    /// group, this tool last.
    /// </summary>
    public void SetLocked()
    {
        if (iapUnlockSprite != null)
        {
            if (!m_lockImg)
            {
                GameObject go = new GameObject("lockImg");
                m_lockImg = go.AddComponent<Image>();
                // With raycastTarget off, the overlay does not catch clicks, so the tool
                // underneath still receives OnPointerClick.
                m_lockImg.raycastTarget = false;
                m_lockImg.sprite = iapUnlockSprite;
                // An ungrouped tool owns its lock image; a grouped one puts it on the shared
                // parent so it sits beside the group members rather than inside one of them.
                if (string.IsNullOrEmpty(groupId))
                    m_lockImg.rectTransform.SetParent(transform);
                else
                    m_lockImg.rectTransform.SetParent(transform.parent);
                m_lockImg.transform.localPosition = lockImgPos;
                m_lockImg.transform.localScale = Vector3.one * lockImgScale;
                // SetNativeSize sizes the rect to the sprite's pixel size; the local scale set
                // above still multiplies that size.
                m_lockImg.SetNativeSize();
            }
        }
        else if (adUnlockSprite != null)
        {
            if (!m_lockImg)
            {
                GameObject go = new GameObject("lockImg");
                m_lockImg = go.AddComponent<Image>();
                m_lockImg.raycastTarget = false;
                m_lockImg.sprite = adUnlockSprite;
                if (string.IsNullOrEmpty(groupId))
                    m_lockImg.rectTransform.SetParent(transform);
                else
                    m_lockImg.rectTransform.SetParent(transform.parent);
                m_lockImg.transform.localPosition = lockImgPos * lockImgScale;
                m_lockImg.transform.localScale = Vector3.one * lockImgScale;
                m_lockImg.SetNativeSize();
            }
        }

        if (!string.IsNullOrEmpty(groupId))
        {
            BaseTool[] tools = transform.parent.GetComponentsInChildren<BaseTool>();
            foreach (BaseTool tool in tools)
            {
                if (tool != this && tool.groupId == groupId)
                {
                    UGUIDrag drag = tool.GetComponent<UGUIDrag>();
                    if (drag)
                    {
                        drag.enabled = false;
                    }
                    // Each other member records this tool as the one that locked the group.
                    tool.groupTool = this;
                }
            }
        }
        if (m_drag)
        {
            m_drag.enabled = false;
        }
    }

    protected virtual bool DragValidCheck(PointerEventData eventData)
    {
        // Angle of the press-to-current movement in degrees with the sign flipped. A drag straight
        // up gives 90 and a drag straight right gives -180, so only an upward move within 60
        // degrees of vertical, whose latest delta also points up, starts a tool drag.
        float angle = -Mathf.Atan2(eventData.pressPosition.y - eventData.position.y, eventData.pressPosition.x - eventData.position.x) * 180 / Mathf.PI;
        if (eventData.delta.y > 0 && angle > 30 && angle < 150)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Empty hook; subclasses put their reset and setup logic here.
    /// </summary>
    public virtual void ResetStatus()
    {

    }

    public virtual void InitStatus()
    {

    }

    protected virtual void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        // Order matters: the pre-start listeners run before any visual or audio change, and
        // m_OnToolStart runs after all of them.
        m_OnToolPreStart.Invoke();

        if (dragDestroyTip)
        {
            Destroy(dragDestroyTip);
        }
        if (draggingTip)
        {
            draggingTip.SetActive(true);
        }
        if (tool_used_sprite)
        {
            // SetNativeSize is needed because the used sprite may differ in size from the default
            // one.
            tool_default_Image.sprite = tool_used_sprite;
            tool_default_Image.SetNativeSize();
        }
        if (tool_bottom_img)
        {
            // Stops any running fade, such as the blink from PlayJumpAnim, before fading out over
            // 0.5 s.
            tool_bottom_img.DOKill();
            tool_bottom_img.DOFade(0, 0.5f);
        }

        m_isDragTool = true;

        // Sound AudioEffect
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
            // PlayMusic is used so the drag sound keeps playing until it is stopped by id at drag
            // end.
            m_dragingToolSoundId = AudioManager.Instance.PlayMusic(dragingToolSound);
        }
        else if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            m_dragingToolSoundId = AudioManager.Instance.PlayMusic(dragingToolSoundPath);
        }

        m_OnToolStart.Invoke();
    }

    /// <summary>
    /// On each drag step the target is first clamped into dragZone, then mirrored near the screen
    /// edges.
    /// </summary>
    protected virtual void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        DragZoneRestrict();
        FlipTool();
    }

    /// <summary>
    /// Clamps each axis separately. With the default rect, a target at (5, -4) becomes (3.84, -3),
    /// and the clamped position is written back to UGUIDrag.
    /// </summary>
    protected virtual void DragZoneRestrict()
    {
        if (restrict && m_drag)
        {
            Vector3 pos = m_drag.dragTargetWorldPos;
            if (pos.x < dragZone.xMin)
                pos.x = dragZone.xMin;
            else if (pos.x > dragZone.xMax)
                pos.x = dragZone.xMax;

            if (pos.y < dragZone.yMin)
                pos.y = dragZone.yMin;
            else if (pos.y > dragZone.yMax)
                pos.y = dragZone.yMax;

            m_drag.dragTargetWorldPos = pos;
        }
    }

    /// <summary>
    /// Reads the mouse position in screen pixels. With a 1080-pixel screen and edgeDistance 20, x
    /// below 20 mirrors the image and x above 1060 restores it; in between, the last state is kept.
    /// </summary>
    protected virtual void FlipTool()
    {
        if (canEdgeFlip)
        {
            Vector3 mousePos = Input.mousePosition;
            if (mousePos.x < edgeDistance)
            {
                tool_default_Image.transform.localScale = new Vector3(-m_cacheToolScale.x, m_cacheToolScale.y, m_cacheToolScale.z);
            }
            else if (mousePos.x > Screen.width - edgeDistance)
            {
                tool_default_Image.transform.localScale = m_cacheToolScale;
            }
        }
    }

    protected virtual void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        if (draggingTip)
        {
            draggingTip.SetActive(false);
        }
        m_isDragTool = true;
        if (m_pageView)
        {
            // Snaps the PageView back to its current page so a tool drag never leaves the page
            // half scrolled.
            m_pageView.GotoPage(m_pageView.currentPage, true);
        }

        // Sound AudioEffect
        if (endDragSound)
        {
            AudioManager.Instance.PlaySoundEffect(endDragSound);
        }
        else if (!string.IsNullOrEmpty(endDragSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(endDragSoundPath);
        }
        // The id is cleared after stopping, so a second end does not stop the sound again.
        if (!string.IsNullOrEmpty(m_dragingToolSoundId))
        {
            AudioManager.Instance.StopMusicByGUID(m_dragingToolSoundId);
            m_dragingToolSoundId = null;
        }
    }

    /// <summary>
    /// Called when UGUIDrag's return tween finishes. It restores the default sprite and bottom
    /// image, and clears m_isDragTool so the tool accepts raycasts again.
    /// </summary>
    protected virtual void OnDragToolTweenOver(UGUIDrag drag)
    {
        if (tool_used_sprite)
        {
            tool_default_Image.sprite = m_tool_default_sprite;
            tool_default_Image.SetNativeSize();
        }

        if (tool_bottom_img)
        {
            tool_bottom_img.DOFade(1, 0.5f);
        }
        m_isDragTool = false;
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        // Counts as a tap when no drag is in progress, or when the pointer moved under 12 pixels
        // from the press and its last delta was under 1.1, so small jitter still taps.
        if (!eventData.dragging || (eventData.delta.magnitude < 1.1f && Vector2.Distance(eventData.pressPosition, eventData.position) < 12f))
        {
            // Locked tools, whose UGUIDrag is disabled, skip the bounce but still play the click
            // sound and fire the click event.
            if (m_drag && m_drag.enabled && enableClickAnim)
            {
                PlayJumpAnim();
            }

            // Sound AudioEffect
            if (clickToolSound)
            {
                AudioManager.Instance.PlaySoundEffect(clickToolSound);
            }
            else if (!string.IsNullOrEmpty(clickToolSoundPath))
            {
                AudioManager.Instance.PlaySoundEffect(clickToolSoundPath);
            }           

            OnClickTool();
        }

        if (m_pageView)
        {
            m_pageView.OnEndDrag(eventData);//传递给父节点，让pageview可以点击工具很灵敏地滑动
        }
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        // Ignores moves until OnBeginDrag has set m_isDown, and again after SetDragEnable(false)
        // has cleared it.
        if (!m_isDown) 
        {
            return;
        }
        m_isDragTool = false;
        if (!m_drag)
        {
            if (m_pageView)
            {
                m_pageView.OnDrag(eventData);
            }
            return;
        }

        // Uses the same upward-cone test as DragValidCheck. Such moves belong to the tool drag, so
        // they are not forwarded to the page.
        float angle = -Mathf.Atan2(eventData.pressPosition.y-eventData.position.y, eventData.pressPosition.x-eventData.position.x) * 180 / Mathf.PI;
        if (eventData.delta.y > 0 && angle > 30 && angle < 150)
        {
            return;
        }

        // Other moves scroll the page only while UGUIDrag has not started dragging the tool.
        if (!m_drag.isDragging && m_pageView)
        {
            m_pageView.OnDrag(eventData);
        }
        // Recorded so OnEndDrag knows whether to snap the page back or finish a swipe.
        m_isDragTool = m_drag.isDragging;
    }

    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        // Guards against a second begin before the matching end, so the PageView gets one
        // OnBeginDrag per gesture.
        if (m_isDown)
            return;
        m_isDown = true;
        if (m_pageView)
        {
            m_pageView.OnBeginDrag(eventData);
        }
    }

    /// <summary>
    /// A gesture that dragged the tool snaps the page back; any other gesture ends as a normal page
    /// swipe.
    /// </summary>
    public virtual void OnEndDrag(PointerEventData eventData)
    {
        if (m_pageView)
        {
            if (m_isDragTool)
            {
                m_pageView.GotoPage(m_pageView.currentPage, true);
            }
            else
            {
                m_pageView.OnEndDrag(eventData);
            }
        }
        m_isDown = false;
    }

    protected virtual void OnClickTool()
    {
        m_OnToolClick.Invoke();
    }

    /// <summary>
    /// Disables UGUIDrag and this component for the 0.4 s bounce and re-enables both on completion.
    /// With jumpHeight 25 and a cached y of 0, the image moves to 25, 0, 12.5 and 0 in 0.1 s steps.
    /// </summary>
    public virtual void PlayJumpAnim()
    {
        if (m_drag)
        {
            m_drag.enabled = false;
        }
        enabled = false;
        Sequence s = DOTween.Sequence();
        float positionY = m_cacheDefaultPos.y;
        s.Append(tool_default_Image.rectTransform.DOLocalMoveY(positionY + jumpHeight, 0.1f));
        s.Append(tool_default_Image.rectTransform.DOLocalMoveY(positionY, 0.1f));
        s.Append(tool_default_Image.rectTransform.DOLocalMoveY(positionY + jumpHeight / 2f, 0.1f));
        s.Append(tool_default_Image.rectTransform.DOLocalMoveY(positionY, 0.1f));
        s.OnComplete(() => 
        {
            if (m_drag)
            {
                m_drag.enabled = true;
            }
            enabled = true;
        });
        s.Play();
        if (tool_bottom_img)
        {
            Sequence fade = DOTween.Sequence();
            // Blinks the bottom image between 0.2 and full alpha twice, in step with the four
            // bounce steps.
            fade.Append(tool_bottom_img.DOFade(0.2f, 0.1f));
            fade.Append(tool_bottom_img.DOFade(1f, 0.1f));
            fade.Append(tool_bottom_img.DOFade(0.2f, 0.1f));
            fade.Append(tool_bottom_img.DOFade(1f, 0.1f));
            fade.Play();
        }
    }

    /// <summary>
    /// Raises the image by jumpHeight over 0.5 s and tilts it to +rotateAngle in 0.25 s. It then
    /// swings between the two angles endlessly, 0.5 s per way, until ResetAnim kills the tweens.
    /// </summary>
    public virtual void PlayRotateAnim()
    {
        tool_default_Image.rectTransform.DOKill();
        tool_default_Image.rectTransform.DOAnchorPosY(m_cacheDefaultPos.y + jumpHeight, 0.5f);
        tool_default_Image.rectTransform.DOLocalRotate(new Vector3(0, 0, rotateAngle), 0.25f).OnComplete(() =>
        {
            tool_default_Image.rectTransform.DOLocalRotate(new Vector3(0, 0, -rotateAngle), 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        });
        if (tool_bottom_img)
        {
            tool_bottom_img.DOKill();
            tool_bottom_img.DOFade(0, 0.5f);
        }
    }

    /// <summary>
    /// Killing the tweens first stops the endless swing from PlayRotateAnim before it eases back to
    /// the pose cached in Start.
    /// </summary>
    public virtual void ResetAnim()
    {
        tool_default_Image.rectTransform.DOKill();
        tool_default_Image.rectTransform.DOAnchorPos(m_cacheDefaultPos, 0.5f);
        tool_default_Image.rectTransform.DOLocalRotate(m_cacheDefaultRotate, 0.25f);
        tool_default_Image.rectTransform.DOScale(m_cacheToolScale, 0.5f);
        if (tool_bottom_img)
        {
            tool_bottom_img.DOKill();
            tool_bottom_img.DOFade(1, 0.5f);
        }
    }

    public virtual void SetTouchEnable(bool value)
    {
        // Requires a Graphic on this GameObject; toggling its raycastTarget controls whether the
        // tool receives any pointer events.
        GetComponent<Graphic>().raycastTarget = value;
    }

    public bool GetTouchEnable()
    {
        return GetComponent<Graphic>().raycastTarget;
    }

    public virtual void SetDragEnable(bool value)
    {
        // Disabling also clears m_isDown, so OnDrag ignores the rest of the current gesture.
        if (!value)
        {
            if (m_drag)
            {
                m_drag.canDrag = false;
            }
            m_isDown = false;
        }
        else
        {
            if (m_drag)
            {
                m_drag.canDrag = true;
                // Re-enabling also turns raycasts back on for the drag object's Graphic.
                m_drag.GetComponent<Graphic>().raycastTarget = true;
            }
        }
    }

    //ICanvasRaycastFilter
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)    
    {
        // Hides the tool from raycasts while it is being dragged, so pointer hits reach what lies
        // under it.
        return !m_isDragTool;
    }

    /// <summary>
    /// Acts only in the middle of a drag: it disables dragging and sends the tool back to its start
    /// position. It expects UGUIDrag to be present.
    /// </summary>
    public void CancelDrag()
    {
        if (m_drag.isDragging)
        {
            SetDragEnable(false);
            m_drag.BackPosition();
        }
    }
}
