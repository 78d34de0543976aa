// The workshop's rules without the engine: the stand-in server's workshop checks (enhance's item, level, gold and stone;
// decompose's items; a making recipe's materials; reforge's materials, exp and gold; craft's slots, material and gold;
// polishing's gold and slots; descent's kind of material) with the client's own codes, and what they take and give.
using System.Collections.Generic;
using GameServer;
using PacketDataDef;
using Xunit;

public class WorkshopRuleTests
{
    private static Character Hero(long Gold, params ITEM_INFO[] Items)
    {
        Character c = new Character();
        c.Items.AddRange(Items);
        c.Points[Server.Gold] = Gold;
        return c;
    }

    /// <summary>
    /// A sword (facts: 3 levels, each 1000 gold and one stone 201) enhances while the bag holds a stone and the points
    /// the gold; short of gold, of stones, at its last level, a stone itself or an empty position are refused with
    /// the client's codes and nothing is taken.
    /// </summary>
    [Fact]
    public void EnhanceTakesTheLevelsGoldAndStone_AndRefusesWhatIsMissing()
    {
        Character c = Hero(1500, new ITEM_INFO { Pos = 32, ItemId = 101, Amount = 1 }, new ITEM_INFO { Pos = 33, ItemId = 201, Amount = 2 });
        List<ITEM_INFO> Changed = new List<ITEM_INFO>();
        ITEM_INFO Item;
        Assert.Equal(0, Server.Enhance(c, 32, Changed, out Item));
        Assert.Equal(1, Item.Enhanced);
        Assert.Equal(500, c.Point(Server.Gold));
        Assert.Equal(1, Changed[0].Amount);
        Assert.Equal(1, c.Items[c.FindItem(33)].Amount);

        Changed.Clear();
        Assert.Equal(Server.NOTENOUGH_POINT, Server.Enhance(c, 32, Changed, out Item));
        Assert.Empty(Changed);
        Assert.Equal(1, c.Items[c.FindItem(32)].Enhanced);
        Assert.Equal(1, c.Items[c.FindItem(33)].Amount);

        c.Points[Server.Gold] = 5000;
        Assert.Equal(0, Server.Enhance(c, 32, Changed, out Item));
        Assert.Equal(-1, c.FindItem(33));
        Assert.Equal(0, Changed[0].Amount);
        Assert.Equal(Server.NOTENOUGH_ITEM, Server.Enhance(c, 32, Changed, out Item));
        Assert.Equal(4000, c.Point(Server.Gold));

        c.Items.Add(new ITEM_INFO { Pos = 40, ItemId = 101, Amount = 1, Enhanced = 3 });
        c.Items.Add(new ITEM_INFO { Pos = 41, ItemId = 201, Amount = 5 });
        Assert.Equal(Server.NOMOREENHANCE_ITEM, Server.Enhance(c, 40, Changed, out Item));
        Assert.Equal(Server.DONTENHANCE_ITEM, Server.Enhance(c, 41, Changed, out Item));
        Assert.Equal(Server.DONTEXIST_ITEM, Server.Enhance(c, 50, Changed, out Item));
        Assert.Equal(5, c.Items[c.FindItem(41)].Amount);
        Assert.Equal(4000, c.Point(Server.Gold));
    }

    /// <summary>
    /// Decomposing bag swords gives each one's pieces (two iron pieces 202) onto one stack; a position holding
    /// something that does not decompose, or an empty one, refuses the whole request and keeps every item.
    /// </summary>
    [Fact]
    public void DecomposeGivesEachSwordsPieces_AndRefusesTheWholeRequestForOneWrongItem()
    {
        Character c = Hero(0, new ITEM_INFO { Pos = 32, ItemId = 101, Amount = 1 }, new ITEM_INFO { Pos = 33, ItemId = 101, Amount = 1 },
            new ITEM_INFO { Pos = 34, ItemId = 201, Amount = 1 });
        List<ITEM_INFO> Changed = new List<ITEM_INFO>();
        Assert.Equal(Server.DONTDECOMPOSE_ITEM, Server.Decompose(c, new List<ushort> { 32, 34 }, Changed));
        Assert.Equal(Server.DONTEXIST_ITEM, Server.Decompose(c, new List<ushort> { 32, 35 }, Changed));
        Assert.Equal(3, c.Items.Count);

        Assert.Equal(0, Server.Decompose(c, new List<ushort> { 32, 33 }, Changed));
        Assert.Equal(-1, c.Items.FindIndex(i => i.ItemId == 101));
        ITEM_INFO Pieces = c.Items.Find(i => i.ItemId == 202);
        Assert.Equal(4, Pieces.Amount);
        Assert.Equal(Pieces.Pos, Changed[Changed.Count - 1].Pos);
    }

