using System.Runtime.InteropServices;
[StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SRegenDataDEF
{
	public ushort     RegenId;		// 리젠ID
	public ushort     RegenFieldId;	// 리젠필드ID
	public ushort     ObjectType;	// 오브젝트타입
	public ushort     ObjectId;		// 오브젝트ID
	public float     PosX;			// 리젠위치X
	public float     PosZ;			// 리젠위치Z
	public int     RegenTime;		// 재리젠시간
	public int     Attrib;        // 속성
}
