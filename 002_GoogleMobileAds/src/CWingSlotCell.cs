/*
 * Shows one wing costume slot: name, icon, ability or grade requirement, price, and the buy and
 * preview buttons, all driven by the hero's wing state. UpdateData finds the active wing window
 * and keeps it in m_WingWin, which the click and selector methods then use, so it must run first.
 * The buy button either buys an unowned costume after confirmation or, once owned, equips or
 * unequips it; the preview button toggles the window's preview costume. Only the Costume tab is
 * handled; any other tab logs an error.
 */
using UnityEngine;

public class CWingSlotCell : UIReuseScrollViewCell
{
	public UIButton m_Button;
	public UI2DSprite m_WingImage;
	public UISprite m_BackImage;
	public UILabel m_WingName;
	public UILabel m_Ability;
	public UI2DSprite m_ImageCash;
	public UILabel m_LabelCostCash;
	public CButtonControl m_BtnBuyCash;
	public CButtonControl m_BtnLookAhead;

	public CWingCostumeSlotData m_Data;
	private CWingWindow m_WingWin;

	/// <summary>
	/// Reads through the bound data, so UpdateData must have bound a slot before this is used.
	/// </summary>
	public override int Index
	{
		get
		{
			return m_Data.Index;
		}
	}

	public override void UpdateData(IReuseCellData CellData)
	{
		m_Data = CellData as CWingCostumeSlotData;

		if (null == m_Data)
			return;

		if (false == m_Data.m_WingData.HasValue)
			return;

		// Without an active wing window the cell returns before updating buttons, keeping its
		// earlier contents.
		m_WingWin = Global.WindowMgr.GetActiveWindow<CWingWindow>(EWINDOW_ID.WingWindow);
		if (null == m_WingWin)
		{
			Debug.LogError("wingWindow == null");
			return;
		}

		switch (m_WingWin.WingTab)
		{
			case EWING_TAB_KIND.Costume:
				UdpateDataCostume();
				break;

			default:
				Debug.LogError("Out of Range wingtab");
				break;
		}

		UpdateBtnState();
	}

	/// <summary>
	/// Name, text and icon come from the booty looked up by m_CosId, while grade and price come
	/// from m_WingData; a missing booty leaves these fields from the previous bind.
	/// </summary>
	private void UdpateDataCostume()
	{
		CWingCostumeSlotData data = m_Data;
		SBootyDEF? booty = IGlobal.DataMgr.GetBootyDef(data.m_CosId);
		if (false == booty.HasValue)
		{
			Debug.LogWarning("booty == null");
			return;
		}

		m_WingName.text = IGlobal.DataMgr.GetNameText(booty.Value.NameId);

		// When the hero's wing grade is below the slot's grade, for example 3 against 5, text 6999
		// is formatted with the slot grade and the background turns gray.
		if (Global.HERO.Wing.m_WingDef.Value.Grade < m_Data.m_WingData.Value.Grade)
		{
			m_Ability.text = string.Format(IGlobal.DataMgr.GetInterFaceText(6999), m_Data.m_WingData.Value.Grade);
			m_BackImage.color = Color.gray;
		}
		else
		{
			m_Ability.text = IGlobal.DataMgr.GetGameText(booty.Value.ToolTipId);
			m_BackImage.color = Color.white;
		}

		IGlobal.DataMgr.SetAtlasSprite2D(booty.Value.IconId, m_WingImage, true);
	}

	public void OnBtnClickLookAhead()
	{
		if (null == m_WingWin)
		{
			Debug.LogError("wingWindow == null");
			return;
		}

		switch (m_WingWin.WingTab)
		{
			case EWING_TAB_KIND.Costume:
				{
					CWingCostumeSlotData data = m_Data;
					// Clicking the costume already previewed, or the equipped one while another
					// preview is active, passes 0 to clear the preview; otherwise this costume
					// becomes the preview.
					if ((m_Data.m_CosId == Global.HERO.Wing.CostumeID && Global.HERO.Wing.m_PreviewCostumeID != 0) ||
						m_Data.m_CosId == Global.HERO.Wing.m_PreviewCostumeID)
					{
						m_WingWin.UpdateCashUI(0);
					}
					else
					{
						m_WingWin.UpdateCashUI(data.m_CosId);
					}
				}
				break;

			default:
				Debug.LogError("Out of Range wingtab 2");
				break;
		}
	}

