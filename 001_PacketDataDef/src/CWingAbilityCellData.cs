/// <summary>
/// Holds ability text, an effect flag and an EITEMABILITY_TYPE; Index stays 0.
/// </summary>
public class CWingAbilityCellData : IReuseCellData
{
	public string m_szAbility;
	public bool m_bEffect;
	public EITEMABILITY_TYPE m_AbilityType;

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
