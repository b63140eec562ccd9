/*
 * Shows a modal tip popup. CreateAlert loads the prefab, parents it under the object tagged Canvas
 * and returns its controller. Show then sets the text, fades the mask in and pops the container
 * open. A close click disables the component so later clicks do nothing, animates out, runs every
 * callback added through Show, and destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class GameTipAlertPopController : MonoBehaviour
{
    public static GameTipAlertPopController instance;

    public Image mask;
    public RectTransform container;
    public Text word;

    public event System.Action OnCallBack;

    /// <summary>
    /// The mask starts fully transparent and the container at zero scale, so Show's tweens grow
    /// them from invisible.
    /// </summary>
    void Awake()
    {
        instance = this;
        Color color = mask.color;
        color.a = 0;
        mask.color = color;
        container.localScale = Vector3.zero;
    }

    public void Show(string tip, System.Action callBack)
    {
        word.text = tip;
        mask.DOFade(0.5f, 0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
        container.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).SetDelay(0.2f);
        OnCallBack += callBack;
    }

    public void OnClickClose()
    {

        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            Close();
        }
    }

    void Close()
    {
        enabled = false;
        mask.DOFade(0, 0.25f);

        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close");
        // The callbacks run only when the 0.3 s shrink finishes, right before the object is
        // destroyed.
        container.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(()=>{
            if(OnCallBack != null)
                OnCallBack();
            Destroy(gameObject);
        });
    }

    //===========================
    public static GameTipAlertPopController CreateAlert()
    {
        RectTransform prefab = Resources.Load<RectTransform>("GameTipAlertPop");
        // If no prefab loads, CreateAlert returns null.
        if (prefab)
        {
            RectTransform pop = Instantiate(prefab);
            pop.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            pop.localScale = Vector3.one;
            pop.localPosition = Vector3.zero;
            return pop.GetComponent<GameTipAlertPopController>();
        }
        return null;
    }


    void OnDestroy()
    {
        // Clears the static reference so it does not point at a destroyed popup.
        instance = null;
    }
}
