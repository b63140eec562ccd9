/*
 * Opens the photo popup, placed at the centre of the object tagged Canvas.
 */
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
        Transform pop = Instantiate(Resources.Load<Transform>("PhotoPopUp"));
        pop.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        pop.transform.localPosition = Vector3.zero;
        pop.transform.localScale = Vector3.one;
    }
}
