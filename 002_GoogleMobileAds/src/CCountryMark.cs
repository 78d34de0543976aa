/// <summary>
/// 국가 마크: the hero's level and character options, handed over by the option answer parser
/// whenever they change. It keeps them; nothing in the client reads or draws the mark yet.
/// </summary>
public class CCountryMark
{
	public ushort	m_Level;		// 영웅 레벨
	public ushort	m_Options;		// 캐릭터 옵션

	public void UpdateCountryPrestige( ushort Level, ushort Options )
	{
		m_Level		= Level;
		m_Options	= Options;
	}
}
