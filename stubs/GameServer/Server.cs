// The stand-in game server: answers each request of the client with the packet that the client's parser
// for it reads (CRecvParser, CRecvParser_Character), filled from the request and the state. No game rules
// beyond what the answers need; commands it does not know are logged and ignored.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;
using CMD = PacketDef.EPAKCETCMD;       // the receive side's names; the values of GlobalLocal.PACKET_CMD

namespace GameServer
{
    /// <summary>
    /// Result codes as they cross the wire: the negative of the group base plus the member's place in
    /// EERROR_CODE's group (as the client's own comparisons read them: -1004, -1103, -1104, -1204, -1403).
    /// </summary>
    public static class Rtn
    {
        public const short SUCCESS = 0;
        public const short INVALID_SERVER = -1000;
        public const short INVALID_USER = -1100;
        public const short INVALID_UIDORPWD = -1101;
        public const short INVALID_CHARACTERNAME = -1201;
        public const short INVALID_CHARACTERPOS = -1203;         // no free character slot
        public const short NOTFOUND_CHARACTERINFO = -1204;
        public const short ALREADY_EXISTS_CHARACTERNAME = -1222;
    }

    public partial class Server
    {
        /// <summary>Name length the client's create window allows (REQ_INSERTCHARACTER holds 16 characters).</summary>
        private const int NameMin = 2, NameMax = 16;

        /// <summary>The game server's setting for its store, sent in ANS_SERVERINFO (a placeholder: no store answers here).</summary>
        public const string StoreKey = "stand-in-store-key";

        private readonly State m_State;

        public Server(State State)
        {
            m_State = State;
        }

        private static USERPACKET_HEADER Head(CMD Cmd, short Result)
        {
            return new USERPACKET_HEADER { Cmd = (short)Cmd, Rtn = Result };
        }

        public void OnConnect(Link Link)
        {
            Log.Write(Link.Name, "connected");
            lock (m_State.Lock)
                m_Online.Add(Link);
            SYN_CONNECT packet = new SYN_CONNECT();
            packet.Header = Head(CMD.SYN_CONNECT, Rtn.SUCCESS);
            // The client's SynConnect asks for the server list on the entry server and logs in on a channel.
            packet.ServerType = (int)(Link.Channel == null ? ESERVER_TYPE.SERVER_TYPE_ENTRY : ESERVER_TYPE.SERVER_TYPE_SESSION);
            Answer(Link, packet, "type " + packet.ServerType);

            // A channel sets the client's clock (CSyncTimer, milliseconds); the client echoes it back.
            if (Link.Channel != null)
            {
                REQ_SYNCTIME sync = new REQ_SYNCTIME();
                sync.Header.Cmd = (short)CMD.REQ_SYNCTIME;
                sync.SystemTime = (uint)Environment.TickCount;
                Answer(Link, sync, sync.SystemTime.ToString());
            }
        }

        public void OnClose(Link Link)
        {
            Log.Write(Link.Name, "closed");
            lock (m_State.Lock)
            {
                HeroLeaves(Link);
                m_Online.Remove(Link);
                if (Link.Hero != null)
                    FriendOnline(Link.Hero);
            }
        }

