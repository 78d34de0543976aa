/*
 * Routes in-app purchase setup and each purchase step to one handler (CIAPGoogle, CIAPOne or
 * CIAPCulture), chosen by Global.GameMgr.m_StoreType. Create builds the handler on first use; once
 * IsInit is true, a repeated Create just passes "0" to the callback. A purchase runs in three
 * steps. ReqPaymentPayload remembers the sku and asks the server for a payload. AnsPaymentPayload
 * hands that payload and the remembered sku to the handler. AnsPaymentPurchaseProduct passes the
 * server's verdict on. Because m_szSku and m_Price carry state between these calls, the calls must
 * come in that order.
 */
using System;
using UnityEngine;

public class CIAPManager
{
	/// <summary>
	/// Set outside this class; it gates every RequestPayment method and makes Create skip
	/// re-initialising an existing handler.
	/// </summary>
	public bool IsInit { get; set; }

	private CIAPGoogle m_Google;
	private CIAPOne m_One;
	private CIAPCulture m_Culture;

	/// <summary>
	/// Sku of the purchase in progress. ReqPaymentPayload sets it, AnsPaymentPayload and the
	/// restore checks read it, and ReSetSku clears it.
	/// </summary>
	private string m_szSku=string.Empty;
	/// <summary>
	/// Recorded only for the Culture store and passed to it as a string; for example, 1100 becomes
	/// "1100".
	/// </summary>
	private int m_Price;

	public void Create(int idx, string val, Action<string> callback)
	{
		// An empty val stops here with only a log entry, and the callback is never invoked.
		if (string.IsNullOrEmpty(val))
		{
			Debug.LogError("val is null or empty");
		}
		else
		{
			// The Google case accepts any locale here, while One and Culture accept only KOR and
			// ENG; other locales only log.
			switch (Global.GameMgr.m_StoreType)
			{
			case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:
				if (m_Google!=null)
				{
					// If a handler exists but IsInit is false, Init is retried on the same handler
					// instead of replacing it.
					if (IsInit)
					{
						if (callback!=null)
						{
							callback("0");
						}
					}
					else
					{
						m_Google.Init(idx,val,callback);
					}
				}
				else
				{
					m_Google=new CIAPGoogle();
					m_Google.Init(idx,val,callback);
				}
				break;
			case EPAYMENT_STORE.EPAYMENT_STORE_ONE:
				switch (GlobalValue.Loacle)
				{
				case ELOCAL.KOR:
				case ELOCAL.ENG:
					if (m_One!=null)
					{
						if (IsInit)
						{
							if (callback!=null)
							{
								callback("0");
							}
						}
						else
						{
							m_One.Init(idx,val,callback);
						}
					}
					else
					{
						m_One=new CIAPOne();
						m_One.Init(idx,val,callback);
					}
					break;
				default:
					Debug.LogError("StoreType: One -> Locale : "+GlobalValue.Loacle);
					break;
				}
				break;
			case EPAYMENT_STORE.EPAYMENT_STORE_CULTURE:
				switch (GlobalValue.Loacle)
				{
				case ELOCAL.KOR:
				case ELOCAL.ENG:
					if (m_Culture!=null)
					{
						if (IsInit)
						{
							if (callback!=null)
							{
								callback("0");
							}
						}
						else
						{
							m_Culture.Init(idx,val,callback);
						}
					}
					else
					{
						m_Culture=new CIAPCulture();
						m_Culture.Init(idx,val,callback);
					}
					break;
				default:
					Debug.LogError("StoreType: Culture -> Locale : "+GlobalValue.Loacle);
					break;
				}
				break;
			// The APP store creates nothing and never invokes the callback.
			case EPAYMENT_STORE.EPAYMENT_STORE_APP:
				break;
			default:
				Debug.LogError("Out of Range create iap");
				break;
			}
		}
	}

