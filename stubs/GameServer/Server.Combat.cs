// The stand-in game server, combat: the monsters it places on a field when the hero enters it, the hero's
// skill on a monster (damage from the skill and the hero's level against the monster's defence) or, in a PvP field, on
// another hero that the PK modes allow (against its level), the monster's answer on the hero, a monster's death with its
// booty on the ground, picking the booty up, the hero's death and revival, a dead monster's return a few seconds later,
// and a monster striking a hero that stands beside it. It knows the client's data rows (monsterdef 601-602, skilldef
// 601-602, bootydef 601) by the few facts its answers need; no other game rules.
using System;
using System.Collections.Generic;
using System.Threading;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;
using CMD = PacketDef.EPAKCETCMD;

namespace GameServer
{
    /// <summary>A monster kind: its SMonsterDEF row and the facts of it that the answers use.</summary>
    public struct MonsterKind
    {
        public ushort Race;         // SMonsterDEF.Id
        public ushort Class, Lev;
        public int MaxHp;
        public int Attack, Defense;
        public ushort SkillId;      // the monster's own strike (SSkillDEF)
        public ushort BootyId;      // what it drops (SBootyDEF), 0 for nothing
    }

    /// <summary>A monster standing on a field.</summary>
    public class FieldMonster
    {
        public uint Id;
        public MonsterKind Kind;
        public ushort FieldId;
        public float PosX, PosY;
        public int Hp;
        public bool Dead => Hp <= 0;
    }

    /// <summary>The fighting state of a character: its HP and the booty it holds.</summary>
    public class Fighter
    {
        public int Hp = Combat.HeroMaxHp;
        public readonly Dictionary<ushort, short> Booty = new Dictionary<ushort, short>();
        public bool Dead => Hp <= 0;
    }

    /// <summary>The combat rules the answers rest on (pure, so they can be checked without a connection).</summary>
    public static class Combat
    {
        public const int HeroMaxHp = 100, HeroMaxMp = 100;

        /// <summary>The hero's own strike (SSkillDEF 601), which every hero has beside the skills it learns.</summary>
        public const ushort HeroSkillId = 601;

        public static readonly MonsterKind Slime = new MonsterKind { Race = 601, Class = 5, Lev = 1, MaxHp = 60, Attack = 6, Defense = 0, SkillId = 602, BootyId = 601 };
        public static readonly MonsterKind Golem = new MonsterKind { Race = 602, Class = 5, Lev = 5, MaxHp = 400, Attack = 40, Defense = 5, SkillId = 602, BootyId = 0 };
        public static readonly MonsterKind[] Kinds = { Slime, Golem };

        public static int HeroAttack(ushort Lev) { return 10 + 2 * Lev; }

        /// <summary>Damage of the hero's skill on a monster or another hero: the skill's Attack (its skilldef row; none for an
        /// unknown skill) plus the hero's attack (10 + 2 a level) less the target's defence, never below 1.</summary>
        public static int HeroDamage(ushort SkillId, ushort HeroLev, int Defense)
        {
            SSkillDEF? skill = Data.Tables.GetSkillDef(SkillId);
            int attack = skill != null ? skill.Value.Attack : 0;
            return Math.Max(1, attack + HeroAttack(HeroLev) - Defense);
        }

        /// <summary>Whether the hero may strike another hero of its field, as the client's CSkillManager.CheckPvpState picks
        /// it: only in a field of fielddef PvpType 1; a caster in peace by the target's PK mode, another by its own; no mode
        /// strikes from peace, and the party and guild modes spare the caster's party and guild.</summary>
        public static bool PkTarget(State s, Character Caster, Character Target)
        {
            byte mode = Caster.PvpState == (byte)EOBJECT_PVPSTATE.PVP_FREE ? Target.PvpState : Caster.PvpState;
            return Server.CheckChangePvpState(Caster) == Rtn.SUCCESS && mode != (byte)EOBJECT_PVPSTATE.PVP_FREE
                && !(mode == (byte)EOBJECT_PVPSTATE.PVP_PARTY && s.PartyOf(Caster) != null && s.PartyOf(Caster) == s.PartyOf(Target))
                && !(mode == (byte)EOBJECT_PVPSTATE.PVP_GUILD && s.GuildOf(Caster) != null && s.GuildOf(Caster) == s.GuildOf(Target));
        }

