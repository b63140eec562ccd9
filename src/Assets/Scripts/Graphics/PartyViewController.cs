/*
 * Builds and runs the party scene: it dresses the set from choices held on GameManager, walks
 * Kylie between zones 0 to 3 and steps through each zone's character dialog. Init looks up sprites
 * and a decoration texture in BasePageManager's caches by paths built from those choice indices,
 * and it swaps Kylie's body for the made-up copy when one exists. MoveToNextZone and
 * MoveToPrevZone tween the map and Kylie to a waypoint. On arrival the zone's dialog starts, or,
 * once m_isOver is set, a tap tip and one character's collider appear instead.
 * OnAnimationOverCallBack advances m_AnimIndex through a per-zone script, and
 * OnAnimationParamCallBack turns a "photo" event into the photo popup and the buttons of
 * PartyUIController, reached through PartyManager.
 */
using UnityEngine;
using System.Collections;
using DragonBone;
using DG.Tweening;

public class PartyViewController : MonoBehaviour {

    public Transform map;

    public Transform kylie;
    public Transform nicki;
    public Transform janny;
    public Transform harry;

    private Animator m_kylieAnimator;
    private Animator m_nickiAnimator;
    private Animator m_jannyAnimator;
    private Animator m_harryAnimator;

    public Transform[] wayPoints;

    /// <summary>
    /// Zone index into wayPoints. Starting at -1 makes the first MoveToNextZone walk to
    /// wayPoints[0]. It must stay within the length of wayPoints, and the dialog, map and photo
    /// logic only handle zones 0 to 3.
    /// </summary>
    private int m_currentZone = -1;

    public SpriteRenderer stage;
    public SpriteRenderer balloon1;
    public SpriteRenderer balloon2;
    public SpriteRenderer balloon3;
    public SpriteRenderer balloon4;
    public SpriteRenderer line;
    public SpriteRenderer partyTitle;
    public SpriteRenderer soundsTopL;
    public SpriteRenderer soundsTopR;
    public SpriteRenderer soundsBottomL;
    public SpriteRenderer soundsBottomR;
    public SpriteRenderer lighting;
    public SpriteMesh decoration;

    /// <summary>
    /// ShowLine picks one of these by line index; the suffix of each sprite names the two indices
    /// that share it.
    /// </summary>
    public SpriteRenderer lineShadow;
    public Sprite lineShadow1_9;
    public Sprite lineShadow2_11;
    public Sprite lineShadow3_10;
    public Sprite lineShadow4_12;
    public Sprite lineShadow5_7;
    public Sprite lineShadow6_8;

    /// <summary>
    /// Set by the first photo in zone 3. After that, arriving in a zone shows a tap tip instead of
    /// playing the dialog, and later zone-3 photos show only the previous button.
    /// </summary>
    private bool m_isOver = false;

    public bool isOver { get { return m_isOver; } }

    public Transform clickTipPrefab;
    /// <summary>
    /// The current tap hint, which also destroys itself after 3 seconds. Unity's overloaded bool
    /// test returns false once it is destroyed, and the guards before Destroy rely on this.
    /// </summary>
    private Transform m_clipTip;

    /// <summary>
    /// ScaleBigPeople multiplies by photoScale and adds photoOffset, and ScaleSmallPeople undoes
    /// both, so changing these between the two calls leaves the characters at the wrong size.
    /// </summary>
    public float photoScale = 1.5f;
    public Vector2 photoOffset = new Vector2(1f,-1f);

    /// <summary>
    /// Counts finished animations in the current zone and is reset to 0 on each arrival.
    /// OnAnimationOverCallBack increments it before branching, so the first finished animation is
    /// step 1.
    /// </summary>
    private int m_AnimIndex = 0;

    private void Start()
    {
        m_kylieAnimator = kylie.GetComponentInChildren<Animator>();
        m_nickiAnimator = nicki.GetComponentInChildren<Animator>();
        m_jannyAnimator = janny.GetComponentInChildren<Animator>();
        m_harryAnimator = harry.GetComponentInChildren<Animator>();
        // Only Nicki gets an idle clip here. When there is no made-up Kylie, ShowKylie in Init
        // plays on the m_kylieAnimator set above, so Init must run after Start.
        m_nickiAnimator.Play("nicki_0.party standby");
        // The map starts at x 5.8. MoveKylieToPoints scrolls it to 5, 0 and -8.5 for zones 1 to 3,
        // and zone 0 leaves it here.
        map.localPosition = new Vector3(5.8f, 0f, 0f);
    }

