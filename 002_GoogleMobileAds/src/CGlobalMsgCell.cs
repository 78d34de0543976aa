
/// <summary>
/// Two grid cell types wrapping item box and cash shop message data, the second with a bonus value;
/// both report Index 0.
/// </summary>
public class CMsgItemBoxCellData : IReuseCellData
{
    public SMsgItemBoxData Info;
    public int Index
    {
        get { return 0; }
        set { }
    }
}

public class CMsgCashShopCellData : IReuseCellData
{
    public SMsgCashShopBoxData Info;
    public float Bonus;
    public int Index
    {
        get { return 0; }
        set { }
    }
}
