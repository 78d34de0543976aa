// The stand-in game server, the guild's other parts: guild skills put into the guild's slots and upgraded in
// them (the client's guildskill rows: guild level, gold), the guild shop (its list and buying for gold), the guild
// war's matching request and its cancel (the master, the client's guild war dungeon; two guilds that asked are matched
// and their members may enter the war's field until the war ends, its indundef row's TimeLimit after the match: the
// members there get its result, each guild's score the count of its members there, and leave as the dungeons' heroes
// do), and the guild dungeon (the client's guild dungeon row, entered through the dungeons' move, Server.Dungeons.cs) with its boss list
// and the summoning of a boss there (the client's guildboss rows, for gold; the boss stands in the dungeon as the field's
// monsters do).
using System;
using System.Collections.Generic;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;
using CMD = PacketDef.EPAKCETCMD;

namespace GameServer
{
    public partial class Server
    {
        // EERROR_CODE's guild members as they cross the wire.
        private const short CANNOT_FIND_GUILDBOSSINFO = (short)EERROR_CODE.CANNOT_FIND_GUILDBOSSINFO;
        private const short ALEADY_EXISTS_GUILDBOSS = (short)EERROR_CODE.ALEADY_EXISTS_GUILDBOSS;
        private const short NOT_FOUNT_GUILDSKILL = (short)EERROR_CODE.NOT_FOUNT_GUILDSKILL;
        private const short CANT_INSERT_GUILDSKILL = (short)EERROR_CODE.CANT_INSERT_GUILDSKILL;
        private const short NOTENOUGH_GUILDLEV = (short)EERROR_CODE.NOTENOUGH_GUILDLEV;

        /// <summary>The guild's level (the client's guildlev row 1: its skill slots).</summary>
        public const ushort GuildLev = 1, GuildSkillSlots = 2;

        /// <summary>A row of the client's guildskill table as the server needs it.</summary>
        public struct GuildSkillRow { public ushort SkillId, Lev; public long Price; }

        public static readonly GuildSkillRow[] GuildSkills =
        {
            new GuildSkillRow { SkillId = 9401, Lev = 1, Price = 100 },
            new GuildSkillRow { SkillId = 9402, Lev = 1, Price = 150 },
        };

        /// <summary>The guild shop (GUILDSHOPITEM_INFO rows: a potion for 20 gold, the sword from guild level 2).</summary>
        public static readonly GUILDSHOPITEM_INFO[] GuildShopItems =
        {
            new GUILDSHOPITEM_INFO { Pos = 1, ItemId = 7003, Lev = 1, PriceType = Gold, Price = 20 },
            new GUILDSHOPITEM_INFO { Pos = 2, ItemId = 7001, Lev = 2, PriceType = Gold, Price = 300 },
        };

        /// <summary>The guild dungeon (the client's indundef row of type EINDUN_TYPE_GUILD) and the guild war's (type EINDUN_TYPE_GUILDWAR).</summary>
        public const ushort GuildDungeonId = 2700, GuildWarId = 2800;

        /// <summary>The guild bosses (the client's guildboss rows): the golem, for 100 gold.</summary>
        public static readonly SGuildBoss[] GuildBosses = { new SGuildBoss { MonsterId = 602, PointType = Gold, PointBalance = 100 } };

        /// <summary>Each guild's skills in their slots, by guild index.</summary>
        private readonly Dictionary<ulong, List<GUILDSKILL_INFO>> m_GuildSkills = new Dictionary<ulong, List<GUILDSKILL_INFO>>();
        /// <summary>The guilds that asked for a guild war match.</summary>
        private readonly HashSet<ulong> m_GuildWarRequests = new HashSet<ulong>();
        /// <summary>The boss each guild has summoned in its dungeon.</summary>
        private readonly Dictionary<ulong, FieldMonster> m_GuildBossOut = new Dictionary<ulong, FieldMonster>();

        public List<GUILDSKILL_INFO> SkillsOf(Guild Guild)
        {
            List<GUILDSKILL_INFO> list;
            if (!m_GuildSkills.TryGetValue(Guild.Idx, out list))
                m_GuildSkills[Guild.Idx] = list = new List<GUILDSKILL_INFO>();
            return list;
        }

