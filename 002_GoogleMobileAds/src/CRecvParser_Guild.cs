/*
 * Turns guild-related server packets into client state. Each public handler reads one fixed packet
 * struct from the received buffer with a CPacketReader. On success it pushes the data into
 * Global.GuildMgr, the hero, chat, notices and any open guild, store or boss window. Most replies
 * to the hero's own requests first release the ENET_LOCK.GUILD network lock and stop the waiting
 * window, so the UI is unblocked even when the server reports an error. A negative Header.Rtn
 * becomes an error pop-up and ends the handler early. Many packets carry a count followed by that
 * many records, read in order from the same reader after the header, and every handler returns
 * true whatever the packet held.
 */
using UnityEngine;
using System.Collections.Generic;
using NetWork.Tcp;

/// <summary>
/// Has no fields; every handler works only through the Global and IGlobal managers and the buffer
/// it is given, so handlers share state only through those managers.
/// </summary>
public class CRecvParser_Guild
{

    public CRecvParser_Guild()
    {

    }

    /// <summary>
    /// Calls to this method are compiled only when the UNITY_EDITOR symbol is defined, and its body
    /// is empty, so calling it has no effect on any code path.
    /// </summary>
    [System.Diagnostics.ConditionalAttribute("UNITY_EDITOR")]
    void DisplayPacket(string MethodName, string Value)
    {
    }

    /// <summary>
    /// Reply to the hero's guild creation. On success it updates the spent currency, then records
    /// the new guild id and name in GuildMgr and on the hero, and rebuilds the guild window if it
    /// is showing.
    /// </summary>
    public bool AnsCreateGuild(CBuffer PacketBuff)
    {
        // Unlocking and stopping the waiting window come before parsing, so an error reply still
        // frees the UI before the early return below.
        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);
        Global.WindowMgr.WaitingWindow.Stop();

        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_CREATEGUILD Packet = Reader.Read<PacketDef.ANS_CREATEGUILD>();
        // A negative Rtn is looked up as error text, shown as a pop-up, and no guild state is
        // touched.
        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        // The client does no arithmetic on the price; the server-reported PointBalance is handed
        // to the hero's wallet for the currency type named by PointType.
        Global.HERO.Money.SetCurrency((EPOINT_TYPE)Packet.PointType, Packet.PointBalance);

        Global.GuildMgr.SetGuildId( Packet.GuildIdx );
        Global.GuildMgr.SetGuildName( Packet.szGuildName );

        // The guild id and name are kept in two places, GuildMgr and the hero object; the create
        // and join handlers set both, and the quit and delete handlers reset both.
        Global.HERO.ObjectIdentity.m_GuildId = Packet.GuildIdx;
        Global.HERO.SetGulidName( Packet.szGuildName );

        // GetActiveWindow can return null when no guild window exists, so it is null-checked;
        // SetGuildWin runs only if the window is also active.
        CGuildWindow Window = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
        if (null != Window && Window.IsActive())
        {
            Window.SetGuildWin();
        }

