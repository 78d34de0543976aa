/*
 * Runs purchases for the One store type through an OneStoreIapManager component. It keeps a record
 * of each in-flight payload in a CPayLoader backed by loader.txt. AnsPaymentPayload saves the
 * payload before buying, adds the store's txid and receipt on success, and removes the record on
 * any store error; AnsPaymentPurchaseProduct removes it once the server answers. A surviving
 * record blocks a new purchase of the same product in CheckRestoreIAP and is resent to the server
 * by PaymentRestore. Init must run first, because the other methods all use m_Payloader.
 */
using System;
using Util;
using UnityEngine;

public class CIAPOne
{
	private OneStoreIapManager m_One;
    private CPayLoader m_Payloader;
    /// <summary>
    /// Payload being processed. AnsPaymentPurchaseProduct removes this entry, and PaymentRestore
    /// sets it to the stored payload it resends.
    /// </summary>
    private string m_SelectPayload;

    public void Init(int idx, string val, Action<string> callback)
    {
        if (m_One == null)
        {
            m_One = new GameObject("OneStoreIapManager").AddComponent<OneStoreIapManager>();
        }
		// The init request is sent on every Init call, even when the component already exists.
		m_One.RequestlAPInit(GlobalValue.Loacle, Global.GameMgr.m_StoreType, idx, val, callback);
        if (m_Payloader == null)
        {
            // Created once and kept across repeated Init calls; Destory drops it together with the
            // component.
            m_Payloader = new CPayLoader("loader.txt");
        }
	}

	public void Destory()
    {
        if (m_One != null)
        {
            UnityEngine.Object.Destroy(m_One);
            m_One = null;

            //프로세스 초기화시 m_payloader가 있다 해도 new로 생성해줘야한다.
            m_Payloader = null;
        }
	}