        /// <summary>
        /// The result of putting a guild skill into a slot: only a member who may accept (the guildpermit rows' Skill),
        /// a skill of the table, at the guild's level, not there yet; CurSkill names the slot's skill to replace
        /// (0: a free slot, while there is one); the gold is checked last.
        /// </summary>
        public static short InsertSkillResult(ushort Position, List<GUILDSKILL_INFO> Skills, ushort SkillId, ushort CurSkillId, long GoldHeld)
        {
            int row = Array.FindIndex(GuildSkills, s => s.SkillId == SkillId);
            if (Position > 2)
                return DONTHAVE_RIGHT;
            if (row < 0)
                return NOT_FOUNT_GUILDSKILL;
            if (GuildSkills[row].Lev > GuildLev)
                return NOTENOUGH_GUILDLEV;
            if (Skills.Exists(s => s.SkillId == SkillId))
                return CANT_INSERT_GUILDSKILL;
            if (CurSkillId != 0 ? !Skills.Exists(s => s.SkillId == CurSkillId) : Skills.Count >= GuildSkillSlots)
                return CANT_INSERT_GUILDSKILL;
            if (GoldHeld < GuildSkills[row].Price)
                return NOTENOUGH_POINT;
            return Rtn.SUCCESS;
        }

        /// <summary>The guild's parts' requests; false for a command that is not theirs.</summary>
        private bool OnGuildPartPacket(Link Link, CMD Cmd, CPacketReader Reader)
        {
            switch (Cmd)
            {
                case CMD.REQ_INSERTGUILDSKILL: InsertGuildSkill(Link, Reader.Read<REQ_INSERTGUILDSKILL>()); return true;
                case CMD.REQ_GUILDSHOPITEMLIST: GuildShopItemList(Link); return true;
                case CMD.REQ_BUYGUILDSHOPITEM: BuyGuildShopItem(Link, Reader.Read<REQ_BUYGUILDSHOPITEM>()); return true;
                case CMD.REQ_GUILDWAREVENTMATCHING: GuildWarMatching(Link, Reader.Read<REQ_GUILDWAREVENTMATCHING>().IndunId, true); return true;
                case CMD.REQ_CANCELGUILDWAREVENTMATCHING: GuildWarMatching(Link, Reader.Read<REQ_CANCELGUILDWAREVENTMATCHING>().IndunId, false); return true;
                case CMD.REQ_GUILDWAREVENTMATCHINGSTATE: GuildWarMatchingState(Link); return true;
                case CMD.REQ_INDUNENTER: IndunEnter(Link, Reader.Read<REQ_INDUNENTER>()); return true;
                case CMD.REQ_GUILDBOSSLIST: GuildBossList(Link); return true;
                case CMD.REQ_RECALLGUILDBOSS: RecallGuildBoss(Link, Reader.Read<REQ_RECALLGUILDBOSS>()); return true;
            }
            return false;
        }

        /// <summary>
        /// REQ_INSERTGUILDSKILL → ANS_INSERTGUILDSKILL with the gold left; the skill takes a free slot or the slot of
        /// CurSkillId (an upgrade), and every connected member gets SYN_INSERTGUILDSKILL.
        /// </summary>
        private void InsertGuildSkill(Link Link, REQ_INSERTGUILDSKILL Req)
        {
            Character c = Link.Hero;
            Guild guild = c == null ? null : m_State.GuildOf(c);
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : guild == null ? CANNOT_FIND_GUILDINFO
                : InsertSkillResult(guild.Positions[c.Idx], SkillsOf(guild), Req.SkillId, Req.CurSkillId, c.Point(Gold));
            ANS_INSERTGUILDSKILL ans = new ANS_INSERTGUILDSKILL();
            ans.Header = Head(CMD.ANS_INSERTGUILDSKILL, result);
            ans.PointType = Gold;
            GUILDSKILL_INFO info = new GUILDSKILL_INFO { SkillId = Req.SkillId };
            if (result == Rtn.SUCCESS)
            {
                List<GUILDSKILL_INFO> skills = SkillsOf(guild);
                int slot = skills.FindIndex(s => s.SkillId == Req.CurSkillId);
                if (Req.CurSkillId != 0 && slot >= 0)
                    skills[slot] = info;
                else
                    skills.Add(info);
                c.Points[Gold] = c.Point(Gold) - Array.Find(GuildSkills, s => s.SkillId == Req.SkillId).Price;
            }
            if (c != null)
                ans.PointBalance = c.Point(Gold);
            Answer(Link, ans, "skill " + Req.SkillId + " over " + Req.CurSkillId + " rtn " + result);
            if (result != Rtn.SUCCESS)
                return;
            SYN_INSERTGUILDSKILL syn = new SYN_INSERTGUILDSKILL();
            syn.Header = Head(CMD.SYN_INSERTGUILDSKILL, Rtn.SUCCESS);
            syn.SkillInfo = info;
            syn.CurSkillId = Req.CurSkillId;
            syn.CharacterIdx = c.Idx;
            ToMembers(guild, null, syn, "skill " + Req.SkillId);
        }