    public void Init()
    {

        // Unlike the lookups below, this key is read without ContainsKey, so it must already be
        // cached.
        stage.sprite = BasePageManager.cacheSprite["Party/stage_n.png"];
        ShowSounds();
        ShowBalloon1();
        ShowBalloon2();
        ShowBalloon3();
        ShowColorLight();
        ShowPartyTitle();
        ShowDecoration();
        ShowLine();
        ShowKylie();
    }

    public void ShowKylie()
    {
        if (GameManager.Instance.makeupKylie != null)
        {
            // The original child is found by name, and the copy takes that name and a zero local
            // transform under kylie.
            GameObject kylieOriginal = kylie.Find("kylie0021").gameObject;
            GameObject makeupKylie = Instantiate(GameManager.Instance.makeupKylie);
            makeupKylie.transform.parent = kylie;
            makeupKylie.name = "kylie0021";
            makeupKylie.SetActive(true);
            makeupKylie.transform.localScale = Vector3.one;
            makeupKylie.transform.localRotation = Quaternion.identity;
            makeupKylie.transform.localPosition = Vector3.zero;
            // The copy gets new audio and dialog components, and their clip list, text and word
            // data are copied from the original before it is destroyed. The original's animator
            // controller is reused, so the same state names play.
            makeupKylie.AddComponent<AudioSource>();
            makeupKylie.AddComponent<DialogAnimController>();
            AnimationAudios animationAudios = makeupKylie.AddComponent<AnimationAudios>();
            animationAudios.clips = kylieOriginal.GetComponent<AnimationAudios>().clips;
            UGUIDialogText dialogText = makeupKylie.AddComponent<UGUIDialogText>();
            UGUIDialogText originalDialogText = kylieOriginal.GetComponent<UGUIDialogText>();
            dialogText.textDialog = originalDialogText.textDialog;
            dialogText.words = originalDialogText.words;
            Animator animator = makeupKylie.GetComponent<Animator>();
            animator.runtimeAnimatorController = kylieOriginal.GetComponent<Animator>().runtimeAnimatorController;
            animator.enabled = true;

            Destroy(kylieOriginal);

            // From here on, every Play and SetTrigger on Kylie targets the copy's animator.
            m_kylieAnimator = animator;
            StartCoroutine(PlayAnim());
        }
        else
        {
            m_kylieAnimator.Play("kylie_breath");
        }
    }

    IEnumerator PlayAnim()
    {
        // By the end of the frame, the Destroy of the original has taken effect, so its renderers
        // are no longer among kylie's children for the search below.
        yield return new WaitForEndOfFrame();
        m_kylieAnimator.Play("kylie0021_kylie_breath");

        // Inactive children are included. Each renderer, and any SpriteFrame or SpriteMesh on it,
        // gets sorting layer "UI" at order -2 through its own fields.
        Renderer[] renderers = kylie.GetComponentsInChildren<Renderer>(true);
        foreach (Renderer r in renderers)
        {
            r.sortingLayerName = "UI";
            r.sortingOrder = -2;
            SpriteFrame spriteFrame = r.GetComponent<SpriteFrame>();
            if (spriteFrame != null)
            {
                spriteFrame.sortingLayerName = "UI";
                spriteFrame.soringOrder = -2;
            }
            else
            {
                SpriteMesh spriteMesh = r.GetComponent<SpriteMesh>();
                if (spriteMesh != null)
                {
                    spriteMesh.sortingLayerName = "UI";
                    spriteMesh.soringOrder = -2;
                }
            }
        }
    }

