/// <summary>
/// Data for one wing costume slot: list index, wing definition, costume id and owned flag.
/// </summary>
public class CWingCostumeSlotData : IReuseCellData  {

	private int m_Idx;
	public SBootyDEF? m_WingData;
	public ushort m_CosId = 0;
	public bool m_Get = false;

	public int Index
	{
		get
		{
			return m_Idx;
		}
		set
		{
			m_Idx = value;
		}
	}

	public CWingCostumeSlotData()
    {
        
    }
}
