// The stand-in game server, quests and NPCs: the quest NPC beside field 1000's portal, the hero's quest list
// when it enters a field, accepting a quest, its progress when the hero reaches the quest's place, and its reward at
// the reward NPC. It knows the quest of the client's data rows (questdef, questprocess, questreward, npcdef 2) by the
// few facts its answers need (Quests.Defs); the rules are in Quests, the answers here.
using System;
using System.Collections.Generic;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;
using CMD = PacketDef.EPAKCETCMD;

namespace GameServer
{
    /// <summary>A quest the hero holds: EQUEST_STATE's values as they cross the wire.</summary>
    public class QuestState
    {
        public const byte PROCESS = 2, REWARDSTANDBY = 3, COMPLETE = 4;
        public byte State;
        public uint Progress;
    }

    public partial class Character
    {
        /// <summary>The hero's quests by quest id (accepted, waiting for the reward, or done).</summary>
        public readonly Dictionary<ushort, QuestState> Quests = new Dictionary<ushort, QuestState>();
    }

    /// <summary>The quest rules the answers rest on, with EERROR_CODE's quest group as the results.</summary>
    public static class Quests
    {
        public const short INVALID_QUEST = -1800;
        public const short DONTCOMPLETE_PREVQUEST = -1802;
        public const short DONTREPEAT_QUEST = -1803;
        public const short DONTPROGESS_QUEST = -1804;
        public const short PROGESSING_QUEST = -1805;
        public const short DONTFULFILL_QUESTLIMIT_LEV = -1806;

        /// <summary>A quest as its rows give it: who gives and rewards it (NPC_INFO.Race, SNpcDEF.Id), the level
        /// range, the quest before it, its goal (reach PosX, PosY on FieldId: SubjectValue 1) and its exp reward.</summary>
        public struct Def
        {
            public ushort Id, PrevQuestId, MinLev, MaxLev;
            public ushort OrderNpcDefId, RewardNpcDefId;
            public ushort FieldId;
            public float PosX, PosY;
            public uint SubjectValue;
            public uint RewardExp;
        }

        public static readonly Def[] Defs =
        {
            new Def { Id = 1, MinLev = 1, MaxLev = 99, OrderNpcDefId = 2, RewardNpcDefId = 2, FieldId = 1000, PosX = 8, PosY = 40, SubjectValue = 1, RewardExp = 100 },
        };

        /// <summary>How near the quest's place the hero must stand (the client asks within 3).</summary>
        public const float GoalRange = 5.0f;

        public static Def? Find(ushort Id)
        {
            foreach (Def d in Defs)
                if (d.Id == Id)
                    return d;
            return null;
        }

        /// <summary>Takes a quest: a known one, not held or done already, the one before it done, the hero's level in range.</summary>
        public static short Accept(Character c, ushort QuestId)
        {
            Def? d = Find(QuestId);
            if (d == null)
                return INVALID_QUEST;
            QuestState held;
            if (c.Quests.TryGetValue(QuestId, out held))
                return held.State == QuestState.COMPLETE ? DONTREPEAT_QUEST : PROGESSING_QUEST;
            if (d.Value.PrevQuestId != 0 && !IsComplete(c, d.Value.PrevQuestId))
                return DONTCOMPLETE_PREVQUEST;
            if (c.Lev < d.Value.MinLev || c.Lev > d.Value.MaxLev)
                return DONTFULFILL_QUESTLIMIT_LEV;
            c.Quests[QuestId] = new QuestState { State = QuestState.PROCESS };
            return Rtn.SUCCESS;
        }

        /// <summary>The hero reports the quest's place: reached (on its field, within GoalRange) fulfils the goal.</summary>
        public static short Process(Character c, ushort QuestId)
        {
            Def? d = Find(QuestId);
            QuestState q;
            if (d == null || !c.Quests.TryGetValue(QuestId, out q))
                return INVALID_QUEST;
            if (q.State != QuestState.PROCESS || c.FieldId != d.Value.FieldId || Distance(c.PosX, c.PosY, d.Value.PosX, d.Value.PosY) > GoalRange)
                return DONTPROGESS_QUEST;
            q.Progress = d.Value.SubjectValue;
            q.State = QuestState.REWARDSTANDBY;
            return Rtn.SUCCESS;
        }