    void ShowSounds()
    {
        int index = GameManager.Instance.soundIndex;
        // Example: soundIndex 3 reads "Party/sounds/s_top_3.png" for both top speakers. A missing
        // key leaves the current sprite untouched.
        string path = "Party/sounds/s_top_" + index + ".png";
        if (BasePageManager.cacheSprite.ContainsKey(path))
        {
            soundsTopL.sprite = BasePageManager.cacheSprite[path];
            soundsTopR.sprite = BasePageManager.cacheSprite[path];
        }
        path = "Party/sounds/s_bottom_" + index + ".png";
        if (BasePageManager.cacheSprite.ContainsKey(path))
        {
            soundsBottomL.sprite = BasePageManager.cacheSprite[path];
            soundsBottomR.sprite = BasePageManager.cacheSprite[path];
        }
    }

    void ShowBalloon1()
    {
        // balloon1Index drives two renderers: its "_a" sprite goes to balloon1 and its "_b" sprite
        // to balloon2. balloon2Index and balloon3Index then feed balloon3 and balloon4.
        int index = GameManager.Instance.balloon1Index;
        string path = "Party/balloon/b_" + index + "_a.png";
        if (BasePageManager.cacheSprite.ContainsKey(path))
        {
            balloon1.sprite = BasePageManager.cacheSprite[path];
        }
        path = "Party/balloon/b_" + index + "_b.png";
        if (BasePageManager.cacheSprite.ContainsKey(path))
        {
            balloon2.sprite = BasePageManager.cacheSprite[path];
        }
    }

    void ShowBalloon2()
    {
        int index = GameManager.Instance.balloon2Index;
        string path = "Party/balloon/b_" + index + "_a.png";
        if (BasePageManager.cacheSprite.ContainsKey(path))
        {
            balloon3.sprite = BasePageManager.cacheSprite[path];
        }
    }
    void ShowBalloon3()
    {
        int index = GameManager.Instance.balloon3Index;
        string path = "Party/balloon/b_" + index + "_a.png";
        if (BasePageManager.cacheSprite.ContainsKey(path))
        {
            balloon4.sprite = BasePageManager.cacheSprite[path];
        }
    }

    void ShowColorLight()
    {
        int index = GameManager.Instance.lightingIndex;
        string path = "Party/light/lt_" + index + "_2.png";
        if (BasePageManager.cacheSprite.ContainsKey(path))
        {
            lighting.sprite = BasePageManager.cacheSprite[path];
        }
    }

    void ShowPartyTitle()
    {
        int index = GameManager.Instance.partyTitleIndex;
        string path = "Party/foodbroad/p_" + index + "_d.png";
        if (BasePageManager.cacheSprite.ContainsKey(path))
        {
            partyTitle.sprite = BasePageManager.cacheSprite[path];
        }
    }

    void ShowDecoration()
    {
        int index = GameManager.Instance.decoraIndex;
        string path = "Party/decoration/dc_" + index + "_1.png";
        // The decoration reads the Texture2D cache, not the sprite cache, and the renderer is only
        // enabled when the texture is found.
        if (BasePageManager.cacheTexture2D.ContainsKey(path))
        {
            MeshRenderer renderer = decoration.GetComponent<MeshRenderer>();
            // Assigning through sharedMaterial changes the material for every renderer that shares
            // it.
            renderer.sharedMaterial.mainTexture = BasePageManager.cacheTexture2D[path];
            renderer.enabled = true;
        }
    }

    void ShowLine()
    {
        int index = GameManager.Instance.lineIndex;
        string path = "Party/lines/ln_" + index + ".png";
        if (BasePageManager.cacheSprite.ContainsKey(path))
        {
            line.sprite = BasePageManager.cacheSprite[path];
        }

        // Example: lineIndex 11 loads "ln_11.png" and lineShadow2_11. Indices outside 1 to 12 keep
        // the current shadow sprite.
        if (index == 1 || index == 9)
        {
            lineShadow.sprite = lineShadow1_9;            
        }
        else if (index == 2 || index == 11)
        {
            lineShadow.sprite = lineShadow2_11;
        }
        else if (index == 3 || index == 10)
        {
            lineShadow.sprite = lineShadow3_10;
        }
        else if (index == 4 || index == 12)
        {
            lineShadow.sprite = lineShadow4_12;
        }
        else if (index == 5 || index == 7)
        {
            lineShadow.sprite = lineShadow5_7;
        }
        else if (index == 6 || index == 8)
        {
            lineShadow.sprite = lineShadow6_8;
        }
    }

