/*
 * Lets the player pick a new race, gender and hair for the hero, previews the picks on the shared
 * Global.ViewCharacter model, and sends them as a change request. The picks live in fields that
 * InitWindow copies from the hero. Each button handler changes one pick, then calls SetHair,
 * SetHair_Init, SetRace or UpdateViewModel to repaint the button highlights and rebuild the
 * preview. UpdateViewModel rebuilds the whole preview from the picks plus the hero's face,
 * equipment and wing, then removes the helmet model so the hair shows. OnClickSendBtn compares the
 * picks with the hero and, once the player confirms, sends them with the slot of the item given to
 * SetItem.
 */
using UnityEngine;

public class CRaceChangeWindow : CWindow
{
    /// <summary>
    /// Selected race. It starts as human and is replaced by the hero's race in InitWindow when a
    /// hero exists.
    /// </summary>
    private ECHARACTER_RACE m_Race = ECHARACTER_RACE.ECR_HUMAN;
    public GameObject m_ViewLeft;
    public GameObject m_ViewRight;
    public CButtonControl[] m_GenderButton;
    public CButtonControl[] m_RaceButton;
    public UILabel m_RaceLabel;
    public UILabel m_RaceTextLabel;
    public UISprite[] m_RaceSprite;
    public CButtonControl[] m_HairButton;
    public CButtonControl[] m_HairSubButton;
    /// <summary>
    /// Hair picks: m_HairGroup indexes m_HairButton and m_HairSub indexes m_HairSubButton. m_Hair
    /// is the combined id, group * 3 + sub, which is applied to the model and sent.
    /// </summary>
    private ushort m_HairGroup;
    private ushort m_HairSub;
    private ushort m_Hair;
    private ECHARACTER_CLASS m_Class = ECHARACTER_CLASS.ECC_CITIZEN;
    /// <summary>
    /// Item passed in through SetItem. Its slot goes with the request; while it is null,
    /// OnClickSendBtn shows no confirmation and sends nothing.
    /// </summary>
    private CItem m_Item;
    private ECHARACTER_GENDER m_Gender = ECHARACTER_GENDER.ECG_MALE;
    /// <summary>
    /// Set once the change has been confirmed. OnActive(false) reads it to skip restoring the hero
    /// menu preview or hiding the model.
    /// </summary>
    private bool m_bSend;

    protected override void InitWindow()
    {
        // Without a hero, the field initialisers (human, citizen, male, hair 0) stay as the
        // starting picks.
        if (Global.HERO != null)
        {
            this.m_Race = (ECHARACTER_RACE) Global.HERO.ObjectInfo.m_Race;
            this.m_Class = (ECHARACTER_CLASS) Global.HERO.ObjectInfo.m_Class;
            this.m_Gender = (ECHARACTER_GENDER) Global.HERO.ObjectInfo.m_Gender;
            this.m_Hair = Global.HERO.ObjectInfo.m_Hair;
        }
    }

