/*
 * Turns raw server packets into client actions. AddPacket puts buffers on a locked queue. Each
 * Update call moves the whole batch to a back queue and sends each buffer, by the command in its
 * header, to the handler that AddFunc registered. Most commands go to the per-area sub-parser
 * fields. Connection, login, server-select, social, time-sync and event-list handlers live in this
 * class. Every handler returns a bool: the first false in a batch stops parsing, frees the
 * remaining buffers unparsed and closes the connection. Init must run before packets are
 * dispatched, or no command finds a handler.
 */
using System;
using PacketDataDef;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using NetWork.Tcp;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// Owns the command table, the two packet queues and one instance of every sub-parser. Only
/// m_PacketQueue is guarded by a lock. The back queue, the table and the sub-parsers are used
/// without one, so everything except queue access runs on the thread that calls Update and
/// ClearPacket.
/// </summary>
public class CRecvParser
{
    /// <summary>
    /// Every handler gets the whole buffer, header included, and builds its own reader from offset
    /// zero. Returning true lets the batch go on. Returning false makes Update free the rest of the
    /// batch unparsed and close the connection, so use false only when the session must end.
    /// </summary>
    public delegate bool FuncPointer(CBuffer Packet);

    /// <summary>
    /// Filled once by AddFunc and only read afterwards. Dictionary.Add throws ArgumentException for
    /// a key that is already present. So each command can map to exactly one handler, and AddFunc
    /// cannot run twice on the same instance.
    /// </summary>
    public Dictionary<PacketDef.EPAKCETCMD, FuncPointer> m_FuncPointerMap = new Dictionary<PacketDef.EPAKCETCMD, FuncPointer>();

    /// <summary>
    /// Producer side of the hand-off. Every access is inside lock(m_PacketQueue), so AddPacket can
    /// run on another thread while Update or ClearPacket drains it.
    /// </summary>
    public Queue<CBuffer> m_PacketQueue = new Queue<CBuffer>();

    /// <summary>
    /// Staging queue that Update and ClearPacket fill from m_PacketQueue while holding the lock and
    /// then drain after releasing it. Handlers therefore run without the lock, and AddPacket is
    /// never blocked by a slow handler. It is itself unlocked, so Update and ClearPacket must not
    /// run at the same time.
    /// </summary>
    public Queue<CBuffer> m_BackPacketQueue = new Queue<CBuffer>();

    /// <summary>
    /// AddFunc binds delegates to these exact instances. If a sub-parser field were replaced after
    /// Init, the table would keep calling the old object, and any state the handlers keep would be
    /// split between the two.
    /// </summary>
    protected CRecvParser_Character m_RecvParser_Character = new CRecvParser_Character();

    protected CRecvParser_Monster m_RecvParser_Monster = new CRecvParser_Monster();

    protected CRecvParser_Npc m_RecvParser_Npc = new CRecvParser_Npc();

    protected CRecvParser_Item m_RecvParser_Item = new CRecvParser_Item();

    protected CRecvParser_Skill m_RecvParser_Skill = new CRecvParser_Skill();

    protected CRecvParser_Cheat m_RecvParser_Cheat = new CRecvParser_Cheat();

    protected CRecvParser_Quest m_RecvParser_Quest = new CRecvParser_Quest();

    protected CRecvParser_Achieve m_RecvParser_Achieve = new CRecvParser_Achieve();

    protected CRecvParser_Mail m_RecvParser_Mail = new CRecvParser_Mail();

    protected CRecvParser_Chat m_RecvParser_Chat = new CRecvParser_Chat();

    protected CRecvParser_InDun m_RecvParser_InDun = new CRecvParser_InDun();

    protected CRecvParser_Guild m_RecvParser_Guild = new CRecvParser_Guild();

    protected CRecvParser_Attendance m_RecvParser_Attend = new CRecvParser_Attendance();

    protected CRecvParser_Party m_RecvParser_Party = new CRecvParser_Party();

    protected CRecvParser_Cash m_RecvParser_Cash = new CRecvParser_Cash();

    /// <summary>
    /// Because of the Conditional attribute, the compiler removes every call to this method, with
    /// its argument expressions, unless UNITY_EDITOR is defined. The body is empty, so even editor
    /// builds do nothing here.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    private void DisplayPacket(string MethodName, string Value)
    {
    }

    /// <summary>
    /// Must be called exactly once before the first Update that should dispatch anything. A second
    /// call throws from Dictionary.Add on the first key.
    /// </summary>
    public void Init()
    {
        AddFunc();
    }

