/*
 * Runs the character creation screen, where the player picks gender, race, class, hair and,
 * optionally, a country; a preview model owned by Global.SelectMgr shows each choice. OnActive
 * resets the picks to male Kentaurr warrior with hair 0, builds the model, and keeps it hidden
 * until four equipment part loads report back. Changing race or gender resets the hair and
 * rebuilds the default parts, while changing class only swaps equipment and plays the choose
 * animation. OnBtnCreate asks for a nickname, rv checks it and sends every field to the server
 * under a local net lock, and deactivation or destruction deletes the model.
 */
using UnityEngine;


public class CCreateWindow : CWindow
{
    public CButtonControl[] m_GenderButton;

    public CButtonControl[] m_RaceButton;
    public UILabel m_RaceLabel;
    public UILabel m_RaceTextLabel;
    public UISprite[] m_RaceSprite;

    public CButtonControl[] m_ClassButton;
    public UILabel m_ClassLabel;
    public UILabel m_ClassTextLabel;
    public UISprite[] m_ClassSprite;


    public CButtonControl[] m_HairButton;
    public CButtonControl[] m_HairSubButton;

    public GameObject m_CountryText;    
    public UI2DSprite m_CountrySprite;
    public UILabel m_CountryLabel;

    /// <summary>
    /// The gender value is used directly as the index into m_GenderButton.
    /// </summary>
    ECHARACTER_GENDER m_Gender;

    /// <summary>
    /// Race and class values are one-based relative to their button arrays: button i is highlighted
    /// when i equals the value minus 1.
    /// </summary>
    ECHARACTER_RACE m_Race = ECHARACTER_RACE.KENTAURR;
    ECHARACTER_CLASS m_Class = ECHARACTER_CLASS.WARRIOR;

    /// <summary>
    /// m_HairGroup picks a group button and m_HairSub one of three variants, and m_Hair = group * 3
    /// + sub. For example, group 2 and sub 1 give 7.
    /// </summary>
    ushort m_HairGroup;
    ushort m_HairSub;
    ushort m_Hair;
    /// <summary>
    /// m_Face is not assigned anywhere in this class, so ReqCreateCharacter always receives 0 for
    /// it.
    /// </summary>
    ushort m_Face;

    /// <summary>
    /// Stays 0 unless the country popup callback reports a selection.
    /// </summary>
    byte m_Country;


    /// <summary>
    /// Set before the create request and checked by OnBtnCreate. Nothing in this class clears it;
    /// only a call to SetNetLock(false) releases it.
    /// </summary>
    bool m_bNetLcok;

    public CCreateWindow()
    { }

    protected override void InitWindow()
    {
    }

    /// <summary>
    /// Also removes the preview model when the window is destroyed without being deactivated first.
    /// </summary>
    public void OnDestroy()
    {
        Global.SelectMgr.DeleteModel();
    }

    void SetRace()
    {
        for (int i = 0; i < m_RaceButton.Length; i++)
        {
            if (i == (int)m_Race - 1)
            {
                m_RaceButton[i].SetDisabledColor(false);
            }
            else
            {
                m_RaceButton[i].SetDisabledColor(true);
            }
        }

        // The first sprite id is ECHARACTER_NAME.KENTAURR plus the race value, and the second adds
        // 10 more. For race value 2 that gives KENTAURR+2 and KENTAURR+12.
        IGlobal.DataMgr.SetAtlasSprite((uint)ECHARACTER_NAME.KENTAURR + ((uint)m_Race), m_RaceSprite[0]);
        IGlobal.DataMgr.SetAtlasSprite((uint)ECHARACTER_NAME.KENTAURR + 10 + ((uint)m_Race), m_RaceSprite[1]);


        // Race name texts have consecutive indices starting at INDEX_RACE_KENTAURR, which is why
        // the one-based race value is offset by one.
        m_RaceLabel.text = string.Format("{0}", IGlobal.DataMgr.GetInterFaceText((uint)EINTERFACETEXT.INDEX_RACE_KENTAURR + (uint)((int)m_Race - 1)));

        // The description comes from the definition for this race and class together. If no
        // definition exists, the label is blanked.
        SCharacterDEF? def = IGlobal.DataMgr.GetCharacterDef((ushort)m_Race, (ushort)m_Class);
        if (def.HasValue)
        {
            m_RaceTextLabel.text = IGlobal.DataMgr.GetGameText(def.Value.RaceTextId);
        }
        else
        {
            m_RaceTextLabel.text = string.Empty;
        }


    }

