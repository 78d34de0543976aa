using System;
using System.Runtime.InteropServices;
/// <summary>
/// Sequential layout with Pack=4 fixes field order and padding, so fields must match the table
/// record byte for byte; reordering or retyping any field shifts every later field. Price is a
/// long, so it sits on a 4-byte boundary here.
/// </summary>
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4, CharSet=CharSet.Unicode)] 
public struct  SIndunDEF
{
	public ushort     Id;		// 고유번호
	public ushort    Type;		// 던젼타입
	public ushort     SubType;		// 던젼세부타입
	public ushort     LevMin;		// 입장허용최소레벨
	public ushort     LevMax;		// 입장허용최대레벨
	public ushort     LevLimit;		// 레벨제한
	public ushort     UserMin;		// 입장허용최소사용자수
	public ushort     UserMax;		// 입장허용최대사용자수
	public ushort     LevRecd;		// 입장추천레벨
	public ushort     UserRecd;		// 추천사용자수
	public uint      GearscoreRecd;		// 추천기어스코어
	public ushort     PriceType;		// 입장료 가격타입
	/// <summary>
	/// A 64-bit price; with Pack=4 it needs only 4-byte alignment, so the padding before it differs
	/// from default packing.
	/// </summary>
	public long      Price;		// 가격
	public uint      TimeLimit;		// 소요시간제한
	public uint     EnterLimit;		// 입장제한수
	public ushort     RewardId;		// 보상목록번호
	public ushort     ClearType;		// 클리어타입
	public ushort     ClearGradeId;		// 클리어 스타등급 
	public uint     AtlasId;		// 아이콘 깃발 
	public uint     TextAtlasId;		// 텍스트 이미지
	public uint     GameTextId1;		// 인게임 텍스트 1 본명
	public uint     GameTextId2;		// 인게임 텍스트 2 닉네임
	public uint     Attrib;		// 속성
}
