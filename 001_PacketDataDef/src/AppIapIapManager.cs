using SA.IOSNative.StoreKit;
using UnityEngine;

public class AppIapIapManager : MonoBehaviour
{
    private System.Action<string> m_Callback;

    private System.Action<PurchaseResult> m_IAPCallback;

    #region -=-=-=-=-=- UNITY FUNCTION -=-=-=-=-=-

    void Awake()
    {
        //Callback으로 오는 gameObject가 파괴되어서는 안되므로..
        DontDestroyOnLoad(this);

        var logNameDic = IGlobal.DataMgr.GetCashPurchaselogNameDic();

        //PurchaseLogNameDic Product ID 설정.
        foreach (var purchaseLogName in logNameDic)
        {
            var itemInfo = purchaseLogName.Value;
            if (string.IsNullOrEmpty(itemInfo.iOSPurchseProductName))
                continue;

            Debug.Log("IAP-" + purchaseLogName.Value.iOSPurchseProductName);
            PaymentManager.Instance.AddProductId(purchaseLogName.Value.iOSPurchseProductName);
        }

        //PAYMENT Event 함수 정의.
        PaymentManager.OnStoreKitInitComplete += OnStoreKitInitComplete;
        PaymentManager.OnTransactionComplete += OnTransactionComplete;
    }

    #endregion

    public void RequestlAPInit(System.Action<string> callback)
    {
        m_Callback = callback;

        PaymentManager.Instance.LoadStore(false);
    }

    #region IAP INIT CALLBACK

    private void OnStoreKitInitComplete(SA.Common.Models.Result result)
    {
        if (result.IsSucceeded)
        {
            if (m_Callback != null)
            {
                System.Action<string> temp = m_Callback;
                m_Callback = null;
                temp("0");
            }
        }
        else
        {
            IOSNativePopUpManager.showMessage("StoreKit Init Failed", "Error code: " +
                                                                result.Error.Code + "\nError description:" + result.Error.Message);

            if (m_Callback != null)
            {
                System.Action<string> temp = m_Callback;
                m_Callback = null;
                temp("1");
            }
        }
    }

    #endregion

    #region IAP REQUEST BUY

    public void RequestlAPBuy(string purchaseId, System.Action<PurchaseResult> callback)
    {
#if UNITY_EDITOR
        return;
#endif

        if (m_IAPCallback != null)
        {
            Debug.LogWarning("RequestlAPBuy check system");
        }

        m_IAPCallback = callback;

        if (m_IAPCallback == null)
        {
            Debug.LogWarning("RequestlAPBuy m_Callback == null");
            return;
        }

        PaymentManager.Instance.BuyProduct(purchaseId);
    }

    private void OnTransactionComplete(PurchaseResult result)
    {
        if (m_IAPCallback != null)
        {
            System.Action<PurchaseResult> temp = m_IAPCallback;
            m_IAPCallback = null;
            temp(result);
        }
    }

    #endregion
}
