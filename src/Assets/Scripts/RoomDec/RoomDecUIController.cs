/*
 * Drives the room-decoration HUD: it tweens the prev, next and finish buttons in and out, swaps
 * icon panels into two sliding bars, and handles clicks. Navigation clicks hide everything and
 * hand over to RoomDecManager's view controller, which calls back into the Show methods once the
 * map has moved. Finish saves the choices, opens a Loading overlay aimed at MapPage and raises the
 * unlocked map level. Every button tween disables the Button first, and only the Show paths enable
 * it again, so a hidden button stays unclickable.
 */
using BaseFrame;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RoomDecUIController : MonoBehaviour
{
	public Button buttonFinish;
	public RectTransform btnPrev;
	public RectTransform btnNext;

	public RectTransform firstIconBar;
	public RectTransform firstContent;
	public RectTransform secondIconBar;
	public RectTransform secondContent;
	public RectTransform zone1TypeIcons;
	public RectTransform zone2TypeIcons;
	public RectTransform zone3TypeIcons;

	public RectTransform balloonIcon;
	public RectTransform decorationIcons;
	public RectTransform lineIcons;
	public RectTransform lightIcons;
	public RectTransform partyTitleIcons;
	public RectTransform soundsIcons;

	void Start()
	{

	}

	public void ShowPrevBtn()
	{
		// Snaps the button to x 40 and scale 0 before popping it in, so each show starts from the
		// same place even if the last hide left it at -40.
		var btn = btnPrev.GetComponent<Button>();
		btn.enabled = false;
		btnPrev.anchoredPosition = new Vector2(40f, btnPrev.anchoredPosition.y);
		btnPrev.transform.localScale = Vector3.zero;
		btnPrev.transform.DOScale(1f, 0.5f)
		.SetEase(Ease.OutBack)
		.OnComplete(() =>
		{
			// Clicks are accepted only after the pop-in finishes.
			btn.enabled = true;
		});
	}

	public void HidePrevBtn()
	{
		var btn = btnPrev.GetComponent<Button>();
		btn.enabled = false;
		// Slides off to x -40 and leaves the button disabled; ShowPrevBtn resets it.
		btnPrev.DOAnchorPosX(-40f, 0.5f)
		.SetEase(Ease.InBack);
	}

	public void ShowNextBtn()
	{
		var btn = btnNext.GetComponent<Button>();
		btn.enabled = false;
		btnNext.anchoredPosition = new Vector2(-40f, btnNext.anchoredPosition.y);
		btnNext.transform.localScale = Vector3.zero;
		btnNext.transform.DOScale(1f, 0.5f)
		.SetEase(Ease.OutBack)
		.OnComplete(() =>
		{
			btn.enabled = true;
		});
	}

	public void HideNextBtn()
	{
		var btn = btnNext.GetComponent<Button>();
		btn.enabled = false;
		btnNext.DOAnchorPosX(40f, 0.5f)
		.SetEase(Ease.InBack);
	}

	public void ShowFinishBtn()
	{
		var btn = buttonFinish;
		btn.enabled = false;
		// Kills any running tween on the finish button so a show and a hide issued close together
		// don't fight over its x.
		btn.transform.DOKill();
		(btn.transform as RectTransform).DOAnchorPosX(-60, 0.5f)
		.SetEase(Ease.OutCubic)
		.OnComplete(() =>
		{
			btn.enabled = true;
		});
	}

	public void HideFinishBtn()
	{
		var btn = buttonFinish;
		btn.enabled = false;
		btn.transform.DOKill();
		(btn.transform as RectTransform).DOAnchorPosX(60f, 0.5f)
		.SetEase(Ease.InCubic);
	}

	public void OnClickFinish()
	{
		AudioManager.Instance.PlaySoundEffect("UI/menu_close");

		(buttonFinish.transform as RectTransform).DOAnchorPosX(60f, 0.5f)
		.SetEase(Ease.InBack);

		buttonFinish.enabled = false;
		HideSecondBar();
		HideFirstBar();
		HideNextBtn();
		HidePrevBtn();

		// The chosen indices are written to GameManager before the view pans out for the final
		// overview.
		RoomDecManager.Instance.viewController.SaveChanged();
		RoomDecManager.Instance.viewController.ShowAll();

		var loading = Instantiate(Resources.Load<Loading>("Loading"));
		loading.nextScene = "MapPage";
		loading.delay = 4f;

		// Raises the unlocked map level to 5 only if it is lower, storing it in both the shared
		// page data and UnlockManager; a level already at 5 or above is left alone.
		if (UnlockManager.instance.GetUnlockMapLevel() < 5)
		{
            BasePageManager.sharedData["UnlockedMap"] = 5;
			UnlockManager.instance.SetMapLevel(5);
		}
	}

	public void OnClickNext()
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		HideFirstBar();
		HideSecondBar();
		HidePrevBtn();
		HideNextBtn();
		// Hiding happens first; the view controller's move callback brings the bars and buttons
		// back for the new zone.
		RoomDecManager.Instance.viewController.NextZone();
	}

	public void OnClickPrev()
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		HideFirstBar();
		HideSecondBar();
		HidePrevBtn();
		HideNextBtn();
		RoomDecManager.Instance.viewController.PrevZone();
	}

	void ClearSecondbar()
	{
		// Only the first child is parked: it is moved under this object at (2000, 2000) and
		// deactivated, so a later Show call can reuse it.
		if (secondContent.childCount > 0)
		{
			var rt = secondContent.GetChild(0) as RectTransform;
			rt.SetParent(this.transform);
			rt.anchoredPosition = new Vector2(2000f, 2000f);
			rt.gameObject.SetActive(false);
		}
	}

	void ClearFirstbar()
	{
		if (firstContent.childCount > 0)
		{
			var rt = firstContent.GetChild(0) as RectTransform;
			rt.SetParent(this.transform);
			rt.anchoredPosition = new Vector2(2000f, 2000f);
			rt.gameObject.SetActive(false);
		}
	}

	public void HideSecondBar()
	{
		AudioManager.Instance.PlaySoundEffect("UI/menu_close");

		secondIconBar.DOKill();
		secondIconBar.DOAnchorPosX(-150f, 0.5f)
		.OnComplete(() =>
		{
			// The bar is deactivated only after it has slid out to x -150.
			secondIconBar.gameObject.SetActive(false);
		});
	}

	public void ShowSecondBar(RectTransform bar)
	{
		AudioManager.Instance.PlaySoundEffect("UI/menu_open");
		secondIconBar.gameObject.SetActive(true);
		ClearSecondbar();
		bar.gameObject.SetActive(true);
		bar.SetParent(secondContent);
		// Starts the panel one panel-height up, so a height of 300 puts it at y 300. After 0.4 s
		// it slides to y 0, dropping in while the bar slides to x 66.
		bar.anchoredPosition = new Vector2(0f, bar.sizeDelta.y);
		// The content height follows the panel so the content rectangle matches it.
		secondContent.sizeDelta = new Vector2(secondContent.sizeDelta.x, bar.sizeDelta.y);
		secondContent.anchoredPosition = Vector2.zero;
		secondIconBar.DOKill();
		secondIconBar.DOAnchorPosX(66f, 0.5f)
		.SetEase(Ease.OutCubic);
		bar.DOKill();
		bar.DOAnchorPosY(0f, 0.5f).SetDelay(0.4f);
	}


	public void ShowZone1TypeBar()
	{
		AudioManager.Instance.PlaySoundEffect("UI/menu_open");
		zone1TypeIcons.gameObject.SetActive(true);
		ClearFirstbar();
		// Same flow as the other zone bars: park the old panel, reparent this zone's panel into
		// firstContent at the origin, slide the bar to x 66 and size the content to the panel
		// height.
		zone1TypeIcons.SetParent(firstContent);
		zone1TypeIcons.anchoredPosition = Vector2.zero;
		firstIconBar.DOAnchorPosX(66f, 0.5f)
		.SetEase(Ease.OutCubic);
		firstContent.sizeDelta = new Vector2(firstContent.sizeDelta.x, zone1TypeIcons.sizeDelta.y);
	}

	public void ShowZone2TypeBar()
	{
		AudioManager.Instance.PlaySoundEffect("UI/menu_open");
		zone2TypeIcons.gameObject.SetActive(true);
		ClearFirstbar();
		zone2TypeIcons.SetParent(firstContent);
		zone2TypeIcons.anchoredPosition = Vector2.zero;
		firstIconBar.DOAnchorPosX(66f, 0.5f)
		.SetEase(Ease.OutCubic);
		firstContent.sizeDelta = new Vector2(firstContent.sizeDelta.x, zone2TypeIcons.sizeDelta.y);
	}

	public void ShowZone3TypeBar()
	{
		AudioManager.Instance.PlaySoundEffect("UI/menu_open");
		zone3TypeIcons.gameObject.SetActive(true);
		ClearFirstbar();
		zone3TypeIcons.SetParent(firstContent);
		zone3TypeIcons.anchoredPosition = Vector2.zero;
		firstIconBar.DOAnchorPosX(66f, 0.5f)
		.SetEase(Ease.OutCubic);
		firstContent.sizeDelta = new Vector2(firstContent.sizeDelta.x, zone3TypeIcons.sizeDelta.y);
	}

	public void HideFirstBar()
	{
		AudioManager.Instance.PlaySoundEffect("UI/menu_close");

		firstIconBar.DOKill();
		// Unlike HideSecondBar, this leaves the first bar active after it slides out to x -100.
		firstIconBar.DOAnchorPosX(-100f, 0.5f);
	}

	public void UnlockIcons()
	{
		// Passing true includes icons under inactive objects, so panels currently parked still get
		// unlocked.
		var icons = balloonIcon.GetComponentsInChildren<ToolIconButton>(true);
		foreach (var icon in icons)
		{
			icon.Unlock();
		}

		icons = decorationIcons.GetComponentsInChildren<ToolIconButton>(true);
		foreach (var icon in icons)
		{
			icon.Unlock();
		}

		icons = lineIcons.GetComponentsInChildren<ToolIconButton>(true);
		foreach (var icon in icons)
		{
			icon.Unlock();
		}

		icons = lightIcons.GetComponentsInChildren<ToolIconButton>(true);
		foreach (var icon in icons)
		{
			icon.Unlock();
		}

		icons = partyTitleIcons.GetComponentsInChildren<ToolIconButton>(true);
		foreach (var icon in icons)
		{
			icon.Unlock();
		}

		icons = soundsIcons.GetComponentsInChildren<ToolIconButton>(true);
		foreach (var icon in icons)
		{
			icon.Unlock();
		}
	}
}
