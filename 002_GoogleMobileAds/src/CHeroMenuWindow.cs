/*
 * Runs the hero main menu: a full-screen window that switches between the main button grid and
 * sub-screens such as bag, skill learning, item workshop modes, arena, dungeon, stores and the
 * cash shop. Each OnShow method resets shared UI through Clear, pushes the current m_Type onto
 * m_BeforeType, sets the new m_Type and opens the matching dynamic window. OnBack and
 * AndroidBackBtn later pop that stack and hand control back to the owning window. The class also
 * keeps the hero preview model, the currency counters with their refill countdown, the
 * content-lock buttons and the tutorial-guide button hooks in step with hero data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;

/// <summary>
/// Window that owns the hero main menu. m_Type, m_BeforeType, m_bShowStore and m_bShowModel
/// together record which sub-screen is open, how to go back from it, and whether the preview model
/// has already been refreshed.
/// </summary>
public class CHeroMenuWindow : CWindow
{
    /// <summary>
    /// Backdrop used by sub-screens. SetMainBack turns it on and Clear turns it off, so it is
    /// visible only after a sub-screen opens.
    /// </summary>
    public GameObject               m_MainBack;
    /// <summary>
    /// Root of the main menu buttons. Clear turns it on. SetMainBack turns it off unless its second
    /// argument is true, so sub-screens hide the grid.
    /// </summary>
    public GameObject               m_MainMenuBts;
    public GameObject               m_TopLine;
    /// <summary>
    /// Only one of the three view cameras is meant to be on at a time. Clear turns all three off.
    /// Camera 1 goes with the main screen and the Make screen, camera 2 with Bag and Wing, and
    /// camera 3 with Transform.
    /// </summary>
    public GameObject               ViewCamera1;    //Hero Model View Camera
    public GameObject               ViewCamera2;    //Hero Model View Camera
    public GameObject               ViewCamera3;    //Hero Model View Camera

    /// <summary>
    /// Each LeftTop/RightBottom pair marks the screen rectangle that ShowModel hands to the preview
    /// character. Pair 1 is used for the main screen and pair 2 for Bag and Wing.
    /// </summary>
    public GameObject               m_LeftTop1; //Hero Model View LeftTop       --LayerClamp
    public GameObject               m_RightBottom1; //Hero Model View RightBottom   --LayerClamp
    public GameObject               m_LeftTop2; //Hero Model View LeftTop       --LayerClampII
    public GameObject               m_RightBottom2; //Hero Model View RightBottom   --LayerClampII
    public GameObject               m_LeftTop3; //Hero Model View LeftTop       -- LayerClampIII
    public GameObject               m_RightBottom3;//Hero Model View RightBottom   -- LayerClampIII

    /// <summary>
    /// Animated number displays for each currency. SetPoint tweens them from the value shown now to
    /// the new value. OnClickPoint and OnClickAddPoint tell them apart by reference.
    /// </summary>
    public TweenCountPoint          m_Cristal;
    public TweenCountPoint          m_Gold;
    public TweenCountPoint          m_SkillPoint;
    public TweenCountPoint          m_IanPoint;
    public TweenCountPoint          m_ActionPoint;
    public TweenCountPoint          m_ArenaPoint;
    public TweenCountPoint          m_ChaosPoint;
    public TweenCountPoint          m_AncientCoin;
    public TweenCountPoint          m_GuildPoint;
    public TweenCountPoint          m_MileagePoint;
    public TweenCountPoint          m_TimePoint;

    /// <summary>
    /// Countdown labels under the arena, time and action counters. SetInitTime fills them in and
    /// hides them when the point is full or no refill time is left.
    /// </summary>
    public UILabel                  m_ArenaInitTime;
    public UILabel                  m_TimePointInitTime;
    public UILabel                  m_ActionPointInitTime;

    /// <summary>
    /// Shows the sum of the hero's five score parts. UpdateGearScore replays it from 0 each time it
    /// is called.
    /// </summary>
    public TweenCount               m_GearScore;

    public UILabel                  m_TitleLabel;

    /// <summary>
    /// The "new" marker sprites below are switched on and off by UpdateNewSprite from the content
    /// manager's notice flags. OnShowGuild and OnShowTerritory turn some of them off directly.
    /// </summary>
    public GameObject               m_AchieveNewSprite;

    public GameObject               m_CollectionNewSprite;

    public GameObject               m_SkillLearnNewSprite;

    public GameObject               m_GuildNewSprite;

    public GameObject               m_EventNewSprite;

    public GameObject               m_CashShopNewSprite;

    public GameObject               m_ChallengeNewSprite;

    public GameObject               m_DungeonNewSprite;

    public GameObject               m_ArenaNewSprite;

    public GameObject               m_MissionNewSprite;

    public GameObject               m_CommunityNewSprite;

    /// <summary>
    /// Button for each gated content. CheckContentsLimit treats element i-1 as the button for
    /// ECONTENTS_LIMIT_TYPE value i and reads values 1 to 20, so this array needs at least 20
    /// entries.
    /// </summary>
    public CButtonControl[]         m_ContentsBtn;

    /// <summary>
    /// Category tab buttons, parallel to m_Category. SelectCategory reads both with the same index,
    /// so m_Category must be at least as long as this array.
    /// </summary>
    public CButtonControl[]         m_CategoryBtn;

    /// <summary>
    /// Button group panels for each category. Only the panel at the selected index is left active.
    /// </summary>
    public GameObject[]             m_Category;

    /// <summary>
    /// Back button of the category view. It is shown only when SelectCategory highlighted an
    /// existing tab.
    /// </summary>
    public GameObject               m_BtnBack;

    /// <summary>
    /// Category tabs. Each value is used directly as an index into m_CategoryBtn and m_Category.
    /// MAX is a count and matches no tab.
    /// </summary>
    enum ECategoryBtn : int
    {
        Mission,
        Summon,
        Factory,
        Magic,
        Community,
        Blacksmith,

        MAX,
    };
    /// <summary>
    /// Last tab passed to SelectCategory. It is stored only and is not read back in the code shown
    /// here.
    /// </summary>
    ECategoryBtn                m_SelectCategory = ECategoryBtn.Mission;

    /// <summary>
    /// Clear leaves this button alone. OnActive turns it on each time the window is activated.
    /// </summary>
    public GameObject           m_GPGSBtn;

    /// <summary>
    /// Sub-screen shown now. HEROMENU means the main button grid. It is set by ShowMain and by
    /// every OnShow method, and reset to HEROMENU on deactivation.
    /// </summary>
    private EHEROMENUWIN_TYPE   m_Type = EHEROMENUWIN_TYPE.HEROMENU;

    /// <summary>
    /// Shared buffer. It is cleared before each use in PointInit and SetInitTime, which both run on
    /// the main thread, one after the other.
    /// </summary>
    StringBuilder               SB = new StringBuilder();

    UIPanel                     m_Panel;
    /// <summary>
    /// True while the preview model is shown. ShowModel refreshes equipment or animation only when
    /// this goes from false to true. HideModel clears it, so the next ShowModel refreshes again.
    /// </summary>
    bool                        m_bShowModel = false;
    /// <summary>
    /// Set by OnShowStore and OnShowWarehouse. It makes the back handlers take the store path and
    /// keeps OnActive from replacing a store layout with the main screen. Clear resets it.
    /// </summary>
    bool                        m_bShowStore = false;   //상점 보여지는지 유무.
    /// <summary>
    /// Tracks whether this window is registered in the window manager's display stack, so that add
    /// and pop calls stay paired.
    /// </summary>
    bool isOpenPopup = false;

    /// <summary>
    /// Highlight effect created for each content type by CreateBtnEff. It is reused by later checks
    /// and destroyed only by RemoveBtnEffAll on deactivation.
    /// </summary>
    Dictionary<ECONTENTS_LIMIT_TYPE, GameObject>m_BtnEffs = new Dictionary<ECONTENTS_LIMIT_TYPE, GameObject>();
    /// <summary>
    /// Screens left behind, one per OnShow call. Back handlers pop the top to learn where to
    /// return. ShowMain and deactivation empty it.
    /// </summary>
    Stack<EHEROMENUWIN_TYPE>    m_BeforeType = new Stack<EHEROMENUWIN_TYPE>();  //현재 창이 이전의 Type

    /// <summary>
    /// Both WinType and eWinType return the same m_Type value.
    /// </summary>
    public EHEROMENUWIN_TYPE WinType
    {
        get { return m_Type; }
    }

    public EHEROMENUWIN_TYPE eWinType
    {
        get { return m_Type; }
    }

    //----------------------------------------------------------------
    // Window function
    //----------------------------------------------------------------
    //----------------------------------------------------------------
    protected override void InitWindow()
    {
        // Caches the panel component on this window's object once, when the window is initialised.
        m_Panel = gameObject.GetComponent<UIPanel>();
    }

    //----------------------------------------------------------------
    public override void SetActiveWindow(bool bActive)
    {
        // Calls the base class first, then registers or removes the window in the manager's
        // display stack. The isOpenPopup guard means repeated activation adds only one entry and
        // repeated deactivation pops only once.
        base.SetActiveWindow(bActive);

        if (bActive)
        {
            if (!isOpenPopup)
            {
                isOpenPopup = true;
                Global.WindowMgr.AddDisplayWindow(EWINDOW_ID.HeroMenuWindow, this);
            }
        }
        else
        {
            if (isOpenPopup)
            {
                isOpenPopup = false;
                Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.HeroMenuWindow);
            }
        }
    }

    //----------------------------------------------------------------
    public override void OnActive(bool bActive)
    {
        // Runs the base class first, then handles camera, sub-window and model setup for the new
        // state.
        base.OnActive(bActive);

        // Stops the refill countdown on both activation and deactivation. Only the arena, dungeon
        // and challenge screens start it again, through SetPointInitTime.
        StopCoroutine("Coroutine_PointInitTime");

        // The camera action object may not exist yet, so the main UI flag is passed only when it
        // does.
        if (Global.CameraAction != null)
        {
            Global.CameraAction.SetMainUI(bActive);
        }

        if (bActive)
        {
            // The minimap camera is off while the menu is up. The deactivation branch turns it
            // back on.
            Global.MiniMap.EnableCamera(false);

            //최초에는 Sub창들을 닫아준다.
            EWINDOW_ID[] hideSystemWindows = new EWINDOW_ID[] { EWINDOW_ID.HeroMenuWindow, EWINDOW_ID.WingWindow, EWINDOW_ID.DungeonWindow, EWINDOW_ID.AlchemyWindow };
            // Hides the listed system windows before the menu builds its own screen. The list
            // includes this window's own ID, so an earlier display of it is hidden as well.
            Global.WindowMgr.HideSystemWindowbyArray(hideSystemWindows);

            Global.WindowMgr.HideWindow(EWINDOW_ID.NoticeAlarm);
            // Content locks and gear score are refreshed before the model and screen are built, so
            // the first frame shows current data.
            Global.ContentsMgr.CheckContentsLimit(false);
            UpdateGearScore();
            SetModel();

            // When OnShowStore or OnShowWarehouse has already set m_bShowStore, their layout is
            // kept. Otherwise the window opens on the main screen, or on the skill-learn exit
            // check if m_Type is SKILLLEARN.
            if (m_bShowStore == false)
            {
                OnShowMain();
            }

            GlobalUtill.GameObjectActive(m_GPGSBtn.gameObject, true);
        }
        else
        {
            Global.MiniMap.EnableCamera(true);
            // On deactivation the back history is dropped, the store flag is cleared and the
            // inventory window is destroyed. Clear then tears down the other sub-windows. m_Type
            // goes back to HEROMENU so that the next open starts clean.
            m_BeforeType.Clear();
            m_bShowStore = false;
            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.InventoryWindow);
            Clear();

            m_Type = EHEROMENUWIN_TYPE.HEROMENU;

            // Inside a dungeon, the dungeon window that activation hid is shown again if the
            // manager still has it.
            if (Global.InDungeonMgr.IsInDun)
            {
                CDungeonWindow dungeonWin = Global.WindowMgr.GetActiveWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
                if (null != dungeonWin)
                {
                    dungeonWin.SetActiveWindow(true);
                }
            }

            // The notice alarm hidden on activation is shown again only when the notice manager
            // reports alarms to show.
            if (Global.NoticeMgr.IsShowNoticeAlarms() == true)
            {
                Global.WindowMgr.ShowWindow(EWINDOW_ID.NoticeAlarm, true);
                Global.NoticeMgr.UpdateNoticeAlarm();
            }

            // Destroys every highlight effect made by CreateBtnEff and empties the cache. The next
            // CheckContentsLimit builds them again.
            RemoveBtnEffAll();
        }
    }

    //----------------------------------------------------------------
    public void SetModel()
    {
        // Builds the preview character's default look from the hero's gender, race, class, face
        // and hair. It casts the stored numeric fields to their enum types.
        Global.ViewCharacter.SetDefaultParts(
            (ECHARACTER_GENDER)Global.HERO.ObjectInfo.m_Gender,
            (ECHARACTER_RACE)Global.HERO.ObjectInfo.m_Race,
            (ECHARACTER_CLASS)Global.HERO.ObjectInfo.m_Class,
            Global.HERO.ObjectInfo.m_Face,
            Global.HERO.ObjectInfo.m_Hair
            );
    }

    //----------------------------------------------------------------
    public void UpdateNewSprite()
    {
        //업적 , 미션
        bool checkFlag = Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.ACHIEVE_SKILL);
        // The ACHIEVE_SKILL flag drives two markers, achievement and mission. Further down, the
        // GUILD flag likewise drives both the guild and the community marker.
        GlobalUtill.GameObjectActive(m_AchieveNewSprite, checkFlag);
        GlobalUtill.GameObjectActive(m_MissionNewSprite, checkFlag);

        //도감
        checkFlag = Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.COLLECTION);
        GlobalUtill.GameObjectActive(m_CollectionNewSprite, checkFlag);

        //스킬 배우기.
        checkFlag = Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.SKILL_BUTTON);
        GlobalUtill.GameObjectActive(m_SkillLearnNewSprite, checkFlag);

        //길드-
        checkFlag = Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.GUILD);
        GlobalUtill.GameObjectActive(m_GuildNewSprite, checkFlag);
        GlobalUtill.GameObjectActive(m_CommunityNewSprite, checkFlag);

        //캐쉬샵.
        checkFlag = Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.CASH_SHOP);
        GlobalUtill.GameObjectActive(m_CashShopNewSprite, checkFlag);

        //이벤트
        checkFlag = Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.EVENT);
        GlobalUtill.GameObjectActive(m_EventNewSprite, checkFlag);

        //도전.
        checkFlag = Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.CHALLENGE);
        GlobalUtill.GameObjectActive(m_ChallengeNewSprite, checkFlag);

        //던전.
        checkFlag = Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.DUNGEON);
        GlobalUtill.GameObjectActive(m_DungeonNewSprite, checkFlag);

        //아레나
        checkFlag = Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.ARENA);
        GlobalUtill.GameObjectActive(m_ArenaNewSprite, checkFlag);
    }

    //----------------------------------------------------------------
    public void ShowModel(Transform LeftTop, Transform RightBottom, bool UpdateEquip)
    {
        // Places the preview model in the rectangle between the two transforms, using the camera
        // that renders this window's layer. This runs on every call.
        Global.ViewCharacter.ShowModel(
            NGUITools.FindCameraForLayer(gameObject.layer),
            LeftTop,
            RightBottom);

        // The first call after the model was hidden either reapplies all equipment through
        // UpdateEquipment, which also sets the class animation, or only sets the class animation.
        // Later calls only move the model.
        if (m_bShowModel == false)
        {
            m_bShowModel = true;

            if (UpdateEquip)
            {
                UpdateEquipment(true);
            }
            else
            {
                Global.ViewCharacter.SetSelectAni((ECHARACTER_CLASS)Global.HERO.ObjectInfo.m_Class);
            }
        }
    }

    //----------------------------------------------------------------
    public void HideModel()
    {
        // Does nothing when no model is shown. Otherwise it hides the model, removes the pet model
        // and clears the flag.
        if (m_bShowModel)
        {
            Global.ViewCharacter.HideModel();
            Global.ViewCharacter.DeletePetModel();
            m_bShowModel = false;
        }
    }

    //----------------------------------------------------------------
    public void UpdateShowModel(bool bShow = true)
    {
        // Works only while the window is active. With bShow true, the rectangle is picked from
        // m_Type: pair 1 for HEROMENU, pair 2 for Bag or Wing. Any other type leaves the model as
        // it is.
        if (IsActive())
        {
            if (bShow == false)
            {
                HideModel();
            }
            else
            {
                if (m_Type == EHEROMENUWIN_TYPE.HEROMENU)
                {
                    // Because ShowModel refreshes only when the model was hidden, this does not
                    // reload equipment for a model that is already visible.
                    ShowModel(m_LeftTop1.transform, m_RightBottom1.transform, true);
                }

                if (m_Type == EHEROMENUWIN_TYPE.Bag || m_Type == EHEROMENUWIN_TYPE.Wing)
                {
                    ShowModel(m_LeftTop2.transform, m_RightBottom2.transform, true);
                }
            }
        }
    }

    //----------------------------------------------------------------
    public void UIReset(bool bUpdateViewModel, bool bWingAsync)
    {
        // Reapplies the preview equipment only when asked to and only on the screens that show the
        // model (Bag, HEROMENU, Wing). bWingAsync is passed on to AddWing.
        if (bUpdateViewModel)
        {
            if (m_Type == EHEROMENUWIN_TYPE.Bag || m_Type == EHEROMENUWIN_TYPE.HEROMENU || m_Type == EHEROMENUWIN_TYPE.Wing)
            {
                UpdateEquipment(bWingAsync);
            }
        }
    }

    //----------------------------------------------------------------
    public void UpdateEquipment(bool WingAsync = true)
    {
        // Needs a visible model and a hero. Otherwise it returns without touching the preview.
        if (m_bShowModel == false)
            return;

        if (Global.HERO == null)
            return;

        //모양 변경건 우선 정리.
        Global.ViewCharacter.SetCharacterOption(Global.HERO.ObjectState.GetCharacterOption());
        Global.ViewCharacter.ChangeItemEquip(Global.HERO.EquipItemInfo.ItemInfo);

        // Wing selection: an active, equipped hero wing is rebuilt on the preview only if the
        // preview has no wing or a different grade or costume. An unequipped hero wing is still
        // shown when it is a costume. Anything else removes the wing by passing NONE with grade
        // and costume 0.
        if (Global.HERO.Wing != null)
        {
            ushort Grade = Global.HERO.Wing.m_WingDef.Value.Grade;
            ushort CostumeID = Global.HERO.Wing.CostumeID;

            if (Global.HERO.Wing.IsActive && Global.HERO.Wing.State == EWING_STATE.EQUIP)
            {
                bool needChange = false;
                // Example: the hero wing has grade 3 and costume 12, the preview wing has grade 3
                // and costume 0. The costume IDs differ, so needChange is true.
                if (Global.ViewCharacter.Model.Wing != null && Global.ViewCharacter.Model.Wing.m_WingDef != null)
                {
                    if (Grade != Global.ViewCharacter.Model.Wing.m_WingDef.Value.Grade || CostumeID != Global.ViewCharacter.Model.Wing.CostumeID)
                        needChange = true;
                }
                else
                    needChange = true;

                if (needChange)
                {
                    // If a wing window exists and is active, its tab decides the result: the
                    // compose tab shows the grade without a costume, the costume tab shows both.
                    // Other tabs, or a wing window that exists but is not active, leave the
                    // preview unchanged. With no wing window, the wing is added with its costume.
                    CWingWindow WingWindow = Global.WindowMgr.GetActiveWindow<CWingWindow>(EWINDOW_ID.WingWindow);
                    if (null != WingWindow)
                    {
                        if (WingWindow.IsActive())
                        {
                            switch (WingWindow.WingTab)
                            {
                                case EWING_TAB_KIND.WING_COMPOSE: Global.ViewCharacter.AddWing(Global.HERO.Wing.State, Grade, 0, WingAsync); break;
                                case EWING_TAB_KIND.WING_COSTUME: Global.ViewCharacter.AddWing(Global.HERO.Wing.State, Grade, CostumeID, WingAsync); break;
                            }
                        }
                    }
                    else
                    {
                        Global.ViewCharacter.AddWing(Global.HERO.Wing.State, Grade, CostumeID, WingAsync);
                    }
                }
            }
            else
            {
                if (Global.HERO.Wing.IsCostume)
                    Global.ViewCharacter.AddWing(EWING_STATE.EQUIP, Grade, CostumeID, WingAsync);
                else
                    Global.ViewCharacter.AddWing(EWING_STATE.NONE, 0, 0, WingAsync);
            }
        }
        else
        {
            Global.ViewCharacter.AddWing(EWING_STATE.NONE, 0, 0, WingAsync);
        }

        // The class animation is reapplied last, after the parts and wing have changed.
        Global.ViewCharacter.SetSelectAni((ECHARACTER_CLASS)Global.HERO.ObjectInfo.m_Class);
    }


    //----------------------------------------------------------------
    public void UpdateEquipmentPreviewWing(bool Costume)
    {
        // Shows a wing the hero is only previewing. After removing the preview's costume ID, it
        // shows either the preview costume with grade 0 or the preview grade with costume 0.
        // WingAsync is left at AddWing's default. Global.ViewCharacter.Model.Wing must not be
        // null.
        if (Costume)
        {
            Global.ViewCharacter.Model.Wing.RemoveCostumeID();
            Global.ViewCharacter.AddWing(EWING_STATE.EQUIP, 0, Global.HERO.Wing.m_PreviewCostumeID);
        }
        else
        {
            Global.ViewCharacter.Model.Wing.RemoveCostumeID();
            Global.ViewCharacter.AddWing(EWING_STATE.EQUIP, Global.HERO.Wing.m_PreviewWingGrade, 0);
        }
    }

    //----------------------------------------------------------------
    public void UpdateEquipmentHelmetModel(bool Load)
    {
        // Needs the hero and its unit. Otherwise nothing changes.
        if (Global.HERO != null && Global.HERO.Unit != null)
        {
            // Load order: when COSTUME_HELMET is set, only the regular head item is used.
            // Otherwise the costume head item is used, and the regular head item only if there is
            // no costume head. The chosen item goes onto the preview, then onto the hero.
            if (Load)
            {
                if(Global.HERO.ObjectState.IsCharacterOptionFlag(global::ECHARACTER_OPTION.COSTUME_HELMET))
                {
                    if(Global.HERO.EquipItemInfo.ItemInfo[(int)global::EITEM_EQUIP.ITEM_EQUIP_HEAD] != null)
                    {
                        Global.ViewCharacter.ItemEquip(Global.HERO.EquipItemInfo.ItemInfo[(int)global::EITEM_EQUIP.ITEM_EQUIP_HEAD]);
                        // A non-null PartsInfo means the hero already has a model for that slot.
                        // It is removed before loading again. A null PartsInfo means the item is
                        // loaded directly.
                        if (Global.HERO.EquipItemInfo.ItemInfo[(int)global::EITEM_EQUIP.ITEM_EQUIP_HEAD].PartsInfo != null)
                        {
                            Global.HERO.ItemRemoveEquipModel(global::EITEM_EQUIP.ITEM_EQUIP_HEAD);
                            Global.HERO.ItemEquipLoadModel(global::EITEM_EQUIP.ITEM_EQUIP_HEAD);
                        }
                        else
                            Global.HERO.ItemEquipLoadModel(global::EITEM_EQUIP.ITEM_EQUIP_HEAD);
                    }
                }
                else if(Global.HERO.EquipItemInfo.ItemInfo[(int)global::EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD] != null)
                {
                    Global.ViewCharacter.ItemEquip(Global.HERO.EquipItemInfo.ItemInfo[(int)global::EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD]);
                    if (Global.HERO.EquipItemInfo.ItemInfo[(int)global::EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD].PartsInfo != null)
                    {
                        Global.HERO.ItemRemoveEquipModel(global::EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD);
                        Global.HERO.ItemEquipLoadModel(global::EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD);
                    }
                    else
                        Global.HERO.ItemEquipLoadModel(global::EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD);
                }
                else if(Global.HERO.EquipItemInfo.ItemInfo[(int)global::EITEM_EQUIP.ITEM_EQUIP_HEAD] != null)
                {
                    Global.ViewCharacter.ItemEquip(Global.HERO.EquipItemInfo.ItemInfo[(int)global::EITEM_EQUIP.ITEM_EQUIP_HEAD]);
                    if (Global.HERO.EquipItemInfo.ItemInfo[(int)global::EITEM_EQUIP.ITEM_EQUIP_HEAD].PartsInfo != null)
                    {
                        Global.HERO.ItemRemoveEquipModel(global::EITEM_EQUIP.ITEM_EQUIP_HEAD);
                        Global.HERO.ItemEquipLoadModel(global::EITEM_EQUIP.ITEM_EQUIP_HEAD);
                    }
                    else
                        Global.HERO.ItemEquipLoadModel(global::EITEM_EQUIP.ITEM_EQUIP_HEAD);
                }
            }
            else
            {
                // Unload: both the costume head and the regular head are removed from the preview.
                // The hero's own model is removed only for slots whose PartsInfo is not null.
                if (Global.HERO.EquipItemInfo.ItemInfo[(int)global::EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD] != null)
                {
                    Global.ViewCharacter.RemoveEquipmentModel(global::EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD);
                    if (Global.HERO.EquipItemInfo.ItemInfo[(int)global::EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD].PartsInfo != null)
                    {
                        Global.HERO.ItemRemoveEquipModel(global::EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD);
                    }
                }

                if (Global.HERO.EquipItemInfo.ItemInfo[(int)global::EITEM_EQUIP.ITEM_EQUIP_HEAD] != null)
                {
                    Global.ViewCharacter.RemoveEquipmentModel(global::EITEM_EQUIP.ITEM_EQUIP_HEAD);
                    if (Global.HERO.EquipItemInfo.ItemInfo[(int)global::EITEM_EQUIP.ITEM_EQUIP_HEAD].PartsInfo != null)
                    {
                        Global.HERO.ItemRemoveEquipModel(global::EITEM_EQUIP.ITEM_EQUIP_HEAD);
                    }
                }
            }
        }
    }

    //----------------------------------------------------------------
    public void UpdateCostumeEquipmentModel(global::ECHARACTER_OPTION ChangeChaOptionNoFlag)
    {
        // When the option flag is clear, the costume piece replaces the regular piece. When it is
        // set, the costume piece is removed and the regular piece comes back. The name RemoveEquip
        // is true in the first case.
        bool RemoveEquip = !Global.HERO.ObjectState.IsCharacterOptionFlag(ChangeChaOptionNoFlag);
        EITEM_EQUIP costumeEquipIndex;
        EITEM_EQUIP originalItemKind;

        // Maps the costume option to its costume slot and the matching regular slot. Options other
        // than these five log a warning and return before any hero check.
        switch(ChangeChaOptionNoFlag)
        {
            case ECHARACTER_OPTION.COSTUME_HELMET :
                costumeEquipIndex = EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD;
                originalItemKind = EITEM_EQUIP.ITEM_EQUIP_HEAD;
                break;
            case ECHARACTER_OPTION.COSTUME_THIGH :
                costumeEquipIndex = EITEM_EQUIP.EQUIP_THIGH_COSTUME;
                originalItemKind = EITEM_EQUIP.EQUIP_THIGH;
                break;
            case ECHARACTER_OPTION.COSTUME_BOOTS :
                costumeEquipIndex = EITEM_EQUIP.ITEM_EQUIP_COSTUME_FOOT;
                originalItemKind = EITEM_EQUIP.ITEM_EQUIP_FOOT;
                break;
            case ECHARACTER_OPTION.COSTUME_SHIELD :
                costumeEquipIndex = EITEM_EQUIP.ITEM_EQUIP_COSTUME_LWEAPON;
                originalItemKind = EITEM_EQUIP.ITEM_EQUIP_LWEAPON;
                break;
            case ECHARACTER_OPTION.COSTUME_GAUNTLET :
                costumeEquipIndex = EITEM_EQUIP.ITEM_EQUIP_COSTUME_HAND;
                originalItemKind = EITEM_EQUIP.ITEM_EQUIP_HAND;
                break;
            default:
                Debug.LogWarning("Out of Range");
                return;
        }

        if (Global.HERO == null || Global.HERO.Unit == null)
            return;

        //벗어야되면 코스튬아이템 벗고 일반아이템 걸치고 그렇지 않으면 코스튬아이템 걸치고 일단 일반아이템은 벗는다.
        if(RemoveEquip)
        {
            // The costume is shown only if the costume slot is equipped. The regular model is
            // removed from the preview and the hero first, but only if it is loaded.
            if(Global.HERO.EquipItemInfo.IsEquipment(costumeEquipIndex))
            {
                if(Global.HERO.EquipItemInfo.IsLoadModel(originalItemKind))
                {
                    Global.ViewCharacter.RemoveEquipmentModel(originalItemKind);
                    Global.HERO.ItemRemoveEquipModel(originalItemKind);
                }

                Global.ViewCharacter.ItemEquip(Global.HERO.EquipItemInfo.ItemInfo[(int)costumeEquipIndex]);
                Global.HERO.ItemEquipLoadModel(costumeEquipIndex);
            }
        }
        else
        {
            // Reverse path: the costume model is removed if loaded. The regular item is loaded
            // only when it is equipped and its PartsInfo is null, so a regular model that is
            // already loaded is not loaded twice.
            if(Global.HERO.EquipItemInfo.IsLoadModel(costumeEquipIndex))
            {
                Global.ViewCharacter.RemoveEquipmentModel(costumeEquipIndex);
                Global.HERO.ItemRemoveEquipModel(costumeEquipIndex);
            }

            if(Global.HERO.EquipItemInfo.IsEquipment(originalItemKind))
            {
                if(Global.HERO.EquipItemInfo.ItemInfo[(int)originalItemKind].PartsInfo == null)
                {
                    Global.ViewCharacter.ItemEquip(Global.HERO.EquipItemInfo.ItemInfo[(int)originalItemKind]);
                    Global.HERO.ItemEquipLoadModel(originalItemKind);
                }
            }
        }
    }

    //----------------------------------------------------------------
    public void UpdateModelViewEquipmentREF()
    {
        // Reads the hero wing straight away, so Global.HERO.Wing and its m_WingDef must hold
        // values when this is called.
        ushort Grade = Global.HERO.Wing.m_WingDef.Value.Grade;
        ushort CostumeID = Global.HERO.Wing.CostumeID;

        // Does nothing when the preview has no wing. A costume wing on the preview is always
        // removed and rebuilt. A plain wing is rebuilt only when its grade differs from the
        // hero's.
        if (Global.ViewCharacter.Model.Wing != null && Global.ViewCharacter.Model.Wing.m_WingDef != null)
        {
            if (Global.ViewCharacter.Model.Wing.IsCostume)
            {
                Global.ViewCharacter.Model.WingRemoveEquipREF();
                Global.ViewCharacter.AddWing(Global.HERO.Wing.State, Grade, CostumeID);
            }
            else
            {
                if (Grade != Global.ViewCharacter.Model.Wing.m_WingDef.Value.Grade)
                    Global.ViewCharacter.AddWing(Global.HERO.Wing.State, Grade, CostumeID);
            }
        }
    }

    //----------------------------------------------------------------
    public void OnDragChild(Vector2 Delta)
    {
        // Turns drag movement into rotation about the middle axis at -0.5 per unit. For example, a
        // drag of 40 to the right gives -20. Nothing happens while no preview model exists.
        if (Global.ViewCharacter.Model != null)
        {
            CBaseModelControl modelControl = Global.ViewCharacter.ModelUnit;
            CViewModel.SetModelRotation(ref modelControl, 0, Delta.x * -0.5f, 0);
        }
    }

    /// <summary>
    /// Reads the cap from the point definition. A cap of 0 or less means the cap depends on level,
    /// so it is looked up in the max-point table for the hero's level. The result is 0 when the
    /// definition or the hero is missing, or when the table has no row.
    /// </summary>
    long GetMaxPoint(EPOINT_TYPE Type)
    {
        long MaxPoint = 0;
        SPointDEF? def = IGlobal.DataMgr.GetPointDef(Type);
        if (def != null && Global.HERO != null)
        {
            MaxPoint = def.Value.MaxPoint;

            if (MaxPoint <= 0)
            {
                // Example: the definition gives 0, the hero is level 30, and the table row for
                // this type and level 30 gives 120. The result is 120.
                SMaxPoint? Point = IGlobal.DataMgr.GetMaxPointTable((ushort)Type, Global.HERO.ObjectInfo.m_Lev);
                if (Point != null)
                    MaxPoint = Point.Value.MaxPoint;
            }
        }

        return MaxPoint;
    }

    //----------------------------------------------------------------
    public void PointInit()
    {
        // Builds the display format for each capped counter: a number placeholder with group
        // separators, then a slash and the cap. A cap of 120 gives "{0:n0}/120". Clear calls this
        // method, so caps are recomputed on each screen change.
        SB.Clear();
        SB.Append("{0:n0}");

        SB.AppendFormat("/{0}", GetMaxPoint(EPOINT_TYPE.ACTION));
        m_ActionPoint.strFormat = SB.ToString();

        SB.Clear();
        SB.Append("{0:n0}");
        SB.AppendFormat("/{0}", GetMaxPoint(EPOINT_TYPE.ARENA));
        m_ArenaPoint.strFormat = SB.ToString();

        SB.Clear();
        SB.Append("{0:n0}");
        SB.AppendFormat("/{0}", GetMaxPoint(EPOINT_TYPE.ETOS));
        m_TimePoint.strFormat = SB.ToString();
    }

    private void SetPoint(TweenCountPoint Tween, double value)
    {
        // Starts the tween from the value shown now, not from the old target, so a new value
        // arriving mid-animation continues smoothly. Resetting before playing restarts the tween
        // even if it had finished.
        Tween.from = Tween.value;
        Tween.to = value;

        Tween.ResetToBeginning();
        Tween.PlayForward();
    }

    //----------------------------------------------------------------
    public void UpdatePoint(EPOINT_TYPE Type)
    {
        // Updates only the counter for the given type. ancient coin goes through UpdateItem
        // instead.
        if (Global.HERO == null)
            return;

        if (Type == EPOINT_TYPE.CASH)
            SetPoint(m_Cristal, Global.HERO.Money.GetCurrency(EPOINT_TYPE.CASH));

        if (Type == EPOINT_TYPE.GOLD)
            SetPoint(m_Gold, Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD));

        if (Type == EPOINT_TYPE.SKILL)
            SetPoint(m_SkillPoint, Global.HERO.Money.GetCurrency(EPOINT_TYPE.SKILL));

        if (Type == EPOINT_TYPE.IAN)
            SetPoint(m_IanPoint, Global.HERO.Money.GetCurrency(EPOINT_TYPE.IAN));

        if (Type == EPOINT_TYPE.ACTION)
            SetPoint(m_ActionPoint, Global.HERO.Money.GetCurrency(EPOINT_TYPE.ACTION));

        if (Type == EPOINT_TYPE.ARENA)
            SetPoint(m_ArenaPoint, Global.HERO.Money.GetCurrency(EPOINT_TYPE.ARENA));

        if (Type == EPOINT_TYPE.ETOS)
            SetPoint(m_TimePoint, Global.HERO.Money.GetCurrency(EPOINT_TYPE.ETOS));

        if (Type == EPOINT_TYPE.CHAOS)
            SetPoint(m_ChaosPoint, Global.HERO.Money.GetCurrency(EPOINT_TYPE.CHAOS));

        if (Type == EPOINT_TYPE.GUILD)
        {
            // A guild ID of 0 is treated as having no guild: the guild counter is hidden and its
            // value is not set.
            if (Global.GuildMgr.GuildId == 0)
            {
                if (m_GuildPoint.gameObject.activeSelf == true)
                    m_GuildPoint.gameObject.SetActive(false);
            }
            else
            {
                if (m_GuildPoint.gameObject.activeSelf == false)
                    m_GuildPoint.gameObject.SetActive(true);

                SetPoint(m_GuildPoint, Global.HERO.Money.GetCurrency(EPOINT_TYPE.GUILD));
            }
        }

        if (Type == EPOINT_TYPE.MILEAGE)
            SetPoint(m_MileagePoint, Global.HERO.Money.GetCurrency(EPOINT_TYPE.MILEAGE));
    }

    //----------------------------------------------------------------
    public void UpdateItem()
    {
        if (Global.HERO == null)
            return;

        // Ancient coins come from a different money accessor than the other currencies, so they
        // have their own update method.
        SetPoint(m_AncientCoin, Global.HERO.Money.GetAncientCoin());
    }

    //----------------------------------------------------------------
    public void UpdatePointAll()
    {
        if (Global.HERO == null)
            return;

        // Updates every counter except guild and mileage. Those are updated by type, through
        // UpdatePoint, on the screens that show them.
        SetPoint(m_Cristal, Global.HERO.Money.GetCurrency(EPOINT_TYPE.CASH));
        SetPoint(m_Gold, Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD));

        SetPoint(m_SkillPoint, Global.HERO.Money.GetCurrency(EPOINT_TYPE.SKILL));
        SetPoint(m_IanPoint, Global.HERO.Money.GetCurrency(EPOINT_TYPE.IAN));
        SetPoint(m_ActionPoint, Global.HERO.Money.GetCurrency(EPOINT_TYPE.ACTION));
        SetPoint(m_ArenaPoint, Global.HERO.Money.GetCurrency(EPOINT_TYPE.ARENA));
        SetPoint(m_ChaosPoint, Global.HERO.Money.GetCurrency(EPOINT_TYPE.CHAOS));

        SetPoint(m_AncientCoin, Global.HERO.Money.GetAncientCoin());

        SetPoint(m_TimePoint, Global.HERO.Money.GetCurrency(EPOINT_TYPE.ETOS));
    }

    //--------------------------------------------------------------------
    public void OnClickPoint(TweenCountPoint Tween)
    {
        // Each counter is matched by reference to its currency tooltip. Ancient coins show an
        // interface text tooltip instead. A tween that matches none of the fields does nothing.
        if(Tween == m_Cristal)
        {
            CCurrencyManager.ShowToolTip(EPOINT_TYPE.CASH);
        }
        else if(Tween == m_Gold)
        {
            CCurrencyManager.ShowToolTip(EPOINT_TYPE.GOLD);
        }
        else if(Tween == m_SkillPoint)
        {
            CCurrencyManager.ShowToolTip(EPOINT_TYPE.SKILL);
        }
        else if(Tween == m_IanPoint)
        {
            CCurrencyManager.ShowToolTip(EPOINT_TYPE.IAN);
        }
        else if(Tween == m_ActionPoint)
        {
            CCurrencyManager.ShowToolTip(EPOINT_TYPE.ACTION);
        }
        else if(Tween == m_ArenaPoint)
        {
            CCurrencyManager.ShowToolTip(EPOINT_TYPE.ARENA);
        }
        else if(Tween == m_ChaosPoint)
        {
            CCurrencyManager.ShowToolTip(EPOINT_TYPE.CHAOS);
        }
        else if(Tween == m_AncientCoin)
        {
            CGameToolTip.Show(IGlobal.DataMgr.GetInterFaceText(1160), true);
        }
        else if (Tween == m_GuildPoint)
        {
            CCurrencyManager.ShowToolTip(EPOINT_TYPE.GUILD);
        }

        else if (Tween == m_MileagePoint)
        {
            CCurrencyManager.ShowToolTip(EPOINT_TYPE.MILEAGE);
        }

        else if (Tween == m_TimePoint)
        {
            CCurrencyManager.ShowToolTip(EPOINT_TYPE.ETOS);
        }
    }

    //----------------------------------------------------------------
    public void OnClickAddPoint(TweenCountPoint Tween)
    {
        if(Tween == m_Cristal)
        {
            // While the event screen is open and the attendance manager's IsRecv is true, the
            // crystal shop is blocked and two notices are shown instead. The same check guards
            // OnShowPost, OnShowGameOption and the back button on the event screen.
            if(m_Type == EHEROMENUWIN_TYPE.Event && Global.AttendanceMgr.IsRecv())
            {
                Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(8800));
                Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(8801));
                return;
            }

            OnShowCashShopbyCategory(ECASHSHOP_TYPE.ALL, ECASHSHOP_CATEGORY_TYPE.ALL);
        }
        else if(
            Tween == m_ActionPoint
            || Tween == m_ArenaPoint
            || Tween == m_TimePoint
            || Tween == m_IanPoint)
        {
            // The action, arena, time and Ian counters all open the currency section of the shop,
            // using the category from GlobalLocal. Gold, skill, chaos, guild and ancient coin have
            // no shop link here.
            OnShowCashShopbyCategory(ECASHSHOP_TYPE.CURRENCY, GlobalLocal.PointCashshopCategory);
        }
        else if(Tween == m_MileagePoint)
        {
            OnShowCashShopbyCategory(ECASHSHOP_TYPE.LIMIT, ECASHSHOP_CATEGORY_TYPE.LIMIT_ALL);
        }
    }

    //--------------------------------------------------------------------
    public void UpdateGearScore()
    {
        if (Global.HERO == null)
            return;

        // Adds the level, skill, item, astra and wing scores as uint. For example,
        // 100+200+300+50+25 gives 675. The counter then counts up from 0 to that sum.
        uint GearScore = Global.HERO.ObjectStatus.LevScore + Global.HERO.ObjectStatus.SkillScore + Global.HERO.ObjectStatus.ItemScore + Global.HERO.ObjectStatus.AstraScore + Global.HERO.ObjectStatus.WingScore;
        m_GearScore.from = 0;
        m_GearScore.ResetToBeginning();
        m_GearScore.to = GearScore;
        m_GearScore.PlayForward();
    }

    //----------------------------------------------------------------
    public void Clear()
    {
        // Resets the menu to the baseline that every screen builds on: model hidden, backdrop off,
        // button grid on, sub-windows closed or destroyed, all view cameras off, only crystal and
        // gold counters shown, store flag cleared. It does not touch m_Type or m_BeforeType.
        HideModel();
        GlobalUtill.GameObjectActive(m_MainBack, false);
        GlobalUtill.GameObjectActive(m_MainMenuBts, true);

        // The inventory window is only deactivated here, not destroyed. OnActive destroys it when
        // the menu closes.
        CInventoryWindow inventoryWin = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
        if (inventoryWin != null && inventoryWin.IsActive())
            inventoryWin.SetActiveWindow(false);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.WingWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.TerritoryWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.TransformWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.MailBoxWIndow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.SkilllearnWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.AstraWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.AchieveWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.QuestWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.RankWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.MonsterCollectWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.MakingWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.AlchemyWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.DungeonEnterWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.HeroStatusWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.NpcStoreWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.ItemWorkshopWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.Mission);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.EquipmentWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.GuildWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.GameOptionWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.MessengerWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.ArenaWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.ShopWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.EventWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.WarehouseWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.MonsterCollectWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.PetWindow);

        ViewCamera1.SetActive(false);
        ViewCamera2.SetActive(false);
        ViewCamera3.SetActive(false);

        // Crystal and gold stay visible on every screen. Each OnShow method turns on any other
        // counter it needs after calling Clear.
        m_Cristal.gameObject.SetActive(true);
        m_Gold.gameObject.SetActive(true);
        m_IanPoint.gameObject.SetActive(false);
        m_SkillPoint.gameObject.SetActive(false);
        m_ActionPoint.gameObject.SetActive(false);
        m_ArenaPoint.gameObject.SetActive(false);
        m_ChaosPoint.gameObject.SetActive(false);
        m_AncientCoin.gameObject.SetActive(false);

        m_GuildPoint.gameObject.SetActive(false);
        m_MileagePoint.gameObject.SetActive(false);
        m_TimePoint.gameObject.SetActive(false);

        Global.ItemMgr.HideToolTip();
        m_bShowStore = false;

        // Notice flags are checked again, and the counter formats are rebuilt, because the cap can
        // change with the hero's level.
        Global.ContentsMgr.CheckNoticContents();
        PointInit();
    }

    //----------------------------------------------------------------
    public void SetMainBack(bool bMainBack, bool bMainMenuBts = false)
    {
        // Sets both roots together. The default leaves the button grid hidden whenever the
        // backdrop is shown.
        GlobalUtill.GameObjectActive(m_MainBack,    bMainBack);
        GlobalUtill.GameObjectActive(m_MainMenuBts, bMainMenuBts);
    }

    //----------------------------------------------------------------
    public void OnShowMain()
    {
        // Leaving the skill-learn screen can first need the user to confirm pending changes. Every
        // other type goes straight to ShowMain.
        switch (m_Type)
        {
            case EHEROMENUWIN_TYPE.SKILLLEARN:
                ShowSkillToMain();
                break;

            default:
                ShowMain();
                break;
        }
    }
    /////////////////////////////////////////////////
    //스킬배우기 UI체크 창.
    private void ShowSkillToMain()
    {
        // If the skill-learn window is active with its built-in panel open, an OK/Cancel box asks
        // first. OK applies the built-in change through OnBtnBuiltinOk. Either answer then goes to
        // ShowMain. In every other case ShowMain runs at once.
        CSkilllearnWindow SkillLearnWin = Global.WindowMgr.GetActiveWindow<CSkilllearnWindow>(EWINDOW_ID.SkilllearnWindow);
        if (null != SkillLearnWin)
        {
            if (SkillLearnWin.IsActive())
            {
                if (SkillLearnWin.m_SkillBuiltIn.activeSelf)
                {
                    Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(1050),
                        EMSG_BOX_STYLE.OK_CANCEL, this, delegate(bool bResult)
                    {
                        if (bResult)
                        {
                            SkillLearnWin.OnBtnBuiltinOk();
                        }
                        ShowMain();
                    }
                    );
                }
                else
                {
                    ShowMain();
                }
            }
            else
            {
                ShowMain();
            }
        }
        else
        {
            ShowMain();
        }
    }

    //메인화면으로 돌아온다.
    private void ShowMain()
    {
        // Clear hides the model, so the ShowModel call below sees m_bShowModel false and reloads
        // all equipment. The back history is emptied because the main screen is the root.
        Clear();
        m_BeforeType.Clear();
        m_Type = EHEROMENUWIN_TYPE.HEROMENU;
        ViewCamera1.SetActive(true);

        ShowModel(m_LeftTop1.transform, m_RightBottom1.transform, true);

        UpdatePointAll();
        // The content buttons are refreshed here because UpdateContentsLimit only acts while
        // m_Type is HEROMENU.
        CheckContentsLimit();
        m_IanPoint.gameObject.SetActive(GlobalLocal.UseIanPoint);
        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(801);
    }

    //----------------------------------------------------------------
    public override bool AndroidBackBtn()
    {
        // Returns false only on the two paths that deactivate this window: popping HEROMENU from
        // the store history, or pressing back on the main screen. Every other path, including an
        // empty history, returns true and leaves the window open.
        if (m_bShowStore)
        {
            if (m_BeforeType.Count == 0)
            {
                return true; // 그 상점에서 얻은 이전 화면값이 0이면 그대로 유지해야 됨.
            }

            // In the store path the store window handles going back through OnHeroMenuBack, given
            // the type that was popped. An unlisted type falls back to the main screen.
            EHEROMENUWIN_TYPE beforetype = m_BeforeType.Pop();

            if (beforetype == EHEROMENUWIN_TYPE.HEROMENU)
            {
                SetActiveWindow(false);

                if (Global.GameMgr.m_GuideData != null)
                    Global.WindowMgr.ActiveWindow(EWINDOW_ID.GuideWindow, true);

                return false;
            }

            switch (m_Type)
            {
                //개별 상점.
                case EHEROMENUWIN_TYPE.Store:
                    BackCallBack(EWINDOW_ID.NpcStoreWindow, beforetype);
                    break;

                case EHEROMENUWIN_TYPE.Warehouse:
                    BackCallBack(EWINDOW_ID.WarehouseWindow, beforetype);
                    break;

                default:
                    OnShowMain();
                    break;
            }
            return true;
        }

        if (m_Type == EHEROMENUWIN_TYPE.HEROMENU)
        {
            SetActiveWindow(false);

            if (Global.GameMgr.m_GuideData != null)
                Global.WindowMgr.ActiveWindow(EWINDOW_ID.GuideWindow, true);

            return false;
        }

        // On the event screen, back is refused while IsRecv is true. Otherwise it returns to the
        // main screen without touching the history.
        if (m_Type == EHEROMENUWIN_TYPE.Event)
        {
            if (Global.AttendanceMgr.IsRecv())
            {
                Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(8800));
                Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(8801));
            }
            else
            {
                OnShowMain();
            }
        }
        else
        {
            if (m_BeforeType.Count == 0)
            {
                return true; // 그 상점에서 얻은 이전 화면값이 0이면 그대로 유지해야 됨.
            }

            // The popped type tells the owning window which screen it came from. The workshop
            // modes listed share one owning window, ItemWorkshopWindow.
            EHEROMENUWIN_TYPE beforetype = m_BeforeType.Pop();

            switch (m_Type)
            {
                case EHEROMENUWIN_TYPE.SMELTING:
                case EHEROMENUWIN_TYPE.Craft:
                case EHEROMENUWIN_TYPE.Polishing:
                case EHEROMENUWIN_TYPE.Decompose:
                case EHEROMENUWIN_TYPE.Descent:
                    BackCallBack(EWINDOW_ID.ItemWorkshopWindow, beforetype);
                    break;
                case EHEROMENUWIN_TYPE.Arena:
                    BackCallBack(EWINDOW_ID.ArenaWindow, beforetype);
                    break;
                case EHEROMENUWIN_TYPE.Dungeon:
                    BackCallBack(EWINDOW_ID.DungeonEnterWindow, beforetype);
                    break;
                case EHEROMENUWIN_TYPE.Territory:
                    BackCallBack(EWINDOW_ID.TerritoryWindow, beforetype);
                    break;

                default:
                    OnShowMain();
                    break;
            }
        }
        return true;
    }
    //----------------------------------------------------------------
    public void OnBack()
    {
        /// 상점들을 제일 먼저 체크.
        if (m_bShowStore)
        {
            // Same routing as AndroidBackBtn, but with no return value. The store path returns
            // quietly when the history is empty.
            if (m_BeforeType.Count == 0)
            {
                return;
            }

            EHEROMENUWIN_TYPE beforetype = m_BeforeType.Pop();

            if (beforetype == EHEROMENUWIN_TYPE.HEROMENU)
            {
                SetActiveWindow(false);

                if (Global.GameMgr.m_GuideData != null)
                    Global.WindowMgr.ActiveWindow(EWINDOW_ID.GuideWindow, true);
            }
            else
            {
                switch (m_Type)
                {
                    //개별 상점.
                    case EHEROMENUWIN_TYPE.Store:
                        BackCallBack(EWINDOW_ID.NpcStoreWindow, beforetype);
                        break;

                    case EHEROMENUWIN_TYPE.Warehouse:
                        BackCallBack(EWINDOW_ID.WarehouseWindow, beforetype);
                        break;

                    default:
                        OnShowMain();
                        break;
                }
            }
        }
        //최초 HeroMainWindow일 경우.
        else if (m_Type == EHEROMENUWIN_TYPE.HEROMENU)
        {
            SetActiveWindow(false);

            if (Global.GameMgr.m_GuideData != null)
                Global.WindowMgr.ActiveWindow(EWINDOW_ID.GuideWindow, true);
        }
        //그 외 의 경우.
        else
        {
            // With an empty history on a sub-screen, the window only leaves the display stack, if
            // it is registered there. It stays on the current screen.
            if (m_BeforeType.Count == 0)
            {
                if (isOpenPopup)
                {
                    isOpenPopup = false;
                    Global.WindowMgr.PopDisplayStack(false);
                }
                return;
            }

            EHEROMENUWIN_TYPE beforetype =m_BeforeType.Pop();

            // Unlike AndroidBackBtn, this list also sends Reforge to the workshop window, and the
            // event screen has no attendance check here.
            switch (m_Type)
            {
                case EHEROMENUWIN_TYPE.SMELTING:
                case EHEROMENUWIN_TYPE.Reforge:
                case EHEROMENUWIN_TYPE.Craft:
                case EHEROMENUWIN_TYPE.Polishing:
                case EHEROMENUWIN_TYPE.Decompose:
                case EHEROMENUWIN_TYPE.Descent:
                    BackCallBack(EWINDOW_ID.ItemWorkshopWindow, beforetype);
                    break;

                case EHEROMENUWIN_TYPE.Arena:
                    BackCallBack(EWINDOW_ID.ArenaWindow, beforetype);
                    break;

                case EHEROMENUWIN_TYPE.Dungeon:
                    BackCallBack(EWINDOW_ID.DungeonEnterWindow, beforetype);
                    break;

                case EHEROMENUWIN_TYPE.Territory:
                    BackCallBack(EWINDOW_ID.TerritoryWindow, beforetype);
                    break;

                default:
                    OnShowMain();
                    break;
            }
        }
    }

    //--------------------------------------------------------------------
    private void BackCallBack(EWINDOW_ID ID, EHEROMENUWIN_TYPE BeforType)
    {
        // Control passes to the window that owns the screen, through its OnHeroMenuBack, with the
        // type that was popped. If that window is missing or inactive, nothing happens, but the
        // type has already been popped.
        CWindow beforeWindow = Global.WindowMgr.GetActiveWindow<CWindow>(ID);
        if (beforeWindow != null && beforeWindow.IsActive() == true)
        {
            beforeWindow.OnHeroMenuBack(this, BeforType);
        }
    }

    //--------------------------------------------------------------------
    public void PopBeforeStack()
    {
        // Drops the newest history entry and does nothing when the history is empty.
        if (m_BeforeType.Count != 0)
        {
            m_BeforeType.Pop();
        }
    }

    //--------------------------------------------------------------------
    public void PushBeforStack(EHEROMENUWIN_TYPE Type)
    {
        // Pushes the current m_Type. Callers run it before they change m_Type, so the stack holds
        // the screen being left. For example, going from the main screen to Bag pushes HEROMENU.
        m_BeforeType.Push(m_Type);
    }


    //----------------------------------------------------------------
    public void ShowBag(bool ModelUpateEquip)
    {
        // Order matters here: Clear first, then push the old type, then set Bag. The model is
        // shown before the windows are fetched, so it stays visible even if a fetch below fails
        // and returns early.
        Clear();

        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.Bag;
        ViewCamera2.SetActive(true);
        SetMainBack(true);
        ShowModel(m_LeftTop2.transform, m_RightBottom2.transform, ModelUpateEquip);

        // The equipment and hero status windows are only fetched and null-checked here. Any null
        // logs an error and stops before the title is set.
        CEquipmentWindow equipmentWin = Global.WindowMgr.GetDynamicWindow<CEquipmentWindow>(EWINDOW_ID.EquipmentWindow);
        if (equipmentWin == null)
        {
            Debug.LogError("EquipmentWindow == null");
            return;
        }

        CInventoryWindow inventoryWin = Global.WindowMgr.GetDynamicWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
        if (inventoryWin == null)
        {
            Debug.LogError("InventoryWindow == null");
            return;
        }

        // The inventory opens in USE mode on the bag screen. Stores use NO_USE, the warehouse uses
        // WAREHOUSE and alchemy uses INVEN_DUNGEON.
        inventoryWin.SetActiveWindow(true, EINVENTORY_MODE.USE);

        CHeroStatusWindow heroStatusWin = Global.WindowMgr.GetDynamicWindow<CHeroStatusWindow>(EWINDOW_ID.HeroStatusWindow);
        if (heroStatusWin == null)
        {
            Debug.LogError("HeroStatusWindow == null");
            return;
        }

        m_IanPoint.gameObject.SetActive(GlobalLocal.UseIanPoint);
        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(911);
    }

    //----------------------------------------------------------------
    public void OnShowBag()
    {
        // A button press always asks for the equipment to be updated when the model appears.
        ShowBag(true);
    }

    //----------------------------------------------------------------
    public void OnShowSkillLearn()
    {
        // The skill point counter is turned on after Clear, because Clear hides it.
        Clear();
        SetMainBack(true);


        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.SKILLLEARN;
        m_SkillPoint.gameObject.SetActive(true);

        CSkilllearnWindow SkillLearnWin = Global.WindowMgr.GetDynamicWindow<CSkilllearnWindow>(EWINDOW_ID.SkilllearnWindow);
        if (SkillLearnWin == null)
        {
            Debug.LogError("SkilllearnWindow == null");
            return;
        }
        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(912);
    }

    //----------------------------------------------------------------
    public void OnShowEnhanced()
    {
        // The content gate runs before Clear. If the content is locked, the check handles the
        // response (this window is passed to it) and the current screen stays as it is.
        if (!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.SMELTING, true, this))
            return;

        Clear();
        SetMainBack(true);

        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.Enhanced;

        // The workshop window is fetched, activated if needed, and switched to a mode. The history
        // and type are already set by then, so a missing window leaves the menu on an empty
        // Enhanced screen.
        CItemWorkshopWindow itemWorkshopWin = Global.WindowMgr.GetDynamicWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (itemWorkshopWin == null)
            return;

        if (itemWorkshopWin.IsActive() == false)
            itemWorkshopWin.SetActiveWindow(true);

        itemWorkshopWin.OnSetEnhanced();

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(202);
    }

    //----------------------------------------------------------------
    public void OnShowReforge()
    {
        // Same sequence as the enhance screen, with the reforge gate and mode.
        if (!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.REFORGE, true, this))
            return;

        Clear();
        SetMainBack(true);

        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.Reforge;

        CItemWorkshopWindow itemWorkshopWin = Global.WindowMgr.GetDynamicWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (itemWorkshopWin == null)
            return;

        if (itemWorkshopWin.IsActive() == false)
            itemWorkshopWin.SetActiveWindow(true);

        itemWorkshopWin.OnSetReforge();

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(300);
    }

    //----------------------------------------------------------------
    public void OnShowCraft()
    {
        // Same sequence as the enhance screen, with the craft gate and mode.
        if (!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.CRAFT, true, this))
            return;

        Clear();
        SetMainBack(true);

        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.Craft;

        CItemWorkshopWindow itemWorkshopWin = Global.WindowMgr.GetDynamicWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (itemWorkshopWin == null)
            return;

        if (itemWorkshopWin.IsActive() == false)
            itemWorkshopWin.SetActiveWindow(true);

        itemWorkshopWin.OnSetCraft();

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(400);
    }

    //----------------------------------------------------------------
    public void OnShowPolishing()
    {
        // Same sequence as the enhance screen, with the polishing gate and mode.
        if (!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.POLISHING, true, this))
            return;

        Clear();
        SetMainBack(true);

        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.Polishing;

        CItemWorkshopWindow itemWorkshopWin = Global.WindowMgr.GetDynamicWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (itemWorkshopWin == null)
            return;

        if (itemWorkshopWin.IsActive() == false)
            itemWorkshopWin.SetActiveWindow(true);

        itemWorkshopWin.OnSetPolishing();

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(330);
    }

    //----------------------------------------------------------------
    public void OnShowDecompose()
    {
        // Same sequence as the enhance screen, with the decompose gate and mode.
        if (!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.DECOMPOSE, true, this))
            return;

        Clear();
        SetMainBack(true);

        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.Decompose;

        CItemWorkshopWindow itemWorkshopWin = Global.WindowMgr.GetDynamicWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (itemWorkshopWin == null)
            return;

        if (itemWorkshopWin.IsActive() == false)
            itemWorkshopWin.SetActiveWindow(true);

        itemWorkshopWin.OnSetDecompose();

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(929);
    }

    //----------------------------------------------------------------
    public void OnShowDescent()
    {
        // Same sequence as the enhance screen, with the descent gate and mode.
        if (!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.DESCENT, true, this))
            return;

        Clear();
        SetMainBack(true);

        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.Descent;

        CItemWorkshopWindow itemWorkshopWin = Global.WindowMgr.GetDynamicWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (itemWorkshopWin == null)
            return;

        if (itemWorkshopWin.IsActive() == false)
            itemWorkshopWin.SetActiveWindow(true);

        itemWorkshopWin.OnSetDescent();

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(932);
    }

    //----------------------------------------------------------------
    public void OnShowQuest()
    {
        // Screen without a content gate: reset, push history, set type, show backdrop. The dynamic
        // window is then fetched only to check it exists before the title is set.
        Clear();

        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.Quest;
        SetMainBack(true);

        CQuestWindow Window = Global.WindowMgr.GetDynamicWindow<CQuestWindow>(EWINDOW_ID.QuestWindow);
        if (Window == null)
        {
            Debug.LogError("QuestWindow == null");
            return;
        }

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(919);
    }

    //----------------------------------------------------------------
    public void OnShowRank()
    {
        // Same pattern as the quest screen, for the rank window.
        Clear();

        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.Rank;
        SetMainBack(true);

        CRankWindow Window = Global.WindowMgr.GetDynamicWindow<CRankWindow>(EWINDOW_ID.RankWindow);
        if (Window == null)
        {
            Debug.LogError("QuestWindow == null");
            return;
        }

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(935);
    }

    //----------------------------------------------------------------
    public void OnShowMonsterCollect()
    {
        // Gated by STATISTICS. The type stored in m_Type is Rank, so the back handlers treat this
        // screen like the rank screen.
        if (!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.STATISTICS, true, this))
            return;

        Clear();

        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.Rank;
        SetMainBack(true);

        CMonsterCollectWindow Window = Global.WindowMgr.GetDynamicWindow<CMonsterCollectWindow>(EWINDOW_ID.MonsterCollectWindow);
        if (Window == null)
        {
            Debug.LogError("MonsterCollectWindow == null");
            return;
        }

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(842);
    }
    //----------------------------------------------------------------
    public void OnShowGuild()
    {
        if (!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.GUILD, true, this))
            return;

        // Gated by GUILD. Both branches of the guild ID check hide the guild counter.
        Clear();

        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.Guild;
        SetMainBack(true);

        if (Global.GuildMgr.GuildId == 0)
        {
            m_GuildPoint.gameObject.SetActive(false);
        }
        else
        {
            m_GuildPoint.gameObject.SetActive(false);
        }

        CGuildWindow Window = Global.WindowMgr.GetDynamicWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
        if (Window == null)
        {
            Debug.LogError("AstraWindow == null");
            return;
        }

        // Opening the guild screen turns off both the guild and community markers and clears the
        // guild manager's NewWait flag.
        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(923);
        GlobalUtill.GameObjectActive(m_GuildNewSprite, false);
        GlobalUtill.GameObjectActive(m_CommunityNewSprite, false);

        Global.GuildMgr.NewWait = false;
    }
    //----------------------------------------------------------------
    public void OnShowCraftCostume()
    {
        // Same sequence as the enhance screen, with the costume craft gate and mode.
        if (!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.COSTUME_CRAFT, true, this))
            return;

        Clear();
        SetMainBack(true);

        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.CraftCosume;

        CItemWorkshopWindow itemWorkshopWin = Global.WindowMgr.GetDynamicWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (itemWorkshopWin == null)
            return;

        if (itemWorkshopWin.IsActive() == false)
            itemWorkshopWin.SetActiveWindow(true);

        itemWorkshopWin.OnSetCraftCostume();

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(938);
    }

    //----------------------------------------------------------------
    public void OnShowExtract()
    {
        // Same sequence as the enhance screen, with the costume extract gate and mode.
        if (!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.COSTUME_EXTRACT, true, this))
            return;

        Clear();
        SetMainBack(true);

        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.Extract;

        CItemWorkshopWindow itemWorkshopWin = Global.WindowMgr.GetDynamicWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (itemWorkshopWin == null)
            return;

        if (itemWorkshopWin.IsActive() == false)
            itemWorkshopWin.SetActiveWindow(true);

        itemWorkshopWin.OnSetExtract();

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(937);
    }

    //----------------------------------------------------------------
    public void OnShowPost()
    {
        // The mail screen cannot be opened from the event screen while IsRecv is true.
        if (m_Type == EHEROMENUWIN_TYPE.Event)
        {
            if (Global.AttendanceMgr.IsRecv())
            {
                Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(8800));
                Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(8801));
                return;
            }
        }

        // If the mail window is already active, the call returns before Clear, so the open mailbox
        // is not torn down and rebuilt.
        CMailBoxWindow mailWin = Global.WindowMgr.GetActiveWindow<CMailBoxWindow>(EWINDOW_ID.MailBoxWIndow);
        if (null != mailWin && mailWin.IsActive())
        {
            return;
        }

        Clear();

        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.Post;
        SetMainBack(true);

        CMailBoxWindow Window = Global.WindowMgr.GetDynamicWindow<CMailBoxWindow>(EWINDOW_ID.MailBoxWIndow);
        if (Window == null)
        {
            Debug.LogError("MailBoxWindow == null");
            return;
        }

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(917);
    }

    //----------------------------------------------------------------
    public void OnShowAchieve()
    {
        Clear();

        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.Achieve;
        SetMainBack(true);

        CAchieveWindow Window = Global.WindowMgr.GetDynamicWindow<CAchieveWindow>(EWINDOW_ID.AchieveWindow);
        if (Window == null)
        {
            Debug.LogError("AchieveWindow == null");
            return;
        }

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(918);
    }


    //----------------------------------------------------------------
    public void OnShowArena()
    {
        // Checks run in order: content gate, inside a dungeon, pending PvP request, matchmaking,
        // arena active. The first one that fails shows its message and stops.
        if (!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.ARENA, true, this))
            return;

        if (Global.InDungeonMgr.IsInDun)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(419), EMSG_BOX_STYLE.OK, this);
            return;
        }

        if (Global.InDungeonMgr.Pvp.IsPvpRequest)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(434), EMSG_BOX_STYLE.OK, this);
            return;
        }

        if (Global.InDungeonMgr.IsMatching)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(418), EMSG_BOX_STYLE.OK, this);
            return;
        }

        if (Global.InDungeonMgr.Arena.IsActiveArena == false)
        {
            //시간을 체크한다.
            float LifeTime = Global.InDungeonMgr.Arena.ArenaLifeTime - (Time.time - Global.InDungeonMgr.Arena.ArenaLifeStartTime);
            if (LifeTime > 0)
            {
                Global.WindowMgr.CreateMsgBoxTime(IGlobal.DataMgr.GetInterFaceText(747), LifeTime, this, null);
            }
            else
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(748), EMSG_BOX_STYLE.OK, this);
            return;
        }

        Clear();

        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.Arena;
        SetMainBack(true);

        CArenaWindow Window = Global.WindowMgr.GetDynamicWindow<CArenaWindow>(EWINDOW_ID.ArenaWindow);
        if (Window == null)
        {
            Debug.LogError("ArenaWindow == null");
            return;
        }

        // Shows the arena counter and starts the refill countdown coroutine.
        m_ArenaPoint.gameObject.SetActive(true);
        SetPointInitTime(EPOINT_TYPE.ARENA);
        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(908);
    }

    //----------------------------------------------------------------
    public void OnShowDungeon()
    {
        if (!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.INDUNGEON, true, this))
            return;

        if (Global.InDungeonMgr.IsInDun)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(419), EMSG_BOX_STYLE.OK, this);
            return;
        }

        if (Global.InDungeonMgr.Pvp.IsPvpRequest)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(434), EMSG_BOX_STYLE.OK, this);
            return;
        }

        // While matchmaking, entering the dungeon screen is allowed only if the dungeon being
        // matched is of type INFINITE, TEAMPLEY or PVP. Other types show message 417. If the
        // definition cannot be found, the check is skipped.
        if (Global.InDungeonMgr.IsMatching)
        {
            SIndunDEF? indundef = IGlobal.DataMgr.GetIndunDef(Global.InDungeonMgr.m_MatchingInDunId);
            if(indundef != null)
            {
                if (indundef.Value.Type != (uint)global::EDUNGEON_TYPE.INFINITE
                    && indundef.Value.Type != (uint)global::EDUNGEON_TYPE.TEAMPLEY
                    && indundef.Value.Type != (uint)global::EDUNGEON_TYPE.PVP)
                {
                    Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(417), EMSG_BOX_STYLE.OK, this);
                    return;
                }
            }
        }

        // A network lock on dungeon traffic stops the call silently, before any UI changes.
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON))
            return;

        Clear();

        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.Dungeon;
        SetMainBack(true);

        CDungeonEnterWindow Window = Global.WindowMgr.GetDynamicWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
        if (Window == null)
        {
            Debug.LogError("DungeonEnterWindow == null");
            return;
        }
        Window.SetDungeonMode();

        // Starts the countdown loop. It updates only counters whose tween object is active, and
        // Clear has just hidden the action counter.
        SetPointInitTime(EPOINT_TYPE.ACTION);
        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(924);
    }

    //----------------------------------------------------------------
    public void OnShowStore(ENPCSTORE_TYPE eType = ENPCSTORE_TYPE.ENPCSTORE_TYPE_NPC)
    {
        Clear();

        PushBeforStack(m_Type);
        m_bShowStore = true;

        //ui를 맞추기 위해서.
        SetMainBack(true);

        CInventoryWindow inventoryWin = Global.WindowMgr.GetDynamicWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
        if (inventoryWin == null)
        {
            Debug.LogError("InventoryWindow == null");
            return;
        }
        inventoryWin.SetActiveWindow(true, EINVENTORY_MODE.NO_USE);

        CNpcStoreWindow npcStoreWin = Global.WindowMgr.GetDynamicWindow<CNpcStoreWindow>(EWINDOW_ID.NpcStoreWindow);
        if (npcStoreWin == null)
        {
            Debug.LogError("NpcStoreWindow == null");
            return;
        }

        npcStoreWin.SetNpcStoreType(eType);

        switch (eType)
        {
            case ENPCSTORE_TYPE.ENPCSTORE_TYPE_NPC:
                m_Type = EHEROMENUWIN_TYPE.Store;
                m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(926);
                m_IanPoint.gameObject.SetActive(GlobalLocal.UseIanPoint);
                break;

            case ENPCSTORE_TYPE.ENPCSTORE_TYPE_CRON:
                m_Type = EHEROMENUWIN_TYPE.Store;
                // 개시자 상점 들어갈시 길드포인트 보이기.
                m_GuildPoint.gameObject.SetActive(true);
                m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(941);
                break;
        }
    }

    //----------------------------------------------------------------
    public void OnShowWarehouse(uint NpcId)
    {
        Clear();

        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.Warehouse;

        m_bShowStore = true;
        //ui를 맞추기 위해서.
        SetMainBack(true);

        CInventoryWindow inventoryWin = Global.WindowMgr.GetDynamicWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
        if(inventoryWin == null)
        {
            Debug.LogError("InventoryWindow == null");
            return;
        }
        inventoryWin.SetActiveWindow(true, EINVENTORY_MODE.WAREHOUSE);


        CWarehouseWindow warehouseWin = Global.WindowMgr.GetDynamicWindow<CWarehouseWindow>(EWINDOW_ID.WarehouseWindow);
        if(warehouseWin == null)
        {
            Debug.LogError("WarehouseWindow == null");
            return;
        }
        warehouseWin.NpcId = NpcId;

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(939);
    }

    //----------------------------------------------------------------
    public void OnShowTransform()
    {
        if (!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.TRANSFORM, true, this))
            return;

        Clear();
        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.TRANSFORM;
        ViewCamera3.SetActive(true);

        SetMainBack(true);

        CTransformWindow Window = Global.WindowMgr.GetDynamicWindow<CTransformWindow>(EWINDOW_ID.TransformWindow);
        if (Window == null)
        {
            Debug.LogError("TransformWindow == null");
            return;
        }

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(915);
    }

    //----------------------------------------------------------------
    public void OnShowChallenge()
    {
        // Opens the same dungeon window as OnShowDungeon, stored as type Dungeon, but in challenge
        // mode on the normal tab.
        if (!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.CHALLENGE, true, this))
            return;

        if (Global.InDungeonMgr.IsInDun)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(419), EMSG_BOX_STYLE.OK, this);
            return;
        }

        // The reverse of OnShowDungeon's matchmaking rule: matching an INFINITE, TEAMPLEY or PVP
        // dungeon blocks the challenge screen with message 418. Other types go on.
        if (Global.InDungeonMgr.IsMatching)
        {
            SIndunDEF? indundef = IGlobal.DataMgr.GetIndunDef(Global.InDungeonMgr.m_MatchingInDunId);
            if (indundef != null)
            {
                if (indundef.Value.Type == (uint)global::EDUNGEON_TYPE.INFINITE
                    || indundef.Value.Type == (uint)global::EDUNGEON_TYPE.TEAMPLEY
                    || indundef.Value.Type == (uint)global::EDUNGEON_TYPE.PVP)
                {
                    Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(418), EMSG_BOX_STYLE.OK, this);
                    return;
                }
            }
        }

        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON))
            return;

        Clear();

        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.Dungeon;
        SetMainBack(true);

        CDungeonEnterWindow Window = Global.WindowMgr.GetDynamicWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
        if (Window == null)
        {
            Debug.LogError("DungeonEnterWindow == null");
            return;
        }
        Window.SetChallengeMode();
        Window.SetChallenge_NormalTab();

        // The countdown is started for the time point. The loop still refreshes all three labels.
        SetPointInitTime(EPOINT_TYPE.ETOS);
        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(909);
    }

    //----------------------------------------------------------------
    public void OnShowGPS()
    {
        // Same as the game option screen, but first selects the account GPS page through the
        // window manager. It does not check for the event attendance block.
        Clear();

        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.Option;
        SetMainBack(true);

        // The page selection is written to the window manager before the option window is fetched.
        Global.WindowMgr.WindowSelct = EWINDOW_SELECT.AccountGPS;

        CGameOptionWindow Window = Global.WindowMgr.GetDynamicWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
        if (Window == null)
        {
            Debug.LogError("GameOptionWindow == null");
            return;
        }

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(958);
    }

    //----------------------------------------------------------------
    public void OnClose()
    {
        // Closing from the skill-learn screen can first ask for confirmation. Every other screen
        // closes at once.
        switch (m_Type)
        {
            case EHEROMENUWIN_TYPE.SKILLLEARN:
                SkillToClose();
                break;

            default:
                Close();
                break;
        }
    }

    /////////////////////////////////////////////////
    //출석체크 UI체크 창.
    private void AttendToClose()
    {
        // Checks attendance before closing. With the event window active and IsRecv true, only the
        // two notices are shown and the window stays open. Otherwise Close runs.
        CEventWindow attendWin = Global.WindowMgr.GetActiveWindow<CEventWindow>(EWINDOW_ID.EventWindow);
        if (null != attendWin)
        {
            if (attendWin.IsActive())
            {
                if (Global.AttendanceMgr.IsRecv())
                {
                    Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(8800));
                    Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(8801));
                }
                else
                    Close();
            }
            else
                Close();
        }
        else
            Close();
    }
    /////////////////////////////////////////////////
    //스킬배우기 UI체크 창.
    private void SkillToClose()
    {
        // Same confirmation flow as ShowSkillToMain, but ends in Close instead of ShowMain.
        CSkilllearnWindow SkillLearnWin = Global.WindowMgr.GetActiveWindow<CSkilllearnWindow>(EWINDOW_ID.SkilllearnWindow);
        if (null != SkillLearnWin)
        {
            if (SkillLearnWin.IsActive())
            {
                if (SkillLearnWin.m_SkillBuiltIn.activeSelf)
                {
                    Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(1050),
                        EMSG_BOX_STYLE.OK_CANCEL, this, delegate(bool bResult)
                    {
                        if (bResult)
                        {
                            SkillLearnWin.OnBtnBuiltinOk();
                        }
                        Close();
                    }
                    );
                }
                else
                {
                    Close();
                }
            }
            else
            {
                Close();
            }
        }
        else
        {
            Close();
        }
    }

    private void Close()
    {
        // Deactivating runs OnActive(false) cleanup through the base class. Afterwards, if guide
        // data exists, the guide window is shown again and its state refreshed.
        SetActiveWindow(false);

        if (Global.GameMgr.m_GuideData != null)
        {
            Global.WindowMgr.ActiveWindow(EWINDOW_ID.GuideWindow, true);
            CGuideWindow guide = Global.WindowMgr.GetDynamicWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
            guide.UpdateState();
        }
    }

    //----------------------------------------------------------------
    public void OnShowWing()
    {
        // The model goes in rectangle 2 before camera 2 is turned on. Because Clear hid the model,
        // ShowModel reloads equipment here as well.
        if (!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.WING, true, this))
            return;

        Clear();

        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.Wing;

        ShowModel(m_LeftTop2.transform, m_RightBottom2.transform, true);

        ViewCamera2.SetActive(true);

        SetMainBack(true);

        CWingWindow Window = Global.WindowMgr.GetDynamicWindow<CWingWindow>(EWINDOW_ID.WingWindow);
        if (Window == null)
        {
            Debug.LogError("CWingWindow == null");
            return;
        }

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(913);
    }

    //----------------------------------------------------------------
    public void OnShowAstra()
    {
        // Same pattern as the other gated screens, for the astra window.
        if (!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.STAR_FORCE, true, this))
            return;

        Clear();

        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.Astra;

        SetMainBack(true);

        CAstraWindow Window = Global.WindowMgr.GetDynamicWindow<CAstraWindow>(EWINDOW_ID.AstraWindow);
        if (Window == null)
        {
            Debug.LogError("AstraWindow == null");
            return;
        }

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(420);
    }

    //----------------------------------------------------------------
    public void OnShowPet()
    {
        if (!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.PET, true, this))
            return;

        Clear();

        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.Pet;

        // The only sub-screen shown without the backdrop. The button grid is also hidden, because
        // of SetMainBack's default.
        SetMainBack(false);

        CPetWindow Window = Global.WindowMgr.GetDynamicWindow<CPetWindow>(EWINDOW_ID.PetWindow);
        if (Window == null)
        {
            Debug.LogError("AstraWindow == null");
            return;
        }

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(914);
    }

    //----------------------------------------------------------------
    public void OnShowTerritory()
    {
        if (!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.OWNERSHIP, true, this))
            return;

        Clear();

        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.Territory;
        SetMainBack(true);

        CTerritoryWindow Window = Global.WindowMgr.GetDynamicWindow<CTerritoryWindow>(EWINDOW_ID.TerritoryWindow);
        if (Window == null)
        {
            Debug.LogError("TerritoryWin == null");
            return;
        }

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(925);
        // Opening the territory screen clears the collection marker and the territory manager's
        // NewTerritory flag.
        m_CollectionNewSprite.SetActive(false);

        Global.TerritoryMgr.NewTerritory = false;
    }

    //----------------------------------------------------------------
    public void OnShowMake()
    {
        if (!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.CREATIV, true, this))
            return;

        Clear();

        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.Make;
        SetMainBack(true);

        // Camera 1 is turned on, but no model is placed, so it renders without a ShowModel call.
        ViewCamera1.SetActive(true);

        CMakingWindow Window = Global.WindowMgr.GetDynamicWindow<CMakingWindow>(EWINDOW_ID.MakingWindow);
        if (Window == null)
        {
            Debug.LogError("AlchemyWindow == null");
            return;
        }

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(927);
        m_IanPoint.gameObject.SetActive(GlobalLocal.UseIanPoint);
    }

    //----------------------------------------------------------------
    public void OnShowAlchemy()
    {
        if (!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.ALCHEMY, true, this))
            return;

        Clear();

        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.Alchemy;
        SetMainBack(true);

        CInventoryWindow inventoryWin = Global.WindowMgr.GetDynamicWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
        if (inventoryWin == null)
        {
            Debug.LogError("InventoryWindow == null");
            return;
        }

        // The inventory is opened in INVEN_DUNGEON mode before the alchemy window is fetched.
        inventoryWin.SetActiveWindow(true, EINVENTORY_MODE.INVEN_DUNGEON);

        CAlchemyWindow Window = Global.WindowMgr.GetDynamicWindow<CAlchemyWindow>(EWINDOW_ID.AlchemyWindow);
        if (Window == null)
        {
            Debug.LogError("AlchemyWindow == null");
            return;
        }

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(928);
    }


    //----------------------------------------------------------------
    public void OnShowEvent()
    {
        Clear();

        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.Event;
        SetMainBack(true);

        CEventWindow Window = Global.WindowMgr.GetDynamicWindow<CEventWindow>(EWINDOW_ID.EventWindow);
        if (Window == null)
        {
            Debug.LogError("EventWin == null");
            return;
        }

        // Loads every event category. OnShowEventByEventType loads only the given one.
        Window.LoadEventData(EEVENT_WIN_TYPE.EVENT_ALL);
        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(920);
    }

    //----------------------------------------------------------------
    public void OnShowEventByEventType(EEVENT_WIN_TYPE eType)
    {
        // Already on the event screen: it returns before pushing, so that screen is not stacked on
        // itself.
        if (m_Type == EHEROMENUWIN_TYPE.Event)
            return;

        Clear();

        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.Event;
        SetMainBack(true);

        CEventWindow Window = Global.WindowMgr.GetDynamicWindow<CEventWindow>(EWINDOW_ID.EventWindow);
        if (Window == null)
        {
            Debug.LogError("EventWin == null");
            return;
        }

        Window.LoadEventData(eType);
        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(920);
    }

    //----------------------------------------------------------------
    public void OnShowGameOption()
    {
        // Game options cannot be opened from the event screen while IsRecv is true.
        if (m_Type == EHEROMENUWIN_TYPE.Event && Global.AttendanceMgr.IsRecv())
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(8800));
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(8801));
            return;
        }

        Clear();

        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.Option;
        SetMainBack(true);

        CGameOptionWindow Window = Global.WindowMgr.GetDynamicWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
        if (Window == null)
        {
            Debug.LogError("GameOptionWindow == null");
            return;
        }

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(958);
    }

    //----------------------------------------------------------------
    public void ShowGameOption(EWINDOW_SELECT select)
    {
        // Same as OnShowGameOption with a caller-chosen page and no attendance check.
        Clear();

        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.Option;
        SetMainBack(true);

        Global.WindowMgr.WindowSelct = select;

        CGameOptionWindow Window = Global.WindowMgr.GetDynamicWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
        if (Window == null)
        {
            Debug.LogError("GameOptionWindow == null");
            return;
        }

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(958);
    }

    //----------------------------------------------------------------
    public void OnShowMessenger()
    {
        // Same ungated pattern, for the messenger window.
        Clear();

        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.Messenger;
        SetMainBack(true);

        CMessengerWindow Window = Global.WindowMgr.GetDynamicWindow<CMessengerWindow>(EWINDOW_ID.MessengerWindow);
        if (Window == null)
        {
            Debug.LogError("MeessengerWindow == null");
            return;
        }

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(3026);
    }

    //----------------------------------------------------------------
    public void OnShowCashShop()
    {
        // Always opens the shop on all types and categories. The mileage counter is turned on and
        // refreshed only while this window is active.
        Clear();

        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.CashSHop;
        SetMainBack(true);

        CShopWindow Window = Global.WindowMgr.GetDynamicWindow<CShopWindow>(EWINDOW_ID.ShopWindow);
        if (Window == null)
        {
            Debug.LogError("CashShopWindow == null");
            return;
        }

        Window.SetShopUI(ECASHSHOP_TYPE.ALL, ECASHSHOP_CATEGORY_TYPE.ALL);

        if (IsActive())
        {
            m_MileagePoint.gameObject.SetActive(true);
            UpdatePoint(EPOINT_TYPE.MILEAGE);
        }

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(926);
    }

    //----------------------------------------------------------------
    public void OnShowCashShopbyCategory(ECASHSHOP_TYPE eType, ECASHSHOP_CATEGORY_TYPE eCategoryType)
    {
        // The history is pushed before the shop window is found. If no shop window can be found or
        // created, OnBack pops that entry. The type is not a store or HEROMENU, so it falls to the
        // default case and returns to the main screen.
        Clear();

        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.CashSHop;
        SetMainBack(true);

        m_MileagePoint.gameObject.SetActive(true);
        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(926);

        // An existing active shop window is reused. Otherwise a dynamic one is fetched, then
        // activated if it is inactive, before the category is applied.
        CShopWindow Window = Global.WindowMgr.GetActiveWindow<CShopWindow>(EWINDOW_ID.ShopWindow);
        if (null == Window)
        {
            Window = Global.WindowMgr.GetDynamicWindow<CShopWindow>(EWINDOW_ID.ShopWindow);
            if (null == Window)
            {
                OnBack();
                return;
            }
        }
        if (Window.IsActive() == false)
        {
            Window.SetActiveWindow(true);
        }

        Window.SetShopUI(eType, eCategoryType);

        if (IsActive())
        {
            m_MileagePoint.gameObject.SetActive(true);
            UpdatePoint(EPOINT_TYPE.MILEAGE);
        }

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(926);
    }


    //////////////////////////////////////////////////////////////////////////
    //HeroMainMenu에서 숨어있는 형태가 바뀌었을때 체크하는 곳.
    ////////////////////////////////////////////////////////////////////////
    //Contents Limit
    //--------------------------------------------------------------------
    public void UpdateContentsLimit()
    {
        // Lock changes reach the buttons at once only on the main screen. Other screens pick them
        // up when ShowMain runs CheckContentsLimit.
        if (m_Type == EHEROMENUWIN_TYPE.HEROMENU) //헤로메뉴에서는 바로 체크.
        {
            CheckContentsLimit();
        }
    }

    //--------------------------------------------------------------------
    private void CheckContentsLimit()
    {
        // Reads content types 1 to 20. Button i-1 goes with type i, so type 1 drives
        // m_ContentsBtn[0] and type 20 drives m_ContentsBtn[19].
        for (byte i = 1; i < 21; ++i) // 버튼의 필요갯수만큼.
        {
            bool exclamation;
            ECONTENTS_LIMIT_SUB_TYPE state = Global.ContentsMgr.GetContentsLimtType((ECONTENTS_LIMIT_TYPE)i, out exclamation);

            switch (state)
            {
                // Unlocked: the button is shown, unlocked and drawn in normal colour. If the
                // manager reports an exclamation, a highlight effect is attached and the content
                // is marked as new.
                case ECONTENTS_LIMIT_SUB_TYPE.NONE: //안막히고.
                    {
                        if (!m_ContentsBtn[i - 1].gameObject.activeSelf)
                            m_ContentsBtn[i - 1].gameObject.SetActive(true);
                        m_ContentsBtn[i - 1].SetLock(false);
                        m_ContentsBtn[i - 1].SetDisabledColor(false);

                        if (exclamation)
                        {
                            CreateBtnEff((ECONTENTS_LIMIT_TYPE)i, m_ContentsBtn[i - 1]);
                            Global.ContentsMgr.SetNew((ECONTENTS_LIMIT_TYPE)i);
                        }
                    }
                    break;

                // Locked by an uncleared dungeon: the button stays visible with an 80 by 80 lock
                // sprite and the disabled colour.
                case ECONTENTS_LIMIT_SUB_TYPE.NOT_CLEAR_DUNGEON: //막히기.
                    {
                        if (!m_ContentsBtn[i - 1].gameObject.activeSelf)
                            m_ContentsBtn[i - 1].gameObject.SetActive(true);
                        m_ContentsBtn[i - 1].SetLockSprite(80, 80);
                        m_ContentsBtn[i - 1].SetLock(true);
                        m_ContentsBtn[i - 1].SetDisabledColor(true);
                    }
                    break;
                // Locked by account level: the button is hidden. Sub-states not listed here leave
                // the button as it was.
                case ECONTENTS_LIMIT_SUB_TYPE.OPEN_DENGEON_LIMIT_ACCOUNT_LEVEL: //사라짐.
                    {
                        if (m_ContentsBtn[i - 1].gameObject.activeSelf)
                            m_ContentsBtn[i - 1].gameObject.SetActive(false);

                        m_ContentsBtn[i - 1].SetLock(false);
                    }
                    break;
            }
        }
    }

    private void CreateBtnEff(ECONTENTS_LIMIT_TYPE Type, CButtonControl Btn)
    {
        // An effect that already exists for the type is only switched back on. Otherwise the
        // prefab is loaded and made a child of the button at unit scale and zero offset. It is
        // then cached under the type, so each type gets at most one effect.
        if (m_BtnEffs.ContainsKey(Type))
        {
            if (!m_BtnEffs[Type].activeSelf)
                m_BtnEffs[Type].gameObject.SetActive(true);
        }
        else
        {
            UnityEngine.Object TempObj = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.RESOURCE_UI, "FX_Light_MainBtn");
            if (TempObj != null)
            {
                GameObject TempGameObj = UnityEngine.Object.Instantiate(TempObj) as GameObject;
                if (TempGameObj != null)
                {
                    TempGameObj.transform.parent = Btn.transform;
                    TempGameObj.transform.localScale = Vector3.one;
                    TempGameObj.transform.localPosition = Vector3.zero;
                }
                m_BtnEffs.Add(Type, TempGameObj);
            }
        }
    }

    private void RemoveBtnEffAll()
    {
        // Destroys every cached effect object before the dictionary is cleared, so no effect stays
        // under a button.
        foreach (var v in m_BtnEffs)
            NGUITools.Destroy(v.Value);

        m_BtnEffs.Clear();
    }

    public void RemoveTransformViewModel()
    {
        // Passing id 0 and level 0 removes the transform look from the preview.
        Global.ViewCharacter.TransformEquip((ushort)0, (ushort)0);
    }

    public void AddTransformViewModel()
    {
        // Applies the hero's current transform id and level to the preview. TransformDef must hold
        // a value.
        Global.ViewCharacter.TransformEquip(Global.HERO.TransformMgr.TransformDef.Value.Id, Global.HERO.TransformMgr.TransformDef.Value.Lev);
    }

    public void SetPointInitTime(EPOINT_TYPE eType)
    {
        // Only the arena, time and action types start the countdown. The coroutine is started by
        // name so that OnActive can stop it by the same name.
        switch(eType)
        {
            case EPOINT_TYPE.ARENA:
            case EPOINT_TYPE.ETOS:
            case EPOINT_TYPE.ACTION:
                StartCoroutine("Coroutine_PointInitTime");
                break;
        }
    }

    IEnumerator Coroutine_PointInitTime()
    {
        // One wait object is reused. Each half-second tick refreshes all three countdown labels,
        // whichever type started the loop, until the coroutine is stopped.
        var Wait = new WaitForSeconds(0.5f);

        while (true)
        {
            yield return Wait;

            SetInitTime(EPOINT_TYPE.ARENA, m_ArenaPoint, m_ArenaInitTime);
            SetInitTime(EPOINT_TYPE.ETOS, m_TimePoint, m_TimePointInitTime);
            SetInitTime(EPOINT_TYPE.ACTION, m_ActionPoint, m_ActionPointInitTime);
        }
    }

    private void SetInitTime(EPOINT_TYPE Type, TweenCountPoint Tween, UILabel InitLabel)
    {
        // Returns early unless the counter is visible and the hero, its currency data and the
        // point definition all exist.
        if (!Tween.gameObject.activeSelf)
            return;

        if (Global.HERO == null)
            return;

        CCurrency Currency = Global.HERO.Money.GetCurrencyData(Type);
        SPointDEF? def = IGlobal.DataMgr.GetPointDef(Type);

        if (Currency == null)
            return;

        if (def == null)
            return;

        // Starts from GetMaxPoint. If the current point has reached it, the level table is read
        // again and its value is used. If the point is still at or above that value, the label is
        // hidden and no countdown is shown.
        long MaxPoint = GetMaxPoint(Type);
        if (MaxPoint <= Currency.m_Point)
        {
            SMaxPoint? Point = IGlobal.DataMgr.GetMaxPointTable((ushort)Type, Global.HERO.ObjectInfo.m_Lev);
            if (Point != null)
                MaxPoint = Point.Value.MaxPoint;
        }

        if (MaxPoint <= Currency.m_Point)
        {
            if (InitLabel.gameObject.activeSelf)
            {
                InitLabel.gameObject.SetActive(false);
            }
            return;
        }

        // Time left is the stored end time minus Time.time. At 0 or less the label is hidden.
        float RestTime = Currency.m_EndTime - Time.time;
        if (RestTime <= 0)
        {
            if (InitLabel.gameObject.activeSelf)
            {
                InitLabel.gameObject.SetActive(false);
            }
            return;
        }

        // Shows the two largest non-zero units. 90000 s is "01d 01h", 3725 s is "01h 02m", 75 s is
        // "01m 15s" and 9 s is "09s". Below one whole second, Seconds is 0, so the label is
        // hidden.
        TimeSpan span = TimeSpan.FromSeconds(RestTime);
        int days = span.Days;

        int hour = span.Hours;
        int min = span.Minutes;
        int sec = span.Seconds;

        SB.Clear();

        if (days > 0)
        {
            SB.AppendFormat("{0:00}d {1:00}h", days, hour);
            InitLabel.text = SB.ToString();
        }
        else if (hour > 0)
        {
            SB.AppendFormat("{0:00}h {1:00}m", hour, min);
            InitLabel.text = SB.ToString();
        }
        else if (min > 0)
        {
            SB.AppendFormat("{0:00}m {1:00}s", min, sec);
            InitLabel.text = SB.ToString();
        }
        else if (sec > 0)
        {
            SB.AppendFormat("{0:00}s", sec);
            InitLabel.text = SB.ToString();
        }
        else
        {
            if (InitLabel.gameObject.activeSelf)
            {
                InitLabel.gameObject.SetActive(false);
            }
            return;
        }


        // The label is shown again only when text was written, so a hidden label reappears as soon
        // as a refill is pending.
        if (!InitLabel.gameObject.activeSelf)
        {
            InitLabel.gameObject.SetActive(true);
        }
    }

    private void SelectCategory(ECategoryBtn Type)
    {
        // Only the tab whose index equals the chosen value is shown and highlighted. The back
        // button is shown only if such a tab exists, so MAX or any value past the array shows no
        // tab and hides back.
        bool activableBackBtn = false;

        m_SelectCategory = Type;

        for (int i = 0; i < m_CategoryBtn.Length; i++)
        {
            if (i == (int)m_SelectCategory)
            {
                GlobalUtill.GameObjectActive(m_Category[i], true);
                m_CategoryBtn[i].SetHighlight(true);
                activableBackBtn = true;
            }
            else
            {
                GlobalUtill.GameObjectActive(m_Category[i], false);
                m_CategoryBtn[i].SetHighlight(false);
            }
        }

        GlobalUtill.GameObjectActive(m_BtnBack, activableBackBtn);
    }

    /// <summary>
    /// The six button handlers below only select their tab through SelectCategory.
    /// </summary>
    public void OnMissionButton()
    {
        SelectCategory(ECategoryBtn.Mission);
    }

    public void OnSummonButton()
    {
        SelectCategory(ECategoryBtn.Summon);
    }

    public void OnFactoryButton()
    {
        SelectCategory(ECategoryBtn.Factory);
    }

    public void OnMagicButton()
    {
        SelectCategory(ECategoryBtn.Magic);
    }

    public void OnCommunityButton()
    {
        SelectCategory(ECategoryBtn.Community);
    }

    public void OnBlacksmithButton()
    {
        SelectCategory(ECategoryBtn.Blacksmith);
    }

    private UIButton FindButton(string childName)
    {
        // Looks up a descendant path relative to this window. A missing path logs an error and
        // returns null. The UIButton component is returned as it is found.
        Transform tr = transform.Find(childName);
        if (tr == null)
        {
            Debug.LogError("FindChild() == null");
            return null;
        }

        return tr.GetComponent<UIButton>();
    }

    private UIButton FindButton(string childName, out UIWidget widget)
    {
        // Also returns the button's "Background" child widget. If either lookup fails, both the
        // button and the widget come back null.
        widget = null;

        Transform tr = transform.Find(childName);
        if (tr == null)
        {
            Debug.LogError("FindChild() == null");
            return null;
        }

        UIButton button = tr.GetComponent<UIButton>();
        Transform backTr = button.transform.Find("Background");
        if (backTr == null)
        {
            Debug.LogError("FindChild() == null");
            return null;
        }

        widget = backTr.GetComponent<UIWidget>();

        return button;
    }

    /// <summary>
    /// For tutorial steps, finds the button to highlight, first opening the category tab that holds
    /// it if needed. It appends a click handler that calls FunctionName on target, and returns the
    /// button object and its background widget. It returns false when the button is not found.
    /// </summary>
    public bool EnableGuide(EGUIDE_STEP step, MonoBehaviour target, string FunctionName, out GameObject go, out UIWidget widget)
    {
        widget = null;
        go = null;

        switch (step)
        {
            case EGUIDE_STEP.STEP_24:
            case EGUIDE_STEP.STEP_32:
                {
                    // Buttons directly under Btns need no tab switch. Buttons under Summon,
                    // Blacksmith or Mission are selected after SelectCategory, so their panel is
                    // active.
                    UIButton fixedButton = FindButton("WindowBack/MainMenuBtns/Btns/BagButton", out widget);
                    if (fixedButton != null)
                    {
                        EventDelegate eventDelegate = new EventDelegate(target, FunctionName);
                        fixedButton.onClick.Add(eventDelegate);
                        go = fixedButton.gameObject;
                        return true;
                    }
                    else
                        return false;
                }

            case EGUIDE_STEP.STEP_27:
            case EGUIDE_STEP.STEP_35:
            case EGUIDE_STEP.STEP_48:
            case EGUIDE_STEP.STEP_58:
            case EGUIDE_STEP.STEP_68:
                {
                    UIButton fixedButton = FindButton("WindowBack/Top/CloseButton", out widget);
                    if (fixedButton != null)
                    {
                        EventDelegate eventDelegate = new EventDelegate(target, FunctionName);
                        fixedButton.onClick.Add(eventDelegate);
                        go = fixedButton.gameObject;
                        return true;
                    }
                    else
                        return false;
                }

            case EGUIDE_STEP.STEP_40:
                {
                    UIButton fixedButton = FindButton("WindowBack/MainMenuBtns/Btns/SkillButton", out widget);
                    if (fixedButton != null)
                    {
                        EventDelegate eventDelegate = new EventDelegate(target, FunctionName);
                        fixedButton.onClick.Add(eventDelegate);
                        go = fixedButton.gameObject;
                        return true;
                    }
                    else
                        return false;
                }

            case EGUIDE_STEP.STEP_93:
                {
                    UIButton fixedButton = FindButton("WindowBack/MainMenuBtns/Btns/ChallengeButton", out widget);
                    if (fixedButton != null)
                    {
                        EventDelegate eventDelegate = new EventDelegate(target, FunctionName);
                        fixedButton.onClick.Add(eventDelegate);
                        go = fixedButton.gameObject;
                        return true;
                    }
                    else
                        return false;
                }

            case EGUIDE_STEP.STEP_86:
                {
                    UIButton fixedButton = FindButton("WindowBack/MainMenuBtns/Btns/DungeonButton", out widget);
                    if (fixedButton != null)
                    {
                        EventDelegate eventDelegate = new EventDelegate(target, FunctionName);
                        fixedButton.onClick.Add(eventDelegate);
                        go = fixedButton.gameObject;
                        return true;
                    }
                    else
                        return false;
                }

            case EGUIDE_STEP.STEP_73:
                {
                    SelectCategory(ECategoryBtn.Summon);
                    UIButton fixedButton = FindButton("WindowBack/MainMenuBtns/Btns/Summon/WingButton", out widget);
                    if (fixedButton != null)
                    {
                        EventDelegate eventDelegate = new EventDelegate(target, FunctionName);
                        fixedButton.onClick.Add(eventDelegate);
                        go = fixedButton.gameObject;
                        return true;
                    }
                    else
                        return false;
                }

            case EGUIDE_STEP.STEP_100:
                {
                    SelectCategory(ECategoryBtn.Summon);
                    UIButton fixedButton = FindButton("WindowBack/MainMenuBtns/Btns/Summon/AstraButton", out widget);
                    if (fixedButton != null)
                    {
                        EventDelegate eventDelegate = new EventDelegate(target, FunctionName);
                        fixedButton.onClick.Add(eventDelegate);
                        go = fixedButton.gameObject;
                        return true;
                    }
                    else
                        return false;
                }

            case EGUIDE_STEP.STEP_80:
                {
                    UIButton fixedButton = FindButton("WindowBack/MainMenuBtns/Btns/CollectionButton", out widget);
                    if (fixedButton != null)
                    {
                        EventDelegate eventDelegate = new EventDelegate(target, FunctionName);
                        fixedButton.onClick.Add(eventDelegate);
                        go = fixedButton.gameObject;
                        return true;
                    }
                    else
                        return false;
                }

            case EGUIDE_STEP.STEP_53:
                {
                    SelectCategory(ECategoryBtn.Blacksmith);
                    UIButton fixedButton = FindButton("WindowBack/MainMenuBtns/Btns/Blacksmith/EnhancedButton", out widget);
                    if (fixedButton != null)
                    {
                        EventDelegate eventDelegate = new EventDelegate(target, FunctionName);
                        fixedButton.onClick.Add(eventDelegate);
                        go = fixedButton.gameObject;
                        return true;
                    }
                    else
                        return false;
                }

            case EGUIDE_STEP.STEP_63:
                {
                    SelectCategory(ECategoryBtn.Blacksmith);
                    UIButton fixedButton = FindButton("WindowBack/MainMenuBtns/Btns/Blacksmith/DecomposeButton", out widget);
                    if (fixedButton != null)
                    {
                        EventDelegate eventDelegate = new EventDelegate(target, FunctionName);
                        fixedButton.onClick.Add(eventDelegate);
                        go = fixedButton.gameObject;
                        return true;
                    }
                    else
                        return false;
                }

            case EGUIDE_STEP.STEP_107:
                {
                    SelectCategory(ECategoryBtn.Blacksmith);
                    UIButton fixedButton = FindButton("WindowBack/MainMenuBtns/Btns/Blacksmith/CraftButton", out widget);
                    if (fixedButton != null)
                    {
                        EventDelegate eventDelegate = new EventDelegate(target, FunctionName);
                        fixedButton.onClick.Add(eventDelegate);
                        go = fixedButton.gameObject;
                        return true;
                    }
                    else
                        return false;
                }

            case EGUIDE_STEP.STEP_126:
                {
                    SelectCategory(ECategoryBtn.Mission);
                    UIButton fixedButton = FindButton("WindowBack/MainMenuBtns/Btns/Mission/MonsterCollectButton", out widget);
                    if (fixedButton != null)
                    {
                        EventDelegate eventDelegate = new EventDelegate(target, FunctionName);
                        fixedButton.onClick.Add(eventDelegate);
                        go = fixedButton.gameObject;
                        return true;
                    }
                    else
                        return false;
                }

            case EGUIDE_STEP.STEP_133:
                {
                    SelectCategory(ECategoryBtn.Summon);
                    UIButton fixedButton = FindButton("WindowBack/MainMenuBtns/Btns/Summon/PetButton", out widget);
                    if (fixedButton != null)
                    {
                        EventDelegate eventDelegate = new EventDelegate(target, FunctionName);
                        fixedButton.onClick.Add(eventDelegate);
                        go = fixedButton.gameObject;
                        return true;
                    }
                    else
                        return false;
                }

            case EGUIDE_STEP.STEP_139:
                {
                    SelectCategory(ECategoryBtn.Blacksmith);
                    UIButton fixedButton = FindButton("WindowBack/MainMenuBtns/Btns/Blacksmith/DescentButton", out widget);
                    if (fixedButton != null)
                    {
                        EventDelegate eventDelegate = new EventDelegate(target, FunctionName);
                        fixedButton.onClick.Add(eventDelegate);
                        go = fixedButton.gameObject;
                        return true;
                    }
                    else
                        return false;
                }
        }

        // Steps not listed log an error and return true, with go and widget left null.
        Debug.LogError("Out of Range... step: " + step);
        return true;
    }

    /// <summary>
    /// Removes the guide click handler. Each enable step N has a disable step N+1 for the same
    /// button, for example 24 and 25 for the bag button.
    /// </summary>
    public void DisableGuide(EGUIDE_STEP step)
    {
        UIButton fixedButton = null;

        switch (step)
        {
            case EGUIDE_STEP.STEP_25:
            case EGUIDE_STEP.STEP_33:
                fixedButton = FindButton("WindowBack/MainMenuBtns/Btns/BagButton");
                break;

            case EGUIDE_STEP.STEP_28:
            case EGUIDE_STEP.STEP_36:
            case EGUIDE_STEP.STEP_82:
            case EGUIDE_STEP.STEP_49:
            case EGUIDE_STEP.STEP_59:
            case EGUIDE_STEP.STEP_69:
                // 종료버튼.
                fixedButton = FindButton("WindowBack/Top/CloseButton");
                break;

            case EGUIDE_STEP.STEP_41:
                fixedButton = FindButton("WindowBack/MainMenuBtns/Btns/SkillButton");
                break;

            case EGUIDE_STEP.STEP_94:
                // 도전 레이아웃버튼.
                fixedButton = FindButton("WindowBack/MainMenuBtns/Btns/ChallengeButton");
                break;

            case EGUIDE_STEP.STEP_87:
                // 던전 레이아웃버튼.
                fixedButton = FindButton("WindowBack/MainMenuBtns/Btns/DungeonButton");
                break;

            case EGUIDE_STEP.STEP_101:
                fixedButton = FindButton("WindowBack/MainMenuBtns/Btns/Summon/AstraButton");
                break;

            case EGUIDE_STEP.STEP_74:
                fixedButton = FindButton("WindowBack/MainMenuBtns/Btns/Summon/WingButton");
                break;

            case EGUIDE_STEP.STEP_54:
                fixedButton = FindButton("WindowBack/MainMenuBtns/Btns/Blacksmith/EnhancedButton");
                break;

            case EGUIDE_STEP.STEP_64:
                fixedButton = FindButton("WindowBack/MainMenuBtns/Btns/Blacksmith/DecomposeButton");
                break;

            case EGUIDE_STEP.STEP_108:
                fixedButton = FindButton("WindowBack/MainMenuBtns/Btns/Blacksmith/CraftButton");
                break;

            case EGUIDE_STEP.STEP_81:
                fixedButton = FindButton("WindowBack/MainMenuBtns/Btns/CollectionButton");
                break;

            case EGUIDE_STEP.STEP_127:
                fixedButton = FindButton("WindowBack/MainMenuBtns/Btns/Mission/MonsterCollectButton");
                break;

            case EGUIDE_STEP.STEP_134:
                fixedButton = FindButton("WindowBack/MainMenuBtns/Btns/Summon/PetButton");
                break;

            case EGUIDE_STEP.STEP_140:
                fixedButton = FindButton("WindowBack/MainMenuBtns/Btns/Blacksmith/DescentButton");
                break;

            default:
                Debug.LogError("Out of Range... step: " + step);
                return;
        }

        // Removes only index 1, when more than one handler is present. This expects the button's
        // own handler at index 0 and the one added by EnableGuide right after it.
        if(fixedButton != null)
        {
            if(fixedButton.onClick.Count > 1)
                fixedButton.onClick.RemoveAt(1);
        }
    }
}
