/// <summary>
/// Reusable cell data that carries only a list index.
/// </summary>
public class CWingSlotData : IReuseCellData  {

	private int m_Idx;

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


	public CWingSlotData()
    {
        
    }
}
