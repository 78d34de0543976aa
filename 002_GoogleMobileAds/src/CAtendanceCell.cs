/*
 * Renders one day of an attendance reward track and handles claiming it. UpdateData resets the
 * cell in InitUIInfo, which also creates the icon that SetIcon fills later. It then sets the
 * claimable mark, the claimed animation, the background color and the reward icon, each from the
 * attendance manager's state for that day. Clicking the cell claims the day through a network
 * request when it is claimable and its attendance definition has Attrib 0. Otherwise that click,
 * like a click on the icon, shows the reward's tooltip.
 */
using System;
using UnityEngine;

public class CAtendanceCell : UIReuseScrollViewCell
{
	public GameObject m_RecvMark;

	public UILabel m_AttendanceDayLabel;

	public UILabel m_AmountLabel;

	public UIButton m_Back;

	public UISprite m_InvenBack;

	public TweenScale m_CompleteTween;

	private CIcon2D m_Icon2D;

	private CAtendanceData m_Data;

	public override void UpdateData(IReuseCellData CellData)
	{
		this.m_Data = (CellData as CAtendanceData);
		if (this.m_Data == null)
		{
			return;
		}
		SAttendReward? attendRwd = this.m_Data.m_AttendRwd;
		if (!attendRwd.HasValue)
		{
			return;
		}
		this.InitUIInfo();
		this.SetRecvMark();
		this.SetCompleteMark();
		this.SetBackGround();
		this.SetIcon();
	}

	/// <summary>
	/// This reset runs first so a reused cell drops the previous day's color, marks and animation
	/// before the checks below set them again.
	/// </summary>
	private void InitUIInfo()
	{
		this.SetBtnColor(Color.white);
		this.m_AttendanceDayLabel.text = string.Empty;
		this.m_CompleteTween.gameObject.SetActive(false);
		this.m_RecvMark.SetActive(false);
		if (null == this.m_Icon2D)
		{
			this.m_Icon2D = Global.WindowMgr.CreateIcon2D(this.m_InvenBack.gameObject, this, null).GetComponent<CIcon2D>();
			this.m_Icon2D.m_FontSize = 10;
			this.m_Icon2D.SetSize(40, 40);
		}
		// The day number wraps by the track length as (Attend % max) + 1. With max 7, Attend 3
		// shows 4 and Attend 7 shows 1.
		this.m_AttendanceDayLabel.text = string.Format("{0}", this.m_Data.m_AttendRwd.Value.Attend % IGlobal.DataMgr.GetAttendRewardMax(this.m_Data.m_AttendRwd.Value.Id) + 1);
	}

	private void SetRecvMark()
	{
		if (Global.AttendanceMgr.IsRecv(this.m_Data.m_AttendRwd.Value.Id, this.m_Data.m_AttendRwd.Value.Attend))
		{
			this.m_RecvMark.SetActive(true);
		}
		else
		{
			this.m_RecvMark.SetActive(false);
		}
	}

	private void SetCompleteMark()
	{
		if (Global.AttendanceMgr.IsRecved(this.m_Data.m_AttendRwd.Value.Id, this.m_Data.m_AttendRwd.Value.Attend))
		{
			this.m_CompleteTween.gameObject.SetActive(true);
			// Only the most recently claimed day replays the scale tween from its start. Older
			// claimed days jump straight to the end value, so they do not animate again.
			if (!Global.AttendanceMgr.IsLastRecved(this.m_Data.m_AttendRwd.Value.Id, this.m_Data.m_AttendRwd.Value.Attend))
			{
				this.m_CompleteTween.value = this.m_CompleteTween.to;
			}
			else
			{
				this.m_CompleteTween.ResetToBeginning();
				this.m_CompleteTween.PlayForward();
			}
		}
	}

	private void SetBackGround()
	{
		SAttendReward? attendRwd = this.m_Data.m_AttendRwd;
		if (!attendRwd.HasValue)
		{
			return;
		}
		// Every fifth day (Attend 4, 9, 14 and so on) is yellow, and this takes precedence over
		// the gray used for claimed days.
		if ((this.m_Data.m_AttendRwd.Value.Attend + 1) % 5 == 0)
		{
			this.SetBtnColor(Color.yellow);
		}
		else if (Global.AttendanceMgr.IsRecved(this.m_Data.m_AttendRwd.Value.Id, this.m_Data.m_AttendRwd.Value.Attend))
		{
			this.SetBtnColor(Color.gray);
		}
		else
		{
			this.SetBtnColor(Color.white);
		}
	}

