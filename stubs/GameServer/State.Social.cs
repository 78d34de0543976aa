// The stand-in game server's state, the social part: parties, friends, mail and guilds.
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
        public readonly Dictionary<ulong, ushort> Positions = new Dictionary<ulong, ushort>();   // 1 master .. 5 member
        public readonly List<Character> Waits = new List<Character>();                         // join requests
        public readonly List<PacketDataDef.GUILD_HISTORY> History = new List<PacketDataDef.GUILD_HISTORY>();
        public string Recruit = string.Empty;
        public string Notice = string.Empty;
        public byte JoinState = 2;                              // EGUILD_JOIN_STATE: 0 closed, 1 at once, 2 on approval
        public ushort LimitLev = 1;
        public ushort Lev = 1;                                  // the guildlev row (5 may bid for the siege)
        public uint Exp;                                        // within the level, as the client's guild info holds it
        public int SiegeBid;                                    // the gold bid for the siege, 0 none
        public readonly Dictionary<ulong, int> Contribs = new Dictionary<ulong, int>();    // by character index
        public readonly Dictionary<ulong, int> ContribToday = new Dictionary<ulong, int>(); // contribution types done today
        public System.DateTime ContribDay;                      // the day ContribToday holds
        public Guild WarFoe;                                    // the guild war's foe while matched, and when the war ends
        public System.DateTime WarEnds;
    }

    /// <summary>A letter in a character's mailbox and what it carries.</summary>
    public class Post
    {
        public long Idx;
        public ushort Type;
        public string Sender;
        public string Title;
        public string Contents;
        public bool Read;
        public uint LifeTime;                                   // seconds left
        public readonly List<PacketDataDef.POST_ITEM> Items = new List<PacketDataDef.POST_ITEM>();
    }

    public partial class State
    {
        /// <summary>Each character's mailbox, newest first, by character index.</summary>
        public readonly Dictionary<ulong, List<Post>> Posts = new Dictionary<ulong, List<Post>>();
        private long m_NextPostIdx = 1;

        public List<Post> PostsOf(Character c)
        {
            List<Post> list;
            if (!Posts.TryGetValue(c.Idx, out list))
                Posts[c.Idx] = list = new List<Post>();
            return list;
        }

        /// <summary>Puts a letter (a type none of the client's special letter types name) at the top of the mailbox.</summary>
        public Post AddPost(Character To, string Sender, string Title, string Contents, params PacketDataDef.POST_ITEM[] Items)
        {
            Post post = new Post { Idx = m_NextPostIdx++, Type = 5, Sender = Sender, Title = Title, Contents = Contents, LifeTime = 7 * 86400 };
            post.Items.AddRange(Items);
            PostsOf(To).Insert(0, post);
            return post;
        }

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
