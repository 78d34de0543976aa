// The rules the rest of the dungeons rest on, as the stand-in server applies them with the client's own codes: the hero's
// ready answer needs a party gathering for it, an invitation a hero recruiting and an invited character on the server,
// of the dungeon's level and free, a join the inviter's party still gathering and recruiting and the joiner free; the skirmish and the battle zone take only their own kind of dungeon,
// and no hero waits for them; a reward pick needs a cleared dungeon with reward rows and the price of its count; an entry stops at the
// dungeon's EnterLimit, which the count ticket resets only there,
// a mission is paid off only when one is drawn and the gold is there, and the territory produces when ready, up to the
// day's yield, gives its reward only when a production is done, rises a grade when ready, for its level and gold, and
// sells the booty of its list, up to what the hero holds.
using GameServer;
using Xunit;

public class DungeonPartsRuleTests
{
    [Fact]
    public void ReadyAnswer_NeedsAGatheringParty()
    {
        Assert.Equal((short)EERROR_CODE.NOTFOUND_MATCHINGUSERINFO, Server.ReadyResult(false));
        Assert.Equal(Rtn.SUCCESS, Server.ReadyResult(true));
        Assert.Equal(2, Server.FindDungeon(2001).Value.Party);
        Assert.Equal(0, Server.FindDungeon(2000).Value.Party);
    }

    [Fact]
    public void Invitation_NeedsARecruitingHero_AnInvitedOneOnTheServer_OfTheLevel_AndFree()
    {
        Assert.Equal((short)EERROR_CODE.INVALID_MATCHINGSTATE, Server.InviteResult(false, true, 10, 1, false));
        Assert.Equal((short)EERROR_CODE.NOTFOUND_INVITEMATCHINGUSER, Server.InviteResult(true, false, 0, 1, false));
        Assert.Equal((short)EERROR_CODE.INVALID_CHARACTER_LEVEL, Server.InviteResult(true, true, 4, 5, false));
        Assert.Equal((short)EERROR_CODE.ALREADY_MATCHINGINDUN, Server.InviteResult(true, true, 5, 5, true));
        Assert.Equal(Rtn.SUCCESS, Server.InviteResult(true, true, 5, 5, false));
    }

    [Fact]
    public void Join_NeedsTheInvitersPartyGathering_Recruiting_AndAFreeJoiner()
    {
        Assert.Equal((short)EERROR_CODE.NOTFOUND_MATCHINGUSERINFO, Server.JoinResult(false, false, false));
        Assert.Equal((short)EERROR_CODE.INVALID_MATCHINGSTATE, Server.JoinResult(true, false, false));
        Assert.Equal((short)EERROR_CODE.ALREADY_MATCHINGINDUN, Server.JoinResult(true, true, true));
        Assert.Equal(Rtn.SUCCESS, Server.JoinResult(true, true, false));
    }

    [Fact]
    public void SkirmishAndBattleZone_TakeTheirOwnDungeon_ItsLevel_AndAFreeHero()
    {
        Assert.Equal((short)EERROR_CODE.CLOSED_MATCHINGPVP, Server.TeamMatchingResult(Server.BattleId, EINDUN_TYPE.EINDUN_TYPE_PVP, 10, false));
        Assert.Equal((short)EERROR_CODE.CLOSED_MATCHINGBATTLE, Server.TeamMatchingResult(2000, EINDUN_TYPE.EINDUN_TYPE_BATTLE, 10, false));
        Assert.Equal((short)EERROR_CODE.INVALID_CHARACTER_LEVEL, Server.TeamMatchingResult(Server.SkirmishId, EINDUN_TYPE.EINDUN_TYPE_PVP, 0, false));
        Assert.Equal((short)EERROR_CODE.ALREADY_MATCHINGINDUN, Server.TeamMatchingResult(Server.BattleId, EINDUN_TYPE.EINDUN_TYPE_BATTLE, 1, true));
        Assert.Equal(Rtn.SUCCESS, Server.TeamMatchingResult(Server.SkirmishId, EINDUN_TYPE.EINDUN_TYPE_PVP, 1, false));
    }

