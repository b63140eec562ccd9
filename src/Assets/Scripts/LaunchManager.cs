/*
 * Launch scene: fixes 60 fps and single touch, then waits on a network-check callback. About 4.1 s
 * after that callback it sends a screen event, applies the stored audio setting and loads
 * HomePage. The logo pulse starts 4 s after Start, whether or not the callback has come.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LaunchManager : MonoBehaviour
{
    public Transform LogoAni;

    private IEnumerator Start()
    {
        Application.targetFrameRate = 60;
        Input.multiTouchEnabled = false;

        PluginManager.Instance.AddNetworkCheckCallBack((obj) => { StartCoroutine(Next()); });
        yield return new WaitForSeconds(4);
        LogoAni.DOScale(0.9f, 1f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
    }

    IEnumerator Next()
    {
        yield return new WaitForSeconds(0.11f);
        PluginManager.Instance.analyticsPlugin.SendScreenEvent("dailycare1.0_studio");
        // The stored 1 or 0 is used directly as the volume, and the default of 1 means full.
        AudioListener.volume = PlayerPrefs.GetInt("audio", 1);
        yield return new WaitForSeconds(4);
        SceneManager.LoadScene("HomePage");
    }
}
