using System;
using System.Runtime.InteropServices;
/// <summary>
/// Field order must match the skill action table record; ushort fields are padded to 4 bytes before
/// the next float or uint.
/// </summary>
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SSkillAction
{
    public ushort Id;				// 고유번호
    public ushort LinkId;			// 연계번호
    public ushort AniId;			// 애니ID
    public float AniSpeed;		// 에니속도
	public ushort     ActionType;	// 액션타입
	public uint     StartEffectId;// 시전자 EffectId
	public uint     RunEffectId;	// 시전자 RunEffectId
	public uint     TargetStartEffectId;// 대상자 StartEffectId
	public uint     TargetRunEffectId;// 대상자 RunEffectId
	public uint     TargetHitEffectId;// 대상자 HitEffectId
	public uint     SoundId;		// 사운드
	public uint     EffectAttrib;	// 이펙트 속성값
    public ushort EffectAttribType; // 이팩트 계산 타입
    public float EffectAttribTypeValue; // 이팩트 속성 타입 계산 값
	public uint     SoundAttrib;	// 사운드 속성값
}
