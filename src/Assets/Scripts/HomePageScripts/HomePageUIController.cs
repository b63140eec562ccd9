/*
 * Sets up the home UI's starting state in Start. It removes the shop button, spreads the web and
 * sound buttons 50 units apart, moves the logo and privacy button away from their laid-out spots
 * after saving those spots, and hides the play button. ShowLogo and ShowAnim, called from
 * HomePageManager's intro, tween everything back to the saved positions, so they must run after
 * Start. The audio toggle stores 1 or 0 under "audio" in PlayerPrefs and applies the same value to
 * AudioListener.volume.
 */
using System.Collections;
using DG.Tweening;
using Michsky.UI.ModernUIPack;
using UnityEngine;
using UnityEngine.UI;

public class HomePageUIController : MonoBehaviour
{
    public RectTransform logo;
    public RectTransform btnPlay;
    public RectTransform btnAudio;
    public RectTransform bottomCenter;
    public RectTransform btnWeb;
    public RectTransform btnShop;
    public RectTransform btnSound;
    public RectTransform btnPrivacy;

    private Vector2 m_logoPos;
    private Vector2 m_btnPrivacyPos;

    private void Start()
    {
        Destroy(btnShop.gameObject);

        btnWeb.transform.localPosition += new Vector3(50, 0, 0);
        btnSound.transform.localPosition -= new Vector3(50, 0, 0);

        // These positions are saved before they are overwritten below: the logo sits at y = 670
        // until ShowLogo drops it back to the saved y.
        m_logoPos = logo.anchoredPosition;
        m_btnPrivacyPos = btnPrivacy.anchoredPosition;

        btnPrivacy.anchoredPosition = new Vector2(-180, btnPrivacy.anchoredPosition.y);
        logo.anchoredPosition = new Vector2(logo.anchoredPosition.x, 670);
        btnPlay.localScale = Vector3.zero;
        btnPlay.gameObject.SetActive(false);

        // With no stored key the default of 1 counts as audio on.
        int audioOn = PlayerPrefs.GetInt("audio", 1);
        // isOn is set before the listener is added, so this first assignment doesn't trigger
        // OnAudioChange's sound and save.
        btnAudio.GetComponent<Toggle>().isOn = audioOn == 1;
        btnAudio.GetComponent<Toggle>().onValueChanged.AddListener(OnAudioChange);
    }

    public void OnOpenWebsite(string url)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        Application.OpenURL(url);
    }

    /// <summary>
    /// After SetParent the scale and local position are reset, because SetParent keeps the world
    /// transform and the popup would otherwise sit off-center.
    /// </summary>
    public void OnClickShop()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        var tr = Instantiate(Resources.Load<Transform>("IapPopUp"));
        tr.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        tr.localScale = Vector3.one;
        tr.localPosition = Vector3.zero;
    }

    private void OnAudioChange(bool isOn)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        btnAudio.GetComponent<Toggle>().isOn = isOn;

        PlayerPrefs.SetInt("audio", isOn ? 1 : 0);
        // The global listener volume is either full or silent.
        AudioListener.volume = (isOn ? 1 : 0);
        PlayerPrefs.Save();
    }

    public void ShowLogo()
    {
        AudioManager.Instance.PlayMusic("InGame/Title");
        // After the 0.5 s OutBack drop, the logo's animator is switched on and the logo bobs 10
        // units up and back forever, 1.25 s each way.
        logo.DOAnchorPosY(m_logoPos.y, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            logo.GetComponentInChildren<Animator>().enabled = true;
            logo.DOAnchorPosY(m_logoPos.y + 10, 1.25f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        });
    }

    public IEnumerator ShowAnim()
    {
        yield return new WaitForSeconds(0.25f);

        btnPlay.gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("UI/show");
        // Tween is started only when the scale reaches 1, so the pulse runs between 1 and 1.1.
        btnPlay.DOScale(1, 0.75f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            btnPlay.GetComponent<HomePagePlayButtonController>().Tween();
        });
        bottomCenter.DOAnchorPosY(250, 0.6f).SetEase(Ease.OutCubic);
        btnPrivacy.DOAnchorPosX(m_btnPrivacyPos.x, 0.5f).SetEase(Ease.OutBack);
    }
}