	/// <summary>
	/// Clears every handler so a later Create rebuilds it; IsInit is left unchanged.
	/// </summary>
	public void Destory()
	{
		if (m_Google!=null)
		{
			m_Google.Destory();
			m_Google=null;
		}
		if (m_One!=null)
		{
			m_One.Destory();
			m_One=null;
		}
		if (m_Culture!=null)
		{
			m_Culture.Destory();
			m_Culture=null;
		}
	}

	public void ReqPaymentPayload(string sku, ushort SeverProductID, int price)
	{
		// While the CASH lock is held the request is dropped entirely, and m_szSku keeps its
		// previous value.
		if (!Global.NetworkMgr.IsNetLock(ENET_LOCK.CASH))
		{
			m_szSku=sku;
			switch (Global.GameMgr.m_StoreType)
			{
			case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:
				RequestPaymentGoogle(SeverProductID);
				break;
			case EPAYMENT_STORE.EPAYMENT_STORE_ONE:
				RequestPaymentOne(SeverProductID);
				break;
			case EPAYMENT_STORE.EPAYMENT_STORE_CULTURE:
				// Only the Culture path stores the price; the other paths leave m_Price as it was.
				m_Price=price;
				RequestPaymentCulture(SeverProductID);
				break;
			case EPAYMENT_STORE.EPAYMENT_STORE_APP:
				RequestPaymentApple(SeverProductID);
				break;
			}
		}
	}

