/*
 * Runs a shopping scene in which the kylie transform walks along wayPoints between zones while
 * nicki trails behind it, and the map pans and then zooms in to frame each zone before that zone's
 * buttons and bottom bar are shown. m_currentZone is the shared state: each move changes it first,
 * and MoveKylieToPoints then reads it to pick the map pan, the zoom and the UI. m_mapCachePos is
 * recorded at the end of each walk and restored on every exit from a zone. Dress-up calls load
 * PNGs from streaming assets into KylieDressup's sprite renderers and set change flags. At the
 * end, those flags decide which bag contents appear; the bag is handed over, the scene is left,
 * and the dressed figure is kept alive across the scene load.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class ShoppingViewController : MonoBehaviour
{
    public Transform map;
    public Transform kylie;
    public Transform nicki;
    /// <summary>
    /// Indexed by m_currentZone. Zone 2 also reads index 3, and the final walk at zone 4 reads
    /// index 4, so those paths need at least five entries.
    /// </summary>
    public Transform[] wayPoints;

    Animator m_kylieAnimator;
    Animator m_nickiAnimator;

    /// <summary>
    /// Map local position captured after a walk but before the zoom. OnClickNext, OnClickPrev and
    /// ShowShopingPackage move back to it while scaling to 1, undoing the zoom.
    /// </summary>
    Vector3 m_mapCachePos;

    /// <summary>
    /// Set by the change methods and read by ShowShopingPackage. m_changedwear is shared by
    /// headwear, handwear and necklace.
    /// </summary>
    bool m_changedCloth = false;
    bool m_changedShoe = false;
    bool m_changedwear = false;

    /// <summary>
    /// Starts at -1 so the first MoveToNextZone lands on zone 0. It holds 0 to 2 while shopping and
    /// 4 at the end.
    /// </summary>
    int m_currentZone = -1;

    KylieDressup m_KylieDress;

    public ParticleSystem shoeParticle;
    public ParticleSystem bottomParticle;
    public ParticleSystem topParticle;
    public ParticleSystem necklaceParticle;
    public ParticleSystem handwearParticle;
    public ParticleSystem headParticle;


    /// <summary>
    /// Current item indices. ChangeTopCloth and ChangeBottomCloth skip loading when asked for the
    /// index they already hold, and ChangeSkirt resets the top and bottom indices to 0.
    /// </summary>
    private int m_TopClothIndex = 0;
    private int m_BottomClothIndex = 0;
    private int m_SkirtClothIndex = 0;
    private int m_HeadwearIndex = 0;
    private int m_HandwearIndex = 0;
    private int m_NecklaceIndex = 0;
    private int m_ShoeIndex = 0;

    public Transform bag;
    public Transform kylieHand;
    public Transform bagGestureTip;
    /// <summary>
    /// Caches the dress-up and animator components found under the character transforms, then sets
    /// only the world x of this object, keeping y and z.
    /// </summary>
    void Awake()
    {
        m_KylieDress = kylie.GetComponentInChildren<KylieDressup>();
        m_kylieAnimator = kylie.GetComponentInChildren<Animator>();
        m_nickiAnimator = nicki.GetComponentInChildren<Animator>();

        Vector3 pos = this.transform.position;
        pos.x = -4.28f;
        this.transform.position = pos;
    }

    //---------------切换区域-----------------
    public void MoveToNextZone()
    {
        // Incremented before the coroutine starts because MoveKylieToPoints reads it to choose the
        // pan and zoom.
        m_currentZone++;

        // A negative x scale mirrors both characters for forward moves; MoveToPrevZone sets it
        // positive for backward moves.
        Vector3 kylieScale = kylie.localScale;
        kylieScale.x = -Mathf.Abs(kylieScale.x);
        kylie.localScale = kylieScale;

        Vector3 nickiScale = nicki.localScale;
        nickiScale.x = -Mathf.Abs(nickiScale.x);
        nicki.localScale = nickiScale;

        m_nickiAnimator.SetTrigger("WalkTrigger");
        m_kylieAnimator.SetTrigger("WalkTrigger");

        // Entering zone 2 walks through wayPoints[2] and then wayPoints[3]; every other zone uses
        // a single waypoint.
        if (m_currentZone == 2)
            StartCoroutine(MoveKylieToPoints(new Vector3[] { wayPoints[m_currentZone].localPosition, wayPoints[m_currentZone + 1].localPosition }));
        else
            StartCoroutine(MoveKylieToPoints(new Vector3[] { wayPoints[m_currentZone].localPosition }));
    }

    public void MoveToPrevZone()
    {
        m_currentZone--;
        Vector3 kylieScale = kylie.localScale;
        kylieScale.x = Mathf.Abs(kylieScale.x);
        kylie.localScale = kylieScale;

        Vector3 nickiScale = nicki.localScale;
        nickiScale.x = Mathf.Abs(nickiScale.x);
        nicki.localScale = nickiScale;

        m_nickiAnimator.SetTrigger("WalkTrigger");
        m_kylieAnimator.SetTrigger("WalkTrigger");

        // Going from zone 2 back to 1 walks via wayPoints[2] to wayPoints[1] and hides the finish
        // button that zone 2 showed.
        if (m_currentZone == 1)
        {
            ShoppingPageManager.Instance.uiController.HideFinishBtn();
            StartCoroutine(MoveKylieToPoints(new Vector3[] { wayPoints[m_currentZone + 1].localPosition, wayPoints[m_currentZone].localPosition }));
        }
        else
            StartCoroutine(MoveKylieToPoints(new Vector3[] { wayPoints[m_currentZone].localPosition }));
    }

    /// <summary>
    /// The pan tween is started but not awaited, so it runs beside the walk. The coroutine waits
    /// only for the walk, pauses 0.5 s, caches the map position and then zooms. With m_currentZone
    /// at 4, no pan or zoom branch matches, so only the walk happens.
    /// </summary>
    IEnumerator MoveKylieToPoints(Vector3[] points)
    {
        // SetSpeedBased makes the second argument a speed in units per second instead of a
        // duration, so zone 0 pans to x 0 at 2 units/s whatever the distance.
        if (m_currentZone == 0)
            map.DOLocalMoveX(0f, 2f).SetSpeedBased().SetEase(Ease.Linear);
        else if (m_currentZone == 1)
            map.DOLocalMoveX(-7.7f, 2f).SetSpeedBased().SetEase(Ease.Linear);
        else if (m_currentZone == 2)
            map.DOLocalMoveX(-14.5f, 3f).SetSpeedBased().SetEase(Ease.Linear);

        // Returns both characters to their idle states when the path ends. WaitForCompletion holds
        // the coroutine until then.
        yield return kylie.DOLocalPath(points, 2).SetSpeedBased().SetEase(Ease.Linear).OnComplete(() => {
            m_nickiAnimator.Play("armatureName_nicki_0.shop standby");
            m_kylieAnimator.Play("kylie_dressup_breath");
        }).WaitForCompletion();

        yield return new WaitForSeconds(0.5f);

        // Cached before the zoom so the unzoomed framing can be restored later.
        m_mapCachePos = map.localPosition;
        if (m_currentZone == 0)
        {
            // The move runs alongside the scale and has the same 1.5 s length, so waiting on the
            // scale also covers the move.
            map.DOLocalMove(new Vector3(-1.55f, 2.32f, 0), 1.5f).SetEase(Ease.InOutCubic);
            yield return map.DOScale(1.6f, 1.5f).SetEase(Ease.InOutCubic).WaitForCompletion();
            ShoppingPageManager.Instance.uiController.ShowNextBtn();
            ShoppingPageManager.Instance.uiController.ShowClothBottomBar();
        }
        else if (m_currentZone == 1)
        {
            map.DOLocalMove(new Vector3(-20, 0.6f, 0), 1.5f).SetEase(Ease.InOutCubic);
            yield return map.DOScale(2f, 1.5f).SetEase(Ease.InOutCubic).WaitForCompletion();
            ShoppingPageManager.Instance.uiController.ShowPrevBtn();
            ShoppingPageManager.Instance.uiController.ShowNextBtn();
            ShoppingPageManager.Instance.uiController.ShowJewelryBottomBar();
            ShoppingPageManager.Instance.uiController.HideFinishBtn();
        }
        else if (m_currentZone == 2)
        {
            map.DOLocalMove(new Vector3(-44.7f, 5.8f, 0) , 1.5f).SetEase(Ease.InOutCubic);
            yield return map.DOScale(2.5f, 1.5f).SetEase(Ease.InOutCubic).WaitForCompletion();
            ShoppingPageManager.Instance.uiController.ShowPrevBtn();
            ShoppingPageManager.Instance.uiController.ShowFinishBtn();
            ShoppingPageManager.Instance.uiController.ShowShoesBottomBar();
            ShoppingPageManager.Instance.uiController.HideJewelryBottomBar();
        }
    }




    void LateUpdate()
    {
        // Eases nicki toward an offset of (-2, 0.2, 10) from kylie each frame. At 60 fps the
        // factor is about 2.5/60 ≈ 0.042 of the remaining gap per frame, so it lags during walks.
        nicki.localPosition = Vector3.Lerp(nicki.localPosition, kylie.localPosition + new Vector3(-2, 0.2f, 10), 2.5f * Time.deltaTime);
    }

    //区域切换
    public void OnClickNext()
    {
        // Both nav buttons stay hidden through the zoom-out and the walk, and MoveKylieToPoints
        // shows the new zone's buttons afterwards. The zone check below still sees the old zone,
        // because MoveToNextZone runs only in the scale callback.
        ShoppingPageManager.Instance.uiController.HideNextBtn();
        ShoppingPageManager.Instance.uiController.HidePrevBtn();
        map.DOLocalMove(m_mapCachePos, 1.5f).SetEase(Ease.InOutCubic);
        map.DOScale(1, 1.5f).SetEase(Ease.InOutCubic).OnComplete(() => {
            MoveToNextZone();
        });
        if (m_currentZone == 0)
        {
            ShoppingPageManager.Instance.uiController.HideClothBottomBar();
        }
        else if (m_currentZone == 1)
        {
            ShoppingPageManager.Instance.uiController.HideJewelryBottomBar();
        }
    }

    /// <summary>
    /// Mirror of OnClickNext. It hides the bar of the zone being left, then calls MoveToPrevZone
    /// once the map is back at scale 1.
    /// </summary>
    public void OnClickPrev()
    {
        ShoppingPageManager.Instance.uiController.HideNextBtn();
        ShoppingPageManager.Instance.uiController.HidePrevBtn();
        map.DOLocalMove(m_mapCachePos, 1.5f).SetEase(Ease.InOutCubic);
        map.DOScale(1, 1.5f).SetEase(Ease.InOutCubic).OnComplete(() =>

        {
            MoveToPrevZone();
        });
        if (m_currentZone == 1)
        {
            ShoppingPageManager.Instance.uiController.HideJewelryBottomBar();
        }
        else if (m_currentZone == 2)
        {
            ShoppingPageManager.Instance.uiController.HideShoesBottomBar();
        }
    }

    public int topClothIndex { get { return m_TopClothIndex; } }
    public int bottomClothIndex { get { return m_BottomClothIndex; } }
    public int skirtClothIndex { get { return m_SkirtClothIndex; } }
    /// <summary>
    /// ChangeTopCloth and ChangeBottomCloth call each other at the end. Each stores its new index
    /// before that call, so the partner always takes its early-return branch and the recursion
    /// stops after one step. For example, with bottom at 0, ChangeTopCloth(3) loads t_3 and then
    /// ChangeBottomCloth(0) only re-shows the bottom.
    /// </summary>
    public void ChangeTopCloth(int index)
    {
        if (m_TopClothIndex == index)
        {
            // Re-selecting the current top drops any one-piece and re-shows the top. The parent
            // renderer, presumably a bare-body layer, is shown only when the top has no sprite.
            m_SkirtClothIndex = 0;
            m_KylieDress.clothTop.gameObject.SetActive(true);
            if (m_KylieDress.clothTop.sprite == null)
            {
                m_KylieDress.clothTop.transform.parent.GetComponent<Renderer>().enabled = true;
            }
            else
            {
                m_KylieDress.clothTop.transform.parent.GetComponent<Renderer>().enabled = false;
            }

            return;
        }


        m_TopClothIndex = index;
        m_changedCloth = true;
        string url = "Dressup/cloth/top/t_" + index;
        // The three loads run in parallel and finish in any order. The callbacks ignore the flag,
        // so their visibility changes also happen when a load fails.
        StartCoroutine(LoadTexture(url + ".png", m_KylieDress.clothTop, (flag) =>
        {
            m_KylieDress.clothTop.transform.parent.GetComponent<Renderer>().enabled = false;
            m_KylieDress.clothTop.gameObject.SetActive(true);
            // Hides the one-piece layer, because a separate top replaces it.
            m_KylieDress.clothBody.gameObject.SetActive(false);

            if (topParticle)
            {
                topParticle.Play();
            }
            GamePageManager.gamePageInstance.PlayRandomSound();
        }));
        StartCoroutine(LoadTexture(url + "_arm_l.png", m_KylieDress.clothArmL, (flag) =>
        {
            m_KylieDress.clothArmL.transform.parent.GetComponent<Renderer>().enabled = false;
        }));
        StartCoroutine(LoadTexture(url + "_arm_r.png", m_KylieDress.clothArmR, (flag) =>
        {
            m_KylieDress.clothArmR.transform.parent.GetComponent<Renderer>().enabled = false;
        }));

        // Re-shows the bottom through its equal-index branch, so a one-piece worn before is fully
        // replaced.
        ChangeBottomCloth(m_BottomClothIndex);
    }

    /// <summary>
    /// Same pattern as ChangeTopCloth, for the bottom garment and its leg, foreleg and blow pieces.
    /// It ends by re-showing the top through ChangeTopCloth's equal-index branch.
    /// </summary>
    public void ChangeBottomCloth(int index)
    {
        if (m_BottomClothIndex == index)
        {
            m_SkirtClothIndex = 0;
            m_KylieDress.clothBottom.gameObject.SetActive(true);
            if (m_KylieDress.clothBottom.sprite == null)
            {
                m_KylieDress.clothBottom.transform.parent.GetComponent<Renderer>().enabled = true;
            }
            else
            {
                m_KylieDress.clothBottom.transform.parent.GetComponent<Renderer>().enabled = false;
            }

            return;
        }

        m_BottomClothIndex = index;
        m_changedCloth = true;
        string url = "Dressup/cloth/bottom/bt_" + index;
        // Only the body piece's callback switches layers from one-piece to separates and plays the
        // particle; the limb pieces only swap sprites.
        StartCoroutine(LoadTexture(url + "_body.png", m_KylieDress.clothBottom, (flag) =>
        {
            m_KylieDress.clothBody.gameObject.SetActive(false);
            m_KylieDress.clothBottom.gameObject.SetActive(true);
            m_KylieDress.clothTop.gameObject.SetActive(true);

            if (m_KylieDress.clothTop.sprite == null)
            {
                m_KylieDress.clothTop.transform.parent.GetComponent<Renderer>().enabled = true;
            }
            else
            {
                m_KylieDress.clothTop.gameObject.SetActive(true);
            }
            m_KylieDress.clothBottom.transform.parent.GetComponent<Renderer>().enabled = false;
            if (bottomParticle)
            {
                bottomParticle.Play();
            }
            GamePageManager.gamePageInstance.PlayRandomSound();
        }));
        StartCoroutine(LoadTexture(url + "_leg_l.png", m_KylieDress.clothLegL, (flag) =>
        {
        }));
        StartCoroutine(LoadTexture(url + "_leg_r.png", m_KylieDress.clothLegR, (flag) =>
        {
        }));

        StartCoroutine(LoadTexture(url + "_foreleg_l.png", m_KylieDress.clothForeLegL, (flag) =>
        {
           
        }));
        StartCoroutine(LoadTexture(url + "_foreleg_r.png", m_KylieDress.clothForeLegR, (flag) =>
        {
          
        }));
        StartCoroutine(LoadTexture(url + "_blow.png", m_KylieDress.clothBlow, (flag) =>
        {
            
        }));

        ChangeTopCloth(m_TopClothIndex);
    }

    /// <summary>
    /// Selecting the current one-piece again only resets the top and bottom indices to 0 and
    /// changes nothing on screen. A later ChangeTopCloth(0) or ChangeBottomCloth(0) then takes the
    /// equal-index branch without loading.
    /// </summary>
    public void ChangeSkirt(int index)
    {
        if (m_SkirtClothIndex == index)
        {
            m_TopClothIndex = 0;
            m_BottomClothIndex = 0;
            return;
        }

        m_SkirtClothIndex = index;
        m_changedCloth = true;
        string url = "Dressup/cloth/onepiece/o_" + index;
        // The one-piece goes into clothBody and hides both separate layers. The limb loads below
        // overwrite the same renderers that tops and bottoms use.
        StartCoroutine(LoadTexture(url + ".png", m_KylieDress.clothBody, (flag) =>
        {
            m_KylieDress.clothBody.transform.parent.GetComponent<Renderer>().enabled = false;
            m_KylieDress.clothBody.gameObject.SetActive(true);
            m_KylieDress.clothTop.transform.parent.GetComponent<Renderer>().enabled = false;
            m_KylieDress.clothTop.gameObject.SetActive(false);
            m_KylieDress.clothBottom.transform.parent.GetComponent<Renderer>().enabled = false;
            m_KylieDress.clothBottom.gameObject.SetActive(false);
            if (topParticle)
            {
                topParticle.Play();
            }
            if (bottomParticle)
            {
                bottomParticle.Play();
            }
            GamePageManager.gamePageInstance.PlayRandomSound();
        }));
        StartCoroutine(LoadTexture(url + "_leg_l.png", m_KylieDress.clothLegL, (flag) =>
        {
        }));
        StartCoroutine(LoadTexture(url + "_leg_r.png", m_KylieDress.clothLegR, (flag) =>
        {
        }));

        StartCoroutine(LoadTexture(url + "_foreleg_l.png", m_KylieDress.clothForeLegL, (flag) =>
        {
        }));
        StartCoroutine(LoadTexture(url + "_foreleg_r.png", m_KylieDress.clothForeLegR, (flag) =>
        {
        }));
        StartCoroutine(LoadTexture(url + "_arm_l.png", m_KylieDress.clothArmL, (flag) =>
        {
            m_KylieDress.clothArmL.transform.parent.GetComponent<Renderer>().enabled = false;
        }));
        StartCoroutine(LoadTexture(url + "_arm_r.png", m_KylieDress.clothArmR, (flag) =>
        {
            m_KylieDress.clothArmR.transform.parent.GetComponent<Renderer>().enabled = false;
        }));
        StartCoroutine(LoadTexture(url + "_blow.png", m_KylieDress.clothBlow, (flag) =>
        {
        }));
    }

    public int headwearIndex { get { return m_HeadwearIndex; } }
    /// <summary>
    /// Unlike the clothing methods, there is no equal-index check, so every call reloads the file
    /// and replays the effect.
    /// </summary>
    public void ChangeHeadwear(int index)
    {
        m_HeadwearIndex = index;
        m_changedwear = true;
        string url = "Dressup/headwear/" + index + ".png";
        StartCoroutine(LoadTexture(url, m_KylieDress.headwear, (flag) =>
        {
            if (headParticle)
            {
                headParticle.Play();
            }
            GamePageManager.gamePageInstance.PlayRandomSound();

        }));

    }
    public int handwearIndex { get { return m_HandwearIndex; } }
    public void ChangeHandwear(int index)
    {
        m_HandwearIndex = index;
        m_changedwear = true;
        string url = "Dressup/jewelry/" + index + ".png";
        StartCoroutine(LoadTexture(url, m_KylieDress.handwear, (flag) =>
        {
            if (handwearParticle)
            {
                handwearParticle.Play();
            }
            GamePageManager.gamePageInstance.PlayRandomSound();
        }));
    }
    public int necklaceIndex { get { return m_NecklaceIndex; } }
    public void ChangeNecklace(int index)
    {
        m_NecklaceIndex = index;
        m_changedwear = true;
        string url = "Dressup/necklace/" + index + ".png";
        StartCoroutine(LoadTexture(url, m_KylieDress.necklace, (flag) =>
        {
            if (necklaceParticle)
            {
                necklaceParticle.Play();
            }
            GamePageManager.gamePageInstance.PlayRandomSound();
        }));
    }

    public int shoeIndex { get { return m_ShoeIndex; } }
    /// <summary>
    /// Left and right shoes come from parallel folders with the same index. Only the left callback
    /// plays the particle and sound.
    /// </summary>
    public void ChangeShoe(int index)
    {
        m_ShoeIndex = index;
        m_changedShoe = true;
        string url = "Dressup/shoe/shoe_l/shoe_" + index + ".png";
        StartCoroutine(LoadTexture(url, m_KylieDress.shoeL, (flag) =>
        {
            m_KylieDress.shoeL.transform.parent.GetComponent<Renderer>().enabled = false;
            if (shoeParticle)
            {
                shoeParticle.Play();
            }
            GamePageManager.gamePageInstance.PlayRandomSound();
        }));
        url = "Dressup/shoe/shoe_r/shoe_" + index + ".png";
        StartCoroutine(LoadTexture(url, m_KylieDress.shoeR, (flag) =>
        {
            m_KylieDress.shoeR.transform.parent.GetComponent<Renderer>().enabled = false;
        }));
    }

    /// <summary>
    /// Loads an image from the streaming assets path into a centred sprite. The previous sprite and
    /// texture are destroyed before the error check, so a failed load leaves the renderer's sprite
    /// comparing equal to null. The callback receives true or false, and www is disposed in both
    /// cases.
    /// </summary>
    IEnumerator LoadTexture(string url, SpriteRenderer sr, System.Action<bool> callBack = null)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;
        if (www.isDone)
        {
            // Uses Unity's object-to-bool conversion; allowDestroyingAssets is false.
            if (sr.sprite && sr.sprite.texture)
            {
                DestroyImmediate(sr.sprite.texture, false);
                DestroyImmediate(sr.sprite, false);
            }
            if (www.error == null || www.error.Length == 0)
            {
                Texture2D tex = www.textureNonReadable;
                tex.wrapMode = TextureWrapMode.Clamp;
                // The rect covers the whole texture, the pivot is the centre and the scale is 100
                // pixels per unit, so a 200×400 PNG becomes a 2×4 unit sprite.
                sr.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f, 100, 0, SpriteMeshType.FullRect);
                if (callBack != null)
                    callBack(true);
            }
            else if (callBack != null)
                callBack(false);
        }
        www.Dispose();
    }
    //---------------结束游戏-----------------
    public void ShowShopingPackage() {
        // Zone 4 makes MoveKylieToPoints skip every pan and zoom branch and walk to wayPoints[4].
        m_currentZone = 4;

        // Categories never changed are shrunk to zero scale, so the bag shows only what was
        // changed.
        if (!m_changedShoe) {
            bag.Find("shoe").localScale = Vector3.zero;
        }

        if (!m_changedCloth) {
            bag.Find("cloth").localScale = Vector3.zero;
        }

        if (!m_changedwear) {
            bag.Find("wear").localScale = Vector3.zero;
        }

        map.DOLocalMove(m_mapCachePos, 1.5f).SetEase(Ease.InOutCubic);
        map.DOScale(1, 1.5f).SetEase(Ease.InOutCubic).OnComplete(() => {
            // With nothing changed there is no bag step: both characters walk off and the scene
            // change starts with a 4 s delay.
            if (!m_changedShoe && !m_changedCloth && !m_changedwear)
            {
                m_nickiAnimator.SetTrigger("WalkTrigger");
                m_kylieAnimator.SetTrigger("WalkTrigger");
                StartCoroutine(MoveKylieToPoints(new Vector3[] { wayPoints[m_currentZone].localPosition }));
                Over(4);
            }
            else
            {
                // The collider is off during the 0.5 s slide-in and re-enabled on arrival. The bag
                // moves to x = half of GetScreenWidth's value minus 1.
                bag.GetComponent<Collider2D>().enabled = false;
                AudioManager.Instance.PlaySoundEffect("UI/show", 1, 0);
                bag.DOMoveX(Native2dScreenUtil.GetScreenWidth() * 0.5f - 1f, 0.5f).SetEase(Ease.OutCubic).OnComplete(()=> {
                    bag.GetComponent<Collider2D>().enabled = true;
                    bagGestureTip.gameObject.SetActive(true);
                    bagGestureTip.position = bag.position + new Vector3(0.5f, -0.5f, 0.0f);
                    // SetLoops(-1) repeats the bag-to-hand hint without end, restarting from the
                    // bag offset each time.
                    bagGestureTip.DOMove(kylieHand.position, 1.5f).SetEase(Ease.Linear).SetLoops(-1);
                });

            }
        });



    }


    /// <summary>
    /// Instantiates the Loading prefab from Resources, targets MapPage and sets its delay.
    /// SaveKylie is attached only when the bag has children. The unlocked map level is raised to 4
    /// only if it is currently lower.
    /// </summary>
    void Over(float delay = 4f) {
        Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
        loading.nextScene = "MapPage";
        if (bag.childCount > 0)
            loading.OnLoading += SaveKylie;
        loading.delay = delay;

        if (UnlockManager.instance.GetUnlockMapLevel() < 4)
        {
            BasePageManager.sharedData["UnlockedMap"] = 4;
            UnlockManager.instance.SetMapLevel(4);
        }
    }



    /// <summary>
    /// Removes the drag and trigger components so the bag cannot be handled again, snaps it into
    /// the hand and parents it there with an identity local transform. Over(3f) is called
    /// immediately, not after the 0.2 s snap.
    /// </summary>
    public void OnBagHoverHand(SpriteCollisionTriggerTool tool) {

        Destroy(tool.GetComponent<Collider2D>());
        Destroy(tool.GetComponent<SpriteDrag>());
        Destroy(tool);
        bag.DOMove(kylieHand.position, 0.2f).SetEase(Ease.OutCubic).OnComplete(()=> {

            foreach (SpriteRenderer item in bag.GetComponentsInChildren<SpriteRenderer>())
            {
                // Sorting order 0 for every child sprite of the bag.
                item.sortingOrder = 0;
            }
            bag.parent = kylieHand;
            bag.localScale = Vector3.one;
            bag.localPosition = Vector3.zero;
            bag.localRotation = Quaternion.identity;

            m_nickiAnimator.SetTrigger("WalkTrigger");
            m_kylieAnimator.Play("kylie_walk");
            StartCoroutine(MoveKylieToPoints(new Vector3[] { wayPoints[m_currentZone].localPosition }));
        });

        Over(3f);
    }

    /// <summary>
    /// 转移Kylie到下个场景
    /// </summary>
    void SaveKylie(Loading loading)
    {
        Destroy(kylieHand.gameObject);
        m_kylieAnimator.Play("kylie_dressup_breath");

        Transform kylie = this.kylie.Find("kylie002");

        kylie.parent = null;
        kylie.position = new Vector3(10000f, 0, 0);

        DontDestroyOnLoad(kylie.gameObject);

        if (GameManager.Instance.savedKylie != null)
            Destroy(GameManager.Instance.savedKylie);

        GameManager.Instance.savedKylie = kylie.gameObject;
    }


    /// <summary>
    /// The saved figure outlives this scene, so on teardown it is deactivated rather than
    /// destroyed.
    /// </summary>
    void OnDestroy()
    {
        if (GameManager.Instance.savedKylie != null)
            GameManager.Instance.savedKylie.SetActive(false);
    }
}
