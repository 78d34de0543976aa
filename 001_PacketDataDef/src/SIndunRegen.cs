using System;
using System.Runtime.InteropServices;

/// <summary>
/// CharSet.Unicode makes the fixed string below marshal as UTF-16, so its 250 characters occupy 500
/// bytes in the record.
/// </summary>
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4, CharSet=CharSet.Unicode)] 
public struct  SIndunRegen
{
	// 인던 리젠
#region ENUM
	public enum ETYPE
	{
		ECLEAR_MONSTER = 1, // 몬스터 잡기
	}
#endregion //ENUM



	public ushort     Id; // 인던 아이디
	public ushort     Step; // 인던 단계
	public ushort     Type; // 클리어 조건 타입 
	public ushort     ClearPointType; // 클리어 포인트 타입
	public int     ClearPoint; // 클리어 포인트
	public ushort     CutSceanId; // 클리어 시 연출
	/// <summary>
	/// ByValTStr embeds a fixed 250-character buffer inline; longer names are truncated and the
	/// size must match the table record exactly.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr,SizeConst=250)]//리젠 파일 이름
	public string RegenFileName;	
	public uint     TempData1; // 비정규화 추가 데이터
	public uint     TempData2; // 비정규화 추가 데이터
}
