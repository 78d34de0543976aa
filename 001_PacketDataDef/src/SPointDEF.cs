using System;
using System.Runtime.InteropServices;
/// <summary>
/// Layout must match the point table record; the two long fields are only 4-byte aligned under
/// Pack=4.
/// </summary>
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SPointDEF
{								
	public ushort     Type;			// 포인트타입
	public int     InitHour;		// 초기시간 : 시
	public int     InitMin;		// 초기시간 : 분
	/// <summary>
	/// Held as a signed int of UTC seconds.
	/// </summary>
	public int     InitTime;      // 고정초기시간 - UTC 초 시간.
	public int     InitPoint;		// 초기포인트
	public ushort     ExchangeType;	// 교환 템 타입
	public float     ExchangeRate;	// 교환 비율
	public long     ExchangeMinPoint;// 교환 최소 포인트
	public long     MaxPoint;		// 최대포인트
	public ushort     PushType;		// Push
	public ushort     ModelId;		// 모델ID
	public uint     IconId;		// 아이콘ID
	public uint     NameId;		// 이름
	public uint     ToolTipId;		// 툴팁ID
	public uint     DropObjId;		// 오브젝트제거 ITEM_DROP_OBJ 고유번호
	public uint     DropSound;		// 드랍 사운드
	public uint     Attrib;		// 속성
}
