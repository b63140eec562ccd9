/*
 * Acts as the page manager for the map scene. After the loading screen is removed, it starts the
 * menu reveal and the unlock effect, shows a rate-us popup once after a completed level, and
 * enters the map module; coming from "StoryPage" passes false as the second argument.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MapPageManager : GamePageManager
{
	public MapViewController viewController;

	protected override void Init ()
	{}

	protected override void OnLoadingRemoved()
	{
		viewController.StartCoroutine(viewController.ShowMenus());

		viewController.UnlockMapEffect();

		// "LevelComplete" is removed only when the popup will show; once ShowRateUs saves the
		// "ShowRateUs" preference, this branch never runs again.
		if (BasePageManager.sharedData.ContainsKey("LevelComplete") && !PlayerPrefs.HasKey ("ShowRateUs"))
		{
			BasePageManager.sharedData.Remove ("LevelComplete");

			StartCoroutine(ShowRateUs());
		}


		if(Loading.prevSceneName != "StoryPage" )
		{
			ModuleManager.Instance.EnterModule("dailycare1.0_map", !PluginManager.Instance.IsAdRemovedByIAP);
		}
		else
		{
			ModuleManager.Instance.EnterModule("dailycare1.0_map", false);

		}
	}

	IEnumerator ShowRateUs(){

		// Two end-of-frame waits push the popup past the frame in which loading was removed.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		RateUsPopUp rateUs = Instantiate(Resources.Load<RateUsPopUp>("RateUsPopUp"));
		// Parented under the object tagged "Canvas", then reset to unit scale and centre.
		rateUs.transform.SetParent (GameObject.FindGameObjectWithTag ("Canvas").transform);
		rateUs.transform.localScale = Vector3.one;
		rateUs.transform.localPosition = Vector3.zero;
		PlayerPrefs.SetInt ("ShowRateUs", 1); 
		PlayerPrefs.Save ();  
	}
}
