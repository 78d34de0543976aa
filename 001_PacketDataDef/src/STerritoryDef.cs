/*
 * Fixed-layout record of one territory production entry: level, duration, base yield, material and
 * reward lists, costs and display ids.
 */
using System;
using System.Runtime.InteropServices;
/// <summary>
/// Sequential layout with 4-byte packing means field order and types set the byte layout, so a
/// changed field moves every later offset.
/// </summary>
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  STerritoryDef
{
	public ushort     Type;			// 타입
	public ushort     Grade;			// 생산등급
	public ushort     Lev;			// 조건레벨
	public uint     DurationTime;	// 소요시간
	public uint     YieldCount;		// 기본생산량
	public ushort     MaterialListId;// 재료리스트번호
	public ushort     RewardListId;	// 보상리스트번호
	public ushort     RewardPriceType;	// 보상비용타입
	public ushort     RewardPriceId;	// 보상비용번호
	public int     RewardPrice;	// 보상비용
	public ushort     PriceType;		// 가격타입
	public ushort     PriceId;		// 가격비용번호
	public int     Price;			// 가격
	public uint     ExplainId;
	public uint     IconId;
	public uint     RewardIconId;
	public float     SizeX;
	public float     SizeY;
}
