using System;
using System.Runtime.InteropServices;
/// <summary>
/// Type and Lev are single bytes and sit together in one 2-byte slot after Id, keeping Exp 4-byte
/// aligned.
/// </summary>
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SItemReforge
{
	public ushort     Id;			// Id
	public byte      Type;			// 개조 타입
	public byte      Lev;			// 현재레벨
	public uint     Exp;			// 현재EXP
	public ushort     AbilityId;		// 추가 능력치
	public ushort     PriceType;		// 비용 타입
	public float     PriceRate;		// 레벨 비용 증가율
	public ushort     ExpTableId;	// 비용 증가율 테이블
	public ushort     ItemType;		// 개조 가능 아이템 타입 
	public ushort     ItemSubType; // 개조 가능 아이템 세부 타입
	public ushort     ItemId; // 결정체 아이템 ID
	public ushort     MinItemAmount; // 필요 결정체 최소 수
	public ushort     MaxItemAmount; // 필요 결정체 최대 수
	public uint     Attrib;		// 속성
}
