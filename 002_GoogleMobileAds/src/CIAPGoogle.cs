/*
 * Drives the purchase flow for the Google store type through a GoogleIAP component that it adds to
 * a new GameObject. Init must run first, because the payload, purchase and restore methods all use
 * that component. Once the server issues a payload, AnsPaymentPayload starts the store purchase.
 * On success it forwards the token, order id and payload to the server; on any failure it cancels
 * the payload with the server and shows a message. The server's verdict then reaches
 * AnsPaymentPurchaseProduct, which requests consumption and reports the result.
 */
using System;
using UnityEngine;

public class CIAPGoogle
{
	/// <summary>
	/// Created by the first Init and reused by later Init calls; Destory clears it so the next Init
	/// builds a fresh one.
	/// </summary>
	private GoogleIAP m_Google;

	public void Init(int idx, string val, Action<string> callback)
	{
		if (m_Google==null)
		{
			m_Google=new GameObject("GoogleIAP").AddComponent<GoogleIAP>();
		}
		// Locale and store type come from global state, and the caller's callback is handed
		// straight to the component.
		m_Google.RequestlAPInit(GlobalValue.Loacle,Global.GameMgr.m_StoreType,idx,val,callback);
	}

	public void Destory()
	{
		if (m_Google!=null)
		{
			UnityEngine.Object.Destroy(m_Google);
			m_Google=null;
		}
	}

