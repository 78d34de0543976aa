using System;
using System.Runtime.InteropServices;
/// <summary>
/// AutoGet and Guild are single bytes; each is followed by one padding byte before the next ushort.
/// </summary>
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SQuestDEF
{
	public ushort     Id;			// 퀘스트아이디
	public ushort     GroupId;		// 그룹아이디
	public ushort     OrderNpcId;	// 주문자NpcId
	public ushort     OrderNpcFieldId;	// 명령NPC필드
	public ushort     PreRewardId;	// 사전보상ID
	public ushort     Type;			// 퀘스트타입
	public byte      AutoGet;		// 자동수락
	/// <summary>
	/// Repeat type is stored as a number; the letters in the note name the cycles, not the stored
	/// value.
	/// </summary>
	public ushort     RepeatType;	// 반복타입(I:Infinity,D:Daily,W:Weekly)
	public ushort     PrevQuestId;	// 선행퀘스트
	public ushort     NextQuestId;	// 후행퀘스트
	public ushort     MinLev;		// 최소레벨
	public ushort     MaxLev;		// 최대레벨
	public ushort     Race;			// 종족
	public ushort     Class;		// 클래스
	public byte      Guild;		// 길드
	public ushort     ProcessId;	// 프로세스Id
	public ushort     RewardNpcId;	// 보상NPC아이디
	public ushort     RewardNpcFieldId;	// 보상NPC필드
	public ushort     PostRewardId;	// 추후보상ID
	public uint     NameId;		// 퀘스트명
	public uint     AcceptTextId;		// 수락대사
	public uint     ComplateTextId;	// 완료대사
	public uint     QuestExplainId;	// 퀘스트설명
	public uint     QuestTargetId; // 퀘스트 목표
}