        /// <summary>REQ_GUILDSHOPITEMLIST → ANS_GUILDSHOPITEMLIST: the shop's rows for a member of a guild.</summary>
        private void GuildShopItemList(Link Link)
        {
            Guild guild = Link.Hero == null ? null : m_State.GuildOf(Link.Hero);
            ANS_GUILDSHOPITEMLIST ans = new ANS_GUILDSHOPITEMLIST();
            ans.Header = Head(CMD.ANS_GUILDSHOPITEMLIST, Link.Hero == null ? Rtn.NOTFOUND_CHARACTERINFO : guild == null ? CANNOT_FIND_GUILDINFO : Rtn.SUCCESS);
            if (guild != null)
                ans.ShopItemNum = (ushort)GuildShopItems.Length;
            CPacketWriter writer = new CPacketWriter();
            writer.Write(ans);
            for (int i = 0; i < ans.ShopItemNum; ++i)
                writer.Write(GuildShopItems[i]);
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_GUILDSHOPITEMLIST rtn " + ans.Header.Rtn + ", " + ans.ShopItemNum + " items");
        }

        /// <summary>The result of buying from the guild shop: a row of the shop, at the guild's level, for the gold held.</summary>
        public static short BuyGuildShopResult(ushort ItemId, ushort Pos, int Amount, long GoldHeld)
        {
            int row = Array.FindIndex(GuildShopItems, s => s.Pos == Pos && s.ItemId == ItemId);
            if (row < 0)
                return INVALID_SHOPINFO;
            if (GuildShopItems[row].Lev > GuildLev)
                return NOTENOUGH_GUILDLEV;
            if (GuildShopItems[row].Price * Amount > GoldHeld)
                return NOTENOUGH_POINT;
            return Rtn.SUCCESS;
        }

        /// <summary>REQ_BUYGUILDSHOPITEM → ANS_BUYGUILDSHOPITEM with the bag's item and the gold left.</summary>
        private void BuyGuildShopItem(Link Link, REQ_BUYGUILDSHOPITEM Req)
        {
            Character c = Link.Hero;
            short amount = (short)Math.Max(1, (int)Req.Amount);
            ITEM_INFO? bought = null;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : m_State.GuildOf(c) == null ? CANNOT_FIND_GUILDINFO
                : BuyGuildShopResult(Req.ItemId, Req.Pos, amount, c.Point(Gold));
            if (result == Rtn.SUCCESS && (bought = c.AddToBag(Req.ItemId, amount)) == null)
                result = NOTENOUGH_ITEMSLOT;
            if (result == Rtn.SUCCESS)
                c.Points[Gold] = c.Point(Gold) - Array.Find(GuildShopItems, s => s.Pos == Req.Pos).Price * amount;
            ANS_BUYGUILDSHOPITEM ans = new ANS_BUYGUILDSHOPITEM();
            ans.Header = Head(CMD.ANS_BUYGUILDSHOPITEM, result);
            ans.ItemNum = ans.PointNum = (ushort)(bought != null ? 1 : 0);
            CPacketWriter writer = new CPacketWriter();
            writer.Write(ans);
            if (bought != null)
            {
                writer.Write(bought.Value);
                writer.Write(GoldInfo(c));
            }
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_BUYGUILDSHOPITEM item " + Req.ItemId + " x" + amount + " rtn " + result);
        }

