/*
 * Shows a yes/no popup about going back to the map and reports the answer through a callback.
 * CreateAlert instantiates the prefab under the object tagged Canvas, and Show animates it in and
 * registers the callback. The first YES or NO click disables the component, animates the popup
 * out, invokes the callback with the result and destroys the popup.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BackMapAlertPopController : MonoBehaviour
{
    public static BackMapAlertPopController instance;
    public Image mask;
    public RectTransform container;
    public event Action<bool> OnCallBack;
    private bool m_result;

    private void Awake()
    {
        Color color = mask.color;
        color.a = 0;
        mask.color = color;
        container.localScale = Vector3.zero;
    }

    public void Show(Action<bool> callBack)
    {
        mask.DOFade(0.5f, 0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
        container.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).SetDelay(0.2f);
        // The callback is added with +=, so calling Show more than once registers every callback
        // given.
        OnCallBack += callBack;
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
        // Because the component is disabled here, any later YES or NO click is ignored.
        this.enabled = false;
        mask.DOFade(0, 0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close");
        container.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
        {
            if (OnCallBack != null)
            {
                // The callback runs only after the shrink animation ends, and the event is then
                // cleared before the object is destroyed.
                OnCallBack(m_result);
            }
            OnCallBack = null;
            Destroy(gameObject);
        });
    }

    public static BackMapAlertPopController CreateAlert()
    {
        RectTransform prefab = Resources.Load<RectTransform>("BackMapAlertPop");
        if (prefab)
        {
            RectTransform pop = Instantiate(prefab);
            pop.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            pop.localScale = Vector3.one;
            pop.localPosition = Vector3.zero;
            return pop.GetComponent<BackMapAlertPopController>();
        }
        // Returns null when the prefab cannot be loaded.
        return null;
    }

    private void OnDestroy()
    {
        instance = null;
    }
}
