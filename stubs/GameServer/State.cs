// The stand-in game server: its state in memory — accounts, server groups with their channels, and each
// account's characters. Lost when the server stops.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public class Account
    {
        public ulong Idx;
        public ushort SId;                  // account type (PacketDataDef.EACCOUNT_TYPE)
        public string UId;
        public string Token;
        public ushort Language;
    }

    public class Channel
    {
        public long Idx;
        public ushort Port;
        public Group Group;
    }

    public class Group
    {
        public ushort GrpId;
        public string Name;
        public List<Channel> Channels = new List<Channel>();
    }

    public partial class Character
    {
        public ulong Idx;
        public ulong AccountIdx;
        public ushort GrpId;
        public string Name;
        public ushort Race;
        public ushort Class;
        public byte Gender;
        public byte Country;
        public ushort Hair;
        public ushort Face;
        public ushort Lev = 1;
        public ushort Options;
        public ushort FieldId;
        public float PosX;
        public float PosY;
        public float DirX;
        public float DirY = 1.0f;
    }

    public partial class State
    {
        public const string Ip = "127.0.0.1";

        /// <summary>Characters one account may hold in one server group.</summary>
        public const int MaxCharacters = 4;

        /// <summary>Where a new character starts (a field of the data tables and a point on it).</summary>
        public ushort StartFieldId = 1000;
        public float StartPosX = 8.0f;
        public float StartPosY = 8.0f;

        public readonly object Lock = new object();
        public readonly List<Group> Groups = new List<Group>();
        public readonly List<Account> Accounts = new List<Account>();
        public readonly List<Character> Characters = new List<Character>();

        private ulong m_NextAccountIdx = 1;
        private ulong m_NextCharacterIdx = 1;

        /// <summary>
        /// GroupCount groups of ChannelCount channels each; the channels listen on the ports after
        /// the entry port.
        /// </summary>
        public State(ushort EntryPort, int GroupCount, int ChannelCount)
        {
            ushort port = EntryPort;
            long channelIdx = 1;
            for (int g = 1; g <= GroupCount; ++g)
            {
                Group group = new Group { GrpId = (ushort)g, Name = "Server " + g };
                for (int c = 0; c < ChannelCount; ++c)
                    group.Channels.Add(new Channel { Idx = channelIdx++, Port = ++port, Group = group });
                Groups.Add(group);
            }
        }

        public Group FindGroup(int GrpId)
        {
            return Groups.Find(g => g.GrpId == GrpId);
        }

        /// <summary>The account of this type and id; made on first sight (Inserted tells).</summary>
        public Account GetAccount(ushort SId, string UId, out bool Inserted)
        {
            Account account = Accounts.Find(a => a.SId == SId && a.UId == UId);
            Inserted = account == null;
            if (account == null)
            {
                account = new Account { Idx = m_NextAccountIdx++, SId = SId, UId = UId, Token = Guid.NewGuid().ToString() };
                Accounts.Add(account);
            }
            return account;
        }

        public List<Character> CharactersOf(Account Account, int GrpId)
        {
            return Characters.FindAll(c => c.AccountIdx == Account.Idx && (GrpId < 0 || c.GrpId == GrpId));
        }

        public Character FindCharacter(Account Account, int GrpId, ulong Idx)
        {
            return Characters.Find(c => c.Idx == Idx && c.AccountIdx == Account.Idx && c.GrpId == GrpId);
        }

        public bool NameTaken(int GrpId, string Name)
        {
            return Characters.Exists(c => c.GrpId == GrpId && string.Equals(c.Name, Name, StringComparison.OrdinalIgnoreCase));
        }

        public Character AddCharacter(Account Account, int GrpId)
        {
            Character character = new Character
            {
                Idx = m_NextCharacterIdx++,
                AccountIdx = Account.Idx,
                GrpId = (ushort)GrpId,
                FieldId = StartFieldId,
                PosX = StartPosX,
                PosY = StartPosY,
            };
            Characters.Add(character);
            return character;
        }
    }
}
