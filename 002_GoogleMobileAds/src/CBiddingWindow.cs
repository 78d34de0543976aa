/*
 * Presents a bid entry dialog. SetInfo supplies the currency type, minimum price, texts and a
 * callback. OnBidding checks the typed amount against the player's balance and the minimum, asks
 * for confirmation, and then calls the callback with the price and the caller's data. Showing and
 * hiding the window also pushes and pops its popup entry once each.
 */
using System;
using UnityEngine;

public class CBiddingWindow : CWindow
{
	public UILabel m_TimeLabel;
	public UILabel m_InfoLabel;
	public UILabel m_PointInfoLabel;
	public UILabel m_WarningLabel;
	public UILabel m_MinInfoLabel;

	public UIInput m_CountInput;

	public GameObject m_BiddingBtn;
	public GameObject m_Count;
	
	private GameObject m_Parent;
	private Action<long, object> m_BiddingAction;
	private long m_MinPrice = 0;
	private object m_TempData;
	private EPointNoticType m_Type;

	/// <summary>
	/// Keeps the push and pop of the popup stack paired even if SetActiveWindow is called
	/// repeatedly with the same value.
	/// </summary>
	private bool isOpenPopup = false;

	protected override void InitWindow()
	{		
		m_BiddingBtn.gameObject.SetActive(false);
		m_Count.gameObject.SetActive(false);
	}
	
	public override void SetActiveWindow(bool bActive)
	{
		base.SetActiveWindow(bActive);

		if (bActive)
		{
			if (!isOpenPopup)
			{
				isOpenPopup = true;
				Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.BiddingWindow);
			}
		}
		else
		{
			if (isOpenPopup)
			{
				isOpenPopup = false;
				Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.NONE);
			}
		}
	}

	/// <summary>
	/// Must be called before OnBidding, which reads m_Type, m_MinPrice and the callback. bBtnEnable
	/// shows or hides the bid button and amount input together.
	/// </summary>
	public void SetInfo(GameObject Parent, EPointNoticType Type, long MinPrice, string szInfo, string szWarning, object TempData, bool bBtnEnable, Action <long, object> BiddingAction)
	{
		m_Parent = Parent;
		m_TempData = TempData;
		m_BiddingAction = BiddingAction;

		m_MinPrice = MinPrice;
		m_InfoLabel.text = szInfo;
		m_WarningLabel.text = szWarning;

		m_Type = Type;
		m_MinInfoLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(983), CCurrencyManager.GetNoticTypePointName(Type), MinPrice);
		m_PointInfoLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(759), CCurrencyManager.GetNoticTypePointName(Type), CCurrencyManager.GetNoticTypePoint(Type));

		if (bBtnEnable)
		{
			m_BiddingBtn.gameObject.SetActive(true);
			m_Count.gameObject.SetActive(true);
		}
		else
		{
			m_BiddingBtn.gameObject.SetActive(false);
			m_Count.gameObject.SetActive(false);
		}
	}

	public void OnBidding()
	{
		if (string.IsNullOrEmpty(m_CountInput.value))
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(984));			
			return;
		}

		// Convert.ToInt64 throws on text that is not a whole number.
		long Price = Convert.ToInt64(m_CountInput.value);
		if(CCurrencyManager.GetNoticTypePoint(m_Type) < Price)
        {
			Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(779), CCurrencyManager.GetNoticTypePointName(m_Type)));
			return;
		}
		// The price must be strictly above the minimum and no more than the current balance: with
		// a minimum of 100, a bid of 100 is rejected and 101 is accepted.
		if (m_MinPrice >= Price)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(984));
			return;
		}

		Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(989), EMSG_BOX_STYLE.EMSG_STYLE_OK_CANCEL, this, (bool br) =>
		{
			// The callback is skipped when the parent object has been destroyed or was never set.
			if(br && null != m_Parent)
				m_BiddingAction(Price, m_TempData);
		});			
	}

	public void OnClose()
	{
		// Hiding first pops the popup entry before the window object is destroyed.
		SetActiveWindow(false);
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.BiddingWindow);
	}
}
