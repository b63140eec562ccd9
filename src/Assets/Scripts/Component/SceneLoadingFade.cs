/*
 * Fades a CanvasGroup in after a delay, then, if nextScene is set, loads that scene as the only
 * scene while this object survives the change. Once loading finishes it unloads unused assets,
 * fades the group back out and destroys itself. OnLoadStart fires before the fade-in, OnLoading
 * before the load, and OnLoadEnd after the fade-out. With an empty nextScene the group stays faded
 * in and the object stays alive.
 */
using UnityEngine;

using DG.Tweening;
using UnityEngine.SceneManagement;

using System.Collections;
using UnityEngine.UI;


public class SceneLoadingFade : MonoBehaviour
{
    public CanvasGroup group;
    public float tweenTime = .5f;
    public float delay;
    public string nextScene;

    /// <summary>
    /// Holds the load operation only while a load runs, so Update logs progress only then.
    /// </summary>
    AsyncOperation m_ao;

    public event System.Action OnLoadStart;
    public event System.Action OnLoading;
    public event System.Action OnLoadEnd;

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);

        Vector3 pos = this.transform.position;
        // Sets z to the camera's z plus its near clip distance minus 100; for example, a camera at
        // z -10 with near clip 0.3 gives -109.7.
        pos.z = Camera.main.transform.position.z + Camera.main.nearClipPlane - 100;
        this.transform.position = pos;
    }

    IEnumerator Start()
    {

        group.alpha = 0;

        yield return new WaitForSeconds(delay);

        if (this.OnLoadStart != null)
            OnLoadStart();

        yield return group.DOFade(1, this.tweenTime).WaitForCompletion();

        if (!string.IsNullOrEmpty(nextScene))
        {
            if (this.OnLoading != null)
                OnLoading();

            m_ao = SceneManager.LoadSceneAsync(nextScene, LoadSceneMode.Single);

            while (!m_ao.isDone)
                yield return 0;

            // Clearing this stops the progress logging in Update.
            m_ao = null;

            Resources.UnloadUnusedAssets();


            yield return group.DOFade(0, this.tweenTime).WaitForCompletion();

            if (this.OnLoadEnd != null)
                this.OnLoadEnd();

            Destroy(this.gameObject);
        }
    }

    void Update()
    {
        if (m_ao != null)
        {
            print("Loading scene ..." + m_ao.progress);
        }
    }
}
