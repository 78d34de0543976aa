// The stand-in game server, the field: the portal NPCs that a field holds when the hero enters it, moving on
// the field, talking to a portal NPC and the move to another field that a portal or the map's field buttons ask for.
// It knows the fields and the portal of the client's data rows (fielddef, npcdef, npcportal) by the few facts its
// answers need, and places the portal NPC where the client's regen data puts it; no game rules beyond them (a move is
// taken as done at once).
using System;
using PacketDataDef;
using PacketDef;
using CMD = PacketDef.EPAKCETCMD;

namespace GameServer
{
    public partial class Server
    {
        // EERROR_CODE's members as they cross the wire (see Rtn).
        private const short INVALID_CHARACTERPOS = -1203;
        private const short INVALID_MAP = -1300;
        private const short INVALID_NPC = -1400;
        private const short INVALID_PORTALINFO = -1401;
        private const short OUTOFSIGHT_NPC = -1408;

        /// <summary>A field: its size (SFieldDEF.SizeX/SizeY) and where one arrives on it from the map.</summary>
        private struct FieldInfo
        {
            public ushort Id;
            public float SizeX, SizeY;
            public float PosX, PosY;
        }

        /// <summary>A portal NPC on a field (NPC_INFO.Race is its SNpcDEF row) and where it takes the hero.</summary>
        private struct PortalInfo
        {
            public uint NpcId;
            public ushort NpcDefId;
            public ushort FieldId;
            public float PosX, PosY;
            public ushort ToFieldId;
            public float ToPosX, ToPosY;
        }

        private static readonly FieldInfo[] Fields =
        {
            new FieldInfo { Id = 1000, SizeX = 64, SizeY = 64, PosX = 8, PosY = 8 },
            new FieldInfo { Id = 1001, SizeX = 64, SizeY = 64, PosX = 8, PosY = 56 },
            new FieldInfo { Id = 2000, SizeX = 64, SizeY = 64, PosX = 8, PosY = 8 },       // dungeon 2000 (Server.Dungeons.cs)
            new FieldInfo { Id = 2100, SizeX = 64, SizeY = 64, PosX = 32, PosY = 32 },     // the arena (Server.Dungeons.cs)
            new FieldInfo { Id = 2001, SizeX = 64, SizeY = 64, PosX = 8, PosY = 8 },       // the party dungeon, skirmish, battle zone, challenge
            new FieldInfo { Id = 2300, SizeX = 64, SizeY = 64, PosX = 8, PosY = 8 },       // and mission dungeons, in dungeon 2000's scene
            new FieldInfo { Id = 2400, SizeX = 64, SizeY = 64, PosX = 8, PosY = 8 },       // (Server.DungeonParts.cs)
            new FieldInfo { Id = 2500, SizeX = 64, SizeY = 64, PosX = 8, PosY = 8 },
            new FieldInfo { Id = 2600, SizeX = 64, SizeY = 64, PosX = 8, PosY = 8 },
            new FieldInfo { Id = 2700, SizeX = 64, SizeY = 64, PosX = 8, PosY = 8 },       // the guild dungeon (Server.GuildParts.cs)
            new FieldInfo { Id = 2800, SizeX = 64, SizeY = 64, PosX = 8, PosY = 8 },       // the guild war's (Server.GuildParts.cs)
            new FieldInfo { Id = 2900, SizeX = 64, SizeY = 64, PosX = 8, PosY = 8 },       // the siege's (Server.Siege.cs)
        };

        private static readonly PortalInfo[] Portals =
        {
            Placed(new PortalInfo { NpcDefId = 1, ToFieldId = 1001, ToPosX = 56, ToPosY = 8 }),
        };

        /// <summary>A portal where the regen data places its NPC (Data.Placed): its object id, field and position.</summary>
        private static PortalInfo Placed(PortalInfo p)
        {
            SRegenDataDEF r = Data.Placed(EOBJECT_TYPE.EOT_NPC).Find(n => n.ObjectId == p.NpcDefId);
            p.NpcId = Data.NpcObjectId(p.NpcDefId);
            p.FieldId = r.RegenFieldId;
            p.PosX = r.PosX;
            p.PosY = r.PosZ;
            return p;
        }

        /// <summary>How near the hero must stand to talk to an NPC.</summary>
        private const float TalkRange = 10.0f;

        private static FieldInfo? FindField(ushort Id)
        {
            foreach (FieldInfo f in Fields)
                if (f.Id == Id)
                    return f;
            return null;
        }

        private static PortalInfo? FindPortal(ushort FieldId, uint NpcId)
        {
            foreach (PortalInfo p in Portals)
                if (p.FieldId == FieldId && p.NpcId == NpcId)
                    return p;
            return null;
        }

        /// <summary>After ANS_ENTERMAP: SYN_NPCIN for each portal NPC of the hero's field.</summary>
        private void NpcsIn(Link Link)
        {
            Character c = Link.Hero;
            if (c == null)
                return;
            foreach (PortalInfo p in Portals)
            {
                if (p.FieldId != c.FieldId)
                    continue;
                NpcIn(Link, p.NpcId, p.NpcDefId, p.FieldId, p.PosX, p.PosY);
            }
        }

