/*
 * Runs a purchase through a CultureIAP component and keeps a pending-purchase record in a
 * CPayLoader backed by "loader.txt". AnsPaymentPayload saves the payload, then asks CultureIAP to
 * buy. Its callback either removes the payload and asks the server to cancel, or stores the
 * returned token and sends ReqPaymentPurchaseProduct. AnsPaymentPurchaseProduct handles the server
 * answer and removes the payload held in m_SelectPayload. CheckRestoreIAP and PaymentRestore read
 * the saved record so an unfinished purchase can be resent. Init must run first because it creates
 * both the component and the loader.
 */
using System;
using UnityEngine;

public class CIAPCulture
{
	private CultureIAP m_Culture;
	private Util.CPayLoader m_Payloader;
	/// <summary>
	/// This holds the payload of the purchase in flight or being restored.
	/// AnsPaymentPurchaseProduct removes this one, so it must be set before the server answers.
	/// </summary>
	private string m_SelectPayload;

	public void Init(int idx, string val, Action<string> callback)
	{
		if(m_Culture == null)
		{
			m_Culture = new GameObject("CultureIAP").AddComponent<CultureIAP>();
		}
		// The store is re-initialized on every Init call, even when the component already existed.
		m_Culture.RequestlAPInit (GlobalValue.Loacle, Global.GameMgr.m_StoreType, idx, val, callback);

		if(m_Payloader == null)
		{
			// The loader is created only once and is kept by Destory, so saved records survive a
			// Destory and Init cycle.
			m_Payloader = new Util.CPayLoader ("loader.txt");
		}
	}

	public void Destory()
	{
		if(m_Culture != null)
		{
			UnityEngine.Object.Destroy(m_Culture);
			m_Culture = null;
		}
	}

	public bool CheckRestoreIAP(string productId)
	{
		// The loader reloads from its file on each call, so records saved by an earlier session
		// are seen.
		m_Payloader.Load();

		if (m_Payloader.IsPayload())
		{
			if (m_Payloader.IsProductId(productId))
			{
				Global.WindowMgr.WaitingWindow.Stop(0);
				Global.WindowMgr.CreateMsgBox(
					IGlobal.DataMgr.GetInterFaceText(12068)
					,EMSG_BOX_STYLE.N_BT_2
					,null
					,(bool bResult) => {
						if (true == bResult)
						{
							var itemWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
							if (itemWindow != null)
							{
								itemWindow.ShowGameOption(EWINDOW_SELECT.GameOptionRestore);
							}
						}
						return ;
					}
				);
				// A saved payload that IsProductId matches blocks the new purchase. The waiting
				// window is stopped and the player is offered the restore page of the hero menu's
				// game options.
				return false;
			}
			// The method returns true, allowing the purchase, when there is no saved payload or
			// IsProductId does not match it.
			return true;
		}
		return true;
	}

