/*
 * Runs the shopping page through GamePageManager's hooks. Init sets the praise sound names and
 * clears the previous saved Kylie and the cached dressup icons. OnLoadingRemoved starts the intro
 * dialog, and the dialog calls StartGame to move the view to its next zone.
 */
using DG.Tweening;
using UnityEngine;

public class ShoppingPageManager : GamePageManager
{
    /// <summary>
    /// Set in Awake so the dialog controller can reach this page when its scene ends.
    /// </summary>
    public static ShoppingPageManager Instance;

    [Space]
    public ShoppingUIController uiController;
    public ShoppingViewController viewController;
    public ShoppingPageDialogController dialogController;

    void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
        sounds = new string[]{"Pretty",
                "Cute",
                "That_the_trending1",
                "That_the_trending2",
                "MyFavorite",
                "Cool",
                "Great",
                "Perfect",
                "Wow" };

        if (GameManager.Instance.savedKylie != null)
        {
            Destroy(GameManager.Instance.savedKylie);
        }
        GameManager.Instance.RemoveDressupCacheIcons();
    }

    protected override void OnLoadingRemoved()
    {
        dialogController.StartDialog();
        ModuleManager.Instance.EnterModule("dailycare1.0_core_dressup", false);
    }

    public void StartGame()
    {
        viewController.MoveToNextZone();
    }

    /// <summary>
    /// Base handling runs first, then the UI unlocks its icons.
    /// </summary>
    protected override void OnUnlockAds()
    {
        base.OnUnlockAds();
        uiController.UnlockIcons();
    }
}
