/*
 * Lets the player spread foam over a fixed set of zone points by dragging a hand cursor, and
 * shrinks foam away again around a given position. Clicking the tool toggles it as the shared
 * currentTool and fades the hand in or out. While the tool is current, Update tracks press, drag
 * and release, moves the hand and calls AddFoam with the hand's world position. Each spawned foam
 * is stored in foamsDictionary under its zone point, so a point holds at most one foam until
 * RemoveFoam or ClearFoamData frees its key. Unless keepStatus is set, ResetStatus animates every
 * container child away.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FoamTool : BaseTool
{
    [Space]
    [Header("Foam Tool Setting")]
    public ScribbleCheckData checkData;

    public Image              hand;
    public Transform          foamPrefab;
    public Transform          foamAddContainer;

    [Header("Random Offset/Scale")]
    public float randomOffset = 0.25f;

    public float randomScale  = 0.5f;

    [Header("Sound Effect")]
    public AudioClip      addFoamSound;

    public AudioClip      removeFoamSound;
    public string         addFoamSoundPath;
    public string         removeFoamSoundPath;
    /// <summary>
    /// Points in foamAddContainer's local space where foam may appear. Start assigns the same list
    /// object as checkData.checkPoints.
    /// </summary>
    private List<Vector2> foamZonePoints;

    /// <summary>
    /// Maps a zone point's "x-y" string key to the foam spawned there. A present key means the
    /// point already has foam, which is how AddFoam skips it and RemoveFoam finds it.
    /// </summary>
    private Dictionary<string, Transform> foamsDictionary;


    /// <summary>
    /// Hand position captured in Start, so each activation puts the hand back there before fading
    /// it in.
    /// </summary>
    private Vector3 m_cacheHandPos;

    /// <summary>
    /// Set once the pointer has moved more than 10 pixels from m_mousePressPos while the button is
    /// held. Foam is only added, and the drag sound and end callback only run, after this is set.
    /// </summary>
    private bool    m_isMouseMoved;
    private Vector3 m_mousePressPos;



    protected override void Start()
    {
        base.Start();
        m_cacheHandPos   = hand.transform.localPosition;
        // Start must run before AddFoam or RemoveFoam, because both read foamZonePoints and
        // foamsDictionary.
        foamZonePoints   = checkData.checkPoints;
        foamsDictionary  = new Dictionary<string, Transform>();
    }

    protected override void OnClickTool()
    {
        base.OnClickTool();

        // Clicking an inactive foam tool first shuts down whichever foam tool is current, so only
        // one hand is visible. Clicking the active tool turns it off.
        if (this != currentTool)
        {
            DisableCurrentFoamTool();

            PlayRotateAnim();
            currentTool = this;

            hand.gameObject.SetActive(true);
            hand.transform.SetAsLastSibling();
            hand.DOKill();
            hand.transform.localPosition = m_cacheHandPos;
            // The hand starts fully transparent, so the 0.5 s fade always runs from 0 to 1, even
            // after DOKill interrupts a fade-out.
            hand.color                   = new Color(1, 1, 1, 0);
            hand.DOFade(1, 0.5f);

            if (tool_used_sprite != null)
            {
                tool_default_Image.sprite = tool_used_sprite;
            }
        }
        else
        {
            DisableCurrentFoamTool();
        }
    }

    /// <summary>
    /// Static because currentTool is shared across tools. A current tool that is not a FoamTool is
    /// left untouched.
    /// </summary>
    public static void DisableCurrentFoamTool()
    {
        if (currentTool != null && currentTool is FoamTool)
        {
            currentTool.ResetAnim();
            var currentFoamTool = currentTool as FoamTool;
            currentFoamTool.hand.DOKill();
            // The hand is deactivated only after its 0.5 s fade finishes. The lambda uses the
            // local variable because currentTool is cleared right after.
            currentFoamTool.hand.DOFade(0, 0.5f).OnComplete(() => { currentFoamTool.hand.gameObject.SetActive(false); });

            currentTool = null;
            if (currentFoamTool.tool_used_sprite != null)
            {
                currentFoamTool.tool_default_Image.sprite = currentFoamTool.m_tool_default_sprite;
            }
        }
    }


    public override void ResetStatus()
    {
        ResetAnim();

        // Stops the looping drag sound both by its path and by the id that Update stored when the
        // drag began.
        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
        }
        if (dragingToolSound && !string.IsNullOrEmpty(m_dragingToolSoundId))
        {
            AudioManager.Instance.StopMusicByGUID(m_dragingToolSoundId);
        }
        tool_default_Image.sprite = m_tool_default_sprite;

        // With keepStatus set, placed foam, the hand and currentTool are all kept.
        if (!keepStatus)
        {
            // Each child is only shrunk here and is destroyed when its 0.25 s tween completes.
            // That keeps childCount steady while the loop indexes children. Each removal also
            // plays the remove sound.
            for (int i = 0; i < foamAddContainer.childCount; i++)
            {
                RemoveFoarmAnim(foamAddContainer.GetChild(i));
            }
            hand.DOKill();
            hand.DOFade(0, 0.5f).OnComplete(()=>{
                hand.gameObject.SetActive(false);
            });
            if (currentTool != null && (currentTool is FoamTool))
            {
                currentTool = null;
            }
            // Clearing the keys lets AddFoam fill every zone point again.
            ClearFoamData();
        }
    }

    public override void InitStatus() { }

    /// <summary>
    /// Spawns foam on every free zone point closer than checkData.gridSize.x * 0.01 local units to
    /// worldPos. For example, gridSize.x = 50 gives a radius of 0.5, so one call can fill several
    /// neighbouring points.
    /// </summary>
    public void AddFoam(Vector3 worldPos)
    {
        Vector2 localPos = foamAddContainer.InverseTransformPoint(worldPos);
        for (int i = 0; i < foamZonePoints.Count; ++i)
        {
            var foamPos    = foamZonePoints[i];
            var foamPosStr = foamPos.x + "-" + foamPos.y;
            if (!foamsDictionary.ContainsKey(foamPosStr))
            {
                if (Vector2.Distance(localPos, foamPos) < checkData.gridSize.x * 0.01f)
                {
                    Transform foam = Instantiate(foamPrefab);
                    foam.parent        = foamAddContainer;
                    foam.localScale    = Vector3.zero;
                    foam.localPosition =
                        new Vector3(foamPos.x + Random.Range(-randomOffset, randomOffset), foamPos.y + Random.Range(-randomOffset, randomOffset), -foamAddContainer.childCount * 0.01f);
                    // Foam grows from zero to a random uniform scale in 0.3 s. With a prefab scale
                    // of 1 and randomScale of 0.5, the target lies between 0.5 and 1.5.
                    foam.DOScale(foamPrefab.localScale.x + Random.Range(-randomScale, randomScale), 0.3f);
                    foamsDictionary[foamPosStr] = foam;
                    // A clip asset takes precedence over the sound path, and each spawned foam
                    // plays it once.
                    if (addFoamSound)
                    {
                        AudioManager.Instance.PlaySoundEffect(addFoamSound);
                    }
                    else if (!string.IsNullOrEmpty(addFoamSoundPath))
                    {
                        AudioManager.Instance.PlaySoundEffect(addFoamSoundPath);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes the foam on every filled zone point within radius of worldPos. The radius is
    /// measured in foamAddContainer local units, like the zone points.
    /// </summary>
    public void RemoveFoam(Vector3 worldPos, float radius)
    {
        Vector2 localPos = foamAddContainer.InverseTransformPoint(worldPos);
        for (int i = 0; i < foamZonePoints.Count; ++i)
        {
            var foamPos    = foamZonePoints[i];
            var foamPosStr = foamPos.x + "-" + foamPos.y;
            if (foamsDictionary.ContainsKey(foamPosStr))
            {
                if (Vector2.Distance(localPos, foamPos) < radius)
                {
                    RemoveFoarmAnim(foamsDictionary[foamPosStr]);
                    // Dropping the key frees the point for AddFoam at once, while the foam object
                    // lives on until its shrink tween ends.
                    foamsDictionary.Remove(foamPosStr);
                }
            }
        }
    }

    /// <summary>
    /// Plays the remove sound, then shrinks the foam to zero over 0.25 s before destroying its
    /// GameObject.
    /// </summary>
    private void RemoveFoarmAnim(Transform foam)
    {
        if (removeFoamSound)
        {
            AudioManager.Instance.PlaySoundEffect(removeFoamSound);
        }
        else if (!string.IsNullOrEmpty(removeFoamSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(removeFoamSoundPath);
        }
        foam.DOScale(0, 0.25f)
            .OnComplete(()=>{
                Destroy(foam.gameObject);
            });
    }

    public void ClearFoamData()
    {
        foamsDictionary.Clear();
    }

    private void Update()
    {
        if (currentTool == this)
        {
            // A press records its screen position only when no drag is in progress. m_OnToolStart
            // fires on every press, but m_OnToolEnd fires only on a release that followed a drag.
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
                // 10 pixels of pointer travel separate a tap from a drag. The looping drag sound's
                // id is kept so the release branch and ResetStatus can stop it.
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
                    // The hand follows the pointer in its parent's rect space, and foam is placed
                    // at the hand's world position.
                    if (hand && RectTransformUtility.ScreenPointToLocalPointInRectangle(hand.transform.parent as RectTransform, Input.mousePosition, Camera.main, out localPositon))
                    {
                        // The hand moves and foam is added only while the hand is the last
                        // sibling, which OnClickTool arranged. If another element has been moved
                        // above it, the drag adds nothing.
                        if (hand.transform.GetSiblingIndex() == hand.transform.parent.childCount - 1)
                        {
                            hand.rectTransform.anchoredPosition = (localPositon);
                            AddFoam(hand.transform.position);
                        }
                    }
                    else
                    {
                        // Without a hand, or when the point can't be mapped into the parent rect,
                        // foam goes at the pointer position converted straight to world space.
                        AddFoam(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                    }
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                // A release that did not follow a drag ends nothing.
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
                    m_OnToolEnd.Invoke();
                }
            }
        }
    }
}
