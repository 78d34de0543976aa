// The stand-in game server, the other players in the field: the heroes entered in one field of one channel
// are told of each other (SYN_CHARACTERIN with the hero's worn items, guild and wing, as its own character info holds
// them) when one enters the field, of its leaving (SYN_CHARACTEROUT: it enters another field, returns to the select,
// logs out or disconnects) and of each move it makes there (SYN_MOVECHARACTER). In a field of fielddef PvpType 1 the hero
// changes its PK mode (REQ_CHANGEPVPSTATE: ANS_CHANGEPVPSTATE to it, SYN_CHANGEPVPSTATE to the heroes there), which its
// character info carries, and entering another field puts it back in peace; a strike on another hero there is combat's
// (Server.Combat.cs).
using System.Collections.Generic;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;
using CMD = PacketDef.EPAKCETCMD;

namespace GameServer
{
    public partial class Character
    {
        /// <summary>The PK mode (CHARACTER_INFO.PvpState, EOBJECT_PVPSTATE): 0, peace, until it is changed in a PvP field.</summary>
        public byte PvpState;
    }

    public partial class Server
    {
        private const short INVALID_PVPSTATE = -2500;

        /// <summary>The field in which each link's hero was shown to the others, kept under the state's lock.</summary>
        private readonly Dictionary<Link, ushort> m_Shown = new Dictionary<Link, ushort>();

        /// <summary>The links whose heroes are shown in a field (not a dungeon's).</summary>
        private List<Link> InFields()
        {
            return new List<Link>(m_Shown.Keys).FindAll(l => l.Hero != null && FindDungeon(l.Hero.FieldId) == null);
        }

        /// <summary>The other links whose heroes are shown in the same field of the same channel as this link's.</summary>
        private List<Link> InSight(Link Link)
        {
            List<Link> links = new List<Link>();
            ushort field;
            if (m_Shown.TryGetValue(Link, out field))
                foreach (KeyValuePair<Link, ushort> s in m_Shown)
                    if (s.Key != Link && s.Value == field && s.Key.Channel == Link.Channel)
                        links.Add(s.Key);
            return links;
        }

        /// <summary>After ANS_ENTERMAP: the hero leaves the field it was shown in; outside a PvP field it is back in peace
        /// (ANS_CHANGEPVPSTATE, as the client reads its own mode); it and the heroes of its field are shown to each other.</summary>
        private void PlayersIn(Link Link)
        {
            PlayerOut(Link);
            if (Link.Hero == null)
                return;
            if (Link.Hero.PvpState != (byte)EOBJECT_PVPSTATE.PVP_FREE && CheckChangePvpState(Link.Hero) != Rtn.SUCCESS)
                Answer(Link, new ANS_CHANGEPVPSTATE { Header = Head(CMD.ANS_CHANGEPVPSTATE, Rtn.SUCCESS), PvpState = Link.Hero.PvpState = (byte)EOBJECT_PVPSTATE.PVP_FREE }, "mode 0 outside a PvP field");
            m_Shown[Link] = Link.Hero.FieldId;
            foreach (Link l in InSight(Link))
            {
                PlayerIn(l, Link.Hero);
                PlayerIn(Link, l.Hero);
            }
        }

