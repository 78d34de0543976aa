// The stand-in game server, NPC friendship: an NPC with the friendship function (npcfunclist function 7: the
// star keeper, NPC 9) keeps each hero's friendship with it; a talk (joke, listen, greeting) raises it, a gift of its
// gift list raises it by the row's friendship for the row's price, and once it is full (its npcfriendship row) the
// reward takes that much and gives the reward list's astras one unit of exp each (bootydef Exp, up the bootyexptable
// levels to its last row's, whose exp stays at that row's need). It reads the client's rows (npcfriendship,
// npcfriendshipgift, npcfriendshipreward, bootydef, bootyexptable).
using System.Collections.Generic;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;
using CMD = PacketDef.EPAKCETCMD;

namespace GameServer
{
    public partial class Character
    {
        /// <summary>The hero's friendship with each friendship NPC (by its SNpcDEF id) and its astras' exp within their level.</summary>
        public readonly Dictionary<ushort, int> Friendship = new Dictionary<ushort, int>();
        public readonly Dictionary<ushort, ushort> AstraExp = new Dictionary<ushort, ushort>();
    }

    public partial class Server
    {
        /// <summary>EERROR_CODE's friendship members as they cross the wire.</summary>
        public const short NOTFOUND_FRIENDSHIP = -1404, NOTENOUGH_FRIENDSHIP = -1405, NOTFOUND_FRIENDSHIPGIFT = -1406, NOTENOUGH_FRIENDSHIPGIFT = -1407;

        /// <summary>What a talk adds to the friendship.</summary>
        public const int TalkFriendship = 10;

        private static readonly System.Random FriendshipDraw = new System.Random();

        /// <summary>The npcfriendship row of the NPC's friendship function (its ListId), or null when it has none.</summary>
        public static SNpcFriendship? FriendshipDef(ushort NpcDefId)
        {
            SNpcDEF? npc = Data.Tables.GetNpcDef(NpcDefId);
            List<SNpcFunc> funcs = npc == null ? null : Data.Tables.GetNpcFuncList(npc.Value.FuncListId);
            if (funcs != null)
                foreach (SNpcFunc f in funcs)
                    if (f.FuncId == (ushort)ENPC_FUNCTION.FRIENDSHIP)
                        return Data.Tables.GetNpcFriendship(f.ListId);
            return null;
        }

        /// <summary>A talk with a friendship NPC: its friendship grows by TalkFriendship.</summary>
        public static short FriendshipTalk(Character c, ushort NpcDefId)
        {
            if (FriendshipDef(NpcDefId) == null)
                return NOTFOUND_FRIENDSHIP;
            c.Friendship[NpcDefId] = c.Friendship.GetValueOrDefault(NpcDefId) + TalkFriendship;
            return Rtn.SUCCESS;
        }

        /// <summary>
        /// A gift of the NPC's gift list (the rows give points, Type 1: ItemId the point type): the hero pays the row's
        /// Amount of that point, and the friendship grows by MinFriendship..MaxFriendship; a gift not on the list, or one
        /// the hero cannot pay, is refused.
        /// </summary>
        public static short FriendshipGift(Character c, ushort NpcDefId, ushort Type, ushort ItemId)
        {
            SNpcFriendship? def = FriendshipDef(NpcDefId);
            if (def == null)
                return NOTFOUND_FRIENDSHIP;
            List<SNpcFriendshipGift> gifts = Data.Tables.GetNpcFriendshipGiftList(def.Value.GiftId);
            int i = gifts == null ? -1 : gifts.FindIndex(g => g.Type == Type && g.ItemId == ItemId);
            if (i < 0 || Type != (ushort)EPROPERTY_TYPE.POINT)
                return NOTFOUND_FRIENDSHIPGIFT;
            SNpcFriendshipGift gift = gifts[i];
            if (c.Point(ItemId) < gift.Amount)
                return NOTENOUGH_FRIENDSHIPGIFT;
            c.Points[ItemId] = c.Point(ItemId) - gift.Amount;
            c.Friendship[NpcDefId] = c.Friendship.GetValueOrDefault(NpcDefId) + FriendshipDraw.Next((int)gift.MinFriendship, (int)gift.MaxFriendship + 1);
            return Rtn.SUCCESS;
        }

