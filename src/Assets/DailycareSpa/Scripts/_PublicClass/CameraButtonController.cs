using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CameraButtonController : MonoBehaviour
{
    void Start()
    {

    }

    public void OnClickButton()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_camera");
        Transform pgb = Instantiate(Resources.Load<Transform>("PhotoPopUp"));
        pgb.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        pgb.transform.localPosition = Vector3.zero;
        pgb.transform.localScale = Vector3.one;
    }
}