    public bool CheckRestoreIAP(string productId)
    {
        // Loads the saved records before testing them.
        m_Payloader.Load();
        if (m_Payloader.IsPayload())
        {
            // Returns false only when a saved payload exists for this product; the user is then
            // offered the restore page instead of a new purchase. Every other case returns true
            // and lets the purchase go ahead.
            if (m_Payloader.IsProductId(productId))
            {
                Global.WindowMgr.WaitingWindow.Stop();
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12068u), EMSG_BOX_STYLE.EMBS_OKCANCEL, null, delegate (bool bResult)
                {
                    if (bResult)
                    {
                        CHeroMenuWindow window = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                        if (window != null) window.ShowGameOption(EWINDOW_SELECT.GameOptionRestore);
                    }
                });

                return false;
            }
            return true;
        }
        return true;
    }

	public void AnsPaymentPayload(string purchaseId, string payload)
    {
        // The payload is saved before the store is asked to buy, so a record exists even if no
        // reply comes back.
        m_Payloader.CreatePayload(payload, purchaseId);
        m_Payloader.Save();
        m_SelectPayload = payload;
        m_One.RequestlAPBuy(purchaseId, payload, delegate (string json) 
        {
            // An empty reply only logs and returns; the saved record stays and no cancel is sent
            // to the server.
            if (String.IsNullOrEmpty(json))
            {
                Debug.Log("RequestlAPBuy json == null");
                return;
            }

            SimpleJSON.JSONNode result = null;
            SimpleJSON.JSONNode jsonNode = SimpleJSON.JSON.Parse(json);
            if (jsonNode != null)
            {
                result = jsonNode["result"];
                if (result != null)
                {
                    string code = result["code"].Value;
                    string message = result["message"].Value;

                    // Any code other than "0000" is a failure. For "9100" only the store's message
                    // is shown; otherwise, for example, code 1234 with message X shows
                    // "ErrorCode:1234 X".
                    if (code != "0000")
                    {
                        string msg;
                        if (code == "9100")
                        {
                            msg = message;
                        }
                        else
                        {
                            msg = string.Format("ErrorCode:{0} {1}", code, message);
                        }
                        
                        // response error loader remove!
                        m_Payloader.Remove(payload);
                        m_Payloader.Save();

                        Global.WindowMgr.WaitingWindow.Play(true, true, false);
                        Global.NetworkMgr.ReqCancelPaymentPurchase(payload);
                        Global.WindowMgr.CreateMsgBox(msg, EMSG_BOX_STYLE.EMBS_OK, null);
                        return;
                    }
                }
                else
                {
                    // response error loader remove!
                    m_Payloader.Remove(payload);
                    m_Payloader.Save();

                    Global.WindowMgr.WaitingWindow.Play(true, true, false);
                    Global.NetworkMgr.ReqCancelPaymentPurchase(payload);
                    Global.WindowMgr.CreateMsgBox("error result is null", EMSG_BOX_STYLE.EMBS_OK, null);
                    return;
                }
            }
            else
            {
                // response error loader remove!
                m_Payloader.Remove(payload);
                m_Payloader.Save();

                Global.WindowMgr.WaitingWindow.Play(true, true, false);
                Global.NetworkMgr.ReqCancelPaymentPurchase(payload);
                Global.WindowMgr.CreateMsgBox("error JSON Parser", EMSG_BOX_STYLE.EMBS_OK, null);
                return;
            }

            // Reached only when code is "0000", so result is non-null here.
            string txId = result["txid"].Value;
            string receipt = result["receipt"].Value;

            // success response data loader add!
            m_Payloader.Add(payload, txId, receipt);
            m_Payloader.Save();
            
            Global.WindowMgr.WaitingWindow.Play(true, true, false);
            // txid fills both the first argument and the order id, with the receipt in the second
            // position.
            Global.NetworkMgr.ReqPaymentPurchaseProduct(txId, receipt, txId, payload);
        });
    }

	public void AnsPaymentPurchaseProduct(EERROR_CODE errorCode)
    {
        // loader remove!
        m_Payloader.Remove(m_SelectPayload);
        m_Payloader.Save();

        // The record was removed before the result is checked, so even a server error clears it
        // and PaymentRestore will not resend it.
        switch (errorCode)
        {
            case EERROR_CODE.SUCCESS_NOERROR:
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12060u), EMSG_BOX_STYLE.EMBS_OK, null);
                break;
            case EERROR_CODE.GP_BAD_RESPONSE:
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12067u), EMSG_BOX_STYLE.EMBS_OK, null);
                break;
            default:
                // Other codes look up error text by absolute value; for example, -12 reads text
                // 12.
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetErrorText(Math.Abs((short)errorCode)), EMSG_BOX_STYLE.EMBS_OK, null);
                break;
        }
        Global.WindowMgr.WaitingWindow.Stop();
    }

    public void PaymentRestore()
    {
        if (m_One == null)
        {
            Debug.LogWarning("IAP == null");
            return;
        }
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.CASH))
        {
            return;
        }

        // Each call resends at most one payload, the one GetPayload returns.
        m_Payloader.Load();
        if (m_Payloader.IsPayload())
        {
            m_SelectPayload = m_Payloader.GetPayload();
            Util.SPayloadData? payloadData = m_Payloader.GetData(m_SelectPayload);
            // A record lacking txid or receipt cannot be resent; it is deleted, and nothing is
            // sent or shown.
            if (String.IsNullOrEmpty(payloadData.Value.txId) || String.IsNullOrEmpty(payloadData.Value.receipt))
            {
                m_Payloader.Remove(m_SelectPayload);
                m_Payloader.Save();
                return;
            }

            Global.WindowMgr.WaitingWindow.Play(true, true, false);
            Global.NetworkMgr.ReqPaymentPurchaseProduct(
                                    payloadData.Value.txId, 
                                    payloadData.Value.receipt, 
                                    payloadData.Value.txId, 
                                    m_SelectPayload);
        }
        else
        {
            // With no saved record, text 12067 is shown.
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12067u), EMSG_BOX_STYLE.EMBS_OK, null);
        }
    }
}
