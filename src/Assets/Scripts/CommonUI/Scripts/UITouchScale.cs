/*
 * Gives a UI element press feedback: pointer down tweens it to baseScale enlarged by scale, and
 * pointer up tweens it back, both over during seconds.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
[DisallowMultipleComponent]
public class UITouchScale : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{

    public float scale = 0.1f;
    public float during = 0.15f;
    public Vector3 baseScale = Vector3.one;
    // Use this for initialization
    void Start()
    {

    }

    #region IPointerDownHandler implementation
    public void OnPointerDown(PointerEventData eventData)
    {
        if (enabled)
        {
            // With a scale of 0.1 and a baseScale of one, the element grows to 1.1 on press;
            // disabling the component keeps both tweens from starting.
            transform.DOScale(baseScale * (1 + scale), during);
        }
    }
    #endregion

    #region IPointerUpHandler implementation

    public void OnPointerUp(PointerEventData eventData)
    {
        if (enabled)
        {
            transform.DOScale(baseScale, during);
        }
    }

    #endregion


}