        /// <summary>
        /// REQ_GUILDWAREVENTMATCHING / REQ_CANCELGUILDWAREVENTMATCHING → their answers: the master asks for (or calls
        /// off) a match in the guild war's dungeon; asking twice is refused, calling off what was not asked is no error
        /// (the disband's first step).
        /// </summary>
        private void GuildWarMatching(Link Link, ushort IndunId, bool Ask)
        {
            Character c = Link.Hero;
            Guild guild = c == null ? null : m_State.GuildOf(c);
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : guild == null ? CANNOT_FIND_GUILDINFO
                : guild.Master != c.Idx ? DONTHAVE_RIGHT : IndunId != GuildWarId ? (short)EERROR_CODE.INVALID_MATCHININDUN
                : Ask && m_GuildWarRequests.Contains(guild.Idx) ? (short)EERROR_CODE.INVALID_MATCHINGSTATE : Rtn.SUCCESS;
            if (result == Rtn.SUCCESS)
            {
                if (Ask)
                    m_GuildWarRequests.Add(guild.Idx);
                else
                    m_GuildWarRequests.Remove(guild.Idx);
            }
            if (Ask)
                Answer(Link, new ANS_GUILDWAREVENTMATCHING { Header = Head(CMD.ANS_GUILDWAREVENTMATCHING, result) }, "war " + IndunId + " rtn " + result);
            else
                Answer(Link, new ANS_CANCELGUILDWAREVENTMATCHING { Header = Head(CMD.ANS_CANCELGUILDWAREVENTMATCHING, result) }, "war " + IndunId + " rtn " + result);
            Guild other = result == Rtn.SUCCESS && Ask ? m_State.Guilds.Find(g => g != guild && m_GuildWarRequests.Contains(g.Idx)) : null;
            if (other != null)
                MatchGuildWar(guild, other);
        }

        /// <summary>
        /// Two guilds that asked are matched: each connected member may enter the war's dungeon (its way in and back as
        /// the other dungeons keep it) and learns so from the guild's info (ANS_GUILDINFO's war record with its token).
        /// </summary>
        private void MatchGuildWar(Guild A, Guild B)
        {
            m_GuildWarRequests.Remove(A.Idx);
            m_GuildWarRequests.Remove(B.Idx);
            A.WarFoe = B;
            B.WarFoe = A;
            A.WarEnds = B.WarEnds = DateTime.UtcNow.AddSeconds(Data.Tables.GetIndunDef(GuildWarId).Value.TimeLimit);
            foreach (Guild g in new[] { A, B })
                foreach (Character m in g.Members)
                {
                    Link l = LinkOf(m);
                    if (l == null || l.Channel == null || m_Visits.ContainsKey(m))
                        continue;
                    m_Visits[m] = new DungeonVisit { Dungeon = FindDungeon(GuildWarId).Value, ReturnFieldId = m.FieldId, ReturnX = m.PosX, ReturnY = m.PosY };
                    GuildInfo(l, new REQ_GUILDINFO());
                }
        }

        /// <summary>The seconds left of the hero's guild war (its run time in the war's field).</summary>
        private float GuildWarLeft(Character c)
        {
            Guild guild = m_State.GuildOf(c);
            return guild == null || guild.WarFoe == null ? 0f : (float)Math.Max(0, (guild.WarEnds - DateTime.UtcNow).TotalSeconds);
        }

        /// <summary>On entering the war's field: the war ends for the hero's guild at its time.</summary>
        private void GuildWarEntered(Character c)
        {
            After((int)(GuildWarLeft(c) * 1000) + 100, () =>
            {
                Guild guild = m_State.GuildOf(c);
                if (guild != null && guild.WarFoe != null && DateTime.UtcNow >= guild.WarEnds)
                    EndGuildWar(guild);
            });
        }