	private void RequestPaymentGoogle(ushort SeverProductID)
	{
		// Each failing branch stops the waiting window; only the branch that sends
		// ReqPaymentPayload leaves it running.
		if (!IsInit)
		{
			Global.WindowMgr.WaitingWindow.Stop();
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12145u), EMSG_BOX_STYLE.EMBS_OK, null);
		}
		else
		{
			// Google accepts these six locales here, while One and Culture accept only KOR and
			// ENG.
			switch (GlobalValue.Loacle)
			{
			case ELOCAL.KOR:
			case ELOCAL.ENG:
			case ELOCAL.THA:
			case ELOCAL.VIT:
			case ELOCAL.RUS:
			case ELOCAL.AME:
				if (m_Google!=null)
				{
					Global.NetworkMgr.ReqPaymentPayload(SeverProductID);
				}
				else
				{
					Debug.LogWarning("m_Google == null");
					Global.WindowMgr.WaitingWindow.Stop();
				}
				break;
			default:
				Debug.LogError("Out of Range... Locale");
				Global.WindowMgr.WaitingWindow.Stop();
				break;
			}
		}
	}

	private void RequestPaymentOne(ushort SeverProductID)
	{
		if (!IsInit)
		{
			Global.WindowMgr.WaitingWindow.Stop();
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12146u), EMSG_BOX_STYLE.EMBS_OK, null);
		}
		else
		{
			switch (GlobalValue.Loacle)
			{
			case ELOCAL.KOR:
			case ELOCAL.ENG:
				if (m_One!=null)
				{
					// CheckRestoreIAP returns false when a saved payload for this sku is still
					// pending; the new request is then dropped and the restore prompt is shown
					// instead.
					if (m_One.CheckRestoreIAP(m_szSku))
					{
						Global.NetworkMgr.ReqPaymentPayload(SeverProductID);
					}
					else
					{
						Global.WindowMgr.WaitingWindow.Stop();
					}
				}
				else
				{
					Debug.LogWarning("m_One == null");
					Global.WindowMgr.WaitingWindow.Stop();
				}
				break;
			default:
				Global.WindowMgr.WaitingWindow.Stop();
				Debug.LogError("Out of Range... Locale");
				break;
			}
		}
	}

	private void RequestPaymentCulture(ushort SeverProductID)
	{
		if (!IsInit)
		{
			Global.WindowMgr.WaitingWindow.Stop();
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12147u), EMSG_BOX_STYLE.EMBS_OK, null);
		}
		else
		{
			switch (GlobalValue.Loacle)
			{
			case ELOCAL.KOR:
			case ELOCAL.ENG:
				if (m_Culture!=null)
				{
					// Same gate as the One path, using the Culture handler's own check.
					if (m_Culture.CheckRestoreIAP(m_szSku))
					{
						Global.NetworkMgr.ReqPaymentPayload(SeverProductID);
					}
					else
					{
						Global.WindowMgr.WaitingWindow.Stop();
					}
				}
				else
				{
					Debug.LogWarning("m_Culture == null");
					Global.WindowMgr.WaitingWindow.Stop();
				}
				break;
			default:
				Global.WindowMgr.WaitingWindow.Stop();
				Debug.LogError("Out of Range... Locale");
				break;
			}
		}
	}

	/// <summary>
	/// Empty, so the APP store path sends no payload request.
	/// </summary>
	private void RequestPaymentApple(ushort SeverProductID)
	{
	}

	public void AnsPaymentPayload(ushort ServerProductID, string payload)
	{
		// If the CASH lock is held when the payload arrives, the purchase stops here and the
		// payload is not passed on.
		if (Global.NetworkMgr.IsNetLock(ENET_LOCK.CASH))
		{
			Global.WindowMgr.WaitingWindow.Stop();
		}
		else
		{
			switch (Global.GameMgr.m_StoreType)
			{
			case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:
				// The sku comes from the earlier ReqPaymentPayload, not from the server reply.
				m_Google.AnsPaymentPayload(m_szSku,payload);
				break;
			case EPAYMENT_STORE.EPAYMENT_STORE_ONE:
				m_One.AnsPaymentPayload(m_szSku,payload);
				break;
			case EPAYMENT_STORE.EPAYMENT_STORE_CULTURE:
				m_Culture.AnsPaymentPayload(m_szSku,payload,m_Price.ToString());
				break;
			case EPAYMENT_STORE.EPAYMENT_STORE_APP:
				break;
			}
		}
	}

	public void AnsPaymentPurchaseProduct(EERROR_CODE errorCode)
	{
		// Unlike Create and ReqPaymentPayload, this has no APP case, so APP falls to the default
		// branch and logs an error.
		switch (Global.GameMgr.m_StoreType)
		{
		case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:
			if (m_Google!=null)
			{
				m_Google.AnsPaymentPurchaseProduct(errorCode);
			}
			else
			{
				Debug.LogWarning("Google == null");
			}
			break;
		case EPAYMENT_STORE.EPAYMENT_STORE_ONE:
			if (m_One!=null)
			{
				m_One.AnsPaymentPurchaseProduct(errorCode);
			}
			else
			{
				Debug.LogWarning("One == null");
			}
			break;
		case EPAYMENT_STORE.EPAYMENT_STORE_CULTURE:
			if (m_Culture!=null)
			{
				m_Culture.AnsPaymentPurchaseProduct(errorCode);
			}
			else
			{
				Debug.LogWarning("m_Culture == null");
			}
			break;
		default:
			Debug.LogError("Out of Range");
			break;
		}
	}

	public void PaymentRestore()
	{
		// As in AnsPaymentPurchaseProduct, APP reaches the default branch.
		switch (Global.GameMgr.m_StoreType)
		{
		case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:
			if (m_Google!=null)
			{
				m_Google.PaymentRestore();
			}
			else
			{
				Debug.LogWarning("m_Google == null");
			}
			break;
		case EPAYMENT_STORE.EPAYMENT_STORE_ONE:
			if (m_One!=null)
			{
				m_One.PaymentRestore();
			}
			else
			{
				Debug.LogWarning("m_One == null");
			}
			break;
		case EPAYMENT_STORE.EPAYMENT_STORE_CULTURE:
			if (m_Culture!=null)
			{
				m_Culture.PaymentRestore();
			}
			else
			{
				Debug.LogWarning("m_Culture == null");
			}
			break;
		default:
			Debug.LogError("Out of Range storetype");
			break;
		}
	}

	public void ReSetSku()
	{
		// After this, the One and Culture restore checks test against an empty sku.
		m_szSku=string.Empty;
	}
}
