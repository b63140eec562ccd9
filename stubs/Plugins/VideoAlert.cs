// Stand-in for the maker's rewarded video alert: no video is ever available here, so it never unlocks.
using System;
using UnityEngine;

public class VideoAlert : MonoBehaviour
{
    Action m_onUnlock;

    public void SetVideoUnlockCallback(string id, Action onUnlock)
    {
        m_onUnlock = onUnlock;
        EngineHost.Log("video alert for " + id + ": no video available");
    }

    public void Close()
    {
        Destroy(gameObject);
    }
}
