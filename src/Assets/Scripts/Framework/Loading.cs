/*
 * Loading overlay. After delay seconds it fades its CanvasGroup in, raises OnLoading, stores the
 * current scene name in prevSceneName and loads nextScene, surviving the load. It waits until the
 * new GamePageManager reports isInited, then fades out and destroys itself. Loading.current points
 * to it meanwhile, and GamePageManager polls that value.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
    public static Loading current;
    public static string prevSceneName;

    public string nextScene;
    public float delay;
    public CanvasGroup group;
    public float fadeTime = 0.3f;

    public event Action<Loading> OnLoading;

    void Awake()
    {
        current = this;
        DontDestroyOnLoad(gameObject);
        group.alpha = 0;
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(delay);
        yield return group.DOFade(1, fadeTime).WaitForCompletion();

        if (OnLoading != null)
        {
            OnLoading(this);
        }
        prevSceneName = SceneManager.GetActiveScene().name;
        SceneManager.LoadScene(nextScene);
        yield return null;

        while (GamePageManager.gamePageInstance == null || !GamePageManager.gamePageInstance.isInited)
        {
            yield return null;
        }

        yield return group.DOFade(0, fadeTime).WaitForCompletion();
        current = null;
        Destroy(gameObject);
    }
}
