using System.Runtime.InteropServices;
/// <summary>
/// Has no Serializable attribute, unlike most of the other table records.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct SRegenDEF
{
	public ushort     Id;				// 고유번호
	public ushort     FieldId;		// 필드ID
	public int     NameId;			// 리젠이름
	public float     PosX;			// 리젠위치X
	/// <summary>
	/// Named PosY but holds the Z coordinate of the regen position, matching PosZ in SRegenDataDEF.
	/// </summary>
	public float     PosY;			// 리젠위치Z
	public float     Size;			// 리젠사이즈
	public ushort     BeginRegenTime;// 시작시간
    public ushort EndRegenTime;     // 종료시간
    public int     Attrib;			// 속성
}
