/*
 * Builds a preview character and an optional pet model and shows them through one camera fitted to
 * a rectangle of a UI screen. CreateHeroModel creates the character once and later calls re-dress
 * the same instance. Both models hang under a lazily created "ViewModel" root that survives scene
 * loads. The single camera is created only after the character exists, and the Show methods
 * reparent it to the character or to the pet, so the two views share it. The equipment methods
 * walk slot arrays from index 31 down to 0. Pet creation finishes asynchronously inside an object
 * pool callback.
 */
using System;
using UnityEngine;

/// <summary>
/// 캐릭터 보여주기 캐릭터 생성 및 모델 체인지 가능
/// </summary>
public class CViewCharacter
{
	/// <summary>
	/// Shared root for the character and pet models, created on first use by HeroParents and marked
	/// DontDestroyOnLoad.
	/// </summary>
	private GameObject m_ViewModelParent;

	/// <summary>
	/// The one preview camera. CreateCamera creates it, SetModelView or SetPetModelView reparents
	/// it, and DeleteModel destroys it, so showing the pet also depends on it.
	/// </summary>
	private Camera m_ViewCamera;

	/// <summary>
	/// Stays null until CreateHeroModel succeeds. Most methods below dereference it without a
	/// check, so they require CreateHeroModel to have run first.
	/// </summary>
	private CCharacter m_ModelCharacter = null;

	private CMonsterModelControl m_PetModel;

	/// <summary>
	/// DefID of the current pet model. CreatePetModel uses it to reuse a pet with the same DefID,
	/// and sets it to 0 when creation yields no model.
	/// </summary>
	private uint m_PetModelDefID;

	public CBaseModelControl ModelUnit
	{
		get
		{
			if (m_ModelCharacter != null)
			{
				return m_ModelCharacter.Unit;
			}
			return null;
		}
	}

	public CBaseModelControl PetModelUnit
	{
		get
		{
			if (m_PetModel != null)
			{
				return m_PetModel;
			}
			return null;
		}
	}

	public CCharacter Model
	{
		get
		{
			return m_ModelCharacter;
		}
	}

	/// <summary>
	/// Returns the shared root's transform and creates the root on the first call, so every model
	/// parented here stays alive across scene loads.
	/// </summary>
	private Transform HeroParents()
	{
		if (m_ViewModelParent == null)
		{
			m_ViewModelParent = new GameObject("ViewModel");
			UnityEngine.Object.DontDestroyOnLoad(m_ViewModelParent);
		}
		return m_ViewModelParent.transform;
	}

	/// <summary>
	/// If a character already exists, it keeps the same instance: it applies default parts and
	/// updates ObjectInfo so later lookups by race, class and gender match. Otherwise it creates a
	/// new model at (-100, 0, -100) with 2x scale. Both paths end in CreateCamera, which does
	/// nothing once a camera exists.
	/// </summary>
	public void CreateHeroModel(ECHARACTER_GENDER Gender, ECHARACTER_RACE Race, ECHARACTER_CLASS Class, ushort FaceId, ushort HairId)
	{
		if (m_ModelCharacter != null)
		{
			CCharacterModelControl Model = m_ModelCharacter.Unit as CCharacterModelControl;
			CViewModel.SetDefaultParts(ref Model, Race, Class, Gender, FaceId, HairId);
			// The character definition is replaced only when the lookup finds one, so a missing
			// entry keeps the previous definition.
			SCharacterDEF? characterDef = IGlobal.DataMgr.GetCharacterDef((ushort)((int)Race), (ushort)(Class));
			if (characterDef.HasValue)
			{
				m_ModelCharacter.m_CharacterDef = characterDef;
			}
			m_ModelCharacter.ObjectInfo.m_Race = (ushort)((int)Race);
			m_ModelCharacter.ObjectInfo.m_Class = (ushort)((int)Class);
			m_ModelCharacter.ObjectInfo.m_Gender = (byte)((int)Gender);
			m_ModelCharacter.ObjectInfo.m_Face = FaceId;
			m_ModelCharacter.ObjectInfo.m_Hair = HairId;
		}
		else
		{
			m_ModelCharacter = CViewModel.CreateCCharacterModel(Gender, Race, Class, null, Vector3.zero, HairId);
			if (m_ModelCharacter != null)
			{
				// Name-card units start inactive, and ShowModel activates them later.
				if (m_ModelCharacter.Unit.IsNameCard)
				{
					m_ModelCharacter.Unit.gameObject.SetActive(false);
				}
				m_ModelCharacter.Unit.UnitTransform.parent = HeroParents();
				m_ModelCharacter.Unit.UnitTransform.localPosition = new Vector3(-100f, 0f, -100f);
				m_ModelCharacter.Unit.SetScale(new Vector3(2f, 2f, 2f), false);
				m_ModelCharacter.Unit.SetShadow(true);
			}
		}
		CreateCamera();
	}