    [Fact]
    public void MatchingState_OfTheSkirmishAndBattleZone_IsNotWaiting_ForTheirOwnDungeon()
    {
        Assert.Equal((short)EERROR_CODE.CLOSED_MATCHINGPVP, Server.TeamMatchingStateResult(Server.BattleId, EINDUN_TYPE.EINDUN_TYPE_PVP));
        Assert.Equal((short)EERROR_CODE.CLOSED_MATCHINGBATTLE, Server.TeamMatchingStateResult(2000, EINDUN_TYPE.EINDUN_TYPE_BATTLE));
        Assert.Equal(Rtn.SUCCESS, Server.TeamMatchingStateResult(Server.SkirmishId, EINDUN_TYPE.EINDUN_TYPE_PVP));
        Assert.Equal(Rtn.SUCCESS, Server.TeamMatchingStateResult(Server.BattleId, EINDUN_TYPE.EINDUN_TYPE_BATTLE));
    }

    [Fact]
    public void RewardPick_NeedsAClear_AndThePriceOfItsCount()
    {
        ushort type;
        long price;
        System.Func<ushort, long> gold = t => t == (ushort)EPOINT_TYPE.GOLD ? 150 : 0;
        Assert.Equal((short)EERROR_CODE.NOTFOUND_INDUNREWARD, Server.RewardPickResult(false, 2000, 0, gold, out type, out price));
        Assert.Equal((short)EERROR_CODE.NOTFOUND_INDUNREWARD, Server.RewardPickResult(true, Server.ArenaId, 0, gold, out type, out price));
        Assert.Equal(Rtn.SUCCESS, Server.RewardPickResult(true, 2000, 0, gold, out type, out price));
        Assert.Equal(0, price);
        Assert.Equal(Rtn.SUCCESS, Server.RewardPickResult(true, 2000, 1, gold, out type, out price));
        Assert.Equal(100, price);
        Assert.Equal((ushort)EPOINT_TYPE.GOLD, type);
        Assert.Equal((short)EERROR_CODE.NOTENOUGH_INDUNREWARDPRICE, Server.RewardPickResult(true, 2000, 2, gold, out type, out price));
        Assert.Equal((short)EERROR_CODE.NOTFOUND_INDUNREWARD, Server.RewardPickResult(true, 2000, 3, gold, out type, out price));
    }

    [Fact]
    public void EnterCount_StopsAtTheLimit_AndTheTicketResetsItThere()
    {
        Assert.Equal(Rtn.SUCCESS, Server.EnterCountResult(2500, 0));
        Assert.Equal((short)EERROR_CODE.OVERFLOW_MATCHINGINDUNCOUNT, Server.EnterCountResult(2500, 1));
        Assert.Equal(Rtn.SUCCESS, Server.EnterCountResult(2000, 5));
        Assert.Equal(-1607, Server.InitIndunCountResult(null, 1));      // DONTEXIST_ITEM, as the server sends it
        Assert.Equal(-1608, Server.InitIndunCountResult(7007, 1));      // DONTUSE_ITEM
        Assert.Equal(-1608, Server.InitIndunCountResult(7367, 0));
        Assert.Equal(Rtn.SUCCESS, Server.InitIndunCountResult(7367, 1));
    }

    [Fact]
    public void Mission_IsPaidOff_OnlyWhenDrawn_WithItsGold()
    {
        Assert.Equal((short)EERROR_CODE.NOTFOUND_INDUNMISSION, Server.ClearMissionResult(2000, 1, 1000));
        Assert.Equal((short)EERROR_CODE.INVALID_MATCHINGSTATE, Server.ClearMissionResult(Server.MissionId, 0, 1000));
        Assert.Equal((short)EERROR_CODE.NOTENOUGH_POINT, Server.ClearMissionResult(Server.MissionId, 1, Server.MissionPrice - 1));
        Assert.Equal(Rtn.SUCCESS, Server.ClearMissionResult(Server.MissionId, 1, Server.MissionPrice));
    }