        /// <summary>SYN_CHARACTERIN: the hero c as another player sees it, with its guild, its worn items and its wing.</summary>
        private void PlayerIn(Link To, Character c)
        {
            Guild guild = m_State.GuildOf(c);
            List<ITEM_INFO> worn = c.Items.FindAll(i => i.Pos < Character.BagStart);
            SYN_CHARACTERIN syn = new SYN_CHARACTERIN();
            syn.Header = Head(CMD.SYN_CHARACTERIN, Rtn.SUCCESS);
            syn.CharacterInfo = Info(c);
            syn.CharacterInfo.CurHp = FighterOf(c).Hp;
            syn.CharacterInfo.State = (byte)(FighterOf(c).Dead ? StateDie : StateAlive);
            syn.bGuildInfo = (byte)(guild != null ? 1 : 0);
            syn.EquipItemNum = (ushort)worn.Count;
            syn.bWingInfo = 1;
            CPacketWriter writer = new CPacketWriter();
            writer.Write(syn);
            if (guild != null)
                writer.Write(new CHARACTER_GUILDINFO { GuildIdx = guild.Idx, szGuildName = guild.Name });
            foreach (ITEM_INFO i in worn)
                writer.Write(new EQUIPITEM_INFO { ItemId = i.ItemId, Enhanced = i.Enhanced });
            WriteGrowthWing(writer, c);
            To.Send(writer);
            Log.Write(To.Name, "-> SYN_CHARACTERIN '" + c.Name + "' at " + c.PosX + ", " + c.PosY + ", " + worn.Count + " worn");
        }

        /// <summary>The hero leaves the field it was shown in: SYN_CHARACTEROUT to the heroes there.</summary>
        private void PlayerOut(Link Link)
        {
            foreach (Link l in InSight(Link))
                Answer(l, new SYN_CHARACTEROUT { Header = Head(CMD.SYN_CHARACTEROUT, Rtn.SUCCESS), Id = (uint)Link.Hero.Idx }, "'" + Link.Hero.Name + "'");
            m_Shown.Remove(Link);
        }

        /// <summary>Whether the hero may change its PK mode: only in a field of fielddef PvpType 1.</summary>
        public static short CheckChangePvpState(Character c)
        {
            SFieldDEF? field = Data.Tables.GetFieldDef(c.FieldId);
            return field != null && field.Value.PvpType == 1 ? Rtn.SUCCESS : INVALID_PVPSTATE;
        }

        /// <summary>REQ_CHANGEPVPSTATE → ANS_CHANGEPVPSTATE with the new mode, and SYN_CHANGEPVPSTATE to the heroes shown in its
        /// field; outside a PvP field the client's code.</summary>
        private void ChangePvpState(Link Link, REQ_CHANGEPVPSTATE Req)
        {
            Character c = Link.Hero;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : CheckChangePvpState(c);
            if (result == Rtn.SUCCESS)
                c.PvpState = Req.PvpState;
            Answer(Link, new ANS_CHANGEPVPSTATE { Header = Head(CMD.ANS_CHANGEPVPSTATE, result), PvpState = Req.PvpState }, "mode " + Req.PvpState + " rtn " + result);
            if (result != Rtn.SUCCESS)
                return;
            SYN_CHANGEPVPSTATE syn = new SYN_CHANGEPVPSTATE { Header = Head(CMD.SYN_CHANGEPVPSTATE, Rtn.SUCCESS), Id = (uint)c.Idx, PvpState = c.PvpState };
            foreach (Link l in InSight(Link))
                Answer(l, syn, "'" + c.Name + "' mode " + syn.PvpState);
        }

        /// <summary>After ANS_MOVECHARACTER: a move taken in the field where the hero is shown goes to the heroes there.</summary>
        private void PlayerMoved(Link Link, REQ_MOVECHARACTER Req)
        {
            Character c = Link.Hero;
            ushort field;
            if (c == null || !m_Shown.TryGetValue(Link, out field) || field != c.FieldId || c.PosX != Req.DestPosX || c.PosY != Req.DestPosY)
                return;
            SYN_MOVECHARACTER syn = new SYN_MOVECHARACTER();
            syn.Header = Head(CMD.SYN_MOVECHARACTER, Rtn.SUCCESS);
            syn.Id = (uint)c.Idx;
            syn.PosX = Req.PosX;
            syn.PosY = Req.PosY;
            syn.DestPosX = Req.DestPosX;
            syn.DestPosY = Req.DestPosY;
            syn.CellIdx = Req.CellIdx;
            syn.DestCellIdx = Req.DestCellIdx;
            foreach (Link l in InSight(Link))
                Answer(l, syn, "'" + c.Name + "' to " + syn.DestPosX + ", " + syn.DestPosY);
        }
    }
}