    public override void SetActiveWindow(bool bActive)
    {
        base.SetActiveWindow(bActive);
        if (bActive)
        {
            // Registers the window as a display popup. OnClickCloseBtn and the send confirmation
            // remove it again with PopDisplayStack.
            Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.RaceChangeWindow, null);
        }
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive)
        {
            // Passing false keeps the hair the hero already has, decoding it into group and sub
            // instead of resetting it.
            this.UpdateViewModel(false);
            Global.WindowMgr.HideWindow(EWINDOW_ID.EWI_QUESTALARM);
        }
        else
        {
            // On deactivation the preview's equipment is removed. Unless a change was sent, the
            // preview goes back to the hero menu's model when that window is open, and is hidden
            // otherwise.
            this.DeleteAll();
            if (!this.m_bSend)
            {
                if (Global.WindowMgr.IsActiveWindow(EWINDOW_ID.HeroMenuWindow))
                {
                    CHeroMenuWindow activeWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                    if (activeWindow != null)
                    {
                        activeWindow.SetModel();
                        activeWindow.UpdateEquipment(true);
                        activeWindow.UpdateShowModel(true);
                    }
                }
                else
                {
                    Global.ViewCharacter.HideModel();
                }
            }
        }
    }

    public void DeleteAll()
    {
        if (Global.ViewCharacter.ModelUnit != null)
        {
            Global.ViewCharacter.RemoveEquipmentAll();
            // A non-zero load counter is cleared and the mesh renderers are shown, leaving a
            // visible model with no equipment. UpdateViewModel relies on this before each rebuild,
            // and OnActive(false) relies on it on close.
            if (Global.ViewCharacter.ModelUnit.LoadModelCnt != 0)
            {
                Global.ViewCharacter.ModelUnit.LoadModelCnt = 0;
                Global.ViewCharacter.ModelUnit.SetVisibleMeshRenderer(true, true);
            }
        }
    }

    /// <summary>
    /// Changing gender rebuilds the whole preview and resets the hair, because
    /// UpdateViewModel(true) passes the reset on to SetHair_Init.
    /// </summary>
    public void OnBtnFemale()
    {
        this.m_Gender = ECHARACTER_GENDER.ECG_FAMALE;
        this.UpdateViewModel(true);
    }

    /// <summary>
    /// Each hair group button picks a group and falls back to that group's first sub style. SetHair
    /// then recomputes m_Hair and re-applies only the hair parts.
    /// </summary>
    public void OnBtnHair0()
    {
        this.m_HairGroup = 0;
        this.m_HairSub = 0;
        this.SetHair();
    }

    public void OnBtnHair1()
    {
        this.m_HairGroup = 1;
        this.m_HairSub = 0;
        this.SetHair();
    }

    public void OnBtnHair2()
    {
        this.m_HairGroup = 2;
        this.m_HairSub = 0;
        this.SetHair();
    }

    public void OnBtnMale()
    {
        this.m_Gender = ECHARACTER_GENDER.ECG_MALE;
        this.UpdateViewModel(true);
    }

    /// <summary>
    /// Race buttons reset the hair to 0 through SetHair_Init(true). UpdateViewModel(true) also
    /// resets it and calls SetRace, but only when a preview model exists, so the separate SetRace
    /// call keeps the race labels current when it does not.
    /// </summary>
    public void OnBtnRace0()
    {
        this.m_Race = ECHARACTER_RACE.ECR_HUMAN;
        this.SetHair_Init(true);
        this.UpdateViewModel(true);
        this.SetRace();
    }

    public void OnBtnRace1()
    {
        this.m_Race = ECHARACTER_RACE.ECR_MOON_ELF;
        this.SetHair_Init(true);
        this.SetRace();
        this.UpdateViewModel(true);
    }

    public void OnBtnRace2()
    {
        this.m_Race = ECHARACTER_RACE.ECR_DRAGON_RED;
        this.SetHair_Init(true);
        this.SetRace();
        this.UpdateViewModel(true);
    }

    /// <summary>
    /// Sub style buttons keep the current group; for example, group 1 with sub 2 gives m_Hair 5.
    /// </summary>
    public void OnBtnSubHair0()
    {
        this.m_HairSub = 0;
        this.SetHair();
    }

    public void OnBtnSubHair1()
    {
        this.m_HairSub = 1;
        this.SetHair();
    }

    public void OnBtnSubHair2()
    {
        this.m_HairSub = 2;
        this.SetHair();
    }

    /// <summary>
    /// Closing without sending pops the popup and destroys the window. It also brings back the
    /// quest alarm that OnActive hid, when notices are due.
    /// </summary>
    public void OnClickCloseBtn()
    {
        Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.RaceChangeWindow);
        if (Global.NoticeMgr.IsShowNoticeAlarms())
        {
            Global.WindowMgr.ShowWindow(EWINDOW_ID.EWI_QUESTALARM, true);
        }
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.RaceChangeWindow);
    }

    public void OnClickSendBtn()
    {
        if (Global.HERO != null)
        {
            // Only a change to race, hair or gender counts; this window does not change the class.
            if ((((Global.HERO.ObjectInfo.m_Race != ((ushort) this.m_Race)) || (Global.HERO.ObjectInfo.m_Hair != this.m_Hair)) || (Global.HERO.ObjectInfo.m_Gender != ((byte) this.m_Gender))))
            {
                if (this.m_Item != null)
                {
                    // The confirmation is interface text 0x1f0 formatted with the picked race's
                    // name, looked up at 0x4f plus the race value, the same id SetRace displays.
                    object[] args = new object[] { IGlobal.DataMgr.GetInterFaceText((uint) (0x4f + ((byte) this.m_Race))) };
                    string text = string.Format(IGlobal.DataMgr.GetInterFaceText(0x1f0), args);
                    Global.WindowMgr.CreateMsgBox(text, EMSG_BOX_STYLE.MESSAGE_BOX_STYLE_OKCANCEL, this, delegate (bool br) {
                        if (br)
                        {
                            Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.RaceChangeWindow);
                            // While the item network lock is held no request is sent, but the
                            // window still closes and m_bSend is still set.
                            if (!Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM))
                            {
                                Global.NetworkMgr.ReqUpdateCharacterStatus(this.m_Item.m_SlotPos, null, (ushort) this.m_Race, this.m_Hair, (byte) this.m_Gender, 0);
                            }
                            if (Global.NoticeMgr.IsShowNoticeAlarms())
                            {
                                Global.WindowMgr.ShowWindow(EWINDOW_ID.EWI_QUESTALARM, true);
                            }
                            this.m_bSend = true;
                            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.RaceChangeWindow);
                        }
                    });
                }
            }
            else
            {
                // Nothing differs from the hero, so only an OK notice is shown and the window
                // stays open.
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(0x1f1), EMSG_BOX_STYLE.MESSAGE_BOX_STYLE_OK, this, null);
            }
        }
    }

    /// <summary>
    /// A horizontal drag spins the preview about its vertical axis at -0.5 per unit; a drag of 10
    /// on x gives a rotation value of -5.
    /// </summary>
    public void OnDragChild(Vector2 Delta)
    {
        if (Global.ViewCharacter.Model != null)
        {
            CBaseModelControl modelUnit = Global.ViewCharacter.ModelUnit;
            CViewModel.SetModelRotation(ref modelUnit, 0f, -0.5f * Delta.x, 0f);
        }
    }

    /// <summary>
    /// Repaints the hair highlights, giving the selected button SetDisabledColor(false) and every
    /// other button true. It then builds m_Hair and swaps only the hair parts on the preview.
    /// </summary>
    private void SetHair()
    {
        int index = 0;
        while (index < this.m_HairButton.Length)
        {
            if (index == this.m_HairGroup)
            {
                this.m_HairButton[index].SetDisabledColor(false);
            }
            else
            {
                this.m_HairButton[index].SetDisabledColor(true);
            }
            index++;
        }
        int num2 = 0;
        while (num2 < this.m_HairSubButton.Length)
        {
            if (num2 == this.m_HairSub)
            {
                this.m_HairSubButton[num2].SetDisabledColor(false);
            }
            else
            {
                this.m_HairSubButton[num2].SetDisabledColor(true);
            }
            num2++;
        }
        // Three sub styles per group: group 2 with sub 1 gives 2 * 3 + 1 = 7.
        this.m_Hair = (ushort) ((this.m_HairGroup * 3) + this.m_HairSub);
        CCharacterModelControl control = Global.ViewCharacter.ModelUnit as CCharacterModelControl;
        CViewModel.SetBaseHairParts(ref control, this.m_Race, this.m_Class, this.m_Gender, this.m_Hair);
    }

    /// <summary>
    /// Sets group and sub from m_Hair (or zeroes them when bReset is true), reloads every hair
    /// button sprite for the current race and gender, and repaints both highlight rows. Unlike
    /// SetHair it leaves the model alone, because its callers rebuild the preview afterwards.
    /// </summary>
    private void SetHair_Init(bool bReset = true)
    {
        if (bReset)
        {
            this.m_HairGroup = 0;
            this.m_HairSub = 0;
            this.m_Hair = 0;
        }
        else if (this.m_Hair <= 0)
        {
            this.m_HairGroup = 0;
            this.m_HairSub = 0;
        }
        else
        {
            // Decodes m_Hair by the number of group buttons. With three buttons, hair 7 gives
            // group 7 / 3 = 2 and sub 7 % 3 = 1, and the next step rebuilds 7.
            this.m_HairGroup = (ushort) (this.m_Hair / ((ushort) this.m_HairButton.Length));
            this.m_HairSub = (ushort) (this.m_Hair % ((ushort) this.m_HairButton.Length));
        }
        this.m_Hair = (ushort) ((this.m_HairGroup * 3) + this.m_HairSub);
        uint num = 0;
        for (int i = 0; i < this.m_HairButton.Length; i++)
        {
            if (this.m_Gender == ECHARACTER_GENDER.ECG_MALE)
            {
                // Sprite ids are 1000 + race * 10 + index for male and 1100 + race * 10 + index
                // for female; for example, female, race 2, button 1 gives 1121.
                num = (uint) ((0x3e8 + (((byte) this.m_Race) * 10)) + i);
            }
            else
            {
                num = (uint) ((0x44c + (((byte) this.m_Race) * 10)) + i);
            }
            this.m_HairButton[i].SetSprite(num);
        }
        int index = 0;
        while (index < this.m_HairButton.Length)
        {
            if (index == this.m_HairGroup)
            {
                this.m_HairButton[index].SetDisabledColor(false);
            }
            else
            {
                this.m_HairButton[index].SetDisabledColor(true);
            }
            index++;
        }
        int num3 = 0;
        while (num3 < this.m_HairSubButton.Length)
        {
            if (num3 == this.m_HairSub)
            {
                this.m_HairSubButton[num3].SetDisabledColor(false);
            }
            else
            {
                this.m_HairSubButton[num3].SetDisabledColor(true);
            }
            num3++;
        }
    }

    /// <summary>
    /// Only the reference is kept; it must be set before the send button can lead to a request.
    /// </summary>
    public void SetItem(CItem Item)
    {
        this.m_Item = Item;
    }

    /// <summary>
    /// Highlights the race button at index race value minus one, so enum value 1 maps to the first
    /// button. It then shows the race sprite (atlas id 0xc7 plus race), the name text (0x4f plus
    /// race) and the description from the race/class definition. When no definition exists the
    /// description is empty.
    /// </summary>
    private void SetRace()
    {
        int index = 0;
        while (index < this.m_RaceButton.Length)
        {
            if (index == (((int) this.m_Race) - 1))
            {
                this.m_RaceButton[index].SetDisabledColor(false);
            }
            else
            {
                this.m_RaceButton[index].SetDisabledColor(true);
            }
            index++;
        }
        for (int i = 0; i < this.m_RaceSprite.Length; i++)
        {
            IGlobal.DataMgr.SetAtlasSprite((uint) (0xc7 + ((byte) this.m_Race)), this.m_RaceSprite[i]);
        }
        this.m_RaceLabel.text = string.Format("{0}", IGlobal.DataMgr.GetInterFaceText((uint) (0x4f + ((byte) this.m_Race))));
        SCharacterDEF? characterDef = IGlobal.DataMgr.GetCharacterDef((ushort) ((byte) this.m_Race), (ushort) ((byte) this.m_Class));
        if (characterDef != null)
        {
            this.m_RaceTextLabel.text = IGlobal.DataMgr.GetGameText((uint) characterDef.Value.RaceTextId);
        }
        else
        {
            this.m_RaceTextLabel.text = string.Empty;
        }
    }

    /// <summary>
    /// Rebuilds the preview only when both a hero and a model unit exist. Otherwise nothing is
    /// updated, not even the button highlights.
    /// </summary>
    private void UpdateViewModel(bool bResetHair = false)
    {
        if (Global.HERO != null)
        {
            if (Global.ViewCharacter.ModelUnit != null)
            {
                this.SetHair_Init(bResetHair);
                this.SetRace();
                // Gender buttons are indexed by the gender enum value itself.
                for (int i = 0; i < this.m_GenderButton.Length; i++)
                {
                    if (i == ((int) this.m_Gender))
                    {
                        this.m_GenderButton[i].SetDisabledColor(false);
                    }
                    else
                    {
                        this.m_GenderButton[i].SetDisabledColor(true);
                    }
                }
                // Equipment from the previous build is cleared first. ShowModel then places the
                // model between the two view anchors, using the camera that renders this window's
                // layer.
                this.DeleteAll();
                Global.ViewCharacter.ShowModel(NGUITools.FindCameraForLayer(base.gameObject.layer), this.m_ViewLeft.transform, this.m_ViewRight.transform);
                // Base parts receive the selected hair, m_Hair. Later hair picks are applied by
                // SetHair.
                Global.ViewCharacter.SetDefaultParts(this.m_Gender, this.m_Race, this.m_Class, Global.HERO.ObjectInfo.m_Face, this.m_Hair);
                // The select animation follows the hero's class, not m_Class.
                Global.ViewCharacter.SetSelectAni((ECHARACTER_CLASS) Global.HERO.ObjectInfo.m_Class);
                if (Global.HERO != null)
                {
                    Global.ViewCharacter.ChangeItemEquip(Global.HERO.EquipItemInfo.ItemInfo);
                    Global.ViewCharacter.Model.CalcLoadModelCnt();
                    if (Global.HERO.Wing != null)
                    {
                        // The hero's wing grade and costume are read first. The preview wing is
                        // re-added only when it is missing, has no definition, or differs in grade
                        // or costume, so an identical wing already on the preview is kept.
                        ushort grade = Global.HERO.Wing.m_WingDef.Value.Grade;
                        ushort costumeID = Global.HERO.Wing.CostumeID;
                        if (Global.HERO.Wing.IsActive && (Global.HERO.Wing.State == EWING_STATE.EWING_EQUIP))
                        {
                            bool flag = false;
                            if (Global.ViewCharacter.Model.Wing != null)
                            {
                                SWingDEF? nullable;
                                nullable = Global.ViewCharacter.Model.Wing.m_WingDef;
                                if (nullable != null)
                                {
                                    if ((grade != Global.ViewCharacter.Model.Wing.m_WingDef.Value.Grade) || (costumeID != Global.ViewCharacter.Model.Wing.CostumeID))
                                    {
                                        flag = true;
                                    }
                                }
                                else
                                {
                                    flag = true;
                                }
                            }
                            else
                            {
                                flag = true;
                            }
                            if (flag)
                            {
                                // When the wing window exists, the wing is added only if that
                                // window is active: without its costume on the wing tab, and with
                                // it on the suit tab. When the wing window does not exist, the
                                // wing is added with its costume.
                                CWingWindow wing = Global.WindowMgr.GetActiveWindow<CWingWindow>(EWINDOW_ID.WingWindow);
                                if (null != wing)
                                {
                                    if (wing.IsActive())
                                    {
                                        if (wing.WingTab == EWING_TAB_KIND.EWING_TAB_WING)
                                        {
                                            Global.ViewCharacter.AddWing(Global.HERO.Wing.State, grade, 0, true);
                                        }
                                        else if (wing.WingTab == EWING_TAB_KIND.EWING_TAB_WING_SUIT)
                                        {
                                            Global.ViewCharacter.AddWing(Global.HERO.Wing.State, grade, costumeID, true);
                                        }
                                    }
                                }
                                else
                                {
                                    Global.ViewCharacter.AddWing(Global.HERO.Wing.State, grade, costumeID, true);
                                }
                            }
                        }
                        else if (Global.HERO.Wing.IsCostume)
                        {
                            Global.ViewCharacter.AddWing(EWING_STATE.EWING_EQUIP, grade, costumeID, true);
                        }
                        else
                        {
                            Global.ViewCharacter.AddWing(EWING_STATE.EWING_SLEEP, 0, 0, true);
                        }
                    }
                    else
                    {
                        Global.ViewCharacter.AddWing(EWING_STATE.EWING_SLEEP, 0, 0, true);
                    }
                }
                // Passing false removes the helmet model from the preview.
                this.UpdateHelmet(false);
            }
        }
    }

    /// <summary>
    /// With Load true, puts the item in slot 0x10 on the preview, or else the head slot (0) item
    /// unless the hero's option hides the costume helmet. With Load false, removes the EIE_HIDE_CAP
    /// model if slot 0x10 is filled, or else the head model if slot 0 is filled. Slot 0x10 takes
    /// priority in both cases.
    /// </summary>
    public void UpdateHelmet(bool Load)
    {
        if (Load)
        {
            if (Global.HERO.EquipItemInfo.ItemInfo[0x10] != null)
            {
                Global.ViewCharacter.ItemEquip(Global.HERO.EquipItemInfo.ItemInfo[0x10]);
            }
            else if ((Global.HERO.EquipItemInfo.ItemInfo[0] != null) && !Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.ECO_COSTUME_HIDE_HELMET))
            {
                Global.ViewCharacter.ItemEquip(Global.HERO.EquipItemInfo.ItemInfo[0]);
            }
        }
        else if (Global.HERO.EquipItemInfo.ItemInfo[0x10] != null)
        {
            Global.ViewCharacter.RemoveEquipmentModel(EITEM_EQUIP.EIE_HIDE_CAP);
        }
        else if (Global.HERO.EquipItemInfo.ItemInfo[0] != null)
        {
            Global.ViewCharacter.RemoveEquipmentModel(EITEM_EQUIP.ITEM_EQUIP_HEAD);
        }
    }
}
