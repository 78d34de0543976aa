/*
 * Builds and tears down display models for preview screens. Monster and character models are
 * created from definitions looked up in IGlobal.DataMgr and handed to Global.ObjectMgr. A cloned
 * camera can be parented to a model to render it into a screen rectangle, and the delete methods
 * return models to Global.DynamicPoolMgr. The class keeps no state of its own, and every member is
 * static and works through the shared global managers. For characters, deletion unloads equipment
 * and wings before clearing the model and despawning its game object.
 */
using UnityEngine;
using System;

public class CViewModel
{
	#region MonsterModel

	/// <summary>
	/// Model is set to null first, so callers get null when the monster definition is missing.
	/// Otherwise Model is the object manager's result cast with "as", which is also null if the
	/// created object is not a CMonsterModelControl.
	/// </summary>
	public static void CreateMonsterModel(ushort DefID, Vector3 Pos, out CMonsterModelControl Model)
	{
		Model = null;

		SMonsterDEF? MonsterDef = IGlobal.DataMgr.GetMonsterDef(DefID);
		if(MonsterDef.HasValue == false){
			return;
		}

		CreateModelData CreateModel = new CreateModelData();
		
		CreateModel.m_ModelType = EMODEL_TYPE.MONSTER;
		CreateModel.m_ModelPath = IGlobal.DataMgr.GetModelFileName(MonsterDef.Value.ModelId, false);
		CreateModel.m_Pos = Pos;

		Model = Global.ObjectMgr.CreateObjectModel(ref CreateModel, false) as CMonsterModelControl;
	}

	#endregion

	#region CCharacterModel
	/// <summary>
	/// Returns null when no definition exists for the race and class pair, or when
	/// CreateCharacterModel fails. If CreateObject yields something that is not a CCharacter, that
	/// null is returned without any model being built. Face is fixed at 0 and move speed at 10.
	/// </summary>
	public static CCharacter CreateCCharacterModel(ECHARACTER_GENDER Gender, ECHARACTER_RACE Race, ECHARACTER_CLASS Class, string Name, Vector3 Pos, ushort HairId = 0)
	{
		SCharacterDEF? CharDef = IGlobal.DataMgr.GetCharacterDef((ushort)Race, (ushort)Class);
		if(CharDef.HasValue == false){
			return null;
		}

		CreateModelData CreateModel = new CreateModelData();
		
		CreateModel.m_ModelType = EMODEL_TYPE.CHARACTER;
		CreateModel.m_ModelPath = IGlobal.DataMgr.GetModelFileName(CharDef.Value.ModelId, false);
		CreateModel.m_Name = Name;
		CreateModel.m_Pos = Pos;

		CCharacter Character = Global.ObjectMgr.CreateObject(EOBJECT_TYPE.MY_CHARACTER, ref CreateModel, false) as CCharacter;
		if(Character != null){
			Character.ObjectInfo.m_Race = (ushort)Race;
			Character.ObjectInfo.m_Class = (ushort)Class;
			Character.ObjectInfo.m_Gender = (byte)Gender;
			Character.ObjectInfo.m_Face = 0;
			Character.ObjectInfo.m_Hair = HairId;
			Character.ObjectInfo.m_MoveSpeed = 10;
			Character.m_CharacterDef = CharDef;
			
			// Object info and the character definition are filled in before this call, so the
			// model is built with race, class, gender and hair already set.
			if(Global.ObjectMgr.CreateCharacterModel(CreateModel, true) == false){
				return null;
			}
		}
		
		return Character;
	}


	#endregion

	#region Base

	/// <summary>
	/// ViewCamera stays null when the prefab is missing or cannot be cloned, and a debug log names
	/// which of the two steps failed.
	/// </summary>
	public static void SetViewCamera(ref CBaseModelControl Model, Camera ViewSourceCamera, Transform LeftTopView, Transform RightBottomView, out Camera ViewCamera)
	{
		ViewCamera = null;

		GameObject CameraObject = Global.WindowMgr.Win_Root.m_ModelViewCamera;
		if(CameraObject == null){
			Debug.Log("SetCamera Err1");
			return;
		}

		GameObject Camera = GameObject.Instantiate(CameraObject) as GameObject;
		if(Camera == null){
			Debug.Log("SetCamera Err2");
			return;
		}

		ViewCamera = Camera.GetComponent<UnityEngine.Camera>();

		UIViewportSet ViewportSet = Camera.GetComponent<UIViewportSet>();

		// Setting a Unity parent keeps the world pose, so local position and scale are assigned
		// afterwards. This places the camera 1.2 units up and 2.4 units along the model's local z
		// axis.
		ViewCamera.transform.parent = Model.transform;
		ViewCamera.transform.localPosition = new Vector3(0, 1.2f, 2.4f);
		ViewCamera.transform.localScale = Vector3.one;

		ViewportSet.sourceCamera = ViewSourceCamera;
		ViewportSet.topLeft = LeftTopView;
		ViewportSet.bottomRight =  RightBottomView;

		// Called last, once the source camera and both corner transforms have been assigned.
		ViewportSet.SetViewPort();
	}

