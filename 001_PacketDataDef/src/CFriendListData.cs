/// <summary>
/// Carries a character's ulong idx, race, class, level, gear value, state and connection bytes,
/// gender, name and list type; Index always returns 0 and is separate from the m_Idx field.
/// </summary>
public class CFriendListData : IReuseCellData
{
	public ulong m_Idx;
	public ushort m_Race;
	public ushort m_Class;
	public ushort m_Lev;
	public uint m_GearsCore;
	public byte m_State;
	public byte m_bConnect;
	public byte m_Gender;
	public string m_CharName;
	public EFRIEND_LIST_TYPE m_MessListType;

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
