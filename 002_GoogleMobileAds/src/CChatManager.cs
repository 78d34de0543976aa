/*
 * Keeps the client's chat history. Every incoming message goes into one list of all messages and
 * into one list per chat type, each trimmed from the front past a cap. Server system notices are
 * turned into text by looking up definitions and interface strings in IGlobal.DataMgr. They then
 * take the same path as player chat through AnsChattingMsg and AddChattingMsg. After storing,
 * AddChattingMsg pushes the message to the open chat window and may raise a whisper alarm. A
 * separate dictionary keeps bookmarked characters keyed by their Idx.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using PacketDataDef;

/// <summary>
/// 채팅의 메니저
/// </summary>
public class CChatManager 
{
	/// <summary>
	/// Trim threshold that AddList applies to every list.
	/// </summary>
	private const int m_AllChatCount						= 100;
	/// <summary>
	/// Receives every message regardless of type, alongside its per-type list.
	/// </summary>
	private List<SChatData>								m_AllList = new List<SChatData>();						// 미니 맵으로 출력 해야 할때 사용.
	private List<SChatData>								m_SystemList = new List<SChatData>();					// 시스템 메세지 리스트
	private List<SChatData> 							m_WorldChatList  = new List<SChatData>(); 				// 월드 채팅 리스트
	private List<SChatData> 							m_GuildChatList  = new List<SChatData>(); 				// 길드 채팅 리스트
	private List<SChatData>								m_PartyChatList  = new List<SChatData>();				// 파티 채팅 리스트
	private List<SChatData> 							m_WhisperChatList = new List<SChatData>();				// 귓속말 채팅 리스트
	private List<SChatData> 							m_RaceChatList	= new List<SChatData>(); 				// 계열 채팅 리스트
    private List<SChatData>                             m_TeamChatList  = new List<SChatData>();                // 채팅 채팅 리스트
    /// <summary>
    /// Keyed by CHATCHARACTER_INFO.Idx, so each character can be bookmarked once.
    /// </summary>
    private Dictionary<ulong, PacketDataDef.CHATCHARACTER_INFO>	    m_BookmarkUser					= new Dictionary<ulong, PacketDataDef.CHATCHARACTER_INFO>();	// 북마크 등록된 캐릭터 리스트
	public bool	m_IsRecvGuildChatList;

	public bool IsRecvGuild { get { return m_IsRecvGuildChatList;} set { m_IsRecvGuildChatList = value;}}
	
	/// <summary> 초기화 </summary>
	public void Init()
	{
		// Clear also empties the small grid of the chat window when that window is open.
		Clear();
		m_IsRecvGuildChatList = false;
	}
	
	/// <summary> 초기화 </summary>
	private void Clear()
	{
		m_AllList.Clear();
		m_SystemList.Clear();
		m_WorldChatList.Clear();
		m_GuildChatList.Clear();
		m_PartyChatList.Clear();
		m_WhisperChatList.Clear();	
		m_RaceChatList.Clear();
        CChatWindow Window  = Global.WindowMgr.GetActiveWindow<CChatWindow>(EWINDOW_ID.ChatWindow);
        if (Window != null)
        {
            Window.SmallGridClear();
        }
    }

    /// <summary>
    /// Empties only the guild list; the same messages remain in m_AllList.
    /// </summary>
    public void ClearGuildChat()
    {
        m_GuildChatList.Clear();
    }

	/// <summary> 서버로 부터 시스템 메세지를 받아 온다. </summary>
	public void SynSystemNotice(PacketDef.SYN_SYSTEMNOTICE Data)
	{
		// Starts empty rather than null. A notice whose type is not handled, or whose definition
		// lookup fails, is still passed on as an empty world message.
		string szMsg				= string.Empty;
 
		// Each case picks an interface text by fixed id and fills its placeholders with names
		// looked up through Data.ObjectId. Some cases also use Data.szName or Data.Value.
		switch((ESYSTEMNOTICE_TYPE)Data.Type)
		{
		case ESYSTEMNOTICE_TYPE.SYSTEMMESSAGE:
		{
			szMsg			= IGlobal.DataMgr.GetInterFaceText((uint)Data.ObjectId);
		}break;
		case ESYSTEMNOTICE_TYPE.SCOREBONUS:
		{
			System.Nullable<SFieldDEF> sFieldDef = IGlobal.DataMgr.GetFieldDef(Data.ObjectId);
			if(sFieldDef != null)
			{
				string fieldNameText	= IGlobal.DataMgr.GetNameText(sFieldDef.Value.NameId);
				szMsg 					= string.Format(IGlobal.DataMgr.GetInterFaceText(30009), Data.szName, fieldNameText, Data.Value);
			}
		}break;
		case ESYSTEMNOTICE_TYPE.MONSTERHUNTDROP:
		{
			System.Nullable<SItemDEF> sItemDef		= IGlobal.DataMgr.GetItemDef(Data.ObjectId);
			if( sItemDef != null )
			{
				// With EnhanceId above 0, the message adds an interface text chosen by offsetting
				// a fixed id by Data.Value. Otherwise a shorter form without that text is used.
				if( sItemDef.Value.EnhanceId > 0 )
				{
                    szMsg               = string.Format(IGlobal.DataMgr.GetInterFaceText(30008), Data.szName, IGlobal.DataMgr.GetInterFaceText((uint)(6620 + Data.Value)), IGlobal.DataMgr.GetNameText(sItemDef.Value.NameId));
				}
				else
				{
					szMsg				= string.Format(IGlobal.DataMgr.GetInterFaceText(30020), Data.szName, IGlobal.DataMgr.GetNameText(sItemDef.Value.NameId));
				}
			}
		}break;
		case ESYSTEMNOTICE_TYPE.ITEMBONUS:
		{
			System.Nullable<SItemDEF> sItemDef		= IGlobal.DataMgr.GetItemDef(Data.ObjectId);
			if(sItemDef != null )
			{
				szMsg 				= string.Format(IGlobal.DataMgr.GetInterFaceText(30003), Data.szName, IGlobal.DataMgr.GetNameText(sItemDef.Value.NameId), Data.Value);
			}
		}break;
		case ESYSTEMNOTICE_TYPE.BOXITEMBREAK:          
		{        
			System.Nullable<SItemDEF> sItemDef		= IGlobal.DataMgr.GetItemDef(Data.ObjectId);
			if(sItemDef != null)
			{
				szMsg				= string.Format(IGlobal.DataMgr.GetInterFaceText(30004), Data.szName, IGlobal.DataMgr.GetNameText(sItemDef.Value.NameId));
			}
		}break;
		case ESYSTEMNOTICE_TYPE.COLLECTBONUS:
		{
			uint collectionNameText	= GlobalUtill.ConvertToCollectionNameID((ETERRITORY_TYPE)Data.ObjectId); 
			szMsg					= string.Format(IGlobal.DataMgr.GetInterFaceText(30006), Data.szName, IGlobal.DataMgr.GetInterFaceText(collectionNameText), Data.Value);
		}break;
		case ESYSTEMNOTICE_TYPE.LEVELUP:
		{
			szMsg					= string.Format(IGlobal.DataMgr.GetInterFaceText(30007), Data.szName, Data.Value);
		}break;
		case ESYSTEMNOTICE_TYPE.GETBOOTY:
		{		
			System.Nullable<SBootyDEF> sBootyDef	= IGlobal.DataMgr.GetBootyDef(Data.ObjectId);
			if(sBootyDef != null)
			{
				szMsg				= string.Format(IGlobal.DataMgr.GetInterFaceText(30005), Data.szName, IGlobal.DataMgr.GetNameText(sBootyDef.Value.NameId));
			}
		}break;
		case ESYSTEMNOTICE_TYPE.KILLSPREE:
		{
			System.Nullable<SMonsterDEF> sMonsterDef= IGlobal.DataMgr.GetMonsterDef(Data.ObjectId);
			if(sMonsterDef != null)
			{
				szMsg				= string.Format(IGlobal.DataMgr.GetInterFaceText(30002), Data.szName, IGlobal.DataMgr.GetNameText(sMonsterDef.Value.NameId));
			}
		}break;
		case ESYSTEMNOTICE_TYPE.COMBATBONUS:
		{
			System.Nullable<SMonsterDEF> sMonsterDef= IGlobal.DataMgr.GetMonsterDef(Data.ObjectId);
			// Here Data.Value is read as a field id rather than a count. Both definitions must be
			// found or the message stays empty.
			System.Nullable<SFieldDEF> sFieldDef    = IGlobal.DataMgr.GetFieldDef(Data.Value);
			if(sMonsterDef != null && sFieldDef != null)
			{
				szMsg				= string.Format(IGlobal.DataMgr.GetInterFaceText(30010), IGlobal.DataMgr.GetNameText(sMonsterDef.Value.NameId), IGlobal.DataMgr.GetNameText(sFieldDef.Value.NameId));
			}
		}break;
		case ESYSTEMNOTICE_TYPE.NPCQUESTEND:
		{
			System.Nullable<SNpcDEF> sNpcDef        = IGlobal.DataMgr.GetNpcDef(Data.ObjectId);
			System.Nullable<SFieldDEF> sFieldDef    = IGlobal.DataMgr.GetFieldDef(Data.Value);
			if(sNpcDef != null && sFieldDef != null)
			{
				// NPCs with a job name get a format that includes it; others get a format with
				// only the NPC and field names.
				if(sNpcDef.Value.JobNameId > 0)
				{
					szMsg			= string.Format(IGlobal.DataMgr.GetInterFaceText(30021), IGlobal.DataMgr.GetNameText(sNpcDef.Value.JobNameId), IGlobal.DataMgr.GetNameText(sNpcDef.Value.NameId), IGlobal.DataMgr.GetNameText(sFieldDef.Value.NameId));
				}
				else
				{
					szMsg			= string.Format(IGlobal.DataMgr.GetInterFaceText(30022), IGlobal.DataMgr.GetNameText(sNpcDef.Value.NameId), IGlobal.DataMgr.GetNameText(sFieldDef.Value.NameId));
				}
			}
		}break;

		case ESYSTEMNOTICE_TYPE.DEAD_MON:
		{
			System.Nullable<SMonsterDEF> nMonsterDef= IGlobal.DataMgr.GetMonsterDef(Data.ObjectId);
			if(nMonsterDef != null)
			{
				szMsg				= string.Format(IGlobal.DataMgr.GetInterFaceText(30013), IGlobal.DataMgr.GetNameText(nMonsterDef.Value.NameId));
			}
		}break;
		
		case ESYSTEMNOTICE_TYPE.QUESTEND:
		{
			System.Nullable<SNpcDEF> sNpcDef = IGlobal.DataMgr.GetNpcDef(Data.ObjectId);
			if(sNpcDef != null)
			{
				if(sNpcDef.Value.JobNameId > 0)
				{
					szMsg			= string.Format(IGlobal.DataMgr.GetInterFaceText(30023), IGlobal.DataMgr.GetNameText(sNpcDef.Value.JobNameId), IGlobal.DataMgr.GetNameText(sNpcDef.Value.NameId));
				}
				else
				{
					szMsg			= string.Format(IGlobal.DataMgr.GetInterFaceText(30024), IGlobal.DataMgr.GetNameText(sNpcDef.Value.NameId));
				}
			}
		}break;

		case ESYSTEMNOTICE_TYPE.DROP:
		{
			System.Nullable<SFieldDEF> sFieldDef	= IGlobal.DataMgr.GetFieldDef(Data.ObjectId);
			if(sFieldDef != null)
			{
				szMsg				= string.Format(IGlobal.DataMgr.GetInterFaceText(30014), Data.szName, IGlobal.DataMgr.GetNameText(sFieldDef.Value.NameId), Data.Value);
			}
		}break;
		case ESYSTEMNOTICE_TYPE.GIVE_OP:  //운영툴에서 보상 받을 시
		{		
			szMsg				= string.Format(IGlobal.DataMgr.GetInterFaceText(30018));
			// Besides going into chat at the end of this method, this notice is shown as a pop-up.
			// The boss appearance notice below does the same.
			Global.NoticeMgr.AddPopUpNotice(szMsg);
		}break;

		case ESYSTEMNOTICE_TYPE.BOSS_APPEARACNE:
		{
			System.Nullable<SMonsterDEF> sMonsterDef= IGlobal.DataMgr.GetMonsterDef(Data.ObjectId);
			if(sMonsterDef != null)
			{
				szMsg				= string.Format(IGlobal.DataMgr.GetInterFaceText(30019), IGlobal.DataMgr.GetNameText(sMonsterDef.Value.NameId));

				Global.NoticeMgr.AddPopUpNotice(szMsg);
			}
		}break;
		}

		// Data.Type and Data.ObjectId become the link type and link id. AnsChattingMsg keeps
		// Data.Idx only for ITEMBONUS notices.
		AnsChattingMsg	(null, szMsg, ECHAT_TYPE.ECHATTYPE_WORLD, Data.Type, Data.ObjectId, Data.Idx);
	}

	/// <summary> 서버로 부터 시스템 메세지를 받아 온다. </summary>
	public void SynSystemNoticeEX(PacketDef.SYN_SYSTEMNOTICEEX Data)
	{
		// Starts null, unlike SynSystemNotice, so nothing is added to chat when no branch builds a
		// message.
		string szMsg				= null;

		switch((ESYSTEMNOTICE_TYPE)Data.Type)
		{
            case ESYSTEMNOTICE_TYPE.PVP_KILL_FLAG_MSG:
            {
                if (Global.SceneMgr.CurrentDef != null)
                {

                    // In championship PvP, a message is built only when the hero or a party member
                    // is the killer or the victim; for anyone else nothing is posted. The other
                    // side is described by interface text 447, formatted with its object id plus
                    // 1000.
                    if (Global.SceneMgr.CurrentDef.Value.PvpType == (ushort)EPvpType.CHAMPIONSHIP)
                    {
                        if(Global.HERO != null && Global.HERO.ObjectIdentity.m_Name.Equals(Data.szName))
                        {
                            string sName    = string.Format(IGlobal.DataMgr.GetInterFaceText(447), Data.TargetObjectId + 1000);
                            szMsg			= string.Format(IGlobal.DataMgr.GetInterFaceText(30011), Data.szName, sName, Data.szTargetName);
                        }
                        else if(Global.PartyMgr.IsParty && Global.PartyMgr.IsPartyMember(Data.szName))
                        {
                            string sName    = string.Format(IGlobal.DataMgr.GetInterFaceText(447), Data.TargetObjectId + 1000);
                            szMsg			= string.Format(IGlobal.DataMgr.GetInterFaceText(30011), Data.szName, sName, Data.szTargetName);
                        }
                        else if(Global.HERO != null && Global.HERO.ObjectIdentity.m_Name.Equals(Data.szTargetName))
                        {
                            string sName    = string.Format(IGlobal.DataMgr.GetInterFaceText(447), Data.ObjectId + 1000);
                            szMsg			= string.Format(IGlobal.DataMgr.GetInterFaceText(30011), sName, Data.szTargetName);
                        }
                        else if(Global.PartyMgr.IsParty && Global.PartyMgr.IsPartyMember(Data.szTargetName))
                        {
                            string sName    = string.Format(IGlobal.DataMgr.GetInterFaceText(447), Data.ObjectId + 1000);
                            szMsg			= string.Format(IGlobal.DataMgr.GetInterFaceText(30011), sName, Data.szTargetName);
                        }
                    }
                    else
                    {
                        // Outside championship PvP, both names from the packet are used as they
                        // are.
                        szMsg			= string.Format(IGlobal.DataMgr.GetInterFaceText(30011), Data.szName, Data.szTargetName);
                    }
                }

            }
            break;
            
            case ESYSTEMNOTICE_TYPE.PVP_DEADLEVEL_DOWN_FLAG_MSG:
            {
                // Without a current scene definition, no message is built and nothing is posted.
                if (Global.SceneMgr.CurrentDef != null)
                {

                    // Uses the same hero and party selection as the kill message above, with the
                    // level-down text instead.
                    if (Global.SceneMgr.CurrentDef.Value.PvpType == (ushort)EPvpType.CHAMPIONSHIP)
                    {
                        if(Global.HERO != null && Global.HERO.ObjectIdentity.m_Name.Equals(Data.szName))
                        {
                            string sName    = string.Format(IGlobal.DataMgr.GetInterFaceText(447), Data.TargetObjectId + 1000);
                            szMsg			= string.Format(IGlobal.DataMgr.GetInterFaceText(30012), Data.szName, sName);
                        }
                        else if(Global.PartyMgr.IsParty && Global.PartyMgr.IsPartyMember(Data.szName))
                        {
                            string sName    = string.Format(IGlobal.DataMgr.GetInterFaceText(447), Data.TargetObjectId + 1000);
                            szMsg			= string.Format(IGlobal.DataMgr.GetInterFaceText(30012), Data.szName, sName);
                        }
                        else if(Global.HERO != null && Global.HERO.ObjectIdentity.m_Name.Equals(Data.szTargetName))
                        {
                            string sName    = string.Format(IGlobal.DataMgr.GetInterFaceText(447), Data.ObjectId + 1000);
                            szMsg			= string.Format(IGlobal.DataMgr.GetInterFaceText(30012), sName, Data.szTargetName);
                        }
                        else if(Global.PartyMgr.IsParty && Global.PartyMgr.IsPartyMember(Data.szTargetName))
                        {
                            string sName    = string.Format(IGlobal.DataMgr.GetInterFaceText(447), Data.ObjectId + 1000);
                            szMsg			= string.Format(IGlobal.DataMgr.GetInterFaceText(30012), sName, Data.szTargetName);
                        }
                    }
                    else
                    {
                        szMsg			= string.Format(IGlobal.DataMgr.GetInterFaceText(30012), Data.szName, Data.szTargetName);
                    }
                }
            }
            break;
		}
		
		if(szMsg != null)
		{
			AnsChattingMsg(null, szMsg, ECHAT_TYPE.ECHATTYPE_WORLD, Data.Type, 0, 0);
		}
	}

	/// <summary> 서버로 부터 시스템 길드 메세지를 받아 온다. </summary>
	public void SynSystemGuildNotice(PacketDef.SYN_SYSTEMGUILDNOTICE Data, PacketDataDef.GUILDNAME_INFO[] Info)
	{
		// Builders for the final text and for the attacker and defender name lists of the join
		// notice.
		StringBuilder szMsg			= new StringBuilder();
		StringBuilder AttackerName	= new StringBuilder();
		StringBuilder DefenderName	= new StringBuilder();

		switch((ESYSTEMNOTICE_TYPE)Data.Type)
		{
			case ESYSTEMNOTICE_TYPE.RAISEGUILD_JOIN:
			{	
				// Names with bFlag 0 go to the attacker list and bFlag 1 to the defender list; any
				// other flag value is left out.
				for( int i = 0; i < Info.Length; i++ )
				{
					if(Info[i].bFlag == (byte)0)
					{
						AttackerName.AppendFormat("[FFFF00][#{0}]", Info[i].szName);					
					}
					if(Info[i].bFlag == (byte)1)
					{
						DefenderName.AppendFormat("[FFFF00][#{0}]", Info[i].szName);					
					}
				}
		
				szMsg.AppendFormat(IGlobal.DataMgr.GetInterFaceText(30015), AttackerName.ToString(), DefenderName.ToString());
			}break;
			case ESYSTEMNOTICE_TYPE.RAISEGUILD_START:
			{
				// The start notice expects exactly one guild; any other count returns without
				// posting anything.
				if(Info.Length != (int)1)
				{
					return;
				}
					
				// bFlag 0 picks one text, and any other value picks the second.
				if(Info[0].bFlag == (byte)0)
				{
					szMsg.AppendFormat(IGlobal.DataMgr.GetInterFaceText(30016), Info[0].szName);
				}
				else
				{
					szMsg.AppendFormat(IGlobal.DataMgr.GetInterFaceText(30017), Info[0].szName);
				}
			}break;
		}
			
		// Types other than the two raise-guild notices leave szMsg empty, and the empty text is
		// still posted. Link type and id are 0 here.
		AnsChattingMsg(null, szMsg.ToString(), ECHAT_TYPE.ECHATTYPE_WORLD, 0, 0);
	}

	
	/// <summary> 서버로 채팅 메세지를 받아 온다. </summary>
	public void AnsChattingMsg(PacketDataDef.CHATCHARACTER_INFO? SendInfo, string szChatMsg, ECHAT_TYPE ChatType, ushort LinkType = 0, ushort LinkId = 0, ulong CharacterIdx = 0)
	{
		// default leaves every field zeroed before the known ones are filled in.
		SChatData Data = default(SChatData);
		
		Data.ChatType			= ChatType;
		Data.ChatMsg			= szChatMsg;
		Data.LinkType			= LinkType;	
		Data.LinkId				= LinkId;
		
		// Player chat carries its sender. System messages get a blank sender of normal user type
		// instead.
		if(SendInfo != null)
		{
			Data.SendInfo		= SendInfo.Value;
		}
		else
		{		
			Data.SendInfo.szName	= string.Empty;
			Data.SendInfo.UserIdx	= 0;
			Data.SendInfo.Lev		= 0;
			Data.SendInfo.Gender	= 0;

            // Only ITEMBONUS notices keep the character index from the notice as the sender Idx;
            // every other senderless message uses 0.
            if (LinkType == (ushort)ESYSTEMNOTICE_TYPE.ITEMBONUS)
            {
                Data.SendInfo.Idx       = CharacterIdx;
            }
            else
            {
                Data.SendInfo.Idx       = 0;
            }
			Data.SendInfo.Race		= 0;
			Data.SendInfo.Class		= 0;
			Data.SendInfo.UserType	= (int)UserState.eUSER_NORMAL;
		}

		AddChattingMsg	(Data);
	}

	/// <summary> 메세지를 리스트에 추가 한다. </summary>
	private void AddChattingMsg(SChatData Data)
	{
		// Every message enters m_AllList first, then at most one type list. A type missing from
		// the switch is kept only in m_AllList.
		AddList(ref m_AllList, Data);

		switch(Data.ChatType)
		{	
		// 시스템이면
		case ECHAT_TYPE.ECHATTYPE_WORLD:
		{
			AddList(ref m_SystemList, Data);
		}break;
		// 월드이면
		case ECHAT_TYPE.ECHATTYPE_PLANET:
		{
			AddList(ref m_WorldChatList, Data);
		}break;
		case ECHAT_TYPE.ECHATTYPE_GUILD:
		{
			AddList(ref m_GuildChatList, Data);
		}break;
		case ECHAT_TYPE.ECHATTYPE_PARTY:
		{
			AddList(ref m_PartyChatList, Data);
		}break;
		case ECHAT_TYPE.ECHATTYPE_RACE:
		{
			AddList(ref m_RaceChatList, Data);
		}break;	
		case ECHAT_TYPE.ECHATTYPE_WHISPER:
		{
			AddList(ref m_WhisperChatList, Data);
		}break;
        case ECHAT_TYPE.ECHATTYPE_TEAM:
        {
            AddList(ref m_TeamChatList, Data);
        }break;  
		}
		
		CChatWindow	chatWindow = Global.WindowMgr.GetActiveWindow<CChatWindow>(EWINDOW_ID.ChatWindow);
		if(null != chatWindow)
		{
            // The window receives the text only when the current field id is 1000 or more; the
            // message is stored in the lists either way.
            if(Global.SceneMgr.CurrentFieldID >= 1000)          
            	chatWindow.AddText	(ref Data);

            // A whisper raises an alarm only when the chat window is open on another tab and
            // NoticeMgr reports no such alarm yet for this sender.
            if (Data.ChatType == ECHAT_TYPE.ECHATTYPE_WHISPER
                && chatWindow.TabType			!= EChatTab.ECHAT_TAB_WHISPER
                && !Global.NoticeMgr.IsNoticeAlarm(ENoticeAlarmType.CATEGORY_1, ENoticeAlarmSubType.SUBTYPE_7_0, Data.SendInfo.szName))
			{
                string szSender = string.Format(IGlobal.DataMgr.GetInterFaceText(880), Data.SendInfo.szName);
				Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.CATEGORY_1, ENoticeAlarmSubType.SUBTYPE_7_0, szSender, Data.SendInfo.szName);
			}
		}
	}

	/// <summary>
	/// These return the live lists, so callers see later additions and trims, and any change they
	/// make alters the stored history.
	/// </summary>
	public List<SChatData> GetAllList(){ return m_AllList;} 
	public List<SChatData> GetNoticeList(){ return m_SystemList;} 
	public List<SChatData> GetWorldChatList() { return m_WorldChatList;}
	public List<SChatData> GetGuildChatList() { return m_GuildChatList;}
	public List<SChatData> GetPartyChatList() { return m_PartyChatList;}
	public List<SChatData> GetTeamChatList() { return m_TeamChatList;}
	public List<SChatData> GetWhisperChatList() { return m_WhisperChatList;}
	public List<SChatData> GetRaceChatList() { return m_RaceChatList;}

	/// <summary> 리스트에 추가 해준다. </summary>
	private void AddList(ref List<SChatData> ChatList, SChatData Data)
	{
		// The check runs before adding, so a list settles at 101 entries. Example: at 101 entries
		// the first is removed, leaving 100, and the new one makes 101 again.
		if(ChatList.Count > m_AllChatCount)
		{
			ChatList.Remove(ChatList[0]);
		}
			
		ChatList.Add(Data);
	}

	/// <summary> 북마크 리스트에 추가 해준다. </summary>
	public bool AddBookmarkUserList(PacketDataDef.CHATCHARACTER_INFO Info)
	{
		// Returns false and keeps the existing entry when this Idx is already bookmarked.
		if(!m_BookmarkUser.ContainsKey(Info.Idx))
		{
			m_BookmarkUser.Add(Info.Idx, Info);	
            return true;
		}
        return false;
	}

	/// <summary> 북마크 삭제한다. </summary>
	public void DeleteBookmarkUserList(ulong Idx)
	{
		// Removing an Idx that is not bookmarked does nothing.
		if(m_BookmarkUser.ContainsKey(Idx))
		{
			m_BookmarkUser.Remove(Idx);
		}
	}
	
	/// <summary> 북마크 전체 삭제한다. </summary>
	public void 
		DeleteBookmarkUserList()
	{
		m_BookmarkUser.Clear();
	}

	/// <summary> 북마크 리스트를 가져온다. </summary>
	public Dictionary<ulong, PacketDataDef.CHATCHARACTER_INFO> GetBookmarkUserList()
	{
		// Returns the live dictionary, so changes made by the caller affect the bookmarks.
		return m_BookmarkUser;
	}
	
	/// <summary> 북마크 리스트를 가져온다. </summary>
	public PacketDataDef.CHATCHARACTER_INFO? GetBookmarkUserList(ulong Idx)
	{
		// Returns null instead of throwing when the Idx is not bookmarked.
		if(m_BookmarkUser.ContainsKey(Idx))
		{
			return m_BookmarkUser[Idx];
		}

		return null;
	}
}
