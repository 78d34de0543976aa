/*
 * Manages a character's transformation. It swaps the hair, body, hand, foot, weapon and foot dummy
 * parts for transformed models, plays effects, and, for the player, grants or removes
 * transformation skills and updates the bottom window. SetTransform must run first to pick the
 * definition and its extended definition. Transform then counts the parts to load, adds that count
 * to the unit's LoadModelCnt and equips each part. HideTransformEquip counts its calls against
 * that total and hides the base parts on the last one. UnTransform clears the flag, removes the
 * transformed parts, restores the base meshes and removes the skills.
 */
using UnityEngine;
using System.Collections.Generic;

public class CTransformManager
{
	private CBaseObject m_BaseObject;
	private STransformDEF? m_TransformDef;
	private STransformExDEF? m_TransformExDef;

	private CEffect m_TransformEffect = null;
	Dictionary<ECHAR_PARTS, CTransPartsInfo> m_TransPartsInfo = new Dictionary<ECHAR_PARTS, CTransPartsInfo>();

	/// <summary>
	/// m_LoadCount counts HideTransformEquip calls for the current transformation, and m_LoadMax is
	/// the number of nonzero part ids that Transform counted.
	/// </summary>
	private short m_LoadCount;
	private short m_LoadMax;

	/// <summary>
	/// With a null owner nothing is stored. Otherwise the owner's transform flag starts out false.
	/// </summary>
	public CTransformManager(CBaseObject BaseObject)
	{
		if(BaseObject == null)
			return;

		m_BaseObject = BaseObject;
		m_BaseObject.ObjectState.IsTransform = false;
		if(m_BaseObject.GetObjectType() != EOBJECT_TYPE.EOT_PC)
			return;
	}
	public STransformDEF? TransformDef
	{
		get
		{
			return m_TransformDef;
		}
	}
	/// <summary>
	/// An empty entry is created on first access, so reading any part type also adds it to the map
	/// that RemoveTransformGameObjet_All walks.
	/// </summary>
	public CTransPartsInfo this[ECHAR_PARTS Type]
	{
		get
		{
			if(m_TransPartsInfo.ContainsKey(Type) == false)
				m_TransPartsInfo.Add(Type, new CTransPartsInfo());
			return m_TransPartsInfo[Type];
		}
	}
	/// <summary>
	/// Removes every transformed part that has an entry. Then, only if the unit's models have
	/// finished loading with none pending, it undoes the transform equip process for the six parts
	/// and ends the stored effect. Load is true when this is called from Transform.
	/// </summary>
	private void RemoveTransformGameObjet_All(bool Load)
	{
		var Enum = m_TransPartsInfo.GetEnumerator();
		while(Enum.MoveNext())
		{
			var info = Enum.Current.Value;
			if(info == null)
				continue;
			m_BaseObject.TransformRemoveEquip(Enum.Current.Key);
		}

		CCharacter Char = (CCharacter)m_BaseObject;
		if(Char == null)
		{
			Debug.LogError("Critical error");
			return;
		}

		if(m_BaseObject.Unit.LoadModelComplete == false)
			return;
		if(m_BaseObject.Unit.LoadModelCnt != 0)
			return;

		// The base mesh renderers are made visible again only on the untransform path, where Load
		// is false.
		if(Load == false && m_BaseObject.Unit.LoadModelCnt == 0)
			Char.Unit.SetVisibleMeshRenderer(true, false);

		// ParentTransBone Off
		Char.TransformEquipProcess(ECHAR_PARTS.hair, true);
		Char.TransformEquipProcess(ECHAR_PARTS.body, true);
		Char.TransformEquipProcess(ECHAR_PARTS.hand, true);
		Char.TransformEquipProcess(ECHAR_PARTS.foot, true);
		Char.TransformEquipProcess(ECHAR_PARTS.R_Weapon_Dummy, true);
		Char.TransformEquipProcess(ECHAR_PARTS.foot_Dummy, true);

		// Particle 사라지게 하기
		if(m_TransformEffect != null)
		{
			m_TransformEffect.EffectEnd(false);
		}
	}