	public void AnsPaymentPayload(string purchaseId, string payload, string price)
	{
		// 구매 Payload 저장
		m_Payloader.CreatePayload (payload, purchaseId, price);
		// Saving before RequestlAPBuy keeps the record on disk while the store flow runs, where
		// CheckRestoreIAP and PaymentRestore can find it.
		m_Payloader.Save ();
		m_SelectPayload = payload;
		m_Culture.RequestlAPBuy(purchaseId, payload, (string json) => {
			// If the JSON is empty or equals "error", the record is removed, the server is asked
			// to cancel, and a cancel or failure message is shown.
			if(string.IsNullOrEmpty(json))
			{
				m_Payloader.Remove(payload);
				m_Payloader.Save ();
				
				// 결제사 구매 취소
				Global.NetworkMgr.ReqCancelPaymentPurchase(payload);
				
				// 취소되었습니다.
				Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12081), EMSG_BOX_STYLE.N_BT_1, null);
			}
			else if(json == "error")
			{
				m_Payloader.Remove(payload);
				m_Payloader.Save ();
				
				// 결제사 구매 취소
				Global.NetworkMgr.ReqCancelPaymentPurchase(payload);
				
				// 실패하였습니다.
				Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12145), EMSG_BOX_STYLE.N_BT_1, null);
			}
			else
			{
				SCulturePurchase culturePurchase = new SCulturePurchase(json);
				switch (culturePurchase.RetCode)
				{
				// Only "0000" leaves the switch and reaches the token step. "9999" and every other
				// RetCode remove the record, cancel and return first.
				case "0000": break;
				case "9999":
					m_Payloader.Remove(payload);
					m_Payloader.Save ();
					
					// 결제사 구매 취소
					Global.NetworkMgr.ReqCancelPaymentPurchase(payload);
					
					// 구매의도파악이 실패하였습니다. 결제가 취소되었습니다.
					Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12061), EMSG_BOX_STYLE.N_BT_1, null);
					return;
				default:
					m_Payloader.Remove(payload);
					m_Payloader.Save ();
					// The store RetCode is formatted into interface text 12063. Confirming the
					// two-button box opens the web notice window for a bug report.
					string tmpMsg = string.Format(IGlobal.DataMgr.GetInterFaceText(12063), culturePurchase.RetCode);

					// 결제사 구매 취소
					Global.NetworkMgr.ReqCancelPaymentPurchase(payload);

					// 데스크에 직접 요청
					Global.WindowMgr.CreateMsgBox(tmpMsg, EMSG_BOX_STYLE.N_BT_2, null, (bool bResult) =>
					                              {
							if (true == bResult)
							{
								var noticeWindow = Global.WindowMgr.GetDynamicWindow<CWebNoticeWindow>(EWINDOW_ID.WebNoticeWindow);
								if (noticeWindow != null)
								{
									noticeWindow.Init(EWEB_TYPE.ETYPE_GAMEBUG, IGlobal.DataMgr.GetInterFaceText(791), IGlobal.DataMgr.GetInterFaceText(13200));
								}
							}
							return ;
						}
					);
					return;
				}
				
				// 242 임시 방편
				// 완전 Token 보냄 0000
				m_Payloader.Add(payload, culturePurchase.Token);
				// The store token is stored with the payload and saved before the server request,
				// so PaymentRestore can resend it if no answer arrives.
				m_Payloader.Save ();
				
				// 결제 진행시 대기창~ 사파리에서 켜짐
				Global.WindowMgr.WaitingWindow.Play(true, true, false);
				
				Global.NetworkMgr.ReqPaymentPurchaseProduct(purchaseId, culturePurchase.Token, price, payload);
			}
		});
		
		// BuyComplete에서 Hide처리 하기엔 대기창이 없을경우 사이의 타임이 존재하기 때문에 바로 여기서
		Global.WindowMgr.WaitingWindow.Stop(0);
	}

	public void AnsPaymentPurchaseProduct(EERROR_CODE errorCode){
		// This stops the waiting window started before ReqPaymentPurchaseProduct.
		Global.WindowMgr.WaitingWindow.Stop(0);
		
		// The record is removed whatever the errorCode is, so a failed server answer also drops
		// it.
		m_Payloader.Remove(m_SelectPayload);
		m_Payloader.Save ();

		switch(errorCode)
		{
		case EERROR_CODE.SUCCESS_NOERROR:
			// 결제가 완료되었습니다.
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12060), EMSG_BOX_STYLE.N_BT_1, null);
			break;
		case EERROR_CODE.NETWORK_USER_CASH_CHECK_OVER: // ERROR_GAME_PAYMENT_CASH_CHECK_OVER
			// 구매가 불가능한 상품입니다.
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12067), EMSG_BOX_STYLE.N_BT_1, null);
			break;
		default:
			// Other codes are cast to short and their absolute value is used as the error text
			// key; for example, a code of -15 shows error text 15.
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetErrorText(Math.Abs((short)errorCode)), EMSG_BOX_STYLE.N_BT_1, null);
			break;
		}
	}

	public void PaymentRestore()
	{
		if (m_Culture == null)
		{
			Debug.LogWarning("IAP == null");
			return;
		}

		if (true == Global.NetworkMgr.IsNetLock(ENET_LOCK.CASH))
		{
			// While the CASH network lock is held the call returns silently, with no message.
			return ;
		}

		m_Payloader.Load ();

		if (m_Payloader.IsPayload())
		{
			m_SelectPayload = m_Payloader.GetPayload ();
			var data = m_Payloader.GetData(m_SelectPayload);

			// A record missing either txId or receipt is deleted without sending any request.
			if(string.IsNullOrEmpty(data.Value.txId) || string.IsNullOrEmpty(data.Value.receipt))
			{
				m_Payloader.Remove(m_SelectPayload);
				m_Payloader.Save ();
				return ;
			}

			Global.WindowMgr.WaitingWindow.Play(true, true, false);
			// The saved product, receipt and txId are resent. m_SelectPayload is set above so that
			// AnsPaymentPurchaseProduct removes this record.
			Global.NetworkMgr.ReqPaymentPurchaseProduct(data.Value.productId, data.Value.receipt, data.Value.txId, m_SelectPayload);
			return ;
		}
		else
		{
			// When no payload is saved, the player sees interface text 12067.
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12067), EMSG_BOX_STYLE.N_BT_1, null);
			return ;
		}
	}
}