    /// <summary>Making recipe 1 turns two iron pieces and 100 gold into a stone, per count; too few pieces take nothing.</summary>
    [Fact]
    public void MakingTakesTheRecipesMaterialsPerCount()
    {
        Character c = Hero(1000, new ITEM_INFO { Pos = 32, ItemId = 202, Amount = 5 });
        List<ITEM_INFO> Changed = new List<ITEM_INFO>();
        Assert.Equal(Server.NOTENOUGH_ITEM, Server.Recipe(c, Server.Making[0], 3, Server.DONTMAKING_ITEM, Changed));
        Assert.Equal(5, c.Items[0].Amount);
        Assert.Equal(0, Server.Recipe(c, Server.Making[0], 2, Server.DONTMAKING_ITEM, Changed));
        Assert.Equal(1, c.Items.Find(i => i.ItemId == 202).Amount);
        Assert.Equal(2, c.Items.Find(i => i.ItemId == 201).Amount);
        Assert.Equal(800, c.Point(Server.Gold));
        Assert.Equal(Server.DONTMAKING_ITEM, Server.Recipe(c, null, 1, Server.DONTMAKING_ITEM, Changed));
    }

    /// <summary>
    /// Reforge feeds guardian charms (50 exp each, 4 gold an exp) into a charm: two fill its first level (100) and the
    /// exp goes on into the next; the gold for all of them must be there; a missing, doubled or non-material position
    /// or the item itself as its material are refused and nothing is taken.
    /// </summary>
    [Fact]
    public void ReforgeFeedsTheMaterialsExp_PaysPerExp_AndRefusesWrongMaterials()
    {
        Character c = Hero(500, new ITEM_INFO { Pos = 32, ItemId = 102, Amount = 1 }, new ITEM_INFO { Pos = 33, ItemId = 102, Amount = 1 },
            new ITEM_INFO { Pos = 34, ItemId = 102, Amount = 1 }, new ITEM_INFO { Pos = 35, ItemId = 102, Amount = 1 },
            new ITEM_INFO { Pos = 36, ItemId = 201, Amount = 5 });
        List<ITEM_INFO> Changed = new List<ITEM_INFO>();
        ITEM_INFO Item;
        Assert.Equal(Server.NOTENOUGH_ITEM, Server.Reforge(c, 32, new List<short>(), Changed, out Item));
        Assert.Equal(Server.NOTENOUGH_ITEM, Server.Reforge(c, 32, new List<short> { 32 }, Changed, out Item));
        Assert.Equal(Server.NOTENOUGH_ITEM, Server.Reforge(c, 32, new List<short> { 33, 33 }, Changed, out Item));
        Assert.Equal(Server.NOTENOUGH_ITEM, Server.Reforge(c, 32, new List<short> { 40 }, Changed, out Item));
        Assert.Equal(Server.DONTREFORGE_ITEM, Server.Reforge(c, 32, new List<short> { 36 }, Changed, out Item));
        Assert.Equal(Server.DONTREFORGE_ITEM, Server.Reforge(c, 36, new List<short> { 33 }, Changed, out Item));
        Assert.Equal(Server.NOTENOUGH_POINT, Server.Reforge(c, 32, new List<short> { 33, 34, 35 }, Changed, out Item));
        Assert.Empty(Changed);
        Assert.Equal(5, c.Items.Count);

        Assert.Equal(0, Server.Reforge(c, 32, new List<short> { 33, 34 }, Changed, out Item));
        Assert.Equal(1, Item.Lev);
        Assert.Equal(0u, Item.Exp);
        Assert.Equal(100, c.Point(Server.Gold));
        Assert.Equal(new ushort[] { 33, 34 }, Changed.ConvertAll(i => i.Pos).ToArray());
        Assert.True(Changed.TrueForAll(i => i.Amount == 0));
        Assert.Equal(-1, c.FindItem(33));

        Changed.Clear();
        c.Points[Server.Gold] = 200;
        Assert.Equal(0, Server.Reforge(c, 32, new List<short> { 35 }, Changed, out Item));
        Assert.Equal(1, Item.Lev);
        Assert.Equal(50u, Item.Exp);
        Assert.Equal(0, c.Point(Server.Gold));
    }