	public void Transform(bool bEffect, uint Time = 0)
	{
		STransformDEF? TransformDef = m_TransformDef;
		if(TransformDef == null)
		{
			Debug.LogWarning("m_TransformDef == null");
			return;
		}

		if(m_BaseObject == null || m_BaseObject.Unit == null)
			return;

		if(m_BaseObject.Unit.LoadModelComplete == false)
			return;

		// 시야안에서 변신했는지 체크
		if(m_BaseObject.GetObjectType() != EOBJECT_TYPE.EOT_PC)
		{
			Vector3 vWorldPos = m_BaseObject.Unit.GetMoveWorldPos();
			if(Global.ObjectMgr.GetPCRect().ContainsFromSkill(vWorldPos.x, vWorldPos.z) == false)
				bEffect = false;
		}

		// bEffect may have been cleared above for an out-of-view non-player. The part swap below
		// runs in either case.
		if(bEffect) {
			// The callback can run after the owner or its unit is gone, so it checks them again
			// and ends the effect instead of playing it.
			Global.EffectMgr.CreateEffect(54, m_BaseObject.Unit.AttachTransform, (CEffect eff) => {
				if(eff == null)
					return;

				if (m_BaseObject != null && m_BaseObject.Unit != null) {
					eff.transform.localRotation = m_BaseObject.Unit.GetModelLocalRotation();
					eff.Play();
					IGlobal.SoundAction.PlaySFX(9010, false);
				}
				else {
					eff.EffectEnd(false);
				}
			});
		}
		CCharacter theChar = m_BaseObject as CCharacter;
		if(theChar == null)
		{
			Debug.LogWarning("Critical... Character is null check System");
			return;
		}

		// Clears the previous parts before the flag is set and the count is reset. It passes true,
		// so the mesh renderers are left as they are.
		RemoveTransformGameObjet_All(true);
		
		m_BaseObject.ObjectState.IsTransform = true;
		m_LoadCount = 0;

		// 총 로드 해야 되는 숫자 체크
		m_LoadMax = 0;
		if(m_TransformExDef.Value.HairId != 0)
			m_LoadMax += 1;
		if(m_TransformExDef.Value.BodyId != 0)
			m_LoadMax += 1;
		if(m_TransformExDef.Value.HandId != 0)
			m_LoadMax += 1;
		if(m_TransformExDef.Value.FootId != 0)
			m_LoadMax += 1;
		if(m_TransformExDef.Value.WeaponId != 0)
			m_LoadMax += 1;
		if(m_TransformExDef.Value.FootDummyId != 0)
			m_LoadMax += 1;
		// Example: if only hair, body and weapon ids are set, m_LoadMax is 3, LoadModelCnt grows
		// by 3, and HideTransformEquip must be reached three times before the base parts hide.
		m_BaseObject.Unit.LoadModelCnt += m_LoadMax;

		if(m_TransformExDef.Value.HairId != 0)
			m_BaseObject.TransformEquip(ECHAR_PARTS.hair, m_TransformExDef.Value.HairId);
		if(m_TransformExDef.Value.BodyId != 0)
			m_BaseObject.TransformEquip(ECHAR_PARTS.body, m_TransformExDef.Value.BodyId);
		if(m_TransformExDef.Value.HandId != 0)
			m_BaseObject.TransformEquip(ECHAR_PARTS.hand, m_TransformExDef.Value.HandId);
		if(m_TransformExDef.Value.FootId != 0)
			m_BaseObject.TransformEquip(ECHAR_PARTS.foot, m_TransformExDef.Value.FootId);
		// 무기는 클레스에 맞게 로드 해야됨	
		if (m_TransformExDef.Value.WeaponId != 0)
		{
			// Race and class 0 mean a shared definition whose weapon list is indexed by class
			// minus one, e.g. class 2 takes entry 1; when no entry matches, no weapon is equipped
			// and its counted load is settled here.
			if (m_TransformExDef.Value.Race == 0 && m_TransformExDef.Value.Class == 0)
			{
				bool bWeaponEquipped = false;
				List<SModelList> ModelList = IGlobal.DataMgr.GetModelList(m_TransformExDef.Value.WeaponId);
				if (ModelList != null)
				{
					for (int i = 0; i < ModelList.Count; ++i)
					{
						if ((int)m_BaseObject.ObjectInfo.m_Class - 1 == i)
						{
							m_BaseObject.TransformEquip(ECHAR_PARTS.R_Weapon_Dummy, ModelList[i].ModelFileId);
							bWeaponEquipped = true;
							break;
						}
					}
				}
				if (bWeaponEquipped == false)
				{
					m_BaseObject.Unit.LoadModelCnt -= 1;
					HideTransformEquip();
				}
			}
			else
				m_BaseObject.TransformEquip(ECHAR_PARTS.R_Weapon_Dummy, m_TransformExDef.Value.WeaponId);
		}
		if(m_TransformExDef.Value.FootDummyId != 0)
			m_BaseObject.TransformEquip(ECHAR_PARTS.foot_Dummy, m_TransformExDef.Value.FootDummyId);

		// The back dummy is hidden on every transformation, whatever parts the definition uses.
		m_BaseObject.Unit.SetBasePartsActive(ECHAR_PARTS.Back_Dummy, false);
		
		// 이펙트 로드
		if(m_TransformExDef.Value.EffectId > 0)
		{
			// Unlike the entry effect, this effect is stored so that RemoveTransformGameObjet_All
			// can end it later.
			Global.EffectMgr.CreateEffect(m_TransformExDef.Value.EffectId, m_BaseObject.Unit.AttachTransform, (CEffect eff) => {
				if(eff == null)
					return;

				if (m_BaseObject != null && m_BaseObject.Unit != null) {
					m_TransformEffect = eff;
					eff.transform.localRotation = m_BaseObject.Unit.GetModelLocalRotation();
					eff.Play();
				}
				else {
					eff.EffectEnd(false);
				}
			});
		}

		if(m_BaseObject.GetObjectType() == EOBJECT_TYPE.EOT_PC)
		{
			// 스킬 체크 후 추가
			List<STransformSkillDEF> Skills = IGlobal.DataMgr.GetTransformSkillDef(m_TransformExDef.Value.SkillListId);
			// With no skill list, the bottom window update below is skipped as well.
			if(Skills == null)
				return;
			for(int i = 0; i < Skills.Count; i++)
			{
				// Only skills of type 0 are added to the hero learn list, and UnTransform removes
				// the same ones.
				if(Skills[i].Type == 0)
					Global.SkillMgr.AddHeroSkillLearnList(Skills[i].SkillId, 0);
			}

			CBottomWindow Window = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.BottomWindow);
			if(Window != null)
				Window.SetTransform(m_TransformDef, m_TransformExDef, Time);
		}
	}

	/// <summary>
	/// Returns early until the call that makes m_LoadCount reach m_LoadMax. On that call the hand
	/// base part stays active while SetBasePartsMesh(false) is applied, and the other base parts
	/// are made inactive.
	/// </summary>
	public void HideTransformEquip()
	{
		if(++m_LoadCount < m_LoadMax)
			return;

		CCharacter theChar = (CCharacter)m_BaseObject;
		if(theChar == null)
			return;

		// If the object untransformed before its loads finished, the base parts are left as they
		// are.
		if(m_BaseObject.ObjectState.IsTransform == false)
			return;
				
		theChar.TransformEquipProcess(ECHAR_PARTS.hair, false);
		m_BaseObject.Unit.SetBasePartsActive(ECHAR_PARTS.hair, false);
		theChar.TransformEquipProcess(ECHAR_PARTS.body, false);
		m_BaseObject.Unit.SetBasePartsActive(ECHAR_PARTS.body, false);
		theChar.TransformEquipProcess(ECHAR_PARTS.hand, false);
		m_BaseObject.Unit.SetBasePartsActive(ECHAR_PARTS.hand, true);
		m_BaseObject.Unit.SetBasePartsMesh(false);
		theChar.TransformEquipProcess(ECHAR_PARTS.foot, false);
		m_BaseObject.Unit.SetBasePartsActive(ECHAR_PARTS.foot, false);
		theChar.TransformEquipProcess(ECHAR_PARTS.R_Weapon_Dummy, false);
		m_BaseObject.Unit.SetBasePartsActive(ECHAR_PARTS.R_Weapon_Dummy, false);
		theChar.TransformEquipProcess(ECHAR_PARTS.foot_Dummy, false);
		m_BaseObject.Unit.SetBasePartsActive(ECHAR_PARTS.foot_Dummy, false);
	}

	public void UnTransform()
	{
		// The flag is cleared before the null check, so an object without an extended definition
		// is still marked as untransformed.
		m_BaseObject.ObjectState.IsTransform = false;
		
		STransformExDEF? TransformExDef = m_TransformExDef;
		if(TransformExDef == null)
			return;
		
		RemoveTransformGameObjet_All(false);
		m_BaseObject.Unit.SetBasePartsMesh(true);

		// If the unit is running, it cross-fades back to the looping run animation.
		if(m_BaseObject.Unit.m_AniContorl != null && m_BaseObject.Unit.m_AniContorl.IsRun(true) == true)
		{
			m_BaseObject.Unit.m_AniContorl.CrossFade(m_BaseObject.Unit.m_AniContorl[EAnimationType.Run], WrapMode.Loop);
		}
	
		if(m_BaseObject.GetObjectType() != EOBJECT_TYPE.EOT_PC)
			return;

		List<STransformSkillDEF> Skills = IGlobal.DataMgr.GetTransformSkillDef(m_TransformExDef.Value.SkillListId);
		if(Skills == null)
			return;
		for(int i = 0; i < Skills.Count; i++)
		{
			if(Skills[i].Type == 0)
				Global.SkillMgr.DeleteHeroSkillLearnList(Skills[i].SkillId);
		}

		CBottomWindow Window = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.BottomWindow);
		if(Window != null)
			Window.SetTransform(null, null, 0);
	}

	/// <summary>
	/// The definition shared by all races and classes (race 0, class 0) is tried first, and the
	/// owner's own race and class are used only when that lookup returns null. Passing null clears
	/// both definitions.
	/// </summary>
	public void SetTransform(STransformDEF? TransformDef)
	{
		m_TransformDef = TransformDef;
		m_TransformExDef = null;

		if(TransformDef != null)
		{
			m_TransformExDef = IGlobal.DataMgr.GetTransformExDef(TransformDef.Value.ExId, 0, 0);
			if(m_TransformExDef == null)
				m_TransformExDef = IGlobal.DataMgr.GetTransformExDef(TransformDef.Value.ExId, (ushort)m_BaseObject.ObjectInfo.m_Race, (ushort)m_BaseObject.ObjectInfo.m_Class);
		}
	}

	/// <summary>
	/// Per-part record of the transformed model id and its parts info.
	/// </summary>
	public class CTransPartsInfo
	{
		public uint ModelId = 0;
		public CPartsInfo PartsInfo;
	}
}