        public void OnPacket(Link Link, byte[] Data, int Size)
        {
            CPacketReader reader = new CPacketReader(Data, Size);
            CMD cmd = (CMD)CPacket.BytesToStruct<PACKET_HEADER>(Data).Cmd;
            Log.Write(Link.Name, "<- " + cmd + " (" + Size + " bytes)");
            lock (m_State.Lock)
            {
                switch (cmd)
                {
                    case CMD.SYN_HEARTBEAT: break;
                    case (CMD)3: break;     // the client's echo of REQ_SYNCTIME (CRecvParser.ReqSyncTime)
                    case CMD.REQ_SERVERINFO: ServerInfo(Link, reader.Read<REQ_SERVERINFO>()); break;
                    case CMD.REQ_ENTERSERVER: EnterServer(Link, reader.Read<REQ_ENTERSERVER>()); break;
                    case CMD.REQ_LOGIN: Login(Link, reader); break;
                    case CMD.REQ_LOGOUT: DungeonLogout(Link); Logout(Link); break;
                    case CMD.REQ_SERVERINFOLIST: ServerInfoList(Link); break;
                    case CMD.REQ_CHARACTERLIST: CharacterList(Link, reader.Read<REQ_SELECTCHARACTERLIST>()); break;
                    case CMD.REQ_INSERTCHARACTER: CreateCharacter(Link, reader.Read<REQ_INSERTCHARACTER>()); break;
                    case CMD.REQ_DELETECHARACTER: DeleteCharacter(Link, reader.Read<REQ_DELETECHARACTER>()); break;
                    case CMD.REQ_DELETEUSER: DeleteUser(Link, reader.Read<REQ_DELETEUSER>()); break;
                    case CMD.REQ_CHARACTERINFO: CharacterInfo(Link, reader.Read<REQ_CHARACTERINFO>()); break;
                    case CMD.REQ_ENTERMAP: EnterMap(Link, reader.Read<REQ_ENTERMAP>()); NpcsIn(Link); QuestNpcsIn(Link); AttendList(Link); AchieveList(Link); MonstersIn(Link); GrowthIn(Link); GuildIn(Link); FriendsIn(Link); PlayersIn(Link); DungeonEntered(Link); break;
                    case CMD.REQ_MOVECHARACTER: { REQ_MOVECHARACTER req = reader.Read<REQ_MOVECHARACTER>(); MoveCharacter(Link, req); PlayerMoved(Link, req); DungeonMoved(Link); break; }
                    case CMD.REQ_NPCTALK: { REQ_NPCTALK req = reader.Read<REQ_NPCTALK>(); if (!QuestNpcTalk(Link, req)) NpcTalk(Link, req); break; }
                    case CMD.REQ_ADDQUEST: AddQuest(Link, reader.Read<REQ_ADDQUEST>()); break;
                    case CMD.REQ_QUESTPROCESS: QuestProcess(Link, reader.Read<REQ_QUESTPROCESS>()); break;
                    case CMD.REQ_QUESTREWARD: QuestReward(Link, reader.Read<REQ_QUESTREWARD>()); break;
                    case CMD.REQ_NPCFRIENDSHIP: NpcFriendship(Link, reader.Read<REQ_NPCFRIENDSHIP>()); break;
                    case CMD.REQ_NPCFRIENDSHIPGIFT: NpcFriendshipGift(Link, reader.Read<REQ_NPCFRIENDSHIPGIFT>()); break;
                    case CMD.REQ_NPCFRIENDSHIPREWARD: NpcFriendshipReward(Link, reader.Read<REQ_NPCFRIENDSHIPREWARD>()); break;
                    case CMD.REQ_ATTENDREWARD: AttendReward(Link, reader.Read<REQ_ATTENDREWARD>()); break;
                    case CMD.REQ_RECVCOUPON: RecvCoupon(Link, reader.Read<REQ_RECVCOUPON>()); break;
                    case CMD.REQ_REWARDACHIEVE: RewardAchieve(Link, reader.Read<REQ_REWARDACHIEVE>()); break;
                    case CMD.REQ_EXCHANGEPOINT: ExchangePoint(Link, reader.Read<REQ_EXCHANGEPOINT>()); break;
                    case CMD.REQ_MOVEMAP: MoveMap(Link, reader.Read<REQ_MOVEMAP>()); break;
                    case CMD.REQ_MOVEWORLDMAP: MoveWorldMap(Link, reader.Read<REQ_MOVEWORLDMAP>()); break;
                    case CMD.REQ_EXITMAP: ExitMap(Link); break;
                    case CMD.REQ_EQUIPITEM: EquipItem(Link, reader.Read<REQ_EQUIPITEM>()); break;
                    case CMD.REQ_USEITEM: UseItem(Link, reader.Read<REQ_USEITEM>()); break;
                    case CMD.REQ_MOVEITEM: MoveItem(Link, reader.Read<REQ_MOVEITEM>()); break;
                    case CMD.REQ_REMOVEITEM: RemoveItem(Link, reader.Read<REQ_REMOVEITEM>()); break;
                    case CMD.REQ_EXPANDINVEN: ExpandInven(Link, reader.Read<REQ_EXPANDINVEN>()); break;
                    case CMD.REQ_NPCSHOPITEMLIST: ShopItemList(Link, reader.Read<REQ_NPCSHOPITEMLIST>()); break;
                    case CMD.REQ_BUYITEM: BuyItem(Link, reader.Read<REQ_BUYITEM>()); break;
                    case CMD.REQ_SELLITEM: SellItem(Link, reader); break;
                    case CMD.REQ_UPDATECHARACTEROPTION: UpdateCharacterOption(Link, reader.Read<REQ_UPDATECHARACTEROPTION>()); break;
                    case CMD.REQ_UPDATECHARACTERSTATUS: UpdateCharacterStatus(Link, reader.Read<REQ_UPDATECHARACTERSTATUS>()); break;
                    case CMD.REQ_CHANGEPVPSTATE: ChangePvpState(Link, reader.Read<REQ_CHANGEPVPSTATE>()); break;
                    case CMD.REQ_CHARACTERUSESKILL: UseSkill(Link, reader); break;
                    case CMD.REQ_PICKITEM: PickItem(Link, reader.Read<REQ_PICKITEM>()); break;
                    case CMD.REQ_REVIVE: Revive(Link, reader.Read<REQ_REVIVE>()); break;
                    case CMD.REQ_LEARNSKILL: LearnSkill(Link, reader.Read<REQ_LEARNSKILL>()); break;
                    case CMD.REQ_INITSKILL: InitSkill(Link, reader.Read<REQ_INITSKILL>()); break;
                    case CMD.REQ_CHARACTERRESTEXP: CharacterRestExp(Link, reader.Read<REQ_CHARACTERRESTEXP>()); break;
                    case CMD.REQ_USEPOINT: UsePoint(Link, reader.Read<REQ_USEPOINT>()); break;
                    case CMD.REQ_CHATTINGMSG: Chatting(Link, reader); break;
                    case CMD.REQ_INSERTFRIEND: InsertFriend(Link, reader.Read<REQ_INSERTFRIEND>()); break;
                    case CMD.ANS_INSERTFRIEND: InsertFriendAnswer(Link, reader.Read<ANS_INSERTFRIEND>()); break;
                    case CMD.REQ_DELETEFRIEND: DeleteFriend(Link, reader.Read<REQ_DELETEFRIEND>()); break;
                    case CMD.REQ_JOINPARTY: JoinParty(Link, reader.Read<REQ_JOINPARTY>()); break;
                    case CMD.ANS_JOINPARTY: JoinPartyAnswer(Link, reader.Read<ANS_JOINPARTY>()); break;
                    case CMD.REQ_QUITPARTY: QuitParty(Link, reader.Read<REQ_QUITPARTY>()); break;
                    case CMD.REQ_VIEWCHARACTERINFO: ViewCharacterInfo(Link, reader.Read<REQ_VIEWCHARACTERINFO>()); break;
                    case CMD.REQ_POSTCOUNT: PostCount(Link); break;
                    case CMD.REQ_POSTLIST: PostList(Link, reader.Read<REQ_POSTLIST>()); break;
                    case CMD.REQ_POSTINFO: PostInfo(Link, reader.Read<REQ_POSTINFO>()); break;
                    case CMD.REQ_GET_POSTITEM: GetPostItem(Link, reader.Read<REQ_GET_POSTITEM>()); break;
                    case CMD.REQ_DELETEPOST: DeletePost(Link, reader.Read<REQ_DELETEPOST>()); break;
                    case CMD.REQ_CLEARPOSTLIST: ClearPostList(Link); break;
                    case CMD.REQ_INDUNLIST: IndunList(Link); break;
                    case CMD.REQ_LEVELUP_BOOTY: LevelUpBooty(Link, reader.Read<REQ_LEVELUP_BOOTY>()); break;
                    case CMD.REQ_REGISTERTRANSFORM: RegisterTransform(Link, reader.Read<REQ_REGISTERTRANSFORM>()); break;
                    case CMD.REQ_TRANSFORM: Transform(Link); break;
                    case CMD.REQ_GACHAITEM: GachaItem(Link, reader.Read<REQ_GACHAITEM>()); break;
                    case CMD.REQ_REGISTERQUICKSLOTLIST: RegisterQuickSlotList(Link, reader); break;
                    case CMD.REQ_EQUIP_WING: EquipWing(Link, reader.Read<REQ_EQUIP_WING>()); break;
                    case CMD.REQ_GROWINGUP_WING: GrowingUpWing(Link, reader.Read<REQ_GROWINGUP_WING>()); break;
                    case CMD.REQ_CHANGE_WING_COSTUME: ChangeWingCostume(Link, reader.Read<REQ_CHANGE_WING_COSTUME>()); break;
                    case CMD.REQ_BUY_WING_COSTUME: BuyWingCostume(Link, reader.Read<REQ_BUY_WING_COSTUME>()); break;
                    case CMD.REQ_CREATEGUILD: CreateGuild(Link, reader.Read<REQ_CREATEGUILD>()); break;
                    case CMD.REQ_GUILDINFO: GuildInfo(Link, reader.Read<REQ_GUILDINFO>()); break;
                    case CMD.REQ_GUILDLIST: GuildList(Link, reader.Read<REQ_GUILDLIST>()); break;
                    case CMD.REQ_JOINWAITGUILDINFO: JoinWaitGuildInfo(Link); break;
                    case CMD.REQ_JOINGUILD: JoinGuild(Link, reader.Read<REQ_JOINGUILD>()); break;
                    case CMD.REQ_CANCELJOINGUILD: CancelJoinGuild(Link, reader.Read<REQ_CANCELJOINGUILD>()); break;
                    case CMD.REQ_GUILDWAITLIST: GuildWaitList(Link, reader.Read<REQ_GUILDWAITLIST>()); break;
                    case CMD.REQ_ACCEPTJOINGUILD: AcceptJoinGuild(Link, reader.Read<REQ_ACCEPTJOINGUILD>()); break;
                    case CMD.REQ_INVITEGUILD: InviteGuild(Link, reader.Read<REQ_INVITEGUILD>()); break;
                    case CMD.ANS_INVITEGUILD: InviteGuildAnswer(Link, reader.Read<ANS_INVITEGUILD>()); break;
                    case CMD.REQ_GUILDRECRUITINFO: GuildRecruitInfo(Link); break;
                    case CMD.REQ_SETGUILDRECRUIT: SetGuildRecruit(Link, reader.Read<REQ_SETGUILDRECRUIT>()); break;
                    case CMD.REQ_GUILDHISTORYLIST: GuildHistoryList(Link, reader.Read<REQ_GUILDHISTORYLIST>()); break;
                    case CMD.REQ_QUITGUILD: QuitGuild(Link); break;
                    case CMD.REQ_REJECTGUILDMEMBER: RejectGuildMember(Link, reader.Read<REQ_REJECTGUILDMEMBER>()); break;
                    case CMD.REQ_DELETEGUILD: DeleteGuild(Link); break;
                    case CMD.REQ_GUILDCONTRIBSTATE: GuildContribState(Link); break;
                    case CMD.REQ_GUILDCONTRIB: GuildContrib(Link, reader.Read<REQ_GUILDCONTRIB>()); break;
                    case CMD.REQ_SETGUILDNOTICE: SetGuildNotice(Link, reader.Read<REQ_SETGUILDNOTICE>()); break;
                    case CMD.REQ_SETGUILDRECRUITMSG: SetGuildRecruitMsg(Link, reader.Read<REQ_SETGUILDRECRUITMSG>()); break;
                    case CMD.REQ_CHANGEGUILDPOSITION: ChangeGuildPosition(Link, reader.Read<REQ_CHANGEGUILDPOSITION>()); break;
                    case CMD.REQ_CHANGEGUILDMASTER: ChangeGuildMaster(Link, reader.Read<REQ_CHANGEGUILDMASTER>()); break;
                    default:
                        if (!WorkshopPacket(Link, cmd, reader) && !OnDungeonPacket(Link, cmd, reader) && !OnShopPacket(Link, cmd, reader) && !OnGuildPartPacket(Link, cmd, reader))
                            Log.Write(Link.Name, "   not answered: " + cmd);
                        break;
                }
            }
        }

