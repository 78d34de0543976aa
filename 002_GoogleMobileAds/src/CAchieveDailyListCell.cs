/*
 * Draws one row of a reusable daily achievement list and handles its two kinds of click.
 * UpdateData takes the row's data object and looks up the achievement definition, the current step
 * and the server record. It then draws the name, progress and point value, and calls SetReward,
 * SetState and SetUI in that order, because SetUI draws the state that SetState stores. The stored
 * state also decides what OnbtnClick does: Move opens a related menu screen, Recv asks the network
 * manager for the reward, and Run or Complete do nothing. OnRwdClick shows a tooltip for the
 * reward behind the clicked icon slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CAchieveDailyListCell : UIReuseScrollViewCell
{
   public UILabel m_AchieveName;
   public UILabel m_Point;
   public UILabel m_AchieveExpLabel;
   public UISlider m_AchieveExp;
   public UISprite m_BackSprite;
   public UISprite m_CompleteSprite;
   public UISprite m_RecvSprite;
   public UILabel m_PointLabel;
   public UISprite m_PointSprite;
   public UISprite m_PointSprite_d;
   public UISprite m_SliderBack; 
   /// <summary>
   /// One anchor per reward slot. Its length fixes how many reward icons the row can show, so
   /// rewards past that count are never drawn.
   /// </summary>
   public GameObject[] m_AchieveRwdIconPos;
   /// <summary>
   /// Created the first time UpdateData runs on this cell and kept when the cell is reused for
   /// other rows.
   /// </summary>
   CIcon2D[] m_AchieveRwdIcons;

   public CButtonControl m_MoveBtnControl;
   /// <summary>
   /// Indexed by the integer value of ESTATE. SetUI shows only the element whose index equals the
   /// current state and hides all the others.
   /// </summary>
   public UISprite[] m_MoveBack;

   /// <summary>
   /// Row data from the last UpdateData. UpdateData may lower its current progress in place when it
   /// exceeds the maximum.
   /// </summary>
   CAchieveDailyListData m_Data;

   /// <summary>
   /// Lookups for the current row, refreshed on every UpdateData. The server record may be absent
   /// even when the definition and the step are present.
   /// </summary>
   SAchieveDEF? m_AchieveData = null;
   SAchieveProcess? m_ProcessData = null;
   PacketDataDef.SYN_ACHIEVE_INFO? m_AchieveValue = null;
   /// <summary>
   /// Written by SetState and read by SetUI and OnbtnClick to decide what is drawn and what a click
   /// does.
   /// </summary>
   ESTATE m_eState = ESTATE.Run;

   public override void UpdateData(IReuseCellData CellData) 
   {
      // Precondition: CellData must be a CAchieveDailyListData, because m_Data is used below
      // without a null check.
      m_Data = CellData as CAchieveDailyListData;
      // Icons are built lazily, once per cell, with OnRwdClick on this component wired as their
      // click handler.
      if(m_AchieveRwdIcons == null)
      {
         m_AchieveRwdIcons = new CIcon2D[m_AchieveRwdIconPos.Length];
         for (int i = 0; i < m_AchieveRwdIconPos.Length;++i)
         {
            if(m_AchieveRwdIcons[i] == null)
               m_AchieveRwdIcons[i] = Global.WindowMgr.CreateIcon2D(m_AchieveRwdIconPos[i], this,"OnRwdClick").GetComponent<CIcon2D>();
         }
      }
      // Each icon's Data holds its slot index, which OnRwdClick casts back to pick the reward. The
      // index and the click sound are set again on every refresh.
      for (int i = 0; i < m_AchieveRwdIcons.Length; ++i)
      {
         m_AchieveRwdIcons[i].Data = i;
         m_AchieveRwdIcons[i].SetSound(9003,UIABPlaySound.Trigger.OnClick);
      }

      // All three lookups run before either guard, so the fields are overwritten even when the row
      // then stops early.
      m_AchieveData = IGlobal.DataMgr.GetAchieveDef(m_Data.m_AchieveDefId);
      m_ProcessData = IGlobal.DataMgr.GetAchieveProcess(m_Data.m_ProcessId);
      m_AchieveValue = Global.AchieveMgr.GetAchieve(m_Data.m_AchieveDefId);
      // If the definition or the step is missing, the method returns before labels, rewards and
      // state are touched, so a reused cell keeps whatever the previous row drew.
      if (null == m_AchieveData)
         return;
      if (null == m_ProcessData)
         return;

      // The name text is itself a format string. The step's Progress is inserted with thousands
      // separators, so 1500 appears as 1,500 under an English culture.
      string strTmp = string.Format(IGlobal.DataMgr.GetGameText(m_AchieveData.Value.NameId), string.Format("{0:n0}", m_ProcessData.Value.Progress));
      m_AchieveName.text = strTmp;


      // Clamps progress so the label and slider never go past full: current 12 of maximum 10 reads
      // 10 / 10. The clamp writes into the shared data object, and SetState then treats the row as
      // finished because it compares with >=.
      if (m_Data.m_AchieveCurExp > m_Data.m_AchieveMaxExp)
         m_Data.m_AchieveCurExp = m_Data.m_AchieveMaxExp;
      

      m_AchieveExpLabel.text = string.Format("{0} / {1}", string.Format("{0:n0}", m_Data.m_AchieveCurExp),
                                                            string.Format("{0:n0}", m_Data.m_AchieveMaxExp));
      // Fraction filled: current 3 of maximum 10 sets the slider to 0.3.
      m_AchieveExp.value = (float)m_Data.m_AchieveCurExp/(float)m_Data.m_AchieveMaxExp;

      // Starts at 0, then takes the step's reward point value.
      m_Point.text = string.Format("{0}", 0);
      if(m_ProcessData != null)
         m_Point.text = string.Format("{0}", m_ProcessData.Value.RewardPoint);

      // SetState must run before SetUI, which draws the state SetState has just stored.
      SetReward();
      SetState();
      SetUI(m_eState);
   }
   /// <summary>
   /// Fills the reward icons from the step's reward list in order. Rewards beyond the number of
   /// icon slots are dropped. Slots with no reward are hidden; slots whose definition is not
   /// found keep the content they had before.
   /// </summary>
   void SetReward()
   {      
      if (null == m_ProcessData)
         return;
      List<SAchieveReward> list = IGlobal.DataMgr.GetAchieveRewardList(m_ProcessData.Value.RewardId);
      // Visibility is settled for every slot before any content is set. A null list hides all
      // slots before the method returns.
      for (int i = 0; i < m_AchieveRwdIcons.Length; ++i)
         GlobalUtill.GameObjectActive(m_AchieveRwdIcons[i].gameObject, list != null && i < list.Count);
      if (list == null) return;
      for(int i=0; i< list.Count; i++)
      {
         if(i >= m_AchieveRwdIcons.Length)
            break;

         // Type values other than the three handled kinds leave the slot visible with its earlier
         // content.
         switch ((EPROPERTY_TYPE)list[i].Type)
         {
            case EPROPERTY_TYPE.POINT:
               // For point rewards, ItemId names the point kind, not an item.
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
                  m_AchieveRwdIcons[i].SetBooty(bootydef, (uint)list[i].Amount);
               }
               break;
         }
      }      
   }
   /// <summary>
   /// Chooses the state from progress and the server record. A finished row becomes Recv, or
   /// Complete when the server record points at this same step and the step has no next step. An
   /// unfinished row becomes Move when its achievement type is in the list below, and Run
   /// otherwise. The method reads m_ProcessData.Value and m_AchieveData.Value, so it depends on
   /// UpdateData's guards having passed.
   /// </summary>
   void SetState()
   {      
      if (m_Data.m_AchieveCurExp >= m_Data.m_AchieveMaxExp)
      {
         // With no server record for this definition the reward can still be claimed.
         if (m_AchieveValue.HasValue && m_AchieveValue.Value.ProcessId == m_ProcessData.Value.ProcessId)
         {
            // Example: a record at step 7 and a row at step 7 with NextProcessId 0 gives Complete.
            // With NextProcessId 8, the same row gives Recv.
            if (m_ProcessData.Value.NextProcessId == 0)
            {
               m_eState = ESTATE.Complete;
            }
            else
               m_eState = ESTATE.Recv;
         }
         else
            m_eState = ESTATE.Recv;
      }
      else if (
         (EACHIEVE_TYPE)m_AchieveData.Value.Type == EACHIEVE_TYPE.ENHANCED ||
         (EACHIEVE_TYPE)m_AchieveData.Value.Type == EACHIEVE_TYPE.SET ||
         (EACHIEVE_TYPE)m_AchieveData.Value.Type == EACHIEVE_TYPE.SOULSTONE ||
         (EACHIEVE_TYPE)m_AchieveData.Value.Type == EACHIEVE_TYPE.ASTRA_EXTRACT ||
         (EACHIEVE_TYPE)m_AchieveData.Value.Type == EACHIEVE_TYPE.CRAFT ||
         (EACHIEVE_TYPE)m_AchieveData.Value.Type == EACHIEVE_TYPE.DECOMPOSITION ||
         (EACHIEVE_TYPE)m_AchieveData.Value.Type == EACHIEVE_TYPE.MAKE ||
         (EACHIEVE_TYPE)m_AchieveData.Value.Type == EACHIEVE_TYPE.ALCHEMY ||
         (EACHIEVE_TYPE)m_AchieveData.Value.Type == EACHIEVE_TYPE.DESCENT ||
         (EACHIEVE_TYPE)m_AchieveData.Value.Type == EACHIEVE_TYPE.WINGSTONE ||
         (EACHIEVE_TYPE)m_AchieveData.Value.Type == EACHIEVE_TYPE.WINGENCHANT ||
         (EACHIEVE_TYPE)m_AchieveData.Value.Type == EACHIEVE_TYPE.TRANSFORM_DEFENSE||
         (EACHIEVE_TYPE)m_AchieveData.Value.Type == EACHIEVE_TYPE.TRANSFORM_ATTACK||
         (EACHIEVE_TYPE)m_AchieveData.Value.Type == EACHIEVE_TYPE.TERRITORY_COMPLETE_COUNT||
         (EACHIEVE_TYPE)m_AchieveData.Value.Type == EACHIEVE_TYPE.POLLUTED_TERRITORY_COMPLETE_COUNT||
         (EACHIEVE_TYPE)m_AchieveData.Value.Type == EACHIEVE_TYPE.WEEKLY_TERRITORY_COMPLETE_COUNT||
         (EACHIEVE_TYPE)m_AchieveData.Value.Type == EACHIEVE_TYPE.ASTRA_EXTRACT ||
         (EACHIEVE_TYPE)m_AchieveData.Value.Type == EACHIEVE_TYPE.WEEKLY_GAIN_ASTRA ||
         (EACHIEVE_TYPE)m_AchieveData.Value.Type == EACHIEVE_TYPE.ENCHANT_ASTRA ||
         (EACHIEVE_TYPE)m_AchieveData.Value.Type == EACHIEVE_TYPE.GUILD_MOUNT_COUNT ||
         (EACHIEVE_TYPE)m_AchieveData.Value.Type == EACHIEVE_TYPE.GUILD_CROP_COUNT ||
         (EACHIEVE_TYPE)m_AchieveData.Value.Type == EACHIEVE_TYPE.INDUN_ENTER_COUNT ||
         (EACHIEVE_TYPE)m_AchieveData.Value.Type == EACHIEVE_TYPE.INDUN_COMPLETE_COUNT ||
         (EACHIEVE_TYPE)m_AchieveData.Value.Type == EACHIEVE_TYPE.INDUN_GRILL_ENTER_COUNT ||
         (EACHIEVE_TYPE)m_AchieveData.Value.Type == EACHIEVE_TYPE.INDUN_GRILL_COMPLETE_COUNT ||
         (EACHIEVE_TYPE)m_AchieveData.Value.Type == EACHIEVE_TYPE.INDUN_HARD_ENTER_COUNT ||
         (EACHIEVE_TYPE)m_AchieveData.Value.Type == EACHIEVE_TYPE.INDUN_HARD_COMPLETE_COUNT ||
         (EACHIEVE_TYPE)m_AchieveData.Value.Type == EACHIEVE_TYPE.COSTUME_CRAFT ||
         (EACHIEVE_TYPE)m_AchieveData.Value.Type == EACHIEVE_TYPE.COSTUME_EXTRACT
         )
      {
         // Every type in this list has a case in OnbtnClick's Move branch. A type added here
         // without a matching case there would show an enabled button that does nothing when
         // clicked.
         m_eState = ESTATE.Move;
      }
      else
         m_eState = ESTATE.Run;            	
   }
   /// <summary>
   /// Shows the sprite set for the state, sets the button caption and enabled flag, then applies
   /// one tint to the point label, slider back, name, progress label and reward icons. Only
   /// Complete uses gray, and only Complete disables the button.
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

            // Captions come from interface text ids. Run and Move differ only in their caption.
            m_MoveBtnControl.SetText(IGlobal.DataMgr.GetInterFaceText(6104));
            m_MoveBtnControl.SetEnabled(true, true);
         }
         break;
      case ESTATE.Move:
         {
            GlobalUtill.GameObjectActive(m_BackSprite, true);
            GlobalUtill.GameObjectActive(m_RecvSprite, false);
            GlobalUtill.GameObjectActive(m_CompleteSprite, false);
            c = Color.white;

            m_MoveBtnControl.SetText(IGlobal.DataMgr.GetInterFaceText(112));
            m_MoveBtnControl.SetEnabled(true, true);
         }
         break;
      case ESTATE.Recv:
         {
            GlobalUtill.GameObjectActive(m_BackSprite, false);
            GlobalUtill.GameObjectActive(m_RecvSprite, true);
            GlobalUtill.GameObjectActive(m_CompleteSprite, false);
            c = Color.white;

            m_MoveBtnControl.SetText(IGlobal.DataMgr.GetInterFaceText(852));
            m_MoveBtnControl.SetEnabled(true, true);
         }
         break;
      // The finished final step: complete sprite, gray tint and a disabled button.
      case ESTATE.Complete:
         {
            GlobalUtill.GameObjectActive(m_BackSprite, false);
            GlobalUtill.GameObjectActive(m_RecvSprite, false);
            GlobalUtill.GameObjectActive(m_CompleteSprite, true);
            c = Color.gray;

            m_MoveBtnControl.SetText(IGlobal.DataMgr.GetInterFaceText(816));
            m_MoveBtnControl.SetEnabled(false, true);
         }
         break;
      }
      for (int i = 0; i < m_MoveBack.Length; ++i)
      {
         if (i == (int)State)
            GlobalUtill.GameObjectActive(m_MoveBack[i].gameObject, true);
         else
            GlobalUtill.GameObjectActive(m_MoveBack[i].gameObject, false);
      }

      // Exactly one of the two point sprites is visible: the normal one for a white tint, the
      // dimmed one for gray.
      GlobalUtill.GameObjectActive(m_PointSprite.gameObject, c == Color.white?true:false);
      GlobalUtill.GameObjectActive(m_PointSprite_d.gameObject, c == Color.gray?true:false);

      m_PointLabel.color = c;

      m_SliderBack.color = c;
      m_AchieveName.color = c;
      m_AchieveExpLabel.color = c;
      for (int i = 0; i < m_AchieveRwdIcons.Length; ++i )
      {
         m_AchieveRwdIcons[i].SetColor(c);
      }      
   }
   /// <summary>
   /// Acts on the state stored by SetState. Move opens a screen that depends on the achievement
   /// type, Recv requests the reward, and Run or Complete fall through with no effect.
   /// </summary>
   public void OnbtnClick()
   {
      switch(m_eState)
      {
         case ESTATE.Move:
         {
            // Guards against a click arriving when UpdateData found no definition.
            if(null==m_AchieveData)
            {
               break;
            }

            // Most Move cases act only while both the achievement window and the hero menu are
            // open. The dungeon cases further down check only menuwindow.
            CAchieveWindow wnd = Global.WindowMgr.GetActiveWindow<CAchieveWindow>(EWINDOW_ID.AchieveWindow);
            CHeroMenuWindow menuwindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);

            switch ((EACHIEVE_TYPE)m_AchieveData.Value.Type)
            {
               case EACHIEVE_TYPE.ENHANCED:
                  {
                     if ( null != wnd && null != menuwindow )
                     {
                        menuwindow.OnShowEnhanced();
                     }
                  }
                  break;
               // These types enter the Move state but open nothing.
               case EACHIEVE_TYPE.SET:
               case EACHIEVE_TYPE.SOULSTONE:
                  break;
               case EACHIEVE_TYPE.CRAFT:
                  {
                     if (null != wnd && null != menuwindow)
                     {
                        menuwindow.OnShowCraft();
                     }
                  }
                  break;
               case EACHIEVE_TYPE.DECOMPOSITION:
                  {
                     if (null != wnd && null != menuwindow)
                     {
                        menuwindow.OnShowDecompose();
                     }
                  }
                  break;
               case EACHIEVE_TYPE.MAKE:
                  {
                     if (null != wnd && null != menuwindow)
                     {
                        menuwindow.OnShowMake();
                     }
                  }
                  break;
               case EACHIEVE_TYPE.ALCHEMY:
                  {
                     if (null != wnd && null != menuwindow)
                     {
                        menuwindow.OnShowAlchemy();
                     }
                  }
                  break;
               case EACHIEVE_TYPE.DESCENT:
                  {
                     if (null != wnd && null != menuwindow)
                     {
                        menuwindow.OnShowDescent();
                     }
                  }
                  break;
               case EACHIEVE_TYPE.WINGSTONE:
               case EACHIEVE_TYPE.WINGENCHANT:
                  {
                     if (null != wnd && null != menuwindow)
                     {
                        menuwindow.OnShowWing();
                     }
                  }
                  break;
               case EACHIEVE_TYPE.TRANSFORM_DEFENSE:
               case EACHIEVE_TYPE.TRANSFORM_ATTACK:
                  {
                     if (null != wnd && null != menuwindow)
                     {
                        menuwindow.OnShowTransform();
                     }
                  }
                  break;
               case EACHIEVE_TYPE.TERRITORY_COMPLETE_COUNT:
               case EACHIEVE_TYPE.POLLUTED_TERRITORY_COMPLETE_COUNT:
               case EACHIEVE_TYPE.WEEKLY_TERRITORY_COMPLETE_COUNT:
                  {
                     // The level gate runs before the window check, so the message box can appear
                     // even when the achievement window or the hero menu is closed.
                     var tData = IGlobal.DataMgr.GetTerritoryList((ushort)TERRITORYLEVELTYPE.NORMAL, (ushort)ONLYTERRITORY.NORMAL);
                     if (tData == null)
                     {
                        // A missing territory entry logs an error and leaves the whole click
                        // handler.
                        Debug.LogError("Critical Error");
                        return;
                     }
                     // Example: a hero at level 20 with a territory level of 25 sees the message
                     // with 25 filled in, and nothing opens.
                     if (Global.HERO.ObjectInfo.m_Lev < tData.Value.Lev)
                     {
                        string tmpStrTerMax = string.Format(IGlobal.DataMgr.GetInterFaceText(7100), tData.Value.Lev);
                        Global.WindowMgr.CreateMsgBox(tmpStrTerMax, EMSG_BOX_STYLE.OK);
                        return;                        
                     }
                     if (null != wnd && null != menuwindow)
                     {
                        menuwindow.OnShowTerritory();
                     }
                  }   
                  break;
               case EACHIEVE_TYPE.ASTRA_EXTRACT:
               case EACHIEVE_TYPE.WEEKLY_GAIN_ASTRA:
               case EACHIEVE_TYPE.ENCHANT_ASTRA:
                  {
                     if (null != wnd && null != menuwindow)
                     {
                        menuwindow.OnShowAstra();
                     }
                  }
                  break;
               case EACHIEVE_TYPE.INDUN_ENTER_COUNT:
               case EACHIEVE_TYPE.INDUN_COMPLETE_COUNT:
                  {
                     if (null != wnd && null != menuwindow)
                     {
                         // This break leaves the achievement-type switch, since the dungeon-type
                         // switch has not started yet, so nothing opens while the hero is inside a
                         // dungeon.
                         if (Global.InDungeonMgr.IsInDun)
                            break;
                        // For these two types, the definition's Value holds a dungeon type, cast
                        // through int to EINDUN_TYPE.
                        switch((EINDUN_TYPE)(int)m_AchieveData.Value.Value)
                        {
                        case EINDUN_TYPE.EINDUN_TYPE_NORMAL:
                              menuwindow.OnShowDungeon();

                           // The enter window is looked up after the menu call. If it is not
                           // active at that point, the tab is left as it was.
                           CDungeonEnterWindow normalEnterDungeonWnd = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
                           if (null != normalEnterDungeonWnd && normalEnterDungeonWnd.IsActive())
                           {
                              normalEnterDungeonWnd.SetNormalTab();
                           }
                              break;
                        case EINDUN_TYPE.HARD:
                              menuwindow.OnShowDungeon();

                           CDungeonEnterWindow hardEnterDungeonWnd = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
                           if (null != hardEnterDungeonWnd && hardEnterDungeonWnd.IsActive())
                           {
                              hardEnterDungeonWnd.SetHardTab();
                           }
                              break;
                        case EINDUN_TYPE.PROOF:
                              menuwindow.OnShowDungeon();

                           CDungeonEnterWindow chaosEnterDungeonWnd = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
                           if (null != chaosEnterDungeonWnd && chaosEnterDungeonWnd.IsActive())
                           {
                              chaosEnterDungeonWnd.SetChaosTab();
                           }
                              break;
                        case EINDUN_TYPE.GUILDSECNE:
                              menuwindow.OnShowGuild();

                           CGuildWindow guildWindow = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
                           if ( null != guildWindow && guildWindow.IsActive() )
                           {
                              guildWindow.Tab01();
                           }
                              break;
                        case EINDUN_TYPE.EINDUN_TYPE_ARENA:
                           menuwindow.OnShowArena();
                              break;
                        case EINDUN_TYPE.TIME:
                        case EINDUN_TYPE.TOWER:
                        case EINDUN_TYPE.DIMENSION:
                        case EINDUN_TYPE.EINDUN_TYPE_WAVE:
                        case EINDUN_TYPE.INVADE:
                           // Challenge-type dungeons open the challenge screen and then try to
                           // select a dungeon for this Value.
                           menuwindow.OnShowChallenge();
                                                    
                           List<SIndunDEF> indunList = null;
                           // The same Value, cast to ushort, goes to the list overload, and the
                           // first entry returned is selected. A null or empty list leaves the
                           // default selection.
                           IGlobal.DataMgr.GetIndunDef((ushort)m_AchieveData.Value.Value, ref indunList);
                           if (null != indunList)
                           {
                              if (0 < indunList.Count)
                              {                                 
                                 // Unlike the tab cases above, this path does not check IsActive
                                 // before switching tab and selecting.
                                 CDungeonEnterWindow challengeEnterDungeonWnd = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
                                 if (null != challengeEnterDungeonWnd)
                                 {
                                    challengeEnterDungeonWnd.SetChallenge_NormalTab();
                                    challengeEnterDungeonWnd.SelectDungeon(indunList[0]);                           
                                 }                                 
                              }
                           }
                           break;
                        // Raid, and any dungeon type without a case, opens nothing.
                        case EINDUN_TYPE.RAID:
                              break;
                        }
                     }
                  }
                  break;
               case EACHIEVE_TYPE.INDUN_GRILL_ENTER_COUNT:
               case EACHIEVE_TYPE.INDUN_GRILL_COMPLETE_COUNT:
               case EACHIEVE_TYPE.INDUN_HARD_ENTER_COUNT:
               case EACHIEVE_TYPE.INDUN_HARD_COMPLETE_COUNT:
                  {
                     // Here Value is used as an id for the single-definition overload, and the
                     // dungeon type comes from that definition rather than from Value.
                     SIndunDEF? indunData = IGlobal.DataMgr.GetIndunDef((ushort)m_AchieveData.Value.Value);

                     // A definition that is not found makes the click do nothing.
                     if (indunData.HasValue && null != menuwindow)
                     {
                        switch ((EINDUN_TYPE)indunData.Value.Type)
                        {
                        case EINDUN_TYPE.EINDUN_TYPE_NORMAL:
                              // Unlike the cases above, this path checks menuwindow but not
                              // wnd.
                              menuwindow.OnShowDungeon();

                                 CDungeonEnterWindow normalEnterDungeonWnd = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
                                 if (null != normalEnterDungeonWnd && normalEnterDungeonWnd.IsActive())
                                 {
                                    normalEnterDungeonWnd.SetNormalTab();
                                    // Unlike the enter-count branch, these tab paths also select
                                    // the looked-up dungeon.
                                    normalEnterDungeonWnd.SelectDungeon(indunData);
                                 }
                              break;
                        case EINDUN_TYPE.HARD:
                              menuwindow.OnShowDungeon();

                              CDungeonEnterWindow hardEnterDungeonWnd = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
                              if (null != hardEnterDungeonWnd && hardEnterDungeonWnd.IsActive())
                              {
                                 hardEnterDungeonWnd.SetHardTab();
                                 hardEnterDungeonWnd.SelectDungeon(indunData);
                              }
                              break;
                        case EINDUN_TYPE.PROOF:
                              menuwindow.OnShowDungeon();

                              CDungeonEnterWindow chaosEnterDungeonWnd = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
                              if (null != chaosEnterDungeonWnd && chaosEnterDungeonWnd.IsActive())
                              {
                                  chaosEnterDungeonWnd.SetChaosTab();
                                  chaosEnterDungeonWnd.SelectDungeon(indunData);
                              }
                              break;
                        case EINDUN_TYPE.GUILDSECNE:
                              menuwindow.OnShowGuild();

                              CGuildWindow guildWindow = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
                              if ( null != guildWindow && guildWindow.IsActive() )
                              {
                                 guildWindow.Tab01();
                              }
                              break;
                        case EINDUN_TYPE.EINDUN_TYPE_ARENA:
                              menuwindow.OnShowArena();
                              break;
                        case EINDUN_TYPE.TIME:
                        case EINDUN_TYPE.TOWER:
                        case EINDUN_TYPE.DIMENSION:
                        case EINDUN_TYPE.EINDUN_TYPE_WAVE:
                        case EINDUN_TYPE.INVADE:
                           menuwindow.OnShowChallenge();

                           CDungeonEnterWindow challengeEnterDungeonWnd = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
                           if (null != challengeEnterDungeonWnd)
                           {
                              // Burning-priced dungeons open on the time tab, and all others on
                              // the normal challenge tab.
                              if (indunData.Value.PriceType == (ushort)INDUN_PRICE_TYPE.BURNING)
                              {
                                 challengeEnterDungeonWnd.SetChallenge_TimeTab();
                              }
                              else
                              {                                 
                                 challengeEnterDungeonWnd.SetChallenge_NormalTab();
                              }
                              challengeEnterDungeonWnd.SelectDungeon(indunData);
                           }
                              break;
                        case EINDUN_TYPE.RAID:
                              break;
                        }
                     }
                  }
                  break;
               case EACHIEVE_TYPE.GUILD_MOUNT_COUNT:
               case EACHIEVE_TYPE.GUILD_CROP_COUNT:
                  {
                     if (null != wnd && null != menuwindow)
                     {
                        menuwindow.OnShowGuild();
                     }
                  }   
                  break;
               case EACHIEVE_TYPE.COSTUME_EXTRACT:
                  {
                     if (null != wnd && null != menuwindow)
                     {
                        menuwindow.OnShowExtract();
                     }
                  }
                  break;
               case EACHIEVE_TYPE.COSTUME_CRAFT:
                  {
                     if (null != wnd && null != menuwindow)
                     {
                        menuwindow.OnShowCraftCostume();
                     }
                  }
                  break;
            }
         }
         break;
      case ESTATE.Recv:
         {
            // While the achievement network lock is held, the click is dropped, so no second
            // request is sent.
            if (Global.NetworkMgr.IsNetLock(ENET_LOCK.ACHIEVE) == false)
            {      
               // Sends the step id and definition id from the row data. This method itself changes
               // no state or drawing.
               Global.NetworkMgr.ReqRewardAchieve(m_Data.m_ProcessId, m_Data.m_AchieveDefId);
            }
         }
         break;
      }
   }
   /// <summary>
   /// Shows a tooltip for the reward in the clicked slot. The list is fetched again, not cached. A
   /// null list, or a slot index beyond the list, is ignored; empty slots can still receive
   /// clicks.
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
         // Point rewards pass the point kind and amount straight to the currency tooltip.
         CCurrencyManager.ShowToolTip((EPOINT_TYPE)list[idx].ItemId , list[idx].Amount);
      }
   }
}