    private void OnAnimationOverCallBack()
    {
        m_AnimIndex++;

        // Zone 0 has a single step. When it ends, Kylie walks on to zone 1 after 0.2 seconds,
        // called by name through Invoke.
        if (m_currentZone == 0)
        {
            if (m_AnimIndex == 1)
            {
                Invoke("MoveToNextZone", 0.2f);
            }
        }
        else if (m_currentZone == 1)
        {
            if (m_AnimIndex == 1)
            {
                m_nickiAnimator.Play("nicki_14.You too");                
            }
            else if (m_AnimIndex == 2)
            {
                m_nickiAnimator.Play("nicki_15.Hey,make");           
            }
            else if (m_AnimIndex == 3)
            {
                m_kylieAnimator.Play("kylie0021_kylie_party_c1_ohyes");
            }
            else
            {
                m_kylieAnimator.Play("kylie0021_kylie_takeaselfie");
            }
        }
        else if (m_currentZone == 2)
        {
            if (m_AnimIndex == 1)
            {
                m_jannyAnimator.Play("janne_haha");
            }
            else if(m_AnimIndex == 2)
            {
                m_kylieAnimator.Play("kylie0021_kylie_party_c2_wowbigtry");
            }
        }
        else if (m_currentZone == 3)
        {
            // The steps alternate Kylie, Harry, Kylie, Harry, Kylie.
            if (m_AnimIndex == 1)
            {
                m_kylieAnimator.Play("kylie0021_kylie_party_c3_ohhi");
            }
            else if (m_AnimIndex == 2)
            {
                m_harryAnimator.Play("harry_youlook");
            }
            else if (m_AnimIndex == 3)
            {
                m_kylieAnimator.Play("kylie0021_kylie_party_c3_hummwhat");
            }
            else if (m_AnimIndex == 4)
            {
                m_harryAnimator.Play("harry_dirrerentbutcute");
            }
            else if (m_AnimIndex == 5)
            {
                m_kylieAnimator.Play("kylie0021_kylie_party_c3_nopecheese");

            }
        }
    }

    public void OnAnimationParamCallBack(string value)
    {
        // Only the "photo" value is handled. In zone 0 it still shows the popup but no buttons.
        if (value.Equals("photo"))
        {
            StartCoroutine(ShowPhoto());
            // Zone 1 offers only next. Zone 2 adds previous once m_isOver is set. The first zone-3
            // photo shows finish and previous and sets m_isOver, and later ones show only
            // previous.
            if (m_currentZone == 1)
            {                
                PartyManager.Instance.uiController.ShowNextBtn();
                m_nickiAnimator.Play("nicki_0.party photo standby");
            }
            else if (m_currentZone == 2)
            {
                if (m_isOver)
                {
                    PartyManager.Instance.uiController.ShowPrevBtn();
                }
                PartyManager.Instance.uiController.ShowNextBtn();
            }
            else if (m_currentZone == 3)
            {
                if (m_isOver)
                {
                    PartyManager.Instance.uiController.ShowPrevBtn();
                }
                else
                {
                    PartyManager.Instance.uiController.ShowFinishBtn();
                    PartyManager.Instance.uiController.ShowPrevBtn();
                    m_isOver = true;
                }
            }
        }
    }

    IEnumerator ShowPhoto()
    {
        yield return new WaitForEndOfFrame();

        AudioManager.Instance.PlaySoundEffect("UI/button_camera");
        Transform pop = Instantiate(Resources.Load<Transform>("PhotoPopUp"));
        // SetParent keeps the world position by default, so local position and scale are reset to
        // centre the popup at unit size on the object tagged Canvas.
        pop.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        pop.transform.localPosition = Vector3.zero;
        pop.transform.localScale = Vector3.one;
    }

    IEnumerator DelayAnim(Animator animator, string animName, float delay)
    {
        yield return delay;
        animator.GetComponentInChildren<Animator>().Play(animName);
    }

