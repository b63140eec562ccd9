/*
 * Raises onTouch when SpriteLayerInputManager sends OnClick here or to a child, but only while
 * this component is enabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class SpriteTouch : MonoBehaviour
{
    public UnityEvent onTouch = new UnityEvent();

    void OnClick(SpriteLayerInputManager.TouchEvent evt)
    {
        if (enabled)
        {
            onTouch.Invoke();
        }
    }
}