	/// <summary>
	/// The payload identifies this attempt in every later cancel or purchase request to the server.
	/// </summary>
	public void AnsPaymentPayload(string sku, string payload)
	{
		m_Google.RequestlAPBuy(sku,payload,delegate(string json)
		{
			// An empty reply and the literal "error" both cancel the payload, but they show
			// different interface texts.
			if (string.IsNullOrEmpty(json))
			{
				Global.NetworkMgr.ReqCancelPaymentPurchase(payload);
				Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12081u), EMSG_BOX_STYLE.EMBS_OK, null);
			}
			else if (json=="error")
			{
				Global.NetworkMgr.ReqCancelPaymentPurchase(payload);
				Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12145u), EMSG_BOX_STYLE.EMBS_OK, null);
			}
			else
			{
				SPurchase sPurchase=new SPurchase(json);
				// Only response 0 goes on to server verification; every other code cancels the
				// payload first.
				switch (sPurchase.Response)
				{
				case 0:
					Global.WindowMgr.WaitingWindow.Play(true, true, false);
					// A null or empty order id is sent as string.Empty, so the server never
					// receives null here.
					if (string.IsNullOrEmpty(sPurchase.OrderId))
					{
						Global.NetworkMgr.ReqPaymentPurchaseProduct(sku, sPurchase.Token, string.Empty, sPurchase.Payload);
					}
					else
					{
						Global.NetworkMgr.ReqPaymentPurchaseProduct(sku, sPurchase.Token, sPurchase.OrderId, sPurchase.Payload);
					}
					break;
				case -1005:
					Global.NetworkMgr.ReqCancelPaymentPurchase(payload);
					Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12061u), EMSG_BOX_STYLE.EMBS_OK, null);
					break;
				case -1003:
					Global.NetworkMgr.ReqCancelPaymentPurchase(payload);
					Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12062u), EMSG_BOX_STYLE.EMBS_OK, null);
					break;
				case 7:
					Global.NetworkMgr.ReqCancelPaymentPurchase(payload);
					// For response 7 the box offers OK and Cancel; OK opens the restore page of
					// the game options, but only if the hero menu window is active.
					Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12068u), EMSG_BOX_STYLE.EMBS_OKCANCEL, null, delegate(bool bResult)
					{
						if (bResult)
						{
							CHeroMenuWindow activeWindow5=Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
							if (activeWindow5!=null)
							{
								activeWindow5.ShowGameOption(EWINDOW_SELECT.GameOptionRestore);
							}
						}
					});
					break;
				default:
				{
					// The raw response number is the format argument, so a response of 3 puts 3
					// into the text.
					string text=string.Format(IGlobal.DataMgr.GetInterFaceText(12063u), sPurchase.Response);
					Global.NetworkMgr.ReqCancelPaymentPurchase(payload);
					Global.WindowMgr.CreateMsgBox(text, EMSG_BOX_STYLE.EMBS_OKCANCEL, null, delegate(bool bResult)
					{
						if (bResult)
						{
							CWebNoticeWindow dynamicWindow2=Global.WindowMgr.GetDynamicWindow<CWebNoticeWindow>(EWINDOW_ID.WebNoticeWindow);
							if (dynamicWindow2!=null)
							{
								dynamicWindow2.Init(EWEB_TYPE.Notice, IGlobal.DataMgr.GetInterFaceText(791u), IGlobal.DataMgr.GetInterFaceText(13200u));
							}
						}
					});
					break;
				}
				}
			}
		});
		// Runs as soon as RequestlAPBuy returns; the success branch of the callback calls Play
		// again.
		Global.WindowMgr.WaitingWindow.Stop();
	}

	public void AnsPaymentPurchaseProduct(EERROR_CODE errorCode)
	{
		// Only DUPLICATE, BAD_RESPONSE and SUCCESS go on to consumption. Any other code shows its
		// error text, looked up by absolute value (for example, -12 reads text 12), and no consume
		// request is sent.
		if (errorCode!=EERROR_CODE.GP_PAYMENT_DUPLICATE && errorCode!=EERROR_CODE.GP_BAD_RESPONSE && errorCode!=EERROR_CODE.SUCCESS_NOERROR)
		{
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetErrorText(Math.Abs((short)errorCode)), EMSG_BOX_STYLE.EMBS_OK, null);
			return;
		}
		Global.WindowMgr.WaitingWindow.Play(true, true, false);
		m_Google.RequestlAPConsume(delegate(string json)
		{
			SPurchase sPurchase=new SPurchase(json);
			// After a successful consume, SUCCESS shows text 12060, BAD_RESPONSE shows text 12067
			// and DUPLICATE shows its error text.
			if (sPurchase.Response==0)
			{
				if (errorCode==EERROR_CODE.SUCCESS_NOERROR)
				{
					Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12060u), EMSG_BOX_STYLE.EMBS_OK, null);
				}
				else
				{
					switch (errorCode)
					{
					case EERROR_CODE.GP_BAD_RESPONSE:
						Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12067u), EMSG_BOX_STYLE.EMBS_OK, null);
						break;
					case EERROR_CODE.GP_PAYMENT_DUPLICATE:
						Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetErrorText(Math.Abs((short)errorCode)), EMSG_BOX_STYLE.EMBS_OK, null);
						break;
					}
				}
			}
			else if (errorCode==EERROR_CODE.GP_PAYMENT_DUPLICATE)
			{
				Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetErrorText(Math.Abs((short)errorCode)), EMSG_BOX_STYLE.EMBS_OK, null);
			}
			// Stops the waiting window started before the consume request, whatever the outcome.
			Global.WindowMgr.WaitingWindow.Stop();
		});
	}

	public void PaymentRestore()
	{
		if (m_Google==null)
		{
			Debug.LogWarning("IAP == null");
		}
		else if (!Global.NetworkMgr.IsNetLock(ENET_LOCK.CASH))
		{
			// Restore is skipped while the CASH network lock is held.
			m_Google.RequestlAPRestore(delegate(string json)
			{
				if (string.IsNullOrEmpty(json))
				{
					Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12067u), EMSG_BOX_STYLE.EMBS_OK, null);
				}
				else
				{
					SPurchase sPurchase=new SPurchase(json);
					// Unlike a purchase, the sku comes from the returned purchase data rather than
					// from a sku passed in.
					if (string.IsNullOrEmpty(sPurchase.OrderId))
					{
						Global.NetworkMgr.ReqPaymentPurchaseProduct(sPurchase.Sku, sPurchase.Token, string.Empty, sPurchase.Payload);
					}
					else
					{
						Global.NetworkMgr.ReqPaymentPurchaseProduct(sPurchase.Sku, sPurchase.Token, sPurchase.OrderId, sPurchase.Payload);
					}
				}
			});
		}
	}
}
