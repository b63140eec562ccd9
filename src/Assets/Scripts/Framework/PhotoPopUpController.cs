/*
 * Captures the screen when the object starts, shows the capture as a photo that pops in behind a
 * white flash, holds it for showTime seconds, shrinks it away and then destroys itself.
 * OnCameraStart is broadcast to every root object of the active scene before the capture and
 * OnCameraOver after it, so receivers act before the pixels are read. The capture waits for the
 * end of the frame, when the rendered frame can be read.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PhotoPopUpController : MonoBehaviour
{
    public Image flash;
    public Image photo;
    public float showTime = 1.5f;

    IEnumerator Start()
    {
        photo.transform.localScale = Vector3.zero;
        SendToScene("OnCameraStart");

        yield return new WaitForEndOfFrame();
        Texture2D picture = new Texture2D(Screen.width, Screen.height) { name = "photo" };
        picture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        picture.Apply();
        photo.sprite = Sprite.Create(picture, new Rect(0, 0, picture.width, picture.height), Vector2.one * 0.5f);
        flash.color = Color.white;
        SendToScene("OnCameraOver");

        flash.DOFade(0, 0.5f);
        yield return photo.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack).WaitForCompletion();
        yield return new WaitForSeconds(showTime);
        yield return photo.transform.DOScale(0, 0.3f).SetEase(Ease.InBack).WaitForCompletion();
        Destroy(photo.sprite);
        Destroy(picture);
        Destroy(gameObject);
    }

    void SendToScene(string message)
    {
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            root.BroadcastMessage(message, SendMessageOptions.DontRequireReceiver);
        }
    }
}