	public void UpdateCellSelector()
	{
		// Moves the window's shared equip and preview selector transforms under this cell, keeping
		// their local positions, so only one cell shows each; a cell hides a selector only if it
		// currently owns it.
		switch (m_WingWin.WingTab)
		{
			case EWING_TAB_KIND.Costume:
				{
					CWingCostumeSlotData data = m_Data;

					if (Global.HERO.Wing.CostumeID == data.m_CosId)
					{
						if (m_WingWin.m_EquipSelector.parent != transform)
						{
							Vector3 pos = m_WingWin.m_EquipSelector.localPosition;
							m_WingWin.m_EquipSelector.parent = transform;
							m_WingWin.m_EquipSelector.localPosition = pos;
						}

						if (false == m_WingWin.m_EquipSelector.gameObject.activeSelf)
						{
							m_WingWin.m_EquipSelector.gameObject.SetActive(true);
						}
					}
					else if (m_WingWin.m_EquipSelector.parent == transform)
					{
						m_WingWin.m_EquipSelector.gameObject.SetActive(false);
					}

					// Returns early when this cell is not the preview, after hiding the preview
					// selector if it was parented here.
					if (Global.HERO.Wing.m_PreviewCostumeID != data.m_CosId)
					{
						if (m_WingWin.m_CellSelector.parent == transform)
						{
							m_WingWin.m_CellSelector.gameObject.SetActive(false);
						}
						return;
					}

					if (m_WingWin.m_CellSelector.parent != transform)
					{
						Vector3 pos = m_WingWin.m_CellSelector.localPosition;
						m_WingWin.m_CellSelector.parent = transform;
						m_WingWin.m_CellSelector.localPosition = pos;
					}

					if (false == m_WingWin.m_CellSelector.gameObject.activeSelf)
					{
						m_WingWin.m_CellSelector.gameObject.SetActive(true);
					}
				}
				break;

			default:
				Debug.LogError("Out of Range wingtab 3");
				break;
		}
	}