        /// <summary>Whether the character can use the skill: its own strike or a skill it has learned.</summary>
        public static bool HasSkill(Character c, ushort SkillId)
        {
            return SkillId == HeroSkillId || c.Skills.Contains(SkillId);
        }

        /// <summary>Damage of a monster's strike on the hero (a hero's defence is its level): never below 1.</summary>
        public static int MonsterDamage(MonsterKind Attacker, ushort HeroLev)
        {
            return Math.Max(1, Attacker.Attack - HeroLev);
        }

        /// <summary>Whether a hero standing at X, Y is near enough for the monster to strike it unasked.</summary>
        public static bool InAggroRange(FieldMonster M, float X, float Y, float Range)
        {
            return (M.PosX - X) * (M.PosX - X) + (M.PosY - Y) * (M.PosY - Y) <= Range * Range;
        }

        /// <summary>What a revival of the client's EREVIVALSTATE type costs: cash (the pointuse row REVIVAL) or a revival stone; 0 for in place.</summary>
        public static long RevivePrice(byte ReviveType, out ushort PointType)
        {
            PointType = ReviveType == (byte)EREVIVALSTATE.ITEM ? (ushort)EPOINT_TYPE.REVIVAL_STONE : (ushort)EPOINT_TYPE.CASH;
            return ReviveType == (byte)EREVIVALSTATE.CURSE ? 10 : ReviveType == (byte)EREVIVALSTATE.ITEM ? 1 : 0;
        }

        /// <summary>HP after a hit, never below 0.</summary>
        public static int Apply(int Hp, int Damage) { return Math.Max(0, Hp - Damage); }
    }

    public partial class Server
    {
        // EERROR_CODE's members as they cross the wire (see Rtn).
        private const short DEAD_CHARACTER = -1207;
        private const short DONT_REVIVECHARACTER = -1208;
        private const short INVALID_SKILL = -1500;
        private const short INVALID_SKILLTARGET = -1502;

        /// <summary>The wire's attacker types in SYN_*DAMAGE (the client's parsers: 2 a character, 3 a monster).</summary>
        private const ushort ByCharacter = 2, ByMonster = 3;
        /// <summary>EOBJECT_STATE as it crosses the wire: 0 is dead, 1 alive.</summary>
        private const int StateDie = 0, StateAlive = 1;

        /// <summary>How far a skill reaches (SSkillDEF.Distance 2 plus both radii and some slack for the client's move).</summary>
        private const float SkillReach = 6.0f;
        /// <summary>How long a dead monster lies before it is taken off and placed again.</summary>
        public int RespawnMs = 5000;
        /// <summary>A living monster strikes a living hero standing this near it once each AggroMs, unasked.</summary>
        private const float AggroRange = 3.0f;
        public int AggroMs = 2000;
        private Timer m_AggroTimer;

        private struct MonsterSpawn { public MonsterKind Kind; public ushort FieldId; public float PosX, PosY; }

        /// <summary>The monsters that the regen data places (Data.Placed): on field 1000 a slime and a golem, in the battle
        /// zone (2400) a golem off the way to its end.</summary>
        private static readonly MonsterSpawn[] Spawns = Data.Placed(EOBJECT_TYPE.EOT_MONSTER).ConvertAll(r =>
            new MonsterSpawn { Kind = Array.Find(Combat.Kinds, k => k.Race == r.ObjectId), FieldId = r.RegenFieldId, PosX = r.PosX, PosY = r.PosZ }).ToArray();

        private readonly List<FieldMonster> m_Monsters = new List<FieldMonster>();
        private readonly Dictionary<ulong, Fighter> m_Fighters = new Dictionary<ulong, Fighter>();
        private readonly Dictionary<uint, ushort> m_Drops = new Dictionary<uint, ushort>();   // drop id → booty id
        private uint m_NextMonsterId = 70001, m_NextDropId = 1;
        private readonly List<Timer> m_Timers = new List<Timer>();

