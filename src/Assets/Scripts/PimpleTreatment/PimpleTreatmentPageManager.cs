/*
 * Pimple-treatment page entry point: Awake publishes the static Instance, Init sets up the UI
 * controller, removing the loading screen shows the dialog and enters the module, and StartGame
 * slides the tools in.
 */
using UnityEngine;

public class PimpleTreatmentPageManager : GamePageManager
{
    public static PimpleTreatmentPageManager Instance;
	[Space]
	public PimpleTreatmentPageUIController uiController;
	public PimpleTreatmentViewController viewController;	
	public PimpleTreatmentDialogController dialog;

    private void Awake()
    {
        Instance = this;
    }
    protected override void Init()
    {
        uiController.Init();
    }

	protected override void OnLoadingRemoved ()
	{
		dialog.ShowDialog();
        ModuleManager.Instance.EnterModule("dailycare1.0_noncore_pimpletreatment", false);
	
	}

    public void StartGame()
    {
        uiController.ShowToolAnim();
    }
}
