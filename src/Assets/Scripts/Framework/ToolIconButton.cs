/*
 * Keeps this object's Selectable non-interactable while a lock icon is assigned. Unlock destroys
 * the icon and enables the Selectable; without a Selectable, only the icon changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToolIconButton : MonoBehaviour
{
    public GameObject lockIcon;

    void Awake()
    {
        SetInteractable(!lockIcon);
    }

    public void Unlock()
    {
        if (lockIcon)
        {
            Destroy(lockIcon);
            lockIcon = null;
        }
        SetInteractable(true);
    }

    void SetInteractable(bool interactable)
    {
        Selectable selectable = GetComponent<Selectable>();
        if (selectable)
        {
            selectable.interactable = interactable;
        }
    }
}
