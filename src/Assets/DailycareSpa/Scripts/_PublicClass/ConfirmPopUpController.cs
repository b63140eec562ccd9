/*
 * Shows a confirmation popup with an optional message and reports yes or no through a callback.
 * CreateAlert instantiates it under the root object named Canvas, and Show sets the text and
 * animates it in. The first click closes it, runs the callbacks after the shrink animation and
 * destroys the popup.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmPopUpController : MonoBehaviour
{
    public static ConfirmPopUpController instance;
    public Image mask;
    public RectTransform container;
    public Text txtInfo;
    public event Action<bool> OnCallBack;
    private bool m_result;

    private void Awake()
    {
        // Each new popup replaces the static instance, and OnDestroy clears it again.
        instance = this;
        Color color = mask.color;
        color.a = 0;
        mask.color = color;
        container.localScale = Vector3.zero;
    }

    public void Show(string info, Action<bool> callBack)
    {
        // A null or empty message keeps the text already set on the prefab.
        if (!string.IsNullOrEmpty(info))
        {
            txtInfo.text = info;
        }
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
        // The scale is reset to zero so the pop-in animation always starts from nothing.
        container.localScale = Vector3.zero;
        OnCallBack += callBack;
        mask.DOFade(0.5f, 0.25f);
        container.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).SetDelay(0.2f);
    }

    public void OnClickYES()
    {
        if (this.enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            m_result = true;
            Close();
        }
    }

    public void OnClickNO()
    {
        if (this.enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            m_result = false;
            Close();
        }
    }

    void Close()
    {
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close");
        // Disabling the component makes any further YES or NO clicks do nothing.
        this.enabled = false;
        mask.DOFade(0, 0.25f);
        container.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
        {
            if (OnCallBack != null)
            {
                OnCallBack(m_result);
            }
            OnCallBack = null;
            Destroy(gameObject);
        });
    }

    public static ConfirmPopUpController CreateAlert()
    {
        RectTransform prefab = Resources.Load<RectTransform>("ConfirmPopUp");
        if (prefab)
        {
            RectTransform pop = Instantiate(prefab);
            // Looks for the Canvas by its root path, whereas the back-map popup finds it by tag.
            pop.SetParent(GameObject.Find("/Canvas").transform);
            pop.localScale = Vector3.one;
            pop.localPosition = Vector3.zero;
            return pop.GetComponent<ConfirmPopUpController>();
        }
        return null;
    }

    private void OnDestroy()
    {
        instance = null;
    }
}