        private static void Answer<T>(Link Link, T Packet, string Note) where T : struct
        {
            byte[] data = CPacket.PacketToBytes(Packet);
            Link.Send(data, data.Length);
            Log.Write(Link.Name, "-> " + (CMD)BitConverter.ToInt16(data, 0) + " " + Note);
        }

        /// <summary>Adds Amount (less than 0: takes it) to one of the hero's points and sends the balance (SYN_UPDATEPOINT).</summary>
        private static void AddPoint(Link Link, ushort Type, long Amount)
        {
            Character c = Link.Hero;
            c.Points[Type] = c.Point(Type) + Amount;
            SYN_UPDATEPOINT point = new SYN_UPDATEPOINT();
            point.Header = Head(CMD.SYN_UPDATEPOINT, Rtn.SUCCESS);
            point.Type = Type;
            point.Balance = c.Point(Type);
            point.Log = (ushort)ENPOINT_TYPE.NPOINT_PVPREWARD + 1;    // none of the reward logs the client shows a box for
            Answer(Link, point, "point " + Type + " " + point.Balance);
        }

        /// <summary>As CNetworkManager.GetPwd: the MD5 of the id as lower-case hex.</summary>
        private static string Pwd(string Id)
        {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(Id));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }

        //------------------------------------------------------------------ entry server

