/*
 * Starts the story page and, once the loading screen is gone, begins the dialog and enters its
 * module.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class StoryPageManager : GamePageManager
{
    [Space]
    public StoryViewController viewController;

    protected override void Init()
    {
    }

    protected override void OnLoadingRemoved()
    {
        viewController.StartDialog();
        ModuleManager.Instance.EnterModule("dailycare1.0_core_story_loading");
    }
}
