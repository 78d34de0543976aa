/*
 * Controllers attach an animated model to a game object, switch it between run and idle clips from
 * the move callbacks, and place its shadow. For characters, InitV2 sets up the transform and the
 * attach node. It then either spawns the model at once or puts the object on the object manager's
 * unload list. SpawnModelAni takes a model from the pool and passes it to LoadCompleteModelAni,
 * which parents it, sets facing, equips it, picks a clip, builds the body parts through LoadParts
 * and SetDefaultParts, and reports completion. ReleaseUnload undoes this: it sends the model back
 * to the pool and puts the object on the unload list again. Monster shadows come from a pool and
 * attach either to the model or to a footsteps bone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 캐릭터 모델 컨트롤
/// </summary>
public class CCharacterModelControl : CBaseModelControl
{
	/// <summary>
	/// LoadParts and InitV2 set this to 0. SetDefaultParts turns the skinned meshes back on only if
	/// it is still 0 after the part calls.
	/// </summary>
	private short m_LoadModelCnt;					///< 모델 로딩 카운트
	/// <summary>
	/// Set true at the end of LoadParts. Set false by ReleaseUnload, and by InitV2 when it defers
	/// the model to the unload list.
	/// </summary>
	private bool m_LoadComplete;				    ///< 로딩 완료	

	private delegate string FileName(uint Id);

	//=========================================================
	private void OnTriggerEnter(Collider other)
	{
		// Trigger contacts reach the base object only when that object is of type OBJECT_TYPE_PC.
		if (null != m_BaseObject)
		{
			if (m_BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_TYPE_PC)
			{
				m_BaseObject.OnTriggerEnter(other);
			}
		}
	}

	public override short LoadModelCnt
	{
		get { return m_LoadModelCnt; }
		set { m_LoadModelCnt = value; }
	}

	public override bool LoadModelComplete
	{
		get { return m_LoadComplete; }
		set { m_LoadComplete = value; }
	}

	//=========================================================
	public override void Init(ref CreateModelData ModelData, bool IgnoreScreenUserCNT)
	{
		// For characters Init only logs; the setup is done in InitV2.
		Debug.LogWarning(string.Format("Id:{0} Init", m_BaseObject.ObjectIdentity.m_Id));
	}

	public override void ReleaseUnload()
	{
		if (null == BaseObject)
		{
			return;
		}

		DestroyShadow();
		m_bMovement = false;
		// Puts back the scale that InitV2 captured, dropping any later change to it.
		transform.localScale = m_DefultlocalScale;
		m_ChangelocalScale = m_DefultlocalScale;

		if (null != m_AttachTransform)
		{
			// GetComponentsInChildren searches the whole subtree, so nested effects are ended too
			// before the model goes.
			CEffect[] effects = m_AttachTransform.GetComponentsInChildren<CEffect>();
			if (null != effects)
			{
				for (int i = 0; i < effects.Length; i++)
				{
					effects[i].EffectEnd(false);
				}
			}
		}

		ClearAsync();

		if (null != m_ObjectEquipment)
		{
			m_ObjectEquipment.Clear();
		}

		BaseObject.UnloadEquip(false);
		BaseObject.WingRemoveEquip(false, true);
		LoadModelComplete = false;
		// Sends the animation model back to the pool and nulls m_ModelTransform, so a later
		// SetVisibleMeshRenderer call finds no children to toggle.
		DespawnModelAni();
		Global.ObjectMgr.AddUnload(BaseObject.ObjectIdentity.m_Id, BaseObject);
		SetShadow(false);
	}

	/// <summary>
	/// LoadModelComplete is set true even when BaseObject is null or SetDefaultParts returned
	/// early, so it means the attempt finished, not that every part exists.
	/// </summary>
	public override void LoadParts()
	{
		m_LoadModelCnt = 0;

		if (null != BaseObject)
		{
			BaseObject.CalcLoadModelCnt();
			SetDefaultParts((ECHARACTER_RACE)m_BaseObject.ObjectInfo.m_Race,
							(ECHARACTER_CLASS)m_BaseObject.ObjectInfo.m_Class,
							(ECHARACTER_GENDER)m_BaseObject.ObjectInfo.m_Gender,
							m_BaseObject.ObjectInfo.m_Face,
							m_BaseObject.ObjectInfo.m_Hair);
		}

		LoadModelComplete = true;
	}

	//=========================================================
	public override void MoveStartCallBack()
	{
		base.MoveStartCallBack();

		// A unit with IsMoveStop set keeps its current clip instead of switching to run.
		if (null != m_AniContorl && m_BaseObject.ObjectState.IsMoveStop == false)
		{
			m_AniContorl.CrossFade(m_AniContorl[EAnimationType.Run], WrapMode.Loop);
		}
	}

	public override void MoveEndCallBack()
	{
		base.MoveEndCallBack();

		// While IsAttackFollow is set, the end of a move does not reset the clip to idle.
		if (null != m_BaseObject && m_BaseObject.ObjectState.IsAttackFollow == false && null != m_AniContorl)
		{
			m_AniContorl.CrossFade(m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
		}
	}

	//=========================================================
	/// <summary>
	/// 기본 파츠 세팅
	/// </summary>
	public void SetDefaultParts(ECHARACTER_RACE Race, ECHARACTER_CLASS Class, ECHARACTER_GENDER Gender, ushort FaceId, ushort HairId)
	{
		// Returns without changes if the definition for this race and class, its hair list or its
		// face list is missing. HairId and FaceId index the lists directly, so an id past the end
		// throws ArgumentOutOfRangeException.
		SCharacterDEF? def = IGlobal.DataMgr.GetCharacterDef((ushort)Race, (ushort)Class);
		if (def.HasValue == false)
		{
			return;
		}

		List<SModelList> hairList = IGlobal.DataMgr.GetModelList(def.Value.HairModelListId);
		if (null == hairList)
		{
			return;
		}

		List<SModelList> faceList = IGlobal.DataMgr.GetModelList(def.Value.FaceModelListId);
		if (null == faceList)
		{
			return;
		}

		// Meshes are hidden while the parts are swapped. The early return below leaves them
		// hidden.
		SetVisibleMeshRenderer(false, false);

		// Only the hair bundle name is checked. If it is empty, the method stops before any part
		// is created.
		string bundleName = IGlobal.DataMgr.GetModelBundleName(hairList[HairId].ModelFileId, Gender);
		if (string.IsNullOrEmpty(bundleName))
		{
			return;
		}

		// Createparts skips a null part with a warning, so one missing part does not stop the
		// others.
		Createparts(ECHAR_PARTS.hair, Global.ObjectParts.GetParts(hairList[HairId].ModelFileId, (int)Gender));
		Createparts(ECHAR_PARTS.face, Global.ObjectParts.GetParts(faceList[FaceId].ModelFileId, (int)Gender));
		Createparts(ECHAR_PARTS.body, Global.ObjectParts.GetParts(def.Value.BodyModelId, (int)Gender));
		Createparts(ECHAR_PARTS.hand, Global.ObjectParts.GetParts(def.Value.HandModelId, (int)Gender));
		Createparts(ECHAR_PARTS.foot, Global.ObjectParts.GetParts(def.Value.FootModelId, (int)Gender));

		if (m_LoadModelCnt == 0)
		{
			SetVisibleMeshRenderer(true, false);
		}
	}

	/// <summary>
	/// Only direct children of the model transform are checked, because GetChild does not reach
	/// grandchildren.
	/// </summary>
	public override void SetVisibleMeshRenderer(bool visible, bool UnloadVisible)
	{
		if (null != m_ModelTransform)
		{
			for (int i = 0; i < m_ModelTransform.childCount; i++)
			{
				SkinnedMeshRenderer renderer = m_ModelTransform.GetChild(i).GetComponent<SkinnedMeshRenderer>();
				if (null != renderer)
				{
					renderer.enabled = visible;
				}
			}
		}

		// Runs only when showing a model that is not transformed. Face is the one part not passed
		// to TransformEquipProcess.
		if (visible && null != BaseObject && BaseObject.ObjectState.IsTransform == false && null != m_ObjectEquipment)
		{
			m_ObjectEquipment.SetVisibleAllParts(true);
			BaseObject.TransformEquipProcess(ECHAR_PARTS.hair, true);
			BaseObject.TransformEquipProcess(ECHAR_PARTS.body, true);
			BaseObject.TransformEquipProcess(ECHAR_PARTS.hand, true);
			BaseObject.TransformEquipProcess(ECHAR_PARTS.foot, true);
			BaseObject.TransformEquipProcess(ECHAR_PARTS.R_Weapon_Dummy, true);
			BaseObject.TransformEquipProcess(ECHAR_PARTS.foot_Dummy, true);
		}

		// The shadow is only ever switched on here. With UnloadVisible true it is left as it is.
		if (UnloadVisible == false && null != m_Shadow && m_Shadow.activeSelf == false)
		{
			m_Shadow.SetActive(true);
		}
	}

	public override void SetVisibleEquipMeshRenderer(bool visible)
	{
		if (null != m_ObjectEquipment)
		{
			m_ObjectEquipment.SetVisibleAllParts(visible);
		}
	}

	public override void SetShadow(bool Active)
	{
		base.SetShadow(Active);
	}

	/// <summary>
	/// 얼굴 파츠 세팅
	/// </summary>
	public void SetFaceParts(ECHARACTER_RACE Race, ECHARACTER_CLASS Class, ECHARACTER_GENDER Gender, ushort FaceId)
	{
		SCharacterDEF? def = IGlobal.DataMgr.GetCharacterDef((ushort)Race, (ushort)Class);
		if (def.HasValue == false)
		{
			Debug.LogWarning("Def == null");
			return;
		}

		List<SModelList> faceList = IGlobal.DataMgr.GetModelList(def.Value.FaceModelListId);
		if (null == faceList)
		{
			return;
		}

		Createparts(ECHAR_PARTS.face, Global.ObjectParts.GetParts(faceList[FaceId].ModelFileId, (int)Gender));
	}

	/// <summary>
	/// 머리 파츠 세팅
	/// </summary>
	public void SetHairParts(ECHARACTER_RACE Race, ECHARACTER_CLASS Class, ECHARACTER_GENDER Gender, ushort HairId)
	{
		SCharacterDEF? def = IGlobal.DataMgr.GetCharacterDef((ushort)Race, (ushort)Class);
		if (def.HasValue == false)
		{
			return;
		}

		List<SModelList> hairList = IGlobal.DataMgr.GetModelList(def.Value.HairModelListId);
		if (null == hairList)
		{
			return;
		}

		Createparts(ECHAR_PARTS.hair, Global.ObjectParts.GetParts(hairList[HairId].ModelFileId, (int)Gender));
	}

	private void Createparts(ECHAR_PARTS parts, GameObject GO)
	{
		if (null == GO)
		{
			Debug.LogWarning("GO == null");
			return;
		}

		SetBaseParts(parts, GO);
	}

	//=========================================================
	public override void Clear()
	{
		ClearAsync();
		base.Clear();
		m_bMovement = false;
	}

	/// <summary>
	/// Equipment is cleared through the gender overload, which needs both BaseObject and
	/// ObjectInfo. If either is null, nothing is cleared.
	/// </summary>
	public override void ClearAsync()
	{
		ClearLoadEquipment();
	}

	private void ClearLoadEquipment()
	{
		if (null == BaseObject)
		{
			return;
		}

		if (null == BaseObject.ObjectInfo)
		{
			Debug.LogWarning("BaseObject.ObjectInfo == null");
			return;
		}

		ClearAsync((ECHARACTER_GENDER)m_BaseObject.ObjectInfo.m_Gender);
	}

	//=========================================================
	public override void SpawnModelAni(Vector3 Dir, Vector3 DestPos, bool Unload)
	{
		// Every character uses the same fixed file id and pool argument, so all characters share
		// one pooled base model. Race and class are applied later as parts.
		string modelName = IGlobal.DataMgr.GetModelFileName(2, false);
		GameObject model = Global.DynamicPoolMgr.SpawnEX(modelName, 2);

		if (null == model)
		{
			Debug.LogWarning("error SpawnModelAni");
			return;
		}

		CAniControl aniControl = model.GetComponent<CAniControl>();
		if (null != aniControl)
		{
			LoadCompleteModelAni(Dir, DestPos, aniControl, Unload);
		}
		else
		{
			Debug.LogError("critical error");
		}
	}

	public override void DespawnModelAni()
	{
		if (null != m_AniContorl)
		{
			// Moved under the pool's base transform before despawning, so the pooled object no
			// longer follows this unit.
			m_AniContorl.gameObject.transform.parent = Global.DynamicPoolMgr.BaseTransform;
			Global.DynamicPoolMgr.Despawn(m_AniContorl.gameObject);
			m_AniContorl.Clear();
			m_AniContorl = null;
		}

		m_ModelTransform = null;
	}

	public void LoadCompleteModelAni(Vector3 Dir, Vector3 DestPos, CAniControl AniControl, bool Unload)
	{
		// Refuses a second model when one is already attached; the new controller is ignored.
		if (null != m_AniContorl)
		{
			Debug.LogError("m_AniControl != null Id:" + m_BaseObject.ObjectIdentity.m_Id);
			return;
		}

		m_AniContorl = AniControl;
		m_AniContorl.gameObject.name = "Bases";
		m_ModelTransform = m_AniContorl.gameObject.transform;
		m_ModelTransform.parent = m_Transform;
		m_ModelTransform.localScale = Vector3.one;
		m_ModelTransform.localPosition = Vector3.zero;
		m_AniContorl.Init(this);

		// In the select scene the model always faces forward. Elsewhere it faces Dir when Dir has
		// an x or z part, or back otherwise. For example, Dir (0,1,0) has only y, so it faces
		// Vector3.back.
		if (Global.SceneMgr.IsSelectScene())
		{
			LookAt(Vector3.forward);
		}
		else if (Dir.x != 0 || Dir.z != 0)
		{
			LookAt(Dir);
		}
		else
		{
			LookAt(Vector3.back);
		}

		// Vector3.zero means no destination, so a real destination at the origin is never moved
		// to.
		if (Vector3.zero != DestPos)
		{
			MoveToPosition(DestPos, null, null);
		}

		SetObjectEquipment();

		// A model that is already running is not faded into run again, so the loop does not
		// restart.
		if (m_bMovement)
		{
			if (m_AniContorl.IsRun(true) == false)
			{
				m_AniContorl.CrossFade(m_AniContorl[EAnimationType.Run], WrapMode.Loop);
			}
		}
		else
		{
			m_AniContorl.CrossFade(m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
		}

		// Parts are built after equipment and the first clip are set. The Unload flag is then
		// passed on to CreateModelCompleteV2.
		if (null != m_BaseObject)
		{
			LoadParts();
			m_BaseObject.CreateModelCompleteV2(Unload);
		}
	}

	/// <summary>
	/// Links the base object and this unit both ways. If ModelData carries no base object,
	/// m_BaseObject keeps its earlier value, and the lines below dereference both m_BaseObject and
	/// ModelData.m_BaseObject.
	/// </summary>
	public override void InitV2(CreateModelData ModelData, bool IgnoreScreenUserCNT)
	{
		if (null != ModelData.m_BaseObject)
		{
			m_BaseObject = ModelData.m_BaseObject;
			m_BaseObject.Unit = this;
		}

		m_Transform = transform;

		// The attach node is created only once and reused when InitV2 runs again.
		if (null == m_AttachTransform)
		{
			GameObject attach = new GameObject("Attach");
			m_AttachTransform = attach.transform;
			attach.transform.parent = m_Transform;
			attach.transform.localPosition = Vector3.zero;
			attach.transform.localScale = Vector3.one;
		}

		// The scale at init becomes the default that ReleaseUnload restores.
		m_DefultlocalScale = transform.localScale;
		m_ChangelocalScale = m_DefultlocalScale;
		LoadModelCnt = 0;
		// Stops a Coroutine_Scaling that was started by name, so it cannot keep changing the scale
		// captured above.
		StopCoroutine("Coroutine_Scaling");
		InitModelSize();
		m_Transform.position = ModelData.m_Pos;
		SetPathFinder();
		DestroyModel = false;
		m_BaseObject.CreateUnitComplete();

		// Spawns now if the limit is ignored or fewer objects of this type exist than the
		// ScreenUserCNT option. Example: with ScreenUserCNT 20 and 20 objects of this type, 20 <
		// 20 is false, so the model is deferred.
		if (IgnoreScreenUserCNT || Global.ObjectMgr.GetObjectCnt(ModelData.m_BaseObject.GetObjectType()) < Global.GameMgr.m_Option.ScreenUserCNT)
		{
			SpawnModelAni(ModelData.m_Dir, ModelData.m_DestPos, false);
		}
		else
		{
			LoadModelComplete = false;
			Global.ObjectMgr.AddUnload(m_BaseObject.ObjectIdentity.m_Id, m_BaseObject);
		}
	}
}


/// <summary>
/// 몬스터 모델 콘트롤
/// </summary>
public class CMonsterModelControl : CBaseModelControl
{
	/// <summary>
	/// A value of 0 or less gives a square shadow of m_ShadowSize. The value -1 also makes
	/// IsShadowPosY true.
	/// </summary>
	public float				m_ShadowSizeZ;
	/// <summary>
	/// A value of 0 or less means no offset. Base attachment uses it as z, and footstep attachment
	/// as -(value*100) on y. For example, 0.05 gives y = -5.
	/// </summary>
	public float				m_ShadowPosZ;
	public ESHADOW_ATTACH_TYPE	m_ShadowAttachType;

	//=========================================================
	public override ESHADOW_ATTACH_TYPE ShadowAttachType
	{
		get { return m_ShadowAttachType; }
	}

    public override bool IsShadowPosY
    {
        get
        {
            if (m_ShadowSizeZ == -1)
            {
                return true;
            }

            return false;
        }
    }

	/// <summary>
	/// Monsters always report their model as loaded, and the setter ignores assignments.
	/// </summary>
	public override bool LoadModelComplete
	{
		get { return true; }
		set { }
	}

	public override float ShadowPosZ
	{
		get { return m_ShadowPosZ; }
	}

	//=========================================================
	public override void Init(ref CreateModelData ModelData, bool IgnoreModelLoadCnt)
	{
		base.Init(ref ModelData, IgnoreModelLoadCnt);

		// Forces an existing Rigidbody to be kinematic, so physics does not move the monster.
		if (null != GetComponent<Rigidbody>() && GetComponent<Rigidbody>().isKinematic == false)
		{
			GetComponent<Rigidbody>().isKinematic = true;
		}

		if (m_bMovement == false)
		{
			m_AniContorl.CrossFade(m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
		}

		if (null != m_BaseObject)
		{
			m_BaseObject.CreateModelComplete();
		}
	}

	public override void MoveStartCallBack()
	{
		base.MoveStartCallBack();
		m_AniContorl.CrossFade(m_AniContorl[EAnimationType.Run], WrapMode.Loop);
	}

	public override void MoveEndCallBack()
	{
		base.MoveEndCallBack();
		m_AniContorl.CrossFade(m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
	}

	//=========================================================
	public override void SetShadow(bool Active)
	{
		// Type None never gets a shadow. An existing shadow is only switched on or off. The first
		// call looks for the footsteps bone on two paths and spawns a pooled shadow.
		if (m_ShadowAttachType == ESHADOW_ATTACH_TYPE.None)
		{
			return;
		}

		if (null != m_Shadow)
		{
			if (m_Shadow.activeSelf != Active)
			{
				m_Shadow.SetActive(Active);
			}
			return;
		}

		if (null == m_TransFootSteps)
		{
			m_TransFootSteps = m_AniContorl.transform.Find("Bip01/Bip01 Footsteps");
			if (null == m_TransFootSteps)
			{
				m_TransFootSteps = m_AniContorl.transform.Find("foot_dummy/Bip01/Bip01 Footsteps");
			}
		}

		m_Shadow = IGlobal.PoolMgr.Spawn("Shadow");
		if (null == m_Shadow)
		{
			return;
		}

		if (m_ShadowSizeZ <= 0)
		{
			m_Shadow.transform.localScale = new Vector3(m_ShadowSize, m_ShadowSize, 1);
		}
		else
		{
			m_Shadow.transform.localScale = new Vector3(m_ShadowSize, m_ShadowSizeZ, 1);
		}

		// With no footsteps bone found, the shadow goes on the unit root whatever the attach type.
		// It is turned 90 degrees about x and sits at the origin.
		if (null == m_TransFootSteps)
		{
			m_Shadow.transform.parent = transform;
			m_Shadow.transform.localEulerAngles = new Vector3(90, 0, 0);
			m_Shadow.transform.localPosition = Vector3.zero;
		}
		else
		{
			switch (m_ShadowAttachType)
			{
				case ESHADOW_ATTACH_TYPE.Base:
					m_Shadow.transform.parent = m_ModelTransform;
					m_Shadow.transform.localEulerAngles = new Vector3(90, 0, 0);
					SetDefShadowPos(true);
					break;
				case ESHADOW_ATTACH_TYPE.FootStep:
				case ESHADOW_ATTACH_TYPE.FootStep_LocalPosYNotZero:
				case ESHADOW_ATTACH_TYPE.FootStep_TargetEffScaleType3:
					m_Shadow.transform.parent = m_TransFootSteps;
					m_Shadow.transform.localEulerAngles = Vector3.zero;
					SetDefShadowPos(false);
					break;
				// An unknown attach type removes the shadow and returns before the layer and
				// active state are set.
				default:
					DestroyShadow();
					Debug.LogWarning("Out of Range");
					return;
			}
		}

		// The shadow uses the unit's layer.
		m_Shadow.layer = gameObject.layer;

		if (m_Shadow.activeSelf != Active)
		{
			m_Shadow.SetActive(Active);
		}
	}

	/// <summary>
	/// IsShadowTypeBase chooses between the z offset under the model and the scaled y offset under
	/// the footsteps bone.
	/// </summary>
	private void SetDefShadowPos(bool IsShadowTypeBase)
	{
		if (m_ShadowPosZ <= 0)
		{
			m_Shadow.transform.localPosition = Vector3.zero;
		}
		else if (IsShadowTypeBase)
		{
			m_Shadow.transform.localPosition = new Vector3(0, 0, m_ShadowPosZ);
		}
		else
		{
			m_Shadow.transform.localPosition = new Vector3(0, -(m_ShadowPosZ * 100), 0);
		}
	}

	/// <summary>
	/// The stored m_ShadowAttachType decides the target, not eAttachType. Nothing happens without
	/// both a footsteps bone and a shadow. The parent checks skip the move when the shadow is
	/// already in place.
	/// </summary>
	public override void ChangeAttachShadow(ESHADOW_ATTACH_TYPE eAttachType)
	{
		if (null == m_TransFootSteps || null == m_Shadow)
		{
			return;
		}

		switch (m_ShadowAttachType)
		{
			case ESHADOW_ATTACH_TYPE.Base:
				// For Base the shadow goes back to the unit root, not to the model transform that
				// SetShadow uses.
				if (m_Shadow.transform.parent != transform)
				{
					m_Shadow.transform.parent = transform;
					m_Shadow.transform.localEulerAngles = new Vector3(90, 0, 0);
					SetDefShadowPos(true);
				}
				break;
			case ESHADOW_ATTACH_TYPE.FootStep:
			case ESHADOW_ATTACH_TYPE.FootStep_LocalPosYNotZero:
			case ESHADOW_ATTACH_TYPE.FootStep_TargetEffScaleType3:
				if (m_Shadow.transform.parent != m_TransFootSteps)
				{
					m_Shadow.transform.parent = m_TransFootSteps;
					m_Shadow.transform.localEulerAngles = Vector3.zero;
					SetDefShadowPos(false);
				}
				break;
			default:
				Debug.LogError("Out ot Range");
				return;
		}
	}
}


/// <summary>
/// NPC 모델 콘트롤
/// </summary>
public class CNpcModelControl : CBaseModelControl
{
	//=========================================================
	public override void Init(ref CreateModelData ModelData, bool IgnoreModelLoadCnt)
	{
		base.Init(ref ModelData, IgnoreModelLoadCnt);

		// NPCs get the same kinematic Rigidbody rule as monsters but set no clip here.
		if (null != GetComponent<Rigidbody>() && GetComponent<Rigidbody>().isKinematic == false)
		{
			GetComponent<Rigidbody>().isKinematic = true;
		}

		if (null != m_BaseObject)
		{
			m_BaseObject.CreateModelComplete();
		}
	}

	/// <summary>
	/// Both move callbacks only call the base, so NPC clips do not change on movement here.
	/// </summary>
	public override void MoveStartCallBack()
	{
		base.MoveStartCallBack();
	}

	public override void MoveEndCallBack()
	{
		base.MoveEndCallBack();
	}
}
