/*
 * Lists up to four guild events in a grid and sends each event's button to its flow: the
 * contribution window, the guild boss dungeon, guild war, or siege war. The war flows first offer
 * to rejoin when a session token is held, then check the player's rank, the event's open state and
 * other rules before sending a matching request. Siege war bidding runs through a bidding window.
 * OpenGuildWarfare records the dungeon id in m_ReqSiegeWarId, BiddingWindowSet fills the bidding
 * window from that id's matching info, and the bid returns through ReqSiegeWarEventMatching.
 */
using UnityEngine;
using System;
using System.Text;

public class CGuildEventWindow : CWindow
{
	public UIReuseGrid						m_Grid;
	public CGuildContribWindow				m_ContribWin;
	
	/// <summary>
	/// Siege war dungeon id most recently requested. BiddingWindowSet looks up matching info with
	/// it, so it has to be set before the bidding window is filled.
	/// </summary>
	private ushort							m_ReqSiegeWarId = 0;

	protected override void InitWindow()
	{
		m_Grid.InitData(null);
	}

	public override void OnActive(bool bActive)
	{

		base.OnActive(bActive);

		if (true == bActive)
		{
			Clear();
			LoadEvent();
		}
		else
		{
			// Deactivating this window also closes the bidding window if one is active.
			CBiddingWindow tWindow = Global.WindowMgr.GetActiveWindow<CBiddingWindow>(EWINDOW_ID.BiddingWindow);

			if (tWindow != null)
			{
				tWindow.OnClose();
			}
		}
	}

	public void	Clear()
	{
		m_Grid.ClearItem(true);
	}

	void LoadEvent()
	{
		// Event ids 1 through 4 are probed and missing ids are skipped, so the grid holds between
		// zero and four cells.
		for (ushort i = 1; i < 5; ++i)
		{
			SGuildEvent? GuildEvent = IGlobal.DataMgr.GetGuildEvent(i);

			if (GuildEvent.HasValue)
			{
				CGuildEventCellData cellData	= new CGuildEventCellData();
				cellData.m_EventData			= GuildEvent;
				cellData.m_EventType			= GuildEvent.Value.EventType;
				cellData.m_Win					= this;

				m_Grid.AddItem(cellData, false);
			}
		}

		m_Grid.UpdateAllCellData();
	}

	public void OpenContribWin()
	{
		m_ContribWin.SetActiveWindow(true);
	}

	public void OpenGuildBossWin()
	{
		// Matching and being inside a dungeon are checked before the confirmation box, and each
		// shows its own message.
		if (Global.InDungeonMgr.IsMatching)
		{
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(418), EMSG_BOX_STYLE.OK, this);
			return;
		}

