using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// UIReuseGrid as the country choice uses it: CCountrySelectWindow fills its grid from the country table
/// and each CCountrySelectCell shows its country.
/// </summary>
public class ReuseGridTests
{
    private const string WindowPrefab = @"{""name"": ""CountrySelectWindow"", ""active"": true,
        ""components"": [{""type"": ""CCountrySelectWindow"", ""fields"": {""m_Grid"": {""ref"": ""Grid"", ""type"": ""UIReuseGrid""}}}],
        ""children"": [{""name"": ""Grid"", ""active"": true,
            ""components"": [{""type"": ""UIReuseGrid"", ""fields"": {""m_CellPrefab"": {""ref"": ""Grid/Cell"", ""type"": ""GameObject""}, ""m_CellHeight"": 50}}],
            ""children"": [{""name"": ""Cell"", ""active"": true,
                ""components"": [{""type"": ""CCountrySelectCell"", ""fields"": {""m_Label"": {""ref"": ""Grid/Cell/Label"", ""type"": ""UILabel""}}}],
                ""children"": [{""name"": ""Label"", ""active"": true, ""components"": [{""type"": ""UILabel""}]}]}]}]}";

    private static string[] Shown(UIReuseGrid Grid)
    {
        List<string> Names = new List<string>();
        foreach (UIReuseScrollViewCell Cell in Grid.CellListData)
        {
            Assert.True(Cell.gameObject.activeInHierarchy);
            Assert.Equal(-50f * Names.Count, Cell.transform.localPosition.y);
            Names.Add(((CCountrySelectCell)Cell).m_Label.text);
        }
        return Names.ToArray();
    }

    /// <summary>
    /// One active cell per country, laid out row by row and sorted by name, the template kept hidden; when
    /// the table holds fewer countries, the next fill leaves only their cells.
    /// </summary>
    [Fact]
    public void CountryWindowShowsOneCellPerCountry()
    {
        Dictionary<byte, SCountryDef> Countries = IGlobal.DataMgr.GetCountryDef();
        Dictionary<byte, SCountryDef> Loaded = new Dictionary<byte, SCountryDef>(Countries);
        Countries.Clear();
        Countries.Add(1, new SCountryDef { Id = 1, AtlasId = 281, Name = "France" });
        Countries.Add(2, new SCountryDef { Id = 2, AtlasId = 281, Name = "Brasil" });
        Countries.Add(3, new SCountryDef { Id = 3, AtlasId = 281, Name = "Deutschland" });
        GameObject Go = (GameObject)Object.Instantiate(EngineHost.LoadPrefabJson(WindowPrefab));
        try
        {
            CCountrySelectWindow Window = Go.GetComponent<CCountrySelectWindow>();
            Window.AddData();
            Assert.Equal(new[] { "Brasil", "Deutschland", "France" }, Shown(Window.m_Grid));
            Assert.False(Window.m_Grid.transform.Find("Cell").gameObject.activeSelf);

            Countries.Remove(1);
            Window.AddData();
            Assert.Equal(new[] { "Brasil", "Deutschland" }, Shown(Window.m_Grid));
        }
        finally
        {
            Object.DestroyImmediate(Go);
            Countries.Clear();
            foreach (KeyValuePair<byte, SCountryDef> Row in Loaded)
                Countries.Add(Row.Key, Row.Value);
        }
    }
}
