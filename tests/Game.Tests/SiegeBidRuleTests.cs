// The rules the siege bid rests on: the stand-in server refuses a bid with the client's own codes, each of
// which the client's error text list names; the guild level the bid needs is carried from the guild's exp on the
// guildlev rows as the client carries it.
using System.IO;
using GameServer;
using Xunit;

public class SiegeBidRuleTests
{
    static string DataDir(string Bundle)
    {
        return Path.Combine(Player.FindAssets(), "StreamingAssets", "Android", "data", "korea", Bundle);
    }

    [Fact]
    public void RefusedBid_HasTheClientsCode_AndItsErrorText()
    {
        CDataManager Data = new CDataManager();
        using (StreamReader Reader = new StreamReader(Path.Combine(DataDir("ddatafile_kor.unity3d"), "errortextlist_kor.txt")))
            Data.LoadErrorTextList(Reader);

        short[] Refusals =
        {
            Server.SiegeBidResult(2800, true, 5, false, 500, 0, 1000),
            Server.SiegeBidResult(Server.SiegeId, false, 5, false, 500, 0, 1000),
            Server.SiegeBidResult(Server.SiegeId, true, 4, false, 500, 0, 1000),
            Server.SiegeBidResult(Server.SiegeId, true, 5, true, 500, 0, 1000),
            Server.SiegeBidResult(Server.SiegeId, true, 5, false, 600, 600, 1000),
            Server.SiegeBidResult(Server.SiegeId, true, 5, false, 500, 0, 499),
        };
        Assert.Equal(new[] { (short)EERROR_CODE.CLOSED_MATCHINGSIEGEWAR, (short)EERROR_CODE.DONTHAVE_RIGHT,
            (short)EERROR_CODE.NOTENOUGH_GUILDLEV, (short)EERROR_CODE.CANNOT_MATCHING_SIEGEWARGUILD,
            (short)EERROR_CODE.TOOLOWPRICE_MATCHINGSIEGEWAR, (short)EERROR_CODE.NOTENOUGH_POINT }, Refusals);
        foreach (short Code in Refusals)
            Assert.False(string.IsNullOrEmpty(Data.GetErrorText(Code)), "no text for " + Code);
        Assert.Equal("입찰 금액이 최고 입찰가보다 높아야 합니다.", Data.GetErrorText((short)EERROR_CODE.TOOLOWPRICE_MATCHINGSIEGEWAR));
        Assert.False(string.IsNullOrEmpty(Data.GetErrorText((short)EERROR_CODE.CANNOT_FIND_GUILDINFO)));
        Assert.Equal(Rtn.SUCCESS, Server.SiegeBidResult(Server.SiegeId, true, 5, false, 601, 600, 601));
    }

    [Fact]
    public void GuildLevel_IsCarriedFromItsExp_OnTheGuildlevRows()
    {
        CDataManager Data = new CDataManager();
        using (BinaryReader Reader = new BinaryReader(File.OpenRead(Path.Combine(DataDir("datafile_kor.unity3d"), "guildlev.bytes"))))
            Data.LoadGuildLev(Reader);
        for (ushort Lev = 1; Lev <= Server.GuildLevExp.Length; ++Lev)
            Assert.Equal(Data.GetGuildLev(Lev).Value.Exp, Server.GuildLevExp[Lev - 1]);
        Assert.Null(Data.GetGuildLev((ushort)(Server.GuildLevExp.Length + 1)));

        // (level, exp) → (level, exp left), as CGuildManager.AddExp leaves the guild info.
        uint[][] Cases =
        {
            new uint[] { 1, 999, 1, 999 },
            new uint[] { 1, 1000, 2, 0 },
            new uint[] { 1, 4030, 3, 30 },
            new uint[] { 4, 9999, 4, 9999 },
            new uint[] { 1, 20000, 5, 0 },          // level 5: 1000 + 3000 + 6000 + 10000 from level 1
            new uint[] { 5, 40000, 5, 15000 },      // the last row: the level stays, the exp stops at the row's
        };
        foreach (uint[] c in Cases)
        {
            ushort Lev = (ushort)c[0];
            uint Exp = c[1];
            Server.CarryGuildLev(ref Lev, ref Exp);
            Assert.Equal(c[2], Lev);
            Assert.Equal(c[3], Exp);
        }

        // The guild list's rows carry the exp from level 1, which the client's CalcGuildLev(1, Exp) takes back to the level.
        Assert.Equal(0u, Server.GuildTotalExp(1, 0));
        Assert.Equal(4030u, Server.GuildTotalExp(3, 30));
        Assert.Equal(20000u, Server.GuildTotalExp(5, 0));
    }
}
