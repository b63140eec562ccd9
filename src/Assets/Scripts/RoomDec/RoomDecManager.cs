/*
 * Room decoration page manager: Awake publishes Instance, and Init fills the inherited sounds
 * list, prepares the view and resets the party. Removing the loading screen starts the dialog,
 * whose end calls StartGame.
 */
using UnityEngine;
using DG.Tweening;

public class RoomDecManager : GamePageManager
{
    public static RoomDecManager Instance;
	[Space]
	public RoomDecUIController uiController;
	public RoomDecViewController viewController;
	public RoomDecDialogController dialogController;

    private void Awake()
    {
        Instance = this;
    }

	/// <summary>
	/// Init the Minigame.
	/// </summary>
	protected override void Init()
	{
		sounds = new string[] { "That_the_trending1", "That_the_trending2", "MyFavorite", "Cool", "Great", "Perfect", "Wow" };
        
        viewController.Init();
        GameManager.Instance.ResetParty();
	}
    
    protected override void OnLoadingRemoved()
    {
        // Runs on the dialog controller, so the coroutine belongs to that object.
        dialogController.StartCoroutine(dialogController.StartDialog());
        ModuleManager.Instance.EnterModule("dailycare1.0_core_decoration_party", false);
    }

    public void StartGame()
    {
        viewController.NextZone();
    }

    protected override void OnUnlockAds() {
        base.OnUnlockAds();
        uiController.UnlockIcons();
    }
}