    public void AddFunc()
    {
        // Registration order has no effect on dispatch; only key uniqueness matters. This first
        // block binds commands to methods of this class: heartbeat, connect, time sync, server
        // selection, login and logout, account and social calls, and the two connection-result
        // commands.
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_HEARTBEAT, SynHeartbeat);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CONNECT, SynConnect);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.REQ_SYNCTIME, ReqSyncTime);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_SYNCTIME, AnsSyncTime);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_SERVERINFO, AnsServerInfo);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_SERVERINFOLIST, AnsServerInfoList);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ENTERSERVER, AnsEnterServer);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_ENTERSERVER, SynEnterServer);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_SERVERSTATE, SynServerState);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_LOGIN, AnsLogin);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_LOGOUT, AnsLogout);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_LOGOUT, SynLogout);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHANGEUSERSITE, AnsChangeUserSite);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_DELETEUSER, AnsDeleteUser);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_UPDATEUSERPUSH, AnsUpdateUserPush);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_UPDATESOCIALLINK, AnsUpdateSocialLink);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_SOCIALFRIENDLIST, AnsSocialFriendList);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_INSERTSOCIALFRIEND, AnsInsertSocialFriend);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_RECVSOCIALFRIENDREWARD, AnsRecvSocialFriendReward);
        // PING_SVR_CONNECT and PING_SVR_CLOSE go through the same table as server replies.
        // Connection results that reach the queue are therefore handled by OnConnect and OnClose
        // in order with ordinary packets in the same batch.
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.PING_SVR_CONNECT, OnConnect);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.PING_SVR_CLOSE, OnClose);
        // From here on, most handlers are methods on the sub-parser fields. A new command needs an
        // enum value and a line in this method. Without the line, NetworkParser finds no handler
        // and returns true without calling anything.
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CREATECHARACTER, m_RecvParser_Character.AnsCreateCharacter);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_DELETECHARACTER, m_RecvParser_Character.AnsDeleteCharacter);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHARACTERLIST, m_RecvParser_Character.AnsCharacterList);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHARACTERINFO, m_RecvParser_Character.AnsCharacterInfo);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ENTERMAP, m_RecvParser_Character.AnsEnterMap);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_EXITMAP, m_RecvParser_Character.AnsExitMap);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERIN, m_RecvParser_Character.SynCharacterIn);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTEROUT, m_RecvParser_Character.SynCharacterOut);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERMONSTER, m_RecvParser_Character.SynCharacterMonster);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_MOVECHARACTER, m_RecvParser_Character.AnsMoveCharacter);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MOVECHARACTER, m_RecvParser_Character.SynMoveCharacter);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_MOVEMAP, m_RecvParser_Character.AnsMoveMap);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MOVEMAP, m_RecvParser_Character.SynMoveMap);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERSTAT, m_RecvParser_Character.SynCharacterstat);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERGEARSCORE, m_RecvParser_Character.SynCharacterGearscore);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_UPDATECHARACTEROPTION, m_RecvParser_Character.AnsUpdateCharacterOption);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATECHARACTEROPTION, m_RecvParser_Character.SynUpdateCharacterOption);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_UPDATECHARACTERSTATUS, m_RecvParser_Character.AnsUpdateCharacterStatus);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATECHARACTERSTATUS, m_RecvParser_Character.SynUpdateCharacterStatus);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERHP, m_RecvParser_Character.SynCharacterHp);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERMP, m_RecvParser_Character.SynCharacterMp);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERTP, m_RecvParser_Character.SynCharacterTp);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERPUSHPULL, m_RecvParser_Character.SynCharacterPushPull);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERMOVESPEED, m_RecvParser_Character.SynCharacterMoveSpeed);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERATTACKSPEED, m_RecvParser_Character.SynCharacterAttackSpeed);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERSIZE, m_RecvParser_Character.SynCharacterSize);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERRESTRICT, m_RecvParser_Character.SynCharacterRestrict);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERDAMAGE, m_RecvParser_Character.SynCharacterDamage);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTEREXP, m_RecvParser_Character.SynCharacterExp);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERLEVELUP, m_RecvParser_Character.SynCharacterLevelUp);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHARACTER_RESTEXP, m_RecvParser_Character.AnsCharacterRestExp);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATEPOINT, m_RecvParser_Character.SynUpdatePoint);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATEPOINTCHARGE, m_RecvParser_Character.SynUpdatePointCharge);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHARGEPOINT, m_RecvParser_Character.AnsChargePoint);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_EXCHANGEPOINT, m_RecvParser_Character.AnsExchangePoint);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_USEPOINT, m_RecvParser_Character.AnsUsePoint);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_REVIVE, m_RecvParser_Character.AnsRevive);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_REVIVE, m_RecvParser_Character.SynRevive);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_TRANSFORM, m_RecvParser_Character.AnsTransform);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_TRANSFORM, m_RecvParser_Character.SynTransform);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_REGISTERTRANSFORM, m_RecvParser_Character.AnsRegisterTransform);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHANGEPVPSTATE, m_RecvParser_Character.AnsChangePvpState);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHANGEPVPSTATE, m_RecvParser_Character.SynChangePvpState);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_REGISTERQUICKSLOT, m_RecvParser_Character.AnsRegisterQuickSlot);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_REGISTERQUICKSLOTLIST, m_RecvParser_Character.AnsRegisterQuickSlotList);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_UPDATEQUICKSLOT, m_RecvParser_Character.AnsUpdateQuickSlot);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_VIEWCHARACTERINFO, m_RecvParser_Character.AnsViewCharacterInfo);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_FRIENDLIST, m_RecvParser_Character.AnsFriendList);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_FRIENDINFO, m_RecvParser_Character.SynFriendInfo);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.REQ_INSERTFRIEND, m_RecvParser_Character.ReqInsertFriend);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_INSERTFRIEND, m_RecvParser_Character.AnsInsertFriend);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_DELETEFRIEND, m_RecvParser_Character.AnsDeleteFriend);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHARACTEREVENT, m_RecvParser_Character.AnsCharacterEvent);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHARACTERRANKINGLIST, m_RecvParser_Character.AnsCharacterRankingList);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHARACTERINDUNRANKINGLIST, m_RecvParser_Character.AnsCharacterIndunRankingList);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_RESETCHARACTERRANKING, m_RecvParser_Character.SynResetCharacterRanking);
        // Monster, NPC, skill and item handlers follow, each bound to its own sub-parser instance.
        // The skill parser also handles influence commands for both characters and monsters.
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MONSTERIN, m_RecvParser_Monster.SynMonsterIn);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_MOVEMONSTER, m_RecvParser_Monster.AnsMoveMonster);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MOVEMONSTER, m_RecvParser_Monster.SynMoveMonster);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MONSTEROUT, m_RecvParser_Monster.SynMonsterOut);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MONSTERLEV, m_RecvParser_Monster.SynMonsterLev);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MONSTERHP, m_RecvParser_Monster.SynMonsterHp);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MONSTERPUSHPULL, m_RecvParser_Monster.SynMonsterPushPull);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MONSTERMOVESPEED, m_RecvParser_Monster.SynMonsterMoveSpeed);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MONSTERATTACKSPEED, m_RecvParser_Monster.SynMonsterAttackSpeed);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MONSTERSIZE, m_RecvParser_Monster.SynMonsterSize);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MONSTERRESTRIC, m_RecvParser_Monster.SynMonsterRestric);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MONSTERDAMAGE, m_RecvParser_Monster.SynMonsterDamage);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MONSTERPARENTINFO, m_RecvParser_Monster.SynMonsterParentInfo);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_NPCIN, m_RecvParser_Npc.SynNpcIn);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MOVENPC, m_RecvParser_Npc.SynMoveNpc);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_NPCOUT, m_RecvParser_Npc.SynNpcOut);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_NPCTALK, m_RecvParser_Npc.AnsNpcTalk);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_NPCFRIENDSHIP, m_RecvParser_Npc.AnsNpcFriendship);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_NPCFRIENDSHIPGIFT, m_RecvParser_Npc.AnsNpcFriendshipGift);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_NPCFRIENDSHIPREWARD, m_RecvParser_Npc.AnsNpcFriendshipReward);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_NPCSHOPITEMLIST, m_RecvParser_Npc.AnsNpcShopItemList);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHARACTERUSESKILL, m_RecvParser_Skill.AnsCharacterUseSKill);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_INITSKILL, m_RecvParser_Skill.AnsInitSkill);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_SKILLCOOLTIME, m_RecvParser_Skill.SynSkillCoolTime);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_LEARNSKILL, m_RecvParser_Skill.AnsLearnSkill);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERUSESKILL, m_RecvParser_Skill.SynCharacterUseSKill);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERUSESKILLASTRA, m_RecvParser_Skill.SynCharacterUseSKillAstra);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERUSESKILLTRANSFORM, m_RecvParser_Skill.SynCharacterUseSKillTransform);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MONSTERUSESKILL, m_RecvParser_Skill.SynMonsterUseSKill);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INSERTCHARACTERINFLUENCE, m_RecvParser_Skill.SynInsertCharacterInfluence);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATECHARACTERINFLUENCE, m_RecvParser_Skill.SynUpdateCharacterInfluence);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_DELETECHARACTERINFLUENCE, m_RecvParser_Skill.SynDeleteCharacterInfluence);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERINFLUENCEFAIL, m_RecvParser_Skill.SynCharacterInfluenceFail);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INSERTMONSTERINFLUENCE, m_RecvParser_Skill.SynInsertMonsterInfluence);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATEMONSTERINFLUENCE, m_RecvParser_Skill.SynUpdateMonsterInfluence);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_DELETEMONSTERINFLUENCE, m_RecvParser_Skill.SynDeleteMonsterInfluence);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_EQUIPITEM, m_RecvParser_Item.AnsEquipItem);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_EQUIPITEM, m_RecvParser_Item.SynEquipItem);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_MOVEITEM, m_RecvParser_Item.AnsMoveItem);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_BUYITEM, m_RecvParser_Item.AnsBuyItem);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_BUYGUILDSHOPITEM, m_RecvParser_Item.AnsBuyGuildShopItem);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_SELLITEM, m_RecvParser_Item.AnsSellItem);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_DROPITEMLIST, m_RecvParser_Item.SynDropItemList);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_PICKITEM, m_RecvParser_Item.AnsPickItem);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_ADDITEM, m_RecvParser_Item.SynAddItem);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_USEITEM, m_RecvParser_Item.AnsUseItem);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_USEBOXITEM, m_RecvParser_Item.AnsUseBoxItem);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GACHAITEM, m_RecvParser_Item.AnsGachaItem);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_REMOVEITEM, m_RecvParser_Item.AnsRemoveItem);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_REMOVEITEM, m_RecvParser_Item.SynRemoveItem);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ENHANCEITEM, m_RecvParser_Item.AnsEnhanceItem);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_ENHANCEITEM, m_RecvParser_Item.SynEnhanceItem);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_REFORGEITEM, m_RecvParser_Item.AnsReforgeItem);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CRAFTITEM, m_RecvParser_Item.AnsCraftItem);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_POLISHINGITEM, m_RecvParser_Item.AnsPolishingItem);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_EXTRACTINGITEM, m_RecvParser_Item.AnsExtractingItem);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_MAKINGITEM, m_RecvParser_Item.AnsMakingItem);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_DECOMPOSEITEM, m_RecvParser_Item.AnsDecomposeItem);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ALCHEMYITEM, m_RecvParser_Item.AnsAlchemyItem);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_DESCENDITEM, m_RecvParser_Item.AnsDescentItem);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_UPDATEITEMLIFETIME, m_RecvParser_Item.AnsUpdateItemLifeTime);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATEITEMLIFETIME, m_RecvParser_Item.SynUpdateItemLifeTime);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATEITEMDUARABILITY, m_RecvParser_Item.SynUpdateItemDurability);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ADDWING, m_RecvParser_Item.AnsAddWing);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GROWINGUPWING, m_RecvParser_Item.AnsGrowingUpWing);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_EQUIPWING, m_RecvParser_Item.AnsEquipWing);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHANGEWINGCOSTUME, m_RecvParser_Item.AnsChangeWingCostume);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_BUYWINGCOSTUME, m_RecvParser_Item.AnsBuyWingCostume);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_EQUIPWING, m_RecvParser_Item.SynEquipWing);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATEBOOTY, m_RecvParser_Item.SynUpdateBooty);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_TERRITORYLIST, m_RecvParser_Item.AnsTerritoryList);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INITTERRITORYLIST, m_RecvParser_Item.SynInitTerritoryList);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_TERRITORY, m_RecvParser_Item.AnsTerritory);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_TERRITORYREWARD, m_RecvParser_Item.AnsTerritoryReward);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_NOTICETERRITORY, m_RecvParser_Item.SynNoticeTerritory);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_UPGRADETERRITORY, m_RecvParser_Item.AnsUpGradeTerritory);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_SELLBOOTY, m_RecvParser_Item.AnsSellBooty);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_LEVELUPBOOTY, m_RecvParser_Item.AnsLevelUpBooty);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_EXPANDINVEN, m_RecvParser_Item.AnsExpandInven);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_NEWGIFT, m_RecvParser_Item.SynNewGift);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_RECVGIFT, m_RecvParser_Item.AnsRecvGift);
        // The cheat commands are registered with no build condition, so their handlers are
        // reachable in every build in which the server sends these commands.
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATMOVEMAP, m_RecvParser_Cheat.AnsCheatMoveMap);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATADDPOINT, m_RecvParser_Cheat.AnsCheatAddPoint);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATADDITEM, m_RecvParser_Cheat.AnsCheatAddItem);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATADDBOOTY, m_RecvParser_Cheat.AnsCheatAddBooty);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATRECALLMONSTER, m_RecvParser_Cheat.AnsCheatRecallMonster);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATLEVELUP, m_RecvParser_Cheat.AnsCheatLevelUp);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATADDEXP, m_RecvParser_Cheat.AnsCheatAddExp);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATSETRESTEXP, m_RecvParser_Cheat.AnsCheatSetRestExp);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATDAMAGEMONSTERHP, m_RecvParser_Cheat.AnsCheatDamageMonsterHp);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATKILLMONSTER, m_RecvParser_Cheat.AnsCheatKillMonster);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATENHANCEITEM, m_RecvParser_Cheat.AnsCheatEnhanceItem);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATREFORGEITEM, m_RecvParser_Cheat.AnsCheatReforgeItem);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATCLEARINVEN, m_RecvParser_Cheat.AnsCheatClearInven);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATINITACHIEVE, m_RecvParser_Cheat.AnsCheatInitAchieve);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATCLEARQUEST, m_RecvParser_Cheat.AnsCheatClearQuest);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATRESETQUEST, m_RecvParser_Cheat.AnsCheatResetQuest);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATCLEARALLQUEST, m_RecvParser_Cheat.AnsCheatClearAllQuest);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATWINGGROWUP, m_RecvParser_Cheat.AnsCheatWingGrowUp);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATTERRITORYRETIME, m_RecvParser_Cheat.AnsCheatTerritoryReduceTime);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATADDINFLUENCE, m_RecvParser_Cheat.AnsCheatAddInfluece);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATCLEARINFLUENCE, m_RecvParser_Cheat.AnsCheatClearInfluece);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATCHARGETP, m_RecvParser_Cheat.AnsCheatChargeTp);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATTRANSFORM, m_RecvParser_Cheat.AnsCheatTransform);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATINITINDUN, m_RecvParser_Cheat.AnsCheatInitIndun);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATEXPANDINVEN, m_RecvParser_Cheat.AnsCheatExpandInven);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATADDGUILDEXP, m_RecvParser_Cheat.AnsCheatAddGuildExp);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATADDGUILDMEMBERCONTRIB, m_RecvParser_Cheat.AnsCheatAddGuildMemberContrib);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEATCHANGEGUILDMASTER, m_RecvParser_Cheat.AnsCheatChangeGuildMaster);
        // Quest, achievement, mail and dungeon-matching handlers. Every InDun entry, including the
        // event-update ones further down, goes to the single m_RecvParser_InDun instance.
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_QUESTINFO, m_RecvParser_Quest.SynQuestInfo);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ADDQUEST, m_RecvParser_Quest.AnsAddQuest);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_QUESTREWARD, m_RecvParser_Quest.AnsQuestReward);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_QUESTLIST, m_RecvParser_Quest.AnsQuestList);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CLEARDAILYQUEST, m_RecvParser_Quest.AnsClearDailyQuest);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_QUESTPROCESS, m_RecvParser_Quest.AnsQuestProcess);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_REWARDACHIEVE, m_RecvParser_Achieve.AnsRewardAchieve);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ACHIEVELIST, m_RecvParser_Achieve.AnsAchieveList);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_ACHIEVEINFO, m_RecvParser_Achieve.SynAchieveInfo);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_ACHIEVEINIT, m_RecvParser_Achieve.SynAchieveInit);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_POSTLIST, m_RecvParser_Mail.AnsPostList);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_POSTINFO, m_RecvParser_Mail.AnsPostInfo);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GETPOSTITEM, m_RecvParser_Mail.AnsGetPostItem);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_DELETEPOST, m_RecvParser_Mail.AnsDeletePost);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CLEARPOSTLIST, m_RecvParser_Mail.AnsClearPostList);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ADDPOST, m_RecvParser_Mail.AnsAddPost);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_POSTCOUNT, m_RecvParser_Mail.AnsPostCount);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_MATCHINGINDUN, m_RecvParser_InDun.AnsMatchingIndun);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MATCHINGINDUN, m_RecvParser_InDun.SynMatchingIndun);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CANCELMATCHINGINDUN, m_RecvParser_InDun.AnsCancelMatchingIndun);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.REQ_READYMATCHINGINDUN, m_RecvParser_InDun.ReqReadyMatchingIndun);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_READYMATCHINGINDUN, m_RecvParser_InDun.AnsReadyMatchingIndun);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_INVITEMATCHINGINDUN, m_RecvParser_InDun.AnsInviteMatchingIndun);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_JOINMATCHINGINDUN, m_RecvParser_InDun.AnsJoinMatchingIndun);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INDUNSTATE, m_RecvParser_InDun.SynIndunState);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INDUNSTATUS, m_RecvParser_InDun.SynIndunStatus);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INDUNSCENE, m_RecvParser_InDun.SynIndunScene);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INDUNCLEAR, m_RecvParser_InDun.SynIndunClear);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_INDUNREWARD, m_RecvParser_InDun.AnsIndunReward);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_INDUNLIST, m_RecvParser_InDun.AnsIndunList);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_INDUNENTER, m_RecvParser_InDun.AnsIndunEnter);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_INDUNMISSION, m_RecvParser_InDun.AnsIndunMission);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CONFIRMINDUNMISSION, m_RecvParser_InDun.AnsConfirmIndunMission);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CLEARINDUNMISSION, m_RecvParser_InDun.AnsClearIndunMission);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_INITINDUNCOUNT, m_RecvParser_InDun.AnsInitIndunCount);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_INDUNEVENTRANKING, m_RecvParser_InDun.AnsIndunEventRanking);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ARENAEVENTSCORE, m_RecvParser_InDun.AnsArenaEventScore);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_ARENAEVENTSCORE, m_RecvParser_InDun.SynArenaEventScore);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ARENAEVENTRANKING, m_RecvParser_InDun.AnsArenaEventRanking);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ARENAEVENTMATCHING, m_RecvParser_InDun.AnsArenaEventMatching);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_SELECTARENACHARACTER, m_RecvParser_InDun.AnsSelectArenaCharacter);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_PVPEVENTMATCHING, m_RecvParser_InDun.AnsPvpEventMatching);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CANCELPVPEVENTMATCHING, m_RecvParser_InDun.AnsCancelPvpEventMatching);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_PVPEVENTMATCHINGSTATE, m_RecvParser_InDun.AnsPvpEventMatchingState);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GUILDWAREVENTMATCHING, m_RecvParser_InDun.AnsGuildWarEventMatching);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CANCELGUILDWAREVENTMATCHING, m_RecvParser_InDun.AnsCancelGuildWarEventMatching);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GUILDWAREVENTMATCHINGSTATE, m_RecvParser_InDun.AnsGuildWarEventMatchingState);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_SIEGEWAREVENTMATCHING, m_RecvParser_InDun.AnsSiegeWarEventMatching);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_SIEGEWAREVENTMATCHINGSTATE, m_RecvParser_InDun.AnsSiegeWarEventMatchingState);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_SIEGEWAREVENTMATCHINGSTATE, m_RecvParser_InDun.SynSiegeWarEventMatchingState);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_UPDATESIEGEWAREVENTTAX, m_RecvParser_InDun.AnsUpdateSiegeWarEventTax);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_DISTRIBSIEGEWAREVENTTAX, m_RecvParser_InDun.AnsDistribSiegeWarEventTax);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATESIEGEWAREVENTTAX, m_RecvParser_InDun.SynUpdateSiegeWarEventTax);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_SIEGEWAREVENTGUILD, m_RecvParser_InDun.AnsSiegeWarEventGuild);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_BATTLEEVENTMATCHING, m_RecvParser_InDun.AnsBattleEventMatching);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CANCELBATTLEEVENTMATCHING, m_RecvParser_InDun.AnsCancelBattleEventMatching);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_BATTLEEVENTMATCHINGSTATE, m_RecvParser_InDun.AnsBattleEventMatchingState);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INDUNSCORE, m_RecvParser_InDun.SynIndunScore);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INDUNMEMBERSCORE, m_RecvParser_InDun.SynIndunMemberScore);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INDUNMEMBERSTATE, m_RecvParser_InDun.SynIndunMemberState);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INDUNOBJECT, m_RecvParser_InDun.SynIndunObject);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INDUNREGEN, m_RecvParser_InDun.SynIndunRegen);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHATTINGMSG, m_RecvParser_Chat.AnsChattingMsg);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_SYSTEMNOTICE, m_RecvParser_Chat.SynSystemNotice);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_SYSTEMNOTICEEX, m_RecvParser_Chat.SynSystemNoticeEx);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_SYSTEMGNOTICE, m_RecvParser_Chat.SynSystemGuildNotice);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_SYSTEMNOTICEMSG, m_RecvParser_Chat.SynSystemNoticeMsg);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CREATEGUILD, m_RecvParser_Guild.AnsCreateGuild);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_QUITGUILD, m_RecvParser_Guild.AnsQuitGuild);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_QUITGUILD, m_RecvParser_Guild.SynQuitGuild);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GUILDINFO, m_RecvParser_Guild.AnsGuildInfo);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GUILDLIST, m_RecvParser_Guild.AnsGuildList);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_JOINWAITGUILDINFO, m_RecvParser_Guild.AnsJoinWaitGuildInfo);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GUILDHISTORYLIST, m_RecvParser_Guild.AnsGuildHistoryList);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_JOINGUILD, m_RecvParser_Guild.AnsJoinGuild);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_JOINGUILD, m_RecvParser_Guild.SynJoinGuild);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_JOINWAITGUILD, m_RecvParser_Guild.SynJoinWaitGuild);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_JOINWAITGUILD, m_RecvParser_Guild.AnsJoinWaitGuild);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CANCELJOINGUILD, m_RecvParser_Guild.AnsCancelJoinGuild);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.REQ_INVITEGUILD, m_RecvParser_Guild.ReqInviteGuild);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_INVITEGUILD, m_RecvParser_Guild.AnsInviteGuild);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_REJECTGUILDMEMBER, m_RecvParser_Guild.AnsRejectGuildMember);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GUILDWAITLIST, m_RecvParser_Guild.AnsGuildWaitList);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GUILDCONTRIBSTATE, m_RecvParser_Guild.AnsGuildContribState);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GUILDCONTRIB, m_RecvParser_Guild.AnsGuildContrib);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_GUILDMEMBERCONTRIB, m_RecvParser_Guild.SynGuildMemberContrib);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_GUILDEXP, m_RecvParser_Guild.SynGuildExp);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_GUILDRANKING, m_RecvParser_Guild.SynGuildRanking);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_INSERTGUILDSKILL, m_RecvParser_Guild.AnsInsertGuildSkill);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INSERTGUILDSKILL, m_RecvParser_Guild.SynInsertGuildSkill);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GUILDSHOPITEMLIST, m_RecvParser_Guild.AnsGuildShopItemList);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GUILDRECRUITINFO, m_RecvParser_Guild.AnsGuildRecruitInfo);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_SETGUILDRECRUIT, m_RecvParser_Guild.SynSetGuildRecruit);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_SETGUILDRECRUITMSG, m_RecvParser_Guild.SynSetGuildRecruitmsg);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHANGEGUILDMASTER, m_RecvParser_Guild.SynChangeGuildMaster);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHANGEGUILDPOSITION, m_RecvParser_Guild.SynChangeGuildPosition);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ACCEPTJOINGUILD, m_RecvParser_Guild.AnsAcceptJoinGuild);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_DELETEGUILD, m_RecvParser_Guild.AnsDeleteGuild);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GUILDCHATLIST, m_RecvParser_Guild.AnsGuildChatList);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_SETGUILDNOTICE, m_RecvParser_Guild.SynSetGuildNotice);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_GUILDMEMBERINFO, m_RecvParser_Guild.SynGuildMemberInfo);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_GUILDIN, m_RecvParser_Guild.SynGuildIn);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_GUILDOUT, m_RecvParser_Guild.SynGuildOut);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_GUILDERROR, m_RecvParser_Guild.SynGuildError);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GUILDBOSSLIST, m_RecvParser_Guild.AnsGuildBossList);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_RECALLGUILDBOSS, m_RecvParser_Guild.AnsRecallGuildBoss);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_RECALLGUILDBOSS, m_RecvParser_Guild.SynRecallGuildBoss);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_GUILDBOSSRECALLEFFECT, m_RecvParser_Guild.SynGuildBossRecallEffect);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_GUILDBOSSREWARD, m_RecvParser_Guild.SynGuildBossReward);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ATTENDLIST, m_RecvParser_Attend.AnsAttendList);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ATTENDREWARD, m_RecvParser_Attend.AnsAttendReward);
        // SYN_EVENTCLEAR and SYN_EVENTLIST are handled in this class rather than by a sub-parser.
        // Both work on RightTopWindow and the dungeon manager.
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_EVENTCLEAR, SynEventClear);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_EVENTLIST, SynEventList);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INDUNEVENTUPDATE, m_RecvParser_InDun.SynIndunEventUpdate);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_ARENAEVENTUPDATE, m_RecvParser_InDun.SynArenaEventUpdate);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_PVPEVENTUPDATE, m_RecvParser_InDun.SynPvpEventUpdate);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_GUILDWAREVENTUPDATE, m_RecvParser_InDun.SynGuildWarEventUpdate);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_SIEGEWAREVENTUPDATE, m_RecvParser_InDun.SynSiegeWarEventUpdate);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_BATTLEEVENTUPDATE, m_RecvParser_InDun.SynBattleEventUpdate);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.REQ_JOINPARTY, m_RecvParser_Party.ReqJoinParty);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_JOINPARTY, m_RecvParser_Party.AnsJoinParty);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_QUITPARTY, m_RecvParser_Party.AnsQuitParty);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_PARTYMEMBER, m_RecvParser_Party.SynPartyMember);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_PARTYMEMBERINFO, m_RecvParser_Party.SynPartyMemberInfo);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_PVPTEAMMEMBER, m_RecvParser_Party.SynPvpTeamMember);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CASHITEMLIST, m_RecvParser_Cash.AnsCashItemList);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CASHITEMEVENTLIST, m_RecvParser_Cash.AnsCashItemEventList);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_BUYCASHITEM, m_RecvParser_Cash.AnsBuyCashItem);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_PAYMENTPAYLOAD, m_RecvParser_Cash.AnsPaymentPayload);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_PAYMENTPURCHASEPRODUCT, m_RecvParser_Cash.AnsPaymentPurchaseProduct);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CANCELPAYMENTPURCHASE, m_RecvParser_Cash.AnsCancelPaymentPurchase);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_PAYMENTLOGLIST, m_RecvParser_Cash.AnsPaymentLogList);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_WITHDRAWPAYMENT, m_RecvParser_Cash.AnsWithdrawPayment);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_RECVCOUPON, m_RecvParser_Cash.AnsRecvCoupon);
        // The three server-event commands also stay in this class. Each of them ends with a call
        // to Global.EventMgr.Update_ServerEvent.
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_SERVEREVENTLIST, SynServerEventList);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INSERTSERVEREVENT, SynInsertServerEvent);
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_ERASESERVEREVENT, SynEraseServerEvent);
    }

    /// <summary>
    /// Drops every pending packet without parsing it. First the whole shared queue moves to the
    /// back queue under the lock; then each buffer goes back to CBufferPool outside it. A packet
    /// that AddPacket enqueues after the lock is released stays queued for the next Update.
    /// </summary>
    public void ClearPacket()
    {
        CBuffer item = null;
        lock (m_PacketQueue)
        {
            while (m_PacketQueue.Count != 0)
            {
                item = m_PacketQueue.Dequeue();
                m_BackPacketQueue.Enqueue(item);
            }
        }
        // Frees outside the lock, so producers calling AddPacket are not held up by pool work.
        // Because the back queue is shared with Update, this must not run while Update is draining
        // it.
        while (m_BackPacketQueue.Count != 0)
        {
            item = m_BackPacketQueue.Dequeue();
            CBufferPool.g_Instance.Free(item);
        }
    }

    /// <summary>
    /// The only call producers need. From here on the buffer belongs to this parser: NetworkParser
    /// or the drain loops return it to CBufferPool, so the caller must not reuse it after
    /// enqueuing.
    /// </summary>
    public void AddPacket(CBuffer Packet)
    {
        lock (m_PacketQueue)
        {
            m_PacketQueue.Enqueue(Packet);
        }
    }

    /// <summary>
    /// Processes one batch per call. The batch is whatever sat in m_PacketQueue at the moment the
    /// lock was taken. Handlers run in arrival order on the calling thread.
    /// </summary>
    public void Update()
    {
        CBuffer item = null;
        // The lock covers only the move into the back queue. Packets that arrive while handlers
        // run wait for the next call, so one call never loops on a stream that keeps growing.
        lock (m_PacketQueue)
        {
            while (m_PacketQueue.Count != 0)
            {
                item = m_PacketQueue.Dequeue();
                m_BackPacketQueue.Enqueue(item);
            }
        }
        // flag stays true while every handler succeeds. Example: a batch of A, B, C in which B's
        // handler returns false. NetworkParser parses and frees A and B, C is freed unparsed, and
        // the connection is closed once the loop ends.
        bool flag = true;
        while (m_BackPacketQueue.Count != 0)
        {
            item = m_BackPacketQueue.Dequeue();
            if (flag)
            {
                flag = NetworkParser(item);
            }
            else
            {
                CBufferPool.g_Instance.Free(item);
            }
        }
        // Runs once, after every buffer of the batch has gone back to the pool, so no buffer from
        // this batch is left queued when Close runs. The net lock is cleared before the connection
        // is closed.
        if (!flag)
        {
            Global.NetworkMgr.ClearNetLock(false);
            Global.NetworkMgr.Close();
        }
    }

    /// <summary>
    /// Reads only the header, with the reader capped at Marshal.SizeOf of PACKET_HEADER, to choose
    /// the handler. The handler then creates its own reader over the full BuffSize and reads its
    /// packet struct, which begins with the same header, from offset zero again.
    /// </summary>
    public bool NetworkParser(CBuffer Packet)
    {
        int num = Marshal.SizeOf(typeof(PacketDef.PACKET_HEADER));
        CPacketReader cPacketReader = new CPacketReader(Packet.Buff, num);
        PacketDef.PACKET_HEADER pACKET_HEADER = cPacketReader.Read<PacketDef.PACKET_HEADER>();
        bool result = true;
        FuncPointer value = null;
        // Cmd is cast to the enum without a range check. A value with no entry misses TryGetValue,
        // and result stays true, so the rest of the batch still runs.
        if (m_FuncPointerMap.TryGetValue((PacketDef.EPAKCETCMD)pACKET_HEADER.Cmd, out value))
        {
            result = value(Packet);
            // The buffer returns to the pool right after the handler, whatever it returned. A
            // handler must therefore copy anything it needs and must not keep the CBuffer or its
            // Buff array for later use.
            CBufferPool.g_Instance.Free(Packet);
        }
        return result;
    }

    /// <summary>
    /// Answers a heartbeat by serialising the received struct unchanged with CPacket.PacketToBytes
    /// and sending those bytes back over the current connection.
    /// </summary>
    public bool SynHeartbeat(CBuffer PacketBuff)
    {
        CPacketReader cPacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_HEARTBEAT packet = cPacketReader.Read<PacketDef.SYN_HEARTBEAT>();
        byte[] array = CPacket.PacketToBytes(packet);
        Global.NetworkMgr.Send(array, array.Length, true);
        return true;
    }

    /// <summary>
    /// Releases the LOGIN net lock and records the server type before the account manager is
    /// called. Code reached from Net_SynConnect_Entry or Net_SynConnect_Session therefore already
    /// sees the new ServerType. Server types other than entry and session are only recorded.
    /// </summary>
    public bool SynConnect(CBuffer PacketBuff)
    {
        CPacketReader cPacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_CONNECT sYN_CONNECT = cPacketReader.Read<PacketDef.SYN_CONNECT>();
        Global.AccountManager.AccLog("SynConnect");
        Global.NetworkMgr.NetUnLock(ENET_LOCK.LOGIN);
        Global.NetworkMgr.ServerType = (PacketDataDef.ESERVER_TYPE)sYN_CONNECT.ServerType;
        switch ((PacketDataDef.ESERVER_TYPE)sYN_CONNECT.ServerType)
        {
            case PacketDataDef.ESERVER_TYPE.SERVER_TYPE_ENTRY:
                Global.AccountManager.Net_SynConnect_Entry();
                break;
            case PacketDataDef.ESERVER_TYPE.SERVER_TYPE_SESSION:
                Global.AccountManager.Net_SynConnect_Session();
                break;
        }
        return true;
    }

    /// <summary>
    /// Reply to the server-info request. It re-enables the login button, runs the store-specific
    /// join calls and stops the waiting window. It then either handles an error code or sets up
    /// in-app purchase, stores the token and fills the server-select window with server groups and
    /// characters.
    /// </summary>
    public bool AnsServerInfo(CBuffer PacketBuff)
    {
        CPacketReader cPacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_SERVERINFO aNS_SERVERINFO = cPacketReader.Read<PacketDef.ANS_SERVERINFO>();
        if (Global.WindowMgr.LoginWindow != null)
        {
            Global.WindowMgr.LoginWindow.SetLoginBtnLock(false);
        }
        // bInsert is tested before Rtn. So with bInsert == 1 and a GOOGLE or TSTORE store type,
        // the IgawMgr TryJoin and LoginComplete calls run even when the reply carries an error.
        // Other store types and other bInsert values skip them.
        switch (aNS_SERVERINFO.bInsert)
        {
            case 1:
                switch (Global.GameMgr.m_StoreType)
                {
                    case EPAYMENT_STORE.GOOGLE:
                    case EPAYMENT_STORE.TSTORE:
                        Global.IgawMgr.TryJoin();
                        Global.IgawMgr.LoginComplete();
                        break;
                }
                break;
        }
        Global.WindowMgr.WaitingWindow.Stop();
        // For a negative Rtn the net locks are cleared, and then -1004 shows a box that quits
        // after OK. -1 disconnects with no message. Any other code looks up its error text by
        // absolute value (-7 uses error text 7) and disconnects and quits only when the box
        // reports true. Every error path returns true, so Update does not close the connection
        // itself.
        if (aNS_SERVERINFO.Header.Rtn < 0)
        {
            Global.NetworkMgr.ClearNetLock(true);
            if (aNS_SERVERINFO.Header.Rtn == -1004)
            {
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(95u), EMSG_BOX_STYLE.OK, null, delegate
                {
                    Global.GameMgr.AppliactionQuit();
                });
            }
            else if (aNS_SERVERINFO.Header.Rtn == -1)
            {
                Global.NetworkMgr.Disconnect();
            }
            else
            {
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetErrorText(Math.Abs(aNS_SERVERINFO.Header.Rtn)), EMSG_BOX_STYLE.OK, null, delegate(bool bResult)
                {
                    if (bResult)
                    {
                        Global.NetworkMgr.Disconnect();
                        Global.GameMgr.AppliactionQuit();
                    }
                });
            }
            return true;
        }
        // IAPManager.Create finishes through a callback. The result string "0" is the only success
        // value: it sets IsInit to true. Any other string logs a warning and sets IsInit to false.
        // Later code cannot assume IsInit is set by the time this handler returns.
        Global.IAPManager.Create(aNS_SERVERINFO.KeyId, aNS_SERVERINFO.szKey, delegate(string result)
        {
            if (result != "0")
            {
                Debug.LogWarning("Init Error");
                Global.IAPManager.IsInit = false;
            }
            else
            {
                Global.IAPManager.IsInit = true;
            }
        });
        Global.GameMgr.m_Token = aNS_SERVERINFO.szToken;
        // Variable-length records follow the fixed struct in this order: ServerNum
        // SERVERGROUP_INFO records, then CharacterNum USER_CHARACTERINFO records. The reader moves
        // through them in sequence, so every server record must be read before the first character
        // record.
        PacketDataDef.SERVERGROUP_INFO[] array = null;
        if (aNS_SERVERINFO.ServerNum > 0)
        {
            array = new PacketDataDef.SERVERGROUP_INFO[aNS_SERVERINFO.ServerNum];
            for (int i = 0; i < aNS_SERVERINFO.ServerNum; i++)
            {
                array[i] = cPacketReader.Read<PacketDataDef.SERVERGROUP_INFO>();
                // Server names arrive as Base64 of UTF-16LE bytes. For example, "QQBCAA==" decodes
                // to bytes 41 00 42 00 and then to "AB". A malformed string throws FormatException
                // from Convert.FromBase64String, and nothing here catches it.
                array[i].szName = Encoding.Unicode.GetString(Convert.FromBase64String(array[i].szName));
            }
            // The server count reaches the game config only when m_GameConfig exists and ServerNum
            // is positive; otherwise the stored value is left unchanged.
            if (Global.GameMgr.m_GameConfig != null)
            {
                Global.GameMgr.m_GameConfig.m_GameInfo.m_ServerNum = aNS_SERVERINFO.ServerNum;
            }
        }
        PacketDataDef.USER_CHARACTERINFO[] array2 = null;
        if (aNS_SERVERINFO.CharacterNum > 0)
        {
            array2 = new PacketDataDef.USER_CHARACTERINFO[aNS_SERVERINFO.CharacterNum];
            for (int j = 0; j < aNS_SERVERINFO.CharacterNum; j++)
            {
                array2[j] = cPacketReader.Read<PacketDataDef.USER_CHARACTERINFO>();
            }
        }
        // When ServerNum or CharacterNum is zero, the matching array stays null and is passed to
        // AddServerList as null. The (bool) cast on the window is the Unity object conversion,
        // which is false both for null and for a destroyed window.
        CServerSelectWindow dynamicWindow = Global.WindowMgr.GetDynamicWindow<CServerSelectWindow>(EWINDOW_ID.ServerSelectWindow);
        if ((bool)dynamicWindow)
        {
            dynamicWindow.AddServerList(array, array2);
        }
        return true;
    }

    /// <summary>
    /// The LOGIN lock is released and the waiting window stopped before the packet is read, so they
    /// happen for every outcome of the reply.
    /// </summary>
    public bool AnsServerInfoList(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.LOGIN);
        Global.WindowMgr.WaitingWindow.Stop();
        CPacketReader cPacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_SERVERINFOLIST aNS_SERVERINFOLIST = cPacketReader.Read<PacketDef.ANS_SERVERINFOLIST>();
        // Only a count above 1 reads the SERVER_INFO records. With 0 or 1, nothing past the fixed
        // struct is read. Outside channel-check mode a popup notice is shown; in check mode
        // CheckChannelList receives null.
        if (aNS_SERVERINFOLIST.ServerNum > 1)
        {
            PacketDataDef.SERVER_INFO[] array = new PacketDataDef.SERVER_INFO[aNS_SERVERINFOLIST.ServerNum];
            for (int i = 0; i < aNS_SERVERINFOLIST.ServerNum; i++)
            {
                array[i] = cPacketReader.Read<PacketDataDef.SERVER_INFO>();
            }
            // In channel-check mode the list goes to ChannelMgr and no window is touched.
            // Otherwise the channel window is activated if hidden before the list is added, and
            // nothing happens if the window is not available.
            if (Global.ChannelMgr.m_bCheckChannel)
            {
                Global.ChannelMgr.CheckChannelList(array);
            }
            else
            {
                CChannelWindow dynamicWindow = Global.WindowMgr.GetDynamicWindow<CChannelWindow>(EWINDOW_ID.ChannelWindow);
                if ((bool)dynamicWindow)
                {
                    if (!dynamicWindow.IsActive())
                    {
                        dynamicWindow.SetActiveWindow(true);
                    }
                    dynamicWindow.AddChannelList(array);
                }
            }
        }
        else if (!Global.ChannelMgr.m_bCheckChannel)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(335u));
        }
        else
        {
            Global.ChannelMgr.CheckChannelList(null);
        }
        return true;
    }

    /// <summary>
    /// Reply to a request to enter a server. Depending on Rtn, WaitCount and ServerInfo.Idx, it
    /// shows waiting lines or an error, clears the waiting lines, or switches the connection to the
    /// assigned server.
    /// </summary>
    public bool AnsEnterServer(CBuffer PacketBuff)
    {
        CPacketReader cPacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_ENTERSERVER aNS_ENTERSERVER = cPacketReader.Read<PacketDef.ANS_ENTERSERVER>();
        // A negative Rtn with a nonzero WaitCount is not shown as an error: the count goes to the
        // server-select window as waiting lines, when that window is active. With WaitCount 0, the
        // error text for the absolute value of Rtn is shown instead.
        if (aNS_ENTERSERVER.Header.Rtn < 0)
        {
            Global.WindowMgr.WaitingWindow.Stop();
            if (aNS_ENTERSERVER.WaitCount != 0)
            {
                CServerSelectWindow activeWindow = Global.WindowMgr.GetActiveWindow<CServerSelectWindow>(EWINDOW_ID.ServerSelectWindow);
                if ((bool)activeWindow && activeWindow.IsActive())
                {
                    activeWindow.SetWaitingLines(true, aNS_ENTERSERVER.WaitCount);
                }
                return true;
            }
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetErrorText(Math.Abs(aNS_ENTERSERVER.Header.Rtn)), EMSG_BOX_STYLE.OK);
            return true;
        }
        // A non-negative Rtn with ServerInfo.Idx 0 hides the waiting lines and does not reconnect,
        // so the client stays on the current connection.
        if (aNS_ENTERSERVER.ServerInfo.Idx == 0L)
        {
            Global.WindowMgr.WaitingWindow.Stop();
            CServerSelectWindow activeWindow2 = Global.WindowMgr.GetActiveWindow<CServerSelectWindow>(EWINDOW_ID.ServerSelectWindow);
            if ((bool)activeWindow2 && activeWindow2.IsActive())
            {
                activeWindow2.SetWaitingLines(false, 0u);
            }
            return true;
        }
        // The target server is stored in ChannelMgr before Reconnect, so code that runs on the new
        // connection can read the current server from m_CurServerInfo.
        Global.ChannelMgr.m_CurServerInfo = aNS_ENTERSERVER.ServerInfo;
        Global.NetworkMgr.Reconnect(aNS_ENTERSERVER.ServerInfo.Port, aNS_ENTERSERVER.ServerInfo.szIp);
        return true;
    }

    /// <summary>
    /// Updates the waiting-line count shown in the server-select window. The update is dropped when
    /// that window is not active.
    /// </summary>
    public bool SynEnterServer(CBuffer PacketBuff)
    {
        CPacketReader cPacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_ENTERSERVER sYN_ENTERSERVER = cPacketReader.Read<PacketDef.SYN_ENTERSERVER>();
        CServerSelectWindow activeWindow = Global.WindowMgr.GetActiveWindow<CServerSelectWindow>(EWINDOW_ID.ServerSelectWindow);
        if ((bool)activeWindow && activeWindow.IsActive())
        {
            activeWindow.SetWaitingLines(true, sYN_ENTERSERVER.WaitCount);
        }
        return true;
    }

    /// <summary>
    /// Pushes a single server's state into the open server-select window. A non-negative Rtn
    /// updates the entry, and a negative one removes it.
    /// </summary>
    public bool SynServerState(CBuffer PacketBuff)
    {
        CPacketReader cPacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_SERVERSTATE sYN_SERVERSTATE = cPacketReader.Read<PacketDef.SYN_SERVERSTATE>();
        // Rtn >= 0 updates the entry, after decoding its Base64 UTF-16 name, only when the window
        // is active. Otherwise the name is never decoded. A negative Rtn deletes the entry; if no
        // server is left, a message box quits the application after OK.
        if (sYN_SERVERSTATE.Rtn >= 0)
        {
            CServerSelectWindow activeWindow = Global.WindowMgr.GetActiveWindow<CServerSelectWindow>(EWINDOW_ID.ServerSelectWindow);
            if ((bool)activeWindow && activeWindow.IsActive())
            {
                sYN_SERVERSTATE.ServerInfo.szName = Encoding.Unicode.GetString(Convert.FromBase64String(sYN_SERVERSTATE.ServerInfo.szName));
                activeWindow.UpdateServerState(sYN_SERVERSTATE.ServerInfo);
            }
        }
        else
        {
            CServerSelectWindow activeWindow2 = Global.WindowMgr.GetActiveWindow<CServerSelectWindow>(EWINDOW_ID.ServerSelectWindow);
            if ((bool)activeWindow2 && activeWindow2.IsActive())
            {
                activeWindow2.DeleteServerState(sYN_SERVERSTATE.ServerInfo);
                if (!activeWindow2.IsServerList())
                {
                    Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(97u), EMSG_BOX_STYLE.OK, null, delegate
                    {
                        Global.GameMgr.AppliactionQuit();
                    });
                }
                return true;
            }
        }
        return true;
    }

    /// <summary>
    /// Handles the result of a connection attempt delivered through the queue. The net lock is
    /// cleared before Rtn is looked at.
    /// </summary>
    public bool OnConnect(CBuffer PacketBuff)
    {
        CPacketReader cPacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.USERPACKET_HEADER uSERPACKET_HEADER = cPacketReader.Read<PacketDef.USERPACKET_HEADER>();
        Global.NetworkMgr.ClearNetLock(false);
        // Rtn <= 0 counts as a failed attempt, and TimeOutCount counts consecutive failures.
        // Starting from 0: the first failure makes it 1 and schedules a retry, the second makes it
        // 2 and retries again, the third makes it 3, so a message box quits instead. Any success
        // resets it to 0.
        if (uSERPACKET_HEADER.Rtn <= 0)
        {
            Global.WindowMgr.WaitingWindow.Stop();
            Global.NetworkMgr.TimeOutCount++;
            if (Global.NetworkMgr.TimeOutCount < 3)
            {
                Global.WindowMgr.WaitingWindow.PlayWaitTime(delegate
                {
                    Global.NetworkMgr.Reconnect();
                }, true, true, IGlobal.DataMgr.GetInterFaceText(94u), 2.5f, 5f);
            }
            else
            {
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(96u), EMSG_BOX_STYLE.OK, null, delegate
                {
                    Global.GameMgr.AppliactionQuit();
                });
            }
        }
        else
        {
            Global.NetworkMgr.TimeOutCount = 0;
        }
        return true;
    }

    /// <summary>
    /// Connection-closed handling. It ignores the buffer contents and always stops the waiting
    /// window first.
    /// </summary>
    public bool OnClose(CBuffer PacketBuff)
    {
        Global.WindowMgr.WaitingWindow.Stop();
        // While LoginWindow is still set (AnsLogin clears it on a plain login), a close only leads
        // to a message box that quits the application.
        if (Global.WindowMgr.LoginWindow != null)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(98u), EMSG_BOX_STYLE.OK, null, delegate
            {
                Global.GameMgr.AppliactionQuit();
            });
        }
        else if (!Global.NetworkMgr.OverlapLogin)
        {
            // In game, unless OverlapLogin is set, input is stopped, the game menu hidden, and a
            // YES/NO box at depth 1000 offers going back to login (yes) or quitting (no).
            // SynLogout sets OverlapLogin before it disconnects, so its own quit message is not
            // followed by this box.
            Global.InputMgr.SetInputStop(false, true);
            Global.WindowMgr.HideWindow(EWINDOW_ID.GAMEMENU);
            CMsgBox cMsgBox = Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(100u), EMSG_BOX_STYLE.YESNO, null, delegate(bool bResult)
            {
                if (bResult)
                {
                    Global.ChannelMgr.BackToLogin();
                }
                else
                {
                    Global.GameMgr.AppliactionQuit();
                }
            });
            if ((bool)cMsgBox)
            {
                cMsgBox.SetDepth(1000);
            }
        }
        // Runs for every branch above. Auto-hunting is stopped only when it is active and an
        // AutoManager exists, and the hero always stops moving.
        if (Global.HERO != null)
        {
            if (Global.HERO.ObjectState.IsAutoHunting && (bool)Global.HERO.AutoManager)
            {
                Global.HERO.AutoManager.StopAutoHunting();
            }
            Global.HERO.MoveStop();
        }
        return true;
    }

    /// <summary>
    /// Login reply. The waiting window is stopped and the LOGIN lock released before Rtn is
    /// checked, so a failed login does not leave the UI locked.
    /// </summary>
    public bool AnsLogin(CBuffer PacketBuff)
    {
        Global.WindowMgr.WaitingWindow.Stop();
        Global.NetworkMgr.NetUnLock(ENET_LOCK.LOGIN);
        CPacketReader cPacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_LOGIN aNS_LOGIN = cPacketReader.Read<PacketDef.ANS_LOGIN>();
        // Failure text is built as "<interface text>(<Rtn>)\n<error text of |Rtn|>"; for Rtn -5 it
        // reads "...(-5)\n" followed by error text 5. Returning false makes Update free the rest
        // of the batch and close the connection.
        if (aNS_LOGIN.Header.Rtn < 0)
        {
            string text = string.Format("{0}({1})\n{2}", IGlobal.DataMgr.GetInterFaceText(12045u), aNS_LOGIN.Header.Rtn, IGlobal.DataMgr.GetErrorText(Math.Abs(aNS_LOGIN.Header.Rtn)));
            Global.WindowMgr.CreateMsgBox(text, EMSG_BOX_STYLE.OK);
            return false;
        }
        // The user index is stored first. Then the GCM token is saved only when the option store
        // reports it changed. A Facebook account has its link re-sent only when the stored link
        // differs from the current Facebook user id.
        Global.GameMgr.m_UserIdx = aNS_LOGIN.Idx;
        if (Global.GCM != null && Global.GameMgr.m_Option.IsChangeGCMData(Global.GCM.GCMToken))
        {
            Global.GameMgr.m_Option.SaveDataUseGCMRegID(Global.GCM.GCMToken, true);
        }
        if (Global.GameMgr.m_Option.AccountType == EACCOUNT_TYPE.ACCOUNT_FACEBOOK && Global.GameMgr.m_Option.IsSocialLinkChange(EACCOUNT_TYPE.ACCOUNT_FACEBOOK, Global.FacebookMgr.GetUserID))
        {
            Global.NetworkMgr.ReqUpdateSocialLink(EACCOUNT_TYPE.ACCOUNT_FACEBOOK, Global.FacebookMgr.GetUserID);
        }
        // ConnectServer selects one of three server-switch paths. Each path calls its login
        // continuation, then ChannelMgr.Reset, and then sets the matching loading flag, so the
        // flag is set after the reset rather than before it.
        if (Global.ChannelMgr.ConnectServer == EFromToServer.SessionToInDun)
        {
            Global.InDungeonMgr.AnsLoginInDun();
            Global.ChannelMgr.Reset();
            Global.ChannelMgr.SessionToInDunLoding = true;
        }
        else if (Global.ChannelMgr.ConnectServer == EFromToServer.InDunToSession)
        {
            Global.InDungeonMgr.AnsLoginSession();
            Global.ChannelMgr.Reset();
            Global.ChannelMgr.InDunToSessionLoding = true;
        }
        else if (Global.ChannelMgr.ConnectServer == EFromToServer.SessionToSession)
        {
            Global.ChannelMgr.AnsLoginSession();
            Global.ChannelMgr.Reset();
            Global.ChannelMgr.SessionToSessionLoding = true;
        }
        else
        {
            // On a plain login the server-select window is destroyed, and the login window's
            // GameObject is destroyed and its reference nulled. Later LoginWindow != null checks
            // in AnsServerInfo and OnClose therefore take their in-game paths. Scene index 2 is
            // then loaded.
            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.ServerSelectWindow);
            if (Global.WindowMgr.LoginWindow != null)
            {
                UnityEngine.Object.Destroy(Global.WindowMgr.LoginWindow.gameObject);
                Global.WindowMgr.LoginWindow = null;
            }
            Global.SceneMgr.LoadLevel_Scene(2, false);
        }
        return true;
    }

    /// <summary>
    /// Nothing is read from the buffer. The three server-switch modes each reconnect and return
    /// true before any logout state is touched.
    /// </summary>
    public bool AnsLogout(CBuffer PacketBuff)
    {
        if (Global.ChannelMgr.ConnectServer == EFromToServer.InDunToSession)
        {
            Global.ChannelMgr.InDunToSessionReconnect();
            return true;
        }
        if (Global.ChannelMgr.ConnectServer == EFromToServer.SessionToInDun)
        {
            Global.ChannelMgr.SessionToInDunReconnect();
            return true;
        }
        if (Global.ChannelMgr.ConnectServer == EFromToServer.SessionToSession)
        {
            Global.ChannelMgr.SessionToSessionReconnect();
            return true;
        }
        // For a real logout the stored email is cleared, ESC unlocked and the waiting window
        // stopped. If the option window is active and in logout mode, it finishes the logout.
        // Otherwise the handler returns false, and Update closes the connection.
        GlobalValue.EMail = string.Empty;
        Global.GameMgr.LockESC = false;
        Global.WindowMgr.WaitingWindow.Stop();
        CGameOptionWindow activeWindow = Global.WindowMgr.GetActiveWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
        if ((bool)activeWindow && activeWindow.IsLogOut)
        {
            activeWindow.AnsServerLogOut();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Forced-logout notice. Only a positive Rtn is acted on. Rtn &lt;= 0 returns false, which ends
    /// the batch and closes the connection.
    /// </summary>
    public bool SynLogout(CBuffer PacketBuff)
    {
        CPacketReader cPacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_LOGOUT sYN_LOGOUT = cPacketReader.Read<PacketDef.SYN_LOGOUT>();
        // OverlapLogin is set first so that OnClose skips its own prompt. The message id is 25 +
        // Rtn (Rtn 3 shows interface text 28), and its OK button quits. Hero automation and
        // movement stop, and then the connection is dropped.
        if (sYN_LOGOUT.Rtn > 0)
        {
            Global.NetworkMgr.OverlapLogin = true;
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText((uint)(25 + sYN_LOGOUT.Rtn)), EMSG_BOX_STYLE.OK, null, delegate
            {
                Global.GameMgr.AppliactionQuit();
            });
            if (Global.HERO != null)
            {
                Global.HERO.AutoManager.StopAutoUseItem();
                Global.HERO.AutoManager.StopAutoHunting();
                Global.HERO.MoveStop();
            }
            Global.NetworkMgr.Disconnect();
            return true;
        }
        return false;
    }

    /// <summary>
    /// ESC is unlocked and the waiting window stopped before the reply is read, so both happen on
    /// success and on failure.
    /// </summary>
    public bool AnsChangeUserSite(CBuffer PacketBuff)
    {
        Global.GameMgr.LockESC = false;
        Global.WindowMgr.WaitingWindow.Stop();
        CPacketReader cPacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_CHANGEUSERSITE aNS_CHANGEUSERSITE = cPacketReader.Read<PacketDef.ANS_CHANGEUSERSITE>();
        Global.AccountManager.AccLog("AnsChangeUserSite - " + aNS_CHANGEUSERSITE.Header.Rtn);
        // Negative codes: -1103 shows a fixed interface text and also releases the LOGIN lock,
        // -1104 shows the error text looked up with Rtn itself, and any other code shows a generic
        // interface text. All of them return true and keep the current account settings.
        if (aNS_CHANGEUSERSITE.Header.Rtn < 0)
        {
            if (aNS_CHANGEUSERSITE.Header.Rtn == -1103)
            {
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(129u), EMSG_BOX_STYLE.OK);
                Global.NetworkMgr.NetUnLock(ENET_LOCK.LOGIN);
            }
            else if (aNS_CHANGEUSERSITE.Header.Rtn == -1104)
            {
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetErrorText(aNS_CHANGEUSERSITE.Header.Rtn), EMSG_BOX_STYLE.OK);
            }
            else
            {
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12089u), EMSG_BOX_STYLE.OK);
            }
            return true;
        }
        // On success the new account type is taken from SId, the Facebook session is logged out,
        // the stored social link is cleared, and the game returns to the login screen.
        Global.GameMgr.m_Option.SaveDataAccountType((EACCOUNT_TYPE)aNS_CHANGEUSERSITE.SId, true);
        Global.FacebookMgr.RequestLogout();
        Global.GameMgr.m_Option.SaveSocialLink(EACCOUNT_TYPE.ACCOUNT_NONE, null);
        Global.GameMgr.BackToLogin(true);
        return true;
    }

    /// <summary>
    /// Account deletion reply. A failure message is built as "&lt;interface text&gt; (&lt;error
    /// text&gt;)" with Rtn passed unchanged. On success the option window, when active, finishes
    /// the deletion flow.
    /// </summary>
    public bool AnsDeleteUser(CBuffer PacketBuff)
    {
        Global.GameMgr.LockESC = false;
        Global.WindowMgr.WaitingWindow.Stop();
        CPacketReader cPacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_DELETEUSER aNS_DELETEUSER = cPacketReader.Read<PacketDef.ANS_DELETEUSER>();
        if (aNS_DELETEUSER.Header.Rtn < 0)
        {
            string text = string.Format("{0} ({1})", IGlobal.DataMgr.GetInterFaceText(12045u), IGlobal.DataMgr.GetErrorText(aNS_DELETEUSER.Header.Rtn));
            Global.WindowMgr.CreateMsgBox(text, EMSG_BOX_STYLE.OK);
            return true;
        }
        CGameOptionWindow activeWindow = Global.WindowMgr.GetActiveWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
        if ((bool)activeWindow)
        {
            activeWindow.AnsDestoryAccount();
        }
        return true;
    }

    /// <summary>
    /// On success the current UseGCM option is saved again through SaveDataUseGCM. A failure
    /// changes nothing, and both paths return true.
    /// </summary>
    public bool AnsUpdateUserPush(CBuffer PacketBuff)
    {
        CPacketReader cPacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_UPDATEUSERPUSH aNS_UPDATEUSERPUSH = cPacketReader.Read<PacketDef.ANS_UPDATEUSERPUSH>();
        if (aNS_UPDATEUSERPUSH.Header.Rtn >= 0)
        {
            Global.GameMgr.m_Option.SaveDataUseGCM(Global.GameMgr.m_Option.UseGCM, true);
            return true;
        }
        return true;
    }

    /// <summary>
    /// A failed link logs out of Facebook and clears the stored link. A successful one stores a
    /// Facebook link with the current Facebook user id and refreshes the messenger window if it is
    /// active.
    /// </summary>
    public bool AnsUpdateSocialLink(CBuffer PacketBuff)
    {
        Global.WindowMgr.WaitingWindow.Stop();
        CPacketReader cPacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_UPDATESOCIALLINK aNS_UPDATESOCIALLINK = cPacketReader.Read<PacketDef.ANS_UPDATESOCIALLINK>();
        if (aNS_UPDATESOCIALLINK.Header.Rtn < 0)
        {
            Global.FacebookMgr.RequestLogout();
            Global.GameMgr.m_Option.SaveSocialLink(EACCOUNT_TYPE.ACCOUNT_NONE, null);
        }
        else
        {
            Global.GameMgr.m_Option.SaveSocialLink(EACCOUNT_TYPE.ACCOUNT_FACEBOOK, Global.FacebookMgr.GetUserID);
            CMessengerWindow activeWindow = Global.WindowMgr.GetActiveWindow<CMessengerWindow>(EWINDOW_ID.MessengerWindow);
            if ((UnityEngine.Object)null != (UnityEngine.Object)activeWindow)
            {
                activeWindow.AnsUpdateSocialLink();
            }
        }
        return true;
    }

    /// <summary>
    /// Friend-list page reply. A failure shows the error and ends the request. Otherwise the
    /// maximum is stored, FriendInfoNum records are read and added, and a full page triggers a
    /// request for the next one.
    /// </summary>
    public bool AnsSocialFriendList(CBuffer PacketBuff)
    {
        CPacketReader cPacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_SOCIALFRIENDLIST aNS_SOCIALFRIENDLIST = cPacketReader.Read<PacketDef.ANS_SOCIALFRIENDLIST>();
        if (aNS_SOCIALFRIENDLIST.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(aNS_SOCIALFRIENDLIST.Header.Rtn));
            Global.FriendMgr.EndReqSocialFriendInfo();
        }
        else
        {
            Global.FriendMgr.SocialFriendMax = aNS_SOCIALFRIENDLIST.MaxFriendNum;
            for (int i = 0; i < aNS_SOCIALFRIENDLIST.FriendInfoNum; i++)
            {
                PacketDataDef.USER_SOCIALFRIENDINFO user_SOCIALFRIENDINFO = cPacketReader.Read<PacketDataDef.USER_SOCIALFRIENDINFO>();
                Global.FriendMgr.AddSocialFriendInfo(user_SOCIALFRIENDINFO);
            }
            // Paging stops at the first page that is not full. With PageSize 50: page 0 returns 50
            // entries, so page 1 is requested; page 1 returns 12, so EndReqSocialFriendInfo runs.
            // The next request always asks for 50, and Page + 1 is cast to ushort, so page 65535
            // wraps to 0.
            if (aNS_SOCIALFRIENDLIST.FriendInfoNum >= aNS_SOCIALFRIENDLIST.PageSize)
            {
                Global.NetworkMgr.ReqSocialFriendList((ushort)(aNS_SOCIALFRIENDLIST.Page + 1), 50);
            }
            else
            {
                Global.FriendMgr.EndReqSocialFriendInfo();
            }
        }
        return true;
    }

    /// <summary>
    /// The reply is read, but none of its fields are used. It only stops the waiting window and
    /// refreshes the messenger's social-friend view when the window is active.
    /// </summary>
    public bool AnsInsertSocialFriend(CBuffer PacketBuff)
    {
        Global.WindowMgr.WaitingWindow.Stop();
        CPacketReader cPacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_INSERTSOCIALFRIEND aNS_INSERTSOCIALFRIEND = cPacketReader.Read<PacketDef.ANS_INSERTSOCIALFRIEND>();
        CMessengerWindow activeWindow = Global.WindowMgr.GetActiveWindow<CMessengerWindow>(EWINDOW_ID.MessengerWindow);
        if ((UnityEngine.Object)null != (UnityEngine.Object)activeWindow)
        {
            activeWindow.UpdateSocialFriendUI();
        }
        return true;
    }

    /// <summary>
    /// Three outcomes: a negative Rtn shows the error and refreshes the view, a positive Rtn
    /// records the friend, and Rtn 0 does nothing after stopping the waiting window.
    /// </summary>
    public bool AnsRecvSocialFriendReward(CBuffer PacketBuff)
    {
        Global.WindowMgr.WaitingWindow.Stop();
        CPacketReader cPacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_RECVSOCIALFRIENDREWARD aNS_RECVSOCIALFRIENDREWARD = cPacketReader.Read<PacketDef.ANS_RECVSOCIALFRIENDREWARD>();
        CMessengerWindow activeWindow = Global.WindowMgr.GetActiveWindow<CMessengerWindow>(EWINDOW_ID.MessengerWindow);
        if (aNS_RECVSOCIALFRIENDREWARD.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(aNS_RECVSOCIALFRIENDREWARD.Header.Rtn));
            if ((UnityEngine.Object)null != (UnityEngine.Object)activeWindow)
            {
                activeWindow.UpdateSocialFriendUI();
            }
        }
        else if (aNS_RECVSOCIALFRIENDREWARD.Header.Rtn != 0)
        {
            // C# requires every field of this local struct to be assigned before it is passed on.
            // These three assignments must therefore cover all of USER_SOCIALFRIENDINFO's fields,
            // so a field added to that struct needs a line here. State is set to 2 before the
            // entry is handed to FriendMgr.
            PacketDataDef.USER_SOCIALFRIENDINFO friend;
            friend.SId = aNS_RECVSOCIALFRIENDREWARD.SId;
            friend.szUId = aNS_RECVSOCIALFRIENDREWARD.szUId;
            friend.State = 2;
            Global.FriendMgr.AddSocialFriendInfo(friend);
            if ((UnityEngine.Object)null != (UnityEngine.Object)activeWindow)
            {
                activeWindow.UpdateSocialFriendUI();
            }
        }
        return true;
    }

    /// <summary>
    /// The sync timer is set from the server's SystemTime. The same struct is then sent back with
    /// Header.Cmd changed to 3. Serialisation happens after that change, so the reply carries the
    /// new command value and the original time.
    /// </summary>
    public bool ReqSyncTime(CBuffer PacketBuff)
    {
        CPacketReader cPacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.REQ_SYNCTIME rEQ_SYNCTIME = cPacketReader.Read<PacketDef.REQ_SYNCTIME>();
        CSyncTimer.g_Instance.Set(rEQ_SYNCTIME.SystemTime);
        rEQ_SYNCTIME.Header.Cmd = 3;
        byte[] array = CPacket.PacketToBytes(rEQ_SYNCTIME);
        Global.NetworkMgr.Send(array, array.Length, true);
        return true;
    }

    /// <summary>
    /// Stores the server's SystemTime on the network manager. Nothing else is updated here.
    /// </summary>
    public bool AnsSyncTime(CBuffer PacketBuff)
    {
        CPacketReader cPacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_SYNCTIME aNS_SYNCTIME = cPacketReader.Read<PacketDef.ANS_SYNCTIME>();
        Global.NetworkMgr.SystemTime = aNS_SYNCTIME.SystemTime;
        return true;
    }

    /// <summary>
    /// The packet is read but its fields are not used. The only effect is removing the event
    /// dungeon entries from RightTopWindow when that window is active.
    /// </summary>
    public bool SynEventClear(CBuffer PacketBuff)
    {
        CPacketReader cPacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_EVENTCLEAR sYN_EVENTCLEAR = cPacketReader.Read<PacketDef.SYN_EVENTCLEAR>();
        CRightTopWIndow activeWindow = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
        if ((UnityEngine.Object)null != (UnityEngine.Object)activeWindow)
        {
            activeWindow.RemoveEventIndun();
        }
        return true;
    }

    /// <summary>
    /// Rebuilds the event-dungeon display from scratch: window entries are removed first, then six
    /// blocks are read in a fixed order (dungeon, arena, PvP, guild war, siege war, battle). Each
    /// block's count must match the records actually sent, since every later block is read right
    /// after it.
    /// </summary>
    public bool SynEventList(CBuffer PacketBuff)
    {
        CPacketReader cPacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_EVENTLIST sYN_EVENTLIST = cPacketReader.Read<PacketDef.SYN_EVENTLIST>();
        // The window may be missing. Every use of it is guarded, while InDungeonMgr is updated for
        // every record anyway, so dungeon state stays current even without the window.
        CRightTopWIndow activeWindow = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
        if ((UnityEngine.Object)null != (UnityEngine.Object)activeWindow)
        {
            activeWindow.RemoveEventIndun();
        }
        if (sYN_EVENTLIST.IndunEventInfoNum > 0)
        {
            for (int i = 0; i < sYN_EVENTLIST.IndunEventInfoNum; i++)
            {
                PacketDataDef.INDUNEVENT_INFO iNDUNEVENT_INFO = cPacketReader.Read<PacketDataDef.INDUNEVENT_INFO>();
                Global.InDungeonMgr.AddEventDungeon(iNDUNEVENT_INFO.IndunId, iNDUNEVENT_INFO.State, iNDUNEVENT_INFO.LeftTime);
                if ((UnityEngine.Object)null != (UnityEngine.Object)activeWindow)
                {
                    // Only dungeon events pass ClearCount and MaxClearCount to the window. The
                    // other event kinds below pass 0 for both.
                    activeWindow.AddEventIndun(iNDUNEVENT_INFO.IndunId, iNDUNEVENT_INFO.State, iNDUNEVENT_INFO.LeftTime, iNDUNEVENT_INFO.ClearCount, iNDUNEVENT_INFO.MaxClearCount);
                }
            }
        }
        if (sYN_EVENTLIST.ArenaEventInfoNum > 0)
        {
            // Only the first arena entry is used, and the loop breaks after it. Any further arena
            // entries are read and skipped first, so the PvP entries and every block after them
            // are read from the right place.
            for (int j = 0; j < sYN_EVENTLIST.ArenaEventInfoNum; j++)
            {
                PacketDataDef.ARENAEVENT_INFO aRENAEVENT_INFO = cPacketReader.Read<PacketDataDef.ARENAEVENT_INFO>();
                if (j == 0)
                {
                    Global.InDungeonMgr.AddEventDungeon(aRENAEVENT_INFO.IndunId, aRENAEVENT_INFO.State, aRENAEVENT_INFO.LeftTime);
                    if ((UnityEngine.Object)null != (UnityEngine.Object)activeWindow)
                    {
                        activeWindow.AddEventIndun(aRENAEVENT_INFO.IndunId, aRENAEVENT_INFO.State, aRENAEVENT_INFO.LeftTime, 0u, 0u);
                    }
                    // A nonzero State marks the arena active with its id and lifetime. State 0
                    // sets the id to 0 and marks it inactive but still copies LeftTime.
                    if (aRENAEVENT_INFO.State != 0)
                    {
                        Global.InDungeonMgr.Arena.ArenaId = aRENAEVENT_INFO.IndunId;
                        Global.InDungeonMgr.Arena.ArenaLifeTime = aRENAEVENT_INFO.LeftTime;
                        Global.InDungeonMgr.Arena.IsActiveArena = true;
                    }
                    else
                    {
                        Global.InDungeonMgr.Arena.ArenaId = 0;
                        Global.InDungeonMgr.Arena.IsActiveArena = false;
                        Global.InDungeonMgr.Arena.ArenaLifeTime = aRENAEVENT_INFO.LeftTime;
                    }
                    for (int r = j + 1; r < sYN_EVENTLIST.ArenaEventInfoNum; r++)
                    {
                        cPacketReader.Read<PacketDataDef.ARENAEVENT_INFO>();
                    }
                    break;
                }
            }
        }
        if (sYN_EVENTLIST.PvpEventInfoNum > 0)
        {
            for (int k = 0; k < sYN_EVENTLIST.PvpEventInfoNum; k++)
            {
                PacketDataDef.PVPEVENT_INFO pVPEVENT_INFO = cPacketReader.Read<PacketDataDef.PVPEVENT_INFO>();
                Global.InDungeonMgr.AddEventDungeon(pVPEVENT_INFO.IndunId, pVPEVENT_INFO.State, pVPEVENT_INFO.LeftTime);
                if ((UnityEngine.Object)null != (UnityEngine.Object)activeWindow)
                {
                    activeWindow.AddEventIndun(pVPEVENT_INFO.IndunId, pVPEVENT_INFO.State, pVPEVENT_INFO.LeftTime, 0u, 0u);
                }
            }
        }
        if (sYN_EVENTLIST.GuildWarEventInfoNum > 0)
        {
            for (int l = 0; l < sYN_EVENTLIST.GuildWarEventInfoNum; l++)
            {
                PacketDataDef.GUILDWAREVENT_INFO gUILDWAREVENT_INFO = cPacketReader.Read<PacketDataDef.GUILDWAREVENT_INFO>();
                Global.InDungeonMgr.AddEventDungeon(gUILDWAREVENT_INFO.IndunId, gUILDWAREVENT_INFO.State, gUILDWAREVENT_INFO.LeftTime);
                if ((UnityEngine.Object)null != (UnityEngine.Object)activeWindow)
                {
                    activeWindow.AddEventIndun(gUILDWAREVENT_INFO.IndunId, gUILDWAREVENT_INFO.State, gUILDWAREVENT_INFO.LeftTime, 0u, 0u);
                }
            }
        }
        if (sYN_EVENTLIST.SiegeWarEventInfoNum > 0)
        {
            for (int m = 0; m < sYN_EVENTLIST.SiegeWarEventInfoNum; m++)
            {
                PacketDataDef.SIEGEWAREVENT_INFO sIEGEWAREVENT_INFO = cPacketReader.Read<PacketDataDef.SIEGEWAREVENT_INFO>();
                // A new guild lookup is requested only when the owner guild recorded for this
                // dungeon differs from GuildIdx in the packet. The tax rate and event state are
                // recorded for every siege record either way.
                if (Global.InDungeonMgr.SiegeWar.GetOwnerGuildId(sIEGEWAREVENT_INFO.IndunId) != sIEGEWAREVENT_INFO.GuildIdx)
                {
                    Global.NetworkMgr.ReqSiegeWarEventGuild(sIEGEWAREVENT_INFO.IndunId);
                }
                Global.InDungeonMgr.SiegeWar.AddTaxRate(sIEGEWAREVENT_INFO.IndunId, sIEGEWAREVENT_INFO.TaxRate);
                Global.InDungeonMgr.AddEventDungeon(sIEGEWAREVENT_INFO.IndunId, sIEGEWAREVENT_INFO.State, sIEGEWAREVENT_INFO.LeftTime);
                if ((UnityEngine.Object)null != (UnityEngine.Object)activeWindow)
                {
                    activeWindow.AddEventIndun(sIEGEWAREVENT_INFO.IndunId, sIEGEWAREVENT_INFO.State, sIEGEWAREVENT_INFO.LeftTime, 0u, 0u);
                }
            }
        }
        if (sYN_EVENTLIST.BattleEventInfoNum > 0)
        {
            for (int n = 0; n < sYN_EVENTLIST.BattleEventInfoNum; n++)
            {
                PacketDataDef.BATTLEEVENT_INFO bATTLEEVENT_INFO = cPacketReader.Read<PacketDataDef.BATTLEEVENT_INFO>();
                Global.InDungeonMgr.AddEventDungeon(bATTLEEVENT_INFO.IndunId, bATTLEEVENT_INFO.State, bATTLEEVENT_INFO.LeftTime);
                if ((UnityEngine.Object)null != (UnityEngine.Object)activeWindow)
                {
                    activeWindow.AddEventIndun(bATTLEEVENT_INFO.IndunId, bATTLEEVENT_INFO.State, bATTLEEVENT_INFO.LeftTime, 0u, 0u);
                }
            }
        }
        // UIReset runs once, after all six blocks, so the window redraws only with the complete
        // list.
        if ((UnityEngine.Object)null != (UnityEngine.Object)activeWindow)
        {
            activeWindow.UIReset();
        }
        return true;
    }

    /// <summary>
    /// Adds each server event, passing true, and calls Update_ServerEvent once at the end. An empty
    /// list skips both, so existing events are not re-evaluated.
    /// </summary>
    public bool SynServerEventList(CBuffer PacketBuff)
    {
        CPacketReader cPacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_SERVEREVENTLIST sYN_SERVEREVENTLIST = cPacketReader.Read<PacketDef.SYN_SERVEREVENTLIST>();
        if (sYN_SERVEREVENTLIST.EventInfoNum > 0)
        {
            for (int i = 0; i < sYN_SERVEREVENTLIST.EventInfoNum; i++)
            {
                PacketDataDef.SERVEREVENT_INFO sERVEREVENT_INFO = cPacketReader.Read<PacketDataDef.SERVEREVENT_INFO>();
                Global.EventMgr.AddServerEvent(sERVEREVENT_INFO, true);
            }
            Global.EventMgr.Update_ServerEvent();
        }
        return true;
    }

    /// <summary>
    /// Adds one server event and re-evaluates the event list at once.
    /// </summary>
    public bool SynInsertServerEvent(CBuffer PacketBuff)
    {
        CPacketReader cPacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_INSERTSERVEREVENT sYN_INSERTSERVEREVENT = cPacketReader.Read<PacketDef.SYN_INSERTSERVEREVENT>();
        Global.EventMgr.AddServerEvent(sYN_INSERTSERVEREVENT.EventInfo, true);
        Global.EventMgr.Update_ServerEvent();
        return true;
    }

    /// <summary>
    /// Removes the event with the given index and re-evaluates the list, the same way the insert
    /// handler does after adding.
    /// </summary>
    public bool SynEraseServerEvent(CBuffer PacketBuff)
    {
        CPacketReader cPacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_ERASESERVEREVENT sYN_ERASESERVEREVENT = cPacketReader.Read<PacketDef.SYN_ERASESERVEREVENT>();
        Global.EventMgr.RemoveServerEvent(sYN_ERASESERVEREVENT.EventIdx, true);
        Global.EventMgr.Update_ServerEvent();
        return true;
    }
}