	public void UpdateBtnState()
	{
		// The price currency comes from the slot's PriceType; without a point definition the price
		// widgets are hidden and the buttons are left as they were.
		SPointDEF? pointDef = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)m_Data.m_WingData.Value.PriceType);
		if (false == pointDef.HasValue)
		{
			m_ImageCash.gameObject.SetActive(false);
			m_LabelCostCash.gameObject.SetActive(false);
			Debug.LogError(string.Format("PriceType != CRISTAL booty ID:{0}", m_Data.m_CosId));
			return;
		}

		if (false == m_BtnBuyCash.gameObject.activeSelf)
		{
			m_BtnBuyCash.gameObject.SetActive(true);
		}

		if (false == m_BtnLookAhead.gameObject.activeSelf)
		{
			m_BtnLookAhead.gameObject.SetActive(true);
		}

		if (false == m_BtnLookAhead.m_Button.isEnabled)
		{
			m_BtnLookAhead.m_Button.isEnabled = true;
		}

		// Resets the preview button to its default text and enabled state before the branches
		// below change it for previewed or equipped costumes.
		m_BtnLookAhead.SetText(379u);

		// A slot grade above the hero's wing grade shows the price but disables the buy button.
		if (Global.HERO.Wing.m_WingDef.Value.Grade < m_Data.m_WingData.Value.Grade)
		{
			if (false == m_ImageCash.gameObject.activeSelf)
			{
				m_ImageCash.gameObject.SetActive(true);
			}

			if (Global.HERO.Wing.m_PreviewCostumeID == m_Data.m_CosId)
			{
				m_BtnLookAhead.SetText(378u);
			}

			IGlobal.DataMgr.SetAtlasSprite2D(pointDef.Value.IconId, m_ImageCash, true);
			m_LabelCostCash.gameObject.SetActive(true);
			m_LabelCostCash.text = string.Format("{0:n0}", m_Data.m_WingData.Value.Price);
			m_BtnBuyCash.SetText(string.Empty);
			m_BtnBuyCash.m_Button.isEnabled = false;
		}
		else
		{
			if (false == m_BtnBuyCash.m_Button.isEnabled)
			{
				m_BtnBuyCash.m_Button.isEnabled = true;
			}

			// Owned costumes hide the price; the buy button shows text 7004 with preview disabled
			// when equipped, otherwise text 7003.
			if (null != Global.BootyMgr.GetBooty(m_Data.m_CosId))
			{
				m_ImageCash.gameObject.SetActive(false);
				m_LabelCostCash.gameObject.SetActive(false);

				if (Global.HERO.Wing.CostumeID == m_Data.m_CosId)
				{
					m_BtnBuyCash.SetText(7004u);
					m_BtnLookAhead.m_Button.isEnabled = false;
				}
				else
				{
					m_BtnBuyCash.SetText(7003u);
					if (Global.HERO.Wing.m_PreviewCostumeID == m_Data.m_CosId)
					{
						m_BtnLookAhead.SetText(378u);
					}
				}
			}
			else
			{
				if (false == m_ImageCash.gameObject.activeSelf)
				{
					m_ImageCash.gameObject.SetActive(true);
				}

				if (m_Data.m_CosId == Global.HERO.Wing.m_PreviewCostumeID)
				{
					m_BtnLookAhead.SetText(378u);
				}

				IGlobal.DataMgr.SetAtlasSprite2D(pointDef.Value.IconId, m_ImageCash, true);
				m_LabelCostCash.gameObject.SetActive(true);
				m_LabelCostCash.text = string.Format("{0:n0}", m_Data.m_WingData.Value.Price);
				m_BtnBuyCash.SetText(string.Empty);
			}
		}
	}

	/// <summary>
	/// Ownership is checked again at click time, so the action follows the booty manager's current
	/// state rather than the last UpdateBtnState.
	/// </summary>
	public void OnBtnClick()
	{
		if (null != Global.BootyMgr.GetBooty(m_Data.m_CosId))
		{
			EquipPreView();
		}
		else
		{
			BuyWingCostume();
		}
	}

	private void EquipPreView()
	{
		// With a costume on, clicking the equipped one sends 0 to remove it and any other switches
		// to it; with no wing at all a message box appears instead of a request.
		if (Global.HERO.Wing.IsCostume)
		{
			if (Global.HERO.Wing.CostumeID == m_Data.m_CosId)
			{
				Global.NetworkMgr.ReqChangeWingCostume(0);
			}
			else
			{
				Global.NetworkMgr.ReqChangeWingCostume(m_Data.m_CosId);
			}
		}
		else if (Global.HERO.Wing.State == EWING_STATE.NONE)
		{
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(6998), EMSG_BOX_STYLE.OK, null, null);
		}
		else
		{
			Global.NetworkMgr.ReqChangeWingCostume(m_Data.m_CosId);
		}
	}

	private void BuyWingCostume()
	{
		if (Global.NetworkMgr.IsNetLock())
		{
			return;
		}

		// The request is sent only when the player confirms; a net lock drops the click without a
		// message.
		Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(7013), EMSG_BOX_STYLE.OK_CANCEL, m_WingWin,
			delegate(bool bResult)
			{
				if (bResult)
				{
					Global.NetworkMgr.ReqBuyWingCostume(m_Data.m_CosId);
				}
			});
	}
}
