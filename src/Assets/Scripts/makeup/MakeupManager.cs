/*
 * The makeup page manager, exposed as a static Instance. Init sets the praise sound names, removes
 * any leftover makeupKylie, and initialises the UI and view controllers. After loading is removed,
 * the intro dialog is shown, and when it closes it calls StartGame. ShowDressView fades a mask to
 * opaque, swaps the makeup view for the dress view behind it, then fades the mask out and shows
 * the dress-up controls.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MakeupManager : GamePageManager
{
    public static MakeupManager Instance;

	[Space]
	public MakeupUIController uiController;
	public MakeupViewController viewController;
	public MakeupDressViewController dressViewController;
	public MakeupDialogController dialogController;

	public Image mask;

    void Awake()
	{
		// Instance is set in Awake, so other scripts can reach it from their Start, as the dialog
		// and dress view do.
		Instance = this;

	}

    protected override void Init()
    {
        sounds = new string[]{ "Cute", "That_the_trending1", "That_the_trending2", "MyFavorite", "Cool", "Great", "Perfect", "Wow" };
        randCount = 2;
        if (GameManager.Instance.makeupKylie)
        {
            Destroy(GameManager.Instance.makeupKylie);
        }

        uiController.Init();
        viewController.Init();
    }

    protected override void OnLoadingRemoved()
    {
        dialogController.ShowDialog();
        ModuleManager.Instance.EnterModule("dailycare1.0_core_makeup", false);
    }

    public void StartGame()
	{
        uiController.ShowToolAnim();
	}

	public void ShowDressView() 
	{
		mask.color = new Color(1, 1, 1, 0);
		mask.gameObject.SetActive(true);
		mask.transform.SetAsLastSibling();
		mask.DOFade(1f, 0.5f).OnComplete(delegate {
			dressViewController.gameObject.SetActive(true);
			viewController.gameObject.SetActive(false);
			dressViewController.Init();
			uiController.CreateDressupIcons();

			// The bottom tool bar is hidden while the mask is opaque and destroyed only after the
			// fade-out finishes.
			uiController.bottomToolAnchor.SetActive(false);
			// This runs after the makeup view is deactivated. Assets that are still referenced,
			// such as the reparented painters, are not unloaded.
			Resources.UnloadUnusedAssets();

			mask.DOFade(0f, 0.5f).OnComplete(delegate {
				mask.gameObject.SetActive(false);
				uiController.ShowDressupBar();
				uiController.ShowFinishBtn();
				Destroy(uiController.bottomToolAnchor);
			});
		});

	}

    override protected void OnUnlockAds()
    {
        base.OnUnlockAds();
        // An ad unlock also unlocks the UI icons, after the base handling.
        uiController.UnlockIcons();
    }

}
