/// <summary>
/// Pairs an ESTATUS_TYPE with a float value and display text; Index always reads 0.
/// </summary>
public class CStatusCellData : IReuseCellData
{
	public ESTATUS_TYPE m_Type;
	public float m_Status;
	public string m_Text;

	public int Index
	{
		get
		{
			return 0;
		}
		set
		{
		}
	}
}