        /// <summary>The monsters standing on a field now (placed at their spawn points on first sight of the field).</summary>
        public List<FieldMonster> MonstersOn(ushort FieldId)
        {
            if (!m_Monsters.Exists(m => m.FieldId == FieldId))
                foreach (MonsterSpawn s in Spawns)
                    if (s.FieldId == FieldId)
                        Place(s);
            return m_Monsters.FindAll(m => m.FieldId == FieldId);
        }

        private FieldMonster Place(MonsterSpawn s)
        {
            FieldMonster m = new FieldMonster { Id = m_NextMonsterId++, Kind = s.Kind, FieldId = s.FieldId, PosX = s.PosX, PosY = s.PosY, Hp = s.Kind.MaxHp };
            m_Monsters.Add(m);
            return m;
        }

        public Fighter FighterOf(Character c)
        {
            Fighter f;
            if (!m_Fighters.TryGetValue(c.Idx, out f))
                m_Fighters[c.Idx] = f = new Fighter();
            return f;
        }

        /// <summary>ANS_CHARACTERINFO's skill records (SkillNum 1): the hero's strike.</summary>
        private static void WriteHeroSkills(CPacketWriter Writer)
        {
            Writer.Write(new SKILL_INFO { SkillId = Combat.HeroSkillId });
        }

        /// <summary>ANS_CHARACTERINFO's quick slot records (QuickSlotNum 1): the strike on the first skill slot.</summary>
        private static void WriteHeroQuickSlots(CPacketWriter Writer)
        {
            Writer.Write(new QUICKSLOT_INFO { SlotId = (ushort)EQUICK_SLOT.EQUICK_Q, ObjectId = Combat.HeroSkillId });
        }

        /// <summary>After ANS_ENTERMAP: SYN_MONSTERIN for each monster of the hero's field.</summary>
        private void MonstersIn(Link Link)
        {
            Character c = Link.Hero;
            if (c == null)
                return;
            Fighter f = FighterOf(c);
            if (f.Dead)
                f.Hp = Combat.HeroMaxHp;
            foreach (FieldMonster m in MonstersOn(c.FieldId))
                MonsterIn(Link, m);
            if (m_AggroTimer == null)
            {
                m_AggroTimer = new Timer(_ => Aggro(), null, AggroMs, AggroMs);
                m_Timers.Add(m_AggroTimer);
            }
        }

        /// <summary>Each living monster strikes the living heroes of its field within AggroRange (as after a hit).</summary>
        private void Aggro()
        {
            lock (m_State.Lock)
                foreach (Link link in m_Online)
                {
                    Character c = link.Hero;
                    if (c == null)
                        continue;
                    Fighter f = FighterOf(c);
                    foreach (FieldMonster m in m_Monsters)
                        if (!f.Dead && !m.Dead && m.FieldId == c.FieldId && Combat.InAggroRange(m, c.PosX, c.PosY, AggroRange))
                            StrikeBack(link, m, c, f);
                }
        }

        private static void MonsterIn(Link Link, FieldMonster m)
        {
            SYN_MONSTERIN syn = new SYN_MONSTERIN();
            syn.Header = Head(CMD.SYN_MONSTERIN, Rtn.SUCCESS);
            syn.MonsterInfo.Id = m.Id;
            syn.MonsterInfo.Race = m.Kind.Race;
            syn.MonsterInfo.Class = m.Kind.Class;
            syn.MonsterInfo.Lev = m.Kind.Lev;
            syn.MonsterInfo.State = (byte)(m.Dead ? StateDie : StateAlive);
            syn.MonsterInfo.CurHp = m.Hp;
            syn.MonsterInfo.MaxHp = m.Kind.MaxHp;
            syn.MonsterInfo.FieldId = m.FieldId;
            syn.MonsterInfo.MoveSpeed = 3.0f;
            syn.MonsterInfo.AttackSpeed = 1.0f;
            syn.MonsterInfo.Size = 1.0f;
            syn.MonsterInfo.PosX = syn.MonsterInfo.DestPosX = m.PosX;
            syn.MonsterInfo.PosY = syn.MonsterInfo.DestPosY = m.PosY;
            syn.MonsterInfo.DirY = -1.0f;
            syn.MonsterInfo.DestCellIdx = -1;
            Answer(Link, syn, "monster " + m.Id + " race " + m.Kind.Race + " hp " + m.Hp + " at " + m.PosX + ", " + m.PosY);
        }