	/// <summary>
	/// All four button states get the same color, so hovering and pressing do not change it.
	/// </summary>
	private void SetBtnColor(Color color)
	{
		this.m_Back.defaultColor = color;
		this.m_Back.disabledColor = color;
		this.m_Back.hover = color;
		this.m_Back.pressed = color;
	}

	private void SetIcon()
	{
		// Type 0 is an item, 1 a point and 2 a booty; any other type shows the default sprite.
		switch (this.m_Data.m_AttendRwd.Value.Type)
		{
		case 0:
		{
			SItemDEF? itemDef = IGlobal.DataMgr.GetItemDef(this.m_Data.m_AttendRwd.Value.ItemId);
			if (itemDef.HasValue)
			{
				this.m_Icon2D.SetItem(itemDef, 0u, true);
				this.m_AmountLabel.text = string.Format("{0}", this.m_Data.m_AttendRwd.Value.Amount);
			}
			break;
		}
		case 1:
		{
			SPointDEF? pointDef = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)this.m_Data.m_AttendRwd.Value.ItemId);
			if (pointDef.HasValue)
			{
				this.m_Icon2D.SetPoint(pointDef, 0u);
				this.m_AmountLabel.text = string.Format("{0}", this.m_Data.m_AttendRwd.Value.Amount);
			}
			break;
		}
		case 2:
		{
			SBootyDEF? bootyDef = IGlobal.DataMgr.GetBootyDef(this.m_Data.m_AttendRwd.Value.ItemId);
			if (bootyDef.HasValue)
			{
				this.m_Icon2D.SetBooty(bootyDef, 0u);
				this.m_AmountLabel.text = string.Format("{0}", this.m_Data.m_AttendRwd.Value.Amount);
			}
			break;
		}
		default:
			this.m_Icon2D.SetDefaultSprite();
			break;
		}
	}

	public void OnCellClick()
	{
		SAttendReward? attendRwd = this.m_Data.m_AttendRwd;
		if (!attendRwd.HasValue)
		{
			return;
		}
		SAttendDef? attendDef = IGlobal.DataMgr.GetAttendDef(this.m_Data.m_AttendRwd.Value.Id);
		if (attendDef.HasValue)
		{
			if (Global.AttendanceMgr.IsRecv(this.m_Data.m_AttendRwd.Value.Id, this.m_Data.m_AttendRwd.Value.Attend))
			{
				uint attrib = attendDef.Value.Attrib;
				// Claiming needs Attrib 0. The waiting window is shown while the reward request is
				// sent, and the tooltip is skipped.
				if (attrib == 0u)
				{
					Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
					Global.NetworkMgr.ReqAttendReward(this.m_Data.m_AttendRwd.Value.Id);
					return;
				}
			}
			this.OnRewardClick();
		}
	}

	public void OnIconClick(CBaseIcon Icon)
	{
		SAttendReward? attendRwd = this.m_Data.m_AttendRwd;
		if (!attendRwd.HasValue)
		{
			return;
		}
		this.OnRewardClick();
	}

	public void OnRewardClick()
	{
		// Type 1 shows the currency tooltip with the reward amount, items and booty show their
		// definition tooltips, and other types do nothing.
		switch (this.m_Data.m_AttendRwd.Value.Type)
		{
		case 0:
		{
			SItemDEF? itemDef = IGlobal.DataMgr.GetItemDef(this.m_Data.m_AttendRwd.Value.ItemId);
			if (itemDef.HasValue)
			{
				Global.ItemMgr.ShowSimpleToolTip(itemDef, false, 0f);
			}
			break;
		}
		case 1:
			CCurrencyManager.ShowToolTip((EPOINT_TYPE)this.m_Data.m_AttendRwd.Value.ItemId, (long)this.m_Data.m_AttendRwd.Value.Amount);
			break;
		case 2:
		{
			SBootyDEF? bootyDef = IGlobal.DataMgr.GetBootyDef(this.m_Data.m_AttendRwd.Value.ItemId);
			if (bootyDef.HasValue)
			{
				Global.BootyMgr.ShowToolTip(bootyDef);
			}
			break;
		}
		}
	}
}