    public void MoveToNextZone()
    {
        if (m_clipTip)
        {
            Destroy(m_clipTip.gameObject);
        }

        // Example: from zone 1 this walks to wayPoints[2]. The index is not clamped here, so
        // callers must not step past either end.
        m_currentZone++;
        m_kylieAnimator.SetTrigger("WalkTrigger");
        StartCoroutine(MoveKylieToPoints(new Vector3[] { wayPoints[m_currentZone].localPosition }));
    }

    public void MoveToPrevZone()
    {
        if (m_clipTip)
        {
            Destroy(m_clipTip.gameObject);
        }

        m_currentZone--;
        m_kylieAnimator.SetTrigger("WalkTrigger");
        StartCoroutine(MoveKylieToPoints(new Vector3[] { wayPoints[m_currentZone].localPosition }));
    }

    IEnumerator MoveKylieToPoints(Vector3[] points)
    {
        float speed = 1.5f;

        // SetSpeedBased makes 1.5 a speed in units per second, not a duration. The map tween is
        // not awaited and scrolls while Kylie walks.
        if (m_currentZone == 1)
        {
            map.DOLocalMoveX(5, speed).SetEase(Ease.Linear).SetSpeedBased();
        }
        else if (m_currentZone == 2)
        {
            map.DOLocalMoveX(0, speed).SetEase(Ease.Linear).SetSpeedBased();
        }
        else if (m_currentZone == 3)
        {
            map.DOLocalMoveX(-8.5f, speed).SetEase(Ease.Linear).SetSpeedBased();
        }
        Vector3 scale = kylie.localScale;
        // Face the direction of the walk: positive x scale when the target is at a smaller x,
        // negative otherwise.
        if (kylie.localPosition.x > points[0].x)
        {
            scale.x = Mathf.Abs(scale.x);
        }
        else
        {
            scale.x = -Mathf.Abs(scale.x);
        }
        kylie.localScale = scale;
        // Waits for the path to finish; its OnComplete returns Kylie to the breath clip.
        yield return kylie.DOLocalPath(points, speed).SetEase(Ease.Linear).SetSpeedBased().OnComplete(()=> { m_kylieAnimator.Play("kylie_breath"); }).WaitForCompletion();

        yield return new WaitForSeconds(0.2f);
        // Reset the dialog step and turn Kylie to the negative-x facing for the scene that
        // follows.
        m_AnimIndex = 0;
        scale.x = -Mathf.Abs(scale.x);
        kylie.localScale = scale;
        if (m_isOver)
        {
            // The hint is parented to the map so it scrolls with it. It is placed above the
            // character in world space and removed after 3 seconds, unless a click or a zone
            // change destroys it sooner.
            Transform tip = Instantiate(clickTipPrefab);
            tip.parent = map;
            tip.localScale = Vector3.one * 0.5f;
            Destroy(tip.gameObject, 3);
            m_clipTip = tip;
            // Zone 1 gets only next and Nicki's collider, and zone 3 gets only previous and
            // Harry's collider. Any other zone gets both buttons and Janny's collider.
            if (m_currentZone == 1)
            {
                PartyManager.Instance.uiController.ShowNextBtn();
                nicki.GetComponent<Collider2D>().enabled = true;
                tip.position = nicki.position + new Vector3(-0.35f, 4f, 0);
            }
            else if (m_currentZone == 3)
            {
                PartyManager.Instance.uiController.ShowPrevBtn();
                harry.GetComponent<Collider2D>().enabled = true;
                tip.position = harry.position + Vector3.up * 4;
            }
            else
            {
                PartyManager.Instance.uiController.ShowNextBtn();
                PartyManager.Instance.uiController.ShowPrevBtn();
                janny.GetComponent<Collider2D>().enabled = true;
                tip.position = janny.position + Vector3.up * 4.2f;
            }
        }
        else
        {
            PlayDialog(speed);
        }
    }

    void PlayDialog(float speed)
    {
        if (m_currentZone == 0)
        {
            m_kylieAnimator.Play("kylie0021_kylie_party_wow");
        }
        else if (m_currentZone == 1)
        {
            m_kylieAnimator.Play("kylie0021_kylie_party_c1_wownicki");
        }
        else if (m_currentZone == 2)
        {
            m_kylieAnimator.Play("kylie0021_kylie_party_c2_hijanny");
        }
        else if (m_currentZone == 3)
        {
            m_harryAnimator.Play("harry_walk");
            if (m_isOver)
            {
                m_harryAnimator.Play("harry_hikylie");
            }
            else
            {
                // On this path Harry walks to local x 14 at the same speed and plays his greeting
                // on arrival.
                harry.DOLocalMoveX(14, speed).SetSpeedBased().OnComplete(() => { m_harryAnimator.Play("harry_hikylie"); });
            }
        }
    }

