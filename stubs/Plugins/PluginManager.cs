// Stand-in for the maker's plug-in SDK: network check, analytics, ads flag, alerts, billing and rating; nothing is ever bought here.
using System;
using System.Collections;
using UnityEngine;

public enum SkuType
{
    IAP,
    Subscription
}

public class AnalyticsPlugin
{
    public void SendScreenEvent(string screenName)
    {
        EngineHost.Log("analytics screen " + screenName);
    }
}

public class InternalSDK
{
    public void popAlertDialog(string message)
    {
        EngineHost.Log("alert: " + message);
    }
}

public class PluginManager : MonoBehaviour
{
    static PluginManager s_instance;

    public AnalyticsPlugin analyticsPlugin = new AnalyticsPlugin();
    public InternalSDK internalSDk = new InternalSDK();
    public bool IsAdRemovedByIAP { get; set; }

    public event Action<string> OnPurchaseSuccessEvent;
    public event Action<string[]> OnRestoreQuerySuccessEvent;
    public event Action OnStartIapEvent;
    public event Action OnEndIapEvent;

    public static PluginManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                GameObject go = new GameObject("PluginManager");
                DontDestroyOnLoad(go);
                s_instance = go.AddComponent<PluginManager>();
            }
            return s_instance;
        }
    }

    public void AddNetworkCheckCallBack(Action<bool> callBack)
    {
        EngineHost.Log("network check: offline");
        callBack(false);
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void PurchaseById(string id, SkuType type)
    {
        EngineHost.Log("billing: purchase " + id + " asked, not paid");
        if (OnStartIapEvent != null)
        {
            OnStartIapEvent();
        }
        // OnEndIapEvent follows one frame after OnStartIapEvent, and OnPurchaseSuccessEvent is
        // never raised, so no purchase can succeed through this stub.
        StartCoroutine(EndIap());
    }

    IEnumerator EndIap()
    {
        yield return null;
        if (OnEndIapEvent != null)
        {
            OnEndIapEvent();
        }
    }

    public void RestoreAllPurchases()
    {
        EngineHost.Log("billing: restore asked, no purchases found");
        if (OnRestoreQuerySuccessEvent != null)
        {
            OnRestoreQuerySuccessEvent(new string[0]);
        }
    }

    public void RateUs()
    {
        EngineHost.Log("rate us: store page asked");
    }
}