        /// <summary>The reward of a quest whose goal is fulfilled, asked at its reward NPC (NpcDefId; 0 when none is near):
        /// its exp, with the levels it makes.</summary>
        public static short Reward(Character c, ushort QuestId, ushort NpcDefId)
        {
            Def? d = Find(QuestId);
            QuestState q;
            if (d == null || !c.Quests.TryGetValue(QuestId, out q))
                return INVALID_QUEST;
            if (q.State != QuestState.REWARDSTANDBY || NpcDefId != d.Value.RewardNpcDefId)
                return DONTPROGESS_QUEST;
            q.State = QuestState.COMPLETE;
            Levels.Gain(c, d.Value.RewardExp);
            return Rtn.SUCCESS;
        }

        public static bool IsComplete(Character c, ushort QuestId)
        {
            QuestState q;
            return c.Quests.TryGetValue(QuestId, out q) && q.State == QuestState.COMPLETE;
        }

        public static float Distance(float X1, float Y1, float X2, float Y2)
        {
            return (float)Math.Sqrt((X1 - X2) * (X1 - X2) + (Y1 - Y2) * (Y1 - Y2));
        }
    }

    public partial class Server
    {
        /// <summary>An NPC that talks (NPC_INFO.Race is its SNpcDEF row); the portal NPCs are in Server.Field.cs.</summary>
        private struct TalkNpcInfo
        {
            public uint NpcId;
            public ushort NpcDefId;
            public ushort FieldId;
            public float PosX, PosY;
        }

        /// <summary>The NPCs that the regen data places (Data.Placed) and that are no portals: the elder (2), the merchant
        /// (7: store and warehouse, Server.Inventory.cs), the stone seller (203: store) and the star keeper (9: friendship,
        /// Server.QuestParts.cs).</summary>
        private static readonly TalkNpcInfo[] TalkNpcs = Data.Placed(EOBJECT_TYPE.EOT_NPC).FindAll(r => !Data.IsPortal(r.ObjectId)).ConvertAll(r =>
            new TalkNpcInfo { NpcId = Data.NpcObjectId(r.ObjectId), NpcDefId = r.ObjectId, FieldId = r.RegenFieldId, PosX = r.PosX, PosY = r.PosZ }).ToArray();

        /// <summary>The talking NPC of the hero's field within talking range, as its SNpcDEF id (0 when none).</summary>
        private static ushort NearTalkNpc(Character c, uint NpcId)
        {
            foreach (TalkNpcInfo n in TalkNpcs)
                if (n.FieldId == c.FieldId && (NpcId == 0 || n.NpcId == NpcId) && Quests.Distance(c.PosX, c.PosY, n.PosX, n.PosY) <= TalkRange)
                    return n.NpcDefId;
            return 0;
        }

        /// <summary>After ANS_ENTERMAP: SYN_NPCIN for each talking NPC of the hero's field, then ANS_QUESTLIST with the hero's quests.</summary>
        private void QuestNpcsIn(Link Link)
        {
            Character c = Link.Hero;
            if (c == null)
                return;
            foreach (TalkNpcInfo n in TalkNpcs)
            {
                if (n.FieldId != c.FieldId)
                    continue;
                NpcIn(Link, n.NpcId, n.NpcDefId, n.FieldId, n.PosX, n.PosY);
            }

            // One page, shorter than PageSize, so the client takes it as the last one.
            ANS_QUESTLIST ans = new ANS_QUESTLIST();
            ans.Header = Head(CMD.ANS_QUESTLIST, Rtn.SUCCESS);
            ans.PageSize = 50;
            ans.QuestNum = (ushort)c.Quests.Count;
            CPacketWriter writer = new CPacketWriter();
            writer.Write(ans);
            foreach (KeyValuePair<ushort, QuestState> q in c.Quests)
                writer.Write(Info(q.Key, q.Value));
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_QUESTLIST " + ans.QuestNum + " quests");
        }

        private static SYN_QUEST_INFO Info(ushort QuestId, QuestState Q)
        {
            return new SYN_QUEST_INFO { QuestId = QuestId, State = Q.State, Progress = Q.Progress };
        }

