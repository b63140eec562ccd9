/*
 * Covers a locked map scene with a dimmed mask and a lock button that animates in, then pulses.
 * Clicking the lock spawns a video alert, passing it unlockId and OnUnlock. When that callback
 * fires, the unlock is saved through UnlockManager, and Remove fades everything out, calls removed
 * and destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using System.Collections;

public class ScenLockedController : MonoBehaviour
{

    public static ScenLockedController Instance;

    public Image mask;
    public Transform lockBtn;
    [HideInInspector]
    public string unlockId;

    Tween m_yoyoTween;

    public System.Action removed;

    IEnumerator Start()
    {
        Instance = this;

        mask.color = new Color(0, 0, 0, 0);
        lockBtn.localScale = Vector3.zero;
        yield return mask.DOFade(0.7f, 0.25f).WaitForCompletion();
        yield return lockBtn.DOScale(1, 0.5f).SetEase(Ease.OutBack).WaitForCompletion();
        // A loop count of -1 repeats the pulse until Remove kills the tween.
        m_yoyoTween = lockBtn.DOScale(Vector3.one * 1.1f, 1).SetLoops(-1, LoopType.Yoyo);
    }


    void ShowVideoAlert() {
        string prefabName = "AndroidVideoAlert";
        Transform alert = Instantiate(Resources.Load<Transform>(prefabName));
        // The alert is placed under the same parent as this lock, at its centre and at unit scale.
        alert.SetParent(transform.parent);
        alert.localScale = Vector3.one;
        alert.localPosition = Vector3.zero;
        alert.GetComponent<VideoAlert>().SetVideoUnlockCallback(unlockId, OnUnlock);
    }

    void OnUnlock()
    {
        UnlockManager.instance.SaveMapSceneUnlocked(unlockId);
        Remove();
    }

    public void OnClickLock() {
        // m_yoyoTween is set only after both intro tweens finish, so clicks during the intro are
        // ignored.
        if (enabled && m_yoyoTween != null)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            ShowVideoAlert();
        }
    }

    public void Remove(){
        enabled = false;
        m_yoyoTween.Kill();
        m_yoyoTween = null;
        lockBtn.DOScale(0, 0.4f).SetEase(Ease.InBack);
        mask.DOFade(0, 0.25f).SetDelay(0.3f).OnComplete(()=> {
            // removed is called before the object is destroyed and Instance is cleared.
            if(removed != null)
                removed();
            Destroy(gameObject);
            Instance = null;
        });
    }
}