		if (Global.InDungeonMgr.IsInDun)
		{
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(419), EMSG_BOX_STYLE.OK, this);
			return;
		}
	
		Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(4068), EMSG_BOX_STYLE.YESNO, this, 
		delegate(bool bResult)
		{
			if (true == bResult)
			{
				// The entry request uses the guild's own dungeon id, so nothing is sent when guild
				// info is absent.
				if (Global.GuildMgr.GuildInfo.HasValue)
				{
					Global.NetworkMgr.ReqIndunEnter(Global.GuildMgr.GuildInfo.Value.IndunId);
				}
			}
		});
	}

	public void OpenGuildWar(ushort IndunId)
	{
		// Returns without any message while a dungeon network request holds the lock.
		if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON)) return;

		CGuildWar.SGuildWarInfo? GuildWarInfo = Global.InDungeonMgr.GuildWar.GetGuildWarInfo(IndunId);

		if (GuildWarInfo.HasValue)
		{
			// A positive token leads to a yes/no box with a 60-second time value that offers to
			// log in with that token, field and server. None of the later checks run.
			if (GuildWarInfo.Value.Token > 0)
			{
				Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(599), 60.0f, EMSG_BOX_STYLE.YESNO, null, 
				delegate(bool b)
				{	
					if (b)
					{ 
						Global.InDungeonMgr.IndunLogin(GuildWarInfo.Value.Token, GuildWarInfo.Value.FieldId, GuildWarInfo.Value.ServerInfo);
					}
				});
				
				return;
			}
		}


		// Only the guild master gets past this point to request or cancel matching.
		if (Global.GuildMgr.MyPosition != (int)EGUILD_POSITION.GUILDMASTER)
		{
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(593), EMSG_BOX_STYLE.OK, this);
			return;
		}

		SEventDungeon? EventDungeon = Global.InDungeonMgr.GetEventDungeonInfo(IndunId);

		if (EventDungeon.HasValue)
		{
			// A state of zero or below means the event is not open. If time remains until EndTime,
			// a timed box is shown; for example, EndTime 500 and Time.time 380 give 120 seconds.
			// Otherwise a plain message appears.
			if (EventDungeon.Value.State <= 0)
			{
				float Time = EventDungeon.Value.EndTime - UnityEngine.Time.time;

				if (Time > 0.0f)
				{
					Global.WindowMgr.CreateMsgBoxTime(IGlobal.DataMgr.GetInterFaceText(596), Time, this, null);
				}
				else
				{
					Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(597), EMSG_BOX_STYLE.OK, this);
				}
				return;
			}
		}

		SIndunDEF? Def = IGlobal.DataMgr.GetIndunDef(IndunId);
		
		if (Def.HasValue)
		{
			// Only guild war dungeons reach matching. IsGuildWarRequest chooses between the
			// request prompt and the cancel prompt.
			if (Def.Value.Type == (int)EINDUN_TYPE.EINDUN_TYPE_GUILDWAR)
			{		
				if (!Global.InDungeonMgr.GuildWar.IsGuildWarRequest)
				{
					Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(591), EMSG_BOX_STYLE.YESNO, this,
					delegate(bool b)
					{
						if (b)
						{
							Global.NetworkMgr.ReqGuildWarEventMatching(Def.Value.Id);
						}
					});
				}
				else
				{
					Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(592), EMSG_BOX_STYLE.YESNO, this,
					delegate(bool b)
					{
						if (b)
						{
							Global.NetworkMgr.ReqCancelGuildWarEventMatching(Def.Value.Id);
						}
					});
				}
			}
		}
	}

	public void OpenGuildWarfare(ushort IndunId)
	{
		if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON)) return;

		CSiegeWar.SSiegeWarInfo? SiegeWarInfo = Global.InDungeonMgr.SiegeWar.GetSiegeWarInfo(IndunId);

		if (SiegeWarInfo.HasValue)
		{
		    if (SiegeWarInfo.Value.Token > 0)
		    {
			    Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(781), 60.0f, EMSG_BOX_STYLE.YESNO, null, 
			    delegate(bool b)
			    {
				    if (b)
				    {
					    Global.InDungeonMgr.IndunLogin(SiegeWarInfo.Value.Token, SiegeWarInfo.Value.FieldId, SiegeWarInfo.Value.ServerInfo);
				    }
			    });

			    return;
		    }
		}

		if (Global.GuildMgr.MyPosition != (int)EGUILD_POSITION.GUILDMASTER)
		{
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(593), EMSG_BOX_STYLE.OK, null);
			return;
		}

		// The guild level must be at least 5. At level 4, for example, text 1052 is shown with 5
		// substituted.
		if (Global.GuildMgr.GuildInfo.Value.Lev < 5)
		{
			string Msg = string.Format(IGlobal.DataMgr.GetInterFaceText(1052), 5);
			Global.WindowMgr.CreateMsgBox(Msg, EMSG_BOX_STYLE.OK, null);
			return;
		}

		ulong OwnerGuildId = Global.InDungeonMgr.SiegeWar.GetOwnerGuildId(IndunId);
		// A guild that already owns this siege dungeon gets a message and no matching request.
		if (OwnerGuildId == Global.GuildMgr.GuildId)
		{
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(979), EMSG_BOX_STYLE.OK, null);
			return;
		}

		SEventDungeon? EventDungeon = Global.InDungeonMgr.GetEventDungeonInfo(IndunId);

		if (!EventDungeon.HasValue)
		{
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(789), EMSG_BOX_STYLE.OK, null);
			return;
		}

		if (EventDungeon.HasValue)
		{
			if (EventDungeon.Value.State <= 0)
			{
				float Time = EventDungeon.Value.EndTime - UnityEngine.Time.time;

				if (Time > 0.0f)
				{
					Global.WindowMgr.CreateMsgBoxTime(IGlobal.DataMgr.GetInterFaceText(788), Time, null, null);
				}
				else
				{
					Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(789), EMSG_BOX_STYLE.OK, null);
				}
				return;
			}
		}

		// The id is stored before the state request so that BiddingWindowSet can look up matching
		// info for it.
		m_ReqSiegeWarId = IndunId;

		Global.NetworkMgr.ReqSiegeWarEventMatchingState(IndunId);

		Global.WindowMgr.GetDynamicWindow<CBiddingWindow>(EWINDOW_ID.BiddingWindow, false);
	}

	//EVENT_HANDLER
	public void	ReqSiegeWarEventMatching( long Price, object Data )
	{
		// Data is the dungeon id given to SetInfo in BiddingWindowSet, boxed as an object, so the
		// unbox must use ushort. Price is cast from long to int for the request.
		ushort	Info	= (ushort)Data;

		SIndunDEF? Def = IGlobal.DataMgr.GetIndunDef(Info);
		
		if (Def.HasValue)
		{
			if (Def.Value.Type == (int)EINDUN_TYPE.EINDUN_TYPE_SIEGEWAR)
			{
				if (!Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON))
				{
					Global.NetworkMgr.ReqSiegeWarEventMatching(Def.Value.Id, (int)Price);

					m_ReqSiegeWarId = Def.Value.Id;
				}
			}
		}
	}

	/// <summary>
	/// When bClose is true, the bidding window is closed. Otherwise it is activated if needed and
	/// filled with the stored id's matching info. Nothing happens when no active bidding window is
	/// returned.
	/// </summary>
	public void	BiddingWindowSet( bool bClose )
	{
		CBiddingWindow tWindow = Global.WindowMgr.GetActiveWindow<CBiddingWindow>(EWINDOW_ID.BiddingWindow);

		if (tWindow != null)
		{
			if (bClose)
			{
				tWindow.OnClose();
			}
			else
			{
				if (!tWindow.IsActive())
				{
					tWindow.SetActiveWindow(true);
				}

				long			MinPrice	= 0;
				bool			bReady		= true;
				StringBuilder	Desc		= new StringBuilder();

				CSiegeWar.SSiegeWarMatchingInfo? MatchingInfo = Global.InDungeonMgr.SiegeWar.GetSiegeWarMatchingInfo(m_ReqSiegeWarId);
				
				if (MatchingInfo.HasValue)
				{
					MinPrice = MatchingInfo.Value.MinPrice;

					// A nonzero Price adds a description line with the point name and that price,
					// and bReady is passed as false.
					if (MatchingInfo.Value.Price != 0)
					{
						Desc.AppendFormat(IGlobal.DataMgr.GetInterFaceText(982), CCurrencyManager.GetNoticTypePointName(EPointNoticType.SiegeWar), MatchingInfo.Value.Price );
						bReady	= false;
					}
				}

				// ReqSiegeWarEventMatching is passed as the callback, and m_ReqSiegeWarId is
				// passed as the data it will receive.
				tWindow.SetInfo(this.gameObject, EPointNoticType.SiegeWar, MinPrice, Desc.ToString(), IGlobal.DataMgr.GetInterFaceText(986), m_ReqSiegeWarId, bReady, ReqSiegeWarEventMatching);
			}
		}
	}

	public void UIReset()
	{
		m_Grid.UpdateAllCellData();
	}
}