        /// <summary>
        /// REQ_SERVERINFO → ANS_SERVERINFO, then the server groups (names as Base64 of UTF-16, as the
        /// parser decodes them) and the account's characters in all groups.
        /// </summary>
        private void ServerInfo(Link Link, REQ_SERVERINFO Req)
        {
            ANS_SERVERINFO ans = new ANS_SERVERINFO();
            ans.szKey = StoreKey;
            ans.szToken = string.Empty;
            if (string.IsNullOrEmpty(Req.szUId) || Req.szPwd != Pwd(Req.szUId))
            {
                ans.Header = Head(CMD.ANS_SERVERINFO, Rtn.INVALID_UIDORPWD);
                Answer(Link, ans, "rtn " + ans.Header.Rtn);
                return;
            }

            bool inserted;
            Account account = m_State.GetAccount(Req.SId, Req.szUId, out inserted);
            Link.Account = account;
            List<Character> characters = m_State.CharactersOf(account, -1);

            ans.Header = Head(CMD.ANS_SERVERINFO, Rtn.SUCCESS);
            ans.bInsert = (byte)(inserted ? 1 : 0);
            ans.szToken = account.Token;
            ans.ServerNum = (ushort)m_State.Groups.Count;
            ans.CharacterNum = (ushort)characters.Count;

            CPacketWriter writer = new CPacketWriter();
            writer.Write(ans);
            foreach (Group group in m_State.Groups)
            {
                SERVERGROUP_INFO info = new SERVERGROUP_INFO();
                info.GrpId = group.GrpId;
                info.szName = Convert.ToBase64String(Encoding.Unicode.GetBytes(group.Name));
                writer.Write(info);
            }
            foreach (Character c in characters)
            {
                USER_CHARACTERINFO info = new USER_CHARACTERINFO();
                info.GrpId = c.GrpId;
                info.Idx = c.Idx;
                info.szName = c.Name;
                info.Lev = c.Lev;
                writer.Write(info);
            }
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_SERVERINFO rtn 0 account " + account.Idx + (inserted ? " (new)" : "") + ", " + ans.ServerNum + " groups, " + ans.CharacterNum + " characters");
        }