        /// <summary>
        /// REQ_CHARACTERUSESKILL (and its TARGET_INFO records) → ANS_CHARACTERUSESKILL, SYN_MONSTERDAMAGE with the damage
        /// and the monster's state; a monster left alive strikes back (SYN_MONSTERUSESKILL, SYN_CHARACTERDAMAGE); a dead
        /// one drops its booty (SYN_DROPITEMLIST) and returns later. Another hero shown in the field (Combat.PkTarget) takes
        /// the strike as a monster would, told to the heroes there (SYN_CHARACTERDAMAGE). A skill the hero lacks, a target not
        /// on the field, a dead or far one, or a dead hero is refused with its code.
        /// </summary>
        private void UseSkill(Link Link, CPacketReader Reader)
        {
            REQ_CHARACTERUSESKILL req = Reader.Read<REQ_CHARACTERUSESKILL>();
            TARGET_INFO target = req.TargetNum > 0 ? Reader.Read<TARGET_INFO>() : new TARGET_INFO();
            Character c = Link.Hero;
            Fighter f = c == null ? null : FighterOf(c);
            FieldMonster m = c == null ? null : m_Monsters.Find(x => x.Id == target.Id && x.FieldId == c.FieldId);
            Character t = c == null || m != null ? null : InSight(Link).ConvertAll(l => l.Hero).Find(x => (uint)x.Idx == target.Id);

            short result = Rtn.SUCCESS;
            if (c == null)
                result = Rtn.NOTFOUND_CHARACTERINFO;
            else if (!Combat.HasSkill(c, req.SkillId))
                result = INVALID_SKILL;
            else if (f.Dead)
                result = DEAD_CHARACTER;
            else if (t != null ? !Combat.PkTarget(m_State, c, t) || FighterOf(t).Dead || Distance(req.PosX, req.PosY, t.PosX, t.PosY) > SkillReach
                : m == null || m.Dead || Distance(req.PosX, req.PosY, m.PosX, m.PosY) > SkillReach)
                result = INVALID_SKILLTARGET;

            ANS_CHARACTERUSESKILL ans = new ANS_CHARACTERUSESKILL();
            ans.Header = Head(CMD.ANS_CHARACTERUSESKILL, result);
            ans.SkillId = req.SkillId;
            ans.Id = c != null ? (uint)c.Idx : 0;
            Answer(Link, ans, "skill " + req.SkillId + " on " + target.Id + " rtn " + result);
            if (result != Rtn.SUCCESS)
                return;

            c.PosX = req.PosX;
            c.PosY = req.PosY;
            if (t != null)
            {
                Fighter tf = FighterOf(t);
                int hit = Combat.HeroDamage(req.SkillId, c.Lev, t.Lev);
                tf.Hp = Combat.Apply(tf.Hp, hit);
                List<Link> field = InSight(Link);
                field.Add(Link);
                foreach (Link l in field)
                    CharacterDamage(l, t, tf, hit, req.SkillId, (uint)c.Idx, ByCharacter);
                return;
            }
            int damage = Combat.HeroDamage(req.SkillId, c.Lev, m.Kind.Defense);
            m.Hp = Combat.Apply(m.Hp, damage);

            SYN_MONSTERDAMAGE dmg = new SYN_MONSTERDAMAGE();
            dmg.Header = Head(CMD.SYN_MONSTERDAMAGE, Rtn.SUCCESS);
            dmg.TargetId = m.Id;
            dmg.Damage = damage;
            dmg.SkillId = req.SkillId;
            dmg.Id = (uint)c.Idx;
            dmg.Type = ByCharacter;
            dmg.TargetState = m.Dead ? StateDie : StateAlive;
            Answer(Link, dmg, "monster " + m.Id + " -" + damage + " hp " + m.Hp);

            if (m.Dead)
                MonsterDies(Link, m);
            else
                StrikeBack(Link, m, c, f);
        }

