/*
 * Keeps the character-select screen's state: the character list, equipment and wing data received
 * from the server, the current and previous selected character index, and one preview model.
 * SetCharacters must run before CreateModel(int), which builds or reuses the model, counts the
 * equipment slots that will load a mesh, and then equips items and a wing. The animation, part and
 * scale helpers all act on the same m_Character. ReqCharacterInfo and ReqDeleteCharacter send
 * network requests for the selected index. They either clear that index or hand it to a dialog
 * callback that clears it later.
 */
using UnityEngine;
using System.Collections.Generic;

public class CSelectManager
{
    /// <summary>
    /// The single preview model. It is null until CreateModel succeeds and after DeleteModel. Most
    /// helpers below read m_Character.Unit, so they expect this field to be set.
    /// </summary>
    private CCharacter m_Character;

    /// <summary>
    /// Raised by ExitSelect. Outside code can also read or change it through IsExitSelect.
    /// </summary>
    private bool m_bExitSelect;

    /// <summary>
    /// Server index of the selected character. A value of 0 means nothing is selected, and
    /// ReqCharacterInfo and ReqDeleteCharacter refuse to act on 0.
    /// </summary>
    private ulong m_SelectCharacterIdx;
    /// <summary>
    /// Copy of the last index set through SelectCharacterIdx. Requests zero m_SelectCharacterIdx
    /// but leave this field alone, so RevertSelectCharacterIdx can restore the selection.
    /// </summary>
    private ulong m_LastSelectCharacterIdx;

    //
    // 서버로 받은 캐릭터 정보 리스트
    //
    private PacketDataDef.CHARACTERLIST_INFO[] m_CharacterListInfo;
    /// <summary>
    /// Item lists indexed in parallel with m_CharacterListInfo: entry i belongs to character i.
    /// GetLoadModelCnt may rewrite entries in place.
    /// </summary>
    private List<PacketDataDef.CHARACTERITEMLIST_INFO>[] m_ItemList;
    private PacketDataDef.CHARACTERWING_INFO[] m_Wings;
    

    //
    // 생성자
    //
    public CSelectManager()
    {
    }

    /// <summary>
    /// Exposes the exit flag that ExitSelect raises.
    /// </summary>
    public bool IsExitSelect
    {
        get
        {
            return m_bExitSelect;
        }
        set
        {
            m_bExitSelect = value;
        }
    }

    public CCharacter Character
    { get { return m_Character; } }

    //
    // 캐릭터 리스트 정보 함수
    //
    public void SetCharacters(PacketDataDef.CHARACTERLIST_INFO[] characterLists, List<PacketDataDef.CHARACTERITEMLIST_INFO>[] characterItems, PacketDataDef.CHARACTERWING_INFO[] characterWings)
    {
        // The arrays are stored as given, not copied. Later reads and the in-place item edit in
        // GetLoadModelCnt act on the caller's arrays.
        m_CharacterListInfo = characterLists;
        m_ItemList = characterItems;
        m_Wings = characterWings;
    }

    /// <summary>
    /// Called by DeleteModel. After this, GetCharacterInfo returns null, and CreateModel(int) must
    /// not run until SetCharacters is called again.
    /// </summary>
    public void ClearCharacters()
    {
        m_CharacterListInfo = null;
        m_ItemList = null;
        m_Wings = null;
    }

    //
    // 캐릭터 정보를 리턴하는 함수
    //
    public PacketDataDef.CHARACTERLIST_INFO? GetCharacterInfo(ulong CharacterIdx)
    {
        // A linear search by server index over the list, returning the first match. It returns
        // null when no list is held or no entry matches.
        if (m_CharacterListInfo == null)
            return null;

        for (int i = 0; i < m_CharacterListInfo.Length; ++i)
        {
            if (m_CharacterListInfo[i].Idx == CharacterIdx)
            {
                return m_CharacterListInfo[i];
            }
        }

        return null;
    }