        /// <summary>
        /// REQ_ENTERSERVER → ANS_ENTERSERVER with the group's first channel, which the client then
        /// connects to. Group 0 (the waiting button) answers with no server.
        /// </summary>
        private void EnterServer(Link Link, REQ_ENTERSERVER Req)
        {
            ANS_ENTERSERVER ans = new ANS_ENTERSERVER();
            ans.ServerInfo.szIp = string.Empty;
            Group group = m_State.FindGroup(Req.GrpId);
            if (Req.GrpId != 0 && group == null)
            {
                ans.Header = Head(CMD.ANS_ENTERSERVER, Rtn.INVALID_SERVER);
            }
            else
            {
                ans.Header = Head(CMD.ANS_ENTERSERVER, Rtn.SUCCESS);
                if (group != null)
                    ans.ServerInfo = Info(group.Channels[0]);
            }
            Answer(Link, ans, "group " + Req.GrpId + " rtn " + ans.Header.Rtn + " port " + ans.ServerInfo.Port);
        }

        private static SERVER_INFO Info(Channel Channel)
        {
            SERVER_INFO info = new SERVER_INFO();
            info.Idx = Channel.Idx;
            info.szIp = State.Ip;
            info.Port = Channel.Port;
            return info;
        }

        //------------------------------------------------------------------ channel (session) server

