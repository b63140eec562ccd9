/*
 * Starts the spa page, which is one of the GamePageManager pages. Awake publishes the instance
 * through a static field so the spa controllers can reach each other. Init sets up the UI, and
 * once the loading screen is gone the page starts the dialog and enters its module.
 */
using DG.Tweening;
using UnityEngine;

public class SpaPageManager : GamePageManager
{
    public static SpaPageManager Instance;
    [Space]
    public SpaPageUIController uiController;
    public SpaPageViewController viewController;
    public SpaDialogController dialogController;

    void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
        uiController.Init();
    }

    protected override void OnLoadingRemoved()
    {
        // The dialog is a coroutine run on the dialog controller itself, so its life is tied to
        // that component rather than to this manager.
        dialogController.StartCoroutine(dialogController.StartDialog());
        ModuleManager.Instance.EnterModule("dailycare1.0_noncore_spa");
    }



    /// <summary>
    /// Slides the tool strip into view; see ShowToolAnim.
    /// </summary>
    public void StartGame()
    {
        uiController.ShowToolAnim();
    }

}