        /// <summary>SYN_NPCIN: an NPC standing alive at its post.</summary>
        private static void NpcIn(Link Link, uint NpcId, ushort NpcDefId, ushort FieldId, float PosX, float PosY)
        {
            SYN_NPCIN syn = new SYN_NPCIN();
            syn.Header = Head(CMD.SYN_NPCIN, Rtn.SUCCESS);
            syn.NpcInfo.Id = NpcId;
            syn.NpcInfo.Race = NpcDefId;
            syn.NpcInfo.FieldId = FieldId;
            syn.NpcInfo.PosX = syn.NpcInfo.DestPosX = PosX;
            syn.NpcInfo.PosY = syn.NpcInfo.DestPosY = PosY;
            syn.NpcInfo.MoveSpeed = 10.0f;
            syn.NpcInfo.DirY = -1.0f;
            syn.NpcInfo.State = 1;           // alive (EOBJECT_STATE_DIE is 0)
            Answer(Link, syn, "npc " + NpcId + " at " + PosX + ", " + PosY);
        }

        /// <summary>
        /// REQ_MOVECHARACTER → ANS_MOVECHARACTER: a destination on the field is taken as reached; one off the
        /// field is refused with the hero's position, where the client puts it back. A hero that has left its field (for
        /// the select) has no position to refuse: its move is dropped, unanswered.
        /// </summary>
        private void MoveCharacter(Link Link, REQ_MOVECHARACTER Req)
        {
            ANS_MOVECHARACTER ans = new ANS_MOVECHARACTER();
            Character c = Link.Hero;
            short result = Rtn.SUCCESS;
            if (c == null)
                return;
            else
            {
                FieldInfo? field = FindField(c.FieldId);
                if (field == null || Req.DestPosX < 0 || Req.DestPosY < 0 || Req.DestPosX > field.Value.SizeX || Req.DestPosY > field.Value.SizeY)
                    result = INVALID_CHARACTERPOS;
                else
                {
                    c.PosX = Req.DestPosX;
                    c.PosY = Req.DestPosY;
                }
                ans.PosX = c.PosX;
                ans.PosY = c.PosY;
            }
            ans.Header = Head(CMD.ANS_MOVECHARACTER, result);
            Answer(Link, ans, "to " + Req.DestPosX + ", " + Req.DestPosY + " rtn " + result);
        }

        /// <summary>REQ_NPCTALK → ANS_NPCTALK: an NPC of the hero's field within talking range.</summary>
        private void NpcTalk(Link Link, REQ_NPCTALK Req)
        {
            ANS_NPCTALK ans = new ANS_NPCTALK();
            ans.NpcId = Req.NpcId;
            Character c = Link.Hero;
            short result = Rtn.SUCCESS;
            PortalInfo? npc = c == null ? null : FindPortal(c.FieldId, Req.NpcId);
            if (c == null)
                result = Rtn.NOTFOUND_CHARACTERINFO;
            else if (npc == null)
                result = INVALID_NPC;
            else if (Math.Sqrt((c.PosX - npc.Value.PosX) * (c.PosX - npc.Value.PosX) + (c.PosY - npc.Value.PosY) * (c.PosY - npc.Value.PosY)) > TalkRange)
                result = OUTOFSIGHT_NPC;
            ans.Header = Head(CMD.ANS_NPCTALK, result);
            Answer(Link, ans, "npc " + Req.NpcId + " rtn " + result);
        }

        /// <summary>REQ_MOVEMAP → ANS_MOVEMAP: a portal NPC of the hero's field takes it to the portal's field.</summary>
        private void MoveMap(Link Link, REQ_MOVEMAP Req)
        {
            Character c = Link.Hero;
            PortalInfo? portal = c == null ? null : FindPortal(c.FieldId, Req.NpcId);
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : portal == null ? INVALID_PORTALINFO : Rtn.SUCCESS;
            if (result == Rtn.SUCCESS)
                Arrive(c, portal.Value.ToFieldId, portal.Value.ToPosX, portal.Value.ToPosY);
            AnswerMoveMap(Link, result);
        }

        /// <summary>
        /// REQ_MOVEWORLDMAP → ANS_MOVEMAP: to a known field, at the position asked for or else the field's own, for the
        /// price of the client's pointuse row MAP_BTN (the new balance in SYN_UPDATEPOINT); a hero who lacks it is refused.
        /// </summary>
        private void MoveWorldMap(Link Link, REQ_MOVEWORLDMAP Req)
        {
            Character c = Link.Hero;
            FieldInfo? field = FindField(Req.FieldId);
            SPointUse price = Data.Tables.GetPointUse(EPOINTUSE_TYPE.EPOINTUSE_MAP_BTN).Value;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : field == null ? INVALID_MAP : c.Point(price.PointType) < price.PointBalance ? NOTENOUGH_POINT : Rtn.SUCCESS;
            if (result == Rtn.SUCCESS)
            {
                AddPoint(Link, price.PointType, -price.PointBalance);
                bool asked = Req.PosX != 0 || Req.PosY != 0;
                Arrive(c, field.Value.Id, asked ? Req.PosX : field.Value.PosX, asked ? Req.PosY : field.Value.PosY);
            }
            AnswerMoveMap(Link, result);
        }

        private static void Arrive(Character c, ushort FieldId, float PosX, float PosY)
        {
            c.FieldId = FieldId;
            c.PosX = PosX;
            c.PosY = PosY;
        }

        private static void AnswerMoveMap(Link Link, short Result)
        {
            ANS_MOVEMAP ans = new ANS_MOVEMAP();
            ans.Header = Head(CMD.ANS_MOVEMAP, Result);
            if (Link.Hero != null)
            {
                ans.FieldId = Link.Hero.FieldId;
                ans.PosX = Link.Hero.PosX;
                ans.PosY = Link.Hero.PosY;
            }
            Answer(Link, ans, "field " + ans.FieldId + " at " + ans.PosX + ", " + ans.PosY + " rtn " + Result);
        }
    }
}
