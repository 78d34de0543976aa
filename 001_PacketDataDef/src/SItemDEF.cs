using System;
using System.Runtime.InteropServices;
/// <summary>
/// Sequential layout with Pack=4; Price is a long, and the remaining ushort fields pack in pairs
/// where two fall together.
/// </summary>
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SItemDEF
{
	public ushort     Id;			// 고유번호
	public ushort     Type;			// 구분
	public ushort     SubType;		// 세부구분
	public ushort     SpanType;		// 사용제한종류
	public ushort     Grade;			// 등급
	public ushort     Amount;		// 수량
	public uint     Durability;	// 내구도
	public uint     LifeTime;	// 유지시간
    public long Price;		// 가격
    /// <summary>
    /// The trailing numbers on these ID fields are kept as the table comments give them; the field
    /// holds only the ID as a ushort, so values above 65535 cannot be stored.
    /// </summary>
    public ushort     LimitId;		// 제약조건ID		// 정수 10000
	public ushort     AbilityId;		// 능력치ID			// 정수 11000
	public ushort     EnhanceId;		// 강화ID			// 정수 12000
	public ushort     ReforgeId;		// 재조합ID			// 정수 13000
    public ushort CraftId;				// 제조ID			// 정수 14000
    public ushort PolishingId;			// 연마ID			// 정수 15000
    public ushort DecomposeId;			// 분해ID			// 정수 16000
    public uint Exp;				// 현재EXP
    public ushort     InfluenceId;	// influence Id
	public ushort     GroupId;		// 그룹
    public uint     CoolTime;	// 쿨타임(초)
    public int     Value;			// 값
    public float     Rate;			// 비율
	public ushort     ModelId;		// 아이템 모델이미지 아이디
    public uint     IconId;  // 아이템 아이콘 이미지 이디
    public uint     NameId;         // 아이템 이름 번호			// 아이템 이름 출력할 스트링테이블 ID 값
	public uint     ToolTipId;		// 아이템 툴팁 번호			// 아이템 툴팁 출력 스트링 테이블 ID 값
	public uint     SubToolTipId;	// 서브 아이템 툴팁 번호
	public uint     DropObjId;		// 버릴 때 만들 오브젝트 // ITEM_DROP_OBJ 고유번호
	public uint     DropSound;		// 드랍 소리
	public uint     Attrib;			// 속성
}
