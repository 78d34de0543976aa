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

        /// <summary>Each character's friends (character indexes), by character index.</summary>
        public readonly Dictionary<ulong, List<ulong>> Friends = new Dictionary<ulong, List<ulong>>();

        /// <summary>Invitations waiting for an answer: the invited character's index → the inviting one's.</summary>
        public readonly Dictionary<ulong, ulong> FriendAsks = new Dictionary<ulong, ulong>();
        public readonly Dictionary<ulong, ulong> PartyAsks = new Dictionary<ulong, ulong>();

        public List<ulong> FriendsOf(Character c)
        {
            List<ulong> list;
            if (!Friends.TryGetValue(c.Idx, out list))
                Friends[c.Idx] = list = new List<ulong>();
            return list;
        }

        public Character FindCharacter(ulong Idx)
        {
            return Characters.Find(c => c.Idx == Idx);
        }

        public Character FindCharacter(int GrpId, string Name)
        {
            return Characters.Find(c => c.GrpId == GrpId && string.Equals(c.Name, (Name ?? string.Empty).Trim(), System.StringComparison.OrdinalIgnoreCase));
        }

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
