/*
 * Acts as a tool button that shows a fixed page of a page view when clicked, then disables itself
 * until InitStatus turns it back on.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class NextPageTool : BaseTool
{
    [Space]
	public PageViewController pageViewController;
    [Header("Next Page")]
    public int nextPage;

	protected override void OnClickTool ()
	{
		if(enabled)
        {
            base.OnClickTool();

            // Disabling before changing the page means later clicks skip the branch, so the page
            // is not shown again until InitStatus.
            enabled = false;

            pageViewController.ShowPage(nextPage);
        }
	}

    public override void ResetStatus()
    {
        transform.DOKill();
    }

    public override void InitStatus()
    {
        enabled = true;
    }
}
