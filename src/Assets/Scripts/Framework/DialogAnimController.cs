using UnityEngine;

public class DialogAnimController : MonoBehaviour
{
    // animation event of the dialog clips: "over" at their end, or a parameter such as "phone" or "photo"
    void OnAnimationEvent(string value)
    {
        if (value == "over")
        {
            SendMessageUpwards("OnAnimationOverCallBack");
        }
        else
        {
            SendMessageUpwards("OnAnimationParamCallBack", value);
        }
    }
}
