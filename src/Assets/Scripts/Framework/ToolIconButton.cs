using UnityEngine;

public class ToolIconButton : MonoBehaviour
{
    public GameObject lockIcon;

    public void Unlock()
    {
        if (lockIcon)
        {
            Destroy(lockIcon);
            lockIcon = null;
        }
    }
}