	/// <summary>
	/// For a character, destroying the model is followed by unloading equipment and the wing. The
	/// model is then cleared, its animation despawned, and the object is moved back under the
	/// pool's base transform if needed and despawned. The caller's reference is nulled in every
	/// case, including when it was already null.
	/// </summary>
	public static void DeleteModel(ref CBaseModelControl Model)
	{
		if(Model != null){
			bool IsCharacter = false;

			if(Model.BaseObject != null){
				Model.BaseObject.ModelDestroy();

				if(Model.BaseObject.ObjectIdentity.m_Type == EOBJECT_TYPE.MY_CHARACTER){
					IsCharacter = true;
					Model.BaseObject.UnloadEquip(true);
					Model.BaseObject.WingRemoveEquip(true);
				}
			}

			Model.Clear();

			if(IsCharacter){
				Model.DespawnModelAni();
			}
			
			// The transform is reparented and reset to the world origin only when it sits under a
			// different parent.
			if(Model.UnitTransform.parent != Global.DynamicPoolMgr.BaseTransform){
				Model.UnitTransform.parent = Global.DynamicPoolMgr.BaseTransform;
				Model.UnitTransform.position = Vector3.zero;
			}
			
			Global.DynamicPoolMgr.Despawn(Model.gameObject);
		}

		Model = null;
	}

	/// <summary>
	/// Follows the same teardown as DeleteModel, but starts from the object. ModelDestroy runs even
	/// when the pool manager is gone, and all later steps are skipped in that case. Unlike
	/// DeleteModel, it neither resets the position nor nulls the caller's reference.
	/// </summary>
	public static void DeleteObject(ref CBaseObject BaseObject)
	{
		if(BaseObject == null){
			return;
		}
		
		BaseObject.ModelDestroy();
		
		if(Global.DynamicPoolMgr == null){
			return;
		}
		
		if(BaseObject.Unit != null){
			bool IsCharacter = false;
			
			if(BaseObject.GetObjectType() == EOBJECT_TYPE.MY_CHARACTER){
				IsCharacter = true;
				BaseObject.UnloadEquip(true);
                BaseObject.WingRemoveEquip(true);
			}

			BaseObject.Unit.Clear();

			if(IsCharacter){
				BaseObject.Unit.DespawnModelAni();
			}
			
			if(Global.DynamicPoolMgr.BaseTransform != BaseObject.Unit.UnitTransform.parent){
				BaseObject.Unit.UnitTransform.parent = Global.DynamicPoolMgr.BaseTransform;
			}
			
			Global.DynamicPoolMgr.Despawn(BaseObject.Unit.gameObject);
		}
	}


	/// <summary>
	/// Cross-fades by enum id. Nothing happens when the model or its animation control is null.
	/// </summary>
	public static void SetAni(ref CBaseModelControl Model, ECommonAnimationID AniID, WrapMode WrapMode)
	{
		if(Model == null){
			return;
		}
		
		if(Model.m_AniContorl == null){
			return;
		}

		Model.m_AniContorl.CrossFade(AniID, WrapMode);
	}

	/// <summary>
	/// Same as the enum overload, but takes a raw numeric animation id.
	/// </summary>
	public static void SetAni(ref CBaseModelControl Model, uint AniID, WrapMode WrapMode)
	{
		if(Model == null){
			return;
		}
		
		if(Model.m_AniContorl == null){
			return;
		}

		Model.m_AniContorl.CrossFade(AniID, WrapMode);
	}

	#endregion

	#region Select
	/// <summary>
	/// Plays the looping select idle animation for the three listed classes. Any other class plays
	/// nothing.
	/// </summary>
	public static void SetSelectAni(ref CCharacterModelControl Model, ECHARACTER_CLASS Class)
	{
		if(Model.m_Model_TYPE != EMODEL_TYPE.CHARACTER){
			return;
		}

		if(Model.m_AniContorl == null){
			return;
		}

		switch(Class)
		{
		case ECHARACTER_CLASS.CLA_SWORDMAN:
			Model.m_AniContorl.Play(ECommonAnimationID.Select11, WrapMode.Loop);
			break;
		case ECHARACTER_CLASS.CLA_FIGHTER:
			Model.m_AniContorl.Play(ECommonAnimationID.Select12, WrapMode.Loop);
			break;
		case ECHARACTER_CLASS.CLA_ARCHER:
			Model.m_AniContorl.Play(ECommonAnimationID.Select13, WrapMode.Loop);
			break;
		}
	}