        /// <summary>A guild's score and grade in a war: its members in the war's field; 2 for the more (the win), 1 for
        /// the fewer, 0 for a draw.</summary>
        public static byte GuildWarGrade(uint Score, uint FoeScore)
        {
            return (byte)(Score > FoeScore ? 2 : Score < FoeScore ? 1 : 0);
        }

        /// <summary>
        /// The war's end: each member of both guilds in the war's field gets SYN_INDUNCLEAR with both guilds' scores and
        /// grades (the clear's grade its guild's); a member who has not entered can no longer.
        /// </summary>
        private void EndGuildWar(Guild A)
        {
            Guild[] guilds = { A, A.WarFoe };
            guilds[0].WarFoe = guilds[1].WarFoe = null;
            uint[] scores = new uint[2];
            for (int i = 0; i < 2; ++i)
                foreach (Character m in guilds[i].Members)
                {
                    DungeonVisit v;
                    if (m_Visits.TryGetValue(m, out v) && v.Dungeon.Id == GuildWarId && v.Inside && m.FieldId == GuildWarId)
                        scores[i]++;
                }
            for (int i = 0; i < 2; ++i)
                foreach (Character m in guilds[i].Members)
                {
                    DungeonVisit v;
                    if (!m_Visits.TryGetValue(m, out v) || v.Dungeon.Id != GuildWarId)
                        continue;
                    Link l = LinkOf(m);
                    if (!v.Inside || l == null || m.FieldId != GuildWarId)
                    {
                        if (!v.Inside)
                            m_Visits.Remove(m);
                        continue;
                    }
                    v.Cleared = true;
                    byte grade = GuildWarGrade(scores[i], scores[1 - i]);
                    SYN_INDUNCLEAR syn = new SYN_INDUNCLEAR();
                    syn.Header = Head(CMD.SYN_INDUNCLEAR, Rtn.SUCCESS);
                    syn.FieldId = GuildWarId;
                    syn.bClear = (byte)(grade == 2 ? 1 : 0);
                    syn.Timeout = 60.0f;
                    syn.ClearTime = Environment.TickCount - v.EnterTick;
                    syn.ClearGrade = grade;
                    syn.InfoNum = 2;
                    CPacketWriter writer = new CPacketWriter();
                    writer.Write(syn);
                    foreach (int k in new[] { i, 1 - i })
                        writer.Write(new GUILDWARINDUNGUILD_INFO { GuildIdx = guilds[k].Idx, szGuildName = guilds[k].Name, Score = scores[k],
                            Grade = GuildWarGrade(scores[k], scores[1 - k]) });
                    l.Send(writer);
                    Log.Write(l.Name, "-> SYN_INDUNCLEAR guild war " + guilds[i].Name + " " + scores[i] + " : " + scores[1 - i] + " " + guilds[1 - i].Name);
                    DestroyAfter(l, v, syn.Timeout);
                }
        }

        /// <summary>REQ_GUILDWAREVENTMATCHINGSTATE → its answer: 1 while the hero's guild waits for a match, else 0.</summary>
        private void GuildWarMatchingState(Link Link)
        {
            Guild guild = Link.Hero == null ? null : m_State.GuildOf(Link.Hero);
            short state = (short)(guild != null && m_GuildWarRequests.Contains(guild.Idx) ? 1 : 0);
            Answer(Link, new ANS_GUILDWAREVENTMATCHINGSTATE { Header = Head(CMD.ANS_GUILDWAREVENTMATCHINGSTATE, state) }, "state " + state);
        }

        /// <summary>
        /// REQ_INDUNENTER → ANS_INDUNENTER: a member enters the guild's dungeon, matched at once as the other dungeons are
        /// (ANS_MATCHINGINDUN and the move to the dungeon's server).
        /// </summary>
        private void IndunEnter(Link Link, REQ_INDUNENTER Req)
        {
            Character c = Link.Hero;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : m_State.GuildOf(c) == null ? CANNOT_FIND_GUILDINFO
                : Req.FieldId != GuildDungeonId ? (short)EERROR_CODE.INVALID_PORTALINFO : Rtn.SUCCESS;
            Answer(Link, new ANS_INDUNENTER { Header = Head(CMD.ANS_INDUNENTER, result) }, "dungeon " + Req.FieldId + " rtn " + result);
            if (result == Rtn.SUCCESS)
                MatchingIndun(Link, new REQ_MATCHINGINDUN { FieldId = Req.FieldId });
        }