    void SetClass()
    {
        for (int i = 0; i < m_ClassButton.Length; i++)
        {
            if (i == (int)m_Class - 1)
            {
                m_ClassButton[i].SetDisabledColor(false);
            }
            else
            {
                m_ClassButton[i].SetDisabledColor(true);
            }
        }

        for (int i = 0; i < m_ClassSprite.Length; i++)
        {
            // Every class sprite slot gets the same atlas id, which depends only on the class.
            IGlobal.DataMgr.SetAtlasSprite((uint)ECHARACTER_NAME.KENTAURR_WARRIOR + ((uint)m_Class), m_ClassSprite[i]);
        }

        // Class name texts follow the same consecutive, offset-by-one layout as the race names.
        m_ClassLabel.text = string.Format("{0}", IGlobal.DataMgr.GetInterFaceText((uint)EINTERFACETEXT.INDEX_CLASS_WARRIOR + (uint)((int)m_Class - 1)));

        SCharacterDEF? def = IGlobal.DataMgr.GetCharacterDef((ushort)m_Race, (ushort)m_Class);
        if (def.HasValue)
        {
            m_ClassTextLabel.text = IGlobal.DataMgr.GetGameText(def.Value.ClassTextId);
        }
        else
        {
            m_ClassTextLabel.text = string.Empty;
        }
    }

    void SetCountry()
    {
        // If the window manager returns no popup, nothing happens and the current country stays as
        // it is.
        CCountrySelectWindow Win = Global.WindowMgr.GetDynamicWindow<CCountrySelectWindow>(EWINDOW_ID.CountrySelectWindow);
        if (Win != null)
        {
            Win.SetCloseBtn(false);
            // The lambda captures this window. A cancel (false) leaves m_Country and the country
            // display as they were.
            Win.SetCallBack((bool bRtn, byte Country) =>
            {
                if (bRtn == true)
                {
                    m_Country = Country;
                    SCountryDef? Def = IGlobal.DataMgr.GetCountryDef(m_Country);
                    if (Def.HasValue)
                    {
                        IGlobal.DataMgr.SetAtlasSprite2D(Def.Value.AtlasId, m_CountrySprite, true);
                        m_CountryLabel.text = Def.Value.Name;
                    }
                    else
                    {
                        // An id with no definition clears the sprite and label, but m_Country
                        // still keeps that id and it is sent on create.
                        m_CountrySprite.sprite2D = null;
                        m_CountryLabel.text = string.Empty;
                    }

                }
            });
        }

        
    }
    #region
    public override void OnActive(bool bActive)
    {
        if (bActive == true)
        {
            // The picks reset on each activation, so a reopened window starts from the defaults
            // and not from the earlier choices.
            m_Gender = ECHARACTER_GENDER.MALE;

            m_Race = ECHARACTER_RACE.KENTAURR;
            m_Class = ECHARACTER_CLASS.WARRIOR;
            // SetHair_Init must run after gender and race are set, because the hair button sprites
            // are chosen from both.
            SetHair_Init();


            SetRace();
            SetClass();



            for (int i = 0; i < m_GenderButton.Length; i++)
            {
                if (i == (int)m_Gender)
                {
                    m_GenderButton[i].SetDisabledColor(false);
                }
                else
                {
                    m_GenderButton[i].SetDisabledColor(true);
                }
            }
            // The preview model is built from the picks just reset above.
            Global.SelectMgr.CreateModel(m_Gender, m_Race, m_Class, null, 1);
            if (Global.SelectMgr.Character != null)
            {
                // The meshes stay hidden while the four part loads count down. Callbacks one to
                // three take LoadCNT to 3, 2 and 1; the fourth reaches 0 and shows the model. If
                // fewer than four callbacks arrive, it stays hidden.
                Global.SelectMgr.Character.Unit.SetVisibleMeshRenderer(false);
                int LoadCNT = 4;
                Global.SelectMgr.SetSelectEquip(m_Race, m_Class, m_Gender, false, delegate(CPartsInfo info)
                {
                    LoadCNT--;
                    if (LoadCNT == 0)
                    {
                        Global.SelectMgr.Character.Unit.SetVisibleMeshRenderer(true);
                    }
                });
            }

            // When country selection is off, m_Country stays 0 in the create request.
            if (GlobalLocal.UseSelectCountry == true)
            {
                SetCountry();
            }
            else
            {
                m_CountryText.gameObject.SetActive(false);
            }
        }
        else
        {
            // On deactivation the preview model and its default equipment asset data are released.
            Global.SelectMgr.DeleteModel();
            Global.SelectMgr.ClearDefaultEquipmentAssetBundleData();
        }
    }
    #endregion

    #region 
    public void OnBtnCreate()
    {
        // While a create request is pending, the nickname box is not opened.
        if (IsNetLock() == false)
            Global.WindowMgr.CreateMsgBoxEdit(IGlobal.DataMgr.GetInterFaceText((uint)EINTERFACETEXT.INDEX_INPUT_YOUR_NICKNAME), this, rv);
    }