	/// <summary>
	/// Picks the class's one-shot choose animation, and classes outside the three fall back to
	/// Select11. For example, CLA_FIGHTER maps to Select12_Choose, which is checked and registered
	/// under the name "Select12_Choose".
	/// </summary>
	public static void SetSelectAni_Choose(ref CCharacterModelControl Model, ECHARACTER_CLASS Class, AniEndEvent EndCallBack)
	{
		if(Model.m_Model_TYPE != EMODEL_TYPE.CHARACTER){
			return;
		}

		if(Model.m_AniContorl == null){
			return;
		}

		ECommonAnimationID CurAniID = ECommonAnimationID.Select11;

		switch(Class)
		{
		case ECHARACTER_CLASS.CLA_SWORDMAN:
			CurAniID = ECommonAnimationID.Select11_Choose;
			break;
		case ECHARACTER_CLASS.CLA_FIGHTER:
			CurAniID = ECommonAnimationID.Select12_Choose;
			break;
		case ECHARACTER_CLASS.CLA_ARCHER:
			CurAniID = ECommonAnimationID.Select13_Choose;
			break;
		}

		// Returning while the clip is already playing avoids restarting it and registering its end
		// event again.
		if(Model.m_AniContorl.m_Animation.IsPlaying(CurAniID.ToString()) == true){
			return;
		}

		// The end event is keyed by the clip name and the numeric id. The callback is later bound
		// to that same id.
		Model.m_AniContorl.AddEndEvent(CurAniID.ToString(), (uint)CurAniID);
		Model.m_AniContorl.Play(CurAniID, WrapMode.Once);
		
		if(EndCallBack != null){
			Model.m_AniContorl.SetAniEndEvent((uint)CurAniID, EndCallBack, null);
		}
	}
	#endregion

	#region Equip

	/// <summary>
	/// Thin guarded wrapper. It does nothing when the model is null or is not a character model.
	/// </summary>
	public static void SetDefaultParts(ref CCharacterModelControl Model, ECHARACTER_RACE Race, ECHARACTER_CLASS Class, ECHARACTER_GENDER Gender, ushort FaceId, ushort HairId)
	{
		if(Model == null){
			return;
		}
		
		if(Model.m_Model_TYPE != EMODEL_TYPE.CHARACTER){
			return;
		}

		Model.SetDefaultParts(Race, Class, Gender, FaceId, HairId);
	}

	public static void SetBaseFaceParts(ref CCharacterModelControl Model, ECHARACTER_RACE Race, ECHARACTER_CLASS Class, ECHARACTER_GENDER Gender, ushort FaceId)
	{
		if(Model == null){
			return;
		}
		
		if(Model.m_Model_TYPE != EMODEL_TYPE.CHARACTER){
			return;
		}

		Model.SetFaceParts(Race, Class, Gender, FaceId);
	}

	public static void SetBaseHairParts(ref CCharacterModelControl Model, ECHARACTER_RACE Race, ECHARACTER_CLASS Class, ECHARACTER_GENDER Gender, ushort HairId)
	{
		if(Model == null){
			return;
		}
		
		if(Model.m_Model_TYPE != EMODEL_TYPE.CHARACTER){
			return;
		}

		Model.SetHairParts(Race, Class, Gender, HairId);
	}

	/// <summary>
	/// All equipment is removed first, so a missing character definition leaves the model bare.
	/// Otherwise the body, hand, foot and right-weapon parts are added from the select ids. Each
	/// part's base-parts active flag is looked up per gender, and all parts share the same
	/// visibility and callback.
	/// </summary>
	public static void SetSelectEquip(ref CCharacterModelControl Model, ECHARACTER_RACE Race, ECHARACTER_CLASS Class, ECHARACTER_GENDER Gender, bool Visible, System.Action<CPartsInfo> callback)
	{	
		if(Model == null){
			return;
		}
		
		if(Model.m_Model_TYPE != EMODEL_TYPE.CHARACTER){
			return;
		}

		Model.RemoveEquipmentAll();

		SCharacterDEF? CharDef = IGlobal.DataMgr.GetCharacterDef((ushort)Race, (ushort)Class);
		if(CharDef.HasValue == false){
			return;
		}

		Model.AddEquipment(CharDef.Value.SelectBodyId, Gender, ECHAR_PARTS.body, IGlobal.DataMgr.GetModelBasePartsActive(CharDef.Value.SelectBodyId, Gender), false, Visible, false, callback);
		Model.AddEquipment(CharDef.Value.SelectHandId, Gender, ECHAR_PARTS.hand, IGlobal.DataMgr.GetModelBasePartsActive(CharDef.Value.SelectHandId, Gender), false, Visible, false, callback);
		Model.AddEquipment(CharDef.Value.SelectFootId, Gender, ECHAR_PARTS.foot, IGlobal.DataMgr.GetModelBasePartsActive(CharDef.Value.SelectFootId, Gender), false, Visible, false, callback);
		Model.AddEquipment(CharDef.Value.SelectWeaponId, Gender, ECHAR_PARTS.R_Weapon_Dummy, IGlobal.DataMgr.GetModelBasePartsActive(CharDef.Value.SelectWeaponId, Gender), false, Visible, false, callback);
	}

