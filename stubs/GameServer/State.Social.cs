// The stand-in game server's state, the social part (jobs 12 and 13): parties, friends, mail and guilds.
using System.Collections.Generic;

namespace GameServer
{
    public class Party
    {
        public ulong Owner;                                     // the leader's character index
        public readonly List<Character> Members = new List<Character>();
    }

    public class Guild
    {
        public ulong Idx;
        public string Name;
        public ulong Master;                                    // the master's character index
        public readonly List<Character> Members = new List<Character>();
    }

    public partial class State
    {
        public readonly List<Party> Parties = new List<Party>();
        public readonly List<Guild> Guilds = new List<Guild>();

        public Party PartyOf(Character c)
        {
            return Parties.Find(p => p.Members.Contains(c));
        }

        public Guild GuildOf(Character c)
        {
            return Guilds.Find(g => g.Members.Contains(c));
        }
    }
}
