/*
 * Drives the spa HUD: the sliding tool pages, the finish button and a dimming mask. Init places
 * the tool strip off to one side, and ShowToolAnim later slides it in and removes a touch blocker.
 * On each page change the tools on the page being left are reset, those on the new page are
 * initialised, and the finish button slides in or out. The finish click loads the map scene and
 * raises the saved map unlock level.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class SpaPageUIController : MonoBehaviour
{
    public Image uibar_below;
    public Button buttonFinish;
    public Image mask;
    public UnityEngine.UI.PageViewController toolPageViewController;

    [Header("Tools init scroll")]
    public RectTransform toolsPageView;
    public RectTransform pageContent;
    public RectTransform pageViewTouchBlockLayer;

    public void Init()
    {
        uibar_below.sprite = BasePageManager.cacheSprite["Comm/UI/UIbar_below.png"];
        toolPageViewController.onPageChange.AddListener(OnToolPageChanged);

        // Shifts the strip so that the right edge of the content lines up at x = 768. For example,
        // with content 1920 wide the strip starts at x = -1152, and ShowToolAnim slides it to 0.
        toolsPageView.anchoredPosition = new Vector2(768f - pageContent.sizeDelta.x, toolsPageView.anchoredPosition.y);
    }

    public void ShowToolAnim()
    {
        // The touch blocker is destroyed only after the slide ends, so the tools cannot be used
        // while they are still moving in.
        toolsPageView.DOAnchorPosX(0, 0.5f).SetDelay(0.1f).SetEase(Ease.Linear).OnComplete(() =>
        {
            Destroy(pageViewTouchBlockLayer.gameObject);
        });
    }

    public void ShowFinishBtn()
    {
        // The button stays disabled while it slides and is enabled again only when the slide
        // completes. DOKill stops any tween still running in the opposite direction.
        buttonFinish.enabled = false;

        buttonFinish.transform.DOKill();
        (buttonFinish.transform as RectTransform).DOAnchorPosX(-60, 0.5f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            buttonFinish.enabled = true;
        });
    }

    public void HideFinishBtn()
    {
        buttonFinish.enabled = false;
        buttonFinish.transform.DOKill();
        (buttonFinish.transform as RectTransform).DOAnchorPosX(60, 0.5f).SetEase(Ease.InCubic);
    }

    //index 0 - shower
    //index 1 - aloe tree, tea tree and kylie lip
    //index 2 - skin care tools
    //index 3 - sweet bathing
    //index 4 - massage chair
    int m_pageIndex;
    public void ResetToolsStatus()
    {
        // m_pageIndex still holds the page that was shown before the change, because it is updated
        // only at the end of OnToolPageChanged.
        BaseTool[] tempTools = pageContent.GetChild(m_pageIndex).GetComponentsInChildren<BaseTool>();
        foreach (var item in tempTools)
        {
            item.ResetStatus();
        }

    }

    public void InitToolsStatus()
    {
        // Reads the page being moved to from the page view.
        BaseTool[] tempTools = pageContent.GetChild(toolPageViewController.pageView.currentPage).GetComponentsInChildren<BaseTool>();
        foreach (var item in tempTools)
        {
            item.InitStatus();
        }
    }

    /// <summary>
    /// The order of steps matters here. It resets the old page, runs the leave effects, initialises
    /// the new page, updates the button, and only then records the new index. Page 3 hides the
    /// finish button and page 4 shows it, while pages 0 to 2 leave it as it was.
    /// </summary>
    private void OnToolPageChanged()
    {
        ResetToolsStatus();
        if (m_pageIndex == 0)
        {
            //when leave shower tool
            SpaPageManager.Instance.viewController.FadeoutWaterDrops();
        }
        else if (m_pageIndex == 1)
        {
            //when leave aloe tree tools

        }

        InitToolsStatus();
        switch (toolPageViewController.pageView.currentPage)
        {
            case 0:
                //shower
                break;
            case 1:
                //aloe tree
                break;
            case 2:
                //skin care tools
                break;
            case 3:
                HideFinishBtn();
                break;
            case 4:
                //massage chair tools
                ShowFinishBtn();
                break;
            default:
                break;
        }

        m_pageIndex = toolPageViewController.pageView.currentPage;
    }

    public void OnClickFinish()
    {
        AudioManager.Instance.PlaySoundEffect("UI/menu_close");
        (buttonFinish.transform as RectTransform).DOAnchorPosX(60, 0.5f).SetEase(Ease.InBack);
        buttonFinish.enabled = false;
        Loading load = Instantiate(Resources.Load<Loading>("Loading"));
        load.nextScene = "MapPage";
        load.delay = 0.6f;
        // The unlock level is only ever raised to 3 and never lowered. For example, a stored level
        // of 5 is left unchanged.
        if (UnlockManager.instance.GetUnlockMapLevel() < 3)
        {
            BasePageManager.sharedData["UnlockedMap"] = 3;
            UnlockManager.instance.SetMapLevel(3);
        }
    }

    public void ShowMask(float delay)
    {
        mask.gameObject.SetActive(true);
        // Moving the mask to the last sibling draws it above the other siblings. Its alpha is
        // reset to 0 and then fades to 0.7 after the given delay.
        mask.transform.SetAsLastSibling();
        mask.color = new Color(0, 0, 0, 0);
        mask.DOFade(0.7f, 0.5f).SetDelay(delay);
    }

    public void RemoveMask(float delay)
    {
        mask.DOFade(0f, 0.5f).SetDelay(delay).OnComplete(() =>
        {
            // The mask is deactivated only after the fade has finished, so it keeps blocking input
            // until then.
            mask.gameObject.SetActive(false);
        });
    }



}