    public void ScaleBigPeople()
    {
        // Kylie shifts by (-photoOffset.x, photoOffset.y) and the zone's partner by
        // (photoOffset.x, photoOffset.y). With the defaults 1.5 and (1, -1), Kylie moves by (-1,
        // -1), the partner moves by (1, -1), and both grow 1.5 times.
        kylie.localScale *= photoScale;
        kylie.localPosition += new Vector3(-photoOffset.x, photoOffset.y, 0);
        if (m_currentZone == 1)
        {
            nicki.localScale *= photoScale;
            nicki.localPosition += new Vector3(photoOffset.x, photoOffset.y, 0);
        }
        else if (m_currentZone == 2)
        {
            janny.localScale *= photoScale;
            janny.localPosition += new Vector3(photoOffset.x, photoOffset.y, 0);
        }
        else if (m_currentZone == 3)
        {
            harry.localScale *= photoScale;
            harry.localPosition += new Vector3(photoOffset.x, photoOffset.y, 0);
        }
    }

    public void ScaleSmallPeople()
    {
        // Exact inverse of ScaleBigPeople, so it restores the partner only if m_currentZone has
        // not changed in between.
        kylie.localScale /= photoScale;
        kylie.localPosition -= new Vector3(-photoOffset.x, photoOffset.y, 0);
        if (m_currentZone == 1)
        {
            nicki.localScale /= photoScale;
            nicki.localPosition -= new Vector3(photoOffset.x, photoOffset.y, 0);
        }
        else if (m_currentZone == 2)
        {
            janny.localScale /= photoScale;
            janny.localPosition -= new Vector3(photoOffset.x, photoOffset.y, 0);
        }
        else if (m_currentZone == 3)
        {
            harry.localScale /= photoScale;
            harry.localPosition -= new Vector3(photoOffset.x, photoOffset.y, 0);
        }
    }

    public void DisablePeopleColliders()
    {
        // Colliders are turned back on only in MoveKylieToPoints once m_isOver is set, one
        // character per zone.
        nicki.GetComponent<Collider2D>().enabled = false;
        harry.GetComponent<Collider2D>().enabled = false;
        janny.GetComponent<Collider2D>().enabled = false;
    }

    void OnClick(SpriteLayerInputManager.TouchEvent evt)
    {
        // Matching uses the tapped object's exact name: "nicki" in lower case, and "Janny" and
        // "Harry" capitalised. Any other name does nothing.
        switch(evt.pointerOnObject.name)
        {
            case "nicki":
                // Each case locks the characters, replays that zone's opening line, and hides both
                // arrows and the hint. m_AnimIndex was reset on arrival, so the zone's step script
                // runs again from step 1.
                DisablePeopleColliders();
                m_kylieAnimator.Play("kylie0021_kylie_party_c1_wownicki");
                PartyManager.Instance.uiController.HideNextBtn();
                PartyManager.Instance.uiController.HidePrevBtn();
                if (m_clipTip)
                {
                    Destroy(m_clipTip.gameObject);
                }
                break;
            case "Janny":
                DisablePeopleColliders();
                m_kylieAnimator.Play("kylie0021_kylie_party_c2_hijanny");
                PartyManager.Instance.uiController.HideNextBtn();
                PartyManager.Instance.uiController.HidePrevBtn();
                if (m_clipTip)
                {
                    Destroy(m_clipTip.gameObject);
                }
                break;
            case "Harry":
                DisablePeopleColliders();
                m_harryAnimator.Play("harry_hikylie");
                PartyManager.Instance.uiController.HideNextBtn();
                PartyManager.Instance.uiController.HidePrevBtn();
                if (m_clipTip)
                {
                    Destroy(m_clipTip.gameObject);
                }
                break;
        }
    }


}