	/// <summary>
	/// Does the same re-dressing as the first branch of CreateHeroModel but never creates a model
	/// or camera, so it does nothing before CreateHeroModel.
	/// </summary>
	public void SetDefaultParts(ECHARACTER_GENDER Gender, ECHARACTER_RACE Race, ECHARACTER_CLASS Class, ushort FaceId, ushort HairId)
	{
		if (m_ModelCharacter != null)
		{
			CCharacterModelControl Model = m_ModelCharacter.Unit as CCharacterModelControl;
			CViewModel.SetDefaultParts(ref Model, Race, Class, Gender, FaceId, HairId);
			SCharacterDEF? characterDef = IGlobal.DataMgr.GetCharacterDef((ushort)((int)Race), (ushort)(Class));
			if (characterDef.HasValue)
			{
				m_ModelCharacter.m_CharacterDef = characterDef;
			}
			m_ModelCharacter.ObjectInfo.m_Race = (ushort)((int)Race);
			m_ModelCharacter.ObjectInfo.m_Class = (ushort)((int)Class);
			m_ModelCharacter.ObjectInfo.m_Gender = (byte)((int)Gender);
			m_ModelCharacter.ObjectInfo.m_Face = FaceId;
			m_ModelCharacter.ObjectInfo.m_Hair = HairId;
		}
	}

	/// <summary>
	/// Destroys the camera and the character only. The pet and the ViewModel root remain, and a pet
	/// cannot be shown again until CreateCamera runs, which in turn needs a character.
	/// </summary>
	public void DeleteModel()
	{
		if (m_ViewCamera != null)
		{
			UnityEngine.Object.Destroy(m_ViewCamera.gameObject);
			m_ViewCamera = null;
		}
		if (m_ModelCharacter != null)
		{
			CBaseObject Obj = m_ModelCharacter;
			CViewModel.DeleteObject(ref Obj);
			m_ModelCharacter = null;
		}
	}

	/// <summary>
	/// Creates the camera only when none exists and a character does. The position set here is
	/// replaced when SetModelView reparents the camera.
	/// </summary>
	public void CreateCamera()
	{
		if (!(m_ViewCamera != null) && m_ModelCharacter != null)
		{
			CBaseModelControl Model = m_ModelCharacter.Unit;
			CViewModel.SetViewCamera(ref Model, null, null, null, out m_ViewCamera);
			m_ViewCamera.transform.localPosition = new Vector3(0f, 1.2f, 2.5f);
			m_ViewCamera.fieldOfView = 60f;
		}
	}

	/// <summary>
	/// Fits the camera viewport to the area between LeftTop and RightBottom of the source camera,
	/// then activates the camera and the model and turns the model with LookAt(0). It does nothing
	/// without both a character and a camera.
	/// </summary>
	public void ShowModel(Camera ViewSourceCamera, Transform LeftTop, Transform RightBottom)
	{
		if (m_ModelCharacter != null)
		{
			if (m_ViewCamera != null)
			{
				SetModelView(ViewSourceCamera, LeftTop, RightBottom);
				// Unity orders cameras by depth, so copying it draws the preview at the same point
				// in that order as the source UI camera.
				m_ViewCamera.depth = ViewSourceCamera.depth;
				if (!m_ViewCamera.gameObject.activeSelf)
				{
					m_ViewCamera.gameObject.SetActive(true);
				}
				if (!m_ModelCharacter.Unit.gameObject.activeSelf)
				{
					m_ModelCharacter.Unit.gameObject.SetActive(true);
				}
				m_ModelCharacter.Unit.LookAt(0f);
			}
		}
	}

