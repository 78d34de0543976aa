// The stand-in game server, the system notices: SYN_SYSTEMNOTICE where the server's own state has the event
// the notice tells of. The client's CChatManager.SynSystemNotice builds the text from the notice's type and ObjectId
// (a data row) and adds it to the chat's system list; BOSS_APPEARACNE also shows as the pop-up notice.
// - a quest's end at its reward NPC: QUESTEND with the NPC's npcdef row, to the hero (the text names no character);
// - the boss of a dungeon's cut scene appearing: BOSS_APPEARACNE with the cut scene's monster, to the hero in the dungeon,
// once the cut scene has ended (the cut scene hides every window, the pop-up notice too), and a guild boss summoned
// in the guild's dungeon: BOSS_APPEARACNE with it, to the guild's members.
using System.Collections.Generic;
using PacketDataDef;
using PacketDef;
using CMD = PacketDef.EPAKCETCMD;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>The boss each cut scene shows: the client's cutscenedef rows (Id → ObjectId, a monsterdef row).</summary>
        private static readonly Dictionary<ushort, ushort> CutSceneBoss = new Dictionary<ushort, ushort> { { 1, 602 } };

        private static void SystemNotice(Link Link, ESYSTEMNOTICE_TYPE Type, ushort ObjectId, Character c)
        {
            SYN_SYSTEMNOTICE syn = new SYN_SYSTEMNOTICE();
            syn.Header = Head(CMD.SYN_SYSTEMNOTICE, Rtn.SUCCESS);
            syn.Type = (ushort)Type;
            syn.ObjectId = ObjectId;
            syn.szName = c.Name;
            syn.Idx = c.Idx;
            Answer(Link, syn, Type + " " + ObjectId);
        }

        /// <summary>After the reward of a quest: QUESTEND with its reward NPC.</summary>
        private void NoticeQuestEnd(Link Link, ushort QuestId)
        {
            Quests.Def? d = Quests.Find(QuestId);
            if (Link.Hero != null && d != null)
                SystemNotice(Link, ESYSTEMNOTICE_TYPE.QUESTEND, d.Value.RewardNpcDefId, Link.Hero);
        }

        /// <summary>At the end of a dungeon's cut scene (the windows shown again): BOSS_APPEARACNE with the boss it shows, when it shows one.</summary>
        private void NoticeBossAppears(Link Link, ushort CutSceneId)
        {
            ushort boss;
            if (Link.Hero != null && CutSceneBoss.TryGetValue(CutSceneId, out boss))
                SystemNotice(Link, ESYSTEMNOTICE_TYPE.BOSS_APPEARACNE, boss, Link.Hero);
        }

        /// <summary>After a guild boss is summoned in the guild's dungeon: BOSS_APPEARACNE with it, to the guild's connected members.</summary>
        private void NoticeGuildBoss(Guild Guild, ushort MonsterId, Character By)
        {
            foreach (Character m in Guild.Members)
            {
                Link l = LinkOf(m);
                if (l != null)
                    SystemNotice(l, ESYSTEMNOTICE_TYPE.BOSS_APPEARACNE, MonsterId, By);
            }
        }
    }
}