        /// <summary>REQ_GUILDBOSSLIST → ANS_GUILDBOSSLIST: the bosses, none of whose rewards is taken yet.</summary>
        private void GuildBossList(Link Link)
        {
            Guild guild = Link.Hero == null ? null : m_State.GuildOf(Link.Hero);
            ANS_GUILDBOSSLIST ans = new ANS_GUILDBOSSLIST();
            ans.Header = Head(CMD.ANS_GUILDBOSSLIST, guild == null ? CANNOT_FIND_GUILDINFO : Rtn.SUCCESS);
            if (guild != null)
                ans.BossNum = (ushort)GuildBosses.Length;
            CPacketWriter writer = new CPacketWriter();
            writer.Write(ans);
            for (int i = 0; i < ans.BossNum; ++i)
                writer.Write(new GUILDBOSSMEMBER { MonsterId = GuildBosses[i].MonsterId });
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_GUILDBOSSLIST " + ans.BossNum + " bosses");
        }

        /// <summary>The result of summoning a guild boss: one of the rows, in the guild's dungeon, none out yet, for the gold held.</summary>
        public static short RecallBossResult(ushort MonsterId, ushort HeroFieldId, bool BossOut, long GoldHeld)
        {
            int row = Array.FindIndex(GuildBosses, b => b.MonsterId == MonsterId);
            if (row < 0 || HeroFieldId != GuildDungeonId)
                return CANNOT_FIND_GUILDBOSSINFO;
            if (BossOut)
                return ALEADY_EXISTS_GUILDBOSS;
            if (GoldHeld < GuildBosses[row].PointBalance)
                return NOTENOUGH_POINT;
            return Rtn.SUCCESS;
        }

        /// <summary>
        /// REQ_RECALLGUILDBOSS → ANS_RECALLGUILDBOSS with the gold left; the boss stands at the dungeon's middle
        /// (SYN_MONSTERIN) and the members hear of it (SYN_RECALLGUILDBOSS).
        /// </summary>
        private void RecallGuildBoss(Link Link, REQ_RECALLGUILDBOSS Req)
        {
            Character c = Link.Hero;
            Guild guild = c == null ? null : m_State.GuildOf(c);
            FieldMonster was;
            bool bossOut = guild != null && m_GuildBossOut.TryGetValue(guild.Idx, out was) && !was.Dead && m_Monsters.Contains(was);
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : guild == null ? CANNOT_FIND_GUILDINFO
                : RecallBossResult(Req.MonsterId, c.FieldId, bossOut, c.Point(Gold));
            ANS_RECALLGUILDBOSS ans = new ANS_RECALLGUILDBOSS();
            ans.Header = Head(CMD.ANS_RECALLGUILDBOSS, result);
            ans.PointType = Gold;
            if (result == Rtn.SUCCESS)
                c.Points[Gold] = c.Point(Gold) - Array.Find(GuildBosses, b => b.MonsterId == Req.MonsterId).PointBalance;
            if (c != null)
                ans.PointBalance = c.Point(Gold);
            Answer(Link, ans, "boss " + Req.MonsterId + " rtn " + result);
            if (result != Rtn.SUCCESS)
                return;
            FieldMonster boss = Place(new MonsterSpawn { Kind = Combat.Golem, FieldId = GuildDungeonId, PosX = 32, PosY = 32 });
            m_GuildBossOut[guild.Idx] = boss;
            MonsterIn(Link, boss);
            ToMembers(guild, null, new SYN_RECALLGUILDBOSS { Header = Head(CMD.SYN_RECALLGUILDBOSS, Rtn.SUCCESS), bIsRecall = 1 }, "boss " + Req.MonsterId);
            NoticeGuildBoss(guild, Req.MonsterId, c);
        }
    }
}
