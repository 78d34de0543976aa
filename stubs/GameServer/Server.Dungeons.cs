// The stand-in game server, dungeons (job 14): the matching request of the dungeon enter window, the move to the
// dungeon "server" (this same channel) and back by the client's logout and login, the dungeon's states on entering
// it and its clear when the hero reaches the dungeon's end. It knows the dungeon of the client's data rows
// (indundef, fielddef 2000) by the few facts its answers need; no monsters, no game rules beyond them.
using System;
using System.Collections.Generic;
using PacketDataDef;
using PacketDef;
using CMD = PacketDef.EPAKCETCMD;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>A dungeon: its field (SIndunDEF.Id = SFieldDEF.Id), level gate, start, end and clear rewards.</summary>
        public struct DungeonInfo
        {
            public ushort Id;
            public ushort LevMin;
            public float StartX, StartY;
            public float EndX, EndY;
            public uint Exp, Gold;
        }

        public static readonly DungeonInfo[] Dungeons =
        {
            new DungeonInfo { Id = 2000, LevMin = 1, StartX = 8, StartY = 8, EndX = 56, EndY = 56, Exp = 120, Gold = 500 },
        };

        /// <summary>How near the dungeon's end the hero must come to clear it.</summary>
        private const float ClearRange = 8.0f;

        /// <summary>A character's way into a dungeon and back: the field it left and when it entered.</summary>
        private class DungeonVisit
        {
            public DungeonInfo Dungeon;
            public bool Inside;                 // false while the client moves to the dungeon's server
            public bool Cleared;
            public ushort ReturnFieldId;
            public float ReturnX, ReturnY;
            public int EnterTick;
        }

        private readonly Dictionary<Character, DungeonVisit> m_Visits = new Dictionary<Character, DungeonVisit>();

        public static DungeonInfo? FindDungeon(ushort Id)
        {
            foreach (DungeonInfo d in Dungeons)
                if (d.Id == Id)
                    return d;
            return null;
        }

        /// <summary>The result of a matching request: the client's own codes for an unknown dungeon and a hero below its level.</summary>
        public static short EnterResult(ushort DungeonId, ushort HeroLev, bool Matching)
        {
            DungeonInfo? d = FindDungeon(DungeonId);
            if (d == null)
                return (short)EERROR_CODE.INVALID_PORTALINFO;
            if (HeroLev < d.Value.LevMin)
                return (short)EERROR_CODE.INVALID_CHARACTER_LEVEL;
            if (Matching)
                return (short)EERROR_CODE.ALREADY_MATCHINGINDUN;
            return Rtn.SUCCESS;
        }

        /// <summary>Dungeon requests; false for a command that is not the dungeons'.</summary>
        private bool OnDungeonPacket(Link Link, CMD Cmd, NetWork.Tcp.CPacketReader Reader)
        {
            switch (Cmd)
            {
                case CMD.REQ_MATCHINGINDUN: MatchingIndun(Link, Reader.Read<REQ_MATCHINGINDUN>()); return true;
            }
            return false;
        }

        /// <summary>
        /// REQ_MATCHINGINDUN → ANS_MATCHINGINDUN: a solo entry is matched at once; the answer names the dungeon's
        /// server (this channel) with a token, and the client logs out and in again there.
        /// </summary>
        private void MatchingIndun(Link Link, REQ_MATCHINGINDUN Req)
        {
            Character c = Link.Hero;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : EnterResult(Req.FieldId, c.Lev, m_Visits.ContainsKey(c));
            ANS_MATCHINGINDUN ans = new ANS_MATCHINGINDUN();
            ans.Header = Head(CMD.ANS_MATCHINGINDUN, result);
            ans.FieldId = Req.FieldId;
            if (result != Rtn.SUCCESS || Link.Channel == null)
            {
                Answer(Link, ans, "dungeon " + Req.FieldId + " rtn " + result);
                return;
            }
            m_Visits[c] = new DungeonVisit { Dungeon = FindDungeon(Req.FieldId).Value, ReturnFieldId = c.FieldId, ReturnX = c.PosX, ReturnY = c.PosY };
            ans.ServerNum = 1;
            ans.Token = (uint)c.Idx;
            NetWork.Tcp.CPacketWriter writer = new NetWork.Tcp.CPacketWriter();
            writer.Write(ans);
            writer.Write(Info(Link.Channel));
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_MATCHINGINDUN dungeon " + Req.FieldId + " rtn 0 server port " + Link.Channel.Port);
        }

        /// <summary>
        /// Before REQ_LOGOUT: the logout that leaves the field for a matched dungeon puts the hero at the dungeon's
        /// start; the one that leaves the dungeon puts it back where it was.
        /// </summary>
        private void DungeonLogout(Link Link)
        {
            DungeonVisit v;
            Character c = Link.Hero;
            if (c == null || !m_Visits.TryGetValue(c, out v))
                return;
            if (!v.Inside)
            {
                v.Inside = true;
                c.FieldId = v.Dungeon.Id;
                c.PosX = v.Dungeon.StartX;
                c.PosY = v.Dungeon.StartY;
            }
            else
            {
                m_Visits.Remove(c);
                c.FieldId = v.ReturnFieldId;
                c.PosX = v.ReturnX;
                c.PosY = v.ReturnY;
            }
        }

        /// <summary>After ANS_ENTERMAP in a dungeon: its states wait, begin (3 seconds) and run (the time limit).</summary>
        private void DungeonEntered(Link Link)
        {
            DungeonVisit v;
            Character c = Link.Hero;
            if (c == null || !m_Visits.TryGetValue(c, out v) || !v.Inside || c.FieldId != v.Dungeon.Id)
                return;
            v.EnterTick = Environment.TickCount;
            IndunState(Link, 0, 0.0f);          // CInDungeonManager.ESTATE.STATE_WAIT
            IndunState(Link, 1, 3.0f);          // STATE_BEGIN
            IndunState(Link, 2, 600.0f);        // STATE_RUN
        }

        private static void IndunState(Link Link, byte State, float Timeout)
        {
            SYN_INDUNSTATE syn = new SYN_INDUNSTATE();
            syn.Header = Head(CMD.SYN_INDUNSTATE, Rtn.SUCCESS);
            syn.State = State;
            syn.Timeout = Timeout;
            Answer(Link, syn, "state " + State + " timeout " + Timeout);
        }

        /// <summary>After a move in a dungeon: reaching its end clears it (SYN_INDUNCLEAR with the time, grade and rewards).</summary>
        private void DungeonMoved(Link Link)
        {
            DungeonVisit v;
            Character c = Link.Hero;
            if (c == null || !m_Visits.TryGetValue(c, out v) || !v.Inside || v.Cleared || c.FieldId != v.Dungeon.Id)
                return;
            float dx = c.PosX - v.Dungeon.EndX, dy = c.PosY - v.Dungeon.EndY;
            if (Math.Sqrt(dx * dx + dy * dy) > ClearRange)
                return;
            v.Cleared = true;

            INDUNREWARD_INFO exp = new INDUNREWARD_INFO { Type = (byte)EINDUN_REWARDTYPE.INDUN_REWARDTYPE_EXP, Amount = v.Dungeon.Exp };
            INDUNREWARD_INFO gold = new INDUNREWARD_INFO { Type = (byte)EINDUN_REWARDTYPE.INDUN_REWARDTYPE_POINT, ItemId = (ushort)EPOINT_TYPE.POINT_GOLD, Amount = v.Dungeon.Gold };
            SYN_INDUNCLEAR syn = new SYN_INDUNCLEAR();
            syn.Header = Head(CMD.SYN_INDUNCLEAR, Rtn.SUCCESS);
            syn.FieldId = v.Dungeon.Id;
            syn.bClear = 1;
            syn.Timeout = 60.0f;
            syn.ClearTime = Environment.TickCount - v.EnterTick;
            syn.ClearGrade = 3;
            syn.RewardNum = 2;
            NetWork.Tcp.CPacketWriter writer = new NetWork.Tcp.CPacketWriter();
            writer.Write(syn);
            writer.Write(exp);
            writer.Write(gold);
            Link.Send(writer);
            Log.Write(Link.Name, "-> SYN_INDUNCLEAR dungeon " + syn.FieldId + " cleared in " + syn.ClearTime + " ms");
        }
    }
}
