// The rules the dungeons and the shop rest on, as the stand-in server applies them with the client's own codes: who may enter
// the dungeon, and what a product costs and who may buy it.
using GameServer;
using Xunit;

public class DungeonShopRuleTests
{
    [Fact]
    public void DungeonEnter_NeedsAKnownDungeon_ItsLevel_AndNoOtherMatching()
    {
        Assert.Equal((short)EERROR_CODE.INVALID_PORTALINFO, Server.EnterResult(1999, 10, false));
        Assert.Equal((short)EERROR_CODE.INVALID_CHARACTER_LEVEL, Server.EnterResult(2000, 0, false));
        Assert.Equal((short)EERROR_CODE.ALREADY_MATCHINGINDUN, Server.EnterResult(2000, 1, true));
        Assert.Equal(Rtn.SUCCESS, Server.EnterResult(2000, 1, false));
    }

    [Fact]
    public void CashProduct_IsPaidWithItsPoint_WithinItsLimit_AndNeverForRealMoney()
    {
        Server.ProductInfo? Points = Server.FindProduct(1), Real = Server.FindProduct(2);
        Assert.Equal((short)EERROR_CODE.NOTFOUND_CASHITEM, Server.BuyResult(Server.FindProduct(99), 1000, 0));
        Assert.Equal((short)EERROR_CODE.CANOTBUY_CASHITEM, Server.BuyResult(Real, 100000, 0));
        Assert.Equal((short)EERROR_CODE.NOTENOUGH_POINT, Server.BuyResult(Points, 299, 0));
        Assert.Equal(Rtn.SUCCESS, Server.BuyResult(Points, 300, 2));
        Assert.Equal((short)EERROR_CODE.CANOTBUY_CASHITEM, Server.BuyResult(Points, 1000, 3));
    }
}
