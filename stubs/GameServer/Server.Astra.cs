// The stand-in game server, growth's astras: a new character has the first astra (booty 9701 at level 1) among its
// booty records; the astra window puts astras into the astra quick slots (EQUICK_SLOT 20..28, three sets of three; slot
// 29 keeps the set shown) and registers them when it closes; the skill learn window registers the skill slots (0..4) the
// same way, each with a skill the character has. It knows the client's astra rows (bootydef 9701, 9702) by
// the few facts its answers need. No game rules beyond them.
using System.Collections.Generic;
using PacketDataDef;
using PacketDef;
using CMD = PacketDef.EPAKCETCMD;

namespace GameServer
{
    public partial class Character
    {
        /// <summary>The astras the character has (booty id, level) and what its skill and astra quick slots hold (slot id, object id).</summary>
        public Dictionary<ushort, byte> Astras = new Dictionary<ushort, byte> { { 9701, 1 } };
        public Dictionary<ushort, ushort> AstraSlots = new Dictionary<ushort, ushort>();
    }

    public partial class Server
    {
        /// <summary>EQUICK_SLOT's skill slots (the skill bar and the skill learn window's five), its astra slots and the slot that
        /// keeps the set shown; EERROR_CODE's quick slot members as they cross the wire.</summary>
        public const ushort SkillSlotLast = (ushort)EQUICK_SLOT.EQUICK_F4, AstraSlotFirst = 20, AstraSlotTemp = 29;
        public const short INVALID_QUICKSLOT = -2000, CANTREGISTER_SKILL_QUICKSLOT = -2003, CANTREGISTER_ASTRA_QUICKSLOT = -2005;

        /// <summary>
        /// Whether the slots may be registered: skill slots, each empty or holding a skill the character has; astra slots,
        /// each empty or holding an astra the character has (the set slot holds the first slot of a set), and no astra twice
        /// in one set of three.
        /// </summary>
        public static short CheckAstraSlots(Character c, QUICKSLOT_INFO[] Slots)
        {
            HashSet<int> inSet = new HashSet<int>();
            foreach (QUICKSLOT_INFO s in Slots)
            {
                if (s.SlotId <= SkillSlotLast)
                {
                    if (s.ObjectId != 0 && !Combat.HasSkill(c, s.ObjectId))
                        return CANTREGISTER_SKILL_QUICKSLOT;
                    continue;
                }
                if (s.SlotId < AstraSlotFirst || s.SlotId > AstraSlotTemp)
                    return INVALID_QUICKSLOT;
                if (s.SlotId == AstraSlotTemp)
                {
                    if (s.ObjectId != 0 && (s.ObjectId < AstraSlotFirst || s.ObjectId >= AstraSlotTemp || (s.ObjectId - AstraSlotFirst) % 3 != 0))
                        return INVALID_QUICKSLOT;
                    continue;
                }
                if (s.ObjectId == 0)
                    continue;
                byte lev;
                if (!c.Astras.TryGetValue(s.ObjectId, out lev) || lev == 0)
                    return CANTREGISTER_ASTRA_QUICKSLOT;
                if (!inSet.Add((s.SlotId - AstraSlotFirst) / 3 * 100000 + s.ObjectId))
                    return CANTREGISTER_ASTRA_QUICKSLOT;
            }
            return Rtn.SUCCESS;
        }

        /// <summary>ANS_CHARACTERINFO's skill and astra quick slot records (after the strike's slot): the slots registered last.</summary>
        private static void WriteAstraSlots(NetWork.Tcp.CPacketWriter Writer, Character c)
        {
            foreach (KeyValuePair<ushort, ushort> s in c.AstraSlots)
                Writer.Write(new QUICKSLOT_INFO { SlotId = s.Key, ObjectId = s.Value });
        }

        /// <summary>REQ_REGISTERQUICKSLOTLIST → ANS_REGISTERQUICKSLOTLIST: the skill or astra slots as the window left them.</summary>
        private void RegisterQuickSlotList(Link Link, NetWork.Tcp.CPacketReader Reader)
        {
            REQ_REGISTERQUICKSLOTLIST req = Reader.Read<REQ_REGISTERQUICKSLOTLIST>();
            QUICKSLOT_INFO[] slots = new QUICKSLOT_INFO[req.SlotNum];
            for (int i = 0; i < slots.Length; ++i)
                slots[i] = Reader.Read<QUICKSLOT_INFO>();
            Character c = Link.Hero;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : CheckAstraSlots(c, slots);
            if (result == Rtn.SUCCESS)
                foreach (QUICKSLOT_INFO s in slots)
                    c.AstraSlots[s.SlotId] = s.ObjectId;
            ANS_REGISTERQUICKSLOTLIST ans = new ANS_REGISTERQUICKSLOTLIST();
            ans.Header = Head(CMD.ANS_REGISTERQUICKSLOTLIST, result);
            Answer(Link, ans, slots.Length + " slots rtn " + result);
        }
    }
}