    /// <summary>
    /// Craft puts one of the material's stack into an open, empty option slot of the helm (two slots, 200 gold); a
    /// slot past the open ones or already filled, a missing material, the helm itself or too little gold are refused.
    /// </summary>
    [Fact]
    public void CraftFillsAnOpenEmptySlot_TakesOneMaterialAndTheGold()
    {
        Character c = Hero(300, new ITEM_INFO { Pos = 32, ItemId = 104, Amount = 1 }, new ITEM_INFO { Pos = 33, ItemId = 7004, Amount = 3 },
            new ITEM_INFO { Pos = 34, ItemId = 7003, Amount = 1 });
        List<ITEM_INFO> Changed = new List<ITEM_INFO>();
        ITEM_INFO Item;
        Assert.Equal(Server.DONTCRAFT_ITEM, Server.Craft(c, 32, 33, 2, Changed, out Item));
        Assert.Equal(Server.DONTCRAFT_ITEM, Server.Craft(c, 34, 33, 0, Changed, out Item));
        Assert.Equal(Server.NOTENOUGH_ITEM, Server.Craft(c, 32, 40, 0, Changed, out Item));
        Assert.Equal(Server.NOTENOUGH_ITEM, Server.Craft(c, 32, 32, 0, Changed, out Item));
        Assert.Empty(Changed);

        Assert.Equal(0, Server.Craft(c, 32, 33, 0, Changed, out Item));
        Assert.Equal(7004, Item.Option0);
        Assert.Equal(2, Changed[0].Amount);
        Assert.Equal(2, c.Items[c.FindItem(33)].Amount);
        Assert.Equal(100, c.Point(Server.Gold));
        Assert.Equal(Server.DONTCRAFT_ITEM, Server.Craft(c, 32, 33, 0, Changed, out Item));
        Assert.Equal(Server.NOTENOUGH_POINT, Server.Craft(c, 32, 33, 1, Changed, out Item));
        Assert.Equal(2, c.Items[c.FindItem(33)].Amount);

        c.Points[Server.Gold] = 200;
        Changed.Clear();
        Assert.Equal(0, Server.Craft(c, 32, 34, 1, Changed, out Item));
        Assert.Equal(7003, Item.Option1);
        Assert.Equal(0, Changed[0].Amount);
        Assert.Equal(-1, c.FindItem(34));
    }

    /// <summary>
    /// Polishing the ring (200 gold, two levels) raises the first slot still at level 0, or the slot asked for, up to
    /// the last level, counting each polish; without the gold, or for an item that does not polish, nothing changes.
    /// </summary>
    [Fact]
    public void PolishingRaisesAnAbilitySlotUpToItsLastLevel_ForItsGold()
    {
        Character c = Hero(1000, new ITEM_INFO { Pos = 32, ItemId = 103, Amount = 1 }, new ITEM_INFO { Pos = 33, ItemId = 101, Amount = 1 });
        ITEM_INFO Item;
        Assert.Equal(Server.DONTPOLISHING_ITEM, Server.Polish(c, 33, 4, out Item));
        Assert.Equal(Server.DONTEXIST_ITEM, Server.Polish(c, 40, 4, out Item));
        Assert.Equal(0, Server.Polish(c, 32, 4, out Item));
        Assert.Equal(0x00000001u, Item.Ability);
        Assert.Equal(0, Server.Polish(c, 32, 4, out Item));
        Assert.Equal(0x00000101u, Item.Ability);
        Assert.Equal(0, Server.Polish(c, 32, 0, out Item));
        Assert.Equal(0x00000102u, Item.Ability);
        Assert.Equal(0, Server.Polish(c, 32, 0, out Item));
        Assert.Equal(0x00000102u, Item.Ability);
        Assert.Equal(4, Item.AbilityCount);
        Assert.Equal(200, c.Point(Server.Gold));
        c.Points[Server.Gold] = 199;
        Assert.Equal(Server.NOTENOUGH_POINT, Server.Polish(c, 32, 4, out Item));
        Assert.Equal(0x00000102u, c.Items[c.FindItem(32)].Ability);
        Assert.Equal(4, c.Items[c.FindItem(32)].AbilityCount);
    }

    /// <summary>A descent takes a material of the item's type and subtype (itemdef), as the client's descent window
    /// asks: the apprentice sword and the trainee's sword (different items) are both of type 10, subtype 100.</summary>
    [Fact]
    public void DescentTakesAMaterialOfTheSameTypeAndSubtype()
    {
        Assert.True(Server.SameKind(101, 101));
        Assert.True(Server.SameKind(101, 7001));
        Assert.False(Server.SameKind(101, 7002));        // another type (11)
        Assert.False(Server.SameKind(7002, 104));        // the same type, another subtype (201, 200)
    }
}