    [Fact]
    public void TerritoryProduction_NeedsItsTerritory_ReadyAndWithinTheDay()
    {
        Assert.Equal((short)EERROR_CODE.INVALID_TERRITORY, Server.TerritoryResult(1, false, 0));
        Assert.Equal((short)EERROR_CODE.CANNOT_REWARD_TERRITORY_STATE, Server.TerritoryResult(Server.TerritoryType, true, 0));
        Assert.Equal((short)EERROR_CODE.OVERFLOWYIELD_TERRITORY, Server.TerritoryResult(Server.TerritoryType, false, Server.TerritoryYield));
        Assert.Equal(Rtn.SUCCESS, Server.TerritoryResult(Server.TerritoryType, false, 2));
    }

    [Fact]
    public void TerritoryReward_OnlyForADoneProduction()
    {
        Assert.Equal((short)EERROR_CODE.INVALID_TERRITORY, Server.TerritoryRewardResult(1, true, true));
        Assert.Equal((short)EERROR_CODE.NOMORE_TERRITORY_REWARD, Server.TerritoryRewardResult(Server.TerritoryType, false, false));
        Assert.Equal((short)EERROR_CODE.CANNOT_REWARD_TERRITORY_STATE, Server.TerritoryRewardResult(Server.TerritoryType, true, false));
        Assert.Equal(Rtn.SUCCESS, Server.TerritoryRewardResult(Server.TerritoryType, true, true));
    }

    [Fact]
    public void TerritoryUpgrade_BelowTheTopGrade_WhenReady_ForItsLevelAndGold_ThenItsYield()
    {
        Assert.Equal((short)EERROR_CODE.INVALID_TERRITORY, Server.UpgradeTerritoryResult(1, 1, false, 1, 1000));
        Assert.Equal((short)EERROR_CODE.NOMORE_TERRITORY_UPDATE, Server.UpgradeTerritoryResult(Server.TerritoryType, Server.TerritoryMaxGrade, false, 1, 1000));
        Assert.Equal((short)EERROR_CODE.CANNOT_REWARD_TERRITORY_STATE, Server.UpgradeTerritoryResult(Server.TerritoryType, 1, true, 1, 1000));
        Assert.Equal((short)EERROR_CODE.NOTENOUGH_CHARACTERLEV, Server.UpgradeTerritoryResult(Server.TerritoryType, 1, false, 0, 1000));
        Assert.Equal((short)EERROR_CODE.NOTENOUGH_POINT, Server.UpgradeTerritoryResult(Server.TerritoryType, 1, false, 1, Server.TerritoryUpgradeGold - 1));
        Assert.Equal(Rtn.SUCCESS, Server.UpgradeTerritoryResult(Server.TerritoryType, 1, false, 1, Server.TerritoryUpgradeGold));
        Assert.Equal((short)EERROR_CODE.OVERFLOWYIELD_TERRITORY, Server.TerritoryResult(Server.TerritoryType, false, Server.TerritoryYield2, Server.TerritoryYield2));
        Assert.Equal(Rtn.SUCCESS, Server.TerritoryResult(Server.TerritoryType, false, Server.TerritoryYield, Server.TerritoryYield2));
    }

    [Fact]
    public void BootySale_TakesTheTerritorysBooty_UpToWhatTheHeroHolds()
    {
        SBootyDEF? Jelly = Data.Tables.GetBootyDef(601);
        Assert.Equal((short)EERROR_CODE.INVALID_BOOTY, Server.SellBootyResult(Data.Tables.GetBootyDef(9802), 1, 1));     // a wing costume
        Assert.Equal((short)EERROR_CODE.NOTENOUGH_BOOTY, Server.SellBootyResult(Jelly, 2, 3));
        Assert.Equal(Rtn.SUCCESS, Server.SellBootyResult(Jelly, 2, 2));
    }
}