        /// <summary>
        /// REQ_LOGIN (then USER_PROFILE and USER_PUSHINFO when its flags say so) → ANS_LOGIN with the
        /// account's index.
        /// </summary>
        private void Login(Link Link, CPacketReader Reader)
        {
            REQ_LOGIN req = Reader.Read<REQ_LOGIN>();
            if (req.bUserProfile == 1)
                Reader.Read<USER_PROFILE>();
            if (req.bUserPushInfo == 1)
                Reader.Read<USER_PUSHINFO>();

            ANS_LOGIN ans = new ANS_LOGIN();
            if (string.IsNullOrEmpty(req.szUId))
            {
                ans.Header = Head(CMD.ANS_LOGIN, Rtn.INVALID_UIDORPWD);
            }
            else
            {
                bool inserted;
                Account account = m_State.GetAccount(req.SId, req.szUId, out inserted);
                account.Language = req.Language;
                Link.Account = account;
                ans.Header = Head(CMD.ANS_LOGIN, Rtn.SUCCESS);
                ans.Idx = account.Idx;
            }
            Answer(Link, ans, "account " + ans.Idx + " rtn " + ans.Header.Rtn);
        }

        /// <summary>REQ_LOGOUT → ANS_LOGOUT (a bare header); the client then closes or changes channel.</summary>
        private void Logout(Link Link)
        {
            HeroLeaves(Link);
            Character c = Link.Hero;
            Link.Hero = null;
            if (c != null)
                FriendOnline(c);
            Answer(Link, Head(CMD.ANS_LOGOUT, Rtn.SUCCESS), "");
        }

        /// <summary>REQ_SERVERINFOLIST → ANS_SERVERINFOLIST, then the channels of this link's group.</summary>
        private void ServerInfoList(Link Link)
        {
            List<Channel> channels = Link.Channel != null ? Link.Channel.Group.Channels : new List<Channel>();
            ANS_SERVERINFOLIST ans = new ANS_SERVERINFOLIST();
            ans.Header = Head(CMD.ANS_SERVERINFOLIST, Rtn.SUCCESS);
            ans.ServerNum = (ushort)channels.Count;
            CPacketWriter writer = new CPacketWriter();
            writer.Write(ans);
            foreach (Channel channel in channels)
                writer.Write(Info(channel));
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_SERVERINFOLIST " + ans.ServerNum + " channels");
        }

        /// <summary>The result that a character request gets when the link has no login or no group.</summary>
        private static short CheckSession(Link Link)
        {
            if (Link.Channel == null)
                return Rtn.INVALID_SERVER;
            if (Link.Account == null)
                return Rtn.INVALID_USER;
            return Rtn.SUCCESS;
        }

        /// <summary>
        /// REQ_CHARACTERLIST → ANS_CHARACTERLIST (ANS_SELECTCHARACTERLIST), then the account's
        /// characters in this group; no item or wing records yet.
        /// </summary>
        private void CharacterList(Link Link, REQ_SELECTCHARACTERLIST Req)
        {
            ANS_SELECTCHARACTERLIST ans = new ANS_SELECTCHARACTERLIST();
            ans.Header = Head(CMD.ANS_CHARACTERLIST, CheckSession(Link));
            List<Character> characters = ans.Header.Rtn < 0 ? new List<Character>() : m_State.CharactersOf(Link.Account, Link.Channel.Group.GrpId);
            ans.CharacterNum = (ushort)characters.Count;

            CPacketWriter writer = new CPacketWriter();
            writer.Write(ans);
            foreach (Character c in characters)
            {
                CHARACTERLIST_INFO info = new CHARACTERLIST_INFO();
                info.Idx = c.Idx;
                info.szName = c.Name;
                info.Race = c.Race;
                info.Class = c.Class;
                info.Gender = c.Gender;
                info.Hair = c.Hair;
                info.Face = c.Face;
                info.Lev = c.Lev;
                info.Options = c.Options;
                writer.Write(info);
            }
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_CHARACTERLIST rtn " + ans.Header.Rtn + ", " + ans.CharacterNum + " characters");
        }

