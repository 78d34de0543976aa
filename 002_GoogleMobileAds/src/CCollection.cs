/*
 * Drives one territory tile. SetData fetches a record by index from the territory manager and
 * caches it in m_Territory; every other method reads that cache, so SetData must run first. The
 * record's state (ready, cooling or complete) and grade pick the balloon, icon, grayscale, upgrade
 * tween, production marker and the name or time labels. While the tile is cooling, a caller polls
 * UpdateUITimer, which counts down against Time.time and, once the end passes, writes the record
 * back to the manager as complete. A click runs a level gate, then opens info, asks to pay, or
 * requests the reward, depending on state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CCollection : MonoBehaviour
{
	// UI 관련
	#region UI 관련

	public UIButton m_Btn;
	public UISprite m_Back;
	public UI2DSprite m_Icon;
	
	public GameObject m_NameObj;
	public UILabel m_LabelName;

	public GameObject m_TimeObj;
	public UILabel m_LabelName2;
	public UILabel m_LabelTime;
	public UI2DSprite m_TimeIcon;

	public GameObject m_Balloon;
	public UILabel m_LabelLimitLevel;

	public TweenPosition m_UpGradeTween;
	public GameObject m_CansProduc;

	#endregion

	/// <summary>
	/// Absolute Time.time at which the cooldown ends, or 0 for no time left. For example, SetData
	/// at Time.time 100 with LeftTime 30 stores 130, and UpdateUITimer compares against it.
	/// </summary>
	private float m_EndCoolTime;
	/// <summary>
	/// Cached copy of the record; stays null when the manager has none, and most methods return
	/// early in that case. UpdateUITimer replaces it with the completed copy.
	/// </summary>
	private PacketDataDef.CHARACTER_TERRITORY? m_Territory;

	public void SetData(ushort idx)
	{
		m_Territory = Global.TerritoryMgr.Get(idx);
		if (m_Territory == null) return;

		// A grade 0 record skips the state switch entirely and only hides the balloon.
		if (m_Territory.Value.Grade != 0)
		{
			ETERRITORY_STATE State = (ETERRITORY_STATE)m_Territory.Value.State;
			switch (State)
			{
			case ETERRITORY_STATE.READY: m_Balloon.SetActive(false); break;
			case ETERRITORY_STATE.COOL:
				// A LeftTime of 0 stores an end time of 0, so the next UpdateUITimer call sees 0
				// <= Time.time and completes the record at once.
				if (m_Territory.Value.LeftTime == 0)
				{
					m_EndCoolTime = 0f;
				}
				else
				{
					m_EndCoolTime = Time.time + m_Territory.Value.LeftTime;
				}
				m_Balloon.SetActive(false);
				break;

			// Only the complete state shows the balloon, and it also loads the reward icon into
			// it.
			case ETERRITORY_STATE.COMPLETE: m_Balloon.SetActive(true); SetRewardIcon(); break;
			default: Debug.LogError("Out of Range"); break;
			}
		}
		else
		{
			m_Balloon.SetActive(false);
		}
		// Runs after the switch, so the label and grayscale refreshes see the just-set balloon and
		// end time.
		UpdateState();
		SetIcon();
		SetUpGradeCheck();
		SetProducState();
		UpdateUIName();
	}

	void SetIcon()
	{
		if (m_Territory == null) return;
		
		// Grade 0 falls back to the grade 1 definition, so a tile at grade 0 still gets an icon
		// and a size.
		STerritoryDef? TerritoryDef = IGlobal.DataMgr.GetTerritoryList(m_Territory.Value.Type, (m_Territory.Value.Grade == 0) ? (ushort)1 : m_Territory.Value.Grade);
		if (TerritoryDef == null) return;

		SAtlasFileList? File = IGlobal.DataMgr.GetAtlasFileList(TerritoryDef.Value.IconId);
		if (File != null)
		{
			m_Btn.normalSprite = File.Value.SpriteName;
			IGlobal.DataMgr.SetAtlasSprite(File.Value.Id, m_Back);
			// The back sprite is resized to the definition's SizeX and SizeY whenever an atlas
			// entry is found.
			m_Back.width = (int)TerritoryDef.Value.SizeX;
			m_Back.height = (int)TerritoryDef.Value.SizeY;
		}		
	}

	void SetRewardIcon()
	{
		if (m_Territory == null) return;

		STerritoryDef? TerritoryDef = IGlobal.DataMgr.GetTerritoryList(m_Territory.Value.Type, (m_Territory.Value.Grade == 0) ? (ushort)1 : m_Territory.Value.Grade);
		if (TerritoryDef == null) return;

		SAtlasFileList? File = IGlobal.DataMgr.GetAtlasFileList(TerritoryDef.Value.RewardIconId);
		if (File != null)
			IGlobal.DataMgr.SetAtlasSprite2D(File.Value.Id, m_Icon);
	}

	public void SetUpGradeCheck()
	{
		// Hidden before the null check, so the tween stays off on every early return.
		m_UpGradeTween.gameObject.SetActive(false);
		if (m_Territory == null) return;

		// Shown only when the tile is ready, its grade is below the type's maximum from data, and
		// the manager's IsUpGrade check passes. The tween restarts from its beginning on each
		// call.
		if (m_Territory.Value.State == (int)ETERRITORY_STATE.READY)
		{
			int MaxGrade = IGlobal.DataMgr.GetTerritoryMax(m_Territory.Value.Type);
			if (m_Territory.Value.Grade < MaxGrade)
			{
				if (Global.TerritoryMgr.IsUpGrade(m_Territory.Value.Type))
				{
					m_UpGradeTween.gameObject.SetActive(true);
					m_UpGradeTween.ResetToBeginning();
					m_UpGradeTween.PlayForward();
				}
			}
		}
	}

	// UI 들어올 때 생산 가능한지 표시해주는 표시사항
	public void SetProducState()
	{
		if (m_Territory == null) return;

		// Unlike the tween, the marker is left untouched when m_Territory is null.
		m_CansProduc.gameObject.SetActive(false);

		// Grade and state come from the manager's current record, while Count comes from the
		// cached copy. For example, a count of 2 against a YieldCount of 5 on a ready, graded
		// record shows the marker.
		PacketDataDef.CHARACTER_TERRITORY? ParaTERRITORY = Global.TerritoryMgr.Get(m_Territory.Value.Type);
		if (ParaTERRITORY == null) return;

		STerritoryDef? TerritoryDef = IGlobal.DataMgr.GetTerritoryList(m_Territory.Value.Type, (m_Territory.Value.Grade == 0) ? (ushort)1 : m_Territory.Value.Grade);
		if (TerritoryDef == null) return;

		if (ParaTERRITORY.Value.Grade > 0)
		{
			if (ParaTERRITORY.Value.State == (int)ETERRITORY_STATE.READY)
			{
				if (TerritoryDef.Value.YieldCount > m_Territory.Value.Count)
					m_CansProduc.SetActive(true);
			}
		}
	}

	public void UpdateHEROLevUp()
	{
		if (m_Territory == null) return;

		// The required level is the Lev of the first entry in the type's definition list;
		// TerritoryDef[0] assumes the list is non-empty.
		List<STerritoryDef> TerritoryDef = IGlobal.DataMgr.GetTerritoryList(m_Territory.Value.Type);
		PacketDataDef.CHARACTER_TERRITORY? LocalTERRITORY = Global.TerritoryMgr.Get(m_Territory.Value.Type);
		ushort HeroLev = Global.HERO.ObjectInfo.m_Lev;

		if (TerritoryDef != null && LocalTERRITORY != null)
		{
			if (TerritoryDef[0].Lev <= HeroLev)
			{
				UpdateState();
			}
		}
		// Runs whether or not the level condition held, and it calls UpdateState again itself.
		UpdateUIDirector();
	}

	/// <summary>
	/// Refreshes the lock label, grayscale, upgrade tween and production marker, but not the name
	/// labels or the balloon.
	/// </summary>
	public void UpdateUIDirector()
	{
		UpdateState();
		SetUpGradeCheck();
		SetProducState();
	}

	public void UpdateUIName()
	{
		if (m_Territory == null) return;

		// ID selects the type's name text, and it is reused by each layout below.
		uint ID = GlobalUtill.ConvertToCollectionNameID((ETERRITORY_TYPE)m_Territory.Value.Type);
		ETERRITORY_STATE State = (ETERRITORY_STATE)m_Territory.Value.State;

		switch (State)
		{
		// Ready at grade 0 shows the single name label. A graded ready tile instead shows grade
		// with name and a count-over-yield line.
		case ETERRITORY_STATE.READY:
			m_TimeIcon.gameObject.SetActive(false);
			if (m_Territory.Value.Grade == 0)
			{
				m_NameObj.SetActive(true);
				m_TimeObj.SetActive(false);
				m_LabelName.gameObject.SetActive(true);
				m_LabelName2.gameObject.SetActive(false);
				m_LabelTime.gameObject.SetActive(false);
				m_LabelName.text = IGlobal.DataMgr.GetInterFaceText(ID);
			}
			else
			{
				m_NameObj.SetActive(false);
				m_TimeObj.SetActive(true);
				m_LabelName.gameObject.SetActive(false);
				m_LabelName2.gameObject.SetActive(true);
				m_LabelTime.gameObject.SetActive(true);
				STerritoryDef? TerritoryDef = IGlobal.DataMgr.GetTerritoryList(m_Territory.Value.Type, m_Territory.Value.Grade);
				if (TerritoryDef == null) return;
				m_LabelName2.text = string.Format(IGlobal.DataMgr.GetInterFaceText(249), m_Territory.Value.Grade, IGlobal.DataMgr.GetInterFaceText(ID));
				// The count is capped at YieldCount, so a count of 7 with a yield of 5 displays 5
				// over 5.
				m_LabelTime.text = string.Format(IGlobal.DataMgr.GetInterFaceText(7120), (m_Territory.Value.Count > TerritoryDef.Value.YieldCount ? TerritoryDef.Value.YieldCount : m_Territory.Value.Count), TerritoryDef.Value.YieldCount);
			}
			break;

		// The cooling layout shows the name and reward icon in the time row. The time label text
		// itself is left to UpdateTime.
		case ETERRITORY_STATE.COOL:
			{
				STerritoryDef? TerritoryDef = IGlobal.DataMgr.GetTerritoryList(m_Territory.Value.Type, (m_Territory.Value.Grade == 0) ? (ushort)1 : m_Territory.Value.Grade);
				if (TerritoryDef == null) return;
				m_NameObj.SetActive(false);
				m_TimeObj.SetActive(true);
				m_LabelName.gameObject.SetActive(false);
				m_LabelName2.gameObject.SetActive(true);
				m_LabelTime.gameObject.SetActive(true);
				m_TimeIcon.gameObject.SetActive(true);
				m_LabelName2.text = IGlobal.DataMgr.GetInterFaceText(ID);
				IGlobal.DataMgr.SetAtlasSprite2D(TerritoryDef.Value.RewardIconId, m_TimeIcon);
			}
			break;

		// The complete layout shows one fixed text in the name label.
		case ETERRITORY_STATE.COMPLETE:
			m_NameObj.SetActive(true);
			m_TimeObj.SetActive(false);
			m_LabelName.gameObject.SetActive(true);
			m_LabelName2.gameObject.SetActive(false);
			m_LabelTime.gameObject.SetActive(false);
			m_TimeIcon.gameObject.SetActive(false);
			m_LabelName.text = IGlobal.DataMgr.GetInterFaceText(7116);
			break;

		default:
			break;		
		}
	}

	void UpdateTime()
	{
		// It writes only when both the time row and its label are visible, that is, in the graded
		// ready or cooling layouts.
		if (!m_TimeObj.activeSelf) return;
		if (!m_LabelTime.gameObject.activeSelf) return;

		// With an end of 130 and a current time of 100.5, the span is 29.5 s, and its whole
		// components print as 00:00:29.
		TimeSpan Span = TimeSpan.FromSeconds(m_EndCoolTime - Time.time);
		m_LabelTime.text = string.Format("{0:00}:{1:00}:{2:00}", Span.Hours, Span.Minutes, Span.Seconds);
	}

	/// <summary>
	/// Returns true while the countdown is still running. It returns false when no record exists,
	/// or on the call that finishes the cooldown.
	/// </summary>
	public bool UpdateUITimer()
	{
		if (m_Territory == null) return false;

		PacketDataDef.CHARACTER_TERRITORY? TERRITORY = Global.TerritoryMgr.Get(m_Territory.Value.Type);
		if (TERRITORY == null)
		{
			Debug.LogWarning("null idx:" + m_Territory.Value.Type);
			return false;
		}			

		if (m_EndCoolTime <= Time.time)
		{
			m_EndCoolTime = 0f;
			// The manager's current record is copied, marked complete with zero time, stored back
			// in the manager and also cached, so both views agree before the UI is rebuilt.
			PacketDataDef.CHARACTER_TERRITORY NewTerritory = (PacketDataDef.CHARACTER_TERRITORY)TERRITORY;
			NewTerritory.LeftTime = 0;
			NewTerritory.State = (int)ETERRITORY_STATE.COMPLETE;
			Global.TerritoryMgr.Set(NewTerritory);
			m_Territory = NewTerritory;

			// With the state now complete, this picks the single-label layout, and the balloon and
			// checks follow.
			UpdateUIName();

			m_Balloon.SetActive(true);

			// UpGrade Check
			SetUpGradeCheck();

			SetProducState();
			
			return false;
		}

		m_Balloon.SetActive(false);
		
		// The layout is rebuilt whenever the time row is hidden or the name row is shown, because
		// UpdateTime writes nothing unless the time label is visible.
		if (!m_TimeObj.activeSelf || m_NameObj.activeSelf)
		{
			UpdateUIName();
		}

		UpdateTime();
		return true;
	}

	public void UpdateState()
	{
		if (m_Territory == null) return;

		List<STerritoryDef> TerritoryDef = IGlobal.DataMgr.GetTerritoryList(m_Territory.Value.Type);
		if (TerritoryDef == null) return;

		// The level lock mirrors IsCanAction. The first definition's Lev above the hero level
		// shows the formatted lock label, which is optional and null-checked.
		if (TerritoryDef[0].Lev > Global.HERO.ObjectInfo.m_Lev)
		{
			if (null != m_LabelLimitLevel)
			{
				m_LabelLimitLevel.gameObject.SetActive(true);
				m_LabelLimitLevel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(7115), TerritoryDef[0].Lev);
			}
		}
		else
		{
			if (null != m_LabelLimitLevel)
			{
				m_LabelLimitLevel.gameObject.SetActive(false);
			}
		}
		// Grade 0 grays the back sprite, and any other grade restores colour.
		if (m_Territory.Value.Grade != 0)
		{
			m_Back.GrayScale(false);
		}
		else
		{
			m_Back.GrayScale(true);
		}
	}

	#region 입력관련
	bool IsCanAction()
	{
		if (m_Territory == null) return false;

		bool bResult = true;
		// 레벨 체크
		List<STerritoryDef> TerritoryDef = IGlobal.DataMgr.GetTerritoryList(m_Territory.Value.Type);
		if (TerritoryDef == null) return false;

		// Blocked clicks get a popup error notice instead of silently doing nothing.
		if (TerritoryDef[0].Lev > Global.HERO.ObjectInfo.m_Lev)
		{
			bResult = false;
		}
		if (!bResult)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(1212));
		}

		return bResult;
	}

	#region Event Function

	public void OnBtnClick()
	{
		if (IsCanAction())
		{
			CheckTerritoryInfo();
		}
	}

	// 색다른 보상확인
	void CheckTerritoryInfo()
	{
		
		if (m_Territory == null)
		{
			return;
		}

		// The tile's type must lie below ETERRITORY_TYPE.MAX and the territory window must be open
		// and active. Otherwise the click is dropped.
		if (m_Territory.Value.Type < 0 || m_Territory.Value.Type >= (int)ETERRITORY_TYPE.MAX)
		{
			Debug.LogError("Out of Range...");
			return;
		}

		CTerritoryWindow TerritoryWindow = Global.WindowMgr.GetActiveWindow<CTerritoryWindow>(EWINDOW_ID.TerritoryWindow);
		if (null == TerritoryWindow) return;
		if (!TerritoryWindow.IsActive()) return;

		if (m_Territory != null)
		{
			ETERRITORY_STATE State = (ETERRITORY_STATE)m_Territory.Value.State;

			switch (State)
			{
				// Ready opens the territory info panel for this type.
				case ETERRITORY_STATE.READY:
				TerritoryWindow.ShowTerritoryInfo((ETERRITORY_TYPE)m_Territory.Value.Type);
					break;
				
				case ETERRITORY_STATE.COOL:
					{
						// 보상 받을 것인지 체크 해라
						STerritoryDef? TerritoryDef = IGlobal.DataMgr.GetTerritoryList(m_Territory.Value.Type, m_Territory.Value.Grade);
						if (TerritoryDef == null) return;					
						if (TerritoryDef == null) return;
						
						// An empty price text, returned for a price type that SetCompleteString
						// does not handle, cancels the prompt.
						string str = SetCompleteString(TerritoryDef);
						if (string.IsNullOrEmpty(str)) return;

						// A point price opens a point message box carrying the price id and
						// amount, with rf as the callback. Any other price type opens an OK/cancel
						// box with rg. Both callbacks send the request with 1 on confirm.
						if (IsPointRewardPriceType())
						{
							Global.WindowMgr.CreateMsgBoxPoint(string.Empty, str, (EPOINT_TYPE)TerritoryDef.Value.RewardPriceId,
														TerritoryDef.Value.RewardPrice, TerritoryWindow, rf);
						}
						else
						{
							Global.WindowMgr.CreateMsgBox(str, EMSG_BOX_STYLE.OK_CANCLE, TerritoryWindow, rg);
						}
						
					}
					break;

				case ETERRITORY_STATE.COMPLETE:
					// Complete sends the reward request at once with 0 for the completion flag.
					ReqTerritoryReward(m_Territory.Value.Type, 0);
					break;

				default:
					break;
			}
		}
	}

	bool ReqTerritoryReward( ushort Type, byte bComplete )
	{
		// The waiting window plays only when a request is actually sent, and the return value
		// reports whether it was.
		if(IsRecvReward())
		{
			Global.WindowMgr.WaitingWindow.Play();
			Global.NetworkMgr.ReqTerritoryReward(m_Territory.Value.Type, bComplete);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Confirm callback for the point message box.
	/// </summary>
	void rf(bool b) { if (b) ReqTerritoryReward(m_Territory.Value.Type, 1); }
	
	string SetCompleteString(STerritoryDef? Data)
	{
		if (Data == null) return null;

		string str = string.Empty;
		// Builds the price prompt from the definition's RewardPriceType, RewardPriceId and
		// RewardPrice. It returns null for no data, and returns an empty string for an unhandled
		// type or a missing item or point definition.
		switch ((EPROPERTY_TYPE)Data.Value.RewardPriceType)
		{
		case EPROPERTY_TYPE.ITEM_BOOTY:
			{
				SBootyDEF? item = IGlobal.DataMgr.GetBootyDef(Data.Value.RewardPriceId);
				if (item != null)
				{
					str = string.Format(IGlobal.DataMgr.GetInterFaceText(7401), Data.Value.RewardPrice, IGlobal.DataMgr.GetNameText(item.Value.NameId));
				}
			}
			break;

		case EPROPERTY_TYPE.ITEM:
			{
				SItemDEF? item = IGlobal.DataMgr.GetItemDef(Data.Value.RewardPriceId);
				if (item != null)
				{
					str = string.Format(IGlobal.DataMgr.GetInterFaceText(7401), Data.Value.RewardPrice, IGlobal.DataMgr.GetNameText(item.Value.NameId));
				}
			}
			break;

		case EPROPERTY_TYPE.POINT:
			{
				SPointDEF? point = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)Data.Value.RewardPriceId);
				if (point != null)
				{
					str = string.Format(IGlobal.DataMgr.GetInterFaceText(7401), Data.Value.RewardPrice, IGlobal.DataMgr.GetGameText(point.Value.NameId));
				}
			}
			break;
		}

		return str;
	}

	bool IsPointRewardPriceType()
	{
		// This uses the record's actual grade, without the grade 1 fallback used for icons.
		STerritoryDef? TerritoryDef = IGlobal.DataMgr.GetTerritoryList(m_Territory.Value.Type, m_Territory.Value.Grade);
		if (TerritoryDef == null) return false;
		if (TerritoryDef.Value.RewardPriceType != (int)EPROPERTY_TYPE.POINT) return false;

		return true;
	}

	/// <summary>
	/// Gates the reward request: the territory network lock must be free, the definition and reward
	/// list must exist, and the reward must fit. Each failure except the lock and missing data
	/// shows a notice, and reward types not listed pass.
	/// </summary>
	bool IsRecvReward()
	{
		if( Global.NetworkMgr.IsNetLock(ENET_LOCK.TERRITORY) ) return false;
	
		if (m_Territory == null) return false;

		STerritoryDef? TerritoryDef = IGlobal.DataMgr.GetTerritoryList(m_Territory.Value.Type, m_Territory.Value.Grade);
		if (TerritoryDef == null) return false;
		STerritoryRewardList? RewardList = IGlobal.DataMgr.GetTerritoryRewardList(TerritoryDef.Value.RewardListId);
		if (RewardList == null) return false;

		switch ((EPROPERTY_TYPE)RewardList.Value.Type)
		{
		case EPROPERTY_TYPE.ITEM_BOOTY:
			{
				SBootyDEF? Booty = IGlobal.DataMgr.GetBootyDef(RewardList.Value.Id);
				if (Booty == null)
				{
					Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(410));					
					return false;
				}
				// Holding 8 of a booty with a MaxAmount of 3 and a cap of 10 gives 11 > 10, so the
				// request is blocked and names the booty.
				if (Global.BootyMgr.GetBootyCount(RewardList.Value.Id) + RewardList.Value.MaxAmount > Booty.Value.Amount)
				{
					string name = IGlobal.DataMgr.GetNameText(Booty.Value.NameId);
					if (!string.IsNullOrEmpty(name))
					{						
						Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(415), name));
					}
					return false;
				}
			}
			break;

		case EPROPERTY_TYPE.ITEM:
			{
				SItemDEF? item = IGlobal.DataMgr.GetItemDef(RewardList.Value.Id);
				if (item == null)
				{
					Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(410));
					return false;
				}
				ushort slot;
				// An item reward needs an inventory slot able to take MaxAmount of it.
				if( !Global.ItemMgr.EmptySlot_Inven(RewardList.Value.Id, RewardList.Value.MaxAmount, out slot ) )
				{
					Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Math.Abs((short)(-1603))));
					return false;
				}
			}
			break;

		case EPROPERTY_TYPE.POINT:
			{
				SPointDEF? point = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)RewardList.Value.Id);
				if (point == null)
				{
					Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(410));
					return false;
				}

				// A point reward is blocked when current currency plus MaxAmount would exceed
				// MaxPoint.
				if (Global.HERO.Money.GetCurrency((EPOINT_TYPE)RewardList.Value.Id) + RewardList.Value.MaxAmount > point.Value.MaxPoint)
				{
					string name = IGlobal.DataMgr.GetGameText(point.Value.NameId);
					if (!string.IsNullOrEmpty(name))
					{						
						Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(415), name));
					}
					return false;
				}
			}
			break;
		}
		return true;
	}

	/// <summary>
	/// Confirm callback for the plain OK/cancel message box.
	/// </summary>
	void rg(bool bResult)
	{
		if (bResult) ReqTerritoryReward(m_Territory.Value.Type, 1);
	}
	#endregion

	#endregion
}