    /// <summary>
    /// Called by the nickname message box. A false flag means the player cancelled, and nothing is
    /// sent.
    /// </summary>
    void rv(bool b, string Name)
    {
        if (b == true)
        {
            // Names shorter than 2 characters are refused: "A" shows the warning, while "Al"
            // passes on.
            if (2 > Name.Length)
            {
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText((uint)EINTERFACETEXT.INDEX_WARNING_SHORT_CHARACTER), EMSG_BOX_STYLE.DEFAULT, null);
                return;
            }
            // When IsFilter returns false, the name fails the word filter and a warning is shown
            // instead of a request.
            if (IGlobal.DataMgr.IsFilter(Name) == false)
            {
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText((uint)EINTERFACETEXT.INDEX_WARNING_DO_NOT_USAGE_WORD), EMSG_BOX_STYLE.DEFAULT, null);
                return;
            }
            // The lock is set before the request, so further create clicks are ignored until the
            // lock is released from outside.
            SetNetLock(true);
            Global.NetworkMgr.ReqCreateCharacter(Name, (ushort)m_Race, (ushort)m_Class,
                (byte)m_Gender, m_Country, m_Hair, m_Face);
        }
    }

    public void OnBtnCountry()
    {
        SetCountry();
    }
    public void OnBtnMale()
    {       
        m_Gender = ECHARACTER_GENDER.MALE;

        SetHair_Init();
        // The equipment meshes are hidden before the parts are rebuilt with face 0 and the freshly
        // reset m_Hair, and then the equipment is reapplied. The female and race handlers follow
        // the same sequence.
        Global.SelectMgr.Character.Unit.SetVisibleEquipMeshRenderer(false);
        Global.SelectMgr.SetDefaultParts(m_Race, m_Class, m_Gender, 0, m_Hair);
        Global.SelectMgr.SetSelectEquip(m_Race, m_Class, m_Gender, true);

        for (int i = 0; i < m_GenderButton.Length; i++)
        {
            if (i == (int)m_Gender)
            {
                m_GenderButton[i].SetDisabledColor(false);
            }
            else
            {
                m_GenderButton[i].SetDisabledColor(true);
            }
        }
    }

    public void OnBtnFemale()
    {              
        // Same as OnBtnMale, but with the female gender, which also switches the hair button
        // sprites to the female range.
        m_Gender = ECHARACTER_GENDER.FEMALE;


        SetHair_Init();
        Global.SelectMgr.Character.Unit.SetVisibleEquipMeshRenderer(false);
        Global.SelectMgr.SetDefaultParts(m_Race, m_Class, m_Gender, 0, m_Hair);
        Global.SelectMgr.SetSelectEquip(m_Race, m_Class, m_Gender, true);

        for (int i = 0; i < m_GenderButton.Length; i++)
        {
            if (i == (int)m_Gender)
            {
                m_GenderButton[i].SetDisabledColor(false);
            }
            else
            {
                m_GenderButton[i].SetDisabledColor(true);
            }
        }
    }

    public void OnBtnRace0()
    {
        m_Race = ECHARACTER_RACE.KENTAURR;

        SetHair_Init();
        Global.SelectMgr.Character.Unit.SetVisibleEquipMeshRenderer(false);
        Global.SelectMgr.SetDefaultParts(m_Race, m_Class, m_Gender, 0, m_Hair);
        Global.SelectMgr.SetSelectEquip(m_Race, m_Class, m_Gender, true);
        // SetRace runs after the model update and refreshes only the buttons, sprites and labels.
        SetRace();
    }

    public void OnBtnRace1()
    {
        m_Race = ECHARACTER_RACE.AIDIA;


        SetHair_Init();
        Global.SelectMgr.Character.Unit.SetVisibleEquipMeshRenderer(false);
        Global.SelectMgr.SetDefaultParts(m_Race, m_Class, m_Gender, 0, m_Hair);
        Global.SelectMgr.SetSelectEquip(m_Race, m_Class, m_Gender, true);
        SetRace();
    }

    public void OnBtnRace2()
    {

        m_Race = ECHARACTER_RACE.HYBORIAN;

        SetHair_Init();
        Global.SelectMgr.Character.Unit.SetVisibleEquipMeshRenderer(false);
        Global.SelectMgr.SetDefaultParts(m_Race, m_Class, m_Gender, 0, m_Hair);
        Global.SelectMgr.SetSelectEquip(m_Race, m_Class, m_Gender, true);
        SetRace();
    }

    public void OnBtnClass0()
    {
        m_Class = ECHARACTER_CLASS.WARRIOR;
        // A class change keeps the hair and base parts; only the equipment and the choose
        // animation are updated.
        Global.SelectMgr.SetSelectEquip(m_Race, m_Class, m_Gender, true);
        Global.SelectMgr.SetSelectAni_Choose(m_Class);


        SetClass();
    }

    public void OnBtnClass1()
    {
        m_Class = ECHARACTER_CLASS.RANGER;
        Global.SelectMgr.SetSelectEquip(m_Race, m_Class, m_Gender, true);
        Global.SelectMgr.SetSelectAni_Choose(m_Class);

        SetClass();
    }

    public void OnBtnClass2()
    {
        m_Class = ECHARACTER_CLASS.MAGE;
        Global.SelectMgr.SetSelectEquip(m_Race, m_Class, m_Gender, true);
        Global.SelectMgr.SetSelectAni_Choose(m_Class);

        SetClass();

    }

    
    public void SetNetLock(bool bLock)
    {
        m_bNetLcok = bLock;
    }

    public bool IsNetLock()
    {
        return m_bNetLcok;
    }
      #endregion 


    public void OnDragChild(UnityEngine.Vector2 Delta)
    {
        // Turns the model about its vertical axis by -0.5 times the horizontal drag, so dragging
        // 10 to the right gives -5.
        Global.SelectMgr.SetModelRotation(0, -0.5f * Delta.x, 0);
    }

    public void OnOnClickChild()
    {
        Global.SelectMgr.SetSelectAni_Choose(m_Class);
    }

    /// <summary>
    /// Used by the hair buttons. It refreshes the highlights, then rebuilds m_Hair and applies only
    /// the hair part to the model.
    /// </summary>
    void SetHair()
    {
        for (int i = 0; i < m_HairButton.Length; i++)
        {           
            if (i == m_HairGroup)
            {
                m_HairButton[i].SetDisabledColor(false);
            }
            else
            {
                m_HairButton[i].SetDisabledColor(true);
            }
        }

        for (int i = 0; i < m_HairSubButton.Length; i++)
        {
            if (i == m_HairSub)
            {
                m_HairSubButton[i].SetDisabledColor(false);
            }
            else
            {
                m_HairSubButton[i].SetDisabledColor(true);
            }
        }

        // The times-three step assumes three sub-variants per group, matching the three sub
        // buttons.
        m_Hair = (ushort)((m_HairGroup * 3) + m_HairSub);
        Global.SelectMgr.SetBaseHairParts(m_Race, m_Class, m_Gender, m_Hair);
    }

    void SetHair_Init()
    {
        m_HairGroup = 0;
        m_HairSub = 0;
        m_Hair = (ushort)((m_HairGroup * 3) + m_HairSub);

        uint BaseSpriteID = 0;
        for (int i = 0; i < m_HairButton.Length; i++)
        {
            if (m_Gender == ECHARACTER_GENDER.MALE)
            {
                // Male hair sprites are 1000 + race*10 + i and female ones are 1100 + race*10 + i.
                // For example, a female of race value 2 gives button 1 the sprite 1121.
                BaseSpriteID = 1000u + ((uint)m_Race * 10u) + (uint)i;
            }
            else
            {
                BaseSpriteID = 1100u + ((uint)m_Race * 10u) + (uint)i;
            }
            m_HairButton[i].SetSprite(BaseSpriteID);
        }

        // Highlights group 0 and sub 0 to match the reset. Unlike SetHair, it does not apply hair
        // parts, because its callers build the model parts themselves.
        for (int i = 0; i < m_HairButton.Length; i++)
        {
            if (i == m_HairGroup)
            {
                m_HairButton[i].SetDisabledColor(false);
            }
            else
            {
                m_HairButton[i].SetDisabledColor(true);
            }
        }

        for (int i = 0; i < m_HairSubButton.Length; i++)
        {
            if (i == m_HairSub)
            {
                m_HairSubButton[i].SetDisabledColor(false);
            }
            else
            {
                m_HairSubButton[i].SetDisabledColor(true);
            }
        }
    }
    public void OnBtnHair0()
    {
        m_HairGroup = 0;
        m_HairSub = 0;

        SetHair();
    }

    public void OnBtnHair1()
    {
        // Choosing a new hair group always resets the variant to the first one.
        m_HairGroup = 1;
        m_HairSub = 0;
        SetHair();
    }

    public void OnBtnHair2()
    {
        m_HairGroup = 2;
        m_HairSub = 0;
        SetHair();
    }

    public void OnBtnSubHair0()
    {
        m_HairSub = 0;
        SetHair();
    }

    public void OnBtnSubHair1()
    {
        m_HairSub = 1;
        SetHair();
    }

    public void OnBtnSubHair2()
    {
        m_HairSub = 2;
        SetHair();
    }

    public void OnBackBtnClick()
    {
        // The window is destroyed before the game returns to login.
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.CreateWindow);
        Global.GameMgr.BackToLogin(false);
    }
}