        /// <summary>
        /// The reward of a full friendship: the row's Friendship is taken from it, and each astra of the reward list (Type 2,
        /// a booty) gets its bootydef Exp, going up the levels of its bootyexptable rows whose exp it fills, up to the last
        /// row's level, the client's top, where the exp stays at that row's need (Given: the records of those that gained, or of
        /// all as they are when none did, which the client needs to redraw its window); a friendship not yet full is refused.
        /// </summary>
        public static short FriendshipReward(Character c, ushort NpcDefId, List<BOOTY_INFO> Given)
        {
            SNpcFriendship? def = FriendshipDef(NpcDefId);
            if (def == null)
                return NOTFOUND_FRIENDSHIP;
            if (c.Friendship.GetValueOrDefault(NpcDefId) < def.Value.Friendship)
                return NOTENOUGH_FRIENDSHIP;
            c.Friendship[NpcDefId] -= def.Value.Friendship;
            List<SNpcFriendshipReward> rewards = Data.Tables.GetNpcFriendshipRewardList(def.Value.GiftId) ?? new List<SNpcFriendshipReward>();
            foreach (SNpcFriendshipReward r in rewards)
            {
                SBootyDEF booty = Data.Tables.GetBootyDef(r.ItemId).Value;
                byte lev = c.Astras.GetValueOrDefault(r.ItemId);
                uint exp = (uint)c.AstraExp.GetValueOrDefault(r.ItemId) + booty.Exp;
                byte top = Data.Tables.GetBootyExpMaxLev(booty.ExpTableId);
                for (SBootyExp? need = Data.Tables.GetBootyExpTable(booty.ExpTableId, lev); need != null && lev < top && exp >= need.Value.Exp; need = Data.Tables.GetBootyExpTable(booty.ExpTableId, lev))
                {
                    exp -= need.Value.Exp;
                    ++lev;
                }
                SBootyExp? last = Data.Tables.GetBootyExpTable(booty.ExpTableId, lev);
                if (lev >= top && last != null)
                    exp = System.Math.Min(exp, last.Value.Exp);
                if (lev == c.Astras.GetValueOrDefault(r.ItemId) && exp == c.AstraExp.GetValueOrDefault(r.ItemId))
                    continue;
                c.Astras[r.ItemId] = lev;
                c.AstraExp[r.ItemId] = (ushort)exp;
                Given.Add(new BOOTY_INFO { BootyId = r.ItemId, Amount = 1, Lev = lev, Exp = (ushort)exp });
            }
            if (Given.Count == 0)
                foreach (SNpcFriendshipReward r in rewards)
                    Given.Add(new BOOTY_INFO { BootyId = r.ItemId, Amount = 1, Lev = c.Astras.GetValueOrDefault(r.ItemId), Exp = c.AstraExp.GetValueOrDefault(r.ItemId) });
            return Rtn.SUCCESS;
        }

        private static NPCFRIENDSHIP_INFO FriendshipInfo(Character c, ushort NpcDefId)
        {
            return new NPCFRIENDSHIP_INFO { Friendship = c.Friendship.GetValueOrDefault(NpcDefId) };
        }

        /// <summary>REQ_NPCFRIENDSHIP (a talk) → ANS_NPCFRIENDSHIP with the friendship, from a hero within talking range.</summary>
        private void NpcFriendship(Link Link, REQ_NPCFRIENDSHIP Req)
        {
            Character c = Link.Hero;
            ushort npc = c == null ? (ushort)0 : NearTalkNpc(c, Req.NpcId);
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : npc == 0 ? OUTOFSIGHT_NPC : FriendshipTalk(c, npc);
            ANS_NPCFRIENDSHIP ans = new ANS_NPCFRIENDSHIP();
            ans.Header = Head(CMD.ANS_NPCFRIENDSHIP, result);
            ans.NpcId = Req.NpcId;
            if (result == Rtn.SUCCESS)
                ans.FriendshipInfo = FriendshipInfo(c, npc);
            Answer(Link, ans, "npc " + Req.NpcId + " friendship " + ans.FriendshipInfo.Friendship + " rtn " + result);
        }

        /// <summary>REQ_NPCFRIENDSHIPGIFT → ANS_NPCFRIENDSHIPGIFT with the friendship and the paid point's balance (POINT_INFO).</summary>
        private void NpcFriendshipGift(Link Link, REQ_NPCFRIENDSHIPGIFT Req)
        {
            Character c = Link.Hero;
            ushort npc = c == null ? (ushort)0 : NearTalkNpc(c, Req.NpcId);
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : npc == 0 ? OUTOFSIGHT_NPC : FriendshipGift(c, npc, Req.Type, Req.ItemId);
            ANS_NPCFRIENDSHIPGIFT ans = new ANS_NPCFRIENDSHIPGIFT();
            ans.Header = Head(CMD.ANS_NPCFRIENDSHIPGIFT, result);
            ans.NpcId = Req.NpcId;
            CPacketWriter writer = new CPacketWriter();
            if (result == Rtn.SUCCESS)
            {
                ans.FriendshipInfo = FriendshipInfo(c, npc);
                ans.GiftType = Req.Type;
                writer.Write(ans);
                writer.Write(new POINT_INFO { Type = Req.ItemId, Balance = c.Point(Req.ItemId) });
            }
            else
                writer.Write(ans);
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_NPCFRIENDSHIPGIFT npc " + Req.NpcId + " friendship " + ans.FriendshipInfo.Friendship + " rtn " + result);
        }

        /// <summary>REQ_NPCFRIENDSHIPREWARD → ANS_NPCFRIENDSHIPREWARD with the friendship left and the astras given (BOOTY_INFO).</summary>
        private void NpcFriendshipReward(Link Link, REQ_NPCFRIENDSHIPREWARD Req)
        {
            Character c = Link.Hero;
            ushort npc = c == null ? (ushort)0 : NearTalkNpc(c, Req.NpcId);
            List<BOOTY_INFO> given = new List<BOOTY_INFO>();
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : npc == 0 ? OUTOFSIGHT_NPC : FriendshipReward(c, npc, given);
            ANS_NPCFRIENDSHIPREWARD ans = new ANS_NPCFRIENDSHIPREWARD();
            ans.Header = Head(CMD.ANS_NPCFRIENDSHIPREWARD, result);
            ans.NpcId = Req.NpcId;
            ans.BootyNum = (ushort)given.Count;
            if (result == Rtn.SUCCESS)
                ans.Friendship = c.Friendship[npc];
            CPacketWriter writer = new CPacketWriter();
            writer.Write(ans);
            foreach (BOOTY_INFO b in given)
                writer.Write(b);
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_NPCFRIENDSHIPREWARD npc " + Req.NpcId + " astras " + given.Count + " rtn " + result);
        }
    }
}