    public int GetCharacterSelectIdx()
    {
        // Turns the selected server index into its array position for CreateModel(int). It returns
        // -1 when nothing matches, including when the selection is 0.
        for (int i = 0; i < m_CharacterListInfo.Length; ++i)
        {
            // return idx
            if (m_SelectCharacterIdx == m_CharacterListInfo[i].Idx)
            {
                return i;
            }
        }
        return -1;
    }

    //
    // 모델 생성 함수
    // comment: 최초 디 시작, 다른 아바타 선택시
    //
    public void CreateModel(int SelectIdx)
    {
        // The option bits drive both the slot count and which items are equipped below.
        ECHARACTER_OPTION OpFlag = (ECHARACTER_OPTION)m_CharacterListInfo[SelectIdx].Options;

        // On the first call, CreateModel builds a new model. Later selections reuse the existing
        // model and strip and reset it instead of rebuilding it.
        if (m_Character == null)
        {
            // The count is computed before the model exists. It also copies weapon enhancement
            // onto the costume weapon entry, so AddEquipment below sees the updated value.
            short LoadModelCnt = GetLoadModelCnt(SelectIdx, OpFlag);

            CreateModel((ECHARACTER_GENDER)m_CharacterListInfo[SelectIdx].Gender, (ECHARACTER_RACE)m_CharacterListInfo[SelectIdx].Race, (ECHARACTER_CLASS)m_CharacterListInfo[SelectIdx].Class, m_CharacterListInfo[SelectIdx].szName, LoadModelCnt, m_CharacterListInfo[SelectIdx].Hair);
            if (m_Character != null)
            {
                // A nonzero count means equipment meshes will load, so the model stays hidden
                // until then. AddWing makes the renderers visible again.
                if (LoadModelCnt != 0)
                {
                    m_Character.Unit.SetVisibleMeshRenderer(false);
                }
                m_Character.Unit.LoadModelCnt = LoadModelCnt;
            }
        }

        else
        {
            // Equipment from the previous character is removed before the new character's parts
            // and items go on.
            CViewModel.RemoveEquipmentAll(m_Character);
            m_Character.Unit.LoadModelCnt = GetLoadModelCnt(SelectIdx, OpFlag);

            // 보통 로비서 들어왔을 때 이쪽로 온다.
            m_Character.ObjectIdentity.m_Idx = m_CharacterListInfo[SelectIdx].Idx;
            m_Character.ObjectInfo.m_Class = m_CharacterListInfo[SelectIdx].Class;
            m_Character.ObjectInfo.m_Race = m_CharacterListInfo[SelectIdx].Race;
            m_Character.ObjectInfo.m_Gender = m_CharacterListInfo[SelectIdx].Gender;
            m_Character.ObjectInfo.m_Face = m_CharacterListInfo[SelectIdx].Face;
            m_Character.ObjectInfo.m_Hair = m_CharacterListInfo[SelectIdx].Hair;
            // Default face, hair and body parts replace those of the previous character before
            // equipment is added.
            SetDefaultParts((ECHARACTER_RACE)m_CharacterListInfo[SelectIdx].Race, (ECHARACTER_CLASS)m_CharacterListInfo[SelectIdx].Class, (ECHARACTER_GENDER)m_CharacterListInfo[SelectIdx].Gender, m_CharacterListInfo[SelectIdx].Face, m_CharacterListInfo[SelectIdx].Hair);

            // On the reuse path the choose animation always plays, even when the slot count is 0.
            // A new model plays it only when the count is nonzero.
            SetSelectAni_Choose((ECHARACTER_CLASS)m_CharacterListInfo[SelectIdx].Class);
        }

        // The model can still be null here if CreateCCharacterModel failed. In that case a message
        // box has already been shown.
        if (m_Character == null)
            return;

		// The flag must be stored before the check below, which reads it back from ObjectState.
		m_Character.ObjectState.SetCharacterOption((ECHARACTER_OPTION)OpFlag);

        // When this flag is set, head and costume-head items are skipped. This matches
        // GetLoadModelCnt, which marks the hat slot as taken up front so those items are not
        // counted.
        if (m_Character.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.ECharacterOption_NAMEVISIBLE))
        {
            for (int i = 0; i < m_ItemList[SelectIdx].Count; ++i)
            {
                switch ((EITEM_EQUIP)m_ItemList[SelectIdx][i].Pos)
                {
                case EITEM_EQUIP.ITEM_EQUIP_HEAD:
                case EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD:
                    continue;
                }

                AddEquipment(m_ItemList[SelectIdx][i].ItemId, m_ItemList[SelectIdx][i].Enhanced);
            }
        }
        else
        {
            for (int i = 0; i < m_ItemList[SelectIdx].Count; ++i)
            {
                AddEquipment(m_ItemList[SelectIdx][i].ItemId, m_ItemList[SelectIdx][i].Enhanced);
            }
        }