        /// <summary>REQ_NPCTALK for a talking NPC → ANS_NPCTALK with the hero's friendship with it (false: not one of them,
        /// Server.Field.cs answers).</summary>
        private bool QuestNpcTalk(Link Link, REQ_NPCTALK Req)
        {
            if (Array.FindIndex(TalkNpcs, n => n.NpcId == Req.NpcId) < 0)
                return false;
            Character c = Link.Hero;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : NearTalkNpc(c, Req.NpcId) == 0 ? OUTOFSIGHT_NPC : Rtn.SUCCESS;
            ANS_NPCTALK ans = new ANS_NPCTALK();
            ans.NpcId = Req.NpcId;
            ans.Header = Head(CMD.ANS_NPCTALK, result);
            if (result == Rtn.SUCCESS)
                ans.FriendshipInfo = FriendshipInfo(c, NearTalkNpc(c, Req.NpcId));     // a friendship NPC's (Server.QuestParts.cs)
            Answer(Link, ans, "npc " + Req.NpcId + " rtn " + result);
            return true;
        }

        /// <summary>REQ_ADDQUEST → ANS_ADDQUEST with the quest taken (or the rule's code).</summary>
        private void AddQuest(Link Link, REQ_ADDQUEST Req)
        {
            Character c = Link.Hero;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : Quests.Accept(c, Req.QuestId);
            ANS_ADDQUEST ans = new ANS_ADDQUEST();
            ans.Header = Head(CMD.ANS_ADDQUEST, result);
            ans.QuestInfo.QuestId = Req.QuestId;
            if (result == Rtn.SUCCESS)
                ans.QuestInfo = Info(Req.QuestId, c.Quests[Req.QuestId]);
            Answer(Link, ans, "quest " + Req.QuestId + " rtn " + result);
        }

        /// <summary>REQ_QUESTPROCESS → SYN_QUESTINFO with the fulfilled goal; ANS_QUESTPROCESS with the code when not.</summary>
        private void QuestProcess(Link Link, REQ_QUESTPROCESS Req)
        {
            Character c = Link.Hero;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : Quests.Process(c, Req.QuestId);
            if (result == Rtn.SUCCESS)
            {
                SyncQuest(Link, Req.QuestId);
                return;
            }
            ANS_QUESTPROCESS ans = new ANS_QUESTPROCESS();
            ans.Header = Head(CMD.ANS_QUESTPROCESS, result);
            ans.QuestId = Req.QuestId;
            Answer(Link, ans, "quest " + Req.QuestId + " rtn " + result);
        }

        /// <summary>REQ_QUESTREWARD → ANS_QUESTREWARD, then SYN_QUESTINFO with the quest done and SYN_CHARACTEREXP with its exp
        /// (and the level-up it makes).</summary>
        private void QuestReward(Link Link, REQ_QUESTREWARD Req)
        {
            Character c = Link.Hero;
            ushort lev = c != null ? c.Lev : (ushort)0;
            int tp = c != null ? c.Tp : 0;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : Quests.Reward(c, Req.QuestId, NearTalkNpc(c, 0));
            ANS_QUESTREWARD ans = new ANS_QUESTREWARD();
            ans.Header = Head(CMD.ANS_QUESTREWARD, result);
            Answer(Link, ans, "quest " + Req.QuestId + " rtn " + result);
            if (result == Rtn.SUCCESS)
            {
                SyncQuest(Link, Req.QuestId);
                ExpGained(Link, c, Quests.Find(Req.QuestId).Value.RewardExp, lev, tp);
                NoticeQuestEnd(Link, Req.QuestId);
            }
        }

        private static void SyncQuest(Link Link, ushort QuestId)
        {
            SYN_QUESTINFO syn = new SYN_QUESTINFO();
            syn.Header = Head(CMD.SYN_QUESTINFO, Rtn.SUCCESS);
            syn.QuestInfo = Info(QuestId, Link.Hero.Quests[QuestId]);
            Answer(Link, syn, "quest " + QuestId + " state " + syn.QuestInfo.State + " progress " + syn.QuestInfo.Progress);
        }
    }
}