        /// <summary>
        /// REQ_INSERTCHARACTER → ANS_CREATECHARACTER (ANS_INSERTCHARACTER): an empty, too short or too
        /// long name, a name taken in this group, or a full slot list is refused with its code.
        /// </summary>
        private void CreateCharacter(Link Link, REQ_INSERTCHARACTER Req)
        {
            string name = (Req.szName ?? string.Empty).Trim();
            short result = CheckSession(Link);
            if (result == Rtn.SUCCESS)
            {
                int grpId = Link.Channel.Group.GrpId;
                if (name.Length < NameMin || name.Length > NameMax)
                    result = Rtn.INVALID_CHARACTERNAME;
                else if (m_State.NameTaken(grpId, name))
                    result = Rtn.ALREADY_EXISTS_CHARACTERNAME;
                else if (m_State.CharactersOf(Link.Account, grpId).Count >= State.MaxCharacters)
                    result = Rtn.INVALID_CHARACTERPOS;
            }

            ANS_INSERTCHARACTER ans = new ANS_INSERTCHARACTER();
            ans.Header = Head(CMD.ANS_CREATECHARACTER, result);
            if (result == Rtn.SUCCESS)
            {
                ans.bFirst = (byte)(m_State.CharactersOf(Link.Account, -1).Count == 0 ? 1 : 0);
                Character c = m_State.AddCharacter(Link.Account, Link.Channel.Group.GrpId);
                c.Name = name;
                c.Race = Req.Race;
                c.Class = (ushort)Req.Class;
                c.Gender = Req.Gender;
                c.Country = Req.Country;
                c.Hair = Req.Hair;
                c.Face = (ushort)Req.Face;
                GiveStarterItems(c);
                GiveWorkshopItems(c);
                GivePets(c);
            }
            Answer(Link, ans, "'" + name + "' rtn " + result);
        }

        /// <summary>REQ_DELETECHARACTER → ANS_DELETECHARACTER; a character not in this account and group is not found.</summary>
        private void DeleteCharacter(Link Link, REQ_DELETECHARACTER Req)
        {
            short result = CheckSession(Link);
            if (result == Rtn.SUCCESS)
            {
                Character c = m_State.FindCharacter(Link.Account, Link.Channel.Group.GrpId, Req.Idx);
                if (c == null)
                    result = Rtn.NOTFOUND_CHARACTERINFO;
                else
                    m_State.Characters.Remove(c);
            }
            ANS_DELETECHARACTER ans = new ANS_DELETECHARACTER();
            ans.Header = Head(CMD.ANS_DELETECHARACTER, result);
            Answer(Link, ans, "idx " + Req.Idx + " rtn " + result);
        }

        /// <summary>
        /// REQ_DELETEUSER → ANS_DELETEUSER: the account and its characters in all groups are deleted when the request's
        /// check value is the account id's (as REQ_SERVERINFO's); else INVALID_UIDORPWD.
        /// </summary>
        private void DeleteUser(Link Link, REQ_DELETEUSER Req)
        {
            short result = CheckSession(Link);
            if (result == Rtn.SUCCESS && Req.szPwd != Pwd(Link.Account.UId))
                result = Rtn.INVALID_UIDORPWD;
            if (result == Rtn.SUCCESS)
            {
                m_State.Characters.RemoveAll(c => c.AccountIdx == Link.Account.Idx);
                m_State.Accounts.Remove(Link.Account);
            }
            Answer(Link, Head(CMD.ANS_DELETEUSER, result), "rtn " + result);
        }