        return true;
    }

    /// <summary>
    /// Reply when the hero leaves or is removed from the guild. It shows a notice, resets guild
    /// state on GuildMgr and the hero, clears guild chat, refreshes windows, and logs out of a boss
    /// dungeon if the hero is in one.
    /// </summary>
    public bool AnsQuitGuild(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);

        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_QUITGUILD Packet = Reader.Read<PacketDef.ANS_QUITGUILD>();
        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        // The notice is built from GuildMgr.GuildName before GuildMgr.Init runs further down; keep
        // that order so the text uses the guild data as it stood when the reply arrived.
        string Notice;
        // bReject equal to 1 selects interface text 4142; any other value selects 4145. Both are
        // formatted with the guild name as argument 0.
        if(Packet.bReject == 1)
        {
            Notice = string.Format(IGlobal.DataMgr.GetInterFaceText(4142), Global.GuildMgr.GuildName); 
        }
        else
        {
            Notice = string.Format(IGlobal.DataMgr.GetInterFaceText(4145), Global.GuildMgr.GuildName);
        }
        Global.NoticeMgr.AddPopUpNotice(Notice);

        Global.GuildMgr.Init();
        // Guild id 0 with an empty name is the no-guild state; other handlers branch on it, for
        // example SynGuildExp acts only when GuildMgr.GuildId is above 0, and AnsCancelJoinGuild
        // checks for exactly 0.
        Global.HERO.ObjectIdentity.m_GuildId = 0;
        Global.HERO.SetGulidName( string.Empty );

        Global.ChatMgr.ClearGuildChat();

        // Unlike the create reply, SetGuildWin here runs whenever the window object exists,
        // whether or not it is active.
        CGuildWindow Window = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
        if (null != Window)
        {
            Window.SetGuildWin();
        }

        CLeftQuestWindow LeftWindow = Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.LeftQuestWindow);
        if (null != LeftWindow && LeftWindow.IsActive() == true)
        {
            LeftWindow.UpdateLeftQuest();
        }

        // 혈맹 보스에 있으면 강제 나가기
        if (Global.InDungeonMgr.IsInDun)
        {
            // Looks up the current instanced dungeon by its field id; a null definition leaves the
            // hero where it is.
            SIndunDEF? Def = IGlobal.DataMgr.GetIndunDef(Global.InDungeonMgr.InDunFieldId);
            if (Def != null)
            {
                // Only a boss-type dungeon forces IndunLogout here; in any other dungeon type the
                // hero stays after leaving the guild.
                if (Def.Value.Type == (int)EINDUN_TYPE.EINDUN_TYPE_BOSS)
                {
                    Global.InDungeonMgr.IndunLogout();
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Broadcast that another member left or was removed. It posts a pop-up and a guild chat line
    /// when the member is known, then drops the member from GuildMgr and from the member grid if
    /// that grid is showing.
    /// </summary>
    public bool SynQuitGuild(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);

        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_QUITGUILD Packet = Reader.Read<PacketDef.SYN_QUITGUILD>();

        // The name is looked up before RemoveGuildMember runs; both use CharacterIdx against the
        // same member list, so keep the lookup first.
        string MemberName = Global.GuildMgr.GetGuildMemberName(Packet.CharacterIdx);

        // An unknown member (empty name) gets no pop-up or chat line, but removal and the grid
        // update below still run.
        if (string.IsNullOrEmpty(MemberName) == false)
        {
            string Notice;
            string ChatNotice;
            // bReject equal to 1 picks texts 4136 and 4236, otherwise 4127 and 4227; the first of
            // each pair is the pop-up and the second the chat line.
            if (Packet.bReject == 1)
            {
                Notice = string.Format(IGlobal.DataMgr.GetInterFaceText(4136), MemberName);
                ChatNotice = string.Format(IGlobal.DataMgr.GetInterFaceText(4236), MemberName);
            }
            else
            {
                Notice = string.Format(IGlobal.DataMgr.GetInterFaceText(4127), MemberName);
                ChatNotice = string.Format(IGlobal.DataMgr.GetInterFaceText(4227), MemberName);
            }
            Global.NoticeMgr.AddPopUpNotice(Notice);

            // The chat line is posted with a null character, the GUILD channel and zeros for the
            // remaining arguments, the same form this class uses for the other system lines it
            // puts in guild chat.
            Global.ChatMgr.AnsChattingMsg(null, ChatNotice, ECHAT_TYPE.GUILD, 0, 0, 0);
        }

        Global.GuildMgr.RemoveGuildMember(Packet.CharacterIdx);

        CGuildWindow Window = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
        // Only the member sub-window's IsActive is checked here, not the guild window's own.
        if (null != Window && Window.MyInfoWin.IsActive())
        {
            Window.MyInfoWin.DeleteGuildMember(Packet.CharacterIdx);
        }

        return true;
    }

    /// <summary>
    /// Full guild snapshot. After the header, the buffer holds MemberNum member records, then
    /// SkillNum skill records, then WarNum war records, and they must be read in exactly that
    /// order.
    /// </summary>
    public bool AnsGuildInfo(CBuffer PacketBuff)
    {
        // This handler stops the waiting window before unlocking; the order of those two calls
        // differs between handlers in this class.
        Global.WindowMgr.WaitingWindow.Stop();

        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);

        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_GUILDINFO Packet = Reader.Read<PacketDef.ANS_GUILDINFO>();
        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        // Info, id and the hero's Position are set before any records are read, so they update
        // even when all three counts are 0.
        Global.GuildMgr.SetGuildInfo(Packet.GuildInfo);
        Global.GuildMgr.SetGuildId(Packet.GuildInfo.Idx);
        Global.GuildMgr.SetPosition(Packet.Position);

        // The member list is cleared only when members are present; with MemberNum 0 the existing
        // list is kept unchanged.
        if (Packet.MemberNum > 0)
        {
            Global.GuildMgr.ClearMemberLIst();

            for (int i = 0; i < Packet.MemberNum; ++i)
            {
                PacketDataDef.GUILDMEMBER_INFO Info = Reader.Read<PacketDataDef.GUILDMEMBER_INFO>();
                // Each member is added together with the total count, so with 20 members there are
                // 20 calls and each passes 20.
                Global.GuildMgr.AddGUildMember(Info, Packet.MemberNum);
            }
        }

        if (Packet.SkillNum > 0)
        {
            // Skill records are gathered into an array sized to SkillNum, for example 3 records
            // into indexes 0 to 2, and handed over in a single AddGuildSkill call.
            PacketDataDef.GUILDSKILL_INFO[] SkillInfo = new PacketDataDef.GUILDSKILL_INFO[Packet.SkillNum];
            for (int i = 0; i < Packet.SkillNum; ++i)
            {
                SkillInfo[i] = Reader.Read<PacketDataDef.GUILDSKILL_INFO>();
            }

            Global.GuildMgr.AddGuildSkill(SkillInfo);
        }

        //혈맹전처리
        if (Packet.WarNum > 0)
        {
            PacketDataDef.GUILDWAR_INFO[] Info = new PacketDataDef.GUILDWAR_INFO[Packet.WarNum];

            for(int i = 0; i < Packet.WarNum; ++i)
            {
                // Each war record is read before its dungeon definition is checked, so a record
                // with no definition or an unhandled type is still consumed and the next read
                // stays aligned.
                Info[i] = Reader.Read<PacketDataDef.GUILDWAR_INFO>();
                SIndunDEF? Def = IGlobal.DataMgr.GetIndunDef(Info[i].FieldId);

                if (Def != null)
                {
                    // The dungeon type decides between guild war and siege war; any other type is
                    // skipped without action.
                    switch ((EINDUN_TYPE)Def.Value.Type)
                    {
                        case EINDUN_TYPE.EINDUN_TYPE_GUILDWAR:
                            // When no guild war is flagged yet, any earlier GUILD_WAR alarm is
                            // deleted before text 599 is added, so this path replaces that alarm
                            // rather than stacking a second one.
                            if(Global.InDungeonMgr.GuildWar.IsGuildWar == false)
                            {
                                Global.NoticeMgr.DeleteNoticeAlarm(ENoticeAlarmType.GUILD, ENoticeAlarmSubType.GUILD_WAR, true);
                                Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.GUILD, ENoticeAlarmSubType.GUILD_WAR, IGlobal.DataMgr.GetInterFaceText(599), null, 0.0f, true, true);
                            }

                            // The war entry is recorded whether or not the alarm was shown, keyed
                            // by field id with its token and server info.
                            Global.InDungeonMgr.GuildWar.AddGuildWarInfoList(Info[i].FieldId, Info[i].Token, Info[i].ServerInfo);
                            break;

                        case EINDUN_TYPE.EINDUN_TYPE_SIEGEWAR:
                            // Siege war uses the same GUILD_WAR alarm subtype, so its text 781
                            // replaces a guild war alarm posted earlier in this loop, and the
                            // reverse also holds.
                            if(Global.InDungeonMgr.SiegeWar.IsSiegeWar == false)
                            {
                                Global.NoticeMgr.DeleteNoticeAlarm(ENoticeAlarmType.GUILD, ENoticeAlarmSubType.GUILD_WAR, true);
                                Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.GUILD, ENoticeAlarmSubType.GUILD_WAR, IGlobal.DataMgr.GetInterFaceText(781), null, 0.0f, true, true);
                            }
                            
                            // 공성입찰 윈도우가 열려 있을경우 다시 신청 할 수 있게 수정
                            CBiddingWindow BiddingWindow = Global.WindowMgr.GetActiveWindow<CBiddingWindow>(EWINDOW_ID.BiddingWindow);
                            // The bidding window is closed whenever it exists; GetActiveWindow's
                            // result is only null-checked here.
                            if (BiddingWindow != null)
                            {
                                BiddingWindow.OnClose();
                            }

                            Global.InDungeonMgr.SiegeWar.AddSiegeWarInfoList(Info[i].FieldId, Info[i].Token, Info[i].ServerInfo);
                            break;
                    }
                }
            }
        }

        // The window refresh runs after every GuildMgr update above. The member grid is refreshed
        // only when members came in, while the skill and event views are refreshed whenever they
        // are showing.
        CGuildWindow Window = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
        if (null != Window && Window.IsActive())
        {
            Window.SetGuildWin();

            if (Packet.MemberNum > 0 && Window.MyInfoWin.IsActive() == true)
            {
                Window.MyInfoWin.UpdateMemberGrid();
            }

            if (Window.GuildSKilllWin.IsActive() == true)
            {
                Window.GuildSKilllWin.UpdateGuildSkillInfo();
            }

            if (Window.EventWin.IsActive() == true)
            {
                Window.EventWin.UIReset();
            }
        }
        
        return true;
    }

    /// <summary>
    /// Paged guild list reply. SearchType decides which guild sub-window receives the GuildNum
    /// GUILDLIST records that follow the header.
    /// </summary>
    public bool AnsGuildList(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);
        Global.WindowMgr.WaitingWindow.Stop();

        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_GUILDLIST Packet = Reader.Read<PacketDef.ANS_GUILDLIST>();
        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        CGuildWindow Window = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
        if (null != Window && Window.IsActive())
        {
            // Records are read only inside the branch that uses them; when no matching sub-window
            // is active, none are read and nothing is shown.
            switch ((EGUILD_SEARCHTYPE)Packet.SearchType)
            {
                case EGUILD_SEARCHTYPE.EGUILD_SEARCHTYPE_RANKING:
                    {
                        if (Window.RankWin.IsActive() == true)
                        {
                            // Page, page size and count are set before rows are appended, and
                            // UpdateAddRankList refreshes once after the loop instead of once per
                            // row.
                            Window.RankWin.AddRankInfo(Packet.Page, Packet.PageSize, Packet.GuildNum);
                            for (int i = 0; i < Packet.GuildNum; i++)
                            {
                                PacketDataDef.GUILDLIST Info = Reader.Read<PacketDataDef.GUILDLIST>();
                                Window.RankWin.AddRankList(Info);
                            }

                            Window.RankWin.UpdateAddRankList();
                        }
                    }
                    break;
                // 혈맹 이름 검색 , 길드장 이름 검색
                case EGUILD_SEARCHTYPE.EGUILD_SEARCHTYPE_RANDOM:
                // RANDOM and KEYWORD share this branch; the find window gets the search keyword
                // with the page info and the SearchType with each row.
                case EGUILD_SEARCHTYPE.EGUILD_SEARCHTYPE_KEYWORD:
                    {
                        if (Window.FindWin.IsActive() == true)
                        {
                            Window.FindWin.AddFindInfo(Packet.Page, Packet.PageSize, Packet.GuildNum, Packet.SearchKeyword);
                            for (int i = 0; i < Packet.GuildNum; i++)
                            {
                                PacketDataDef.GUILDLIST Info = Reader.Read<PacketDataDef.GUILDLIST>();
                                    
                                Window.FindWin.AddGuildList(Info, Packet.SearchType);
                            }

                            Window.FindWin.m_Grid.UpdateAllCellData();
                        }
                        else if (Window.RankWin.IsActive() == true)
                        {
                            // When only the ranking view is open, just KEYWORD results are fed to
                            // it through AddFindList; a RANDOM result reads no rows there.
                            if (Packet.SearchType == (int)EGUILD_SEARCHTYPE.EGUILD_SEARCHTYPE_KEYWORD)
                            {
                                for (int i = 0; i < Packet.GuildNum; i++)
                                {
                                    PacketDataDef.GUILDLIST Info = Reader.Read<PacketDataDef.GUILDLIST>();
                                    Window.RankWin.AddFindList(Info);
                                }
                            } 
                        }
                    }
                    break;
            }
        }

        return true;
    }

    /// <summary>
    /// Lists the guilds the hero has applied to, filling the find window's subscription grid with
    /// JoinWaitNum GUILDLIST records when that view is showing.
    /// </summary>
    public bool AnsJoinWaitGuildInfo(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);
        Global.WindowMgr.WaitingWindow.Stop();

        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_JOINWAITGUILDINFO Packet = Reader.Read<PacketDef.ANS_JOINWAITGUILDINFO>();
        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        CGuildWindow Window = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
        if (null != Window && Window.IsActive())
        {
            if (Window.FindWin.IsActive() == true)
            {
                if (0 < Packet.JoinWaitNum)
                {
                    for (int i = 0; i < Packet.JoinWaitNum; ++i)
                    {
                        PacketDataDef.GUILDLIST Info = Reader.Read<PacketDataDef.GUILDLIST>();
                        Window.FindWin.AddSubScriptList(Info);
                    }

                    Window.FindWin.m_SubScriptGrid.UpdateAllCellData();
                }
                else
                {
                    // With JoinWaitNum 0, AddSubScriptList is given null instead of a record and
                    // the subscription grid refresh is not called.
                    Window.FindWin.AddSubScriptList(null);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Reply to the hero's guild skill purchase. It only updates the currency balance;
    /// SynInsertGuildSkill is the handler in this class that changes the guild skill data.
    /// </summary>
    public bool AnsInsertGuildSkill(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);
        Global.WindowMgr.WaitingWindow.Stop();

        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_INSERTGUILDSKILL Packet = Reader.Read<PacketDef.ANS_INSERTGUILDSKILL>();
        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        Global.HERO.Money.SetCurrency((EPOINT_TYPE)Packet.PointType, Packet.PointBalance);

        return true;
    }

    /// <summary>
    /// Guild-wide notice that a member learned a skill. With SkillId 0 nothing happens; otherwise
    /// GuildMgr and the skill view update, and notices go out if the skill and member can be
    /// resolved.
    /// </summary>
    public bool SynInsertGuildSkill(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_INSERTGUILDSKILL Packet = Reader.Read<PacketDef.SYN_INSERTGUILDSKILL>();

        if (Packet.SkillInfo.SkillId != 0)
        {
            // GuildMgr is updated with the new skill and the current skill id before the skill
            // view refreshes, so the refresh runs on the updated data.
            Global.GuildMgr.SynGuildSKill(Packet.SkillInfo, Packet.CurSkillId);

            CGuildWindow Window = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
            if (null != Window && Window.IsActive() && Window.GuildSKilllWin.IsActive())
            {
                Window.GuildSKilllWin.UpdateGuildSkillInfo();
            }

            // Without a skill definition there is no name to format, so both notices are skipped,
            // though the state update above has already happened.
            SSkillDEF? SkillDef = IGlobal.DataMgr.GetSkillDef(Packet.SkillInfo.SkillId);
            if (SkillDef != null)
            {
                string MemberName = Global.GuildMgr.GetGuildMemberName(Packet.CharacterIdx);

                if (string.IsNullOrEmpty(MemberName) == false)
                {
                    string Notice = string.Format(IGlobal.DataMgr.GetInterFaceText(4161), MemberName, IGlobal.DataMgr.GetNameText(SkillDef.Value.NameId));

                    if (string.IsNullOrEmpty(Notice) == false)
                    {
                        // The pop-up (text 4161) is suppressed when the learner is the hero
                        // itself, matched by m_Idx; the chat line (text 4162) below is posted for
                        // everyone, the hero included.
                        if(Global.HERO.ObjectIdentity.m_Idx != Packet.CharacterIdx)
                        {
                            Global.NoticeMgr.AddPopUpNotice(Notice);
                        }
                    }

                    Notice = string.Format(IGlobal.DataMgr.GetInterFaceText(4162), MemberName, IGlobal.DataMgr.GetNameText(SkillDef.Value.NameId));
                    if (string.IsNullOrEmpty(Notice) == false)
                    {
                        Global.ChatMgr.AnsChattingMsg(null, Notice, ECHAT_TYPE.GUILD, 0, 0, 0);
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Opens the hero menu as the guild store and loads ShopItemNum GUILDSHOPITEM_INFO records into
    /// the NPC store window.
    /// </summary>
    public bool AnsGuildShopItemList(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);
        Global.WindowMgr.WaitingWindow.Stop();

        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_GUILDSHOPITEMLIST Packet = Reader.Read<PacketDef.ANS_GUILDSHOPITEMLIST>();

        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        // GetDynamicWindow is used here rather than GetActiveWindow, and the window is switched on
        // if it is not already active.
        CHeroMenuWindow Window = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (null != Window)
        {
            if (Window.IsActive() == false)
            {
                Window.SetActiveWindow(true);
            }

            // OnShowStore runs before the loop; the store window is then looked up within the loop
            // once per item.
            Window.OnShowStore(ENPCSTORE_TYPE.GUILD);

            for (int i = 0; i < Packet.ShopItemNum; ++i)
            {
                // Each record is read before the store lookup, so the reader advances through all
                // records even when an item is not added.
                PacketDataDef.GUILDSHOPITEM_INFO Info = Reader.Read<PacketDataDef.GUILDSHOPITEM_INFO>();

                CNpcStoreWindow StoreWindow = Global.WindowMgr.GetActiveWindow<CNpcStoreWindow>(EWINDOW_ID.NpcStoreWindow);

                if (null != StoreWindow && StoreWindow.IsActive())
                {
                    StoreWindow.AddBuyGuildItem(Info);    
                }

                StoreWindow.UpdateGridCellData();
            }

            
        }
        return true;
    }

    /// <summary>
    /// Broadcast of the guild's recruit setting. The waiting window is stopped and JoinState and
    /// LimitLev are applied only when the management view is showing; otherwise the packet is read
    /// and dropped.
    /// </summary>
    public bool SynSetGuildRecruit(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_SETGUILDRECRUIT Packet = Reader.Read<PacketDef.SYN_SETGUILDRECRUIT>();

        CGuildWindow Window = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
        if(null != Window && Window.IsActive())
        {
            if(Window.MangeWin.IsActive())
            {
                Global.WindowMgr.WaitingWindow.Stop();
                Window.MangeWin.AcceptCancel();
                Window.MangeWin.RecruiStatetInfo(Packet.JoinState, Packet.LimitLev);
            }
        }

        return true;
    }

    /// <summary>
    /// Paged guild history reply. Page info always goes to HistoryWin when the guild window exists;
    /// rows are read and added only when HistoryNum is above 0 and both windows are active.
    /// </summary>
    public bool AnsGuildHistoryList(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);
        Global.WindowMgr.WaitingWindow.Stop();

        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_GUILDHISTORYLIST Packet = Reader.Read<PacketDef.ANS_GUILDHISTORYLIST>();
        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        CGuildWindow Window = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
        if (null != Window)
        {
            // For example, page 2 with HistoryNum 0 sets the page info and leaves the grid
            // untouched.
            Window.HistoryWin.AddHistoryInfo(Packet.Page, Packet.PageSize, Packet.HistoryNum);
            if (0 < Packet.HistoryNum && Window.IsActive() == true && Window.HistoryWin.IsActive() == true)
            {
                for(int i = 0; i < Packet.HistoryNum; ++i)
                {
                    PacketDataDef.GUILD_HISTORY Info = Reader.Read<PacketDataDef.GUILD_HISTORY>();
                    Window.HistoryWin.AddHistoryList(Info);
                }
                Window.HistoryWin.m_Grid.UpdateAllCellData();
            }
        }
        
        return true;
    }

    /// <summary>
    /// The recruit info is stored in GuildMgr first, so it is kept even when the management view is
    /// closed, then pushed to that view if it is showing.
    /// </summary>
    public bool AnsGuildRecruitInfo(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);

        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_GUILDRECRUITINFO Packet = Reader.Read<PacketDef.ANS_GUILDRECRUITINFO>();

        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        Global.GuildMgr.SetGuildRecruitInfo(Packet.GuildRecruitInfo);

        CGuildWindow Window = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
        if (null != Window && Window.IsActive())
        {
            if (Window.MangeWin.IsActive() == true)
            {
                Window.MangeWin.RecruitInfo(Packet.GuildRecruitInfo);
            }
        }

        return true;
    }

    /// <summary>
    /// Reply to the hero's join request. On success it sets guild id and name on the hero and
    /// GuildMgr, clears and rebuilds the guild window, resets guild daily quests and shows a
    /// notice.
    /// </summary>
    public bool AnsJoinGuild(CBuffer PacketBuff)
    {
        Global.WindowMgr.WaitingWindow.Stop();
        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);

        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_JOINGUILD Packet = Reader.Read<PacketDef.ANS_JOINGUILD>();
        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        Global.HERO.ObjectIdentity.m_GuildId = Packet.GuildIdx;
        Global.HERO.SetGulidName(Packet.szGuildName);


        Global.GuildMgr.SetGuildId( Packet.GuildIdx);
        Global.GuildMgr.SetGuildName(Packet.szGuildName);

        CGuildWindow Window = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
        if (null != Window && Window.IsActive())
        {
            if (Window.FindWin.IsActive() == true)
            {
                // The find list is cleared before SetGuildWin rebuilds the window for a member.
                Window.FindWin.Clear();
            }

            Window.SetGuildWin();
        }

        // Daily quests of the GUILD_QUEST type are cleared right after the hero joins.
        Global.QuestMgr.ClearDailyQuest((ushort)EQUEST_TYPE.GUILD_QUEST);
        Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(4160), Packet.szGuildName));  //혈맹에 가입되었습니다.

        return true;
    }

    /// <summary>
    /// Reply to an application to a guild; it marks that guild with join state 1 in both the
    /// ranking and find lists, the value that AnsCancelJoinGuild sets back to 0.
    /// </summary>
    public bool AnsJoinWaitGuild(CBuffer PacketBuff)
    {
        Global.WindowMgr.WaitingWindow.Stop();
        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);

        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_JOINWAITGUILD Packet = Reader.Read<PacketDef.ANS_JOINWAITGUILD>();
        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        CGuildWindow Window = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
        if (null != Window && Window.IsActive())
        {
            Window.RankWin.UpdateGuildJoinState(Packet.GuildIdx, 1);
            Window.FindWin.UpdateGuildJoinState(Packet.GuildIdx, 1);
        }

        return true;
    }

    /// <summary>
    /// Broadcast that a new member joined: GuildMgr gets the member, the member grid and wait list
    /// refresh if shown, and a pop-up and guild chat line name the member.
    /// </summary>
    public bool SynJoinGuild(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);

        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_JOINGUILD Packet = Reader.Read<PacketDef.SYN_JOINGUILD>();

        // This is the one-argument form of AddGUildMember; AnsGuildInfo uses the form that also
        // takes the total member count.
        Global.GuildMgr.AddGUildMember(Packet.MemberInfo);

        CGuildWindow Window = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
        if(null != Window && Window.IsActive())
        {
            if(Window.MyInfoWin.IsActive() == true)
            {
                Window.MyInfoWin.AddGuildMember(Packet.MemberInfo);
            }

            // With the management view open, the local wait list is emptied and page 0 is
            // requested again; that reply is handled by AnsGuildWaitList.
            if(Window.MangeWin.IsActive() == true)
            {
                Window.MangeWin.ClearWaitList();
                Global.NetworkMgr.ReqGuildWaitList(0);
            }
        }

        Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(4126), Packet.MemberInfo.szName));
        Global.ChatMgr.AnsChattingMsg(null, string.Format(IGlobal.DataMgr.GetInterFaceText(4226), Packet.MemberInfo.szName), ECHAT_TYPE.GUILD, 0, 0, 0);

        return true;
    }

    /// <summary>
    /// Invitation sent to the hero; the whole REQ_INVITEGUILD struct is stored as the alarm's data
    /// object together with text 4124 formatted with the guild name.
    /// </summary>
    public bool ReqInviteGuild(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.REQ_INVITEGUILD Packet = Reader.Read<PacketDef.REQ_INVITEGUILD>();

        string Notice = string.Format(IGlobal.DataMgr.GetInterFaceText(4124), Packet.szGuildName);
        Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.GUILD, ENoticeAlarmSubType.INVITE, Notice, Packet, 0.0f, true, true); 

        return true;
    }

    /// <summary>
    /// Reply on an invitation the hero sent. If bAccept is above 0, this client requests acceptance
    /// for CharacterIdx with 1; otherwise text 673 is shown with szName.
    /// </summary>
    public bool AnsInviteGuild(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_INVITEGUILD Packet = Reader.Read<PacketDef.ANS_INVITEGUILD>();

        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        if (Packet.bAccept > 0)
        {
            Global.NetworkMgr.ReqAcceptJoinGuild(Packet.CharacterIdx, 1);
        }
        else
        {
            Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(673), Packet.szName));
        }

        return true;
    }

    /// <summary>
    /// Only an error result produces visible output; on success the handler returns without
    /// changing anything.
    /// </summary>
    public bool AnsRejectGuildMember(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_REJECTGUILDMEMBER Packet = Reader.Read<PacketDef.ANS_REJECTGUILDMEMBER>();

        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        return true;
    }

    /// <summary>
    /// New recruit message for the guild, applied to the management view only when it is showing.
    /// </summary>
    public bool SynSetGuildRecruitmsg(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_SET_GUILDRECRUITMSG Packet = Reader.Read<PacketDef.SYN_SET_GUILDRECRUITMSG>();

        CGuildWindow Window = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
        if (null != Window && Window.IsActive())
        {
            if (Window.MangeWin.IsActive())
            {
                Window.MangeWin.SetRecruit(Packet.szRecruit);
            }
        }

        return true;
    }

    /// <summary>
    /// Paged wait list reply, also the answer to the ReqGuildWaitList(0) calls in SynJoinGuild and
    /// SynJoinWaitGuild. Paging info always goes to MangeWin when the window exists; rows only when
    /// WaitNum is above 0 and both windows are active.
    /// </summary>
    public bool AnsGuildWaitList(CBuffer PacketBuff)
    {
        Global.WindowMgr.WaitingWindow.Stop();

        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);

        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_GUILDWAITLIST Packet = Reader.Read<PacketDef.ANS_GUILDWAITLIST>();
        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        CGuildWindow Window = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
        if (null != Window)
        {
            Window.MangeWin.AddRequestUserInfo(Packet.Page, Packet.PageSize, Packet.WaitNum);

            if (0 < Packet.WaitNum && Window.IsActive() == true && Window.MangeWin.IsActive() == true)
            {
                for (int i = 0; i < Packet.WaitNum; ++i)
                {
                    PacketDataDef.GUILD_WAIT Info = Reader.Read<PacketDataDef.GUILD_WAIT>();
                    Window.MangeWin.AddRequestList(Info);
                }
                Window.MangeWin.m_Grid.UpdateAllCellData();
            }
        }

        return true;
    }

    /// <summary>
    /// Contribution state reply; the whole packet is stored in GuildMgr and the contribution view
    /// reloads only if the guild window, the event view and the contribution view are all active.
    /// </summary>
    public bool AnsGuildContribState(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);
        Global.WindowMgr.WaitingWindow.Stop();

        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_GUILDCONTRIBSTATE Packet = Reader.Read<PacketDef.ANS_GUILDCONTRIBSTATE>();
        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        // SetContribInfo runs before LoadContrib, so the view is reloaded after GuildMgr has the
        // new state.
        Global.GuildMgr.SetContribInfo(Packet);

        CGuildWindow Window = Global.WindowMgr.GetDynamicWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);

        if (null != Window && Window.IsActive() == true && Window.EventWin.IsActive() == true)
        {
            if (Window.EventWin.m_ContribWin.IsActive() == true)
            {
                Window.EventWin.m_ContribWin.LoadContrib();
            }

        }

        return true;
    }

    /// <summary>
    /// Reply to a contribution. On success the currency balance, GuildMgr's contribution type and
    /// the result view update, then a reward box lists table-driven rewards for the hero's level.
    /// </summary>
    public bool AnsGuildContrib(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);

        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_GUILDCONTRIB Packet = Reader.Read<PacketDef.ANS_GUILDCONTRIB>();

        // The waiting window is stopped after the packet is read but still before the error check,
        // so an error reply also clears it.
        Global.WindowMgr.WaitingWindow.Stop();
        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        Global.HERO.Money.SetCurrency((EPOINT_TYPE)Packet.PointType, Packet.PointBalance);

        Global.GuildMgr.SetContirbInfo(Packet.ContribType);

        CGuildWindow Window = Global.WindowMgr.GetDynamicWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
        if (null != Window && Window.IsActive() == true && Window.EventWin.IsActive() == true)
        {
            if (Window.EventWin.m_ContribWin.IsActive() == true)
            {
                Window.EventWin.m_ContribWin.UpdateResult();
            } 
        }

        // Rewards are not in the packet; they come from the data tables, looked up by the hero's
        // level and the ContribType and filled into this list by reference.
        List<SGuildContribReward> Rewardlist = new List<SGuildContribReward>();

        IGlobal.DataMgr.GetGuildContribRewardList(Global.HERO.ObjectInfo.m_Lev, Packet.ContribType, ref Rewardlist);

        if (Rewardlist.Count > 0)
        {
            CMsgItemBoxDataMake MsgItemDataMake = new CMsgItemBoxDataMake(); 
            for(int i = 0; i < Rewardlist.Count; ++i)
            {
                // Only BINDMONEY and MONEY rows become message box entries; rows of other types
                // are skipped.
                switch((EGUILD_CONTRIBREWARDTYPE)Rewardlist[i].Type)
                {
                    case EGUILD_CONTRIBREWARDTYPE.BINDMONEY:
                        {
                            MsgItemDataMake.Insert(EMSGITEMBOX_TYPE.CURRENCY_BIND, Rewardlist[i].Id, Rewardlist[i].Amount);
                        }    
                        break;   
                    case EGUILD_CONTRIBREWARDTYPE.MONEY:
                        {
                            MsgItemDataMake.Insert(EMSGITEMBOX_TYPE.CURRENCY, Rewardlist[i].Id, Rewardlist[i].Amount);
                        }
                        break;
                }
            }

            // The box is created whenever the table returned any row, and Window is passed as
            // fetched above, which is null when no guild window exists.
            Global.WindowMgr.CreateMsgItemBox(IGlobal.DataMgr.GetInterFaceText(467), Window, MsgItemDataMake.Get());
        }

        return true;
    }

    /// <summary>
    /// Adds a member's contribution in GuildMgr only when the hero has a guild (GuildId above 0),
    /// then redraws the info panel from GuildMgr.GuildInfo if it is showing.
    /// </summary>
    public bool SynGuildMemberContrib(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_GUILDMEMBERCONTRIB Packet = Reader.Read<PacketDef.SYN_GUILDMEMBERCONTRIB>();

        if (Global.GuildMgr.GuildId > 0)
        {
            Global.GuildMgr.AddContribPoint(Packet.CharacterIdx, Packet.AddContrib);

            CGuildWindow Window = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
            if (null != Window && Window.IsActive())
            {
                if (Window.MyInfoWin.IsActive())
                {
                    Window.MyInfoWin.SetGuildInfo(Global.GuildMgr.GuildInfo.Value);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Adds guild experience only when the hero has a guild, then redraws the info panel from
    /// GuildMgr.GuildInfo so it shows the updated value.
    /// </summary>
    public bool SynGuildExp(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_GUILDEXP Packet = Reader.Read<PacketDef.SYN_GUILDEXP>();

        if (Global.GuildMgr.GuildId > 0)
        {
            Global.GuildMgr.AddExp(Packet.AddExp);

            CGuildWindow Window = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
            if (null != Window && Window.IsActive())
            {
                if (Window.MyInfoWin.IsActive())
                {
                    Window.MyInfoWin.SetGuildInfo(Global.GuildMgr.GuildInfo.Value);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Sets the guild's ranking only when the hero has a guild, then redraws the info panel from
    /// GuildMgr.GuildInfo.
    /// </summary>
    public bool SynGuildRanking(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_GUILDRANKING Packet = Reader.Read<PacketDef.SYN_GUILDRANKING>();

        if (Global.GuildMgr.GuildId > 0)
        {
            Global.GuildMgr.SetRanking(Packet.Ranking);

            CGuildWindow Window = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
            if (null != Window && Window.IsActive())
            {
                if (Window.MyInfoWin.IsActive())
                {
                    Window.MyInfoWin.SetGuildInfo(Global.GuildMgr.GuildInfo.Value);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Broadcast of a new guild master. A notice names both masters, the hero re-requests guild
    /// info if involved, and the local member list and grid are updated.
    /// </summary>
    public bool SynChangeGuildMaster(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_CHANGEGUILDMASTER Packet = Reader.Read<PacketDef.SYN_CHANGEGUILDMASTER>();

        string MemberName = Global.GuildMgr.GetGuildMemberName(Packet.NewMasterIdx);
        string BeforeMemberName = Global.GuildMgr.GetGuildMemberName(Packet.OldMasterIdx);
        // Both names must resolve; if either the old or the new master is unknown, neither the
        // pop-up nor the chat line is posted.
        if (string.IsNullOrEmpty(MemberName) == false && string.IsNullOrEmpty(BeforeMemberName) == false)
        {
            string Notice = string.Format(IGlobal.DataMgr.GetInterFaceText(4159), BeforeMemberName , MemberName);

            Global.NoticeMgr.AddPopUpNotice(Notice);

            string ChatNotice = string.Format(IGlobal.DataMgr.GetInterFaceText(4259), BeforeMemberName, MemberName);

            Global.ChatMgr.AnsChattingMsg(null, ChatNotice, ECHAT_TYPE.GUILD, 0, 0, 0);
        }

        // If the hero is either the new or the old master, the full guild info is requested again
        // with ReqGuildInfo(0,0); its ANS_GUILDINFO reply is parsed by AnsGuildInfo, which also
        // sets the hero's Position.
        if (Global.HERO.ObjectIdentity.m_Idx == Packet.NewMasterIdx)
        {
            Global.NetworkMgr.ReqGuildInfo(0,0);
        }
        else if(Global.HERO.ObjectIdentity.m_Idx == Packet.OldMasterIdx)
        {
            Global.NetworkMgr.ReqGuildInfo(0,0);
        }

        // The local member list is changed immediately rather than waiting for that reply.
        Global.GuildMgr.ChangeGuildMaster(Packet.OldMasterIdx, Packet.NewMasterIdx);

        CGuildWindow Window = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
        if (null != Window && Window.IsActive())
        {
            if (Window.MyInfoWin.IsActive())
            {
                Window.MyInfoWin.UpdateMemberGrid();
            }
        }

        return true;
    }

    /// <summary>
    /// Broadcast of a member's new position: it posts a notice with the position name, updates the
    /// hero's own Position when the member is the hero, and changes the member list.
    /// </summary>
    public bool SynChangeGuildPosition(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_CHANGEGUILDPOSITION Packet = Reader.Read<PacketDef.SYN_CHANGEGUILDPOSITION>();

        string MemberName = Global.GuildMgr.GetGuildMemberName(Packet.CharacterIdx);

        if (string.IsNullOrEmpty(MemberName) == false)
        {
            string stPosition = string.Empty;
            // Maps the five handled positions to texts 4350 to 4354; any other value leaves
            // stPosition empty and the notices show an empty position name.
            switch ((EGUILDMEMBER_POSITION)Packet.Position)
            {
                case EGUILDMEMBER_POSITION.MEMBER:
                    stPosition = IGlobal.DataMgr.GetInterFaceText(4350);
                    break;
                case EGUILDMEMBER_POSITION.ELITE:
                    stPosition = IGlobal.DataMgr.GetInterFaceText(4351);
                    break;
                case EGUILDMEMBER_POSITION.EGUILDMEMBER_ELDER:
                    stPosition = IGlobal.DataMgr.GetInterFaceText(4352);
                    break;
                case EGUILDMEMBER_POSITION.PRIVATE_LEADER:
                    stPosition = IGlobal.DataMgr.GetInterFaceText(4353);
                    break;
                case EGUILDMEMBER_POSITION.LEADER:
                    stPosition = IGlobal.DataMgr.GetInterFaceText(4354);
                    break;
            }

            Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(4131), MemberName, stPosition));

            Global.ChatMgr.AnsChattingMsg(null, string.Format(IGlobal.DataMgr.GetInterFaceText(4231), MemberName, stPosition), ECHAT_TYPE.GUILD, 0, 0, 0);
        }


        // For the hero, Position is set locally at once and the full guild info is also requested
        // again.
        if (Global.HERO.ObjectIdentity.m_Idx == Packet.CharacterIdx)
        {
            Global.GuildMgr.SetPosition(Packet.Position);
            Global.NetworkMgr.ReqGuildInfo(0,0);
        }

        Global.GuildMgr.ChangeGuildMemberPosition(Packet.CharacterIdx, Packet.Position);

        CGuildWindow Window = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
        if (null != Window && Window.IsActive())
        {
            if (Window.MyInfoWin.IsActive())
            {
                Window.MyInfoWin.UpdateMemberGrid();
            }
        }

        return true;
    }

    /// <summary>
    /// Reply after accepting an applicant; on success the applicant is removed from the management
    /// request list when that view is showing.
    /// </summary>
    public bool AnsAcceptJoinGuild(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);
        Global.WindowMgr.WaitingWindow.Stop();

        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_ACCEPTJOINGUILD Packet = Reader.Read<PacketDef.ANS_ACCEPTJOINGUILD>();

        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        CGuildWindow Window = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
        if(null != Window && Window.MangeWin.IsActive())
        {
            Window.MangeWin.RemoveRequestList(Packet.CharacterIdx);
        }

        return true;
    }

    /// <summary>
    /// Reply to deleting the guild. It runs the same reset as the quit path, but the notice has no
    /// guild name and the dungeon check does not look at the dungeon type.
    /// </summary>
    public bool AnsDeleteGuild(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);

        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_DELETEGUILD Packet = Reader.Read<PacketDef.ANS_DELETEGUILD>();

        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        // Text 4154 is shown as it is, with no formatting arguments.
        string Notice = IGlobal.DataMgr.GetInterFaceText(4154);
        Global.NoticeMgr.AddPopUpNotice(Notice);

        // The hero and GuildMgr are returned to the no-guild state, id 0 and an empty name, before
        // the window is rebuilt.
        Global.GuildMgr.Init();
        Global.HERO.ObjectIdentity.m_GuildId = 0;
        Global.HERO.SetGulidName( string.Empty );

        Global.ChatMgr.ClearGuildChat();

        CGuildWindow Window = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
        if (null != Window)
        {
            Window.SetGuildWin();
        }

        // 인던에 있으면 강제 나가기
        if (Global.InDungeonMgr.IsInDun)
        {
            Global.InDungeonMgr.IndunLogout();
        }

        return true;
    }

    /// <summary>
    /// Guild chat history reply. It is loaded only once: IsRecvGuild, set at the end, makes later
    /// replies return right after the error check.
    /// </summary>
    public bool AnsGuildChatList(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);

        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_GUILDCHATLIST Packet = Reader.Read<PacketDef.ANS_GUILDCHATLIST>();

        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        if (Global.ChatMgr.IsRecvGuild == true)
        {
            return true;
        }

        // Each record becomes a guild chat line with its sender; with ChatNum 0 no lines are
        // added, but IsRecvGuild is still set.
        for (int i = 0; i < Packet.ChatNum; ++i)
        {
            PacketDataDef.GUILD_CHAT_INFO Info = Reader.Read<PacketDataDef.GUILD_CHAT_INFO>();

            // The sender is rebuilt from the chat record: name, Idx, Race and Class come from the
            // packet, while UserIdx, Lev, Gender and UserType are set to 0. The braces only group
            // these assignments.
            PacketDataDef.CHATCHARACTER_INFO Character = new PacketDataDef.CHATCHARACTER_INFO();
            {
                Character.szName = Info.szName;
                Character.UserIdx = 0;
                Character.Lev = 0;
                Character.Gender = 0;
                Character.Idx = Info.Idx;
                Character.Race = Info.Race;
                Character.Class = Info.Class;
                Character.UserType = 0;
            }

            Global.ChatMgr.AnsChattingMsg(Character, Info.szChatMsg, ECHAT_TYPE.GUILD, 0, 0, 0);
        }

        Global.ChatMgr.IsRecvGuild = true;

        return true;
    }

    /// <summary>
    /// The guild notice text is stored in GuildMgr every time and pushed to the info panel only
    /// when it is showing.
    /// </summary>
    public bool SynSetGuildNotice(CBuffer PacketBuff)
    {        
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_SETGUILDNOTICE Packet = Reader.Read<PacketDef.SYN_SETGUILDNOTICE>();

        Global.GuildMgr.SetNotice(Packet.szNotice);

        CGuildWindow Window = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
        if (null != Window && Window.IsActive())
        {
            if (Window.MyInfoWin.IsActive())
            {
                Window.MyInfoWin.SetNotice(Packet.szNotice);
            }
        }

        return true;
    }

    /// <summary>
    /// Reply to a cancelled application, read according to whether the hero has a guild.
    /// </summary>
    public bool AnsCancelJoinGuild(CBuffer PacketBuff)
    {
        Global.WindowMgr.WaitingWindow.Stop();
        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);

        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_CANCELJOINGUILD Packet = Reader.Read<PacketDef.ANS_CANCELJOINGUILD>();
        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        CGuildWindow Window = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
        if (null != Window && Window.IsActive())
        {
            // With GuildId 0 the guild's join state in the ranking and find lists goes back to 0,
            // reversing AnsJoinWaitGuild; with a guild, CharacterIdx is removed from the
            // management request list instead.
            if (Global.GuildMgr.GuildId == 0)
            {
                Window.RankWin.UpdateGuildJoinState(Packet.GuildIdx, 0);
                Window.FindWin.UpdateGuildJoinState(Packet.GuildIdx, 0);
            }
            else
            {
                Window.MangeWin.RemoveRequestList(Packet.CharacterIdx);
            }
        }

        return true;
    }

    /// <summary>
    /// Another player character joined a guild. It is found by object id as a PC, and the as-cast
    /// gives null for a missing or non-CCharacter object, in which case nothing changes.
    /// </summary>
    public bool SynGuildIn(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_GUILDIN Packet = Reader.Read<PacketDef.SYN_GUILDIN>();

        CCharacter Character = Global.ObjectMgr.GetObject(EOBJECT_TYPE.PC, Packet.Id) as CCharacter;
        if(Character != null)
        {
            Character.ObjectIdentity.m_GuildId = Packet.GuildIdx;
            Character.SetGulidName(Packet.szGuildName);
        }

        return true;
    }

    /// <summary>
    /// Another player character left a guild; its guild id is set to 0 and its guild name emptied,
    /// if the object is found.
    /// </summary>
    public bool SynGuildOut(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_GUILDOUT Packet = Reader.Read<PacketDef.SYN_GUILDOUT>();

        CCharacter Character = Global.ObjectMgr.GetObject(EOBJECT_TYPE.PC, Packet.Id) as CCharacter;
        if (Character != null)
        {
            Character.ObjectIdentity.m_GuildId = 0;
            Character.SetGulidName(string.Empty);
        }

        return true;
    }

    /// <summary>
    /// Error-only packet: Rtn is a top-level field rather than under Header, and it is shown for
    /// any value, not only negative ones.
    /// </summary>
    public bool SynGuildError(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.GUILD);
        // The waiting window is stopped only if it is currently active.
        if(Global.WindowMgr.WaitingWindow.IsActive())
        {
            Global.WindowMgr.WaitingWindow.Stop();    
        }
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_GUILDERROR Packet = Reader.Read<PacketDef.SYN_GUILDERROR>();

        Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Packet.Rtn));

        return true;
    }

    /// <summary>
    /// Boss list reply. Records are read only when the boss window is active and BossNum is above
    /// 0, and only bosses with Reward above 0 are marked, by MonsterId narrowed to ushort.
    /// </summary>
    public bool AnsGuildBossList(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_GUILDBOSSLIST Packet = Reader.Read<PacketDef.ANS_GUILDBOSSLIST>();

        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        CGuildBossWindow Window = Global.WindowMgr.GetDynamicWindow<CGuildBossWindow>(EWINDOW_ID.GuildBossWindow);        
        if( null != Window && Window.IsActive() && 0 < Packet.BossNum )
        {
            for(int i = 0; i < Packet.BossNum; i++)
            {
                PacketDataDef.GUILDBOSSMEMBER Info = Reader.Read<PacketDataDef.GUILDBOSSMEMBER>();
                if( 0 < Info.Reward )
                {
                    Window.UpdateGuildBoss((ushort)Info.MonsterId);
                }
            }

            // The parameterless UpdateGuildBoss runs once after all records, even if no boss had a
            // reward.
            Window.UpdateGuildBoss();
        }

        return true;
    }

    /// <summary>
    /// Reply to a boss summon; on success the currency balance is set and the boss window is closed
    /// if it is showing.
    /// </summary>
    public bool AnsRecallGuildBoss(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_RECALLGUILDBOSS Packet = Reader.Read<PacketDef.ANS_RECALLGUILDBOSS>();

        if (Packet.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Packet.Header.Rtn));
            return true;
        }

        Global.HERO.Money.SetCurrency((EPOINT_TYPE)Packet.PointType, Packet.PointBalance);

        CGuildBossWindow Window = Global.WindowMgr.GetDynamicWindow<CGuildBossWindow>(EWINDOW_ID.GuildBossWindow);
        if (null != Window && Window.IsActive())
        {            
            Window.SetActiveWindow(false);
        }
        
        return true;
    }

    /// <summary>
    /// Member status update, applied only when the packet's GuildIdx matches the hero's guild;
    /// level, gear score and login flag go into GuildMgr, and the login flag also goes to the info
    /// panel.
    /// </summary>
    public bool SynGuildMemberInfo(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_GUILDMEMBERINFO Packet = Reader.Read<PacketDef.SYN_GUILDMEMBERINFO>();

        if (Global.GuildMgr.GuildId == Packet.GuildIdx)
        {
            Global.GuildMgr.ChangeMemberState(Packet.CharacterIdx, Packet.Lev, Packet.GearScore, Packet.bLogIn);

            CGuildWindow Window = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
            if (null != Window && Window.IsActive())
            {
                if (Window.MyInfoWin.IsActive())
                {
                    Window.MyInfoWin.SynGuildMember(Packet.CharacterIdx, Packet.bLogIn);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Broadcast about the guild's join wait list; bIsAdd 1 means an applicant was added.
    /// </summary>
    public bool SynJoinWaitGuild(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_JOINWAITGUILD Packet = Reader.Read<PacketDef.SYN_JOINWAITGUILD>();

        CGuildWindow Window = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);

        // 대기 추가
        if (Packet.bIsAdd == 1)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(4157));
            // NewWait is set before CheckNoticContents runs.
            Global.GuildMgr.NewWait = true;
            Global.ContentsMgr.CheckNoticContents();
            if (null != Window && Window.IsActive())
            {
                // The wait indicator sprite is cleared when the management view is already open
                // and set when it is not.
                if (Window.MangeWin.IsActive())
                {
                    Window.SetWaitNewSprite(false);
                }
                else
                {
                    Window.SetWaitNewSprite(true);
                }
            }
        }

        // Whether or not an entry was added, an open management view empties its wait list and
        // requests page 0 again.
        if (null != Window && Window.IsActive())
        {
            if (Window.MangeWin.IsActive())
            {
                Window.MangeWin.ClearWaitList();
                Global.NetworkMgr.ReqGuildWaitList(0);
            }
        }

        return true;
    }

    /// <summary>
    /// Boss summon broadcast; bIsRecall above 0 picks text 4069, otherwise 4073, and the same text
    /// is used for the pop-up and the NOTIFY chat line.
    /// </summary>
    public bool SynRecallGuildBoss(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_RECALLGUILDBOSS Packet = Reader.Read<PacketDef.SYN_RECALLGUILDBOSS>();

        if (Packet.bIsRecall > 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(4069));
            Global.ChatMgr.AnsChattingMsg(null, IGlobal.DataMgr.GetInterFaceText(4069), ECHAT_TYPE.NOTIFY, 0, 0, 0);
        }
        else
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(4073));
            Global.ChatMgr.AnsChattingMsg(null, IGlobal.DataMgr.GetInterFaceText(4073), ECHAT_TYPE.NOTIFY, 0, 0, 0);
        }
        
        return true;
    }

    /// <summary>
    /// Plays the spawn effect and sound only when the hero is in a boss-type dungeon and a monster
    /// with the packet's MonsterId is found.
    /// </summary>
    public bool SynGuildBossRecallEffect(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_GUILDBOSSRECALLEFFECT Packet = Reader.Read<PacketDef.SYN_GUILDBOSSRECALLEFFECT>();

        if (Global.InDungeonMgr.IsInDun)
        {
            SIndunDEF? Def = IGlobal.DataMgr.GetIndunDef(Global.InDungeonMgr.InDunFieldId);
            if (Def != null)
            {
                if (Def.Value.Type == (int)EINDUN_TYPE.EINDUN_TYPE_BOSS)
                {
                    CMonster Monster = Global.ObjectMgr.GetObjectByMonsterId(Packet.MonsterId);
                    if (Monster != null)
                    {
                        Monster.SetAttachEffect((int)EEFFECT_STATE.SPAWN);
                        IGlobal.SoundAction.PlaySFX((int)ESOUND_ID.GUILD_BOSS_SPAWN, false);
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Boss reward list: RewardNum INDUNREWARD_INFO records are turned into message box entries by
    /// reward type, and record types not listed in the switch are read but skipped.
    /// </summary>
    public bool SynGuildBossReward(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_GUILDBOSSREWARD Packet = Reader.Read<PacketDef.SYN_GUILDBOSSREWARD>();

        if( 0 < Packet.RewardNum )
        {
            CMsgItemBoxDataMake MsgItemDataMake = new CMsgItemBoxDataMake();
            for (int i = 0; i < Packet.RewardNum; i++)
            {
                PacketDataDef.INDUNREWARD_INFO Info = Reader.Read<PacketDataDef.INDUNREWARD_INFO>();
                switch ((EINDUN_REWARDTYPE)Info.Type)
                {
                    case EINDUN_REWARDTYPE.MONEY_BIND:
                        MsgItemDataMake.Insert(EMSGITEMBOX_TYPE.CURRENCY_BIND, Info.ItemId, Info.Amount);
                        break;
                    case EINDUN_REWARDTYPE.AP:
                        MsgItemDataMake.Insert(EMSGITEMBOX_TYPE.CURRENCY_AP, Info.ItemId, Info.Amount);
                        break;
                    case EINDUN_REWARDTYPE.MONEY:
                        MsgItemDataMake.Insert(EMSGITEMBOX_TYPE.CURRENCY, Info.ItemId, Info.Amount);
                        break;
                    case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_ITEM:
                        MsgItemDataMake.Insert(EMSGITEMBOX_TYPE.ITEM, Info.ItemId, Info.Amount);
                        break;
                }
            }

            // The box's window argument is the hero menu window when it is active, otherwise
            // whatever GetActiveWindow returns.
            CWindow Window = Global.WindowMgr.GetActiveWindow<CWindow>(EWINDOW_ID.HeroMenuWindow);
            Global.WindowMgr.CreateMsgItemBox(IGlobal.DataMgr.GetInterFaceText(466), Window, MsgItemDataMake.Get()); 
        }
        

        return true;
    }
}
