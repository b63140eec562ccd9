/*
 * Presents a full-version offer, an all-content offer, a restore button and a close button, and
 * animates them in on Start. Start subscribes to PluginManager's purchase, restore and request
 * start/end events, and OnDestroy unsubscribes them, so the handlers live only as long as the
 * popup. Before buying or restoring, the buttons check UnlockManager and show an alert instead of
 * repeating a purchase already owned. A successful purchase or restore saves the unlock and
 * broadcasts event_unlock_content. While a store request runs, a BlockLayer covers the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class IapPopUp : MonoBehaviour
{

    public Button btnClose;
    public Image mask;
    public Transform container;
    public Transform p1, p2;

    System.Action callBack;

    void Start()
    {
        // This pairs with RemoveIapListener in OnDestroy; without the removal, the events would
        // still hold these handlers after the popup is destroyed.
        AddIapListener();
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1f, 0.2f);

        btnClose.transform.localScale = Vector3.zero;
        p1.transform.localScale = Vector3.zero;
        p2.transform.localScale = Vector3.zero;
        // The starts are staggered at 0 s, 0.25 s and 0.55 s, so the offers pop in one after
        // another before the close button appears.
        p1.transform.DOScale(0.7f, 0.35f).SetEase(Ease.OutBack);
        p2.transform.DOScale(0.7f, 0.35f).SetDelay(0.25f).SetEase(Ease.OutBack);
        btnClose.gameObject.SetActive(true);
        btnClose.transform.DOScale(1, 0.4f).SetDelay(0.55f).SetEase(Ease.OutBack);
    }

    public void OnClickGetFullVersion()
    {
        // Close sets enabled to false, so clicks during the closing animation do nothing.
        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            if (UnlockManager.instance.GetUnlockFullVersion())
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            else
                PluginManager.Instance.PurchaseById("net.dorlavik.facepaintemergency.all", SkuType.IAP);
        }
    }

    public void OnClickGetAllContent()
    {
        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            if(UnlockManager.instance.GetUnlockAllContent())
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            else
                PluginManager.Instance.PurchaseById("net.dorlavik.facepaintemergency.cotent", SkuType.IAP);
        }
    }

    public void OnClickRestore()
    {
        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            // Restore is skipped only when the full version is owned; owning just the content
            // still allows a restore.
            if (UnlockManager.instance.GetUnlockFullVersion())
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            }
            else {
                PluginManager.Instance.RestoreAllPurchases();
            }
        }
    }

    public void OnClickClose()
    {

        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            Close();
        }
    }

    void Close()
    {
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close");
        callBack = null;
        enabled = false;
        container.DOScale(0, 0.5f).SetEase(Ease.InBack);
        // Destroy waits for the mask fade to end at 0.7 s (0.4 s delay plus 0.3 s), after the 0.5
        // s container shrink.
        mask.DOFade(0, 0.3f).SetDelay(0.4f).OnComplete(() =>
        {
            Destroy(gameObject);
        });

    }

    void OnDestroy()
    {
        RemoveIapListener();
    }

    void AddIapListener() {
        PluginManager.Instance.OnPurchaseSuccessEvent += OnPurchaseSuccess;
        PluginManager.Instance.OnRestoreQuerySuccessEvent += OnRestoreQuerySuccess;
        PluginManager.Instance.OnStartIapEvent += OnProductRequestBegin;
        PluginManager.Instance.OnEndIapEvent += OnProductRequestEnd;
    }

    void RemoveIapListener()
    {
        PluginManager.Instance.OnPurchaseSuccessEvent -= OnPurchaseSuccess;
        PluginManager.Instance.OnRestoreQuerySuccessEvent -= OnRestoreQuerySuccess;
        PluginManager.Instance.OnStartIapEvent -= OnProductRequestBegin;
        PluginManager.Instance.OnEndIapEvent -= OnProductRequestEnd;
    }

    void OnPurchaseSuccess(string iapId)
    {
        // Ids are matched exactly; any other id is ignored.
        if (iapId.Equals("net.dorlavik.facepaintemergency.all")) {
            UnlockedFullVersion();
        }
        else if (iapId.Equals("net.dorlavik.facepaintemergency.cotent")) {
            UnlockAllContent();
        }
    }
    void OnPurchaseFailed(string iapId) { }
    void OnPurchaseCancelled(string iapId) { }

    void OnRestoreFailed(string iapId) { }

    void OnRestoreQuerySuccess(string[] iapIds) {
        if (iapIds != null && iapIds.Length > 0)
        {
            for (int i = 0; i < iapIds.Length; i++)
            {
                string iapId = iapIds[i];
                // Finding the full-version id stops the scan, so a content id listed before it is
                // unlocked but one listed after it is not processed.
                if(iapId.Equals("net.dorlavik.facepaintemergency.all")){
                    UnlockedFullVersion();
                    break;
                }else if(iapId.Equals("net.dorlavik.facepaintemergency.cotent")){
                    UnlockAllContent();
                }
            }
        }
    }
    void OnRestoreCancelled(string iapId) { }
    void OnNoRestore() { }
    void OnProductRequestBegin()
    {
        // Show at the start of a request and Remove at its end bracket each store operation with
        // the blocking layer.
        BlockLayer.Show();
    }
    void OnProductRequestEnd()
    {
        BlockLayer.Remove(2f);
    }
    void OnProductsNotReady()
    {

    }

    void UnlockedFullVersion() {
        // This guard makes repeated notifications harmless: the unlock is saved, ads are flagged
        // as removed and the event is sent only the first time.
        if (!UnlockManager.instance.GetUnlockFullVersion())
        {
            UnlockManager.instance.SaveUnlockFullVersion();
            PluginManager.Instance.IsAdRemovedByIAP = true;// remove ad
            Messenger.DispatchEvent("event_unlock_content");
        }
    }
    void UnlockAllContent()
    {
        // The same guard applies to content: the save and the broadcast happen once.
        if (!UnlockManager.instance.GetUnlockAllContent())
        {
            UnlockManager.instance.SaveUnlockAllContent();
            Messenger.DispatchEvent("event_unlock_content");
        }
    }
}