	/// <summary>
	/// Each slot is removed by casting the indices 0 to 31 to EITEM_EQUIP, and the wing is removed
	/// afterwards.
	/// </summary>
	public static void RemoveEquipmentAll(CCharacter Character)
	{
		for(int i = 0; i < 32; i++)
		{
			Character.ItemRemoveEquip((EITEM_EQUIP)i, true, false);
		}

        for(int i = 16; i < 22; i++)
        {
            Character.ItemRemoveEquip((EITEM_EQUIP)i, true, false);
        }

		Character.WingRemoveEquip(true);
	}

    /// <summary>
    /// When the item definition is missing, nothing is equipped.
    /// </summary>
    public static void ItemEquip(CCharacter Character, ushort Id, byte Enhanced, bool Async, bool Visible)
    {
        SItemDEF? ItemDef = IGlobal.DataMgr.GetItemDef(Id);
        if (!ItemDef.HasValue)
        {
            return;
        }

        Global.ItemMgr.EquipItem(Character, Enhanced, ItemDef, Async, Visible, true, false);
    }

    /// <summary>
    /// An existing wing takes the new grade first. If the state is EQUIPED and the costume differs,
    /// the costume is swapped. If the costume matches, the loading lock is released and the wing is
    /// equipped again. Any other state unequips the wing to NONE and clears it. Without a wing, one
    /// is created and initialised with the given grade, state and costume, and 0 as the second
    /// argument.
    /// </summary>
    public static void AddWing(CCharacter Character, EWING_STATE State, ushort Grade, ushort CostumeID, bool Async = true)
    {
        if (Character.Wing != null)
        {
            Character.Wing.ChangeGrade(Grade);

            if (State == EWING_STATE.EQUIPED)
            {
                if (Character.Wing.CostumeID != CostumeID)
                {
                    Character.Wing.EquipCostume(CostumeID, Async, true);
                }
                else
                {
                    if (Character.Wing.IsEquipLoadingLock)
                    {
                        Character.Wing.IsEquipLoadingLock = false;
                    }

                    Character.Wing.Equip(State, Async, true);
                }
            }
            else
            {
                Character.Wing.Equip(EWING_STATE.NONE, Async, true);
                Character.Wing.Clear();
            }
        }
        else
        {
            Character.CreateWing();
            Character.Wing.Init(Grade, 0, State, CostumeID, Async, true);
        }

    }

	/// <summary>
	/// The Euler rotation is multiplied in front of the current local rotation, so repeated calls
	/// add up. For example, two calls with Y = 10 leave the model turned 20 degrees about Y from
	/// where it started.
	/// </summary>
	public static void SetModelRotation(ref CBaseModelControl Model, float X, float Y, float Z)
	{
		if(Model != null){
			Model.m_ModelTransform.localRotation = Quaternion.Euler(X, Y, Z) * Model.m_ModelTransform.localRotation;
		}
	}

	#endregion

	#region Transform

	/// <summary>
	/// A TransformId of 0 reverts the transformation. A nonzero id looks up the definition by id
	/// and by level cast to a byte, so a level of 300 becomes 44. When no definition is found, the
	/// current state is left unchanged.
	/// </summary>
	public static void TransformEquip(CCharacter Character, ushort TransformId, ushort TransformLev)
	{
		if(Character == null){
			return;
		}

		if(TransformId != 0)
		{
			STransformDEF? TransformDef = IGlobal.DataMgr.GetTransformDef(TransformId, (byte)(TransformLev));
			if(!TransformDef.HasValue){
				return;
			}

			Character.TransformMgr.SetTransform(TransformDef);
			// The definition is set before Transform is called, so the transformation uses the
			// definition just looked up.
			Character.TransformMgr.Transform(false, 0u);
		}
		else
		{
			Character.TransformMgr.UnTransform();
		}
	}
	#endregion
}
