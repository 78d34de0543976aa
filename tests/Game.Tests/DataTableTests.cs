using System.IO;
using System.Text;
using NetWork.Tcp;
using Xunit;

/// <summary>
/// CDataManager's loaders on tables written as the data bundle holds them: flat runs of records marshalled
/// with the records' own layout, and tab-separated text lists.
/// </summary>
public class DataTableTests
{
    private static BinaryReader Table<T>(params T[] Rows) where T : struct
    {
        MemoryStream Stream = new MemoryStream();
        foreach (T Row in Rows)
        {
            byte[] Bytes = CPacket.PacketToBytes(Row);
            Stream.Write(Bytes, 0, Bytes.Length);
        }
        Stream.Position = 0;
        return new BinaryReader(Stream);
    }

    private static StreamReader Text(string Lines)
    {
        return new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(Lines)));
    }

    /// <summary>
    /// Two records each of the country table (the country choice, keyed by Id) and the character table
    /// (the character's race and class, keyed by both), and an interface text list: the getters find each row by
    /// its key with all its fields, and a missing key gives null (a missing text its marker).
    /// </summary>
    [Fact]
    public void LoadersReadTwoRecords_AndGettersFindThemByKey()
    {
        CDataManager Data = new CDataManager();

        Data.LoadCountryDef(Table(
            new SCountryDef { Id = 3, AtlasId = 281, Name = "Deutschland" },
            new SCountryDef { Id = 7, AtlasId = 282, Name = "대한민국" }));
        Assert.Equal("Deutschland", Data.GetCountryDef(3).Value.Name);
        Assert.Equal(282u, Data.GetCountryDef(7).Value.AtlasId);
        Assert.Equal("대한민국", Data.GetCountryDef(7).Value.Name);
        Assert.Null(Data.GetCountryDef(5));

        Data.LoadCharacterDef(Table(
            new SCharacterDEF { Race = 1, Class = 1, StartField = 1000, MoveSpeed = 5f, ModelId = 11 },
            new SCharacterDEF { Race = 1, Class = 2, StartField = 1001, MaxTp = 300, ModelId = 12, ClassTextId = 77 }));
        SCharacterDEF Def = Data.GetCharacterDef(1, 2).Value;
        Assert.Equal(1001, Def.StartField);
        Assert.Equal(300, Def.MaxTp);
        Assert.Equal(12u, Def.ModelId);
        Assert.Equal(77u, Def.ClassTextId);
        Assert.Equal(5f, Data.GetCharacterDef(1, 1).Value.MoveSpeed);
        Assert.Null(Data.GetCharacterDef(1, 3));
        Assert.Null(Data.GetCharacterDef(2, 1));

        Data.LoadInterFaceTextList(Text("Id\tText\r\n95\tServer check\r\n96\tCannot connect, retry?\r\n"));
        Assert.Equal("Cannot connect, retry?", Data.GetInterFaceText(96));
        Assert.Equal("Server check", Data.GetInterFaceText(95));
        Assert.Equal("Err-INTERFACE-97", Data.GetInterFaceText(97));
    }

    /// <summary>
    /// The character name check (CCreateWindow asks IsFilter before it sends a new name): a word of the filter
    /// table's list 0 or list 1 found in a name, in any case, refuses it; a clean name passes.
    /// </summary>
    [Fact]
    public void FilterWordsRefuseANameInAnyCase()
    {
        CDataManager Data = new CDataManager();
        Data.LoadFilterwordDef(Table(
            new SFilterwordDef { Id = 1, Type = 0, Filterword = "gm", Changeword = "**" },
            new SFilterwordDef { Id = 2, Type = 1, Filterword = "admin", Changeword = "*****" }));

        Assert.True(Data.IsFilter("Hero01"));
        Assert.False(Data.IsFilter("xGMx"));
        Assert.False(Data.IsFilter("TheAdmin"));
    }

    /// <summary>
    /// A second LoadAsset (CLoginWindow.EnableLoginGUI again) clears the tables and reads them anew: a keyed
    /// table (NPC friendship) takes its rows again, and a grouped one (enhance materials) holds each row once.
    /// </summary>
    [Fact]
    public void TablesReadAgainAfterClear_HoldEachRowOnce()
    {
        CDataManager Data = new CDataManager();
        for (int Load = 0; Load < 2; ++Load)
        {
            Data.Clear();       // as LoadAsset does before it reads the tables again
            Data.LoadNpcFriendshipInfo(Table(new SNpcFriendshipInfo { Id = 4, JokeId = 41 }));
            Data.LoadItemEnhanceMaterial(Table(new SItemEnhanceMaterial { Id = 9, ObjectId = 90, Amount = 3 }));
        }
        Assert.Equal(41u, Data.GetNpcFriendshipInfo(4).Value.JokeId);
        Assert.Single(Data.GetItemEnhanceMaterial(9));
    }
}
