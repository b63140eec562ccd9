/*
 * Plays the home scene's intro once the loading screen is gone and lets the player quit with
 * Escape. OnLoadingRemoved enters the home module, then starts ShowAnim, a timed coroutine that
 * moves between the two characters and finally starts HomePageUIController.ShowAnim. That puts the
 * play button on screen about 8.2 s after loading ends. Init hides harry at zero scale, so each
 * DOScale(1) in ShowAnim makes him grow in from nothing.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class HomePageManager : GamePageManager
{
    public Animator harry;
    public Animator kylie;
    public ParticleSystem kylieParticle;
    public HomePageUIController uiController;

    protected override void Init()
    {
        harry.transform.localScale = Vector3.zero;
    }

    protected override void OnLoadingRemoved()
    {
        // The second argument is true unless ads were removed through an in-app purchase.
        ModuleManager.Instance.EnterModule("dailycare1.0_home", !PluginManager.Instance.IsAdRemovedByIAP);

        StartCoroutine(ShowAnim());
    }

    /// <summary>
    /// Scaled-time waits plus the awaited 0.3 s scale tweens give this timeline: logo at 0.1 s,
    /// kylie sad at 0.3 s, harry in and sad at 2.1 s, out at 4.4 s, kylie happy at 5.4 s, harry
    /// back and happy at 7.2 s, UI at 8.2 s.
    /// </summary>
    IEnumerator ShowAnim()
    {
        yield return new WaitForSeconds(0.1f);
        uiController.ShowLogo();

        yield return new WaitForSeconds(0.2f);
        kylie.SetTrigger("sad");

        yield return new WaitForSeconds(1.5f);
        yield return harry.transform.DOScale(1f, 0.3f).WaitForCompletion();
        harry.SetTrigger("sad");

        yield return new WaitForSeconds(2f);
        yield return harry.transform.DOScale(0f, 0.3f).WaitForCompletion();
        kylieParticle.Play();

        yield return new WaitForSeconds(1f);
        kylie.Play("kylie_homepage_happy");
        
        yield return new WaitForSeconds(1.5f);
        yield return harry.transform.DOScale(1f, 0.3f).WaitForCompletion();
        harry.SetTrigger("happy");
        
        yield return new WaitForSeconds(1f);
        StartCoroutine(uiController.ShowAnim());
    }

    void Update()
    {
        // No alert opens while a Loading exists or while ConfirmPopUpController.instance is set,
        // so repeated Escape presses don't stack alerts.
        if (Loading.current == null && Input.GetKeyDown(KeyCode.Escape) && ConfirmPopUpController.instance == null)
        {
            var alert =
                ConfirmPopUpController.CreateAlert();

            alert.Show("Are you sure you want to quit this game?",
                (result) => { if (result) PluginManager.Instance.QuitGame(); });
        }
    }
}
