/*
 * Runs the juicer mini-game as a pop-up that goes step by step: fruit dropped in turns into
 * pieces, then come the lid, the start button, the shaking run, dragging the bowl, pouring and
 * closing. Its public handlers are entry points called from elsewhere, and each one readies the
 * next step by enabling that step's collider or tip. Both fill levels are driven by the fourth
 * component of the shared materials' _ClipRect, which is raised frame by frame and set back to 0
 * in Start and OnDestroy. OnComplete reports true after a finished pour and false when the close
 * button is used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using DG.Tweening;

public class JuiceMiniGameController : MonoBehaviour
{
    public Collider2D[] juices;
    public Transform juicerTop;
    public Transform juicerBowl;
    public Collider2D juicerLid;
    public Material juiceRectMat, juice1RectMat;
    public SpriteRenderer juice;
    public Sprite juiceDao;
    public Transform juicerBtn;
    public ParticleSystem completeParticle;
    public ParticleSystem juiceParticle;
    public Transform dragJuicerToBowlTip;
    public Transform juicerTriggerTip;
    public Collider2D closeBtn;
    /// <summary>
    /// Holds every spawned fruit piece, so all of them can be destroyed after juicing.
    /// </summary>
    private List<Transform> m_juicePieces;
    private Sprite m_juiceDefault;
    /// <summary>
    /// Counts landed pieces. Each fruit adds two, so the lid wakes at exactly 2 after the first
    /// fruit, and later fruits don't fire it again.
    /// </summary>
    private int m_addPieceCount = 0;

    public Action<bool> OnComplete;

    void Start()
    {
        m_juicePieces = new List<Transform>();
        juicerLid.enabled = false;
        // JuicerStartRun raises the fourth component from 0 toward 229 * 0.013 ≈ 2.98.
        juiceRectMat.SetVector("_ClipRect", new Vector4(-2, 0, 2, 0));
        juice1RectMat.SetVector("_ClipRect", new Vector4(-2, 0, 2, 0));
        m_juiceDefault = juice.sprite;
        closeBtn.transform.localScale = Vector3.zero;
        transform.localScale = Vector3.zero;

        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1, 0.5f);
        // The pop-up grows to 0.75 after a 0.5 s delay. Only then do the fruit colliders switch on
        // and pulse and the close button pop in, so nothing can be dragged during the entrance.
        transform.DOScale(Vector3.one * 0.75f, 0.5f).SetDelay(0.5f).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            foreach (var collider2D in juices)
            {
                collider2D.enabled = true;
                collider2D.transform.DOScale(1.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
                closeBtn.transform.DOScale(Vector3.one * 0.4f, 0.5f).SetEase(Ease.OutBack);
            }
        });
    }

    public void OnAddJuiceToJuicer(Transform fruit)
    {
        var piecePath = string.Empty;
        // The fruit's name has to match one of these exactly. Any other name leaves piecePath
        // empty and the fruit is ignored.
        switch (fruit.name)
        {
            case "Kiwi":
                piecePath = "juice/kiwi_piece";
                break;
            case "Mango":
                piecePath = "juice/mango_piece";
                break;
            case "Tomato":
                piecePath = "juice/tomato_piece";
                break;
            case "Orange":
                piecePath = "juice/orange_piece";
                break;
            case "Strawberry":
                piecePath = "juice/strawberry_piece";
                break;
            case "Lemon":
                piecePath = "juice/lemon_piece";
                break;
        }

        if (!string.IsNullOrEmpty(piecePath))
        {
            AudioManager.Instance.PlaySoundEffect("Tools/comm_place");
            // The collider, drag and trigger tool are removed so the fruit can't be dragged or
            // trigger again while it animates away.
            Destroy(fruit.GetComponent<Collider2D>());
            Destroy(fruit.GetComponent<SpriteDrag>());
            var col = fruit.GetComponent<SpriteCollisionTriggerTool>();
            if (col.draggingTips)
            {
                col.draggingTips.gameObject.SetActive(false);
            }

            Destroy(col);
            // The fruit moves to 0.5 above juicerTop at z = 0. It then fades and is destroyed, and
            // two pieces are spawned 0.2 s apart.
            fruit.DOMove(new Vector3(juicerTop.transform.position.x, juicerTop.transform.position.y + 0.5f, 0), 0.2f)
                .OnComplete(() =>
                {
                    fruit.GetComponent<SpriteRenderer>().DOFade(0, 0.2f).OnComplete(() =>
                    {
                        Destroy(fruit.gameObject);
                    });
                    StartCoroutine(AddPiece(piecePath, 0));
                    StartCoroutine(AddPiece(piecePath, 0.2f));
                });
        }
    }

    IEnumerator AddPiece(string piecePath, float delay)
    {
        yield return new WaitForSeconds(delay);

        var piece = Instantiate(Resources.Load<Transform>(piecePath));
        piece.transform.parent = transform;
        piece.localScale = Vector3.one;
        // The prefab's own z is kept, so the pieces stay in their authored depth order.
        piece.position =
            new Vector3(juicerTop.position.x, juicerTop.position.y, piece.position.z);
        m_juicePieces.Add(piece);
        // The 0.4 s wait means the lid wakes up only after the second piece has landed: 0.2 + 0.4
        // = 0.6 s after the fruit arrives.
        yield return new WaitForSeconds(0.4f);
        m_addPieceCount += 1;

        if (m_addPieceCount == 2)
        {
            juicerLid.enabled = true;
            juicerLid.transform.DOScale(1.1f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        }
    }

    public void OnAddJuicerLid()
    {
        AudioManager.Instance.PlaySoundEffect("Tools/comm_place");
        foreach (var collider2D in juices)
        {
            if (collider2D)
                Destroy(collider2D);
        }

        foreach (var collider2D in juices)
        {
            if (collider2D)
            {
                collider2D.enabled = true;
                collider2D.transform.DOKill();
            }
        }

        juicerLid.enabled = false;
        var col = juicerLid.GetComponent<SpriteCollisionTriggerTool>();
        if (col.draggingTips)
        {
            col.draggingTips.gameObject.SetActive(false);
        }

        Destroy(col);
        Destroy(juicerLid.gameObject.GetComponent<SpriteDrag>());

        juicerLid.transform.DOScale(Vector3.one, 0.2f);
        // The lid snaps onto juicerTop at z = -5.1. Only when it arrives do the start button's
        // collider and its tip appear.
        juicerLid.transform.DOMove(
            new Vector3(juicerTop.position.x, juicerTop.position.y, -5.1f),
            0.25f).OnComplete(() =>
        {
            juicerBtn.GetComponent<Collider2D>().enabled = true;
            juicerTriggerTip.gameObject.SetActive(true);
        });
    }

    public void OnClickStartButton()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        // Destroying the button collider means the run can be started only once.
        Destroy(juicerBtn.GetComponent<Collider2D>());
        Destroy(juicerTriggerTip.gameObject);
        juicerBtn.Find("Light_on").gameObject.SetActive(true);
        juicerBtn.GetComponent<SpriteRenderer>().color = Color.white;

        StartCoroutine(JuicerStartRun());
    }

    IEnumerator JuicerStartRun()
    {
        AudioManager.Instance.PlaySoundEffect("Tools/zhazhiji");
        var localPos = juicerBowl.localPosition;
        // There are 230 steps of two frames each, about 460 frames or roughly 7.7 s at 60 fps.
        // Each step jitters the bowl by up to ±0.05 in x and 0 to 0.025 in y around its saved spot
        // and raises the fill by 0.013.
        for (int i = 0; i < 230; i++)
        {
            juicerBowl.localPosition = localPos + new Vector3(UnityEngine.Random.Range(-0.05f, 0.05f), UnityEngine.Random.Range(0f, 0.025f), 0);
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            juiceRectMat.SetVector("_ClipRect", new Vector4(-2, 0, 2, i * 0.013f));
        }

        // The bowl goes back to its exact starting spot, because the jitter was always applied
        // around the saved position and not added up.
        juicerBowl.localPosition = localPos;

        for (int i = 0; i < m_juicePieces.Count; i++)
        {
            Destroy(m_juicePieces[i].gameObject);
        }

        Destroy(juicerBowl.GetComponent<EdgeCollider2D>());
        juicerBtn.Find("Light_on").gameObject.SetActive(false);
        juicerBtn.GetComponent<SpriteRenderer>().color = new Color(0.6f, 0.6f, 0.6f, 1);

        yield return new WaitForSeconds(0.5f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close");
        juicerLid.transform.DOLocalRotate(new Vector3(0, 0, 27), 0.5f, RotateMode.Fast);
        // The lid swings off to (-2.22, -2.07) while it turns 27°. After that it is reparented to
        // the pop-up, and the bowl becomes draggable.
        juicerLid.transform.DOLocalMove(new Vector3(-2.22f, -2.07f, juicerLid.transform.localPosition.z),
            0.75f).OnComplete(() =>
        {
            juicerLid.transform.parent = transform;

            dragJuicerToBowlTip.gameObject.SetActive(true);
            juicerBowl.GetComponent<SpriteDrag>().enabled = true;
            juicerBowl.GetComponent<BoxCollider2D>().enabled = true;
        });
    }


    /// <summary>
    /// Strips the bowl's drag parts so it is handled once. The bowl then moves to (-0.6, 1), tilts
    /// 60°, swaps to the pouring sprite and starts the particle and a looping pour sound.
    /// </summary>
    public void OnJuicerHoverBowl()
    {
        AudioManager.Instance.PlaySoundEffect("Tools/comm_place");
        Destroy(juicerBowl.GetComponent<Collider2D>());
        Destroy(juicerBowl.GetComponent<SpriteDrag>());
        var col = juicerBowl.GetComponent<SpriteCollisionTriggerTool>();
        if (col.draggingTips)
        {
            col.draggingTips.gameObject.SetActive(false);
        }

        Destroy(col);

        juicerBowl.DOLocalMove(new Vector3(-0.6f, 1f), 0.4f).OnComplete(() =>
        {
            juicerBowl.DOLocalRotate(new Vector3(0, 0, 60), 0.3f).OnComplete(() =>
            {
                juice.sprite = juiceDao;
                juiceParticle.Play();
                AudioManager.Instance.PlayMusic("Tools/pourwater", 1f, true);
                StartCoroutine(JuiceDaoComplete());
            });
        });
    }

    IEnumerator JuiceDaoComplete()
    {
        // Over 100 frames the second fill rises by 0.025 per frame, ending at 2.475.
        for (int i = 0; i < 100; i++)
        {
            yield return new WaitForEndOfFrame();
            juice1RectMat.SetVector("_ClipRect", new Vector4(-2, 0, 2, i * 0.025f));
        }

        juiceParticle.Stop();
        // The pour sound loops, so it has to be stopped by path here.
        AudioManager.Instance.StopMusicByPath("Tools/pourwater");
        yield return new WaitForSeconds(1f);

        // The bowl is rotated back before its sprite is restored and it returns to (-0.03, -0.09).
        // Then the pop-up closes as complete.
        juicerBowl.DOLocalRotate(Vector3.zero, 0.3f).OnComplete(() =>
        {
            juice.sprite = m_juiceDefault;
            juicerBowl.DOLocalMove(new Vector3(-0.03f, -0.09f), 0.5f).OnComplete(() =>
            {
                StartCoroutine(RemovePopUp(true));
            });
        });
    }

    /// <summary>
    /// Every child collider is switched off first, so nothing can start another step during the
    /// exit. A completed pour adds cheers, the particle and a 2 s pause before the 0.75 s shrink.
    /// The callback is invoked before the object is destroyed.
    /// </summary>
    IEnumerator RemovePopUp(bool isComplete)
    {
        closeBtn.enabled = false;
        var colliders = GetComponentsInChildren<Collider2D>();
        foreach (var col in colliders)
        {
            col.enabled = false;
        }

        if (isComplete)
        {
            AudioManager.Instance.PlaySoundEffect("InGame/Goodjob");
            AudioManager.Instance.PlaySoundEffect("UI/congratulations");
            completeParticle.Play();
            yield return new WaitForSeconds(2);
        }

        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close");
        yield return transform.DOScale(0, 0.75f).WaitForCompletion();
        OnComplete?.Invoke(isComplete);
        Destroy(this.gameObject);
    }

    private bool m_closeBtnIsDown = false;

    /// <summary>
    /// The close button is checked by hand each frame: a press on it scales it to 0.5, and the
    /// release sets it back to 0.4. The pop-up closes only if the release is still over the button.
    /// DOKill stops the previous scale tween, so tweens don't pile up.
    /// </summary>
    void Update()
    {
        if (closeBtn)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (closeBtn.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition)))
                {
                    m_closeBtnIsDown = true;
                    closeBtn.transform.DOKill();
                    closeBtn.transform.DOScale(0.5f, 0.15f);
                }
            }
            else if (m_closeBtnIsDown && Input.GetMouseButtonUp(0))
            {
                closeBtn.transform.DOKill();
                closeBtn.transform.DOScale(0.4f, 0.15f);
                m_closeBtnIsDown = false;
                if (closeBtn.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition)))
                {
                    AudioManager.Instance.PlaySoundEffect("UI/button_common");
                    StartCoroutine(RemovePopUp(false));
                }
            }
        }
    }

    /// <summary>
    /// Both materials are reset, so the next pop-up starts with empty fills.
    /// </summary>
    private void OnDestroy()
    {
        juiceRectMat.SetVector("_ClipRect", new Vector4(-2, 0, 2, 0));
        juice1RectMat.SetVector("_ClipRect", new Vector4(-2, 0, 2, 0));
    }
}