	/// <summary>
	/// Parenting the camera to the character keeps it at the offset (0, 1.2, 2.4) relative to the
	/// model. The viewport is only adjusted when the camera carries a UIViewportSet.
	/// </summary>
	private void SetModelView(Camera ViewSourceCamera, Transform LeftTop, Transform RightBottom)
	{
		m_ViewCamera.transform.parent = m_ModelCharacter.Unit.transform;
		m_ViewCamera.transform.localPosition = new Vector3(0f, 1.2f, 2.4f);
		m_ViewCamera.transform.localScale = Vector3.one;
		UIViewportSet ViewportSet = m_ViewCamera.GetComponent<UIViewportSet>();
		if (ViewportSet != null)
		{
			ViewportSet.sourceCamera = ViewSourceCamera;
			ViewportSet.topLeft = LeftTop;
			ViewportSet.bottomRight = RightBottom;
			ViewportSet.SetViewPort();
		}
	}

	/// <summary>
	/// Reactivates the camera and the model with the viewport from the last full ShowModel call. It
	/// expects a character whenever a camera exists.
	/// </summary>
	public void ShowModel()
	{
		if (m_ViewCamera != null)
		{
			m_ViewCamera.gameObject.SetActive(true);
			if (m_ModelCharacter.Unit != null)
			{
				m_ModelCharacter.Unit.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Hides both objects and also stops the character animation, so it does not keep playing while
	/// hidden.
	/// </summary>
	public void HideModel()
	{
		if (m_ViewCamera != null)
		{
			m_ViewCamera.gameObject.SetActive(false);
		}
		if (m_ModelCharacter != null && m_ModelCharacter.Unit != null)
		{
			m_ModelCharacter.Unit.gameObject.SetActive(false);
			if (m_ModelCharacter.Unit.m_AniContorl != null)
			{
				m_ModelCharacter.Unit.m_AniContorl.Stop();
			}
		}
	}

	/// <summary>
	/// Calls ClearAsync on the unit before CViewModel removes all equipment.
	/// </summary>
	public void RemoveEquipmentAll()
	{
		if (m_ModelCharacter != null && m_ModelCharacter.Unit != null)
		{
			m_ModelCharacter.Unit.ClearAsync();
			CViewModel.RemoveEquipmentAll(m_ModelCharacter);
		}
	}

	public void RemoveEquipmentModel(EITEM_EQUIP euip)
	{
		m_ModelCharacter.ItemRemoveEquipModel(euip);
	}

	/// <summary>
	/// Reads option flags from Global.HERO, not from the preview model. HEAD maps to HELMET_LOAD,
	/// RING to HELMET_LOAD or HELMET_MASK_LOAD, EQUIP_RING2 to BACKRIBBON1, BACKLINE1 to
	/// BACKRIBBON2, BACKLINE2 to DECO1 and DECO1 to DECO2. Any other slot returns false. A true
	/// result makes ChangeItemEquip leave that slot untouched.
	/// </summary>
	public bool IsLoadingItemEquip(EITEM_EQUIP euip)
	{
		switch (euip)
		{
		case EITEM_EQUIP.ITEM_EQUIP_HEAD:
		{
			if (Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.OPTION_HELMET_LOAD))
			{
				return true;
			}
			return false;
		}
		case EITEM_EQUIP.ITEM_EQUIP_RING:
		{
			if (Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.OPTION_HELMET_LOAD))
			{
				return true;
			}
			if (Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.OPTION_HELMET_MASK_LOAD))
			{
				return true;
			}
			return false;
		}
		case EITEM_EQUIP.EQUIP_RING2:
		{
			if (Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.OPTION_EQUIP_BACKRIBBON1))
			{
				return true;
			}
			return false;
		}
		case EITEM_EQUIP.EQUIP_BACKLINE1:
		{
			if (Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.OPTION_EQUIP_BACKRIBBON2))
			{
				return true;
			}
			return false;
		}
		case EITEM_EQUIP.EQUIP_BACKLINE2:
		{
			if (Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.OPTION_EQUIP_DECO1))
			{
				return true;
			}
			return false;
		}
		case EITEM_EQUIP.EQUIP_DECO1:
		{
			if (Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.OPTION_EQUIP_DECO2))
			{
				return true;
			}
			return false;
		}
		default:
		{
			return false;
		}
		}
	}

	/// <summary>
	/// Compares the requested items with what the model wears slot by slot and changes only the
	/// slots that differ. Both arrays must hold at least 32 entries.
	/// </summary>
	public void ChangeItemEquip(CEquipItemInfo.CItemInfo[] Info)
	{
		CEquipItemInfo.CItemInfo[] CharItemInfo = m_ModelCharacter.EquipItemInfo.ItemInfo;
		for (int i = 31; i >= 0; i--)
		{
			if (Info[i] != null && Info[i].Def.HasValue)
			{
				if (CharItemInfo[i] != null && CharItemInfo[i].Def.HasValue)
				{
					// A different item id means the old item is unequipped first and the new one
					// equipped.
					if (Info[i].Def.Value.Id != CharItemInfo[i].Def.Value.Id)
					{
						if (IsLoadingItemEquip((EITEM_EQUIP)i))
						{
							continue;
						}
						bool bModel = true;
						// For indices 16 through 21, UnEquipItem gets bModel false, and every
						// other slot gets true. For example, i = 18 passes false and i = 5 passes
						// true.
						if (16 <= i && i < 22)
						{
							bModel = false;
						}
						Global.ItemMgr.UnEquipItem(m_ModelCharacter, CharItemInfo[i].Def, true, bModel);
						CViewModel.ItemEquip(m_ModelCharacter, Info[i].Def.Value.Id, Info[i].Enhance, true, true);
					}
					else if (Info[i].Def.Value.Type == 10)
					{
						if (IsLoadingItemEquip((EITEM_EQUIP)i))
						{
							continue;
						}
						if (Info[i].Enhance != CharItemInfo[i].Enhance)
						{
							uint effectID = GetEnhanceEffectID(Info[i].Enhance, (EITEM_SUBTYPE)Info[i].Def.Value.SubType);
							uint effectID2 = GetEnhanceEffectID(CharItemInfo[i].Enhance, (EITEM_SUBTYPE)CharItemInfo[i].Def.Value.SubType);
							if (effectID != effectID2)
							{
								Global.ItemMgr.SetEnhanceItemEffect(m_ModelCharacter, (EITEM_EQUIP)i, Info[i].Enhance, Info[i].Def);
								m_ModelCharacter.CheckItemNormal((EITEM_EQUIP)i);
							}
						}
					}
				}
				else
				{
					// The model's slot is empty, so the requested item is simply equipped.
					if (IsLoadingItemEquip((EITEM_EQUIP)i))
					{
						continue;
					}
					CViewModel.ItemEquip(m_ModelCharacter, Info[i].Def.Value.Id, Info[i].Enhance, true, true);
				}
			}
			else
			{
				// The requested slot is empty. If the model's slot is empty too there is nothing
				// to do. Otherwise the model's item is unequipped, except head and ring while the
				// hero has HELMET_LOAD set.
				if (CharItemInfo[i] == null || !CharItemInfo[i].Def.HasValue)
				{
					continue;
				}
				switch ((EITEM_EQUIP)i)
				{
				case EITEM_EQUIP.ITEM_EQUIP_HEAD:
				case EITEM_EQUIP.ITEM_EQUIP_RING:
					if (Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.OPTION_HELMET_LOAD))
					{
						continue;
					}
					break;
				}
				Global.ItemMgr.UnEquipItem(m_ModelCharacter, CharItemInfo[i].Def, true, true);
			}
		}
	}

	/// <summary>
	/// Returns 0 when Enhance is 0, when no enhance data exists, or when SubType is not one of the
	/// three weapon subtypes. Only the last case is logged as an error. For example, a 1H weapon
	/// returns Weapon1 of the row found for Enhance.
	/// </summary>
	public uint GetEnhanceEffectID(ushort Enhance, EITEM_SUBTYPE SubType)
	{
		if (Enhance == 0)
		{
			return 0u;
		}
		SItemEnhanceEffect? itemEnhanceEffect = IGlobal.DataMgr.GetItemEnhanceEffect(Enhance);
		if (!itemEnhanceEffect.HasValue)
		{
			Debug.LogWarning("GEID... Data is null");
			return 0u;
		}
		switch (SubType)
		{
		case EITEM_SUBTYPE.ITEM_SUBTYPE_WEAEPON_1H:
			return itemEnhanceEffect.Value.Weapon1;
		case EITEM_SUBTYPE.ITEM_SUBTYPE_WEAEPON_2H:
			return itemEnhanceEffect.Value.Weapon2;
		case EITEM_SUBTYPE.ITEM_SUBTYPE_WEAEPON_SHIELD:
			return itemEnhanceEffect.Value.Weapon3;
		}
		Debug.LogError("Out of Range..." + SubType);
		return 0u;
	}

	/// <summary>
	/// For each slot from 31 down to 0, it first syncs the model's option flags and then equips the
	/// item. With VisibleHelmet false, head and ring are never equipped, and the hero's HELMET_LOAD
	/// (plus HELMET_MASK_LOAD when set) is copied onto the model. With VisibleHelmet true, those
	/// flags are cleared on the model.
	/// </summary>
	public void ItemEquip(CEquipItemInfo.CItemInfo[] Info, bool VisibleHelmet, EITEM_EQUIP ItemEquip)
	{
		for (int i = 31; i >= 0; i--)
		{
			switch ((EITEM_EQUIP)i)
			{
			case EITEM_EQUIP.ITEM_EQUIP_HEAD:
				if (!VisibleHelmet)
				{
					// Global.HERO is null-checked here, unlike in IsLoadingItemEquip and
					// ChangeItemEquip.
					if (Global.HERO != null && Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.OPTION_HELMET_LOAD))
					{
						ECHARACTER_OPTION option = m_ModelCharacter.ObjectState.GetCharacterOption();
						option |= ECHARACTER_OPTION.OPTION_HELMET_LOAD;
						if (Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.OPTION_HELMET_MASK_LOAD))
						{
							option |= ECHARACTER_OPTION.OPTION_HELMET_MASK_LOAD;
						}
						m_ModelCharacter.ObjectState.SetCharacterOption(option);
					}
					// Skips the equip call below for the head slot.
					continue;
				}
				else if (m_ModelCharacter.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.OPTION_HELMET_LOAD))
				{
					ECHARACTER_OPTION option2 = m_ModelCharacter.ObjectState.GetCharacterOption();
					option2 &= ~ECHARACTER_OPTION.OPTION_HELMET_LOAD;
					if (m_ModelCharacter.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.OPTION_HELMET_MASK_LOAD))
					{
						option2 &= ~ECHARACTER_OPTION.OPTION_HELMET_MASK_LOAD;
					}
					m_ModelCharacter.ObjectState.SetCharacterOption(option2);
				}
				break;
			case EITEM_EQUIP.ITEM_EQUIP_RING:
				if (!VisibleHelmet)
				{
					if (Global.HERO != null && Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.OPTION_HELMET_LOAD))
					{
						ECHARACTER_OPTION option3 = m_ModelCharacter.ObjectState.GetCharacterOption();
						option3 |= ECHARACTER_OPTION.OPTION_HELMET_LOAD;
						if (Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.OPTION_HELMET_MASK_LOAD))
						{
							option3 |= ECHARACTER_OPTION.OPTION_HELMET_MASK_LOAD;
						}
						m_ModelCharacter.ObjectState.SetCharacterOption(option3);
					}
					continue;
				}
				else
				{
					if (m_ModelCharacter.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.OPTION_HELMET_LOAD))
					{
						ECHARACTER_OPTION option4 = m_ModelCharacter.ObjectState.GetCharacterOption();
						option4 &= ~ECHARACTER_OPTION.OPTION_HELMET_LOAD;
						m_ModelCharacter.ObjectState.SetCharacterOption(option4);
					}
					if (m_ModelCharacter.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.OPTION_HELMET_MASK_LOAD))
					{
						ECHARACTER_OPTION option5 = m_ModelCharacter.ObjectState.GetCharacterOption();
						option5 &= ~ECHARACTER_OPTION.OPTION_HELMET_MASK_LOAD;
						m_ModelCharacter.ObjectState.SetCharacterOption(option5);
					}
				}
				break;
			case EITEM_EQUIP.EQUIP_RING2:
			case EITEM_EQUIP.EQUIP_BACKLINE1:
			case EITEM_EQUIP.EQUIP_BACKLINE2:
			case EITEM_EQUIP.EQUIP_DECO1:
				// Among the four ribbon and decoration slots, only the one named by ItemEquip has
				// its option flag cleared, using the same slot-to-flag mapping as
				// IsLoadingItemEquip.
				if (i == (int)ItemEquip)
				{
					// Each of the four case labels that reach this switch replaces this initial
					// value.
					ECHARACTER_OPTION FieldValue = ECHARACTER_OPTION.OPTION_HELMET_MASK_LOAD;
					switch ((EITEM_EQUIP)i)
					{
					case EITEM_EQUIP.EQUIP_RING2:
						FieldValue = ECHARACTER_OPTION.OPTION_EQUIP_BACKRIBBON1;
						break;
					case EITEM_EQUIP.EQUIP_BACKLINE1:
						FieldValue = ECHARACTER_OPTION.OPTION_EQUIP_BACKRIBBON2;
						break;
					case EITEM_EQUIP.EQUIP_BACKLINE2:
						FieldValue = ECHARACTER_OPTION.OPTION_EQUIP_DECO1;
						break;
					case EITEM_EQUIP.EQUIP_DECO1:
						FieldValue = ECHARACTER_OPTION.OPTION_EQUIP_DECO2;
						break;
					}
					if (m_ModelCharacter.ObjectState.IsCharacterOptionFlag(FieldValue))
					{
						ECHARACTER_OPTION option6 = m_ModelCharacter.ObjectState.GetCharacterOption();
						option6 = (option6 &= ~FieldValue);
						m_ModelCharacter.ObjectState.SetCharacterOption(option6);
					}
				}
				break;
			}
			if (Info[i] != null && Info[i].Def.HasValue)
			{
				CViewModel.ItemEquip(m_ModelCharacter, Info[i].Def.Value.Id, Info[i].Enhance, true, true);
			}
		}
	}

	/// <summary>
	/// Equips one item and requires Info.Def to have a value.
	/// </summary>
	public void ItemEquip(CEquipItemInfo.CItemInfo Info)
	{
		CViewModel.ItemEquip(m_ModelCharacter, Info.Def.Value.Id, Info.Enhance, true, true);
	}

	public void SetCharacterOption(ECHARACTER_OPTION option)
	{
		m_ModelCharacter.ObjectState.SetCharacterOption(option);
	}

	/// <summary>
	/// The first pass over slots 21 down to 16 counts the models still to load in LoadModelCnt.
	/// Each slot i is paired with slot i - 16, so i = 18 pairs with slot 2. The second pass equips
	/// all 32 slots.
	/// </summary>
	public void ItemEquip(CItem[] Item)
	{
		for (int i = 21; i >= 16; i--)
		{
			switch ((EITEM_EQUIP)i)
			{
			case EITEM_EQUIP.ITEM_EQUIP_RING:
				if (m_ModelCharacter.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.OPTION_HELMET_LOAD))
				{
					continue;
				}
				break;
			case EITEM_EQUIP.EQUIP_BACKLINE1:
				if (Item[i] != null)
				{
					// For BACKLINE1, the paired slot's item is written into EquipItemInfo under
					// the equip slot taken from its limit data. Missing limit data returns from
					// the whole method, so nothing is counted further and nothing is equipped.
					ushort EquipNum = (ushort)(i - 16);
					if (Item[EquipNum] != null)
					{
						SItemLimit? itemLimit = IGlobal.DataMgr.GetItemLimit(Item[EquipNum].ItemDef.Value.LimitId);
						if (!itemLimit.HasValue)
						{
							Debug.LogWarning("ViewModel Limit == null LimitId:" + Item[EquipNum].ItemDef.Value.LimitId);
							return;
						}
						EITEM_EQUIP equip_index = (EITEM_EQUIP)itemLimit.Value.Equip;
						bool modelBasePartsActive = IGlobal.DataMgr.GetModelBasePartsActive(Item[EquipNum].ItemDef.Value.ModelId, (ECHARACTER_GENDER)m_ModelCharacter.ObjectInfo.m_Gender);
						m_ModelCharacter.EquipItemInfo.SetItem(equip_index, Item[EquipNum].GetEnhanced(), Item[EquipNum].ItemDef, modelBasePartsActive);
					}
				}
				break;
			}
			// If slot i has a model and its option flag is set, it counts only when the paired
			// slot also has a model. If the flag is clear, it counts once. If slot i has no model,
			// the paired slot's model is counted instead. For example, i = 17 with a model and a
			// clear flag adds 1.
			if (Item[i] != null && Item[i].ItemDef.Value.ModelId != 0)
			{
				ECHARACTER_OPTION option = GlobalUtill.ConvertToCharacterOption((EITEM_EQUIP)i);
				if (m_ModelCharacter.ObjectState.IsCharacterOptionFlag(option))
				{
					ushort EquipNum2 = (ushort)(i - 16);
					if (Item[EquipNum2] != null && Item[EquipNum2].ItemDef.Value.ModelId != 0)
					{
						m_ModelCharacter.Unit.LoadModelCnt++;
					}
				}
				else
				{
					m_ModelCharacter.Unit.LoadModelCnt++;
				}
			}
			else
			{
				ushort EquipNum3 = (ushort)(i - 16);
				if (Item[EquipNum3] != null && Item[EquipNum3].ItemDef.Value.ModelId != 0)
				{
					m_ModelCharacter.Unit.LoadModelCnt++;
				}
			}
		}
		// Equips every slot that has a definition and passes false as the last argument, where the
		// other equip paths pass true.
		for (int j = 31; j >= 0; j--)
		{
			if (Item[j] != null && Item[j].ItemDef.HasValue)
			{
				CViewModel.ItemEquip(m_ModelCharacter, Item[j].ItemDef.Value.Id, Item[j].GetEnhanced(), true, false);
			}
		}
	}

	/// <summary>
	/// Forwards to CViewModel.AddWing for the character, loading asynchronously unless Async is
	/// false.
	/// </summary>
	public void AddWing(EWING_STATE State, ushort Grade, ushort CostumeID, bool Async = true)
	{
		CViewModel.AddWing(m_ModelCharacter, State, Grade, CostumeID, Async);
	}

	public void SetSelectAni(ECHARACTER_CLASS Class)
	{
		CCharacterModelControl Model = m_ModelCharacter.Unit as CCharacterModelControl;
		CViewModel.SetSelectAni(ref Model, Class);
	}

	/// <summary>
	/// Starts the choose animation and passes a callback that applies SetSelectAni for the same
	/// class to the same model.
	/// </summary>
	public void SetSelectAni_Choose(ECHARACTER_CLASS Class)
	{
		CCharacterModelControl Model = m_ModelCharacter.Unit as CCharacterModelControl;
		CViewModel.SetSelectAni_Choose(ref Model, Class, delegate
		{
			CViewModel.SetSelectAni(ref Model, Class);
		});
	}

	public void TransformEquip(ushort TransformId, ushort TransformLev)
	{
		CViewModel.TransformEquip(m_ModelCharacter, TransformId, TransformLev);
	}

	/// <summary>
	/// The same DefID reuses the existing pet and calls CreateCall at once. A different DefID hides
	/// and deletes the old pet first. An unknown DefID returns without calling CreateCall.
	/// </summary>
	public void CreatePetModel(ushort DefID, Vector3 Pos, Action CreateCall)
	{
		if (m_PetModel != null)
		{
			if (DefID == m_PetModelDefID)
			{
				CreateCall();
				return;
			}
			m_PetModel.gameObject.SetActive(false);
			DeletePetModel();
		}
		SMonsterDEF? monsterDef = IGlobal.DataMgr.GetMonsterDef(DefID);
		if (!monsterDef.HasValue)
		{
			return;
		}
		// Pool limits by monster class: GRADE gets 1, CHAMPION, SUB and SERVANT get 4, and NORMAL
		// or any other class keeps 8.
		int MaxCnt = 8;
		int MaxActiveCount = 8;
		switch ((EMONSTER_CLASS)monsterDef.Value.Class)
		{
		case EMONSTER_CLASS.MONSTER_CLASS_GRADE:
			MaxCnt = (MaxActiveCount = 1);
			break;
		case EMONSTER_CLASS.MONSTER_CLASS_CHAMPION:
			MaxCnt = (MaxActiveCount = 4);
			break;
		case EMONSTER_CLASS.MONSTER_CLASS_NORMAL:
			MaxCnt = (MaxActiveCount = 8);
			break;
		case EMONSTER_CLASS.MONSTER_CLASS_SUB:
			MaxCnt = (MaxActiveCount = 4);
			break;
		case EMONSTER_CLASS.MONSTER_CLASS_SERVANT:
			MaxCnt = (MaxActiveCount = 4);
			break;
		}
		// The model is created only inside the pool callback. Until then m_PetModel stays null,
		// and the pet Show and Hide methods treat that as no pet. CreateCall runs only when
		// creation succeeds.
		Global.ObjectMgr.CheckDynamicPool(monsterDef.Value.ModelId, MaxCnt, 1, false, 0, true, MaxActiveCount, 20f, 0f, false, delegate
		{
			CViewModel.CreateMonsterModel(DefID, Vector3.zero, out m_PetModel);
			if (m_PetModel != null)
			{
				m_PetModelDefID = DefID;
				if (m_PetModel.IsNameCard)
				{
					m_PetModel.gameObject.SetActive(false);
				}
				m_PetModel.UnitTransform.parent = HeroParents();
				m_PetModel.UnitTransform.localPosition = Pos;
				m_PetModel.SetShadow(true);
				m_PetModel.LookAt(0f);
				CreateCall();
			}
			else
			{
				m_PetModelDefID = 0u;
			}
		});
	}

	/// <summary>
	/// Hands the pet to CViewModel.DeleteModel and clears the field so later checks see no pet.
	/// </summary>
	public void DeletePetModel()
	{
		if (m_PetModel != null)
		{
			CBaseModelControl Obj = m_PetModel;
			CViewModel.DeleteModel(ref Obj);
			m_PetModel = null;
		}
	}

	/// <summary>
	/// Needs both a pet and the camera. The camera exists only after a character was created, so a
	/// pet preview depends on CreateHeroModel.
	/// </summary>
	public void ShowPetModel(Camera ViewSourceCamera, Transform LeftTop, Transform RightBottom)
	{
		if (!(m_PetModel == null) && !(m_ViewCamera == null))
		{
			SetPetModelView(ViewSourceCamera, LeftTop, RightBottom);
			m_ViewCamera.depth = ViewSourceCamera.depth;
			if (!m_ViewCamera.gameObject.activeSelf)
			{
				m_ViewCamera.gameObject.SetActive(true);
			}
			if (!m_PetModel.gameObject.activeSelf)
			{
				m_PetModel.gameObject.SetActive(true);
			}
			m_PetModel.LookAt(0f);
		}
	}

	/// <summary>
	/// Switches the animation only when a different one is playing, so repeated calls do not
	/// restart it. It requires a pet.
	/// </summary>
	public void PetAni(ECommonAnimationID AniID, WrapMode WrapMode)
	{
		CBaseModelControl Model = m_PetModel;
		if ((int)Model.m_AniContorl.PlayAnimationID != (int)AniID)
		{
			CViewModel.SetAni(ref Model, AniID, WrapMode);
		}
	}

	/// <summary>
	/// Places the camera at (0, 1, 4) relative to the pet, farther back than the character view's
	/// 2.4.
	/// </summary>
	private void SetPetModelView(Camera ViewSourceCamera, Transform LeftTop, Transform RightBottom)
	{
		m_ViewCamera.transform.parent = m_PetModel.transform;
		m_ViewCamera.transform.localPosition = new Vector3(0f, 1f, 4f);
		m_ViewCamera.transform.localScale = Vector3.one;
		UIViewportSet ViewportSet = m_ViewCamera.GetComponent<UIViewportSet>();
		if (ViewportSet != null)
		{
			ViewportSet.sourceCamera = ViewSourceCamera;
			ViewportSet.topLeft = LeftTop;
			ViewportSet.bottomRight = RightBottom;
			ViewportSet.SetViewPort();
		}
	}

	/// <summary>
	/// Reactivates the camera and the pet and always restarts the looping Idle animation.
	/// </summary>
	public void ShowPetModel()
	{
		if (m_ViewCamera != null)
		{
			m_ViewCamera.gameObject.SetActive(true);
		}
		if (!(m_PetModel != null))
		{
			return;
		}
		m_PetModel.gameObject.SetActive(true);
		CBaseModelControl Model = m_PetModel;
		CViewModel.SetAni(ref Model, ECommonAnimationID.Idle, WrapMode.Loop);
	}

	/// <summary>
	/// Hides the camera and the pet and stops the pet's animation, leaving the character untouched.
	/// </summary>
	public void HidePetModel()
	{
		if (m_ViewCamera != null)
		{
			m_ViewCamera.gameObject.SetActive(false);
		}
		if (m_PetModel != null)
		{
			m_PetModel.gameObject.SetActive(false);
			if (m_PetModel.m_AniContorl != null)
			{
				m_PetModel.m_AniContorl.Stop();
			}
		}
	}
}
