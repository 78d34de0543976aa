/*
 * Draws one row of a reusable hero achievement list. UpdateData looks up the step, the definition
 * and the server record for the row, and draws the name, progress and rewards. SetBtnState then
 * picks a state, which SetUI draws. Only the Recv state enables the button, whose handler
 * OnRecvBtnClick requests the reward, and reward icons open tooltips through OnRwdClick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CAchieveHeroListCell : UIReuseScrollViewCell
{
   public UILabel m_AchieveName;
   public UILabel m_AchieveExpLabel;
   public UISlider m_AchieveExp;
   public UISprite m_BackSprite;
   public UISprite m_CompleteSprite;
   public UISprite m_RecvSprite;
   public UISprite m_SliderBack;
   public GameObject[] m_AchieveRwdIconPos;
   /// <summary>
   /// Built on the first UpdateData and kept across reuse. Each icon's Data is set to its slot
   /// index.
   /// </summary>
   CIcon2D[] m_AchieveRwdIcons;

   public CButtonControl m_RecvBtnControl;
   public UISprite[] m_RecvBack;

   private ESTATE m_eState = ESTATE.Run;
   CAchieveHeroListdata m_Data;
   SAchieveProcess? m_ProcessData = null;
   SAchieveDEF? m_DefData = null;
   /// <summary>
   /// Server record for the row's definition; it may be absent.
   /// </summary>
   PacketDataDef.SYN_ACHIEVE_INFO? m_AchieveValue = null;

   public override void UpdateData(IReuseCellData CellData)
   {
      // Precondition: CellData must be a CAchieveHeroListdata, because m_Data is used without a
      // null check.
      m_Data = CellData as CAchieveHeroListdata;
      if (m_AchieveRwdIcons == null)
      {
         m_AchieveRwdIcons = new CIcon2D[m_AchieveRwdIconPos.Length];
         for (int i = 0; i < m_AchieveRwdIconPos.Length; ++i)
         {
            if (m_AchieveRwdIcons[i] == null)
               m_AchieveRwdIcons[i] = Global.WindowMgr.CreateIcon2D(m_AchieveRwdIconPos[i], this, "OnRwdClick").GetComponent<CIcon2D>();
         }
      }
      for (int i = 0; i < m_AchieveRwdIcons.Length; ++i)
      {
         m_AchieveRwdIcons[i].Data = i;
         m_AchieveRwdIcons[i].SetSound(9003, UIABPlaySound.Trigger.OnClick);
      }

      m_ProcessData = IGlobal.DataMgr.GetAchieveProcess(m_Data.m_ProcessId);
      m_DefData = IGlobal.DataMgr.GetAchieveDef(m_Data.m_AchieveDefId);
      m_AchieveValue = Global.AchieveMgr.GetAchieve(m_Data.m_AchieveDefId);

      // A missing step or definition stops the refresh before any label, reward or state changes,
      // so a reused cell keeps the previous row's content.
      if (null == m_ProcessData)
         return;
      if (null == m_DefData)
         return;


      // The name comes ready-made from the row data, not from game text.
      m_AchieveName.text = m_Data.m_AchieveName;

      // Clamps progress in place on the shared data object: current 15 of maximum 10 shows 10 / 10
      // and a full slider.
      if (m_Data.m_AchieveCurExp > m_Data.m_AchieveMaxExp)
         m_Data.m_AchieveCurExp = m_Data.m_AchieveMaxExp;

      m_AchieveExpLabel.text = string.Format("{0} / {1}", string.Format("{0:n0}", m_Data.m_AchieveCurExp),
                                                            string.Format("{0:n0}", m_Data.m_AchieveMaxExp));
      m_AchieveExp.value = (float)m_Data.m_AchieveCurExp / (float)m_Data.m_AchieveMaxExp;

      // SetBtnState must run before SetUI, which draws the state it stores.
      SetReward();
      SetBtnState();
      SetUI(m_eState);
   }
   void SetReward()
   {
      // Reads m_ProcessData.Value without a check, so this depends on UpdateData's guard. Slots
      // without a reward are hidden, and a null list hides every slot.
      List<SAchieveReward> list = IGlobal.DataMgr.GetAchieveRewardList(m_ProcessData.Value.RewardId);
      for (int i = 0; i < m_AchieveRwdIcons.Length; ++i)
         GlobalUtill.GameObjectActive(m_AchieveRwdIcons[i].gameObject, list != null && i < list.Count);
      if (list == null) return;
      for (int i = 0; i < list.Count; i++)
      {
         if (i >= m_AchieveRwdIcons.Length)
            break;

         switch ((EPROPERTY_TYPE)list[i].Type)
         {
            case EPROPERTY_TYPE.POINT:
               m_AchieveRwdIcons[i].SetPointSprite((EPOINT_TYPE)list[i].ItemId);
               m_AchieveRwdIcons[i].SetCount(list[i].Amount);
               break;
            case EPROPERTY_TYPE.ITEM:
               SItemDEF? itemdef = IGlobal.DataMgr.GetItemDef(list[i].ItemId);
               if (itemdef.HasValue)
                  m_AchieveRwdIcons[i].SetItem(itemdef, (uint)list[i].Amount);
               break;
            case EPROPERTY_TYPE.BOOTY:
               SBootyDEF? bootydef = IGlobal.DataMgr.GetBootyDef(list[i].ItemId);
               if (bootydef.HasValue)
               {
                  m_AchieveRwdIcons[i].SetBooty(bootydef , (uint)list[i].Amount);
               }
               break;
         }
      }
   }
   /// <summary>
   /// An unfinished row is Run. A finished row is Recv when the row data's m_bRecvUpdate flag is 1,
   /// and Complete otherwise. Every path past the flag check stores Complete, whether or not the
   /// server record matches a final step.
   /// </summary>
   void SetBtnState()
   {                      
      if (m_Data.m_AchieveCurExp < m_Data.m_AchieveMaxExp)
      {
         m_eState = ESTATE.Run;
      }
      else
      {
         if (m_Data.m_bRecvUpdate == 1)                  
         {
            m_eState = ESTATE.Recv;   
         }
         else 
         {
            if (m_Data.m_AchieveCurExp == m_Data.m_AchieveMaxExp)
            {
               // m_AchieveValue is only read with .Value when it has a value.
               if (m_AchieveValue.HasValue && m_AchieveValue.Value.ProcessId == m_ProcessData.Value.ProcessId)
               {
                  if (m_ProcessData.Value.NextProcessId == 0)
                  {
                     m_eState = ESTATE.Complete;
                     return;
                  }
               }
            }
            m_eState = ESTATE.Complete;
         }
      }
   }       
   /// <summary>
   /// Only Recv enables the button. Only Complete switches the tint to gray, which is applied to
   /// the slider back, name, progress label, button caption and reward icons.
   /// </summary>
   void SetUI(ESTATE State)
   {
      Color c = Color.white;
      switch (State)
      {
      case ESTATE.Run:
         {
            GlobalUtill.GameObjectActive(m_BackSprite, true);
            GlobalUtill.GameObjectActive(m_RecvSprite, false);
            GlobalUtill.GameObjectActive(m_CompleteSprite, false);
            c = Color.white;

            m_RecvBtnControl.SetText(IGlobal.DataMgr.GetInterFaceText(6104));
            m_RecvBtnControl.SetEnabled(false);
         }
         break;
      case ESTATE.Move:
         {
            GlobalUtill.GameObjectActive(m_BackSprite, true);
            GlobalUtill.GameObjectActive(m_RecvSprite, false);
            GlobalUtill.GameObjectActive(m_CompleteSprite, false);
            c = Color.white;

            m_RecvBtnControl.SetText(IGlobal.DataMgr.GetInterFaceText(112));
            m_RecvBtnControl.SetEnabled(false);
         }
         break;
      case ESTATE.Recv:
         {
            GlobalUtill.GameObjectActive(m_BackSprite, false);
            GlobalUtill.GameObjectActive(m_RecvSprite, true);
            GlobalUtill.GameObjectActive(m_CompleteSprite, false);
            c = Color.white;

            m_RecvBtnControl.SetText(IGlobal.DataMgr.GetInterFaceText(852));
            m_RecvBtnControl.SetEnabled(true);
         }
         break;
      case ESTATE.Complete:
         {
            GlobalUtill.GameObjectActive(m_BackSprite, false);
            GlobalUtill.GameObjectActive(m_RecvSprite, false);
            GlobalUtill.GameObjectActive(m_CompleteSprite, true);
            c = Color.gray;

            m_RecvBtnControl.SetText(IGlobal.DataMgr.GetInterFaceText(816));
            m_RecvBtnControl.SetEnabled(false);
         }
         break;
      }
      // Shows the back sprite whose index equals the state's integer value and hides all the
      // others.
      for (int i = 0; i < m_RecvBack.Length; ++i)
      {
         if (i == (int)State)
            GlobalUtill.GameObjectActive(m_RecvBack[i].gameObject, true);
         else
            GlobalUtill.GameObjectActive(m_RecvBack[i].gameObject, false);
      }

      m_SliderBack.color = c;
      m_AchieveName.color = c;
      m_AchieveExpLabel.color = c;
      m_RecvBtnControl.m_Label.color = c;
      for (int i = 0; i < m_AchieveRwdIcons.Length; ++i)
      {
         m_AchieveRwdIcons[i].SetColor(c);
      }
   }
   public void OnRecvBtnClick()
   {
      // The request is skipped while the achievement network lock is held. The handler does not
      // check m_eState; SetUI enables the button only in Recv.
      if (Global.NetworkMgr.IsNetLock(ENET_LOCK.ACHIEVE) == false)
      {         
         Global.NetworkMgr.ReqRewardAchieve(m_Data.m_ProcessId, m_Data.m_AchieveDefId);
      }
   }
   /// <summary>
   /// Tooltip for the clicked reward slot. A null list, or an index beyond the list, shows nothing.
   /// </summary>
   public void OnRwdClick(CBaseIcon Icon)
   {
      // Slot index stored on the icon by UpdateData.
      int idx = (int)Icon.Data;
      SAchieveProcess? achieveprocess = IGlobal.DataMgr.GetAchieveProcess(m_Data.m_ProcessId);
      if (!achieveprocess.HasValue)          return;
      List<SAchieveReward> list = IGlobal.DataMgr.GetAchieveRewardList(achieveprocess.Value.RewardId);
      if (list == null || idx < 0 || idx >= list.Count) return;
      if (list[idx].Type == (ushort)EPROPERTY_TYPE.ITEM)
      {
         var itemdef = IGlobal.DataMgr.GetItemDef(list[idx].ItemId);
         if (itemdef.HasValue)
            Global.ItemMgr.ShowSimpleToolTip(itemdef);
      }
      else if (list[idx].Type == (ushort)EPROPERTY_TYPE.BOOTY)
      {
         var bootydef = IGlobal.DataMgr.GetBootyDef(list[idx].ItemId);
         if (bootydef.HasValue)
            Global.BootyMgr.ShowToolTip(bootydef);
      }
      else if (list[idx].Type == (ushort)EPROPERTY_TYPE.POINT)
      {
         CCurrencyManager.ShowToolTip((EPOINT_TYPE)list[idx].ItemId , list[idx].Amount);
      }
   }
}
