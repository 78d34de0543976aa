/*
 * Builds and maintains a character's visible model and the state attached to it. Init sets
 * identity, the transform manager and the equipment table. CreateModelCompleteV2 then attaches the
 * skill action, equips stored items and the wing, and plays the death pose or restores the
 * transform once the unit model exists. Equip and remove requests go through CheckItemNormal and
 * CheckItemCostume, which decide whether a normal slot or its costume counterpart is shown, down
 * to EquipPartsProcess and RemovePartsProcess, which attach or drop a part model and add or remove
 * an asset-bundle reference keyed by model id and gender. Unit.LoadModelCnt is raised for parts
 * expected to load, and CheckLoadModel shows the wing and meshes once a 20 second deadline passes.
 * Wing parts, transform parts and the stun, attack, item and move stop effects follow the same
 * create-once, end-and-null pattern.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CCharacter : CBaseObject
{
	/// <summary>
	/// Base stats for this character. ObjectScale, MoveSpeed, AttackSpeed and SetObjectRadius
	/// divide by its fields through .Value, so it must be set before any of them is called.
	/// </summary>
	public SCharacterDEF? m_CharacterDef;
	
	/// <summary>
	/// Created in Init and set to null in ModelDestroy; most methods that use it either null-check
	/// it or run only while a model exists.
	/// </summary>
	protected CTransformManager m_TransformMgr;
	/// <summary>
	/// Created lazily by CreateWing and never reset in this class; wing part methods read its model
	/// id and its first parts slot.
	/// </summary>
	protected CWing m_Wing;
	
	/// <summary>
	/// Absolute Time.time deadline used by CheckLoadModel; 0 means no check is pending.
	/// </summary>
	protected float m_fSetCheckLoadModelTime;
	
	/// <summary>
	/// Held so TeleportEff creates at most one effect per stored instance and DelTeleportEff can
	/// end it.
	/// </summary>
	private CEffect m_TeleportEff;
	/// <summary>
	/// Restriction effects kept in sync with ObjectState by SynRestricEff; each is ended and nulled
	/// when its state clears or the character dies or is destroyed.
	/// </summary>
	private CEffect m_StunEff;
	private CEffect m_AttackStopEff;
	private CEffect m_ItemStopEff;
	private CEffect m_MoveStopEff;
	
    public CCharacter()
    {

    }

	#region Get,Set Method
	public override CTransformManager TransformMgr { get { return m_TransformMgr; } }
	
	public override CWing Wing { get { return m_Wing;} }
	
	#endregion
	
	#region Init Method
	/// <summary>
	/// Idempotent: a second call keeps the existing wing and its loaded parts.
	/// </summary>
	public override void CreateWing()
	{
		if(m_Wing == null)
		{
			m_Wing = new CWing( this );
		}
	}
	
	/// <summary>
	/// ModelData is passed by ref so the back-reference to this object is written into the caller's
	/// variable, not a copy.
	/// </summary>
	public override void Init(ref CreateModelData ModelData)
	{
		ModelData.m_BaseObject = this;
		
		m_ObjectIdentity.m_Id = ModelData.m_Id;
		m_ObjectIdentity.m_Name = ModelData.m_Name;
		m_ObjectIdentity.m_Type = EOBJECT_TYPE.eOBJ_CHARACTER;
		
		m_TransformMgr = new CTransformManager( this );
		
		// A fresh equipment table per Init, so slot data from an earlier model is not reused.
		m_EquipItemInfo = new CEquipItemInfo();
	}
	
	
	/// <summary>
	/// Teardown order matters: the transform is undone while TransformMgr still exists, because it
	/// is nulled a few steps later.
	/// </summary>
	public override void ModelDestroy()
	{
		Global.InfluenceMgr.ClearInfluence(this);
		
		if(m_SkillAction != null)
		{
			m_SkillAction.ClearData();
			
		}
		
		if(ObjectState.IsTransform)
		{
			TransformMgr.UnTransform();
		}
		
		// Disarms the load deadline so CheckLoadModel does nothing for a destroyed model.
		m_fSetCheckLoadModelTime = 0.0f;
		
		m_TransformMgr = null;
		
		DelTeleportEff();
		ClearRestrictEffect();
	}

	/// <summary>
	/// Runs after the unit exists: shows the name, updates guild war member state, picks a team or
	/// party icon, refreshes info and registers the character in the object manager's pvp team and
	/// guild lists.
	/// </summary>
	public override void CreateUnitComplete()
	{
		SetNameEnable(true);
		
		if( Global.InDungeonMgr.GuildWar.IsGuildWar )
			Global.InDungeonMgr.GuildWar.UpdateGuildWarIndunMemberState( this , false );
		
		SetName( m_ObjectIdentity.m_Name );
		
		// Pvp team icons take precedence; a party icon is set only when not in pvp.
		if( Global.InDungeonMgr.Pvp.IsPvp )
		{
			Global.InDungeonMgr.Pvp.SetPvpTeamIcon( this );
		} 
		else if( Global.PartyMgr.IsParty )
		{
			Global.PartyMgr.SetPartyIcon( this );
		}
		
		UpdateObjectInfo();

        Global.ObjectMgr.AddPvpTeamMember(this);
        Global.ObjectMgr.AddGuildMember(this);
	}
	
	/// <summary>
	/// Order matters: the move speed and skill action are set before items and the wing are
	/// equipped, and the transform is restored last, only for a living character.
	/// </summary>
	public override void CreateModelCompleteV2( bool Unload )
	{
		Unit.SetShadow(false);
		
		SetMoveSpeed(m_ObjectInfo.m_MoveSpeed);
		
		// Reuses an existing CSkillAction on the unit's game object and adds one only if none is
		// found.
		SkillAct = Unit.gameObject.GetComponent<CSkillAction>();
		
		if(SkillAct == null)
		{
			SkillAct = Unit.gameObject.AddComponent<CSkillAction>();	
		}
		
		if(SkillAct != null)
		{
			SkillAct.Init(this);
		}
		
		ObjectInfluence.Init();
		
		// Passing false re-equips the stored slots without first removing existing models.
		EquipItems(false);
		
		EquipWing();
		
		// A dead character plays the die animation and skips transform restoration.
		if(ObjectState.IsDie)
		{
			Unit.m_AniContorl.Play(Unit.m_AniContorl[EAnimationType.Die]);
		}
		else
		{
			UpdateTransform();
		}
	}
	
	#endregion	

	/// <summary>
	/// Restores a transform only when a transform id is set and the unit model has loaded; the
	/// definition is looked up by id and level, and Transform(false) is applied only if the state
	/// still says transformed.
	/// </summary>
	public override void UpdateTransform()
	{
		if(ObjectInfo.m_TransformId != 0)		
		{
			if(Unit.LoadModelComplete == true)
			{
				STransformDEF? tempTransformDef = IGlobal.DataMgr.GetTransformDef(ObjectInfo.m_TransformId, (byte)ObjectInfo.m_TransformLev);
				if(tempTransformDef != null)
				{
					TransformMgr.SetTransform(tempTransformDef);
					if(ObjectState.IsTransform == true)
					{	
						TransformMgr.Transform(false);
					}
				}
			}
		}		
	}
	
	/// <summary>
	/// Pushes the minimap position every update, but only during pvp, guild war, siege war or
	/// battle.
	/// </summary>
	public override void Update()
	{
		base.Update();
	
		if(Global.MiniMap != null)
		{
			if(Global.InDungeonMgr.Pvp.IsPvp || Global.InDungeonMgr.GuildWar.IsGuildWar || Global.InDungeonMgr.SiegeWar.IsSiegeWar || Global.InDungeonMgr.Battle.IsBattle )
			{
				Global.MiniMap.UpdateUnitPos(this,Unit.GetPathFinderPos());
			}
		}
	}
	
	#region Equip Method
	
	//여기서 해야할 것은 모델 전체 개수 체크 이펙트 제외
	public override void CalcLoadModelCnt()
	{
		// Walks the costume slots from ExpFootwear down to ExpHat, relying on them being
		// contiguous in the enum, and adds one to Unit.LoadModelCnt for each costume model
		// expected to load.
		for(int i = (int)EITEM_EQUIP.ExpFootwear; i>=(int)EITEM_EQUIP.ExpHat; i--)
		{
			//머리 탈임시로 DELETE
			if((EITEM_EQUIP)i == EITEM_EQUIP.ExpHat && ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.NormalHat))
			{
				// The hat costume is skipped entirely while the NormalHat option is set, matching
				// EquipItems.
				continue;
			}
			
			if(m_EquipItemInfo[(EITEM_EQUIP)i] == null || m_EquipItemInfo[(EITEM_EQUIP)i].Def.Value.ModelId == 0)
			{
				// Index relative to ExpHat; with ExpHat as offset 0, ExpHat+2 checks entry 2 of
				// IsLoadModelCnt.
				int tempInt = i-(int)EITEM_EQUIP.ExpHat;
				
				if(m_EquipItemInfo.IsLoadModelCnt(tempInt)==true)
				{
					Unit.LoadModelCnt++;
				}
				
				continue;
			}
			
			// When the option flag paired with this slot is set, the costume counts only if
			// IsLoadModelCnt says so; otherwise the costume model always counts as one load.
			ECHARACTER_OPTION temp = GlobalUtill.ConvertToCharacterOption((EITEM_EQUIP)i);
			
			if( ObjectState.IsCharacterOptionFlag(temp) == true )
			{
				int tempInt = i-(int)EITEM_EQUIP.ExpHat;
				
				if(m_EquipItemInfo.IsLoadModelCnt(tempInt)==true)
				{
					Unit.LoadModelCnt++;
				}
			}
			else
			{
				Unit.LoadModelCnt++;
			}
		}
		
		
		
		
	}
	
	//Equip
	public override void EquipItems( bool ItemRemove  = false)
	{
		// Walks slots 31 down to ITEM_EQUIP_HEAD and hands each stored item with its enhance level
		// to the item manager, forwarding the ItemRemove flag.
		for(int i=31;i>=(int)EITEM_EQUIP.ITEM_EQUIP_HEAD;i--)	
		{
			EITEM_EQUIP type = (EITEM_EQUIP)i;
			
			//머리 탈임시로 DELETE
			switch(type)
			{
			case EITEM_EQUIP.ITEM_EQUIP_HEAD:
			case EITEM_EQUIP.ExpHat:
				// This continue moves to the next loop slot, skipping head and hat while NormalHat
				// is set; break only leaves the switch.
				if(ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.NormalHat)) continue;
				break;
			}
			
			if(m_EquipItemInfo[type] != null)
			{
				Global.ItemMgr.EquipItem(this,m_EquipItemInfo[type].Enhance, m_EquipItemInfo[type].Def.Value, true, false, ItemRemove, false);
			}
		}
	}
	
	public override void EquipWing()
	{
		if(Wing != null)
		{
			Wing.SetEquip(true,false);
		}
	}
	
	#endregion
	
	/// <summary>
	/// Ratio of current size to the base size, e.g. size 3 with a base size of 2 gives 1.5.
	/// </summary>
	public override float ObjectScale()
	{
		return (float)m_ObjectInfo.m_Size / m_CharacterDef.Value.Size;
	}

	/// <summary>
	/// The radius is the raw size, unlike ObjectScale which divides by the base size.
	/// </summary>
	public override float ObjectRadius()
	{
		return (float)m_ObjectInfo.m_Size;
	}
	
	/// <summary>
	/// Stores the new size and, if a unit exists, scales its default scale by the same ratio as
	/// ObjectScale, e.g. default (1,1,1) with size 3 over base 2 becomes (1.5,1.5,1.5).
	/// </summary>
	public override void SetObjectRadius(float Size)
	{
		m_ObjectInfo.m_Size = Size;
			
		if(Unit != null)
		{
			Size = m_ObjectInfo.m_Size/m_CharacterDef.Value.Size;		
			Vector3 tempVec3 = new Vector3();
			tempVec3 = Unit.GetDefultScale();
			tempVec3 = tempVec3 * Size;
			Unit.SetScale(tempVec3,true);
		}
	}
	
	/// <summary>
	/// Ratio of current to base speed, e.g. 150 over 100 gives 1.5; AttackSpeed below works the
	/// same way.
	/// </summary>
	public override float MoveSpeed()
	{
		return ((float)m_ObjectInfo.m_MoveSpeed / m_CharacterDef.Value.MoveSpeed);
	}
	
	public override float AttackSpeed()
	{
		return ((float)m_ObjectInfo.m_AttackSpeed / m_CharacterDef.Value.AttackSpeed);
	}
	
	#region Piece Method
	/// <summary>
	/// Shows or hides one equipped part; on showing it also restores the unit's base body part to
	/// the visibility the part recorded, while hiding leaves base parts as they are.
	/// </summary>
	public void EquipmentGameObjectActive(EITEM_EQUIP Type, bool bActive)
	{
		CPartsInfo tempPartsInfo = GetPartsInfo(Type);
		
		if(tempPartsInfo != null && tempPartsInfo.m_Go != null)
		{
			tempPartsInfo.m_Go.SetActive(bActive);
			
			if(bActive)
			{
				ECHAR_PARTS tempParts = Global.ItemMgr.GetCharParts(Type);
				
				Unit.SetBasePartsActive(tempParts, tempPartsInfo.m_bBasePartsActive);
			}
		}		
	}	
	
	public override GameObject GetEquipmentGameObject(EITEM_EQUIP Type)
	{
		CPartsInfo tempPartsInfo = GetPartsInfo(Type);
		if(tempPartsInfo != null)
		{
			return tempPartsInfo.m_Go;
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns null when there is no unit or the slot is empty, so callers need only one null
	/// check.
	/// </summary>
	public override CPartsInfo GetPartsInfo(EITEM_EQUIP Type)
	{
		if(Unit == null) return null;
		
		if(m_EquipItemInfo[Type] == null) return null;
		
		return m_EquipItemInfo[Type].PartsInfo;
	}
	#endregion
	
	#region LoadModelProcess Method
	/// <summary>
	/// Arms CheckLoadModel with a deadline 20 seconds from now.
	/// </summary>
	public override void SetCheckLoadModelTime()
	{
		m_fSetCheckLoadModelTime = Time.time + 20.0f;
	}
	
	//에셋 로딩이 전체처리되면 Temp에 담긴 디폴트 정보 파츠 명으로 다시 되돌려주기
	//Wing등
	// 쓰로틀에 의해서 20초안에 모델이 안들어 올 수도 있어서.., 그때를 대비해서 강제로 Restore 시켜줘야 한다. but..강제로  처리 했기 때문에 버그 발생 요인이 될 수 있다.
	public override void CheckLoadModel()
	{
		// Each guard returns early until the unit has finished loading, has no asset models left
		// in its load list and the deadline has passed.
		if(m_UnitControl == null) return;
		
		if(m_fSetCheckLoadModelTime == 0.0f) return;
		
		if(m_UnitControl.LoadModelComplete == false) return;
		
		if(m_UnitControl.AssetModelLoadListCnt != 0) return;
		
		
		if(m_fSetCheckLoadModelTime < Time.time)
		{
			// Disarmed first so the restore below runs only once per SetCheckLoadModelTime.
			m_fSetCheckLoadModelTime = 0.0f;
						
			m_UnitControl.LoadModelCnt = 0;
			
			// A transformed character keeps the wing and meshes hidden; only untransformed ones
			// are made visible here.
			if(ObjectState.IsTransform == false)
			{
				if(Wing != null)
				{
					Wing.SetActive(true);
				}	
			
				m_UnitControl.SetVisibleMeshRenderer(true);
			}
		}		
	}
	
	/// <summary>
	/// Asks the unit to attach a part model and returns true only if the request was issued; a
	/// false result means the unit was missing or not loaded, and the callback is not called.
	/// </summary>
	private bool EquipPartsProcess(uint ModelId, ECHARACTER_GENDER Gender, ECHAR_PARTS Parts, bool bBasePartsActive, bool bAsync, bool bVisible, bool bPriority, bool bTransform, Action<CPartsInfo> ModelCallBack)
	{
		if(Unit != null && Unit.LoadModelComplete)
		{
			// The unit receives the character's gender; only the asset reference key below is
			// normalized.
			Unit.AddEquipment(ModelId, Gender, Parts, bBasePartsActive, bAsync, bVisible, bPriority, delegate(CPartsInfo Info){
				// Weapon and back dummies and transform parts are referenced without a gender, so
				// the key matches the one RemovePartsProcess builds.
				if(Parts == ECHAR_PARTS.L_Weapon_Dummy || Parts == ECHAR_PARTS.R_Weapon_Dummy || Parts == ECHAR_PARTS.Back_Dummy)
				{
					Gender = ECHARACTER_GENDER.SEX_NONE;
				}
				
                if (bTransform == true)
                {
                    Gender = ECHARACTER_GENDER.SEX_NONE;
                }
				
				if(Info != null)
				{
					// A reference is added only for a part that actually loaded, with
					// Unit.DestroyModel given to the asset bundle manager.
					IGlobal.AssetBundleMgr.AddEquipmentREF(new KeyValuePair<uint, ECHARACTER_GENDER>(ModelId, Gender), Unit.DestroyModel);
				}
				
				// Called even when Info is null, so callers must handle a failed load.
				ModelCallBack(Info);
			});	
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Mirror of EquipPartsProcess: removes the asset reference with the same gender rule and
	/// detaches the part, returning true whenever the unit is loaded, even if there was no part to
	/// remove.
	/// </summary>
	protected bool RemovePartsProcess(uint ModelId, ref CPartsInfo PartsInfo, bool bTransform = false)
	{
		if(Unit != null && Unit.LoadModelComplete)
		{
			if(PartsInfo != null)
			{
				ECHARACTER_GENDER Gender = (ECHARACTER_GENDER)ObjectInfo.m_Gender;
				
				switch(PartsInfo.m_Parts)
				{
				case ECHAR_PARTS.L_Weapon_Dummy: 
				case ECHAR_PARTS.R_Weapon_Dummy: 
				case ECHAR_PARTS.Back_Dummy: 
					{	
						Gender = ECHARACTER_GENDER.SEX_NONE;
						break;
					}
				}
				
                if (bTransform == true)
                {
                    Gender = ECHARACTER_GENDER.SEX_NONE;
                }
				
				
				if(IGlobal.AssetBundleMgr != null)
				{					
					IGlobal.AssetBundleMgr.RemoveEquipmentREF(new KeyValuePair<uint, ECHARACTER_GENDER>(ModelId, Gender));					
				}
				
				// PartsInfo is passed by ref so the unit can update the caller's stored field
				// directly.
				Unit.RemoveEquipment(ModelId, ref PartsInfo);
					
			}
			
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Returns true when a normal slot's model should be shown; returns false when an equipped
	/// costume in the paired slot takes its place. Slots with no costume pair always return true.
	/// </summary>
	public override bool CheckItemNormal( EITEM_EQUIP Pos )
	{
		EITEM_EQUIP visiblePos;			
		
		switch(Pos)
		{
			case EITEM_EQUIP.ITEM_EQUIP_BODY:	visiblePos = EITEM_EQUIP.ExpBody;		break;
            case EITEM_EQUIP.ITEM_EQUIP_FOOT:	visiblePos = EITEM_EQUIP.ExpFootwear;		break;
			case EITEM_EQUIP.ITEM_EQUIP_RWEAPON:	visiblePos = EITEM_EQUIP.ExpWeapon;		break;
			case EITEM_EQUIP.ITEM_EQUIP_HAND:	visiblePos = EITEM_EQUIP.ExpBracelet;		break;
			case EITEM_EQUIP.ITEM_EQUIP_HEAD:	visiblePos = EITEM_EQUIP.ExpHat;		break;
            case EITEM_EQUIP.ITEM_EQUIP_LWEAPON:	visiblePos = EITEM_EQUIP.ExpShield;		break;
			default:						return true;
		}
		
		if(EquipItemInfo[visiblePos] != null && EquipItemInfo.IsEquipment(visiblePos))
		{
			// 현재 장착된 의상의 EItemType이 nomalClothes은 Wear에서 처리한다.
			if(CheckVisibleCostume(visiblePos)==true)
			{
				return true;
			}
			//무기의 강화 정보는 동일하다.
            else if (visiblePos == EITEM_EQUIP.ExpWeapon)
			{
				// The costume weapon copies the normal weapon's enhance level, e.g. normal +7 with
				// costume stored at 5 sets the costume to 7 and rebuilds its effect; a 0 or an
				// equal level changes nothing.
				if(EquipItemInfo[Pos].Enhance == 0) return false;
				
				if(EquipItemInfo[visiblePos].Enhance == EquipItemInfo[Pos].Enhance) return false;
				
				EquipItemInfo[visiblePos].Enhance = EquipItemInfo[Pos].Enhance;

				Global.ItemMgr.SetEnhanceItemEffect(this, visiblePos, EquipItemInfo[visiblePos].Enhance, EquipItemInfo[visiblePos].Def);
			}
			
			return false;	
		}
		
		return true;
	}
	
	//방어구는 복장 파츠에 붙인다. 
	//Wear를 Body에 붙인다....
	protected void CheckItemCostume(EITEM_EQUIP Pos, bool bEquipment, bool bAsync, bool bVisible)
	{
		// Stops only when a unit exists but has not finished loading.
		if(Unit != null && !Unit.LoadModelComplete) return;
		
		EITEM_EQUIP basePos;
		
		switch(Pos)
		{
		case EITEM_EQUIP.ITEM_EQUIP_RWEAPON:
			{
				// Normal right weapon: nothing happens on equip; on removal, the costume weapon's
				// enhance effect is reset to level 0.
				if(bEquipment)
				{
					return;
				}
				else
				{
					//베이스가 없으면 할필요가 없다.
					if(EquipItemInfo[Pos] == null || EquipItemInfo[Pos].Def == null)
					{
						return;
					}
					
					basePos = EITEM_EQUIP.ExpWeapon;
					
					if(m_UnitControl != null && EquipItemInfo.IsEquipment(basePos) == true)
					{
						if(EquipItemInfo[basePos].Def == null || Unit == null)
						{
							Debug.LogWarning("RWeapon EquipItemInfo ItemDef is null... BasePos:"+basePos);
							return;
						}

						Global.ItemMgr.SetEnhanceItemEffect(this, basePos, 0, EquipItemInfo[basePos].Def);
					}
				}	
				
				return;
			}
            case EITEM_EQUIP.ExpBody: basePos = EITEM_EQUIP.ITEM_EQUIP_BODY; break;
            case EITEM_EQUIP.ExpWeapon: basePos = EITEM_EQUIP.ITEM_EQUIP_RWEAPON; break;
            case EITEM_EQUIP.ExpHat: basePos = EITEM_EQUIP.ITEM_EQUIP_HEAD; break;
            case EITEM_EQUIP.ExpFootwear: basePos = EITEM_EQUIP.ITEM_EQUIP_FOOT; break;
            case EITEM_EQUIP.ExpBracelet: basePos = EITEM_EQUIP.ITEM_EQUIP_HAND; break;
            case EITEM_EQUIP.ExpShield: basePos = EITEM_EQUIP.ITEM_EQUIP_LWEAPON; break;
            default: return;
		}
		
		if(bEquipment)
		{
			ItemRemoveProcess(basePos);
		}
		else
		{
			// The costume slot must still hold its definition, which is why ItemRemoveEquip calls
			// this before clearing the slot.
			if(EquipItemInfo[Pos] == null || EquipItemInfo[Pos].Def == null)
			{
				return;				
			}
			
			if(m_UnitControl != null && EquipItemInfo.IsEquipment(basePos) == true)
			{
				// The head base item stays hidden while NormalHat is set.
				if(basePos == EITEM_EQUIP.ITEM_EQUIP_HEAD && ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.NormalHat) == true)
				{
					return;					
				}
				else if(EquipItemInfo[basePos].Def == null || Unit == null)
				{
					Debug.LogWarning("EquipItemInfo ItemDef is null... BasePos:"+basePos);
					return;
				}
				else if(EquipItemInfo[basePos].PartsInfo == null)
				{				
					ECHAR_PARTS tempParts = Global.ItemMgr.GetCharParts(basePos);					
					bool tempBaseParts = EquipItemInfo[basePos].bBasePartsActive;
					
					//아이템 장착과 코스튬 장착이 동시에 일어나면서 LoadCount가 더 많게됨 -> Sync로 처리되어 지는 Body도 Async로 처리 LoadCount 더해줌
					m_UnitControl.LoadModelCnt++;
					
					ItemEquipProcess(basePos, EquipItemInfo[basePos].Def, tempParts, tempBaseParts, bAsync, bVisible, false, EquipItemInfo[basePos].Enhance);
				}
			}
		}	
	}
	
	/// <summary>
	/// True when the option flag paired with the costume slot is set; only five costume slots have
	/// a pair, and every other slot returns false.
	/// </summary>
	protected bool CheckVisibleCostume(EITEM_EQUIP Pos)
	{
		switch(Pos)
		{
            case EITEM_EQUIP.ExpHat: if (ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.NormalBody)) return true; else return false;
            case EITEM_EQUIP.ExpBody: if (ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.NormalFootwear)) return true; else return false;
            case EITEM_EQUIP.ExpBracelet: if (ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.NormalGlove)) return true; else return false;
            case EITEM_EQUIP.ExpFootwear: if (ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.NormalShield)) return true; else return false;
            case EITEM_EQUIP.ExpWeapon: if (ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.NormalWeapon)) return true; else return false;
			default:						return false;
		}
	}
	
	/// <summary>
	/// Stores the slot data first so it survives even when the model cannot be shown yet, then
	/// applies the hat rule, the load state and the costume rules before attaching the model.
	/// </summary>
	public override void ItemEquip(EITEM_EQUIP Type, bool bBasePartsActive, bool bAsync, bool bVisbile, byte Enhance, SItemDEF? ItemDef, bool ItemRemove)
	{
		//static non modulization
		ECHAR_PARTS Parts = Global.ItemMgr.GetCharParts(Type);
		
		if(ItemRemove)
		{
			// Removes the previously loaded model of this slot before the new data overwrites it.
			ItemRemoveProcess(Type);
		}
		
		//무기일 경우 Enhance 된 것을 
		if(Type == EITEM_EQUIP.ExpWeapon)
		{
			// The costume weapon inherits the enhance level of the equipped normal right weapon.
			if(m_EquipItemInfo[EITEM_EQUIP.ITEM_EQUIP_RWEAPON]!=null)
			{
				Enhance = m_EquipItemInfo[EITEM_EQUIP.ITEM_EQUIP_RWEAPON].Enhance;				
			}
		}
		
		
		
		//데이터 저장
		m_EquipItemInfo.SetItem(Type,Enhance, ItemDef, bBasePartsActive);
		
		//데이터 저장 후 처리
		
		switch(Parts)
		{
		case ECHAR_PARTS.NONE: return;
		//머리
		case ECHAR_PARTS.hair:
			{
				// The hair part is stored but not shown while NormalHat is set.
				if(ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.NormalHat))
				{
					return;
				}
				
				break;
			}
		}
		
		if(m_UnitControl == null)
		{
			return;
		}
		
		// Without a loaded unit the data stays stored, and CreateModelCompleteV2 equips it later
		// through EquipItems.
		if(m_UnitControl != null && m_UnitControl.LoadModelComplete == false) return;
		
		// 코스튬은 고정
		if(CheckVisibleCostume(Type))
		{
			return;
		}
		
		// 장비 중에서 코스튬이 나온 데이터는 없애버린다. 
		if(CheckItemNormal(Type) == false)
		{
			return;
		}
		
		//일반 있으면 코스튬 의상은 체크해서 붙여준다.
		CheckItemCostume(Type, true, bAsync, bVisbile);
		
		//데이터에 아이템 값 세팅........ item
		ItemEquipProcess(Type, ItemDef, Parts, bBasePartsActive, bAsync, bVisbile, false, Enhance);
		
	}
	
	//호출하는 곳에서 Unit이 Null이 되지 않았는지 체크해서 처리할 것
	//Loadcount가 꼬이기 때문에 체크가 필요하다.	
	protected bool ItemEquipProcess(EITEM_EQUIP Type, SItemDEF? ItemDef, ECHAR_PARTS Parts, bool bBasePartsActive, bool bAsync, bool bVisible, bool bPriority, byte Enhance)
	{
		if(ItemDef == null)
		{
			return false;
		}
		
		if(ItemDef.Value.ModelId == 0)
		{
			
			Debug.LogWarning("Model ID is Zero Check -> equipment list");			
			return false;
		}
		
		ECHARACTER_GENDER Gender = (ECHARACTER_GENDER)ObjectInfo.m_Gender;
		
		return EquipPartsProcess((uint)ItemDef.Value.ModelId, Gender, Parts, bBasePartsActive, bAsync, bVisible, bPriority, false, delegate(CPartsInfo Info){
			if(Info != null)
			{
				// The loaded part is stored in the slot as it is at callback time, then the
				// enhance effect is applied.
				EquipItemInfo[Type].PartsInfo = Info;

				Global.ItemMgr.SetEnhanceItemEffect(this, Type, Enhance, ItemDef);
				
				//변신중 장착이 해제가 된 경우 숨겨준다.
				if(TransformMgr!=null && ObjectState.IsTransform)
				{
					EquipItemInfo[Type].PartsInfo.m_Go.SetActive(false);
					
					//변신 파츠에서 Show의 반대는 Hid,,
					if(TransformMgr[Parts] !=null && TransformMgr[Parts].PartsInfo!=null && Unit != null)
					{
						Unit.SetBasePartsActive(Parts, TransformMgr[Parts].PartsInfo.m_bBasePartsActive);
					}
				}
			}
		});			
	}
	
	/// <summary>
	/// Cancels any pending async load of the slot's model, ends its enhance effect and detaches the
	/// loaded part; the slot data itself is kept.
	/// </summary>
	protected bool ItemRemoveProcess(EITEM_EQUIP Type)
	{
		if(EquipItemInfo[Type] == null || EquipItemInfo[Type].Def == null)
		{
			return false;
		}
		
		if(m_UnitControl != null)
		{
			if(EquipItemInfo[Type].Def.Value.ModelId != 0)
			{
				m_UnitControl.ClearAsync( (ECHARACTER_GENDER)(int)ObjectInfo.m_Gender , (uint)EquipItemInfo[Type].Def.Value.ModelId);
			}
		}
		
		//강화 
		if(EquipItemInfo[Type].EnhanceEff != null)
		{
			EquipItemInfo[Type].EnhanceEff.EffectEnd();
			EquipItemInfo[Type].EnhanceEff = null;
		}
		
		// Nothing is attached yet, so there is no part to detach.
		if(EquipItemInfo[Type].PartsInfo == null) return false;

		RemovePartsProcess(EquipItemInfo[Type].Def.Value.ModelId, ref EquipItemInfo[Type].PartsInfo);
		
		return false;		
	}
	// 옷 장착, 아이템 장착, 
	// CheckCoustume -> itemRemoveEquip에서만 use false
	// 코스튬 아이템 제외.
	public override void ItemRemoveEquip(EITEM_EQUIP Type, bool Async, bool CheckCoustume = true)
	{
		ItemRemoveProcess(Type);
		
		// Runs before SetItem clears the slot, because CheckItemCostume returns early when the
		// slot has no definition.
		if(CheckCoustume) CheckItemCostume(Type, false, Async, false);
		
		if(m_EquipItemInfo!=null)
		{
			m_EquipItemInfo.SetItem(Type,0, null, false);
		}
		
		if(m_UnitControl==null)
		{
			return;
		}
		
		//변신중 장착이 
		if(TransformMgr!=null && ObjectState.IsTransform)
		{
			ECHAR_PARTS Parts = Global.ItemMgr.GetCharParts(Type);
			
			//변신 파츠에서 Show의 반대는 Hid,,
			if(TransformMgr[Parts] !=null && TransformMgr[Parts].PartsInfo!=null)
			{
				m_UnitControl.SetBasePartsActive(Parts, TransformMgr[Parts].PartsInfo.m_bBasePartsActive);
			}
		}			
	}
	
	/// <summary>
	/// Like ItemRemoveEquip but keeps the slot data, so ItemEquipLoadModel can load the same item
	/// again.
	/// </summary>
	public override void ItemRemoveEquipModel(EITEM_EQUIP Type)
	{
		if(EquipItemInfo[Type] == null || EquipItemInfo[Type].Def == null)
		{
			return;
		}
		
		if(m_UnitControl != null)
		{
			if(EquipItemInfo[Type].Def.Value.ModelId != 0)
			{
				m_UnitControl.ClearAsync( (ECHARACTER_GENDER)(int)ObjectInfo.m_Gender , (uint)EquipItemInfo[Type].Def.Value.ModelId);
			}
		}
		
		//강화 
		if(EquipItemInfo[Type].EnhanceEff != null)
		{
			EquipItemInfo[Type].EnhanceEff.EffectEnd();
			EquipItemInfo[Type].EnhanceEff = null;
		}

		RemovePartsProcess(EquipItemInfo[Type].Def.Value.ModelId, ref EquipItemInfo[Type].PartsInfo);
		
		//변신중 장착이 
		if(TransformMgr!=null && ObjectState.IsTransform)
		{
			ECHAR_PARTS Parts = Global.ItemMgr.GetCharParts(Type);
			
			//변신 파츠에서 Show의 반대는 Hid,,
			if(TransformMgr[Parts] !=null && TransformMgr[Parts].PartsInfo!=null && m_UnitControl != null)
			{
				m_UnitControl.SetBasePartsActive(Parts, TransformMgr[Parts].PartsInfo.m_bBasePartsActive);
			}
		}		
	}
	
	#endregion
	
	#region UIPlayer CreateCharacterModel Method
	
	/// <summary>
	/// With bEquipment true, drops the currently attached wing model. With false, re-attaches the
	/// upgraded wing's own model on the back dummy unless the wing is being deleted.
	/// </summary>
	protected void CheckWingCostume(bool bEquipment, bool deleteObject, bool bAsync, bool bVisible)
	{
		if(bEquipment)
		{
			//장착된게 있다면..
			if(Wing.m_PartsInfo[0] != null)
			{
				if(Wing.m_EquipModelID != 0)
				{
					m_UnitControl.ClearAsync( ECHARACTER_GENDER.SEX_NONE , (uint)Wing.m_EquipModelID);
				}
				
				RemovePartsProcess(Wing.m_EquipModelID, ref Wing.m_PartsInfo[0]);
				// Cleared so WingEquip and later removals do not treat the dropped model as still
				// equipped.
				Wing.m_EquipModelID = 0;
			}	
		}
		else
		{
			if(Wing.State == EWING_STATE.UPGRADE && deleteObject == false)
			{
				if(Wing.m_WingDef.Value.ModelId == 0)
				{
					Debug.LogWarning("Wing ModelId is zero");return;
				}
				
				//PlayerCharacter Create Model 같은 경우에 Wear Count 증가하면 안됨 -> 루프 돌때 한번만 증가 
				//Play Character일때는 Acc + Wing - ++LoadCount
				//같은 경우도
				
				ECHARACTER_GENDER tempGender = ECHARACTER_GENDER.SEX_NONE;
				bool tempBaseParts = IGlobal.DataMgr.GetModelBasePartsActive( Wing.m_WingDef.Value.ModelId, tempGender);
			
				// The re-attached wing is one more expected load.
				Unit.LoadModelCnt++;
				
				//임시 코드 PlayerChacter Create Model에서 Wing 장착이 될 때.. LoadModel이 끝났다는 판단이 강제로 일어나면서 SetCheckLoadModelTime을 하게 될 경우 증가된 LoadModelCnt가 원복 되기 때문에 처리	
				Wing.m_EquipModelID = Wing.m_WingDef.Value.ModelId;
				
				EquipPartsProcess((uint)Wing.m_WingDef.Value.ModelId, tempGender, ECHAR_PARTS.Back_Dummy, tempBaseParts, bAsync, bVisible, false, false, delegate(CPartsInfo Info) {
					
					if(Info != null)
					{
						Wing.m_PartsInfo[0] = Info;
					}
				});	
				
			}
		}
	}
	#endregion
	
	/// <summary>
	/// Reloads a slot from its stored data, asynchronously and visible; the slot must hold data,
	/// since its definition is read without a check.
	/// </summary>
	public override void ItemEquipLoadModel(EITEM_EQUIP Type)
	{
		//static non modulization
		ECHAR_PARTS Parts = Global.ItemMgr.GetCharParts(Type);
		
		//Equip는 데이터가 있을 때...
		//데이터 저장 후 처리
		ItemEquipProcess(Type, m_EquipItemInfo[Type].Def, Parts, m_EquipItemInfo[Type].bBasePartsActive, true, true, false, m_EquipItemInfo[Type].Enhance);
	}
	#region Wing
	
	//여기부분에서 만약 Wing Parts를 가지고 있는데 모델도 들어온 상태일 때
	//조건 checkCostumType일 경우, 해제 시켜줬다가 다시 만들어 줌 ( Wing을 분리해 준 이후라 복구는 의미 없을 듯 잠정적 PASS)
	public override void WingEquip(bool bBasePartsActive, bool bAsync, bool bVisible)
	{
		ECHAR_PARTS Parts = ECHAR_PARTS.Back_Dummy;
		
		if(m_UnitControl != null)
		{
			if(Wing.m_EquipModelID != 0)
			{
				m_UnitControl.ClearAsync( ECHARACTER_GENDER.SEX_NONE , (uint)Wing.m_EquipModelID);
			}
			
			// A costume wing part is not removed here; the costume branch handles it through
			// CheckWingCostume.
			if(Wing.m_PartsInfo[0] != null && m_UnitControl.LoadModelComplete && Wing.IsCostume == false)
			{
				RemovePartsProcess(Wing.m_EquipModelID, ref Wing.m_PartsInfo[0]);
				Wing.m_EquipModelID = 0;
			}						
		}
		
		if(m_UnitControl != null && m_UnitControl.LoadModelComplete == false) return;
		
		uint ModelId = 0;
		
		if(Wing.IsCostume)
		{
			// The costume model is already the equipped one, so nothing is reloaded.
			if(Wing.CostumeID == Wing.m_EquipModelID) return;
			
			//코스튬으로 인해 강제로 해제 시키는 경우, 복구해 놓지 않음		
			CheckWingCostume(true, false, bAsync, bVisible);
			
			// A costume wing's model id comes from its booty definition rather than the wing
			// definition.
			SBootyDEF? tempBooty = IGlobal.DataMgr.GetBootyDef(Wing.CostumeID);
			if(tempBooty != null)
			{
				ModelId = tempBooty.Value.ModelId;
			}
		}
		else
		{
			if(Wing.m_WingDef != null)
			{
				ModelId = Wing.m_WingDef.Value.ModelId;
			}
		}
		
		// No model to load; the wing keeps no attached part.
		if(ModelId == 0)	
		{
			Debug.LogWarning("ModelID is Zero");
			return;
		}
		
		if(m_UnitControl != null)
		{
			if(bAsync)
			{
				// Only asynchronous loads are counted as pending.
				Unit.LoadModelCnt ++;
			}
			
			//임시 코드 PlayerChacter Create Model에서 Wing 장착이 될 때.. LoadModel이 끝났다는 판단이 강제로 일어나면서 SetCheckLoadModelTime을 하게 될 경우 증가된 LoadModelCnt가 원복 되기 때문에 처리			
			Wing.m_EquipModelID = ModelId;
			
			EquipPartsProcess((uint)ModelId, ECHARACTER_GENDER.SEX_NONE, Parts, bBasePartsActive, bAsync, bVisible, false, false, delegate(CPartsInfo Info) {
				if(Info != null)
				{
					Wing.m_PartsInfo[0] = Info;

					// A wing that finishes loading during a transform is hidden.
					if(TransformMgr!=null && ObjectState.IsTransform)
					{
						Wing.m_PartsInfo[0].m_Go.SetActive(false);
					}
					
					// The lock is released only when a part actually loaded.
					Wing.IsEquipLoadingLock = false;
				}
			});				
		}		
	}
	
	//Load된 이후 이펙트 timming 처리를 위해
	public override void WingRemoveEquip(bool deleteObject, bool Unload = false)
	{
		if(m_UnitControl == null || Wing == null) return;
		
		if(Wing.m_EquipModelID != 0)
		{
			m_UnitControl.ClearAsync( ECHARACTER_GENDER.SEX_NONE , (uint)Wing.m_EquipModelID);
		}
		
		if(Wing.m_PartsInfo[0] != null)
		{
			RemovePartsProcess(Wing.m_EquipModelID, ref Wing.m_PartsInfo[0]);
			Wing.m_EquipModelID = 0;
			
			if(deleteObject)
			{
				Wing.Clear();
			}
			//삭제 의미없음.
			else
			{
				if(Unload == false)
				{
					CheckWingCostume(false, deleteObject, true, true);
				}
			}
		}
	}
	
	/// <summary>
	/// Drops the wing model and its costume id without the checks WingRemoveEquip makes, so the
	/// unit control and wing must exist when it is called.
	/// </summary>
	public void WingRemoveEquipREF()
	{
		if(Wing.m_EquipModelID != 0)
		{
			m_UnitControl.ClearAsync( ECHARACTER_GENDER.SEX_NONE , (uint)Wing.m_EquipModelID);
		}
		
		RemovePartsProcess(Wing.m_EquipModelID, ref Wing.m_PartsInfo[0]);
		Wing.m_EquipModelID = 0;	
		
		Wing.RemoveCostumeID();
	}
		
	#endregion
	
	/// <summary>
	/// Ends enhance effects and releases asset references for every loaded slot. With Release the
	/// whole table is cleared; without it the item data stays but parts info is dropped so the
	/// items can load again later.
	/// </summary>
	public override void UnloadEquip(bool Release = true)
	{
		if(!Unit.LoadModelComplete) return;

		ECHARACTER_GENDER Gender = (ECHARACTER_GENDER)ObjectInfo.m_Gender;
		
		// Covers all 32 slots, the same range EquipItems walks.
		for(int i = 0; i < 32; i++)
		{
			EITEM_EQUIP Type = (EITEM_EQUIP)i;
			
			if(EquipItemInfo[Type] != null)
			{
				ECHARACTER_GENDER eGender = Gender;
				
				switch(Type)
				{
					// Weapon and shield slots release their references under SEX_NONE.
					case EITEM_EQUIP.ITEM_EQUIP_RWEAPON:
					case EITEM_EQUIP.ITEM_EQUIP_LWEAPON:
					case EITEM_EQUIP.ExpWeapon:
					case EITEM_EQUIP.ExpShield:							
					eGender = ECHARACTER_GENDER.SEX_NONE;
					break;		
				}
				
				if(EquipItemInfo[Type].PartsInfo!=null)
				{
					//강화이펙트 있을 때 처리
					if(EquipItemInfo[Type].EnhanceEff != null)
					{
						EquipItemInfo[Type].EnhanceEff.EffectEnd();
						EquipItemInfo[Type].EnhanceEff = null;
					}					
					
					IGlobal.AssetBundleMgr.RemoveEquipmentREF(new KeyValuePair<uint, ECHARACTER_GENDER>((uint)EquipItemInfo[Type].Def.Value.ModelId,eGender));
				}
				
				if(!Release) EquipItemInfo[Type].PartsInfo = null;
			}
		}
		

		if(Release)
		{
			EquipItemInfo.ClearAll();
			
		}	
			
	}
	#region Transform
	
	//여기서 강제로 false가 되어 있는 경우가 있음.....
	//자신말고 다른 캐릭터 들어 왔을 때로 판단했듯함.
	public override void TransformEquip(ECHAR_PARTS Type, uint ModelId)
	{
		ECHARACTER_GENDER Gender = (ECHARACTER_GENDER)ObjectInfo.m_Gender;
        //TransformMgr[Type]를 수정 중간 데이터를 날리는 부분 때문에 수정
        if (TransformMgr[Type] != null && TransformMgr[Type].PartsInfo != null)
		{
			if(m_UnitControl != null && TransformMgr[Type].ModelId != 0)
			{
				m_UnitControl.ClearAsync( Gender , TransformMgr[Type].ModelId);
			}
			
			RemovePartsProcess(TransformMgr[Type].ModelId, ref TransformMgr[Type].PartsInfo, true);
			
			TransformMgr[Type].ModelId = 0;
			TransformMgr[Type].PartsInfo = null; 
		}
		
		// The entry for this part must exist here, since it is written without a check.
		TransformMgr[Type].ModelId = ModelId;
		
		if(ModelId==0)
		{	
			//Gender 사전처리
			TransformEquipProcess(Type, false);
			
			TransformMgr.HideTransformEquip();
		}
		else
		{
			ECHARACTER_GENDER tempGender = Gender;
			bool tempBaseParts = IGlobal.DataMgr.GetModelBasePartsActive(ModelId, tempGender);
			
			bool equipProcess = EquipPartsProcess(ModelId, tempGender, Type, tempBaseParts, true, true, true, true, delegate(CPartsInfo Info) {
				
				if(Info != null)
				{
                    // If the character is still transformed the part is kept; otherwise it is
                    // stored only so TransformRemoveEquip can remove it again at once.
                    if (ObjectState.IsTransform == true)
                    {
                        TransformMgr[Type].PartsInfo = Info;
                        TransformMgr.HideTransformEquip();
                    }
                    else
                    {
                        // Restores the model id if it was cleared meanwhile, so
                        // TransformRemoveEquip cancels and releases the right model.
                        if (TransformMgr[Type].ModelId == 0)
                        {
                            TransformMgr[Type].ModelId = ModelId;
                        }

                        TransformMgr[Type].PartsInfo = Info;
                        TransformRemoveEquip(Info.m_Parts);
                    }
				}
			});
			
			//모델 요청을 실패한 경우. => 보이는 처리 한번 해준다.
			if(!equipProcess)
			{
				TransformMgr.HideTransformEquip();
			}
		}
	}
	
	/// <summary>
	/// Shows or hides the normal equipment under a transform part, preferring the costume slot's
	/// part and falling back to the normal slot; hair also toggles the face base part and body also
	/// toggles the wing.
	/// </summary>
	public override void TransformEquipProcess(ECHAR_PARTS Type, bool bActive)
	{
		CPartsInfo tempPartsInfo = null;
		
		switch(Type)
		{
		case ECHAR_PARTS.hair:
			{
				//머리 파츠 의상의 아이템을 얻기
				tempPartsInfo = GetPartsInfo(EITEM_EQUIP.ExpHat);
				
				//머리 파츠 의상에 장착이 안되어 있으면 얼굴 파츠의 아이템을 얻음
				if(tempPartsInfo == null)
				{
					tempPartsInfo = GetPartsInfo(EITEM_EQUIP.ITEM_EQUIP_HEAD);
				}
				
				if(Unit != null)
				{
					Unit.SetBasePartsActive(ECHAR_PARTS.face, bActive);
				}
			}
			break;
		case ECHAR_PARTS.hand:
			{
				tempPartsInfo = GetPartsInfo(EITEM_EQUIP.ExpBracelet);
				
				if(tempPartsInfo == null)
				{
					tempPartsInfo = GetPartsInfo(EITEM_EQUIP.ITEM_EQUIP_HAND);
				}
			}
			break;
		case ECHAR_PARTS.body:
			{
				tempPartsInfo = GetPartsInfo(EITEM_EQUIP.ExpBody);
				if(tempPartsInfo == null)
				{
					tempPartsInfo = GetPartsInfo(EITEM_EQUIP.ITEM_EQUIP_BODY);
				}
				
				//등
				if(Wing != null)
				{
					Wing.SetActive(bActive);
				}
			}
			break;
		case ECHAR_PARTS.foot:
			{
				tempPartsInfo = GetPartsInfo(EITEM_EQUIP.ExpFootwear);
				if(tempPartsInfo == null)
				{
					tempPartsInfo = GetPartsInfo(EITEM_EQUIP.ITEM_EQUIP_FOOT);
				}
			}
			break;
		case ECHAR_PARTS.R_Weapon_Dummy:
			{
				tempPartsInfo = GetPartsInfo(EITEM_EQUIP.ExpWeapon);
				if(tempPartsInfo == null)
				{
					tempPartsInfo = GetPartsInfo(EITEM_EQUIP.ITEM_EQUIP_RWEAPON);
				}
			}	
			break;
		case ECHAR_PARTS.foot_Dummy:
			{
				//트리117 위치	//변신 관련 이벤트 처리
				tempPartsInfo = null;
			}	
			break;
		// Parts not listed are left unchanged.
		default:
			return;
		}
		
		//파츠 정보가 있으면
		if(tempPartsInfo != null)
		{			
			if(tempPartsInfo.m_Go != null)
			{
				tempPartsInfo.m_Go.SetActive(bActive);
			}
			
			//Transform처리의 반대이기 때문에 위에처럼 Go가 참일 경우 활성화, 
			//ActiveType이 False 일 경우 SetBasePartActiveTyep은 TransformType이 True일 경우 BasePartsActiveType이 true일 때에만 SetBasePartActiveType을 한다.
			if(Unit != null && bActive == true)
			{
				Unit.SetBasePartsActive(Type, tempPartsInfo.m_bBasePartsActive);
			}
		}
		//파츠 정보가 null 일 경우..
		else
		{
			// Without an equipped part the base part itself is made visible.
			if(Unit != null && bActive == true)
			{
				Unit.SetBasePartsActive(Type, bActive);		
			}
		}
	}
	
	/// <summary>
	/// Cancels and removes the transform model of one part and clears its entry; does nothing
	/// without a transform manager or unit control.
	/// </summary>
	public override void TransformRemoveEquip(ECHAR_PARTS Type)
	{
        if (TransformMgr == null) return;
		
		if(m_UnitControl == null)
		{
			return;
		}
        
        //임시 코드  TransformMgr null로 날라가는 항목
		if(TransformMgr[Type] != null)
		{
			ECHARACTER_GENDER Gender =(ECHARACTER_GENDER)ObjectInfo.m_Gender;
			
			if(TransformMgr[Type].ModelId != 0)
			{
				m_UnitControl.ClearAsync( Gender , TransformMgr[Type].ModelId);
			}
			
			
			RemovePartsProcess(TransformMgr[Type].ModelId, ref TransformMgr[Type].PartsInfo, true);
						
			TransformMgr[Type].ModelId = 0;
			TransformMgr[Type].PartsInfo = null; 
		}
	}
	#endregion	
	
	/// <summary>
	/// Besides the base death handling, ends the teleport and restriction effects and plays the die
	/// animation if the unit has an animation controller.
	/// </summary>
	public override void Die()
	{
		base.Die();

		
		DelTeleportEff();
		
		ClearRestrictEffect();
		if(Unit != null )
		{
			if(Unit.m_AniContorl != null)
				Unit.m_AniContorl.Play(Unit.m_AniContorl[EAnimationType.Die]);
		}
	}
	

	#region TeleportEffModule
	//루시아 대륙 확장안에 Red로 순간이동 시 추가된 기능 
	public void TeleportEff()
	{
		
		if(m_TeleportEff != null)
		{
			return;
		}
		
		Global.EffectMgr.CreateEffect(61, m_UnitControl.AttachTransform,delegate(CEffect eff)
		{
			if(eff==null)
			{
				return;
			}
			
			// If the unit is gone when the effect arrives, the effect is ended instead of kept.
			if(m_UnitControl!=null)
			{	
				m_TeleportEff=eff;
				eff.transform.localRotation = m_UnitControl.GetModelLocalRotation();
				m_TeleportEff.Play();
				
				// The sound always plays for the hero; for other characters it depends on the
				// SEOtherUser option being false.
				if(Global.HERO == this)
				{
					IGlobal.SoundAction.PlaySFX(5001);
				}
				else if(Global.GameMgr.m_Option.SEOtherUser == false)
				{
					IGlobal.SoundAction.PlaySFX(5001);
				}
			}
			else
			{
				eff.EffectEnd();
			}
		});
		
		return;
	}
	public void DelTeleportEff()
	{
		if(m_TeleportEff != null)
		{
			m_TeleportEff.EffectEnd();
			m_TeleportEff = null;
		}
	}
	
	#endregion
	
	#region RestrictEading
	/// <summary>
	/// Ends and forgets all four restriction effects.
	/// </summary>
	private void ClearRestrictEffect()
	{
		if(m_StunEff != null)
		{
			m_StunEff.EffectEnd();
			m_StunEff = null;
		}
		
		if(m_AttackStopEff != null)
		{
			m_AttackStopEff.EffectEnd();
			m_AttackStopEff = null;
		}
		
		if(m_ItemStopEff != null)
		{
			m_ItemStopEff.EffectEnd();
			m_ItemStopEff = null;
		}
		
		if(m_MoveStopEff != null)
		{
			m_MoveStopEff.EffectEnd();
			m_MoveStopEff = null;
		}
	}
	/// <summary>
	/// StunEff returns true only when stunned and no stun effect existed at the call; then only
	/// attack and item stop effects whose state has cleared are removed. Otherwise all three other
	/// effects are synced.
	/// </summary>
	public override void SynRestricEff()
	{
		//Server ObjectState.CachedData Synchronization Problem
		if(StunEff() == true)
		{
			if(!ObjectState.IsAttackStop && null != m_AttackStopEff)
			{
				m_AttackStopEff.EffectEnd();
				m_AttackStopEff = null;
			}
			
			if(!ObjectState.IsItemStop && null != m_ItemStopEff)
			{
				m_ItemStopEff.EffectEnd();
				m_ItemStopEff = null;
			}
		}
		else
		{
			AttackStopEff();
			
			ItemStopEff();
			
			MoveStopEff();
		}

	}
	
	/// <summary>
	/// Creates the stun effect when stunned and none exists, or ends it when not stunned; returns
	/// true only when it starts creating one.
	/// </summary>
	private bool StunEff()
	{
		if(ObjectState.IsStun)
		{
			if(null != m_StunEff) return false;
			
			Global.EffectMgr.CreateEffect(83, m_UnitControl.AttachTransform,delegate(CEffect eff)	//Effect Create
			{
				if(eff == null)
					return;
				
				if(m_UnitControl == null)
				{
					eff.EffectEnd();
					return;
				}
				
				m_StunEff = eff;
				
				Vector3 pos = eff.transform.localPosition;
				// The effect sits 1.74 units up from the attach transform at unit scale.
				pos.y = 1.74f;
				m_StunEff.transform.localPosition = pos;	
				m_StunEff.transform.localScale = Vector3.one;
				
				m_StunEff.Play();
			});
			
			return true;
		}
		else
		{
			if(null != m_StunEff)
			{
				m_StunEff.EffectEnd();
				m_StunEff = null;
			}
			
			return false;
		}
	}
	
	/// <summary>
	/// Starts the attack stop effect while the state is set and ends it when it clears; the effect
	/// sits 2.0 units up.
	/// </summary>
	private void AttackStopEff()
	{
		if(ObjectState.IsAttackStop)
		{
			if(null != m_AttackStopEff) return;
			if(m_UnitControl == null) return;
			
			Global.EffectMgr.CreateEffect(82, m_UnitControl.AttachTransform,delegate(CEffect eff)	//Effect Create
			{
				if(eff == null)
					return;
				
				if(m_UnitControl == null)
				{
					eff.EffectEnd();
					return;
				}
			
				m_AttackStopEff = eff;
				
				Vector3 pos = eff.transform.localPosition;
				pos.y = 2.0f;
				m_AttackStopEff.transform.localPosition = pos;	
				m_AttackStopEff.transform.localScale = Vector3.one;
				
				m_AttackStopEff.Play();
			});
		} 
		else
		{
			if(null != m_AttackStopEff)
			{
				m_AttackStopEff.EffectEnd();
				m_AttackStopEff = null;
			}
		}
	}
	
	/// <summary>
	/// Same pattern for the item stop effect, placed 1.7 units up and scaled 1.5 on every axis.
	/// </summary>
	private void ItemStopEff()
	{
		if(ObjectState.IsItemStop)
		{
			if(null != m_ItemStopEff) return;
			if(m_UnitControl == null) return;
			
			Global.EffectMgr.CreateEffect(84, m_UnitControl.AttachTransform,delegate(CEffect eff)	//Effect Create
			{
				if(eff == null)
					return;
				
				if(m_UnitControl == null)
				{
					eff.EffectEnd();
					return;
				}
				
				m_ItemStopEff = eff;
				
				Vector3 pos = eff.transform.localPosition;
				pos.y = 1.7f;
				m_ItemStopEff.transform.localPosition = pos;	
				m_ItemStopEff.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
				
				m_ItemStopEff.Play();
			});
		}
		else
		{
			if(null != m_ItemStopEff)
			{
				m_ItemStopEff.EffectEnd();
				m_ItemStopEff = null;
			}
		}
	}
	/// <summary>
	/// Same pattern for the move stop effect, placed 1.7 units up at unit scale.
	/// </summary>
	private void MoveStopEff()
	{
		if(ObjectState.IsMoveStop)
		{
			if(null != m_MoveStopEff) return;
			if(m_UnitControl == null) return;
			
			Global.EffectMgr.CreateEffect(81, m_UnitControl.AttachTransform,delegate(CEffect eff)	//Effect Create
			{
				if(eff == null)
					return;
				
				if(m_UnitControl == null)
				{
					eff.EffectEnd();
					return;
				}
				
				m_MoveStopEff = eff;
				
				Vector3 pos = eff.transform.localPosition;
				pos.y = 1.7f;
				m_MoveStopEff.transform.localPosition = pos;	
				m_MoveStopEff.transform.localScale = Vector3.one;
				
				m_MoveStopEff.Play();
			});
		}
		else
		{
			if(null != m_MoveStopEff)
			{
				m_MoveStopEff.EffectEnd();
				m_MoveStopEff = null;
			}
		}
	}
	#endregion
	
	/// <summary>
	/// On stun, cross-fades to the stun animation and stops skill effects. On release, returns to a
	/// looping idle only if the playing animation id equals the fixed value checked here and the
	/// character is not dead, attacking or moving.
	/// </summary>
	public override void UpdateAniAccordingToRestrictStun( bool stun )
	{
		if(stun == true)
		{
			if(m_UnitControl != null)
			{
				if(m_UnitControl.m_AniContorl != null)
				{
					m_UnitControl.m_AniContorl.CrossFade(ECommonAnimationID.Stun11);
				}
			}
			
			if(m_SkillAction != null)
			{
				m_SkillAction.StopEffect();
			}
		}
		else
		{
			if(m_UnitControl != null)
			{
				if(m_UnitControl.m_AniContorl != null)
				{
					//강제 애니 체크 하여, 캐릭터가 멈추지 않았으면 애니메이션을 고름.
                    if (m_UnitControl.m_AniContorl.PlayAnimationID == 65564u
                        && ObjectState.IsDie == false && ObjectState.IsAttack == false && ObjectState.IsMove == false)
					{
						m_UnitControl.m_AniContorl.CrossFade(m_UnitControl.m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
					}
				}
			}
		}
	}
}