        // Only the first wing whose Idx equals the character's server index is added. A character
        // with no matching wing gets none.
        if (m_Wings != null)
        {
            for (int i = 0; i < m_Wings.Length; ++i)
            {
                // Wings are matched by character index, not by array position, unlike m_ItemList.
                if (m_Wings[i].Idx == m_CharacterListInfo[SelectIdx].Idx)
                {
                    AddWing(m_Wings[i].Grade, m_Wings[i].CostumeId);
                    break;
                }
            }
        }
    }

    private short GetLoadModelCnt(int SelectIdx, ECHARACTER_OPTION eOption)
    {
        // Counts distinct slots among six that have at least one visible item. Two items in one
        // slot count once. Example: HEAD, BODY and COSTUME_BODY, with the jacket not hidden, give
        // HEAD→slot0 (1) and BODY→slot1 (2). COSTUME_BODY finds slot1 taken, so the result is 2.
        short LoadModelCnt = 0;
        // 0: 모자, 1: 상의, 2: 무기, 3: 장갑, 4: 하의, 5: 신발
        bool[] ArrModelCntChk = new bool[6];
        // With this option the hat slot counts as filled before the loop starts, so no head item
        // adds to the count.
        if ((eOption & ECHARACTER_OPTION.ECharacterOption_NAMEVISIBLE) != 0)
        {
            ArrModelCntChk[0] = true;
        }
        int CostumeHatIdx = -1;
        int HatIdx = -1;
        // Items are checked in list order, and the first item to reach a slot claims it. A regular
        // item and its costume share the same slot.
        for (int i = 0; i < m_ItemList[SelectIdx].Count; ++i)
        {
            switch ((EITEM_EQUIP)m_ItemList[SelectIdx][i].Pos)
            {
            case EITEM_EQUIP.ITEM_EQUIP_HEAD:
                if (ArrModelCntChk[0] == false)
                {
                    ArrModelCntChk[0] = true;
                    ++LoadModelCnt;
                }
                break;
            case EITEM_EQUIP.ITEM_EQUIP_BODY:
                if (ArrModelCntChk[1] == false)
                {
                    ArrModelCntChk[1] = true;
                    ++LoadModelCnt;
                }
                break;
            case EITEM_EQUIP.ITEM_EQUIP_RWEAPON:
                // Remembers the position of the regular right-hand weapon so its enhancement can
                // be copied below. If there are duplicates, the last one wins.
                CostumeHatIdx = i;
                if (ArrModelCntChk[2] == false)
                {
                    ArrModelCntChk[2] = true;
                    ++LoadModelCnt;
                }
                break;
            case EITEM_EQUIP.ITEM_EQUIP_HAND:
                if (ArrModelCntChk[3] == false)
                {
                    ArrModelCntChk[3] = true;
                    ++LoadModelCnt;
                }
                break;
            case EITEM_EQUIP.EQUIP_PANTS:
                if (ArrModelCntChk[4] == false)
                {
                    ArrModelCntChk[4] = true;
                    ++LoadModelCnt;
                }
                break;
            case EITEM_EQUIP.ITEM_EQUIP_FOOT:
                if (ArrModelCntChk[5] == false)
                {
                    ArrModelCntChk[5] = true;
                    ++LoadModelCnt;
                }
                break;
            case EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD:
                // A costume item adds to the count only when its slot is still free and the option
                // does not hide that costume. COSTUME_HAND has no hide check.
                if (ArrModelCntChk[0] == false && (eOption & ECHARACTER_OPTION.ECharacterOption_COSTUME_HATHIDDEN) == 0)
                {
                    ArrModelCntChk[0] = true;
                    ++LoadModelCnt;
                }
                break;
            case EITEM_EQUIP.ITEM_EQUIP_COSTUME_BODY:
                if (ArrModelCntChk[1] == false && (eOption & ECHARACTER_OPTION.ECharacterOption_COSTUME_JACKETHIDDEN) == 0)
                {
                    ArrModelCntChk[1] = true;
                    ++LoadModelCnt;
                }
                break;
            case EITEM_EQUIP.ITEM_EQUIP_COSTUME_RWEAPON:
                // Remembers the position of the costume right-hand weapon, the target of the
                // enhancement copy.
                HatIdx = i;
                if (ArrModelCntChk[2] == false && (eOption & ECHARACTER_OPTION.ECharacterOption_COSTUME_WEAPONHIDDEN) == 0)
                {
                    ArrModelCntChk[2] = true;
                    ++LoadModelCnt;
                }
                break;
            case EITEM_EQUIP.ITEM_EQUIP_COSTUME_HAND:
                if (ArrModelCntChk[3] == false)
                {
                    ArrModelCntChk[3] = true;
                    ++LoadModelCnt;
                }
                break;
            case EITEM_EQUIP.EQUIP_COSTUME_PANTS:
                if (ArrModelCntChk[4] == false && (eOption & ECHARACTER_OPTION.ECharacterOption_COSTUME_PANTSHIDDEN) == 0)
                {
                    ArrModelCntChk[4] = true;
                    ++LoadModelCnt;
                }
                break;
            case EITEM_EQUIP.ITEM_EQUIP_COSTUME_FOOT:
                if (ArrModelCntChk[5] == false && (eOption & ECHARACTER_OPTION.ECharacterOption_COSTUME_BOOTHIDDEN) == 0)
                {
                    ArrModelCntChk[5] = true;
                    ++LoadModelCnt;
                }
                break;
            }
        }

        //무기모양(코스튬 - 무기) 변경시 강화 수치(normal)도 따라 가도록 설정
        if (CostumeHatIdx != -1 && HatIdx != -1)
        {
            // The entry is read, changed and written back into the stored list. This means the
            // costume weapon shows the regular weapon's enhancement when it is equipped later.
            var Temp = m_ItemList[SelectIdx][HatIdx];
            Temp.Enhanced = m_ItemList[SelectIdx][CostumeHatIdx].Enhanced;
            m_ItemList[SelectIdx][HatIdx] = Temp;
        }

        // The result ranges from 0 to 6 and is stored on the model as Unit.LoadModelCnt.
        return LoadModelCnt;
    }
    

    public void CreateModel(ECHARACTER_GENDER Gender, ECHARACTER_RACE Race, ECHARACTER_CLASS Class, string Name, short LoadModelCnt = 1, ushort HairId = 0)
    {
        // Does nothing when a model already exists, so callers must use DeleteModel first to
        // rebuild the model.
        if (m_Character != null)
            return;

        // The model is created at the origin.
        Vector3 MoveVec = Vector3.zero;

        m_Character = CViewModel.CreateCCharacterModel(Gender, Race, Class, Name, MoveVec, HairId);
        if (m_Character == null)
        {
            // If creation fails, the user sees interface text 12149 in an OK box, and m_Character
            // stays null.
            string TxtExit = IGlobal.DataMgr.GetInterFaceText(12149);
            Global.WindowMgr.CreateMsgBox(TxtExit, EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);
            return;
        }

        // The model is shown at double size and turned toward Vector3.back.
        m_Character.Unit.SetScale(new Vector3(2.0f, 2.0f, 2.0f), false);
        m_Character.Unit.LookAt(Vector3.back);

        // The default LoadModelCnt of 1 plays the choose animation. With 0, the idle animation
        // loops instead.
        if (LoadModelCnt != 0)
        {                
            SetSelectAni_Choose(Class);            
        }
        else
        {
            SetDefAni();
        }
    }

    public void DeleteModel()
    {
        // The object is destroyed through a CBaseObject reference because DeleteObject takes it by
        // ref.
        if (m_Character != null)
        {
            CBaseObject Obj = (CBaseObject)m_Character;
            CViewModel.DeleteObject(ref Obj);
        }

        m_Character = null;

        // Both indices are reset, so RevertSelectCharacterIdx afterward also returns 0.
        // ReqCharacterInfo relies on this and saves the index before calling this method.
        m_SelectCharacterIdx = 0;
        m_LastSelectCharacterIdx = 0;

        // The data arrays are dropped along with the model, so a new selection screen needs
        // SetCharacters again.
        ClearCharacters();
    }

    public void SetModelRotation(float X, float Y, float Z)
    {
        // Does nothing when there is no model or no Unit. The helpers below check only Unit and
        // expect m_Character to be set.
        if (m_Character == null)
        {
            return;
        }

        if (m_Character.Unit == null) return;

        CBaseModelControl Model = m_Character.Unit;
        CViewModel.SetModelRotation(ref Model, X, Y, Z);
    }

    public void SetModelScale(Vector3 Scale)
    {
        // Writes the transform's localScale directly. This overrides the 2x scale set in
        // CreateModel.
        if (m_Character.Unit != null)
        {
            m_Character.Unit.UnitTransform.localScale = Scale;
        }
    }

    public void SetDefaultParts(ECHARACTER_RACE Race, ECHARACTER_CLASS Class, ECHARACTER_GENDER Gender, ushort FaceId, ushort HairId)
    {
        // Unit is cast to CCharacterModelControl, and the result is handed to CViewModel by ref.
        // The cast yields null when Unit is some other control type.
        if (m_Character.Unit == null) return;

        CCharacterModelControl CharModel = m_Character.Unit as CCharacterModelControl;
        CViewModel.SetDefaultParts(ref CharModel, Race, Class, Gender, FaceId, HairId);
    }

    public void SetSelectEquip(ECHARACTER_RACE Race, ECHARACTER_CLASS Class, ECHARACTER_GENDER Gender, bool Visible = true, System.Action<CPartsInfo> callback = null)
    {
        if (m_Character.Unit == null) return;

        CCharacterModelControl CharModel = m_Character.Unit as CCharacterModelControl;
        CViewModel.SetSelectEquip(ref CharModel, Race, Class, Gender, Visible, callback);
    }

    public void SetSelectAni(ECHARACTER_CLASS Class)
    {
        if (m_Character.Unit == null) return;

        CCharacterModelControl CharModel = m_Character.Unit as CCharacterModelControl;
        CViewModel.SetSelectAni(ref CharModel, Class);
    }

    public void SetSelectAni_Choose(ECHARACTER_CLASS Class)
    {
        if (m_Character.Unit == null) return;

        CCharacterModelControl CharModel = m_Character.Unit as CCharacterModelControl;
        // Plays the choose animation with a callback. When that animation raises its event, the
        // callback switches to the class's regular select animation through SetSelectAni.
        CViewModel.SetSelectAni_Choose(ref CharModel, Class, delegate (uint AniID, string AniName, EAniEventType AniEventType)
        {
            SetSelectAni(Class);            
        });
    }

    public void SetDefAni()
    {
        if (m_Character.Unit == null) return;

        CCharacterModelControl CharModel = m_Character.Unit as CCharacterModelControl;

        if (CharModel != null)
        {
            if (CharModel.m_AniContorl != null)
            {                
                // Loops Idle14 when the control has an animation component, and otherwise does
                // nothing.
                CharModel.m_AniContorl.Play(ECommonAnimationID.Idle14, WrapMode.Loop);
            }
        }
    }

    public void SetBaseFaceParts(ECHARACTER_RACE Race, ECHARACTER_CLASS Class, ECHARACTER_GENDER Gender, ushort FaceId)
    {
        if (m_Character.Unit == null) return;

        CCharacterModelControl CharModel = m_Character.Unit as CCharacterModelControl;
        CViewModel.SetBaseFaceParts(ref CharModel, Race, Class, Gender, FaceId);
    }

    public void SetBaseHairParts(ECHARACTER_RACE Race, ECHARACTER_CLASS Class, ECHARACTER_GENDER Gender, ushort HairId)
    {
        if (m_Character.Unit == null) return;

        CCharacterModelControl CharModel = m_Character.Unit as CCharacterModelControl;
        CViewModel.SetBaseHairParts(ref CharModel, Race, Class, Gender, HairId);
    }

    private void AddEquipment(ushort Id, byte Enhanced)
    {
        // Equips onto m_Character with the flags false and true. CreateModel calls it for each
        // chosen item in list order.
        CViewModel.ItemEquip(m_Character, Id, Enhanced, false, true);
    }

    private void AddWing(ushort Grade, ushort CostumeID)
    {
        CViewModel.AddWing(m_Character, EWING_STATE.EWING_STATE_CHANGE, Grade, CostumeID);
        // Every mesh renderer is turned back on, revealing a model that CreateModel hid when the
        // slot count was nonzero.
        m_Character.Unit.SetVisibleMeshRenderer(true);
    }

    public void ExitSelect()
    {
        // The flag is raised before the exit request is sent, so it is already set if anything
        // checks it while the request is pending.
        m_bExitSelect = true;

        Global.WindowMgr.WaitingWindow.Play(true, true, true, null);
        // The waiting window is shown first, then the map-exit request is sent, then the base
        // window is destroyed.
        Global.NetworkMgr.ReqExitMap();
        
        Global.WindowMgr.DestroyBaseWindow();
    }

    public void ClearDefaultEquipmentAssetBundleData()
    {
        // Unloads the asset bundles of default select equipment taken from fixed character
        // definitions. Body, hand and foot bundles of definition (1,1) are unloaded for both
        // genders, and its weapon bundle for male only.
        SCharacterDEF? def;
        string key = "";

        // def.Value is read without a null check, so these definitions must exist in the data
        // tables.
        def = IGlobal.DataMgr.GetCharacterDef(1, 1);     //레이지 남
        
        key = IGlobal.DataMgr.GetModelFileName(def.Value.SelectBodyId, ECHARACTER_GENDER.ECHARACTER_GENDER_MALE, true);
        IGlobal.AssetBundleMgr.UnloadBundle(key);
        key = IGlobal.DataMgr.GetModelFileName(def.Value.SelectBodyId, ECHARACTER_GENDER.ECHARACTER_GENDER_FEMALE, true);
        IGlobal.AssetBundleMgr.UnloadBundle(key);

        key = IGlobal.DataMgr.GetModelFileName(def.Value.SelectHandId, ECHARACTER_GENDER.ECHARACTER_GENDER_MALE, true);        
        IGlobal.AssetBundleMgr.UnloadBundle(key);
        key = IGlobal.DataMgr.GetModelFileName(def.Value.SelectHandId, ECHARACTER_GENDER.ECHARACTER_GENDER_FEMALE, true);
        IGlobal.AssetBundleMgr.UnloadBundle(key);

        key = IGlobal.DataMgr.GetModelFileName(def.Value.SelectFootId, ECHARACTER_GENDER.ECHARACTER_GENDER_MALE, true);
        IGlobal.AssetBundleMgr.UnloadBundle(key);
        key = IGlobal.DataMgr.GetModelFileName(def.Value.SelectFootId, ECHARACTER_GENDER.ECHARACTER_GENDER_FEMALE, true);
        IGlobal.AssetBundleMgr.UnloadBundle(key);
        key = IGlobal.DataMgr.GetModelFileName(def.Value.SelectWeaponId, ECHARACTER_GENDER.ECHARACTER_GENDER_MALE, true);
        IGlobal.AssetBundleMgr.UnloadBundle(key);

        // For definitions (1,2) and (1,3), only the weapon bundle is unloaded, and the key uses
        // the male file name.
        def = IGlobal.DataMgr.GetCharacterDef(1, 2);     //엘프 여
        key = IGlobal.DataMgr.GetModelFileName(def.Value.SelectWeaponId, ECHARACTER_GENDER.ECHARACTER_GENDER_MALE, true);
        IGlobal.AssetBundleMgr.UnloadBundle(key);

        def = IGlobal.DataMgr.GetCharacterDef(1, 3);     //휴먼 남
        key = IGlobal.DataMgr.GetModelFileName(def.Value.SelectWeaponId, ECHARACTER_GENDER.ECHARACTER_GENDER_MALE, true);
        IGlobal.AssetBundleMgr.UnloadBundle(key);
    }

    // return: ingame check
    public bool ReqCharacterInfo()
    {
        // Returns false only when nothing is selected. Every other path sends a request or opens a
        // dialog and returns true.
        if (m_SelectCharacterIdx == 0)
            return false;

        bool isInGame = false;
        ushort IndunId = 0;
        uint Token = 0;
        ushort Port = 0;
        string Ip = string.Empty;

        // Saved dungeon info is used only when it belongs to this character and has both a nonzero
        // token and a set time.
        if (Global.GameMgr.m_GameConfig != null && Global.GameMgr.m_GameConfig.m_IndunInfo.m_CharacterIdx == m_SelectCharacterIdx &&
            Global.GameMgr.m_GameConfig.m_IndunInfo.m_Token != 0 && Global.GameMgr.m_GameConfig.m_IndunInfo.m_Time != System.DateTime.MinValue)
        {
            IndunId = Global.GameMgr.m_GameConfig.m_IndunInfo.m_Id;
            Token = Global.GameMgr.m_GameConfig.m_IndunInfo.m_Token;
            Port = Global.GameMgr.m_GameConfig.m_IndunInfo.m_Port;
            Ip = Global.GameMgr.m_GameConfig.m_IndunInfo.m_Ip;
            SIndunDEF? def = IGlobal.DataMgr.GetIndunDef(Global.GameMgr.m_GameConfig.m_IndunInfo.m_Id);
            if (def != null)
            {
                // The elapsed time is compared with the dungeon's limit in milliseconds. For
                // example, with TimeLimit 600 the limit is 600000 ms, so 300000 ms elapsed still
                // qualifies.
                System.DateTime nowTime = System.DateTime.Now;
                System.TimeSpan diff = nowTime - Global.GameMgr.m_GameConfig.m_IndunInfo.m_Time;

                // 인던 정보 존재 && 제한 시간 이내
                if (diff.TotalMilliseconds <= ((double)def.Value.TimeLimit) * 1000)
                {
                    // PVP, battle, team battle, guild and guild war dungeons are never rejoined.
                    // Every other type within the time limit offers to reconnect.
                    switch ((EINDUN_TYPE)def.Value.Type)
                    {
                        case EINDUN_TYPE.EINDUN_TYPE_PVP:
                        case EINDUN_TYPE.EINDUN_TYPE_BATTLE:
                        case EINDUN_TYPE.EINDUN_TYPE_PVP_TEAM_BATTLE:
                        case EINDUN_TYPE.EINDUN_TYPE_GUILD:
                        case EINDUN_TYPE.EINDUN_TYPE_GUILDWAR:
                            {
                                isInGame = false;
                                break;
                            }

                        default:
                            {
                                // PVP제외 모두
                                isInGame = true;
                                break;
                            }
                    }
                }

            }
        }

        // Character data is loaded before either path, and before the user answers the dialog.
        Global.GameMgr.LoadCharacterData(m_SelectCharacterIdx);

        if (isInGame)
        {
            // 인던중 자동 재접속
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(345), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OKCANCEL, null, delegate (bool b)
            {
                {
                    if (b)
                    {
                        // The index is copied first because DeleteModel below sets
                        // m_SelectCharacterIdx to 0.
                        ulong selectCharIdx = m_SelectCharacterIdx;

                        Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
                        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.SelectWindow);
                        DeleteModel();

                        Global.InDungeonMgr.InDunFieldId = IndunId;
                        Global.InDungeonMgr.m_InDunServerToken = Token;
                        Global.InDungeonMgr.m_IndunIp = Ip;
                        Global.InDungeonMgr.m_IndunPort = Port;

                        // The current connection is dropped before the session moves to the
                        // dungeon server saved above.
                        Global.NetworkMgr.Disconnect();
                        Global.ChannelMgr.SessionToInDun(Port, Ip, selectCharIdx);

                        // The index is cleared only when the dialog is answered, so until then
                        // m_SelectCharacterIdx still holds the selection.
                        m_SelectCharacterIdx = 0;
                    }
                    else
                    {
                        Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
                        // Declining the offer runs the normal request and then wipes the saved
                        // dungeon info, so the offer will not appear again.
                        Global.NetworkMgr.ReqCharacterInfo(m_SelectCharacterIdx);

                        // 리셋
                        if (Global.GameMgr.m_GameConfig != null)
                        {
                            Global.GameMgr.m_GameConfig.m_IndunInfo.Set(0, System.DateTime.MinValue, 0, 0, 0, string.Empty);
                            Global.GameMgr.m_GameConfig.m_IndunInfo.Save();
                        }

                        m_SelectCharacterIdx = 0;
                    }
                }
            });

            // Returns right away, before the user answers. All further work happens in the dialog
            // callback.
            return true;
        }

        // Normal path: request the character's info and clear any saved dungeon info.
        Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
        Global.NetworkMgr.ReqCharacterInfo(m_SelectCharacterIdx);

        // 리셋
        if (Global.GameMgr.m_GameConfig != null)
        {
            Global.GameMgr.m_GameConfig.m_IndunInfo.Set(0, System.DateTime.MinValue, 0, 0, 0, string.Empty);
            Global.GameMgr.m_GameConfig.m_IndunInfo.Save();
        }

        // The selection is cleared after the request is sent. RevertSelectCharacterIdx can restore
        // it from m_LastSelectCharacterIdx.
        m_SelectCharacterIdx = 0;

        return true;

    }

    public bool ReqDeleteCharacter()
    {
        // The request is sent with no confirmation step here, and only when a character is
        // selected.
        if (m_SelectCharacterIdx != 0)
        {
            // 삭제 확인 불필요
            Global.NetworkMgr.ReqDeleteCharacter(m_SelectCharacterIdx);
            m_SelectCharacterIdx = 0;
            return true;
        }
        return false;
    }


    public void RevertSelectCharacterIdx()
    {
        // Restores the index that the last SelectCharacterIdx call set. The value is 0 after
        // DeleteModel.
        m_SelectCharacterIdx = m_LastSelectCharacterIdx;
    }

    public void SelectCharacterIdx(ulong SelectCharacterIdx)
    {
        // Sets both indices, so a later request that clears the current index can be undone by
        // RevertSelectCharacterIdx.
        m_SelectCharacterIdx = m_LastSelectCharacterIdx = SelectCharacterIdx;
    }

    public ulong GetSelectCharacterIdx()
    {
        return m_SelectCharacterIdx;
    }
}