        /// <summary>
        /// REQ_CHARACTERINFO → ANS_CHARACTERINFO: the chosen character enters; no item, point, skill or
        /// other records follow yet (their counts are 0).
        /// </summary>
        private void CharacterInfo(Link Link, REQ_CHARACTERINFO Req)
        {
            short result = CheckSession(Link);
            Character c = null;
            if (result == Rtn.SUCCESS)
            {
                c = m_State.FindCharacter(Link.Account, Link.Channel.Group.GrpId, Req.CharacterIdx);
                if (c == null)
                    result = Rtn.NOTFOUND_CHARACTERINFO;
            }

            ANS_CHARACTERINFO ans = new ANS_CHARACTERINFO();
            ans.Header = Head(CMD.ANS_CHARACTERINFO, result);
            ans.CharacterInfo.szName = string.Empty;
            if (c != null)
            {
                GrowthInfo(c, ref ans);
                Link.Hero = c;
                ans.CharacterInfo = Info(c);
                ans.InvenMaxSize = c.InvenMaxSize;
                ans.WareHouseMaxSize = c.WarehouseMaxSize;
                Fighter fighter = FighterOf(c);
                if (fighter.Dead)
                    fighter.Hp = Combat.HeroMaxHp;      // a hero that left dead comes back whole
                ans.CharacterInfo.CurHp = fighter.Hp;
                ans.SkillNum = (ushort)(1 + c.Skills.Count);
                ans.QuickSlotNum = (ushort)(1 + c.AstraSlots.Count);
            }
            AnswerCharacterInfo(Link, ans, c, "idx " + Req.CharacterIdx + " rtn " + result + (c != null ? " field " + c.FieldId : ""), c != null ? m_State.GuildOf(c) : null);
        }

        private static CHARACTER_INFO Info(Character c)
        {
            CHARACTER_INFO info = new CHARACTER_INFO();
            info.Idx = c.Idx;
            info.Id = (uint)c.Idx;
            info.szName = c.Name;
            info.Race = c.Race;
            info.Class = c.Class;
            info.Gender = c.Gender;
            info.Country = c.Country;
            info.Hair = c.Hair;
            info.Face = c.Face;
            info.Lev = c.Lev;
            info.CurHp = info.MaxHp = 100;
            info.CurMp = info.MaxMp = 100;
            info.CurTp = c.Tp;
            info.MaxTp = Levels.MaxTp;
            info.MaxExp = Levels.Need(c.Lev);
            info.Exp = c.Exp;
            info.TransformId = c.TransformId;
            info.Options = c.Options;
            info.PvpState = c.PvpState;
            info.FieldId = c.FieldId;
            info.MoveSpeed = 5.0f;
            info.AttackSpeed = 1.0f;
            info.Size = 1.0f;
            info.PosX = info.DestPosX = c.PosX;
            info.PosY = info.DestPosY = c.PosY;
            info.DirX = c.DirX;
            info.DirY = c.DirY;
            info.DestCellIdx = -1;
            return info;
        }

        /// <summary>REQ_ENTERMAP → ANS_ENTERMAP with the entered character's position and direction.</summary>
        private void EnterMap(Link Link, REQ_ENTERMAP Req)
        {
            ANS_ENTERMAP ans = new ANS_ENTERMAP();
            Character c = Link.Hero;
            ans.Header = Head(CMD.ANS_ENTERMAP, c == null ? Rtn.NOTFOUND_CHARACTERINFO : Rtn.SUCCESS);
            if (c != null)
            {
                ans.PosX = c.PosX;
                ans.PosY = c.PosY;
                ans.DirX = (int)c.DirX;
                ans.DirY = (int)c.DirY;
            }
            Answer(Link, ans, "rtn " + ans.Header.Rtn);
        }

        /// <summary>REQ_EXITMAP → ANS_EXITMAP: the hero leaves the field for the character select (its friends learn it).</summary>
        private void ExitMap(Link Link)
        {
            ANS_EXITMAP ans = new ANS_EXITMAP();
            ans.Header = Head(CMD.ANS_EXITMAP, Link.Hero == null ? Rtn.NOTFOUND_CHARACTERINFO : Rtn.SUCCESS);
            HeroLeaves(Link);
            Character c = Link.Hero;
            Link.Hero = null;
            Answer(Link, ans, "rtn " + ans.Header.Rtn);
            if (c != null)
                FriendOnline(c);
        }
    }
}
