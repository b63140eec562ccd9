/*
 * Drives the shopping screen's UI. It slides the prev/next/finish buttons and three bottom
 * category bars in and out with DOTween, and swaps one icon strip at a time into a shared
 * scrollable tool bar. Buttons are disabled before their tweens start; the show tweens with
 * completion callbacks turn them back on at the end. The m_show flags record which strip is up so
 * repeated clicks are ignored. Finishing hides the remaining UI, copies the sprites of the items
 * chosen in the shared ShoppingViewController into GameManager, and then asks that view controller
 * to show the package.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShoppingUIController : MonoBehaviour
{
    public RectTransform btnPrev;
    public RectTransform btnNext;
    public Button buttonFinish;


    public RectTransform dressBar;
    public RectTransform jewelryBar;
    public RectTransform shoesBar;

    public RectTransform toolIconBar;
    public RectTransform content;

    public RectTransform clothTopIcons;
    public RectTransform clothBottomIcons;
    public RectTransform clothSkirtIcons;

    public RectTransform headwearIcons;
    public RectTransform handwearIcons;
    public RectTransform necklaceIcons;
    public RectTransform shoesIcons;

    /// <summary>
    /// The clothing flags (top, down, skirt) exclude each other, as do the three jewelry flags.
    /// Shoes has its own flag. Flags in different groups are cleared together only by HideToolBar.
    /// </summary>
    bool m_showClothTopBar = false;
    bool m_showClothDownBar = false;
    bool m_showClothSkirtBar = false;

    bool m_showHeadwearBar = false;
    bool m_showHandwearBar = false;
    bool m_showNecklaceBar = false;
    bool m_showShoesBar = false;

    void Start()
    {
        // Parks the three category bars at y = -450, below their rest position at y = 0, which the
        // Show*BottomBar tweens move them to.
        dressBar.anchoredPosition = new Vector2(0, -450);
        jewelryBar.anchoredPosition = new Vector2(0, -450);
        shoesBar.anchoredPosition = new Vector2(0, -450);

        // Kept inactive until a strip is shown. ShowIconsBar reads this active state to decide
        // whether to play the first-open voice line.
        toolIconBar.gameObject.SetActive(false);
    }

    /// <summary>
    /// Resetting x to 40 undoes the -40 slide from HidePrevBtn, so the button pops back in place by
    /// scaling from zero. The Button stays disabled until the scale-in finishes, so clicks during
    /// the animation are ignored.
    /// </summary>
    public void ShowPrevBtn()
    {
        Button btn = btnPrev.GetComponent<Button>();
        btn.enabled = false;
        btnPrev.anchoredPosition = new Vector2(40, btnPrev.anchoredPosition.y);
        btnPrev.transform.localScale = Vector3.zero;
        btnPrev.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            btn.enabled = true;
        });
    }

    public void HidePrevBtn()
    {
        Button btn = btnPrev.GetComponent<Button>();
        btn.enabled = false;
        // Only slides the button out and leaves it disabled; ShowPrevBtn is what re-enables it.
        btnPrev.DOAnchorPosX(-40, 0.5f).SetEase(Ease.InBack);
    }

    /// <summary>
    /// Mirror of ShowPrevBtn on the other edge: the hide offset is x = 40, and the rest position is
    /// -40.
    /// </summary>
    public void ShowNextBtn()
    {
        Button btn = btnNext.GetComponent<Button>();
        btn.enabled = false;
        btnNext.anchoredPosition = new Vector2(-40, btnNext.anchoredPosition.y);
        btnNext.transform.localScale = Vector3.zero;
        btnNext.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            btn.enabled = true;
        });
    }

    public void HideNextBtn()
    {
        Button btn = btnNext.GetComponent<Button>();
        btn.enabled = false;
        btnNext.DOAnchorPosX(40, 0.5f).SetEase(Ease.InBack);
    }

    public void ShowFinishBtn()
    {
        buttonFinish.enabled = false;
        // DOKill(false) stops any running show or hide tween on this transform without snapping it
        // to its end, so quick show/hide calls don't fight over anchoredPosition.
        buttonFinish.transform.DOKill(false);
        (buttonFinish.transform as RectTransform).DOAnchorPosX(-60, 0.5f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            buttonFinish.enabled = true;
        });
    }

    public void HideFinishBtn()
    {
        buttonFinish.enabled = false;
        buttonFinish.transform.DOKill(false);
        (buttonFinish.transform as RectTransform).DOAnchorPosX(60, 0.5f).SetEase(Ease.InCubic);
    }

    /// <summary>
    /// The order matters: the UI is hidden and the chosen icons are copied into GameManager before
    /// the package view is shown. SaveBoughtIcons reads the view controller's current indices.
    /// </summary>
    public void OnClickFinish()
    {
        AudioManager.Instance.PlaySoundEffect("UI/menu_close");
        (buttonFinish.transform as RectTransform).DOAnchorPosX(60, 0.5f).SetEase(Ease.InBack);
        buttonFinish.enabled = false;

        HidePrevBtn();
        HideShoesBottomBar();
        HideToolBar();

        // save icons
        SaveBoughtIcons();

        ShoppingPageManager.Instance.viewController.ShowShopingPackage();
    }

    void SaveBoughtIcons()
    {
        ShoppingViewController viewController = ShoppingPageManager.Instance.viewController;
        // An index of 0 means nothing was picked, and index n maps to child n - 1 of the matching
        // strip. For example, skirtClothIndex 3 reads the sprite under child 2. A chosen skirt
        // takes the place of top and bottom, so those two icons are saved only when
        // skirtClothIndex is 0.
        if (viewController.skirtClothIndex > 0)
        {
            // Each strip child is expected to have a child named "Icon" with an Image component.
            GameManager.Instance.clothSkirtIcon = clothSkirtIcons.GetChild(viewController.skirtClothIndex - 1).Find("Icon").GetComponent<Image>().sprite;
        }
        else
        {
            if (viewController.topClothIndex > 0)
            {
                GameManager.Instance.clothTopIcon = clothTopIcons.GetChild(viewController.topClothIndex - 1).Find("Icon").GetComponent<Image>().sprite;
            }

            if (viewController.bottomClothIndex > 0)
            {
                GameManager.Instance.clothBottomIcon = clothBottomIcons.GetChild(viewController.bottomClothIndex - 1).Find("Icon").GetComponent<Image>().sprite;
            }
        }

        if (viewController.handwearIndex > 0)
        {
            GameManager.Instance.handwearIcon = handwearIcons.GetChild(viewController.handwearIndex - 1).Find("Icon").GetComponent<Image>().sprite;
        }

        if (viewController.headwearIndex > 0)
        {
            GameManager.Instance.headwearIcon = headwearIcons.GetChild(viewController.headwearIndex - 1).Find("Icon").GetComponent<Image>().sprite;
        }

        if (viewController.necklaceIndex > 0)
        {
            GameManager.Instance.necklaceIcon = necklaceIcons.GetChild(viewController.necklaceIndex - 1).Find("Icon").GetComponent<Image>().sprite;
        }

        if (viewController.shoeIndex > 0)
        {
            GameManager.Instance.shoeIcon = shoesIcons.GetChild(viewController.shoeIndex - 1).Find("Icon").GetComponent<Image>().sprite;
        }
    }

    /// <summary>
    /// The content holds the strip currently on show. This moves child 0 back under this
    /// controller, parks it far off screen at (2000, 2000) and deactivates it, so the next strip
    /// can take its place.
    /// </summary>
    void Clearbar()
    {
        if (content.childCount > 0)
        {
            RectTransform bar = content.GetChild(0) as RectTransform;
            bar.SetParent(transform);
            bar.anchoredPosition = new Vector2(2000, 2000);
            bar.gameObject.SetActive(false);
        }
    }

    public void HideToolBar()
    {
        // Clearing every flag lets any Show*Bar call run again after the tool bar closes.
        AudioManager.Instance.PlaySoundEffect("UI/menu_close");
        m_showClothTopBar = false;
        m_showClothDownBar = false;
        m_showClothSkirtBar = false;

        m_showHeadwearBar = false;
        m_showHandwearBar = false;
        m_showNecklaceBar = false;
        m_showShoesBar = false;

        // Killing a running show tween first keeps it from overriding this slide to x = -150. The
        // bar is only deactivated once the slide completes.
        toolIconBar.DOKill(false);
        toolIconBar.DOAnchorPosX(-150, 0.5f).OnComplete(() =>
        {
            toolIconBar.gameObject.SetActive(false);
        });
    }

    void ShowIconsBar(RectTransform bar)
    {
        // The voice line plays only when the tool bar was inactive, meaning a fresh open.
        // Switching strips while it is open plays just the menu_open sound. If a show interrupts a
        // hide, the DOKill below drops the hide's deactivate callback, so the bar stays active.
        if (!toolIconBar.gameObject.activeSelf)
        {
            AudioManager.Instance.PlaySoundEffect("InGame/Let_me_see_which_ones_pick", 1f, 0.1f);
        }

        AudioManager.Instance.PlaySoundEffect("UI/menu_open");
        toolIconBar.gameObject.SetActive(true);
        // Must run before the new strip is parented. Otherwise, with an empty content, Clearbar
        // would find the new strip at child 0 and remove it.
        Clearbar();

        bar.gameObject.SetActive(true);
        bar.SetParent(content);
        // The strip starts offset by its own height and drops to y = 0 after a 0.4 s delay, so it
        // arrives once the tool bar has mostly slid in.
        bar.anchoredPosition = new Vector2(0, bar.sizeDelta.y);
        // The content height is matched to the strip so the scroll area fits it, and the content
        // position is reset to zero so the scroll starts at the beginning.
        content.sizeDelta = new Vector2(content.sizeDelta.x, bar.sizeDelta.y);
        content.anchoredPosition = Vector2.zero;

        toolIconBar.DOKill(false);
        // x = 66 is the open position; HideToolBar moves the bar to -150.
        toolIconBar.DOAnchorPosX(66, 0.5f).SetEase(Ease.OutCubic);

        bar.DOKill(false);
        bar.DOAnchorPosY(0, 0.5f).SetDelay(0.4f);
    }

    /// <summary>
    /// The early return ignores repeat clicks on the strip already showing. Only the other clothing
    /// flags are cleared here.
    /// </summary>
    public void ShowClothTopBar()
    {
        if (m_showClothTopBar)
        {
            return;
        }
        m_showClothTopBar = true;
        m_showClothDownBar = false;
        m_showClothSkirtBar = false;

        ShowIconsBar(clothTopIcons);
    }

    public void ShowClothDownBar()
    {
        if (m_showClothDownBar)
        {
            return;
        }

        m_showClothDownBar = true;
        m_showClothTopBar = false;
        m_showClothSkirtBar = false;
        ShowIconsBar(clothBottomIcons);
    }

    public void ShowClothSkirtBar()
    {
        if (m_showClothSkirtBar)
        {
            return;
        }

        m_showClothSkirtBar = true;
        m_showClothTopBar = false;
        m_showClothDownBar = false;

        ShowIconsBar(clothSkirtIcons);
    }

    public void ShowHeadwearBar()
    {
        if (m_showHeadwearBar)
        {
            return;
        }

        m_showHeadwearBar = true;
        m_showHandwearBar = false;
        m_showNecklaceBar = false;
        ShowIconsBar(headwearIcons);
    }

    public void ShowNecklaceBar()
    {
        if (m_showNecklaceBar)
        {
            return;
        }

        m_showNecklaceBar = true;
        m_showHandwearBar = false;
        m_showHeadwearBar = false;
        ShowIconsBar(necklaceIcons);
    }

    public void ShowHandwearBar()
    {
        if (m_showHandwearBar)
        {
            return;
        }
        m_showHandwearBar = true;
        m_showHeadwearBar = false;
        m_showNecklaceBar = false;
        ShowIconsBar(handwearIcons);
    }

    /// <summary>
    /// Shoes has no sibling strips, so only its own flag is set.
    /// </summary>
    public void ShowShoeBar()
    {
        if (m_showShoesBar)
        {
            return;
        }

        m_showShoesBar = true;
        ShowIconsBar(shoesIcons);
    }

    /// <summary>
    /// Only children whose names contain "btn" are touched. They are re-enabled, and on this bar
    /// given a punch rotation, after the bar reaches y = 0, so they can't be clicked while it is
    /// moving.
    /// </summary>
    public void ShowClothBottomBar()
    {
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
        dressBar.DOAnchorPosY(0, 0.5f).SetEase(Ease.InQuint).OnComplete(() =>
        {
            for (int i = 0; i < dressBar.childCount; i++)
            {
                Transform child = dressBar.GetChild(i);
                if (child.name.IndexOf("btn") > -1)
                {
                    child.DOPunchRotation(new Vector3(0, 0, 30), 5, 2, 0.5f);
                    child.GetComponent<Button>().enabled = true;
                }
            }
        });
    }

    /// <summary>
    /// The buttons are disabled before the slide back to -450, which matches the park position from
    /// Start.
    /// </summary>
    public void HideClothBottomBar()
    {
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close");
        for (int i = 0; i < dressBar.childCount; i++)
        {
            Transform child = dressBar.GetChild(i);
            if (child.name.IndexOf("btn") > -1)
            {
                child.GetComponent<Button>().enabled = false;
            }
        }
        dressBar.DOAnchorPosY(-450, 0.5f).SetEase(Ease.InQuint);
    }

    /// <summary>
    /// Same pattern as the dress bar, with a slower, eased entrance and no punch effect.
    /// </summary>
    public void ShowJewelryBottomBar()
    {
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
        jewelryBar.DOAnchorPosY(0, 0.75f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            for (int i = 0; i < jewelryBar.childCount; i++)
            {
                Transform child = jewelryBar.GetChild(i);
                if (child.name.IndexOf("btn") > -1)
                {
                    child.GetComponent<Button>().enabled = true;
                }
            }
        });
    }

    public void HideJewelryBottomBar()
    {
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close");
        for (int i = 0; i < jewelryBar.childCount; i++)
        {
            Transform child = jewelryBar.GetChild(i);
            if (child.name.IndexOf("btn") > -1)
            {
                child.GetComponent<Button>().enabled = false;
            }
        }
        jewelryBar.DOAnchorPosY(-450, 0.5f).SetEase(Ease.InCubic);
    }

    public void ShowShoesBottomBar()
    {
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
        shoesBar.DOAnchorPosY(0, 0.75f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            for (int i = 0; i < shoesBar.childCount; i++)
            {
                Transform child = shoesBar.GetChild(i);
                if (child.name.IndexOf("btn") > -1)
                {
                    child.GetComponent<Button>().enabled = true;
                }
            }
        });
    }

    /// <summary>
    /// Disables the "btn" children first, then slides the bar down. ShowShoesBottomBar later tweens
    /// it back to y = 0.
    /// </summary>
    public void HideShoesBottomBar()
    {
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close");
        for (int i = 0; i < shoesBar.childCount; i++)
        {
            Transform child = shoesBar.GetChild(i);
            if (child.name.IndexOf("btn") > -1)
            {
                child.GetComponent<Button>().enabled = false;
            }
        }

        shoesBar.DOAnchorPosY(-400, 0.5f).SetEase(Ease.InCubic);
    }

    /// <summary>
    /// Unlocks every ToolIconButton in all seven strips.
    /// </summary>
    public void UnlockIcons()
    {
        // Passing true includes inactive children. This is needed because strips not in the
        // content have been deactivated by Clearbar.
        ToolIconButton[] clothTopButtons = clothTopIcons.GetComponentsInChildren<ToolIconButton>(true);
        for (int i = 0; i < clothTopButtons.Length; i++)
        {
            clothTopButtons[i].Unlock();
        }

        ToolIconButton[] clothBottomButtons = clothBottomIcons.GetComponentsInChildren<ToolIconButton>(true);
        for (int i = 0; i < clothBottomButtons.Length; i++)
        {
            clothBottomButtons[i].Unlock();
        }

        ToolIconButton[] clothSkirtButtons = clothSkirtIcons.GetComponentsInChildren<ToolIconButton>(true);
        for (int i = 0; i < clothSkirtButtons.Length; i++)
        {
            clothSkirtButtons[i].Unlock();
        }

        ToolIconButton[] headwearButtons = headwearIcons.GetComponentsInChildren<ToolIconButton>(true);
        for (int i = 0; i < headwearButtons.Length; i++)
        {
            headwearButtons[i].Unlock();
        }

        ToolIconButton[] handwearButtons = handwearIcons.GetComponentsInChildren<ToolIconButton>(true);
        for (int i = 0; i < handwearButtons.Length; i++)
        {
            handwearButtons[i].Unlock();
        }

        ToolIconButton[] necklaceButtons = necklaceIcons.GetComponentsInChildren<ToolIconButton>(true);
        for (int i = 0; i < necklaceButtons.Length; i++)
        {
            necklaceButtons[i].Unlock();
        }

        ToolIconButton[] shoesButtons = shoesIcons.GetComponentsInChildren<ToolIconButton>(true);
        for (int i = 0; i < shoesButtons.Length; i++)
        {
            shoesButtons[i].Unlock();
        }
    }
}