        private static double Distance(float X1, float Y1, float X2, float Y2)
        {
            return Math.Sqrt((X1 - X2) * (X1 - X2) + (Y1 - Y2) * (Y1 - Y2));
        }

        /// <summary>The monster answers a hit with its own strike on the hero.</summary>
        private void StrikeBack(Link Link, FieldMonster m, Character c, Fighter f)
        {
            SYN_MONSTERUSESKILL use = new SYN_MONSTERUSESKILL();
            use.Header = Head(CMD.SYN_MONSTERUSESKILL, Rtn.SUCCESS);
            use.Id = m.Id;
            use.SkillId = m.Kind.SkillId;
            use.TargetNum = 1;
            CPacketWriter writer = new CPacketWriter();
            writer.Write(use);
            writer.Write(new TARGET_INFO { Type = (byte)EOBJECT_TYPE.OBJECT_HERO, Id = (uint)c.Idx });
            Link.Send(writer);

            int damage = Combat.MonsterDamage(m.Kind, c.Lev);
            f.Hp = Combat.Apply(f.Hp, damage);
            CharacterDamage(Link, c, f, damage, m.Kind.SkillId, m.Id, ByMonster);
        }

        /// <summary>SYN_CHARACTERDAMAGE: the hero c (its fighting state f) took the damage of the attacker's skill; at 0 HP it dies.</summary>
        private static void CharacterDamage(Link To, Character c, Fighter f, int Damage, ushort SkillId, uint Attacker, ushort Type)
        {
            SYN_CHARACTERDAMAGE dmg = new SYN_CHARACTERDAMAGE();
            dmg.Header = Head(CMD.SYN_CHARACTERDAMAGE, Rtn.SUCCESS);
            dmg.TargetId = (uint)c.Idx;
            dmg.Damage = Damage;
            dmg.SkillId = SkillId;
            dmg.Id = Attacker;
            dmg.Type = Type;
            dmg.TargetState = f.Dead ? StateDie : StateAlive;
            Answer(To, dmg, "hero " + c.Idx + " -" + Damage + " hp " + f.Hp + (f.Dead ? " (dies)" : ""));
        }

        /// <summary>A dead monster gives the hero its exp (its monsterdef row's) and drops its booty beside it; a few seconds
        /// later it is taken off and placed again.</summary>
        private void MonsterDies(Link Link, FieldMonster m)
        {
            SMonsterDEF? def = Data.Tables.GetMonsterDef(m.Kind.Race);
            if (def != null && Link.Hero != null)
                GainExp(Link, Link.Hero, def.Value.Exp);
            if (m.Kind.BootyId != 0)
            {
                uint dropId = m_NextDropId++;
                m_Drops[dropId] = m.Kind.BootyId;
                SYN_DROPITEMLIST drop = new SYN_DROPITEMLIST();
                drop.Header = Head(CMD.SYN_DROPITEMLIST, Rtn.SUCCESS);
                drop.Id = m.Id;
                drop.PosX = m.PosX;
                drop.PosY = m.PosY;
                drop.LifeTime = 60;
                drop.ItemNum = 1;
                CPacketWriter writer = new CPacketWriter();
                writer.Write(drop);
                writer.Write(new DROPITEM_INFO { Id = dropId, Type = (ushort)EPROPERTY_TYPE.BOOTY, ItemId = m.Kind.BootyId, Amount = 1 });
                Link.Send(writer);
                Log.Write(Link.Name, "-> SYN_DROPITEMLIST drop " + dropId + " booty " + m.Kind.BootyId);
            }

            After(RespawnMs, () =>
            {
                if (!m_Monsters.Remove(m))
                    return;
                SYN_MONSTEROUT outPacket = new SYN_MONSTEROUT();
                outPacket.Header = Head(CMD.SYN_MONSTEROUT, Rtn.SUCCESS);
                outPacket.Id = m.Id;
                FieldMonster again = Place(new MonsterSpawn { Kind = m.Kind, FieldId = m.FieldId, PosX = m.PosX, PosY = m.PosY });
                if (Link.Hero != null && Link.Hero.FieldId == m.FieldId)
                {
                    Answer(Link, outPacket, "monster " + m.Id);
                    MonsterIn(Link, again);
                }
            });
        }

