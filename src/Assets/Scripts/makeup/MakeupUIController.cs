/*
 * Runs the makeup scene's UI: the tool page flow, the slide-in icon bars, the progress bar, the
 * finish button and the dressing icons. Init subscribes OnToolPageChanged to the page view's
 * change event. From then on, each page change resets the tools of the page being left, which
 * m_pageIndex tracks, then prepares the new page's tips, progress and previous/next buttons. All
 * icon bars share one content container, and the m_show* flags stop a bar that is already open
 * from being shown again. Brush, lipstick and face-paint changes load textures from streaming
 * assets in coroutines and swap them into painter canvases and tool images, destroying the
 * replaced textures.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class MakeupUIController : MonoBehaviour {

    public Image uibar_below;
    public Button buttonFinish;

    public GameObject bottomToolAnchor;
    public ProgressBar progressBar;
    public Image mask;
    public GameObject toolBarBtnBack;

    public PageViewController toolPageViewController;

    [Header("Tools init scroll")]
    public RectTransform toolsPageView;
    public RectTransform pageContent;
    public RectTransform pageViewTouchBlockLayer;

    /// <summary>
    /// Index of the page last handled by OnToolPageChanged. It is read before being updated, so
    /// during a change it names the page being left.
    /// </summary>
    int m_pageIndex;

    public CollisionTriggerTool cotterTool;
    public ScribbleTool[] eyelashBurshTools;
    public MakeupScribbleTool[] facePaintTools;
    public RectTransform toolIconBar;
    public RectTransform content;

    public RectTransform eyelash1Icons;
    public RectTransform eyelash2Icons;
    public RectTransform eyelash3Icons;
    public RectTransform eyelash4Icons;
    public RectTransform lipstickIcons;
    public RectTransform facePaintingIcons;
    public RectTransform hairIcons;
    public RectTransform dressupIcons;

    public MakeupScribbleTool lipstickTool;

    public NextPageTool nextPageBtn;
    public NextPageTool prevPageBtn;

    /// <summary>
    /// Each flag is true while its icon bar is the one opened. Eyelash flags clear each other, but
    /// the lipstick, face paint, hair and dressup flags are cleared only by HideToolBar.
    /// </summary>
    bool m_showEyelash1bar;
    bool m_showEyelash2bar;
    bool m_showEyelash3bar;
    bool m_showEyelash4bar;
    bool m_showLipstickBar;
    bool m_showFacePaintBar;
    bool m_showHairBar;
    bool m_showDressupBar;

    /// <summary>
    /// Material given to both the icon and the checked overlay images that CreateItem builds.
    /// </summary>
    public Material dressupIconsMat;

    /// <summary>
    /// Must run before any page change is handled, because it is what subscribes OnToolPageChanged.
    /// </summary>
    public void Init() {

        // The previous/next buttons start scaled to zero and only appear when OnToolPageChanged
        // scales them up on pages 5 to 8.
        nextPageBtn.transform.localScale = Vector3.zero;
        prevPageBtn.transform.localScale = Vector3.zero;
        uibar_below.sprite = BasePageManager.cacheSprite["Comm/UI/UIbar_below.png"];
        toolPageViewController.onPageChange.AddListener(OnToolPageChanged);
        // Parks the page view off to one side so ShowToolAnim can slide it to x 0. For example,
        // content 3000 wide gives x = 1024 - 256 - 3000 = -2232.
        toolsPageView.anchoredPosition = new Vector2(1024 - 256 - pageContent.sizeDelta.x, toolsPageView.anchoredPosition.y);
        // With dragging off, pages change only through code such as ShowPage or the page buttons'
        // nextPage targets.
        toolPageViewController.dragEnable = false;
    }

    /// <summary>
    /// Slides the page view to x 0 over 0.5s after a 0.1s delay. The touch block layer stays until
    /// the slide ends, so tools can't be touched mid-slide. It is then destroyed and the drag tip
    /// on cotterTool is shown.
    /// </summary>
    public void ShowToolAnim() {
        toolsPageView.DOAnchorPosX(0, 0.5f)
            .SetDelay(0.1f)
            .SetEase(Ease.Linear)
            .OnComplete(() => {
                 Destroy(pageViewTouchBlockLayer.gameObject);
                cotterTool.dragDestroyTip.SetActive(true);
                });
    }

    /// <summary>
    /// The button is disabled while it moves and re-enabled only when the slide to x -60 completes.
    /// DOKill stops a running hide tween so the two don't fight.
    /// </summary>
    public void ShowFinishBtn() {
        buttonFinish.enabled = false;
        buttonFinish.transform.DOKill();
        (buttonFinish.transform as RectTransform).DOAnchorPosX(-60, 0.5f).SetEase(Ease.OutCubic).OnComplete(() => {
            buttonFinish.enabled = true;
        });
    }

    /// <summary>
    /// Slides the button to x 60 and leaves it disabled. Only ShowFinishBtn enables it again.
    /// </summary>
    public void HideFinishBtn() {
        buttonFinish.enabled = false;
        buttonFinish.transform.DOKill();
        (buttonFinish.transform as RectTransform).DOAnchorPosX(60, 0.5f).SetEase(Ease.InCubic);
    }

    /// <summary>
    /// Works in two stages. If the dress view is not yet active, the click hides the tool bar and
    /// opens the dress view. If it is active, the click loads MapPage through the Loading prefab
    /// and hooks SaveKylie so the dressed character survives the scene change.
    /// </summary>
    public void OnClickFinish() {

        AudioManager.Instance.PlaySoundEffect("UI/menu_close");
        (buttonFinish.transform as RectTransform).DOAnchorPosX(60, 0.5f).SetEase(Ease.InBack);
        buttonFinish.enabled = false;

        if (MakeupManager.Instance.dressViewController.gameObject.activeSelf)
        { 
            //跳转到地图
            Loading loading = GameObject.Instantiate<Loading>(Resources.Load<Loading>("Loading"));
            loading.nextScene = "MapPage";
            loading.OnLoading += SaveKylie;
            loading.delay = 0.6f;

            // Only ever raises the unlocked map level. For example, level 3 becomes 6, while level
            // 8 is left as it is. The new value is also put in sharedData under "UnlockedMap".
            if (UnlockManager.instance.GetUnlockMapLevel() < 6) {
                BasePageManager.sharedData["UnlockedMap"] = 6;
                UnlockManager.instance.SetMapLevel(6);
            }
        }
        else {
            HideToolBar();
            MakeupManager.Instance.ShowDressView();
        }
    }

    /// <summary>
    /// Keeps the dressed character alive across the scene load. It takes the child named "kylie002"
    /// and moves it to x 10000, away from view. Any previously stored object is destroyed, so only
    /// one persists.
    /// </summary>
    void SaveKylie(Loading loading) {
        Transform t = MakeupManager.Instance.dressViewController.kylie.Find("kylie002");
        // Detaching it first is needed because DontDestroyOnLoad works on root objects, and it
        // also keeps the child from being unloaded with its parent.
        t.parent = null;
        t.position = new Vector3(10000, 0, 0);
        DontDestroyOnLoad(t.gameObject);

        if (GameManager.Instance.makeupKylie) {
            Destroy(GameManager.Instance.makeupKylie);
        }

        GameManager.Instance.makeupKylie = t.gameObject;

    }

    /// <summary>
    /// The persisted object outlives this controller. It is deactivated here rather than destroyed,
    /// so it stays available in GameManager.
    /// </summary>
    void OnDestroy() {
        if (GameManager.Instance.makeupKylie != null) {
            GameManager.Instance.makeupKylie.SetActive(false);
        }
    }

    /// <summary>
    /// Drops the bar to y -60 with an overshoot and sets progress straight to 0, without tweening.
    /// </summary>
    public void ShowProgressBarUI() {
        (progressBar.transform as RectTransform).DOAnchorPosY(-60, 0.3f).SetEase(Ease.OutBack);
        progressBar.progress = 0;
    }

    /// <summary>
    /// The two branches differ only in SetDelay. A delay of zero or less hides the bar at once.
    /// </summary>
    public void HideProgressBarUI(float delay = 0) {
        if(delay > 0) {
            (progressBar.transform as RectTransform).DOAnchorPosY(100, 0.3f).SetDelay(delay).SetEase(Ease.InBack);
        }
        else {
            (progressBar.transform as RectTransform).DOAnchorPosY(100, 0.3f).SetEase(Ease.InBack);
        }
    }

    /// <summary>
    /// Clamps only from above, then tweens from the current value over 0.15s. For example, progress
    /// 0.4 with SetProgress(1.3) animates 0.4 to 1.0. Values below 0 are not clamped.
    /// </summary>
    public void SetProgress(float value) {
        if (progressBar) {
            if (value > 1.0f)
                value = 1.0f;
            DOTween.To(x => { progressBar.progress = x; }, progressBar.progress, value, 0.15f);
        }
    }

    /// <summary>
    /// Only child 0 is removed, which relies on content holding at most one bar. The bar is moved
    /// back under this controller, placed at (2000, 2000) and deactivated, so bars are reused
    /// rather than destroyed.
    /// </summary>
    void Clearbar() {
        if (content.childCount > 0) {
            RectTransform trans = content.GetChild(0) as RectTransform;
            trans.SetParent(transform);
            trans.anchoredPosition = new Vector2(2000, 2000);
            trans.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Clearing every flag lets the next Show*Bar call reopen any bar.
    /// </summary>
    public void HideToolBar() {
        AudioManager.Instance.PlaySoundEffect("UI/menu_close");

        m_showEyelash1bar = false;
        m_showEyelash2bar = false;
        m_showEyelash3bar = false;
        m_showEyelash4bar = false;
        m_showLipstickBar = false;
        m_showHairBar = false;
        m_showFacePaintBar = false;
        m_showDressupBar = false;


        // Kills any running show tween so the slide out to x -160 wins. The container is
        // deactivated only once that slide completes.
        toolIconBar.DOKill();
        toolIconBar.DOAnchorPosX(-160, 0.5f)
            .OnComplete(() => { toolIconBar.gameObject.SetActive(false); });
    }

    /// <summary>
    /// Shows one bar in the shared container. The back button is hidden only for the face painting
    /// bar. The previous bar is parked, the new one is put into content one bar-height above its
    /// rest position, and content is resized to that height with its scroll reset. For example, a
    /// bar 600 high starts at y 600 and content becomes 600 high.
    /// </summary>
    void ShowIconsBar(RectTransform bar) {

        if (bar == facePaintingIcons) {
            toolBarBtnBack.SetActive(false);
        }
        else {
            toolBarBtnBack.SetActive(true);
        }

        AudioManager.Instance.PlaySoundEffect("UI/menu_open");

        toolIconBar.gameObject.SetActive(true);

        Clearbar();

        bar.gameObject.SetActive(true);
        bar.SetParent(content);
        bar.anchoredPosition = new Vector2(0, bar.sizeDelta.y);
        content.sizeDelta = new Vector2(content.sizeDelta.x, bar.sizeDelta.y);
        content.anchoredPosition = Vector2.zero;

        toolIconBar.DOKill();
        // The container slides in to x 66 first. The bar then drops to y 0 after 0.4s, so it lands
        // once the container is mostly in place.
        toolIconBar.DOAnchorPosX(66, 0.5f)
            .SetEase(Ease.OutCubic);

        bar.DOKill();
        bar.DOAnchorPosY(0, 0.5f).SetDelay(0.4f);
    }

    /// <summary>
    /// Returns early if this bar is already open. It clears the other eyelash flags so switching
    /// between eyelash bars reopens the right one.
    /// </summary>
    public void ShowEyeliner1Bar() {

        if (m_showEyelash1bar) {
            return;
        }

        m_showEyelash1bar = true;
        m_showEyelash2bar = false;
        m_showEyelash3bar = false;
        m_showEyelash4bar = false;
        ShowIconsBar(eyelash1Icons);
    }

    /// <summary>
    /// Same as ShowEyeliner1Bar for the second eyelash bar.
    /// </summary>
    public void ShowEyeliner2Bar() {

        if (m_showEyelash2bar) {
            return;
        }

        m_showEyelash2bar = true;
        m_showEyelash1bar = false;
        m_showEyelash3bar = false;
        m_showEyelash4bar = false;
        ShowIconsBar(eyelash2Icons);
    }

    /// <summary>
    /// Same as ShowEyeliner1Bar for the third eyelash bar.
    /// </summary>
    public void ShowEyeliner3Bar() {

        if (m_showEyelash3bar) {
            return;
        }

        m_showEyelash3bar = true;
        m_showEyelash1bar = false;
        m_showEyelash2bar = false;
        m_showEyelash4bar = false;
        ShowIconsBar(eyelash3Icons);
    }

    /// <summary>
    /// Same as ShowEyeliner1Bar for the fourth eyelash bar.
    /// </summary>
    public void ShowEyeliner4Bar() {

        if (m_showEyelash4bar) {
            return;
        }

        m_showEyelash4bar = true;
        m_showEyelash2bar = false;
        m_showEyelash3bar = false;
        m_showEyelash1bar = false;
        ShowIconsBar(eyelash4Icons);
    }

    /// <summary>
    /// Unlike the eyelash bars, this clears no other flags, so an eyelash flag stays set until
    /// HideToolBar.
    /// </summary>
    public void ShowLipstickBar() {

        if (m_showLipstickBar) {
            return;
        }

        m_showLipstickBar = true;
        ShowIconsBar(lipstickIcons);
    }

    public void ShowFacePaintBar() {

        if (m_showFacePaintBar) {
            return;
        }

        m_showFacePaintBar = true;
        ShowIconsBar(facePaintingIcons);
    }

    public void ShowHairBar() {

        if (m_showHairBar) {
            return;
        }

        m_showHairBar = true;
        ShowIconsBar(hairIcons);

    }

    /// <summary>
    /// The flag is set even when no icons exist. After the alert, further calls return early until
    /// HideToolBar clears the flag.
    /// </summary>
    public void ShowDressupBar() {

        if (m_showDressupBar) {
            return;
        }

        m_showDressupBar = true;
        // dressupIcons is filled only by CreateDressupIcons, so an empty bar means no owned
        // clothing icons were set in GameManager.
        if (dressupIcons.childCount > 0) {
            ShowIconsBar(dressupIcons);
        }
        else {
            var alert = GameTipAlertPopController.CreateAlert();
            alert.Show("Woops,no new clothes in your closet.Buy some cool outfit at shopping mall?", () => {
            });
        }
    }

    /// <summary>
    /// Adds one toggle per clothing icon set in GameManager. When a skirt icon exists, the top and
    /// bottom icons are not added. Each toggle plays a click sound, then shows its item with a
    /// random sound when on, or hides it when off. Each call appends new items to those already in
    /// dressupIcons.
    /// </summary>
    public void CreateDressupIcons() {
        if (GameManager.Instance.clothSkirtIcon != null) {
            var item = CreateItem(GameManager.Instance.clothSkirtIcon);
            item.transform.SetParent(dressupIcons);
            item.transform.localScale = Vector3.one;
            // The handler reads item.isOn from the captured Toggle rather than using its argument
            // a.
            item.onValueChanged.AddListener((a) => {
                AudioManager.Instance.PlaySoundEffect("UI/button_common");
                if (item.isOn) {
                    MakeupManager.Instance.dressViewController.kylieDressup.ShowSkirt();
                    GamePageManager.gamePageInstance.PlayRandomSound();
                }
                else {
                    MakeupManager.Instance.dressViewController.kylieDressup.HideSkirt();
                }
            });
        }
        else {
            if (GameManager.Instance.clothTopIcon != null) {
                var item = CreateItem(GameManager.Instance.clothTopIcon);
                item.transform.SetParent(dressupIcons);
                item.transform.localScale = Vector3.one;
                item.onValueChanged.AddListener((a) => {
                    AudioManager.Instance.PlaySoundEffect("UI/button_common");
                    if (item.isOn) {
                        MakeupManager.Instance.dressViewController.kylieDressup.ShowTop();
                        GamePageManager.gamePageInstance.PlayRandomSound();
                    }
                    else {
                        MakeupManager.Instance.dressViewController.kylieDressup.HideTop();
                    }
                });
            }

            if (GameManager.Instance.clothBottomIcon != null) {
                var item = CreateItem(GameManager.Instance.clothBottomIcon);
                item.transform.SetParent(dressupIcons);
                item.transform.localScale = Vector3.one;
                item.onValueChanged.AddListener((a) => {
                    AudioManager.Instance.PlaySoundEffect("UI/button_common");
                    if (item.isOn) {
                        MakeupManager.Instance.dressViewController.kylieDressup.ShowBottom();
                        GamePageManager.gamePageInstance.PlayRandomSound();
                    }
                    else {
                        MakeupManager.Instance.dressViewController.kylieDressup.HideBottom();
                    }
                });
            }
        }

        if (GameManager.Instance.handwearIcon != null) {
            var item = CreateItem(GameManager.Instance.handwearIcon);
            item.transform.SetParent(dressupIcons);
            item.transform.localScale = Vector3.one;
            item.onValueChanged.AddListener((a) => {
                AudioManager.Instance.PlaySoundEffect("UI/button_common");
                if (item.isOn) {
                    MakeupManager.Instance.dressViewController.kylieDressup.ShowHandwear();
                    GamePageManager.gamePageInstance.PlayRandomSound();
                }
                else {
                    MakeupManager.Instance.dressViewController.kylieDressup.HideHandwear();
                }
            });
        }

        if (GameManager.Instance.headwearIcon != null) {
            var item = CreateItem(GameManager.Instance.headwearIcon);
            item.transform.SetParent(dressupIcons);
            item.transform.localScale = Vector3.one;
            item.onValueChanged.AddListener((a) => {
                AudioManager.Instance.PlaySoundEffect("UI/button_common");
                if (item.isOn) {
                    MakeupManager.Instance.dressViewController.kylieDressup.ShowHeadwear();
                    GamePageManager.gamePageInstance.PlayRandomSound();
                }
                else {
                    MakeupManager.Instance.dressViewController.kylieDressup.HideHeadwear();
                }
            });
        }

        if (GameManager.Instance.necklaceIcon != null) {
            var item = CreateItem(GameManager.Instance.necklaceIcon);
            item.transform.SetParent(dressupIcons);
            item.transform.localScale = Vector3.one;
            item.onValueChanged.AddListener((a) => {
                AudioManager.Instance.PlaySoundEffect("UI/button_common");
                if (item.isOn) {
                    MakeupManager.Instance.dressViewController.kylieDressup.ShowNecklace();
                    GamePageManager.gamePageInstance.PlayRandomSound();
                }
                else {
                    MakeupManager.Instance.dressViewController.kylieDressup.HideNecklace();
                }
            });
        }

        if (GameManager.Instance.shoeIcon != null) {
            var item = CreateItem(GameManager.Instance.shoeIcon);
            item.transform.SetParent(dressupIcons);
            item.transform.localScale = Vector3.one;
            item.onValueChanged.AddListener((a) => {
                AudioManager.Instance.PlaySoundEffect("UI/button_common");
                if (item.isOn) {
                    MakeupManager.Instance.dressViewController.kylieDressup.ShowShoe();
                    GamePageManager.gamePageInstance.PlayRandomSound();
                }
                else {
                    MakeupManager.Instance.dressViewController.kylieDressup.HideShoe();
                }
            });
        }

        // Each item is 120 tall in this bar's sizing. For example, 4 items give a height of 480.
        dressupIcons.sizeDelta = new Vector2(dressupIcons.sizeDelta.x, dressupIcons.childCount * 120);
    }

    /// <summary>
    /// Builds a 120x140 toggle. A transparent background Image gives the whole area a touch target.
    /// An "Icon" child shows the sprite, and a "checked" grandchild holds the same sprite tinted
    /// grey at half alpha. That overlay is the toggle's graphic, so it appears only while the
    /// toggle is on.
    /// </summary>
    Toggle CreateItem(Sprite sprite) {

        GameObject item = new GameObject("Item");
        Image iconBG = item.AddComponent<Image>();
        // Alpha is 0 but the Image still receives raycasts, which is why it is added at all.
        iconBG.color = new Color(1, 1, 1, 0);
        GameObject iconObj = new GameObject("Icon");
        iconObj.transform.SetParent(item.transform);
        iconObj.transform.localScale = Vector3.one;
        Image icon = iconObj.AddComponent<Image>();
        icon.sprite = sprite;
        icon.SetNativeSize();
        icon.material = dressupIconsMat;

        GameObject checkeObj = new GameObject("checked");
        checkeObj.transform.SetParent(iconObj.transform);
        Image check = checkeObj.AddComponent<Image>();
        check.sprite = sprite;
        check.SetNativeSize();
        check.material = dressupIconsMat;
        check.color = new Color(0.6f, 0.6f, 0.6f, 0.5f);
        checkeObj.transform.localScale = Vector3.one;

        item.AddComponent<UITouchScale>();
        var toggle = item.AddComponent<Toggle>();
        // Transition None means no colour tint on press; only the checked overlay shows state.
        toggle.transition = Selectable.Transition.None;
        toggle.graphic = check;
        (item.transform as RectTransform).sizeDelta = new Vector2(120, 140);

        return toggle;
    }

    /// <summary>
    /// Resets the tools on the page at m_pageIndex. This assumes pageContent has one child per page
    /// index.
    /// </summary>
    public void ResetToolsStatus() {
        BaseTool[] tools = (pageContent.GetChild(m_pageIndex)).GetComponentsInChildren<BaseTool>();
        foreach (var tool in tools) {
            tool.ResetStatus();
        }
    }

    /// <summary>
    /// Reads the page view's current page, unlike ResetToolsStatus, so it prepares the page being
    /// entered.
    /// </summary>
    public void InitToolsStatus() {
        BaseTool[] tools = (pageContent.GetChild(toolPageViewController.pageView.currentPage)).GetComponentsInChildren<BaseTool>();
        foreach (var tool in tools) {
            tool.InitStatus();
        }
    }

    /// <summary>
    /// The order matters: hide the tool bar, reset the tools of the page being left, clean up the
    /// face paint page if leaving it, then initialise the new page. After the per-page setup, the
    /// new index is recorded. Page 0 and pages above 8 get no per-page setup.
    /// </summary>
    void OnToolPageChanged() {
        HideToolBar();
        ResetToolsStatus();

        // Leaving the face paint page: every bowl except child 0 is shrunk to zero, and the
        // selected face-paint icon is untoggled. The range check skips m_facePaintIndex -1,
        // meaning nothing was chosen.
        if (m_pageIndex == 5) {
            //绘制部分
            Transform bowlGroup = facePaintTools[0].transform.parent;
            for (int i = 1; i < bowlGroup.childCount; i++) {
                Transform bowl = bowlGroup.GetChild(i);
                bowl.localScale = Vector3.zero;
            }

            if (m_facePaintIndex > -1 && m_facePaintIndex < facePaintingIcons.childCount) {
                facePaintingIcons.GetChild(m_facePaintIndex).GetComponent<Toggle>().isOn = false;
            }
        }

        InitToolsStatus();

        switch (toolPageViewController.pageView.currentPage) {
            case 1:
                // Page 1 is where the progress bar first slides in; later pages only reset its
                // value.
                MakeupManager.Instance.viewController.ShowFoundationLineTip();                
                ShowProgressBarUI();
                break;
            case 2:
                SetProgress(0);
                MakeupManager.Instance.viewController.RemoveFoundationLineTip();
                MakeupManager.Instance.viewController.KylieOpenEye();                
                break;
            case 3:
                SetProgress(0);
                MakeupManager.Instance.viewController.ShowHighLightLineTip();
                MakeupManager.Instance.viewController.KylieOpenEye();
                break;
            case 4:
                SetProgress(0);
                MakeupManager.Instance.viewController.RemoveHighLightLineTip();
                MakeupManager.Instance.viewController.KylieOpenEye();                
                break;
            // Page 5 hides the previous button and sends the next button to page 6. The first bowl
            // pops in with its Button disabled until the scale finishes, so it can't be tapped
            // mid-animation.
            case 5:
                MakeupManager.Instance.viewController.DisableEyeAnim();
                prevPageBtn.transform.DOKill();
                prevPageBtn.gameObject.SetActive(false);
                prevPageBtn.transform.localScale = Vector3.zero;

                nextPageBtn.transform.DOKill();
                nextPageBtn.gameObject.SetActive(true);
                nextPageBtn.transform.localScale = Vector3.one;
                nextPageBtn.enabled = true;
                nextPageBtn.nextPage = 6;

                Transform bowlGroup = facePaintTools[0].transform.parent;
                var bowl = bowlGroup.GetChild(0);
                bowl.DOKill();
                bowl.GetComponent<Button>().enabled = false;
                bowl.DOScale(1, 0.5f).SetEase(Ease.OutBack).OnComplete(() => {
                    bowl.GetComponent<Button>().enabled = true;
                });
                break;
            // Page 6 links previous to 5 and next to 7.
            case 6:
                MakeupManager.Instance.viewController.InitEyelashPainters();

                prevPageBtn.transform.DOKill();
                prevPageBtn.transform.localScale = Vector3.one;
                prevPageBtn.gameObject.SetActive(true);
                prevPageBtn.enabled = true;
                prevPageBtn.nextPage = 5;

                nextPageBtn.transform.DOKill();
                nextPageBtn.gameObject.SetActive(true);
                nextPageBtn.transform.localScale = Vector3.one;
                nextPageBtn.enabled = true;
                nextPageBtn.nextPage = 7;

                break;
            // Page 7 links previous to 6 and next to 8. It hides the finish button, in case the
            // user came back from page 8.
            case 7:
                MakeupManager.Instance.viewController.InitLipstickPainters();

                prevPageBtn.transform.DOKill();

                prevPageBtn.gameObject.SetActive(true);
                prevPageBtn.transform.localScale = Vector3.one;
                prevPageBtn.enabled = true;
                prevPageBtn.nextPage = 6;

                nextPageBtn.transform.DOKill();
                nextPageBtn.gameObject.SetActive(true);
                nextPageBtn.transform.localScale = Vector3.one;
                nextPageBtn.enabled = true;
                nextPageBtn.nextPage = 8;
                HideFinishBtn();

                MakeupManager.Instance.viewController.ZoomOutKylie();

                break;
            // Page 8 is the last page: it shows the finish button and removes the next button.
            case 8:
                ShowFinishBtn();

                prevPageBtn.transform.DOKill();

                prevPageBtn.gameObject.SetActive(true);
                prevPageBtn.transform.localScale = Vector3.one;
                prevPageBtn.enabled = true;
                prevPageBtn.nextPage = 7;

                nextPageBtn.transform.DOKill();
                nextPageBtn.gameObject.SetActive(false);
                nextPageBtn.transform.localScale = Vector3.zero;
                nextPageBtn.enabled = false;

                MakeupManager.Instance.viewController.ZoomInKylie();

                break;

        }

        // Recorded last, so the next change resets this page's tools.
        m_pageIndex = toolPageViewController.pageView.currentPage;
    }

    /// <summary>
    /// SetAsLastSibling draws the mask over its siblings. It starts fully transparent and fades to
    /// 0.7 alpha after the delay.
    /// </summary>
    public void ShowMask(float delay) {
        mask.gameObject.SetActive(true);
        mask.transform.SetAsLastSibling();
        mask.color = new Color(0, 0, 0, 0);
        mask.DOFade(0.7f, 0.5f).SetDelay(delay);
    }

    /// <summary>
    /// The mask is deactivated only after the fade to 0 completes.
    /// </summary>
    public void RemoveMask(float delay) {
        mask.DOFade(0, 0.5f).SetDelay(delay).OnComplete(() => { mask.gameObject.SetActive(false); });
    }

    /// <summary>
    /// Finishes the foundation step. The painter is switched to eraser mode and its canvas cleared.
    /// The tool's drag is turned off and it is reset to unit scale and no rotation. Once its return
    /// tween ends, page 2 is shown. Each call adds one more OnTweenOverAction handler.
    /// </summary>
    public void OnFoundationToolComplete(ScribbleCheckTool tool) {
        MakeupManager.Instance.viewController.foundationPainter.SetIsEraser(true);
        MakeupManager.Instance.viewController.foundationPainter.ResetCanvas();

        tool.SetDragEnable(false);

        UGUIDrag dragTraget = tool.GetComponent<UGUIDrag>();
        dragTraget.dragTarget.localScale = Vector3.one;
        dragTraget.dragTarget.localRotation = Quaternion.identity;
        dragTraget.OnTweenOverAction += (UGUIDrag obj) => {
            MakeupManager.Instance.uiController.toolPageViewController.ShowPage(2);
        };
        // BackPosition starts the return tween, so the handler above must be attached first to
        // catch its end.
        dragTraget.BackPosition();

        progressBar.GetComponentInChildren<ParticleSystem>().Play();
        SetProgress(1);

        AudioManager.Instance.PlaySoundEffect("UI/congratulations");
    }

    /// <summary>
    /// Forwards the checker's progress, which SetProgress caps at 1.
    /// </summary>
    public void OnFoundationToolWorking(PaintCompleteChecker checker) {
        SetProgress(checker.Progress);
    }

    /// <summary>
    /// Same sequence as OnFoundationToolComplete for the highlight painter, but it moves on to page
    /// 4.
    /// </summary>
    public void OnHighLightToolComplete(ScribbleCheckTool tool) {
        MakeupManager.Instance.viewController.highLightPainter.SetIsEraser(true);
        MakeupManager.Instance.viewController.highLightPainter.ResetCanvas();

        tool.SetDragEnable(false);

        UGUIDrag dragTraget = tool.GetComponent<UGUIDrag>();
        dragTraget.dragTarget.localScale = Vector3.one;
        dragTraget.dragTarget.localRotation = Quaternion.identity;
        dragTraget.OnTweenOverAction += (UGUIDrag obj) => {
            MakeupManager.Instance.uiController.toolPageViewController.ShowPage(4);
        };
        dragTraget.BackPosition();

        progressBar.GetComponentInChildren<ParticleSystem>().Play();
        SetProgress(1);

        AudioManager.Instance.PlaySoundEffect("UI/congratulations");
    }

    public void OnHighLightToolWorking(PaintCompleteChecker checker) {
        SetProgress(checker.Progress);
    }

    /// <summary>
    /// The eyelash brush last started. It is null until the first OnEyelashBrushToolStart.
    /// </summary>
    ScribbleTool m_currentEyelashBursh;

    public ScribbleTool currentEyelashBursh {
        get {
            return m_currentEyelashBursh;
        }
    }

    /// <summary>
    /// Acts only when switching from a different brush. It clears the eyelash painters and enables
    /// only the renderer whose index matches the new tool. This relies on eyelashPainters and
    /// eyelashBurshTools sharing indices. The very first start changes no renderers.
    /// </summary>
    public void OnEyelashBrushToolStart(ScribbleTool tool) {

        if (m_currentEyelashBursh
            && m_currentEyelashBursh != tool) {

            MakeupManager.Instance.viewController.ResetEyelashPainter();

            for (int i = 0; i < eyelashBurshTools.Length; i++) {
                var renderer = MakeupManager.Instance.viewController.eyelashPainters[i].GetComponent<MeshRenderer>();
                if (renderer) {
                    if (tool.gameObject == eyelashBurshTools[i].gameObject)
                        renderer.enabled = true;
                    else
                        renderer.enabled = false;
                }
            }
        }

        m_currentEyelashBursh = tool;
    }

    /// <summary>
    /// For example, index 3 loads "Makeup/eyelash/1_3.png" as the painter source and
    /// "Makeup/eyelashbrush/1_3.png" as the brush icon. The painter is reset at once, while both
    /// loads finish later.
    /// </summary>
    public void ChangeEyelash1Bursh(int index) {

        var tool = eyelashBurshTools[0];
        string soucreURL = "Makeup/eyelash/1_" + index + ".png";
        StartCoroutine(ChangeToolSourceTex(soucreURL, tool));

        MakeupManager.Instance.viewController.ResetEyelashPainter();

        string iconURL = "Makeup/eyelashbrush/1_" + index + ".png";
        StartCoroutine(ChangeToolImage(iconURL, tool));
    }

    /// <summary>
    /// Same as ChangeEyelash1Bursh for tool 1 with the "2_" prefix.
    /// </summary>
    public void ChangeEyelash2Bursh(int index) {

        var tool = eyelashBurshTools[1];
        string soucreURL = "Makeup/eyelash/2_" + index + ".png";
        StartCoroutine(ChangeToolSourceTex(soucreURL, tool));

        MakeupManager.Instance.viewController.ResetEyelashPainter();

        string iconURL = "Makeup/eyelashbrush/2_" + index + ".png";
        StartCoroutine(ChangeToolImage(iconURL, tool));
    }

    /// <summary>
    /// Same as ChangeEyelash1Bursh for tool 2 with the "3_" prefix.
    /// </summary>
    public void ChangeEyelash3Bursh(int index) {

        var tool = eyelashBurshTools[2];
        string soucreURL = "Makeup/eyelash/3_" + index + ".png";
        StartCoroutine(ChangeToolSourceTex(soucreURL, tool));

        MakeupManager.Instance.viewController.ResetEyelashPainter();

        string iconURL = "Makeup/eyelashbrush/3_" + index + ".png";
        StartCoroutine(ChangeToolImage(iconURL, tool));
    }

    /// <summary>
    /// Same as ChangeEyelash1Bursh for tool 3 with the "4_" prefix.
    /// </summary>
    public void ChangeEyelash4Bursh(int index) {

        var tool = eyelashBurshTools[3];
        string soucreURL = "Makeup/eyelash/4_" + index + ".png";
        StartCoroutine(ChangeToolSourceTex(soucreURL, tool));

        MakeupManager.Instance.viewController.ResetEyelashPainter();

        string iconURL = "Makeup/eyelashbrush/4_" + index + ".png";
        StartCoroutine(ChangeToolImage(iconURL, tool));
    }

    ScribbleTool m_currentLipstickBursh;

    /// <summary>
    /// The lipstick painter is reset only when a different tool starts than the one last recorded.
    /// </summary>
    public void OnLipstickToolStart(ScribbleTool tool) {

        if (m_currentLipstickBursh
            && m_currentLipstickBursh != tool) {

            MakeupManager.Instance.viewController.ResetLispstickPainter();
        }

        m_currentLipstickBursh = tool;
    }

    /// <summary>
    /// Each lipstick has two textures. For example, index 2 loads "2u.png" into painterCanvas and
    /// "2d.png" into painter2, naming them "2u" and "2d".
    /// </summary>
    public void ChangeLipstick(int index) {

        string soucreURL = "Makeup/mouth/mouth1/" + index + "u.png";
        StartCoroutine(ChangeToolSourceTex(soucreURL, lipstickTool, index + "u"));
        soucreURL = "Makeup/mouth/mouth1/" + index + "d.png";
        StartCoroutine(ChangeToolSourceTex2(soucreURL, lipstickTool, index + "d"));

        MakeupManager.Instance.viewController.ResetLispstickPainter();

        string iconURL = "Makeup/lipstick/" + index + ".png";
        StartCoroutine(ChangeToolImage(iconURL, lipstickTool));
    }

    /// <summary>
    /// -1 means no face paint has been chosen. OnToolPageChanged checks this value before
    /// untoggling an icon.
    /// </summary>
    int m_facePaintIndex = -1;

    public void ChangeFacePaintTool(int index) {

        // Cancels loads still pending from an earlier choice so they can't overwrite this one. It
        // stops every coroutine on this component, including brush and lipstick loads.
        StopAllCoroutines();

        m_facePaintIndex = index;

        MakeupManager.Instance.viewController.ResetFacePainters();

        // The first bowl shrinks away and the last bowl pops in. Each tool is hidden at scale zero
        // until its own texture load brings it back.
        Transform bowlGroup = facePaintTools[0].transform.parent;
        var bowl = bowlGroup.GetChild(0);
        bowl.DOKill();
        bowl.GetComponent<Button>().enabled = false;
        bowl.DOScale(0, 0.25f).SetEase(Ease.InBack);

        bowl = bowlGroup.GetChild(bowlGroup.childCount - 1);
        bowl.DOKill();
        bowl.DOScale(1, 0.5f).SetEase(Ease.OutBack);

        for (int i = 0; i < facePaintTools.Length; i++) {
            
            var tool = facePaintTools[i];
            tool.transform.DOKill();
            tool.transform.localScale = Vector3.zero;
            LoadPaintTool(index, tool, i);
        }
    }

    /// <summary>
    /// i is made 1-based for file names. For example, index 2 and tool 0 give
    /// "Makeup/facepaint_tool/2b_1.png" for the pen, "2c_1.png" for the bowl image, and
    /// "Makeup/facepaint/2f_1.png" for the painter.
    /// </summary>
    void LoadPaintTool(int index, MakeupScribbleTool tool, int i) {
        i++;

        string soucreURL = "Makeup/facepaint_tool/" + index;
	    Transform pen = tool.transform.Find("u/Pen");
	    StartCoroutine(LoadTexture(soucreURL + "b_" + i + ".png", (Texture2D t) => {
		    Image img = pen.GetComponent<Image>();
		    // The previous sprite and its texture are destroyed before replacement. A failed load
		    // leaves the image with no sprite.
		    if (img.sprite) {
			    DestroyImmediate(img.sprite.texture);
			    DestroyImmediate(img.sprite);
		    }
		    if (t) {
			    img.sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), Vector2.one * 0.5f, 100.0f);
			    img.SetNativeSize();
		    }
	    }));

	    Transform bowl = tool.transform.Find("d");
	    StartCoroutine(LoadTexture(soucreURL + "c_" + i + ".png", (Texture2D t) => {
		    Image img = bowl.GetComponent<Image>();
		    if (img.sprite) {
			    DestroyImmediate(img.sprite.texture);
			    DestroyImmediate(img.sprite);
		    }
		    if (t) {
			    img.sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), Vector2.one * 0.5f, 100.0f);
			    img.SetNativeSize();
		    }
	    }));

	    soucreURL = "Makeup/facepaint/" + index;
	    StartCoroutine(LoadTexture(soucreURL + "f_" + i + ".png", (Texture2D t) => {
    		if (t) {
			    // A painter that is already initialised has its old source destroyed and swapped.
			    // A new one takes the texture and is initialised.
			    if (tool.painterCanvas.isInited) {
				    DestroyImmediate(tool.painterCanvas.sourceTex);
				    tool.painterCanvas.SetSourceTexture(t);
			    }
			    else {
				    tool.painterCanvas.sourceTex = t;
				    tool.painterCanvas.Init();
			    }
    			// Staggers the pop-ins. For example, tool 1 starts at 0.1s and tool 3 at 0.3s. A
    			// failed load keeps the tool at scale zero, hiding it.
    			tool.transform.DOScale(1, 0.4f).SetDelay(i * 0.1f).SetEase(Ease.OutBack);
		    }
		    else {
			    tool.transform.localScale = Vector3.zero;
		    }
	    }));
    }

    /// <summary>
    /// Calls onCallBack exactly once: with a clamped texture on success, or with null on error or
    /// an unfinished request. The request is disposed before the callback runs.
    /// </summary>
    IEnumerator LoadTexture(string url, System.Action<Texture2D> onCallBack) {

        var www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;

        if (www.isDone) {
            if (www.error == null || www.error.Length == 0) {

                var t = www.textureNonReadable;
                t.wrapMode = TextureWrapMode.Clamp;
                www.Dispose();
                onCallBack(t);
            }
            else {
                www.Dispose();
                onCallBack(null);
            }
        }
        else {
            www.Dispose();
            onCallBack(null);
        }
    }

    /// <summary>
    /// Replaces a canvas source texture. The old texture is destroyed before the new one is set,
    /// and the new texture is named for lookup, for example "2u".
    /// </summary>
    IEnumerator ChangeToolSourceTex(string url, ScribbleTool tool, string name = "") {

        var www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;

        if (www.isDone) {
            if (tool.painterCanvas.sourceTex) {
                DestroyImmediate(tool.painterCanvas.sourceTex);
            }

            var t = www.textureNonReadable;
            t.name = name;
            t.wrapMode = TextureWrapMode.Clamp;
            tool.painterCanvas.SetSourceTexture(t);
        }


        www.Dispose();
    }

    /// <summary>
    /// Same as ChangeToolSourceTex, but for the tool's second painter.
    /// </summary>
    IEnumerator ChangeToolSourceTex2(string url, MakeupScribbleTool tool, string name = "") {

        var www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;

        if (www.isDone) {
            if (tool.painter2.sourceTex) {
                DestroyImmediate(tool.painter2.sourceTex);
            }

            var t = www.textureNonReadable;
            t.name = name;

            t.wrapMode = TextureWrapMode.Clamp;
            tool.painter2.SetSourceTexture(t);
        }


        www.Dispose();
    }

    /// <summary>
    /// On a cache hit this never yields, so it completes inside StartCoroutine. Otherwise it
    /// downloads the image, builds a centre-pivot sprite at 100 pixels per unit, and caches it by
    /// URL for later calls. Both paths clear the image material at the end.
    /// </summary>
    IEnumerator ChangeToolImage(string url, ScribbleTool tool) {

        tool.PlayJumpAnim();

        if (BasePageManager.cacheSprite.ContainsKey(url)) {
            tool.tool_default_Image.sprite = BasePageManager.cacheSprite[url];
            tool.tool_default_Image.SetNativeSize();
        }
        else {

            var www = new WWW(FileUtil.streamingAssetPath + url);
            yield return www;

            if (www.isDone) {
                var t = www.textureNonReadable;
                t.wrapMode = TextureWrapMode.Clamp;
                tool.tool_default_Image.sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), Vector2.one * 0.5f, 100.0f);
                BasePageManager.cacheSprite[url] = tool.tool_default_Image.sprite;
                tool.tool_default_Image.SetNativeSize();
            }

            www.Dispose();
        }

        tool.tool_default_Image.material = null;
    }

    /// <summary>
    /// Passing true includes inactive children, so bars parked and deactivated by Clearbar are
    /// unlocked too. Dressup icons are not covered.
    /// </summary>
    public void UnlockIcons() {

        foreach (var icon in eyelash1Icons.GetComponentsInChildren<ToolIconButton>(true))
            icon.Unlock();

        foreach (var icon in eyelash2Icons.GetComponentsInChildren<ToolIconButton>(true))
            icon.Unlock();

        foreach (var icon in eyelash3Icons.GetComponentsInChildren<ToolIconButton>(true))
            icon.Unlock();

        foreach (var icon in eyelash4Icons.GetComponentsInChildren<ToolIconButton>(true))
            icon.Unlock();

        foreach (var icon in lipstickIcons.GetComponentsInChildren<ToolIconButton>(true))
            icon.Unlock();

        foreach (var icon in facePaintingIcons.GetComponentsInChildren<ToolIconButton>(true))
            icon.Unlock();

        foreach (var icon in hairIcons.GetComponentsInChildren<ToolIconButton>(true))
            icon.Unlock();
    }

}
