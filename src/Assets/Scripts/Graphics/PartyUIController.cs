/*
 * Animates the party scene's next, previous and finish buttons and handles their clicks. Next and
 * previous pop in by scaling up from zero and slide 40 units outward to hide, while finish slides
 * between anchored x -60 and 60. Every Show and Hide method first disables the Button component,
 * and only the Show tweens re-enable it, so a moving or hidden button ignores clicks. The click
 * handlers pass zone changes to the view controller reached through PartyManager.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PartyUIController : MonoBehaviour {

    public RectTransform btnNext;
    public RectTransform btnPrev;
    public Button buttonFinish;

    private void Start()
    {

    }

    public void ShowNextBtn()
    {
        Button btn = btnNext.GetComponent<Button>();
        btn.enabled = false;
        // Snap back to x -40, which undoes HideNextBtn's slide to 40; the entrance itself is the
        // scale tween.
        btnNext.anchoredPosition = new Vector2(-40, btnNext.anchoredPosition.y);
        btnNext.transform.localScale = Vector3.zero;
        btnNext.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).OnComplete(() => { btn.enabled = true; });
    }

    public void HideNextBtn()
    {
        Button btn = btnNext.GetComponent<Button>();
        btn.enabled = false;
        // There is no OnComplete here, so the button stays disabled until ShowNextBtn runs again.
        btnNext.DOAnchorPosX(40, 0.5f).SetEase(Ease.InBack);
    }

    public void ShowPrevBtn()
    {
        Button btn = btnPrev.GetComponent<Button>();
        btn.enabled = false;

        btnPrev.anchoredPosition = new Vector2(40, btnPrev.anchoredPosition.y);
        btnPrev.transform.localScale = Vector3.zero;
        btnPrev.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).OnComplete(() => { btn.enabled = true; });
    }

    public void HidePrevBtn()
    {
        Button btn = btnPrev.GetComponent<Button>();
        btn.enabled = false;
        btnPrev.DOAnchorPosX(-40, 0.5f).SetEase(Ease.InBack);
    }

    public void ShowFinishBtn()
    {
        buttonFinish.enabled = false;
        // Kill any running finish tween without completing it, so this slide starts from the
        // button's current spot instead of fighting the old tween.
        buttonFinish.transform.DOKill(false);
        (buttonFinish.transform as RectTransform).DOAnchorPosX(-60, 0.5f).SetEase(Ease.OutCubic).OnComplete(() => { buttonFinish.enabled = true; });
    }

    public void HideFinishBtn()
    {
        buttonFinish.enabled = false;
        buttonFinish.transform.DOKill(false);
        (buttonFinish.transform as RectTransform).DOAnchorPosX(60, 0.5f).SetEase(Ease.InCubic);        
    }

    public void OnClickFinish()
    {
        HidePrevBtn();
        HideNextBtn();

        PartyManager.Instance.viewController.DisablePeopleColliders();
        AudioManager.Instance.PlaySoundEffect("UI/menu_close");
        (buttonFinish.transform as RectTransform).DOAnchorPosX(60, 0.5f).SetEase(Ease.InBack);
        buttonFinish.enabled = false;

        // nextScene is set right after Instantiate, which is before the new component's Start
        // runs.
        Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
        loading.nextScene = "MapPage";
        BasePageManager.sharedData["LevelComplete"] = true;
    }

    public void OnClickNext()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        PartyManager.Instance.viewController.MoveToNextZone();
        PartyManager.Instance.viewController.DisablePeopleColliders();
        HideNextBtn();
        HidePrevBtn();
    }

    public void OnClickPrev()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        PartyManager.Instance.viewController.MoveToPrevZone();
        PartyManager.Instance.viewController.DisablePeopleColliders();
        HideNextBtn();
        HidePrevBtn();
    }

    /// <summary>
    /// This must pair with OnCameraOver, because ScaleBigPeople multiplies sizes by photoScale and
    /// ScaleSmallPeople divides them back.
    /// </summary>
    private void OnCameraStart()
    {
        PartyManager.Instance.viewController.ScaleBigPeople();
    }

    private void OnCameraOver()
    {
        PartyManager.Instance.viewController.ScaleSmallPeople();
    }

}
