/// <summary>
/// Holds a character's idx, name, level, class, race, gear, gender and an invite flag; Index always
/// returns 0.
/// </summary>
public class CInviteCellData : IReuseCellData
{
	public ulong m_Idx;
	public string m_Name;
	public ushort m_Level;
	public ushort m_Class;
	public ushort m_Race;
	public uint m_Gear;
	public byte m_Gender;
	public bool m_bInvite;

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