        /// <summary>REQ_PICKITEM → ANS_PICKITEM with the booty's new count; a drop that is not there is refused.</summary>
        private void PickItem(Link Link, REQ_PICKITEM Req)
        {
            Character c = Link.Hero;
            ushort bootyId;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : m_Drops.TryGetValue(Req.Id, out bootyId) ? Rtn.SUCCESS : DONTEXIST_ITEM;
            ANS_PICKITEM ans = new ANS_PICKITEM();
            ans.Header = Head(CMD.ANS_PICKITEM, result);
            CPacketWriter writer = new CPacketWriter();
            if (result == Rtn.SUCCESS)
            {
                bootyId = m_Drops[Req.Id];
                m_Drops.Remove(Req.Id);
                Fighter f = FighterOf(c);
                short amount;
                f.Booty.TryGetValue(bootyId, out amount);
                f.Booty[bootyId] = ++amount;
                ans.BootyNum = 1;
                writer.Write(ans);
                writer.Write(new BOOTY_INFO { BootyId = bootyId, Amount = amount });
                Link.Send(writer);
                Log.Write(Link.Name, "-> ANS_PICKITEM drop " + Req.Id + " booty " + bootyId + " x" + amount);
                return;
            }
            writer.Write(ans);
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_PICKITEM drop " + Req.Id + " rtn " + result);
        }

        /// <summary>
        /// REQ_REVIVE → ANS_REVIVE: a dead hero stands up where it fell with full HP; a living one is refused. The cash
        /// revival (EREVIVALSTATE.CURSE) takes the price of the client's pointuse row (REVIVAL: 10 cash), the item
        /// revival (ITEM) one revival stone; either is refused when the hero lacks it, and the new balance follows
        /// (SYN_UPDATEPOINT).
        /// </summary>
        private void Revive(Link Link, REQ_REVIVE Req)
        {
            Character c = Link.Hero;
            Fighter f = c == null ? null : FighterOf(c);
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : !f.Dead || !CanReviveIn(c) ? DONT_REVIVECHARACTER : Rtn.SUCCESS;
            ushort priceType;
            long price = Combat.RevivePrice(Req.ReviveType, out priceType);
            if (result == Rtn.SUCCESS && price > 0 && c.Point(priceType) < price)
                result = Req.ReviveType == (byte)EREVIVALSTATE.ITEM ? NOTENOUGH_ITEM : NOTENOUGH_POINT;
            if (result == Rtn.SUCCESS && price > 0)
                AddPoint(Link, priceType, -price);
            ANS_REVIVE ans = new ANS_REVIVE();
            ans.Header = Head(CMD.ANS_REVIVE, result);
            if (c != null)
            {
                if (result == Rtn.SUCCESS)
                {
                    f.Hp = Combat.HeroMaxHp;
                    Revived(Link, c);
                }
                ans.CurHp = f.Hp;
                ans.CurMp = Combat.HeroMaxMp;
                ans.FieldId = c.FieldId;
                ans.PosX = c.PosX;
                ans.PosY = c.PosY;
            }
            Answer(Link, ans, "type " + Req.ReviveType + " rtn " + result + " hp " + ans.CurHp);
        }

        /// <summary>Runs Do once, under the state's lock, Ms milliseconds from now (unless the host stops first).</summary>
        private void After(int Ms, Action Do)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                lock (m_State.Lock)
                {
                    m_Timers.Remove(timer);
                    Do();
                }
                timer.Dispose();
            }, null, Timeout.Infinite, Timeout.Infinite);
            m_Timers.Add(timer);
            timer.Change(Ms, Timeout.Infinite);
        }

        /// <summary>Stops the pending monster returns (the host's end).</summary>
        public void StopTimers()
        {
            lock (m_State.Lock)
            {
                foreach (Timer t in m_Timers)
                    t.Dispose();
                m_Timers.Clear();
            }
        }
    }
}
