/*
 * On Start, fades a mask to 0.7 alpha and pops the container in. The rate button forwards to
 * PluginManager.RateUs, and the close button animates the popup out and destroys it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class RateUsPopUp : MonoBehaviour{

    public Image mask;
    public Transform container;

    void Start() {
        mask.color = new Color(0, 0, 0, 0);
        container.localScale = Vector3.zero;
        mask.DOFade(0.7f, 0.4f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1.0f, 0.3f);
        container.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).SetDelay(0.3f);
    }

    public void OnClickRateUs()
    {
        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            PluginManager.Instance.RateUs();
        }
    }

    public void OnClickClose() {
        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/pop_up_close");
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            // Disabling first makes both buttons ignore clicks during the exit, which ends when
            // the mask fade finishes at 0.6 s (0.3 s delay plus 0.3 s).
            enabled = false;

            container.DOScale(0, 0.5f).SetEase(Ease.InBack);
            mask.DOFade(0, 0.3f).SetDelay(0.3f).OnComplete(()=> {
                Destroy(gameObject);
            });
        }
    }
}
