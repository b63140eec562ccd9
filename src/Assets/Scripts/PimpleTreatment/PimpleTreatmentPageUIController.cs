/*
 * Drives the tool tray and the finish button on the pimple page. Init places the tray off-screen
 * and listens for page swipes, and ShowToolAnim slides it in and removes the touch blocker. Each
 * swipe resets the tools on the page just left, tidies that page's scene state, readies the tools
 * on the new page and shows the finish button on page 1 only. Finish loads the map and unlocks map
 * level 2.
 */
using UnityEngine;
using DG.Tweening;

public class PimpleTreatmentPageUIController : MonoBehaviour
{
	public UnityEngine.UI.Image uibar_below;
	public UnityEngine.UI.Button buttonFinish;
	public UnityEngine.UI.PageViewController toolPageViewController;
	[Header("Tools init scroll")]
	public RectTransform toolsPageView;
	public RectTransform pageContent;
	public RectTransform pageViewTouchBlockLayer;

	/// <summary>
	/// Index of the page shown before the latest swipe; OnToolPageChanged reads it first and
	/// overwrites it only at its end.
	/// </summary>
	private int m_pageIndex;

	public void Init ()
	{
        uibar_below.sprite = BasePageManager.cacheSprite["Comm/UI/UIbar_below.png"];

		//tools slide event
		toolPageViewController.onPageChange.AddListener(OnToolPageChanged);
		//tools init
		toolsPageView.anchoredPosition = new Vector2(768-pageContent.sizeDelta.x,toolsPageView.anchoredPosition.y);
	}

	public void ShowToolAnim ()
	{
		// Tweens the tray from its Init offset (768 minus the content width) to x 0. The block
		// layer is destroyed only when the tween completes, so tools can't be touched mid-slide.
		toolsPageView.DOAnchorPosX(0f,0.25f).SetDelay(0.1f).SetEase(Ease.Linear).OnComplete(()=>{
			Object.Destroy(pageViewTouchBlockLayer.gameObject);
		});
	}

	public void ShowFinishBtn()
	{
		// The button stays disabled while it moves, and DOKill stops an opposite Show or Hide
		// tween so the two never fight.
		buttonFinish.enabled = false;
		buttonFinish.transform.DOKill();
		((RectTransform)buttonFinish.transform).DOAnchorPosX(-60f,0.5f).SetEase(Ease.OutCubic).OnComplete(()=>{
			buttonFinish.enabled = true;
		});
	}

	public void HideFinishBtn()
	{
		buttonFinish.enabled = false;
		buttonFinish.transform.DOKill();
		((RectTransform)buttonFinish.transform).DOAnchorPosX(60f, 0.5f).SetEase(Ease.InCubic);
	}

	public void ResetToolsStatus()
	{
		var tools = pageContent.GetChild(m_pageIndex).GetComponentsInChildren<BaseTool>();
		foreach (var t in tools) {
			t.ResetStatus();
		}
	}

	public void InitToolsStatus()
	{
		var tools = pageContent.GetChild(toolPageViewController.pageView.currentPage).GetComponentsInChildren<BaseTool>();
		foreach (var t in tools) {
			t.InitStatus();
		}
	}

	//events
	private void OnToolPageChanged(){
		ResetToolsStatus();

		if (m_pageIndex == 0) {
			PimpleTreatmentPageManager.Instance.viewController.FadeoutWaterDrops();
		} else if (m_pageIndex == 1){
			PimpleTreatmentPageManager.Instance.viewController.BackMagnifierTool();
			PimpleTreatmentPageManager.Instance.viewController.KylieZoomDefault();
		}

		InitToolsStatus();

		switch(toolPageViewController.pageView.currentPage){
		case 0:
			HideFinishBtn();
			break;
		case 1:
			ShowFinishBtn();
			break;
		}

		m_pageIndex = toolPageViewController.pageView.currentPage;
	}

	public void OnClickFinish ()
	{
        AudioManager.Instance.PlaySoundEffect("UI/menu_close");

		((RectTransform)buttonFinish.transform).DOAnchorPosX(60,0.5f).SetEase(Ease.InBack);
		buttonFinish.enabled = false;

		var loading = GameObject.Instantiate(Resources.Load<Loading>("Loading"));
		loading.nextScene = "MapPage";
		loading.delay = 0.6f;
        // Only raises the stored map level and never lowers it.
        if (UnlockManager.instance.GetUnlockMapLevel() < 2)
        {
            BasePageManager.sharedData["UnlockedMap"] = 2; //解锁地图
            UnlockManager.instance.SetMapLevel(2);
        }
	}
}
