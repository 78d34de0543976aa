using System;
using System.Runtime.InteropServices;
/// <summary>
/// Sequential, Pack=4; FuncTrigger is a single byte followed by 3 padding bytes before the float
/// MoveSpeed.
/// </summary>
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SNpcDEF
{
	public ushort     Id;			// 고유번호
	public uint     NameId;		// 이미지번호
	public uint     JobNameId;		// 역할 이름 
	public uint     TalkId;		// 대화ID
	public ushort     FuncListId;	// 기능리스트 ID
	public byte      FuncTrigger;	// 기능트리거
	public float     MoveSpeed;	// 이동속도
	public float     Sight;		// 시야거리
	public float     Height;		// 몸통높이
	public float     Size;			// 충돌체 사이즈
	public float     LookAt;		// 바라보는 각도/최대 꺽임각
	public uint     ModelId;		// 모델ID
	public uint     NpcAtlasId; // NPC 아틀라스 ID
	public uint     JobIconId;  // 역할 이름 아이콘 아틀라스 Id
	public uint     Attrib;		// 속성
}
