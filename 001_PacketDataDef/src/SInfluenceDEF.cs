using System;
using System.Runtime.InteropServices;
/// <summary>
/// Sequential with Pack=4, so the mix of ushort, uint and float fields gets 2 bytes of padding
/// after each ushort followed by a 4-byte field.
/// </summary>
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SInfluenceDEF
{
	public ushort     Id;				// influence 아이디
	public uint     NameId;			// name 이미지 번호
	public uint     TextId;			// influence text 정보 
	public ushort     Type;			// 적용타입(영향력 타입)
	public uint     RepeatTime;		// 반복주기
	public uint     LifeTime;		// 유지시간(반복 총 횟수)
	public uint     OverlapCount;	// 중첩횟수
	public int     Value;			// 적용값
	/// <summary>
	/// Rate and Prob below are separate fields; both are kept in the record and neither may be
	/// dropped without shifting the layout.
	/// </summary>
	public float     Rate;			// 확률
	public float     PhyFactor;		// 물리방어력계수
	public float     MagFactor;		// 마법방어력계수
	public uint     Disorder;		// 해제 무상태이상 해당 해제
	public float     Prob;			// 확률
	public ushort     GroupId;		// 그룹아이디
	public ushort     LinkId;		// 연결아이디 연계계열 상태이상 효과
	public ushort     UpdateUIType;	// 갱신UI형태 업데이트 UI 형태
	public uint     IconId;			// icon id
	public uint     FileListId;     // fileList Id
	public uint     Attrib;			// 속성
}
