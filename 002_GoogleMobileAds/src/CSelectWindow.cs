/*
 * Drives the character select screen: a scrolling list of characters, labels and icons for the
 * shown hero, and start, delete and back actions that go to Global.SelectMgr and Global.GameMgr.
 * CheckSelectInfo removes the preview model and waits frame by frame until pending asset bundle
 * callbacks finish. It then loads the field set by SetNextMap and destroys this window. Drags and
 * taps on the preview go to SelectMgr for the model's rotation and the class pose.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class CSelectWindow : CWindow
{
    public CButtonControl m_StartBtn;
    public CButtonControl m_BackBtn;

    public UILabel m_NameLabel;
    public UILabel m_LevelLabel;
    public UILabel m_RaceLabel;
    public UILabel m_ClassLabel;

    public UISprite m_RaceSprite;
    public UISprite m_ClassSprite;

    /// <summary>
    /// Field to load once the select screen finishes. SetNextMap writes it, and it is read only
    /// when the loading wait ends.
    /// </summary>
    [HideInInspector]
    public UInt16 m_NextFieldID;
    /// <summary>
    /// Keeps Coroutine_CheckSelectInfo polling until the coroutine clears it.
    /// </summary>
    private Boolean m_bStart = false;

    /// <summary>
    /// Class of the hero last shown by SetHeorInFo, used to pick the pose on tap.
    /// </summary>
    private UInt16 m_Class;

    public GameObject m_ListCharacter;
    public UIReuseGrid m_Grid;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void InitWindow()
    {
    }

    //------------------------------------------------------------------------------------------------
    public void SetCharacters(PacketDataDef.CHARACTERLIST_INFO[] characterLists)
    {
        // With one character or none, the list is hidden and the grid is left as it was.
        if (characterLists.Length <= 1)
        {
            m_ListCharacter.SetActive(false);
            return;
        }

        if (m_ListCharacter.activeSelf == false)
        {
            m_ListCharacter.SetActive(true);
        }

        // The grid is reset and emptied before each rebuild so repeated calls do not stack cells.
        m_Grid.InitData();

        m_Grid.ClearItem(false);

        for (int n = 0; n < characterLists.Length; ++n)
        {
            CSelectWindowCellData pData = new CSelectWindowCellData();
            pData.CharacterIdx = characterLists[n].Idx;

            m_Grid.AddItem(pData, false);
        }

        // Scrolls to the character index SelectMgr has selected, then redraws every cell.
        m_Grid.SetPostion(Global.SelectMgr.GetCharacterSelectIdx());
        m_Grid.UpdateAllCellData();
    }

    public void UpdateAllCharacterCellData()
    {
        m_Grid.UpdateAllCellData();
    }

    public void DeleteCharacter()
    {
        m_Grid.RemoveCellAll();
    }

    //------------------------------------------------------------------------------------------------
    public void SetHeorInFo(UInt16 Race, UInt16 Class, string Name, UInt16 Level)
    {
        m_Class = Class;

        m_NameLabel.text = Name;
        m_LevelLabel.text = String.Format("Level {0}", Level);
        // Text and sprite ids are fixed offsets from race and class. Race 2 gives text 81 and
        // sprite 201, and class 3 gives text 92 and sprite 102.
        m_RaceLabel.text = String.Format("{0}", IGlobal.DataMgr.GetInterFaceText((UInt32)(79 + Race)));
        m_ClassLabel.text = String.Format("{0}", IGlobal.DataMgr.GetInterFaceText((UInt32)(89 + Class)));


        IGlobal.DataMgr.SetAtlasSprite((UInt32)(199 + Race), m_RaceSprite);
        IGlobal.DataMgr.SetAtlasSprite((UInt32)(99 + Class), m_ClassSprite);
    }

    public void CheckSelectInfo()
    {
        m_bStart = true;

        // The preview model is removed now, and again in the coroutine after the wait.
        Global.SelectMgr.DeleteModel();

        this.StartCoroutine("Coroutine_CheckSelectInfo");
    }

    IEnumerator Coroutine_CheckSelectInfo()
    {
        while (m_bStart == true)
        {
            // Both asset bundle callback counters must be zero in the same frame. Until then the
            // loop yields one frame at a time.
            if (IGlobal.AssetBundleMgr.GetAssetBundleSetTaskCallbackCount == 0 &&
                IGlobal.AssetBundleMgr.GetAssetBundleTaskCallbackAsyncCount == 0)
            {
                m_bStart = false;
            }

            yield return 0;
        }

        Global.SelectMgr.DeleteModel();
        // m_NextFieldID must already be set through SetNextMap, since it is read only here.
        Global.SceneMgr.LoadLevel_Scene(m_NextFieldID, false);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.SelectWindow);
    }

    //==========================================================================
    /// <summary>
    /// 선택
    /// </summary>
    public void OnStartBtnClick()
    {
        // Disabled so a second tap cannot send another character info request.
        m_StartBtn.SetEnabled(false);

        Global.SelectMgr.ReqCharacterInfo();
    }

    public void OnDeleteBtnClick()
    {
        string CheckText = String.Format(IGlobal.DataMgr.GetInterFaceText(12038), IGlobal.DataMgr.GetInterFaceText(12039));

        Global.WindowMgr.CreateMsgBoxEdit(CheckText, null, (bool b, string Name) =>
        {
            // Deletion needs the user to type text 12039 exactly. Equals compares
            // case-sensitively, so any other input, or a cancel, does nothing.
            if (b == true && Name.Equals(IGlobal.DataMgr.GetInterFaceText(12039)))
            {
                Global.SelectMgr.ReqDeleteCharacter();
            }
        });
    }
    /// <summary>
    /// 돌아가기
    /// </summary>
    public void OnBackBtnClick()
    {
        Global.GameMgr.BackToLogin(false);
    }

    public void OnChangeChaLeft()
    {

    }

    public void OnChangeChaRight()
    {

    }

    public void SetNextMap(UInt16 FieldID)
    {
        m_NextFieldID = FieldID;
    }

    public void OnDragChild(Vector2 Delta)
    {
        // A horizontal drag turns the model about Y at -0.5 per unit, so a drag of 40 to the right
        // gives -20.
        Global.SelectMgr.SetModelRotation(0.0f, -0.5f * Delta.x, 0.0f);
    }

    public void OnOnClickChild()
    {
        // m_Class comes from the last SetHeorInFo call.
        Global.SelectMgr.SetSelectAni_Choose((ECHARACTER_CLASS)this.m_Class);
    }
}
