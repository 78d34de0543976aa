/*
 * Runs a step-by-step tutorial overlay on top of the other game windows. It first picks the guide
 * definition to run from saved progress and the hero's main quests. It then waits until blocking
 * popups and the hero menu are gone, and walks m_CurStep through a per-type sequence. In each step
 * another window exposes a target widget, a black block area masks the rest, and an arrow points
 * at the target. Between tutorials a 0.1 second coroutine follows the current main quest and moves
 * the arrow to the quest list, the NPC dialog or the quest target. The windows report clicks back
 * by calling the method named "OnNextStep", and progress is written to Global.GameMgr.m_GuideData
 * so a half-run tutorial can resume.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A dynamic window: EndGuide and the skip confirmation both destroy it through
/// WindowMgr.DestroyDynamicWindow. Its state is split between m_CurStep, which walks a tutorial,
/// and m_CurQuestStep, which drives the quest-following arrow.
/// </summary>
public class CGuideWindow : CWindow
{
	/// <summary>
	/// Root of the visible guide UI. IsActive reports its state, and SetActiveWindow, CompleteGuide
	/// and SetGuidArrowEnd are the places that toggle it.
	/// </summary>
	public GameObject m_Guid;
	public UILabel m_GuidText;
	/// <summary>
	/// Every SetPosArrow variant writes this arrow's localPosition, computed in the block area's
	/// transform space, so the arrow and the block area must share a coordinate frame.
	/// </summary>
	public UISprite m_GuidArrow;
	/// <summary>
	/// Holds the guide-open button. It is shown when a tutorial starts and hidden as soon as the
	/// NPC talk panel or a later target takes over.
	/// </summary>
	public GameObject m_Top;
	public UIButton m_GuidOpenBtn;
	public UIButton m_NextBtn;
	public UILabel m_NextBtnLabel;
	/// <summary>
	/// Shown only while no guide has ever been completed (GuideDefComplteID is 0). OnNPCNextBtn
	/// hides it once the player turns the first NPC page.
	/// </summary>
	public GameObject m_SkipBtn;
	public GameObject m_NpcTalk;
	public UILabel m_NpcTalkLabel;
	/// <summary>
	/// Atlas id used to load the NPC portrait into m_NpcSprite the first time the talk panel is
	/// shown with an empty sprite.
	/// </summary>
	public int m_NPCAtlasID;
	public UI2DSprite m_NpcSprite;
	/// <summary>
	/// Follows the requested visibility except while the world map or either attendance window is
	/// open, when CheckGuideCircle forces it off.
	/// </summary>
	public GameObject m_Circle;
	/// <summary>
	/// The full-screen black mask, created from m_BlockAreaPrefab by InitWindow rather than placed
	/// in the prefab, so OnDestroy and EndGuide remove it explicitly.
	/// </summary>
	[HideInInspector]
	public CBlockArea m_BlockArea;
	/// <summary>
	/// Second mask used for highlights over popup windows. Steps copy target GameObjects into it
	/// and must call DestroyCopyGameObject before exposing the next target, or the old copy stays
	/// on screen.
	/// </summary>
	public CBlockArea m_PopupBlockArea;
	/// <summary>
	/// Only read once by InitWindow and then dropped, so the black screen is created a single time
	/// per window instance.
	/// </summary>
	public GameObject m_BlockAreaPrefab;

	/// <summary>
	/// False until the first UpdateState call. Reset clears it so the next UpdateState runs
	/// StartGuide again; the public SetActiveArrow() also mirrors it onto the arrow.
	/// </summary>
	private bool m_IsStart;
	/// <summary>
	/// True from StartGuideProssess until CompleteGuide. While set, SetActiveWindow ignores
	/// requests to hide m_Guid, so other windows cannot hide the overlay mid-tutorial.
	/// </summary>
	private bool m_IsActiveGuide;
	/// <summary>
	/// Set when StartGuideType gets past the blocking-popup check, cleared by NextGuide; exposed
	/// through IsGuide.
	/// </summary>
	private bool m_IsGuide;
	/// <summary>
	/// True while Co_WaitingAttend is polling for blocking popups to close, false once
	/// StartGuideType runs for real.
	/// </summary>
	private bool m_IsWaitGuide;
	/// <summary>
	/// Set by SetGuidArrowEnd when the hero reaches level 10. After that the quest-following
	/// coroutine never starts again and m_Guid is hidden whenever no tutorial is active.
	/// </summary>
	private bool m_IsGuidArrowEnd;
	private CNpcWindow m_NpcWindow;
	private CLeftQuestWindow m_LeftQuestWindow;
	/// <summary>
	/// First entry of the main quest list, refreshed by CheckQuest; null when no main quest is
	/// accepted, in which case m_CurWillRecvMainQuest is used.
	/// </summary>
	private CQuest m_CurMainQuest;
	/// <summary>
	/// Definition of the first receivable main quest. CheckQuest fills it only when m_CurMainQuest
	/// is null and clears it otherwise, so at most one of the two is set.
	/// </summary>
	private SQuestDEF? m_CurWillRecvMainQuest;
	/// <summary>
	/// Position inside the running tutorial. NextStep adds one to its integer value, so each type's
	/// steps must be consecutive enum values between its _Start and _END members.
	/// </summary>
	private EGUIDE_STEP m_CurStep;
	/// <summary>
	/// The guide definition being run or waited for. Its Id plus one names the next definition in
	/// NextGuide, and its StartQuestId and EndQuestId are matched against quests in CheckStartGuide
	/// and CheckEndGuide.
	/// </summary>
	private SGuideDef? m_NextGuideDef;
	/// <summary>
	/// State of the quest-following machine in DetectQuestProcess, independent of m_CurStep. The
	/// left quest window callbacks and SetActiveWindow also write it.
	/// </summary>
	private EGUIDE_STEP m_CurQuestStep;
	/// <summary>
	/// LinkId of the NPC text page on screen, or uint.MaxValue when that page has no link, meaning
	/// the next click ends the talk.
	/// </summary>
	private uint m_NextGameTextId;
	/// <summary>
	/// Panel depth saved in SKILL_MSGBOX, or in SKILL_SELECT when the learn steps are skipped, and
	/// restored in SKILL_SLOT_TAB after the guide was raised above the message box.
	/// </summary>
	private int m_OldDepth;
	/// <summary>
	/// Filled by the inventory window's EnableGuide and handed back by ref to its DisableGuide, so
	/// the inventory can restore the slot button it swapped out.
	/// </summary>
	private UIButton m_BackupInventorySlotButton;

	public bool IsGuide
	{
		get { return m_IsGuide; }
	}

	public bool IsWaitGuide
	{
		get { return m_IsWaitGuide; }
	}

	/// <summary>
	/// Exposes m_CurStep; CurStep None means no tutorial is running.
	/// </summary>
	public EGUIDE_STEP GetCurStep
	{
		get { return m_CurStep; }
	}

	/// <summary>
	/// Creates the black screen through WindowMgr and leaves it hidden; steps turn it on through
	/// SetActiveBlockArea and SetPosArrow(GUIDE_OPEN_BTN).
	/// </summary>
	protected override void InitWindow()
	{
		// The returned object must carry a CBlockArea component, since every later mask call goes
		// through m_BlockArea.
		GameObject blackScreen = Global.WindowMgr.CreateBlackScreen(m_BlockAreaPrefab);
		m_BlockArea = blackScreen.GetComponent<CBlockArea>();
		m_BlockArea.gameObject.SetActive(false);
		m_BlockAreaPrefab = null;
	}

	/// <summary>
	/// Both masks are destroyed with their GameObjects and nulled, so SetActiveBlockArea's null
	/// check makes later calls do nothing.
	/// </summary>
	private void OnDestroy()
	{
		if (m_BlockArea != null)
		{
			Destroy(m_BlockArea.gameObject);
			m_BlockArea = null;
		}
		if (m_PopupBlockArea != null)
		{
			Destroy(m_PopupBlockArea.gameObject);
			m_PopupBlockArea = null;
		}
	}

	/// <summary>
	/// Ends the current tutorial's active state. m_Guid stays visible for the quest-following arrow
	/// unless the arrow phase has already ended at level 10.
	/// </summary>
	private void CompleteGuide()
	{
		m_IsActiveGuide = false;
		if (m_IsGuidArrowEnd)
			m_Guid.SetActive(false);
	}

	/// <summary>
	/// Reports the guide root, not this window's own GameObject, so the window counts as inactive
	/// whenever m_Guid is hidden.
	/// </summary>
	public override bool IsActive()
	{
		return m_Guid.activeSelf;
	}

	/// <summary>
	/// With no tutorial running, the root follows bActive unless the arrow phase has ended, in
	/// which case it is always hidden. With a tutorial running, only a request to show passes and a
	/// hide request is ignored.
	/// </summary>
	public override void SetActiveWindow(bool bActive)
	{
		if (!m_IsActiveGuide)
		{
			if (!m_IsGuidArrowEnd)
				m_Guid.SetActive(bActive);
			else
				m_Guid.SetActive(false);
		}
		else if (bActive)
		{
			m_Guid.SetActive(bActive);
		}

		// The circle is updated on every call, even when m_Guid was left unchanged.
		CheckGuideCircle(bActive);

		// The quest step is reset only outside a tutorial (step None or inside the QUEST range).
		// Showing sets QUEST_SELECT so DetectQuestProcess re-evaluates from the start; hiding
		// parks the machine in QUEST_HIDE, which no detector case handles.
		if (m_CurStep == EGUIDE_STEP.None || (m_CurStep >= EGUIDE_STEP.QUEST && m_CurStep <= EGUIDE_STEP.QUEST_END))
		{
			if (bActive)
				m_CurQuestStep = EGUIDE_STEP.QUEST_SELECT;
			else
				m_CurQuestStep = EGUIDE_STEP.QUEST_HIDE;
		}
	}

	/// <summary>
	/// Used both on window toggles and on every detector tick, so the circle hides within 0.1 s of
	/// a world map or attendance window opening.
	/// </summary>
	private void CheckGuideCircle(bool bActive)
	{
		if (Global.WindowMgr.IsActiveWindow(EWINDOW_ID.WORLD_MAP) || Global.WindowMgr.IsActiveWindow(EWINDOW_ID.ATTEND) || Global.WindowMgr.IsActiveWindow(EWINDOW_ID.ATTEND_REWARD))
			m_Circle.SetActive(false);
		else
			m_Circle.SetActive(bActive);
	}

	/// <summary>
	/// Clearing m_IsStart makes the next UpdateState run the full StartGuide selection again
	/// instead of just refreshing quests.
	/// </summary>
	public void Reset()
	{
		m_IsStart = false;
		Close();
	}

	/// <summary>
	/// Drops the cached quests and the quest step, then stops the follower and both waiting
	/// coroutines by name. The current tutorial step and m_NextGuideDef are left as they are.
	/// </summary>
	public void Close()
	{
		m_CurMainQuest = null;
		m_CurWillRecvMainQuest = null;
		m_CurQuestStep = EGUIDE_STEP.None;
		StopDectectQuestProcess();
		StopCoroutine("Co_StepWaiting");
		StopCoroutine("Co_WaitingAttend");
	}

	/// <summary>
	/// Called with a quest id; when it equals the waiting definition's StartQuestId the tutorial
	/// starts and its first step is saved. Example: StartQuestId 120 and QuestID 120 starts it,
	/// while 119 does nothing.
	/// </summary>
	public void CheckStartGuide(ushort QuestID)
	{
		if (m_NextGuideDef.HasValue && m_NextGuideDef.Value.StartQuestId == QuestID)
			StartGuideType(true);
	}

	/// <summary>
	/// Finishes the whole guide system. It marks the pending definition complete, or the last one
	/// (id GetGuideMax) when no definition is pending, destroys this window and nulls m_GuideData.
	/// </summary>
	private void EndGuide()
	{
		if (m_BlockArea != null)
		{
			Destroy(m_BlockArea);
			m_BlockArea = null;
		}
		SetGuideUIQuest(false);
		CompleteGuide();
		// With no pending definition, the highest id is saved so StartGuide would compute an id
		// past the table on the next start.
		if (m_NextGuideDef.HasValue)
		{
			Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
		}
		else
		{
			SGuideDef? lastGuideDef = IGlobal.DataMgr.GetGuideDef((ushort)IGlobal.DataMgr.GetGuideMax());
			Global.GameMgr.m_GuideData.SaveCompleteGuide(lastGuideDef.Value.Id);
		}
		// Destroying the dynamic window runs OnDestroy, which removes the remaining masks.
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.GuideWindow);
		Global.GameMgr.m_GuideData = null;
	}

	/// <summary>
	/// Two thresholds are checked: level 10 or more ends the quest-following arrow, and
	/// GuideLimitLevelMAX or more ends every guide. Example: level 12 with a limit of 30 only ends
	/// the arrow.
	/// </summary>
	public void CheckEndGuideLevel()
	{
		if (10 <= Global.HERO.ObjectInfo.m_Lev)
			SetGuidArrowEnd();
		if (IGlobal.DataMgr.GuideLimitLevelMAX <= Global.HERO.ObjectInfo.m_Lev)
			EndGuide();
	}

	/// <summary>
	/// When the finished quest equals the pending definition's EndQuestId, StartGuideType is run
	/// with saving, and the level thresholds are checked every time whether or not the quest
	/// matched.
	/// </summary>
	public void CheckEndGuide(ushort QuestID)
	{
		if (m_NextGuideDef.HasValue && m_NextGuideDef.Value.EndQuestId == QuestID)
			StartGuideType(true);
		CheckEndGuideLevel();
	}

	/// <summary>
	/// The first call after creation or Reset selects a guide through StartGuide; every later call
	/// only refreshes the quest cache through CheckQuest.
	/// </summary>
	public void UpdateState()
	{
		if (m_IsStart)
		{
			CheckQuest();
		}
		else
		{
			m_IsStart = true;
			StartGuide();
		}
	}

	/// <summary>
	/// Resumes a saved tutorial. It reloads the definition from the saved GuideID and sets
	/// m_CurStep to that type's _Start step, so the first NextStep lands on the type's first real
	/// step.
	/// </summary>
	private void RecoveryGuideDef()
	{
		ushort guideId = (ushort)Global.GameMgr.m_GuideData.GuideID;
		m_NextGuideDef = IGlobal.DataMgr.GetGuideDef(guideId);
		// Types not listed here, such as QUEST, leave m_CurStep as it was.
		switch ((EGUIDE_TYPE)m_NextGuideDef.Value.Type)
		{
		case EGUIDE_TYPE.BASIC: m_CurStep = EGUIDE_STEP.BASIC_START; break;
		case EGUIDE_TYPE.EGUIDE_TYPE_ITEM_EQUIP: m_CurStep = EGUIDE_STEP.EQUIP_START; break;
		case EGUIDE_TYPE.EGUIDE_TYPE_ITEM_QUICKSLOT: m_CurStep = EGUIDE_STEP.QuickSlot_Start; break;
		case EGUIDE_TYPE.EGUIDE_TYPE_LEARN_SKILL: m_CurStep = EGUIDE_STEP.LearnSkill_Start; break;
		case EGUIDE_TYPE.ENHANCE: m_CurStep = EGUIDE_STEP.ENHANCE_START; break;
		case EGUIDE_TYPE.EGUIDE_TYPE_ITEM_DECOMPOSE: m_CurStep = EGUIDE_STEP.Item_Decompose_Start; break;
		case EGUIDE_TYPE.EGUIDE_TYPE_WING: m_CurStep = EGUIDE_STEP.Wing_Start; break;
		case EGUIDE_TYPE.EGUIDE_TYPE_TERRITORY: m_CurStep = EGUIDE_STEP.Territory_Start; break;
		case EGUIDE_TYPE.EGUIDE_TYPE_DUNGEON: m_CurStep = EGUIDE_STEP.Dungeon_Start; break;
		case EGUIDE_TYPE.EGUIDE_TYPE_ASTRA: m_CurStep = EGUIDE_STEP.Astra_Start; break;
		case EGUIDE_TYPE.EGUIDE_TYPE_EVENT_DUNGEON: m_CurStep = EGUIDE_STEP.Event_Dungeon_Start; break;
		case EGUIDE_TYPE.EGUIDE_TYPE_ITEM_CRAFT: m_CurStep = EGUIDE_STEP.Item_Craft_Start; break;
		case EGUIDE_TYPE.QUESTNAVI: m_CurStep = EGUIDE_STEP.QUESTNAVI_START; break;
		case EGUIDE_TYPE.TRANS: m_CurStep = EGUIDE_STEP.TRANS_START; break;
		case EGUIDE_TYPE.LINK: m_CurStep = EGUIDE_STEP.LINK_START; break;
		case EGUIDE_TYPE.EGUIDE_TYPE_MONSTER_COLLECT: m_CurStep = EGUIDE_STEP.Monster_Collect_Start; break;
		case EGUIDE_TYPE.EGUIDE_TYPE_PET: m_CurStep = EGUIDE_STEP.Pet_Start; break;
		case EGUIDE_TYPE.EGUIDE_TYPE_DESCENT: m_CurStep = EGUIDE_STEP.DESCENT_START; break;
		}
	}

	/// <summary>
	/// Chooses m_NextGuideDef, hooks the left quest window, and either starts the tutorial
	/// immediately or starts the quest follower to wait for CheckStartGuide. save is false only
	/// when resuming, so the saved step is not overwritten.
	/// </summary>
	private void StartGuide()
	{
		bool save = true;
		// No guide has been completed yet.
		if (Global.GameMgr.m_GuideData.GuideDefComplteID == 0)
		{
			// A step and guide id were saved mid-tutorial, so the same definition is resumed
			// instead of picking a new one.
			if (Global.GameMgr.m_GuideData.GuideStep != EGUIDE_STEP.None && Global.GameMgr.m_GuideData.GuideID != 0)
			{
				save = false;
				RecoveryGuideDef();
			}
			else
			{
				// Fresh start. If the hero already holds the first definition's start quest, guide
				// 1 is used; otherwise the choice is made from the highest main quest id held.
				List<CQuest> mainQuests = Global.QuestMgr.GetQuestList(EQUEST_TYPE.MAIN);
				if (mainQuests.Count != 0)
				{
					// Reads definition 1 through .Value, so a guide table without id 1 throws
					// here.
					ushort firstStartQuestId = IGlobal.DataMgr.GetGuideDef(1).Value.StartQuestId;
					bool hasFirstQuest = false;
					for (int i = 0; i < mainQuests.Count; i++)
					{
						if (firstStartQuestId == mainQuests[i].m_QuestID)
						{
							hasFirstQuest = true;
							break;
						}
					}

					if (hasFirstQuest)
					{
						m_NextGuideDef = IGlobal.DataMgr.GetGuideDef(1);
					}
					else
					{
						// Example: main quests 105 and 120 give maxQuestId 120. The loop then
						// takes the first definition whose StartQuestId is above 120, or whose
						// EndQuestId is 120 or more, or a QUEST-type definition with both ids 0.
						ushort maxQuestId = 0;
						for (int i = 0; i < mainQuests.Count; i++)
						{
							if (maxQuestId < mainQuests[i].m_QuestID)
								maxQuestId = mainQuests[i].m_QuestID;
						}

						// The winner depends on the enumeration order of the dictionary
						// GetGuideDef() returns. The three tests are checked per entry, so an
						// earlier entry matching any test wins over a later entry.
						foreach (KeyValuePair<ushort, SGuideDef> pair in IGlobal.DataMgr.GetGuideDef())
						{
							if (pair.Value.StartQuestId > maxQuestId)
							{
								m_NextGuideDef = pair.Value;
								break;
							}
							if (pair.Value.EndQuestId >= maxQuestId)
							{
								m_NextGuideDef = pair.Value;
								break;
							}
							if (pair.Value.StartQuestId == 0 && pair.Value.EndQuestId == 0 && pair.Value.Type == (int)EGUIDE_TYPE.QUEST)
							{
								m_NextGuideDef = pair.Value;
								break;
							}
						}
					}
				}
				else
				{
					// No main quest is held, so the first receivable main quest decides. The first
					// definition whose EndQuestId is at least that quest id, or an open-ended
					// QUEST-type definition, is used, and the outer break stops after that first
					// main quest.
					List<SCompleteQuest> willRecvList = Global.QuestMgr.GetWillRecvList();
					for (int i = 0; i < willRecvList.Count; i++)
					{
						SCompleteQuest willRecv = willRecvList[i];
						// Receivable quests of other types are skipped and do not stop the search.
						if (willRecv.QuestDef.Value.Type == (int)EQUEST_TYPE.MAIN)
						{
							foreach (KeyValuePair<ushort, SGuideDef> pair in IGlobal.DataMgr.GetGuideDef())
							{
								if (pair.Value.EndQuestId >= willRecvList[i].QuestId)
								{
									m_NextGuideDef = pair.Value;
									break;
								}
								if (pair.Value.EndQuestId == 0 && pair.Value.Type == (int)EGUIDE_TYPE.QUEST)
								{
									m_NextGuideDef = pair.Value;
									break;
								}
							}
							break;
						}
					}
				}
			}
		}
		else if (Global.GameMgr.m_GuideData.GuideStep != EGUIDE_STEP.None && Global.GameMgr.m_GuideData.GuideID != 0)
		{
			// Some guides are done and one was interrupted mid-way, so it resumes without
			// re-saving, just as in the first-time branch.
			save = false;
			RecoveryGuideDef();
		}
		else
		{
			// Continues with the definition after the last completed one. Example:
			// GuideDefComplteID 4 gives id 5.
			ushort nextGuideId = (ushort)(Global.GameMgr.m_GuideData.GuideDefComplteID + 1);
			m_NextGuideDef = IGlobal.DataMgr.GetGuideDef(nextGuideId);
		}

		// The quest cache must be refreshed before the start check below, because that check reads
		// m_CurMainQuest.
		m_CurQuestStep = EGUIDE_STEP.QUEST_SELECT;
		SetGuideUIQuest(true);
		CheckQuest();

		// The skip button is only offered before the first guide has ever been completed.
		if (Global.GameMgr.m_GuideData.GuideDefComplteID == 0)
			m_SkipBtn.SetActive(true);
		else if (m_SkipBtn.activeSelf)
			m_SkipBtn.SetActive(false);

		// A tutorial starts at once only when the saved step is a type's _Start value and the
		// pending definition's nonzero StartQuestId is the main quest now held. Every other case,
		// including no saved step, starts the quest follower and waits for CheckStartGuide.
		switch (Global.GameMgr.m_GuideData.GuideStep)
		{
		case EGUIDE_STEP.BASIC_START:
		case EGUIDE_STEP.QUESTNAVI_START:
		case EGUIDE_STEP.EQUIP_START:
		case EGUIDE_STEP.QuickSlot_Start:
		case EGUIDE_STEP.LearnSkill_Start:
		case EGUIDE_STEP.ENHANCE_START:
		case EGUIDE_STEP.Item_Decompose_Start:
		case EGUIDE_STEP.Wing_Start:
		case EGUIDE_STEP.Territory_Start:
		case EGUIDE_STEP.Dungeon_Start:
		case EGUIDE_STEP.Event_Dungeon_Start:
		case EGUIDE_STEP.Astra_Start:
		case EGUIDE_STEP.Item_Craft_Start:
		case EGUIDE_STEP.TRANS_START:
		case EGUIDE_STEP.LINK_START:
		case EGUIDE_STEP.Monster_Collect_Start:
		case EGUIDE_STEP.Pet_Start:
		case EGUIDE_STEP.DESCENT_START:
			// A StartQuestId of 0 never starts here, because a held quest always has a nonzero id
			// to compare with.
			if (m_NextGuideDef.Value.StartQuestId != 0 && m_CurMainQuest != null && m_NextGuideDef.Value.StartQuestId == m_CurMainQuest.m_QuestID)
				StartGuideType(save);
			else
				StartDectectQuestProcess();
			break;
		default:
			StartDectectQuestProcess();
			break;
		}
	}

	/// <summary>
	/// Refreshes the two quest caches that the arrow logic reads. An accepted main quest wins;
	/// otherwise the first receivable quest of MAIN type is used, and both stay null when there is
	/// neither.
	/// </summary>
	private void CheckQuest()
	{
		List<CQuest> mainQuests = Global.QuestMgr.GetQuestList(EQUEST_TYPE.MAIN);
		if (mainQuests.Count != 0)
		{
			// Only the first listed main quest is tracked, even if several are held.
			m_CurMainQuest = mainQuests[0];
			m_CurWillRecvMainQuest = null;
			// The level limit only concerns receivable quests, so once a main quest is held the
			// machine goes back to QUEST_SELECT.
			if (m_CurQuestStep == EGUIDE_STEP.QUEST_LEVEL_LIMIT)
				m_CurQuestStep = EGUIDE_STEP.QUEST_SELECT;
		}
		else
		{
			m_CurMainQuest = null;
			m_CurWillRecvMainQuest = null;
			List<SCompleteQuest> willRecvList = Global.QuestMgr.GetWillRecvList();
			for (int i = 0; i < willRecvList.Count; i++)
			{
				SCompleteQuest willRecv = willRecvList[i];
				if (willRecv.QuestDef.Value.Type == (int)EQUEST_TYPE.MAIN)
				{
					m_CurWillRecvMainQuest = willRecvList[i].QuestDef;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Shared start path for every non-BASIC type. When isOk is false the tutorial is skipped
	/// outright: it is saved as complete and NextGuide loads the following definition without
	/// showing anything.
	/// </summary>
	private void StartGuideProssess(bool Save, bool isOk, EGUIDE_STEP CurStep)
	{
		// Sets the type's _Start step, saves it when asked, marks the tutorial active and points
		// the arrow at the open button; clicking that button is what first calls NextStep.
		if (isOk)
		{
			m_CurStep = CurStep;
			// Save is false on resume, so the stored step is left as it was.
			if (Save)
				Global.GameMgr.m_GuideData.SaveGuideStep(m_CurStep, m_NextGuideDef.Value.Id);
			m_IsActiveGuide = true;
			SetActiveWindow(true);
			SetActiveGuideBtn(true);
			SetPosArrow(EARROW_TYPE.GUIDE_OPEN_BTN);
		}
		else
		{
			// The skip path still restarts the quest follower, so the arrow keeps guiding quests
			// while the next definition waits for its start quest.
			SetActiveNPCTalkBase(false);
			SetActiveBlockArea(false);
			StartDectectQuestProcess();
			CompleteGuide();
			Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
			NextGuide();
		}
	}

	/// <summary>
	/// True when the inventory holds an item with the definition's ItemId; used by equip, quick
	/// slot and decompose tutorials.
	/// </summary>
	private bool CheackStartGuide_Item()
	{
		CItem item = Global.ItemMgr.Find_Inven_DefID(m_NextGuideDef.Value.ItemId);
		return item != null;
	}

	/// <summary>
	/// The skill tutorial is offered only while fewer than 3 quick slots are set and the hero's
	/// gold covers the cost from CheckLearnSkillMoney. Example: 2 slots set, cost 500, gold 800
	/// gives true; 3 slots set gives false whatever the gold.
	/// </summary>
	private bool CheackStartGuide_Skill()
	{
		CBottomWindow bottomWindow = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.BottomWindow);
		// Assumes the bottom window exists, since GetSetQuickSlotCnt is called on the result
		// without a null check.
		if (bottomWindow.GetSetQuickSlotCnt() < 3)
		{
			long needMoney = CheckLearnSkillMoney();
			if (Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD) >= needMoney)
				return true;
		}
		return false;
	}

	/// <summary>
	/// True only when the material item is in the inventory, a weapon exists (right-hand equipped
	/// first, otherwise one in the inventory), that weapon has a next enhance row, and gold covers
	/// it. Example: a weapon at +2 looks up level 3; no row means false.
	/// </summary>
	private bool CheackStartGuid_Enhance()
	{
		// The definition's ItemId is the enhance material here, not the weapon.
		CItem material = Global.ItemMgr.Find_Inven_DefID(m_NextGuideDef.Value.ItemId);
		if (material != null)
		{
			CEquipItemInfo.CItemInfo weaponInfo = Global.HERO.EquipItemInfo[EITEM_EQUIP.ITEM_EQUIP_RWEAPON];
			if (weaponInfo != null)
			{
				CItem weapon = Global.ItemMgr.Find_Equip_DefID(weaponInfo.Def.Value.Id);
				// Looks the equipped weapon up again by definition id in the equip slots, to read
				// its current enhance level.
				SItemEnhance? nextEnhance = IGlobal.DataMgr.GetItemEnhance(weapon.ItemDef.Value.EnhanceId, (byte)(weapon.GetEnhanced() + 1));
				if (nextEnhance.HasValue)
				{
					long needMoney = CheckEnhanceMoney(nextEnhance);
					if (Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD) >= needMoney)
						return true;
				}
			}
			else
			{
				CItem weapon = Global.ItemMgr.Find_Inven_ItemEquipType(EITEM_TYPE.ITEM_TYPE_WEAPON);
				if (weapon != null)
				{
					SItemEnhance? nextEnhance = IGlobal.DataMgr.GetItemEnhance(weapon.ItemDef.Value.EnhanceId, (byte)(weapon.GetEnhanced() + 1));
					if (nextEnhance.HasValue)
					{
						long needMoney = CheckEnhanceMoney(nextEnhance);
						if (Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD) >= needMoney)
							return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Starts the pending tutorial, or defers it while another popup needs the screen. Esc stays
	/// locked from here until NextGuide releases it, and the follower and both waiting coroutines
	/// are stopped first so they cannot move the arrow.
	/// </summary>
	public void StartGuideType(bool Save)
	{
		StopDectectQuestProcess();
		Global.GameMgr.LockESC = true;
		StopCoroutine("Co_StepWaiting");
		StopCoroutine("Co_WaitingAttend");

		// Any of these blockers hands the start to Co_WaitingAttend, which retries with the same
		// Save flag once they clear.
		if (Global.RestExpMgr.IsWillRecv() || Global.CashShopMgr.IsEvent() || Global.CashShopMgr.bPurchaseGuiding || Global.NoticePopupMgr.IsShowSystemNoticePopup() || Global.WindowMgr.IsActiveWindow(EWINDOW_ID.ATTEND) || Global.WindowMgr.IsActiveWindow(EWINDOW_ID.ATTEND_REWARD))
		{
			StartCoroutine("Co_WaitingAttend", Save);
			m_IsWaitGuide = true;
			return;
		}

		m_IsGuide = true;
		m_IsWaitGuide = false;

		// Dispatches on the definition type. Types not listed, such as QUEST, change nothing
		// further but keep Esc locked and m_IsGuide set.
		switch ((EGUIDE_TYPE)m_NextGuideDef.Value.Type)
		{
		// BASIC bypasses StartGuideProssess, so m_IsActiveGuide stays false and m_CurStep is saved
		// as it currently stands.
		case EGUIDE_TYPE.BASIC:
			if (Save)
				Global.GameMgr.m_GuideData.SaveGuideStep(m_CurStep, m_NextGuideDef.Value.Id);
			SetActiveWindow(true);
			SetActiveGuideBtn(true);
			SetPosArrow(EARROW_TYPE.GUIDE_OPEN_BTN);
			break;
		case EGUIDE_TYPE.EGUIDE_TYPE_ITEM_EQUIP:
			// Item-based types need the definition's item in the inventory, or the tutorial is
			// skipped and saved complete.
			StartGuideProssess(Save, CheackStartGuide_Item(), EGUIDE_STEP.EQUIP_START);
			break;
		case EGUIDE_TYPE.EGUIDE_TYPE_ITEM_QUICKSLOT:
			StartGuideProssess(Save, CheackStartGuide_Item(), EGUIDE_STEP.QuickSlot_Start);
			break;
		case EGUIDE_TYPE.EGUIDE_TYPE_LEARN_SKILL:
			StartGuideProssess(Save, CheackStartGuide_Skill(), EGUIDE_STEP.LearnSkill_Start);
			break;
		case EGUIDE_TYPE.ENHANCE:
			StartGuideProssess(Save, CheackStartGuid_Enhance(), EGUIDE_STEP.ENHANCE_START);
			break;
		case EGUIDE_TYPE.EGUIDE_TYPE_ITEM_DECOMPOSE:
			StartGuideProssess(Save, CheackStartGuide_Item(), EGUIDE_STEP.Item_Decompose_Start);
			break;
		case EGUIDE_TYPE.EGUIDE_TYPE_WING:
			// These types have no precondition and always run.
			StartGuideProssess(Save, true, EGUIDE_STEP.Wing_Start);
			break;
		case EGUIDE_TYPE.EGUIDE_TYPE_TERRITORY:
			StartGuideProssess(Save, true, EGUIDE_STEP.Territory_Start);
			break;
		case EGUIDE_TYPE.EGUIDE_TYPE_DUNGEON:
			StartGuideProssess(Save, true, EGUIDE_STEP.Dungeon_Start);
			break;
		case EGUIDE_TYPE.EGUIDE_TYPE_ASTRA:
			StartGuideProssess(Save, true, EGUIDE_STEP.Astra_Start);
			break;
		case EGUIDE_TYPE.EGUIDE_TYPE_EVENT_DUNGEON:
			StartGuideProssess(Save, true, EGUIDE_STEP.Event_Dungeon_Start);
			break;
		case EGUIDE_TYPE.EGUIDE_TYPE_ITEM_CRAFT:
			StartGuideProssess(Save, true, EGUIDE_STEP.Item_Craft_Start);
			break;
		case EGUIDE_TYPE.QUESTNAVI:
			StartGuideProssess(Save, true, EGUIDE_STEP.QUESTNAVI_START);
			break;
		case EGUIDE_TYPE.TRANS:
			StartGuideProssess(Save, true, EGUIDE_STEP.TRANS_START);
			break;
		case EGUIDE_TYPE.LINK:
			StartGuideProssess(Save, true, EGUIDE_STEP.LINK_START);
			break;
		case EGUIDE_TYPE.EGUIDE_TYPE_MONSTER_COLLECT:
			StartGuideProssess(Save, true, EGUIDE_STEP.Monster_Collect_Start);
			break;
		case EGUIDE_TYPE.EGUIDE_TYPE_PET:
			StartGuideProssess(Save, true, EGUIDE_STEP.Pet_Start);
			break;
		case EGUIDE_TYPE.EGUIDE_TYPE_DESCENT:
			StartGuideProssess(Save, true, EGUIDE_STEP.DESCENT_START);
			break;
		}
	}

	/// <summary>
	/// Registered by name with the left quest window and called when its on/off toggle is clicked.
	/// When OnOff reads true the arrow hides until the slide finishes; otherwise the arrow moves to
	/// the toggle and the machine records QUEST_LEFT_WINDOW_OPEN.
	/// </summary>
	private void OnClickLeftWindowOnOff()
	{
		// The coroutine is stopped before it is started again so repeated clicks restart the wait
		// instead of running two timers.
		if (m_LeftQuestWindow.OnOff)
		{
			StopCoroutine("Co_LeftTweenEnd");
			StartCoroutine("Co_LeftTweenEnd");
			SetActiveArrow(false);
		}
		else
		{
			m_CurQuestStep = EGUIDE_STEP.QUEST_LEFT_WINDOW_OPEN;
			SetPosArrow(EARROW_TYPE.LEFT_ONOFF);
		}
	}

	/// <summary>
	/// Waits the window's tween duration, returns to QUEST_SELECT so the detector re-places the
	/// arrow, and shows the arrow 0.1 s later.
	/// </summary>
	private IEnumerator Co_LeftTweenEnd()
	{
		yield return new WaitForSeconds(m_LeftQuestWindow.m_WindowBack.duration);
		m_CurQuestStep = EGUIDE_STEP.QUEST_SELECT;
		yield return new WaitForSeconds(0.1f);
		SetActiveArrow(true);
	}

	/// <summary>
	/// Registered by name as the item callback; clicking the tracked main quest's row sends the
	/// machine back to QUEST_SELECT.
	/// </summary>
	private void OnClickLeftWindowItem(CLeftQuestCell cell)
	{
		if (m_CurMainQuest != null && m_CurMainQuest.m_QuestID == cell.m_QuestIdx)
			m_CurQuestStep = EGUIDE_STEP.QUEST_SELECT;
	}

	/// <summary>
	/// Called by the left quest window when a quest cell is used. Only a click on the tracked
	/// quest's row moves the machine on, and a receivable quest outside the hero's level range is
	/// ignored.
	/// </summary>
	public void OnClickLeftWinodw(CLeftQuestCell cell)
	{
		ushort questId = 0;
		if (m_CurMainQuest != null)
		{
			questId = m_CurMainQuest.m_QuestID;
		}
		else if (m_CurWillRecvMainQuest.HasValue)
		{
			questId = m_CurWillRecvMainQuest.Value.Id;
		}
		else
		{
			Debug.LogError("Error");
			return;
		}

		// The next quest step depends on how the click plays out: auto map move gives
		// QUEST_MAP_MOVE; an unfinished gather quest gives QUEST_MOVE_TO_TARGET; anything else
		// gives QUEST_CLICK. The arrow hides until the detector places it again.
		if (cell != null && cell.m_QuestIdx == questId)
		{
			// Level gate applies only to receivable quests; see IsQuestStart.
			if (!IsQuestStart(questId))
				return;

			if (Global.HERO.AutoManager.QuestMapMove)
			{
				m_CurQuestStep = EGUIDE_STEP.QUEST_MAP_MOVE;
			}
			else if (m_CurMainQuest != null)
			{
				// A gather quest in COMPLETE state is treated like any other click, because
				// nothing is left to gather.
				if (m_CurMainQuest.m_QuestProcess.Value.SubjectType == (int)EQUEST_SUBJECTTYPE.GATHER)
				{
					if (m_CurMainQuest.m_QuestInfo.Value.State == (int)EQUEST_STATE.COMPLETE)
						m_CurQuestStep = EGUIDE_STEP.QUEST_CLICK;
					else
						m_CurQuestStep = EGUIDE_STEP.QUEST_MOVE_TO_TARGET;
				}
				else
				{
					m_CurQuestStep = EGUIDE_STEP.QUEST_CLICK;
				}
			}
			else
			{
				m_CurQuestStep = EGUIDE_STEP.QUEST_CLICK;
			}
			SetActiveArrow(false);
		}
	}

	/// <summary>
	/// Checks the level range only for the tracked receivable quest; any other id, including
	/// accepted quests, returns true. Example: MinLev 10, MaxLev 20 and hero level 8 gives false;
	/// level 20 gives true.
	/// </summary>
	private bool IsQuestStart(ushort QuestID)
	{
		// Assumes GetQuestDef finds the id, because .Value is read without a HasValue check.
		if (m_CurWillRecvMainQuest.HasValue && m_CurWillRecvMainQuest.Value.Id == QuestID)
		{
			SQuestDEF? questDef = IGlobal.DataMgr.GetQuestDef(QuestID);
			if (questDef.Value.MinLev > Global.HERO.ObjectInfo.m_Lev || questDef.Value.MaxLev < Global.HERO.ObjectInfo.m_Lev)
				return false;
		}
		return true;
	}

	/// <summary>
	/// Started by name so StopDectectQuestProcess can stop it by name. After SetGuidArrowEnd the
	/// follower never starts again.
	/// </summary>
	private void StartDectectQuestProcess()
	{
		if (!m_IsGuidArrowEnd)
			StartCoroutine("Co_DetectQuestProcess");
	}

	private void StopDectectQuestProcess()
	{
		StopCoroutine("Co_DetectQuestProcess");
	}

	/// <summary>
	/// Ends the quest-following phase. The follower is stopped only while the root is active, and
	/// the root hides at once unless a tutorial is still running, in which case CompleteGuide hides
	/// it later.
	/// </summary>
	public void SetGuidArrowEnd()
	{
		if (IsActive())
			StopDectectQuestProcess();
		m_IsGuidArrowEnd = true;
		if (!m_IsActiveGuide)
			m_Guid.SetActive(false);
	}

	/// <summary>
	/// Polls the quest state every 0.1 s until stopped, reusing one WaitForSeconds for every tick.
	/// </summary>
	private IEnumerator Co_DetectQuestProcess()
	{
		WaitForSeconds WFS = new WaitForSeconds(0.1f);
		while (true)
		{
			DetectQuestProcess();
			yield return WFS;
		}
	}

	/// <summary>
	/// One tick of the quest-following arrow. An open NPC window takes priority; otherwise the left
	/// quest window must be active, and the tick moves m_CurQuestStep using the tracked quest's
	/// state.
	/// </summary>
	private void DetectQuestProcess()
	{
		// The hero can be absent, for example during a scene change, and then the tick does
		// nothing.
		if (Global.HERO == null)
			return;

		CheckGuideCircle(true);

		// Window references are looked up lazily and then cached, since GetActiveWindow returns
		// null before the window exists.
		if (m_NpcWindow == null)
			m_NpcWindow = Global.WindowMgr.GetActiveWindow<CNpcWindow>(EWINDOW_ID.NpcWindow);

		// Any open NPC window ends the tick. Only the quest accept and complete dialogs move the
		// arrow to the NPC, once per visit, because the step is set to Quest_NpcTalk.
		if (m_NpcWindow != null && m_NpcWindow.IsActive())
		{
			switch (m_NpcWindow.NpcWinType)
			{
			case ENPC_WIN_TYPE.QUEST_ACCEPT:
			case ENPC_WIN_TYPE.QUEST_COMPLETE:
				if (m_CurQuestStep != EGUIDE_STEP.Quest_NpcTalk)
				{
					m_CurQuestStep = EGUIDE_STEP.Quest_NpcTalk;
					SetActiveBlockArea(false);
					SetPosArrow(EARROW_TYPE.NPC);
				}
				break;
			default:
				return;
			}
			return;
		}

		// Without an active left quest window there is nothing to point at, so the tick ends.
		if (m_LeftQuestWindow == null)
			m_LeftQuestWindow = Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.LeftQuestWindow);

		if (m_LeftQuestWindow == null || !m_LeftQuestWindow.IsActive())
			return;

		// Tracked accepted quest: only ACCEPT, PROGRESS and COMPLETE states are handled, and any
		// other state leaves everything as it is.
		if (m_CurMainQuest != null)
		{
			EQUEST_STATE state = (EQUEST_STATE)m_CurMainQuest.m_QuestInfo.Value.State;
			switch (state)
			{
			case EQUEST_STATE.ACCEPT:
			case EQUEST_STATE.PROGRESS:
			case EQUEST_STATE.COMPLETE:
				switch (m_CurQuestStep)
				{
				case EGUIDE_STEP.QUEST_PROGRESS:
					// In progress: once the quest completes, the arrow goes to the quest row if
					// the list is open and the hero is not auto-moving, map-moving or in a
					// dungeon; with the list closed it goes to the toggle.
					if (state == EQUEST_STATE.COMPLETE)
					{
						if (m_CurQuestStep == EGUIDE_STEP.QUEST_PROGRESS)
						{
							m_CurQuestStep = EGUIDE_STEP.QUEST_PROGRESS;
							SetActiveBlockArea(false);
							// During auto movement or in a dungeon the arrow is hidden rather than
							// moved, since the player is not expected to click.
							if (m_LeftQuestWindow.OnOff)
							{
								if (Global.HERO.ObjectState.IsAutoMove | Global.HERO.AutoManager.QuestMapMove || Global.InDungeonMgr.IsInDun)
								{
									if (m_GuidArrow.gameObject.activeSelf)
										SetActiveArrow(false);
								}
								else
								{
									SetPosArrow(EARROW_TYPE.QUEST);
								}
							}
							else
							{
								SetPosArrow(EARROW_TYPE.LEFT_ONOFF);
							}
						}
					}
					else if (Global.HERO.ObjectState.IsAutoHunting || Global.InDungeonMgr.IsInDun)
					{
						// Not yet complete: the arrow hides while the hero auto-hunts or is in a
						// dungeon, and reappears on the row or the toggle once neither holds.
						if (m_GuidArrow.gameObject.activeSelf)
							SetActiveArrow(false);
					}
					else if (!m_GuidArrow.gameObject.activeSelf)
					{
						SetActiveArrow(true);
						if (m_LeftQuestWindow.OnOff)
							SetPosArrow(EARROW_TYPE.QUEST);
						else
							SetPosArrow(EARROW_TYPE.LEFT_ONOFF);
					}
					break;
				// After a quest click the detector waits for auto movement to end. A hunt quest
				// still being auto-hunted keeps this step until it completes; any other case
				// returns to QUEST_PROGRESS.
				case EGUIDE_STEP.QUEST_CLICK:
					if (!Global.HERO.ObjectState.IsAutoMove)
					{
						if (state != EQUEST_STATE.ACCEPT)
						{
							switch ((EQUEST_SUBJECTTYPE)m_CurMainQuest.m_QuestProcess.Value.SubjectType)
							{
							case EQUEST_SUBJECTTYPE.HUNT:
							case EQUEST_SUBJECTTYPE.HUNT_ITEM:
								if (!Global.HERO.ObjectState.IsAutoHunting)
								{
									m_CurQuestStep = EGUIDE_STEP.QUEST_PROGRESS;
									SetActiveBlockArea(false);
									SetPosArrow(EARROW_TYPE.QUEST);
								}
								else if (state == EQUEST_STATE.COMPLETE)
								{
									m_CurQuestStep = EGUIDE_STEP.QUEST_PROGRESS;
									SetActiveBlockArea(false);
									SetPosArrow(EARROW_TYPE.QUEST);
								}
								break;
							default:
								m_CurQuestStep = EGUIDE_STEP.QUEST_PROGRESS;
								SetActiveBlockArea(false);
								SetPosArrow(EARROW_TYPE.QUEST);
								break;
							}
						}
						else
						{
							m_CurQuestStep = EGUIDE_STEP.QUEST_PROGRESS;
							SetActiveBlockArea(false);
							SetPosArrow(EARROW_TYPE.QUEST);
						}
					}
					break;
				// Waits until both the quest map move and the auto movement have stopped before
				// pointing back at the quest row.
				case EGUIDE_STEP.QUEST_MAP_MOVE:
					if (!Global.HERO.AutoManager.QuestMapMove && !Global.HERO.ObjectState.IsAutoMove)
					{
						m_CurQuestStep = EGUIDE_STEP.QUEST_PROGRESS;
						SetActiveBlockArea(false);
						SetPosArrow(EARROW_TYPE.QUEST);
					}
					break;
				// Once the hero stops at the target, the arrow moves to the target marker;
				// GetGuideUIPos with true selects that position instead of the row.
				case EGUIDE_STEP.QUEST_MOVE_TO_TARGET:
					if (!Global.HERO.ObjectState.IsAutoMove)
					{
						m_CurQuestStep = EGUIDE_STEP.QUEST_TARGET_ACTION;
						SetActiveBlockArea(false);
						SetPosArrow(EARROW_TYPE.QUEST_TARGET);
					}
					break;
				// Stays on the target until the quest completes, then returns to the row or to the
				// toggle if the list is closed.
				case EGUIDE_STEP.QUEST_TARGET_ACTION:
					if (state == EQUEST_STATE.COMPLETE)
					{
						m_CurQuestStep = EGUIDE_STEP.QUEST_PROGRESS;
						SetActiveBlockArea(false);
						if (m_LeftQuestWindow.OnOff)
							SetPosArrow(EARROW_TYPE.QUEST);
						else
							SetPosArrow(EARROW_TYPE.LEFT_ONOFF);
					}
					break;
				// After selection or an NPC dialog, an accepted quest goes straight to
				// QUEST_PROGRESS with the arrow on its row.
				case EGUIDE_STEP.QUEST_SELECT:
				case EGUIDE_STEP.Quest_NpcTalk:
					if (m_CurQuestStep != EGUIDE_STEP.QUEST_PROGRESS)
					{
						m_CurQuestStep = EGUIDE_STEP.QUEST_PROGRESS;
						SetActiveBlockArea(false);
						SetPosArrow(EARROW_TYPE.QUEST);
					}
					break;
				}
				break;
			}
		}
		else
		{
			// No accepted quest: only QUEST_SELECT and Quest_NpcTalk are acted on, so
			// QUEST_LEVEL_LIMIT and QUEST_RECEIVE stay put until CheckQuest or a click resets
			// them.
			switch (m_CurQuestStep)
			{
			case EGUIDE_STEP.QUEST_SELECT:
			case EGUIDE_STEP.Quest_NpcTalk:
				// A receivable quest out of level range hides the arrow under QUEST_LEVEL_LIMIT.
				// Otherwise, and also with no receivable quest, the step becomes QUEST_RECEIVE;
				// SetPosArrow then hides the arrow if there is no quest to point at.
				if (m_CurWillRecvMainQuest.HasValue)
				{
					if (!IsQuestStart(m_CurWillRecvMainQuest.Value.Id))
					{
						m_CurQuestStep = EGUIDE_STEP.QUEST_LEVEL_LIMIT;
						SetActiveBlockArea(false);
						SetActiveArrow(false);
					}
					else
					{
						m_CurQuestStep = EGUIDE_STEP.QUEST_RECEIVE;
						SetActiveBlockArea(false);
						SetPosArrow(EARROW_TYPE.WILL_RECV_QUEST);
					}
				}
				else
				{
					m_CurQuestStep = EGUIDE_STEP.QUEST_RECEIVE;
					SetActiveBlockArea(false);
					SetPosArrow(EARROW_TYPE.WILL_RECV_QUEST);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Hooks or unhooks the left quest window. The callbacks are passed as method name strings, so
	/// renaming any of the three handlers breaks them without a compile error.
	/// </summary>
	private void SetGuideUIQuest(bool enable)
	{
		if (enable)
		{
			if (m_NpcWindow == null)
				m_NpcWindow = Global.WindowMgr.GetActiveWindow<CNpcWindow>(EWINDOW_ID.NpcWindow);
			if (m_LeftQuestWindow == null)
				m_LeftQuestWindow = Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.LeftQuestWindow);
			// Only registered when the window already exists; StartGuide is the caller that
			// enables it.
			if (m_LeftQuestWindow != null)
				m_LeftQuestWindow.EnableGuide(this, "OnClickLeftWinodw", "OnClickLeftWindowItem", "OnClickLeftWindowOnOff");
		}
		else if (m_LeftQuestWindow != null)
		{
			m_LeftQuestWindow.DisableGuide();
		}
	}

	/// <summary>
	/// Does nothing when m_Top is unset or already in the requested state.
	/// </summary>
	private void SetActiveGuideBtn(bool active)
	{
		if (m_Top == null)
			return;
		if (m_Top.activeSelf == active)
			return;
		m_Top.gameObject.SetActive(active);
	}

	/// <summary>
	/// Shows or hides the talk panel with the definition's first text, GameTextId0.
	/// </summary>
	private void SetActiveNPCTalkBase(bool active)
	{
		SetActiveNPCTalk(active, m_NextGuideDef.Value.GameTextId0);
	}

	/// <summary>
	/// Shows or hides the NPC talk panel and, when showing, fills the first page and the button
	/// label. It returns early when already in the requested state, so a new first page only
	/// appears after the panel was hidden, as OpenGuideHome does before each later talk.
	/// </summary>
	private void SetActiveNPCTalk(bool active, uint GameTextId)
	{
		if (m_NpcTalk == null)
			return;
		// The early return means the text below is only set on a hidden-to-shown change.
		if (active == m_NpcTalk.activeSelf)
			return;

		m_NpcTalk.SetActive(active);
		// While the talk panel is up the black screen blocks all input, and it is unblocked again
		// when the panel hides.
		SetActiveBlockAreaAll(active);

		if (active)
		{
			// The portrait is loaded only once; later shows reuse the sprite already set.
			if (m_NpcSprite != null && m_NpcSprite.sprite2D == null)
				IGlobal.DataMgr.SetAtlasSprite2D((uint)m_NPCAtlasID, m_NpcSprite, true);

			STextList? textList = IGlobal.DataMgr.GetGameTextList(GameTextId);
			if (!textList.HasValue)
			{
				Debug.LogError(string.Format("TL == null {0}", GameTextId));
				return;
			}

			m_NpcTalkLabel.text = textList.Value.Text;
			// Pages form a chain through LinkId. 0 marks the last page and is stored as
			// uint.MaxValue, which OnNPCNextBtn reads as the end of the talk.
			if (textList.Value.LinkId == 0u)
				m_NextGameTextId = uint.MaxValue;
			else
				m_NextGameTextId = textList.Value.LinkId;

			// The button label comes from one interface text id while more pages follow and from
			// another on the last page.
			uint btnTextId = 0u;
			if (m_NextGameTextId != uint.MaxValue)
				btnTextId = 602u;
			else
				btnTextId = 7116u;
			m_NextBtnLabel.text = IGlobal.DataMgr.GetInterFaceText(btnTextId);
		}
	}

	/// <summary>
	/// Asks for confirmation through a yes/no box. On yes, it removes the mask, unhooks the quest
	/// window, stops the follower, destroys this window and lets GameMgr.SkipGuide record the skip;
	/// on no nothing changes.
	/// </summary>
	public void OnSkipGuide()
	{
		Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12157u), EMSG_BOX_STYLE.YESNO, this, new MsgBoxEvent((bool bResult) =>
		{
			if (bResult)
			{
				if (m_BlockArea != null)
				{
					Destroy(m_BlockArea);
					m_BlockArea = null;
				}
				SetGuideUIQuest(false);
				CompleteGuide();
				StopDectectQuestProcess();
				Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.GuideWindow);
				Global.GameMgr.SkipGuide();
			}
		}));
	}

	/// <summary>
	/// Turns the NPC talk one page. On the last page it advances the tutorial instead. Example:
	/// page 100 links to 101 whose LinkId is 0; the first click shows 101 and stores uint.MaxValue,
	/// and the second calls NextStep.
	/// </summary>
	public void OnNPCNextBtn()
	{
		// The end-of-chain sentinel set by SetActiveNPCTalk or by this method.
		if (m_NextGameTextId == uint.MaxValue)
		{
			NextStep(true);
			return;
		}

		// Any page turn hides the skip button, so skipping is only offered on the very first page.
		if (m_SkipBtn.activeSelf)
			m_SkipBtn.SetActive(false);

		STextList? textList = IGlobal.DataMgr.GetGameTextList(m_NextGameTextId);
		if (!textList.HasValue)
		{
			Debug.LogError("TL == null");
			return;
		}

		m_NpcTalkLabel.text = textList.Value.Text;
		if (textList.Value.LinkId == 0u)
			m_NextGameTextId = uint.MaxValue;
		else
			m_NextGameTextId = textList.Value.LinkId;

		uint btnTextId = 0u;
		if (m_NextGameTextId != uint.MaxValue)
			btnTextId = 602u;
		else
			btnTextId = 7116u;
		m_NextBtnLabel.text = IGlobal.DataMgr.GetInterFaceText(btnTextId);
	}

	/// <summary>
	/// Moves to the next definition by id plus one and releases the Esc lock. That definition then
	/// waits for its start quest through CheckStartGuide or CheckEndGuide.
	/// </summary>
	private void NextGuide()
	{
		m_CurStep = EGUIDE_STEP.None;
		// Example: finishing definition 7 loads definition 8; the step goes back to None first so
		// SetActiveWindow treats the guide as outside a tutorial.
		ushort nextGuideId = (ushort)(m_NextGuideDef.Value.Id + 1);
		m_NextGuideDef = IGlobal.DataMgr.GetGuideDef(nextGuideId);
		m_IsGuide = false;
		Global.GameMgr.LockESC = false;
	}

	/// <summary>
	/// Common first real step of most types: the open button hides, the first NPC page shows, and
	/// the arrow moves beside the page button.
	/// </summary>
	private void OpenGuideNPCTalkOpenButton()
	{
		SetActiveGuideBtn(false);
		SetActiveNPCTalkBase(true);
		SetPosArrow(EARROW_TYPE.NPC_NEXT_BTN);
	}

	/// <summary>
	/// Hides the talk panel and asks the right-top window to expose its home button, which calls
	/// OnNextStep by name. A copy of the button is drawn into the popup mask with the arrow over
	/// it.
	/// </summary>
	private void OpenGuideHome()
	{
		SetActiveNPCTalkBase(false);
		SetActiveGuideBtn(false);
		CRightTopWIndow rightTopWindow = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
		GameObject homeGo;
		UIWidget homeWidget;
		// homeGo and homeWidget come back through out parameters; a null widget leaves the popup
		// mask and arrow untouched.
		rightTopWindow.EnableGuide(this, "OnNextStep", out homeGo, out homeWidget);
		if (homeWidget != null)
		{
			// The hole is cut in the popup mask, but the arrow position is measured in
			// m_BlockArea's space, so m_BlockArea must still exist for the arrow to move.
			m_PopupBlockArea.CalcBoxCorners(homeWidget, true);
			m_PopupBlockArea.SetCopyGameObject(homeGo, homeWidget);
			if (m_BlockArea != null)
			{
				Vector3 center = homeWidget.CalculateBounds(m_BlockArea.transform).center;
				m_GuidArrow.transform.localPosition = center;
			}
		}
	}

	/// <summary>
	/// Undoes OpenGuideHome: removes the copied home button and unhooks the right-top window. Each
	/// _MENU step calls it before exposing its menu entry.
	/// </summary>
	private void CloseGuideHome()
	{
		m_PopupBlockArea.DestroyCopyGameObject();
		CRightTopWIndow rightTopWindow = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
		rightTopWindow.DisableGuide();
	}

	/// <summary>
	/// Cuts a hole in the black screen around the widget and centres the arrow on it, using bounds
	/// measured in m_BlockArea's space. It does nothing when the widget or the mask is missing.
	/// </summary>
	private void SetPosArrow(UIWidget widget, bool activeBlackScreen)
	{
		if (widget != null && m_BlockArea != null)
		{
			m_BlockArea.CalcBoxCorners(widget, activeBlackScreen);
			Vector3 center = widget.CalculateBounds(m_BlockArea.transform).center;
			m_GuidArrow.transform.localPosition = center;
		}
	}

	/// <summary>
	/// Same as SetPosArrow but on the popup mask, without copying the target; used for the item
	/// info window, which already sits above the mask.
	/// </summary>
	private void SetPosArrowFromPopupBlockArea(UIWidget widget, bool activeBlackScreen)
	{
		if (widget != null)
		{
			m_PopupBlockArea.CalcBoxCorners(widget, activeBlackScreen);
			Vector3 center = widget.CalculateBounds(m_PopupBlockArea.transform).center;
			m_GuidArrow.transform.localPosition = center;
		}
	}

	/// <summary>
	/// Also copies the target into the black screen so it draws above the darkening.
	/// </summary>
	private void SetPosArrowAndCopyGameObject(GameObject go, UIWidget widget, bool activeBlackScreen)
	{
		if (widget != null && m_BlockArea != null)
		{
			m_BlockArea.CalcBoxCorners(widget, activeBlackScreen);
			m_BlockArea.SetCopyGameObject(go, widget);
			Vector3 center = widget.CalculateBounds(m_BlockArea.transform).center;
			m_GuidArrow.transform.localPosition = center;
		}
	}

	/// <summary>
	/// Popup-mask variant with a copied target; the copy stays until the next DestroyCopyGameObject
	/// call.
	/// </summary>
	private void SetPosArrowAndCopyGameObjectFromPopup(GameObject go, UIWidget widget, bool activeBlackScreen)
	{
		if (widget != null)
		{
			m_PopupBlockArea.CalcBoxCorners(widget, activeBlackScreen);
			m_PopupBlockArea.SetCopyGameObject(go, widget);
			Vector3 center = widget.CalculateBounds(m_PopupBlockArea.transform).center;
			m_GuidArrow.transform.localPosition = center;
		}
	}

	/// <summary>
	/// Overlay copy whose GameObject is returned so the caller can add a click handler or bind an
	/// item. It returns null when the widget is null.
	/// </summary>
	private GameObject SetPosArrowAndCopyGameObjectFromPopupOverlay(GameObject go, UIWidget widget, bool activeBlackScreen)
	{
		GameObject copy = null;
		if (widget != null)
		{
			m_PopupBlockArea.CalcBoxCorners(widget, activeBlackScreen);
			// SetCopyGameObjectOverLay returns the created copy, unlike SetCopyGameObject.
			copy = m_PopupBlockArea.SetCopyGameObjectOverLay(go);
			Vector3 center = widget.CalculateBounds(m_PopupBlockArea.transform).center;
			m_GuidArrow.transform.localPosition = center;
		}
		return copy;
	}

	/// <summary>
	/// Asks the inventory to expose the slot holding the guide item, with OnNextStep as its click,
	/// and shows an overlay copy. If the copy's icon is empty it binds the item, which for enhance
	/// is the weapon.
	/// </summary>
	private void SetGuideItem()
	{
		UIWidget slotWidget;
		GameObject slotGo;
		CInventoryWindow inventoryWindow = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
		// A false result means the slot was not found yet, and RestartStep retries the same step
		// after 0.1 s.
		if (inventoryWindow.EnableGuide(m_CurStep, m_NextGuideDef.Value.ItemId, this, "OnNextStep", out slotGo, out slotWidget, out m_BackupInventorySlotButton))
		{
			// The copy carries the slot's icon component, which is why the item has to be bound
			// again below.
			GameObject copy = SetPosArrowAndCopyGameObjectFromPopupOverlay(slotGo, slotWidget, true);
			if (copy != null)
			{
				CItemIcon2D itemIcon = copy.GetComponentInChildren<CItemIcon2D>();
				// Only an icon with no item bound is filled, so a copy that already shows its item
				// keeps it.
				if (itemIcon != null && itemIcon.m_Item == null)
				{
					CItem item = null;
					// For the enhance inventory step the equipped right-hand weapon is shown;
					// without one, an inventory weapon must exist or the method stops with a
					// warning.
					if (m_CurStep == EGUIDE_STEP.ENHANCE_INVENTORY)
					{
						CEquipItemInfo.CItemInfo weaponInfo = Global.HERO.EquipItemInfo[EITEM_EQUIP.ITEM_EQUIP_RWEAPON];
						if (weaponInfo != null)
						{
							item = Global.ItemMgr.Find_Equip_DefID(weaponInfo.Def.Value.Id);
						}
						else
						{
							item = Global.ItemMgr.Find_Inven_ItemEquipType(EITEM_TYPE.ITEM_TYPE_WEAPON);
							if (item == null)
							{
								Debug.LogWarning("Item == null");
								return;
							}
							item = Global.ItemMgr.Find_Inven_DefID(m_NextGuideDef.Value.ItemId);
						}
					}
					else
					{
						item = Global.ItemMgr.Find_Inven_DefID(m_NextGuideDef.Value.ItemId);
					}
					itemIcon.BindItem(item, true);
				}
			}
		}
		else
		{
			// On failure slotWidget is null, so the SetPosArrow call below does nothing.
			RestartStep();
		}
		// Also cuts the hole in the black screen so the slot stays clickable under the dark
		// overlay.
		SetPosArrow(slotWidget, true);
	}

	/// <summary>
	/// Returns the item definition id that the workshop steps click in the inventory. Item types
	/// use the definition's ItemId; enhance uses the equipped right-hand weapon, else an inventory
	/// weapon. 0 means none was found or the type does not use an item.
	/// </summary>
	private ushort GetNeedItemId()
	{
		switch ((EGUIDE_TYPE)m_NextGuideDef.Value.Type)
		{
		case EGUIDE_TYPE.EGUIDE_TYPE_ITEM_EQUIP:
		case EGUIDE_TYPE.EGUIDE_TYPE_ITEM_QUICKSLOT:
		case EGUIDE_TYPE.EGUIDE_TYPE_ITEM_DECOMPOSE:
		case EGUIDE_TYPE.EGUIDE_TYPE_ITEM_CRAFT:
			if (!m_NextGuideDef.HasValue)
				return 0;
			return m_NextGuideDef.Value.ItemId;
		case EGUIDE_TYPE.ENHANCE:
			{
				// The equipped weapon wins over any weapon lying in the inventory.
				CEquipItemInfo.CItemInfo weaponInfo = Global.HERO.EquipItemInfo[EITEM_EQUIP.ITEM_EQUIP_RWEAPON];
				if (weaponInfo != null)
					return weaponInfo.Def.Value.Id;
				CItem weapon = Global.ItemMgr.Find_Inven_ItemEquipType(EITEM_TYPE.ITEM_TYPE_WEAPON);
				if (weapon == null)
					return 0;
				return weapon.m_ItemDefID;
			}
		default:
			return 0;
		}
	}

	/// <summary>
	/// Advances the tutorial by one step, or re-runs the current one when Next is false
	/// (RestartStep), then hands the new step to the handler whose range contains it.
	/// </summary>
	private void NextStep(bool Next = true)
	{
		// Relies on the steps being ordered in the enum. Example: from LearnSkill_Start each
		// OnNextStep moves one value along until SKILL_END ends the tutorial.
		int step = (int)m_CurStep;
		if (Next)
			step++;
		m_CurStep = (EGUIDE_STEP)step;

		// The ranges are tested in order, so a step value must belong to exactly one type's _Start
		// to _END span.
		if (m_CurStep >= EGUIDE_STEP.EQUIP_START && m_CurStep <= EGUIDE_STEP.EQUIP_END)
			Step_Equipment();
		else if (m_CurStep >= EGUIDE_STEP.QuickSlot_Start && m_CurStep <= EGUIDE_STEP.QUICKSLOT_END)
			Step_QuickSlot();
		else if (m_CurStep >= EGUIDE_STEP.LearnSkill_Start && m_CurStep <= EGUIDE_STEP.SKILL_END)
			Step_LearnSkill();
		else if (m_CurStep >= EGUIDE_STEP.ENHANCE_START && m_CurStep <= EGUIDE_STEP.ENHANCE_END)
			Step_Enhanced();
		else if (m_CurStep >= EGUIDE_STEP.Item_Decompose_Start && m_CurStep <= EGUIDE_STEP.DECOMPOSE_END)
			Step_Decompose();
		else if (m_CurStep >= EGUIDE_STEP.Wing_Start && m_CurStep <= EGUIDE_STEP.WING_END)
			Step_Wing();
		else if (m_CurStep >= EGUIDE_STEP.Territory_Start && m_CurStep <= EGUIDE_STEP.TERRITORY_END)
			Step_Territory();
		else if (m_CurStep >= EGUIDE_STEP.Dungeon_Start && m_CurStep <= EGUIDE_STEP.DUNGEON_END)
			Step_Dungeon();
		else if (m_CurStep >= EGUIDE_STEP.Event_Dungeon_Start && m_CurStep <= EGUIDE_STEP.EVENTDUNGEON_END)
			Step_EventDungeon();
		else if (m_CurStep >= EGUIDE_STEP.Astra_Start && m_CurStep <= EGUIDE_STEP.ASTRA_END)
			Step_Astra();
		else if (m_CurStep >= EGUIDE_STEP.Item_Craft_Start && m_CurStep <= EGUIDE_STEP.CRAFT_END)
			Step_Craft();
		else if (m_CurStep >= EGUIDE_STEP.QUESTNAVI_START && m_CurStep <= EGUIDE_STEP.QUESTNAVI_END)
			Step_QuestNavigation();
		else if (m_CurStep >= EGUIDE_STEP.TRANS_START && m_CurStep <= EGUIDE_STEP.TRANS_END)
			Step_TransButton();
		else if (m_CurStep >= EGUIDE_STEP.LINK_START && m_CurStep <= EGUIDE_STEP.LINK_END)
			Step_LinkButton();
		else if (m_CurStep >= EGUIDE_STEP.Monster_Collect_Start && m_CurStep <= EGUIDE_STEP.MONSTERCOLLECT_END)
			Step_Monster_Collect();
		else if (m_CurStep >= EGUIDE_STEP.Pet_Start && m_CurStep <= EGUIDE_STEP.PET_END)
			Step_Pet();
		else if (m_CurStep >= EGUIDE_STEP.DESCENT_START && m_CurStep <= EGUIDE_STEP.DESCENT_END)
			Step_Descent();
		else
		{
			// BASIC steps fall outside every range and are handled here; any other stray value
			// only logs a warning, and the step is left set to it.
			switch (m_CurStep)
			{
			case EGUIDE_STEP.BASIC_NPC_TALK:
				OpenGuideNPCTalkOpenButton();
				break;
			// Ending a BASIC tutorial unmasks everything, restarts the quest follower, saves the
			// definition complete and loads the next one.
			case EGUIDE_STEP.BASIC_END:
				SetActiveNPCTalkBase(false);
				SetActiveBlockArea(false);
				SetActivePopupBlockArea(false);
				StartDectectQuestProcess();
				CompleteGuide();
				Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
				NextGuide();
				break;
			default:
				Debug.LogWarning("Out of Rane... " + m_CurStep.ToString());
				return;
			}
		}
	}

	/// <summary>
	/// Tutorial that points at the definition's start quest in the left quest list: talk, click the
	/// quest row, then the guide clicks the quest for the player and finishes.
	/// </summary>
	private void Step_QuestNavigation()
	{
		switch (m_CurStep)
		{
		// Restores the quest list scroll position before the row is searched for later.
		case EGUIDE_STEP.QUESTNAVI_NPC_TALK:
			OpenGuideNPCTalkOpenButton();
			if (m_LeftQuestWindow != null)
				m_LeftQuestWindow.RecoveryQuestGridPos();
			break;
		case EGUIDE_STEP.QUESTNAVI_CLICK:
			SetActiveNPCTalkBase(false);
			SetActiveGuideBtn(false);
			// Nothing happens while the quest window is hidden, so the step waits for another
			// NextStep.
			if (m_LeftQuestWindow != null && m_LeftQuestWindow.IsActive())
			{
				SetActiveArrow(true);
				SetActivePopupBlockArea(true);
				// With the list collapsed the arrow only points at the toggle, without a copy or
				// handler, so the step does not advance from here until OnNextStep is called.
				if (!m_LeftQuestWindow.OnOff)
				{
					m_GuidArrow.transform.localPosition = m_LeftQuestWindow.GetGuideUIPosOnOff();
				}
				else
				{
					UIWidget questWidget;
					GameObject questGo;
					// With the list open, the quest row is copied over the mask and OnNextStep is
					// added to the copy's button, since the player clicks the copy, not the real
					// row.
					if (m_LeftQuestWindow.EnableGuide(m_CurStep, m_NextGuideDef.Value.StartQuestId, this, out questGo, out questWidget))
					{
						GameObject copy = SetPosArrowAndCopyGameObjectFromPopupOverlay(questGo, questWidget, true);
						UIButton copyButton = copy.GetComponent<UIButton>();
						if (copyButton != null)
						{
							EventDelegate nextStepDelegate = new EventDelegate(this, "OnNextStep");
							copyButton.onClick.Add(nextStepDelegate);
						}
					}
					else
					{
						RestartStep();
					}
				}
			}
			break;
		// Clicks the quest on the player's behalf before removing the copy and completing the
		// definition.
		case EGUIDE_STEP.QUESTNAVI_END:
			if (m_LeftQuestWindow != null && m_LeftQuestWindow.IsActive())
				m_LeftQuestWindow.GuideClickQuest(m_NextGuideDef.Value.StartQuestId);
			m_PopupBlockArea.DestroyCopyGameObject();
			SetActiveBlockArea(false);
			SetActivePopupBlockArea(false);
			StartDectectQuestProcess();
			CompleteGuide();
			Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
			NextGuide();
			break;
		}
	}

	/// <summary>
	/// Equip tutorial in order: NPC talk, home button, hero menu entry, inventory slot of the guide
	/// item, item info window, menu close button, end. Each step unhooks the previous window and
	/// removes the previous copy before exposing the next target.
	/// </summary>
	private void Step_Equipment()
	{
		switch (m_CurStep)
		{
		case EGUIDE_STEP.EQUIP_NPC_TALK:
			OpenGuideNPCTalkOpenButton();
			break;
		case EGUIDE_STEP.EQUIP_HOME:
			OpenGuideHome();
			break;
		// RestartStep is used when the menu cannot yet supply its entry; a missing menu window
		// leaves the step waiting.
		case EGUIDE_STEP.EQUIP_MENU:
			{
				CloseGuideHome();
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if (menuWindow != null)
				{
					SetActiveArrow(true);
					SetActivePopupBlockArea(true);
					UIWidget menuWidget;
					GameObject menuGo;
					if (menuWindow.EnableGuide(m_CurStep, this, "OnNextStep", out menuGo, out menuWidget))
						SetPosArrowAndCopyGameObjectFromPopup(menuGo, menuWidget, true);
					else
						RestartStep();
				}
			}
			break;
		// The item's inventory slot is found through SetGuideItem, which retries itself when the
		// slot is missing.
		case EGUIDE_STEP.EQUIP_INVENTORY:
			{
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if (menuWindow != null)
					menuWindow.DisableGuide(m_CurStep);
				m_PopupBlockArea.DestroyCopyGameObject();
				SetGuideItem();
			}
			break;
		// The guide clicks the item in the inventory itself so the info window opens, and then
		// points at the info window's button.
		case EGUIDE_STEP.EQUIP_ITEM_INFO:
			{
				CInventoryWindow inventoryWindow = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
				// Returns the slot button swapped out by EnableGuide before anything else is
				// clicked.
				inventoryWindow.DisableGuide(m_CurStep, ref m_BackupInventorySlotButton);
				inventoryWindow.GuideClickItem(m_NextGuideDef.Value.ItemId);
				m_PopupBlockArea.DestroyCopyGameObject();
				CItemInfoWindow infoWindow = Global.WindowMgr.GetActiveWindow<CItemInfoWindow>(EWINDOW_ID.ItemInfoWindow);
				UIWidget infoWidget;
				infoWindow.EnableGuide(m_CurStep, this, "OnNextStep", out infoWidget);
				SetPosArrowFromPopupBlockArea(infoWidget, false);
			}
			break;
		// The close target is highlighted twice: copied into the popup mask and as a hole in the
		// black screen, both without darkening.
		case EGUIDE_STEP.EQUIP_CLOSE:
			{
				CItemInfoWindow infoWindow = Global.WindowMgr.GetActiveWindow<CItemInfoWindow>(EWINDOW_ID.ItemInfoWindow);
				infoWindow.DisableGuide();
				m_PopupBlockArea.DestroyCopyGameObject();
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				UIWidget closeWidget;
				GameObject closeGo;
				if (menuWindow.EnableGuide(m_CurStep, this, "OnNextStep", out closeGo, out closeWidget))
				{
					SetPosArrowAndCopyGameObjectFromPopup(closeGo, closeWidget, false);
					SetPosArrow(closeWidget, false);
				}
				else
				{
					RestartStep();
				}
			}
			break;
		// Turns off full-screen blocking as well as both masks, then saves the definition complete
		// and moves on.
		case EGUIDE_STEP.EQUIP_END:
			{
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if (menuWindow != null)
					menuWindow.DisableGuide(m_CurStep);
				SetActiveBlockArea(false);
				SetActiveBlockAreaAll(false);
				SetActivePopupBlockArea(false);
				m_PopupBlockArea.DestroyCopyGameObject();
				StartDectectQuestProcess();
				CompleteGuide();
				Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
				NextGuide();
			}
			break;
		}
	}

	/// <summary>
	/// Quick-slot tutorial, same step shape as the equip tutorial. Its menu step also turns the
	/// black screen on and its end step turns full-screen blocking off.
	/// </summary>
	private void Step_QuickSlot()
	{
		switch (m_CurStep)
		{
		case EGUIDE_STEP.QUICKSLOT_NPC_TALK:
			OpenGuideNPCTalkOpenButton();
			break;
		case EGUIDE_STEP.QUICKSLOT_HOME:
			OpenGuideHome();
			break;
		case EGUIDE_STEP.QUICKSLOT_MENU:
			{
				CloseGuideHome();
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if (menuWindow != null)
				{
					SetActiveArrow(true);
					SetActiveBlockArea(true);
					SetActivePopupBlockArea(true);
					UIWidget menuWidget;
					GameObject menuGo;
					if (menuWindow.EnableGuide(m_CurStep, this, "OnNextStep", out menuGo, out menuWidget))
						SetPosArrowAndCopyGameObjectFromPopup(menuGo, menuWidget, true);
					else
						RestartStep();
				}
			}
			break;
		case EGUIDE_STEP.QUICKSLOT_INVENTORY:
			{
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if (menuWindow != null)
					menuWindow.DisableGuide(m_CurStep);
				m_PopupBlockArea.DestroyCopyGameObject();
				SetGuideItem();
			}
			break;
		case EGUIDE_STEP.QUICKSLOT_ITEM_INFO:
			{
				CInventoryWindow inventoryWindow = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
				inventoryWindow.DisableGuide(m_CurStep, ref m_BackupInventorySlotButton);
				inventoryWindow.GuideClickItem(m_NextGuideDef.Value.ItemId);
				m_PopupBlockArea.DestroyCopyGameObject();
				CItemInfoWindow infoWindow = Global.WindowMgr.GetActiveWindow<CItemInfoWindow>(EWINDOW_ID.ItemInfoWindow);
				UIWidget infoWidget;
				infoWindow.EnableGuide(m_CurStep, this, "OnNextStep", out infoWidget);
				SetPosArrowFromPopupBlockArea(infoWidget, false);
			}
			break;
		case EGUIDE_STEP.QUICKSLOT_CLOSE:
			{
				CItemInfoWindow infoWindow = Global.WindowMgr.GetActiveWindow<CItemInfoWindow>(EWINDOW_ID.ItemInfoWindow);
				infoWindow.DisableGuide();
				m_PopupBlockArea.DestroyCopyGameObject();
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				UIWidget closeWidget;
				GameObject closeGo;
				if (menuWindow.EnableGuide(m_CurStep, this, "OnNextStep", out closeGo, out closeWidget))
				{
					SetPosArrowAndCopyGameObjectFromPopup(closeGo, closeWidget, false);
					SetPosArrow(closeWidget, false);
				}
				else
				{
					RestartStep();
				}
			}
			break;
		case EGUIDE_STEP.QUICKSLOT_END:
			{
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if (menuWindow != null)
					menuWindow.DisableGuide(m_CurStep);
				m_PopupBlockArea.DestroyCopyGameObject();
				SetActiveBlockAreaAll(false);
				SetActivePopupBlockArea(false);
				SetActiveBlockArea(false);
				StartDectectQuestProcess();
				CompleteGuide();
				Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
				NextGuide();
			}
			break;
		}
	}

	/// <summary>
	/// Skill tutorial: talk, home, menu, skill select, learn button, message box, slot tab, slot
	/// select, two slot-set steps, menu close, end. Steps after select are all reported by the
	/// skill learn window through OnNextStep.
	/// </summary>
	private void Step_LearnSkill()
	{
		switch (m_CurStep)
		{
		case EGUIDE_STEP.SKILL_NPC_TALK:
			OpenGuideNPCTalkOpenButton();
			break;
		case EGUIDE_STEP.SKILL_HOME:
			OpenGuideHome();
			break;
		case EGUIDE_STEP.SKILL_MENU:
			{
				CloseGuideHome();
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if (menuWindow != null)
				{
					SetActiveArrow(true);
					SetActiveBlockArea(true);
					SetActivePopupBlockArea(true);
					UIWidget menuWidget;
					GameObject menuGo;
					if (menuWindow.EnableGuide(m_CurStep, this, "OnNextStep", out menuGo, out menuWidget))
						SetPosArrowAndCopyGameObjectFromPopup(menuGo, menuWidget, true);
					else
						RestartStep();
				}
			}
			break;
		// Unhooks the hero menu, drops its copy and hides the popup mask before checking whether a
		// skill still needs learning.
		case EGUIDE_STEP.SKILL_SELECT:
			{
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if (menuWindow != null)
					menuWindow.DisableGuide(m_CurStep);
				m_PopupBlockArea.DestroyCopyGameObject();
				SetActivePopupBlockArea(false);
				// CheckLearnSkill is false once 3 active skills are learned. The learn and message
				// box steps are then skipped by setting SKILL_MSGBOX and advancing once, after
				// saving the panel depth that SKILL_SLOT_TAB restores.
				if (CheckLearnSkill())
				{
					SetActiveArrow(true);
					SetActiveBlockArea(true);
					SetActivePopupBlockArea(true);
					CSkilllearnWindow skillWindow = Global.WindowMgr.GetActiveWindow<CSkilllearnWindow>(EWINDOW_ID.SkilllearnWindow);
					UIWidget skillWidget;
					GameObject skillGo;
					skillWindow.EnableGuide(m_CurStep, this, "OnNextStep", out skillWidget, out skillGo);
					SetPosArrowAndCopyGameObjectFromPopupOverlay(skillGo, skillWidget, true);
					SetPosArrow(skillWidget, true);
				}
				else
				{
					// The depth is saved here too because SKILL_SLOT_TAB restores it
					// unconditionally.
					m_OldDepth = GetComponent<UIPanel>().depth;
					m_CurStep = EGUIDE_STEP.SKILL_MSGBOX;
					NextStep(true);
				}
			}
			break;
		case EGUIDE_STEP.SKILL_LEARN:
			{
				UIWidget learnWidget;
				GameObject learnGo;
				CSkilllearnWindow skillWindow = Global.WindowMgr.GetActiveWindow<CSkilllearnWindow>(EWINDOW_ID.SkilllearnWindow);
				m_PopupBlockArea.DestroyCopyGameObject();
				skillWindow.EnableGuide(m_CurStep, this, "OnNextStep", out learnWidget, out learnGo);
				SetPosArrowAndCopyGameObjectFromPopup(learnGo, learnWidget, true);
			}
			break;
		// Points at the OK button of the message box that learning opened. If no message box is
		// under the popup root yet, the method only logs, and the step does not retry on its own.
		case EGUIDE_STEP.SKILL_MSGBOX:
			{
				m_PopupBlockArea.DestroyCopyGameObject();
				SetActivePopupBlockArea(false);
				// Searches the popup root's children, so only a message box shown there is found.
				CMsgBox msgBox = Global.WindowMgr.PopUp_Root.GetComponentInChildren<CMsgBox>();
				if (msgBox == null)
				{
					Debug.LogError("msgbox == null");
					return;
				}
				UIWidget okWidget;
				msgBox.EnableGuide(m_CurStep, this, "OnNextStep", out okWidget);
				SetPosArrow(okWidget, true);
				UIPanel panel = GetComponent<UIPanel>();
				m_OldDepth = panel.depth;
				// Raises this panel one above the message box so the arrow and mask draw over it.
				// Example: message box depth 50 gives a guide depth of 51.
				panel.depth = msgBox.GetComponent<UIPanel>().depth + 1;
			}
			break;
		// Drops the guide back to its saved depth, below the popups again, before the skill tab is
		// highlighted.
		case EGUIDE_STEP.SKILL_SLOT_TAB:
			{
				SetActivePopupBlockArea(true);
				UIPanel panel = GetComponent<UIPanel>();
				// Restored from the value saved in SKILL_MSGBOX or in the skip branch of
				// SKILL_SELECT.
				panel.depth = m_OldDepth;
				UIWidget tabWidget;
				GameObject tabGo;
				CSkilllearnWindow skillWindow = Global.WindowMgr.GetActiveWindow<CSkilllearnWindow>(EWINDOW_ID.SkilllearnWindow);
				skillWindow.EnableGuide(m_CurStep, this, "OnNextStep", out tabWidget, out tabGo);
				SetPosArrowAndCopyGameObjectFromPopup(tabGo, tabWidget, true);
			}
			break;
		case EGUIDE_STEP.SKILL_SLOT_SELECT:
			{
				m_PopupBlockArea.DestroyCopyGameObject();
				UIWidget slotWidget;
				GameObject slotGo;
				CSkilllearnWindow skillWindow = Global.WindowMgr.GetActiveWindow<CSkilllearnWindow>(EWINDOW_ID.SkilllearnWindow);
				skillWindow.EnableGuide(m_CurStep, this, "OnNextStep", out slotWidget, out slotGo);
				SetPosArrowAndCopyGameObjectFromPopupOverlay(slotGo, slotWidget, true);
			}
			break;
		// Both slot-set steps expose their own target through the same EnableGuide call with the
		// current step.
		case EGUIDE_STEP.SKILL_SLOT_SET:
		case EGUIDE_STEP.SKILL_SLOT_SET2:
			{
				m_PopupBlockArea.DestroyCopyGameObject();
				UIWidget setWidget;
				GameObject setGo;
				CSkilllearnWindow skillWindow = Global.WindowMgr.GetActiveWindow<CSkilllearnWindow>(EWINDOW_ID.SkilllearnWindow);
				skillWindow.EnableGuide(m_CurStep, this, "OnNextStep", out setWidget, out setGo);
				SetPosArrowAndCopyGameObjectFromPopup(setGo, setWidget, true);
			}
			break;
		// A menu that cannot supply its close button yet makes RestartStep retry after 0.1 s.
		case EGUIDE_STEP.LearnSkill_UI_Skill_Close:
			{
				m_PopupBlockArea.DestroyCopyGameObject();
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				UIWidget closeWidget;
				GameObject closeGo;
				if (menuWindow.EnableGuide(m_CurStep, this, "OnNextStep", out closeGo, out closeWidget))
					SetPosArrowAndCopyGameObjectFromPopup(closeGo, closeWidget, true);
				else
					RestartStep();
			}
			break;
		case EGUIDE_STEP.SKILL_END:
			{
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if (menuWindow != null)
					menuWindow.DisableGuide(m_CurStep);
				m_PopupBlockArea.DestroyCopyGameObject();
				SetActiveBlockArea(false);
				SetActivePopupBlockArea(false);
				StartDectectQuestProcess();
				CompleteGuide();
				Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
				NextGuide();
			}
			break;
		}
	}

	/// <summary>
	/// Enhance tutorial: talk, home, menu, inventory tab, tab select, weapon slot, workshop button,
	/// menu close, end.
	/// </summary>
	private void Step_Enhanced()
	{
		switch (m_CurStep)
		{
		case EGUIDE_STEP.ENHANCE_NPC_TALK:
			OpenGuideNPCTalkOpenButton();
			break;
		case EGUIDE_STEP.ENHANCE_HOME:
			OpenGuideHome();
			break;
		case EGUIDE_STEP.ENHANCE_MENU:
			{
				CloseGuideHome();
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if (menuWindow != null)
				{
					SetActiveArrow(true);
					SetActiveBlockArea(true);
					SetActivePopupBlockArea(true);
					UIWidget menuWidget;
					GameObject menuGo;
					if (menuWindow.EnableGuide(m_CurStep, this, "OnNextStep", out menuGo, out menuWidget))
						SetPosArrowAndCopyGameObjectFromPopup(menuGo, menuWidget, true);
					else
						RestartStep();
				}
			}
			break;
		// Unhooks the menu, then checks the inventory's third toggle: if it is already on the tab
		// click is skipped; if the inventory cannot expose the tab the whole tutorial is saved
		// complete and dropped.
		case EGUIDE_STEP.ENHANCE_TAB:
			{
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if (menuWindow != null)
					menuWindow.DisableGuide(m_CurStep);
				m_PopupBlockArea.DestroyCopyGameObject();
				SetActivePopupBlockArea(false);
				GameObject tabGo;
				UIWidget tabWidget;
				CInventoryWindow inventoryWindow = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
				// m_Toggle[2] is read as the tab this tutorial needs, so reordering the inventory
				// toggles changes which tab is checked.
				if (inventoryWindow.m_Toggle[2].value)
				{
					NextStep(true);
				}
				else if (!inventoryWindow.EnableGuide(m_CurStep, m_NextGuideDef.Value.ItemId, this, "OnNextStep", out tabGo, out tabWidget, out m_BackupInventorySlotButton))
				{
					// Dropping here does the same cleanup as ENHANCE_END except that the hero menu
					// is not unhooked and no copy is destroyed.
					SetActiveArrow(false);
					SetActiveBlockArea(false);
					SetActivePopupBlockArea(false);
					StartDectectQuestProcess();
					CompleteGuide();
					Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
					NextGuide();
				}
				else
				{
					SetPosArrow(tabWidget, false);
				}
			}
			break;
		// Re-enables the inventory guide for the selected tab; success moves straight on to the
		// slot step, otherwise the step retries.
		case EGUIDE_STEP.ENHANCE_TAB_SELECT:
			{
				CInventoryWindow inventoryWindow = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
				inventoryWindow.DisableGuide(m_CurStep, ref m_BackupInventorySlotButton);
				GameObject tabGo;
				UIWidget tabWidget;
				if (inventoryWindow.EnableGuide(m_CurStep, m_NextGuideDef.Value.ItemId, this, "OnNextStep", out tabGo, out tabWidget, out m_BackupInventorySlotButton))
					NextStep(true);
				else
					RestartStep();
			}
			break;
		// Turns the arrow and both masks back on, since the tab steps may have hidden them, before
		// the weapon slot is exposed.
		case EGUIDE_STEP.ENHANCE_INVENTORY:
			m_PopupBlockArea.DestroyCopyGameObject();
			SetActiveArrow(true);
			SetActiveBlockArea(true);
			SetActivePopupBlockArea(true);
			SetGuideItem();
			break;
		// Clicks the weapon in the inventory for the player, enables the info window's guide with
		// no callback, and makes the workshop button the OnNextStep target, highlighted in both
		// masks.
		case EGUIDE_STEP.ENHANCE_WORKSHOP:
			{
				CInventoryWindow inventoryWindow = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
				inventoryWindow.DisableGuide(m_CurStep, ref m_BackupInventorySlotButton);
				inventoryWindow.GuideClickItem(GetNeedItemId());
				m_PopupBlockArea.DestroyCopyGameObject();
				CItemInfoWindow infoWindow = Global.WindowMgr.GetActiveWindow<CItemInfoWindow>(EWINDOW_ID.ItemInfoWindow);
				UIWidget infoWidget;
				// Passing null for the target and method means the info window itself never
				// advances the tutorial.
				infoWindow.EnableGuide(m_CurStep, null, null, out infoWidget);
				CItemWorkshopWindow workshopWindow = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
				UIWidget workshopWidget;
				GameObject workshopGo;
				workshopWindow.EnableGuide(m_CurStep, this, "OnNextStep", out workshopWidget, out workshopGo);
				SetPosArrowAndCopyGameObjectFromPopup(workshopGo, workshopWidget, true);
				SetPosArrow(workshopWidget, true);
			}
			break;
		// The menu's close button is highlighted in both masks with darkening on; a missing button
		// retries the step.
		case EGUIDE_STEP.ENHANCE_CLOSE:
			{
				CItemInfoWindow infoWindow = Global.WindowMgr.GetActiveWindow<CItemInfoWindow>(EWINDOW_ID.ItemInfoWindow);
				infoWindow.DisableGuide();
				m_PopupBlockArea.DestroyCopyGameObject();
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				UIWidget closeWidget;
				GameObject closeGo;
				if (menuWindow.EnableGuide(m_CurStep, this, "OnNextStep", out closeGo, out closeWidget))
				{
					SetPosArrowAndCopyGameObjectFromPopup(closeGo, closeWidget, true);
					SetPosArrow(closeWidget, true);
				}
				else
				{
					RestartStep();
				}
			}
			break;
		// Unhooks the menu, clears both masks and the arrow, restarts the quest follower and saves
		// the definition complete.
		case EGUIDE_STEP.ENHANCE_END:
			{
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if (menuWindow != null)
					menuWindow.DisableGuide(m_CurStep);
				m_PopupBlockArea.DestroyCopyGameObject();
				SetActiveArrow(false);
				SetActiveBlockArea(false);
				SetActivePopupBlockArea(false);
				StartDectectQuestProcess();
				CompleteGuide();
				Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
				NextGuide();
			}
			break;
		}
	}

	/// <summary>
	/// Decompose tutorial, same step shape as enhance, using the same third inventory toggle and
	/// the same dropping rule when the tab cannot be exposed.
	/// </summary>
	private void Step_Decompose()
	{
		switch (m_CurStep)
		{
		case EGUIDE_STEP.DECOMPOSE_NPC_TALK:
			OpenGuideNPCTalkOpenButton();
			break;
		case EGUIDE_STEP.DECOMPOSE_HOME:
			OpenGuideHome();
			break;
		case EGUIDE_STEP.DECOMPOSE_MENU:
			{
				CloseGuideHome();
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if (menuWindow != null)
				{
					SetActiveArrow(true);
					SetActiveBlockArea(true);
					SetActivePopupBlockArea(true);
					UIWidget menuWidget;
					GameObject menuGo;
					if (menuWindow.EnableGuide(m_CurStep, this, "OnNextStep", out menuGo, out menuWidget))
						SetPosArrowAndCopyGameObjectFromPopup(menuGo, menuWidget, true);
					else
						RestartStep();
				}
			}
			break;
		case EGUIDE_STEP.DECOMPOSE_TAB:
			{
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if (menuWindow != null)
					menuWindow.DisableGuide(m_CurStep);
				m_PopupBlockArea.DestroyCopyGameObject();
				SetActivePopupBlockArea(false);
				GameObject tabGo;
				UIWidget tabWidget;
				CInventoryWindow inventoryWindow = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
				// As in enhance, the tab click is skipped when that toggle is already on.
				if (inventoryWindow.m_Toggle[2].value)
				{
					NextStep(true);
				}
				else if (!inventoryWindow.EnableGuide(m_CurStep, m_NextGuideDef.Value.ItemId, this, "OnNextStep", out tabGo, out tabWidget, out m_BackupInventorySlotButton))
				{
					SetActiveArrow(false);
					SetActiveBlockArea(false);
					SetActivePopupBlockArea(false);
					StartDectectQuestProcess();
					CompleteGuide();
					Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
					NextGuide();
				}
				else
				{
					SetPosArrow(tabWidget, false);
				}
			}
			break;
		case EGUIDE_STEP.DECOMPOSE_TAB_SELECT:
			{
				CInventoryWindow inventoryWindow = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
				inventoryWindow.DisableGuide(m_CurStep, ref m_BackupInventorySlotButton);
				GameObject tabGo;
				UIWidget tabWidget;
				if (inventoryWindow.EnableGuide(m_CurStep, m_NextGuideDef.Value.ItemId, this, "OnNextStep", out tabGo, out tabWidget, out m_BackupInventorySlotButton))
					NextStep(true);
				else
					RestartStep();
			}
			break;
		// Shows the arrow and both masks again before the slot of the item to decompose is
		// exposed.
		case EGUIDE_STEP.DECOMPOSE_INVENTORY:
			m_PopupBlockArea.DestroyCopyGameObject();
			SetActiveArrow(true);
			SetActiveBlockArea(true);
			SetActivePopupBlockArea(true);
			SetGuideItem();
			break;
		case EGUIDE_STEP.DECOMPOSE_WORKSHOP:
			{
				CInventoryWindow inventoryWindow = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
				inventoryWindow.DisableGuide(m_CurStep, ref m_BackupInventorySlotButton);
				inventoryWindow.GuideClickItem(GetNeedItemId());
				CItemInfoWindow infoWindow = Global.WindowMgr.GetActiveWindow<CItemInfoWindow>(EWINDOW_ID.ItemInfoWindow);
				UIWidget infoWidget;
				infoWindow.EnableGuide(m_CurStep, null, null, out infoWidget);
				CItemWorkshopWindow workshopWindow = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
				UIWidget workshopWidget;
				GameObject workshopGo;
				workshopWindow.EnableGuide(m_CurStep, this, "OnNextStep", out workshopWidget, out workshopGo);
				SetPosArrowAndCopyGameObjectFromPopup(workshopGo, workshopWidget, true);
				SetPosArrow(workshopWidget, true);
			}
			break;
		case EGUIDE_STEP.DECOMPOSE_CLOSE:
			{
				CItemInfoWindow infoWindow = Global.WindowMgr.GetActiveWindow<CItemInfoWindow>(EWINDOW_ID.ItemInfoWindow);
				infoWindow.DisableGuide();
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				UIWidget closeWidget;
				GameObject closeGo;
				if (menuWindow.EnableGuide(m_CurStep, this, "OnNextStep", out closeGo, out closeWidget))
				{
					SetPosArrowAndCopyGameObjectFromPopup(closeGo, closeWidget, true);
					SetPosArrow(closeWidget, true);
				}
				else
				{
					RestartStep();
				}
			}
			break;
		case EGUIDE_STEP.DECOMPOSE_END:
			{
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if (menuWindow != null)
					menuWindow.DisableGuide(m_CurStep);
				SetActiveArrow(false);
				SetActiveBlockArea(false);
				SetActivePopupBlockArea(false);
				m_PopupBlockArea.DestroyCopyGameObject();
				StartDectectQuestProcess();
				CompleteGuide();
				Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
				NextGuide();
			}
			break;
		}
	}

	/// <summary>
	/// Wing tutorial: talk, home, menu entry, a second NPC talk using GameTextId1, the wing
	/// window's target, end. The end also hides the guide window.
	/// </summary>
	private void Step_Wing()
	{
		switch (m_CurStep)
		{
		case EGUIDE_STEP.WING_NPC_TALK:
			OpenGuideNPCTalkOpenButton();
			break;
		case EGUIDE_STEP.WING_HOME:
			OpenGuideHome();
			break;
		case EGUIDE_STEP.WING_MENU:
			{
				CloseGuideHome();
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if (menuWindow != null)
				{
					SetActiveArrow(true);
					SetActiveBlockArea(true);
					SetActivePopupBlockArea(true);
					UIWidget menuWidget;
					GameObject menuGo;
					if (menuWindow.EnableGuide(m_CurStep, this, "OnNextStep", out menuGo, out menuWidget))
						SetPosArrowAndCopyGameObjectFromPopup(menuGo, menuWidget, true);
					else
						RestartStep();
				}
			}
			break;
		// Unhooks the menu and shows the second text chain; the talk panel was hidden by
		// OpenGuideHome, so the new first page is applied.
		case EGUIDE_STEP.WING_NPC_TALK2:
			{
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				menuWindow.DisableGuide(m_CurStep);
				m_PopupBlockArea.DestroyCopyGameObject();
				// GameTextId1 opens the second talk of the definition; its chain ends with
				// NextStep like the first.
				SetActiveNPCTalk(true, m_NextGuideDef.Value.GameTextId1);
				SetPosArrow(EARROW_TYPE.NPC_NEXT_BTN);
			}
			break;
		// A missing wing window leaves the step waiting for another NextStep.
		case EGUIDE_STEP.WING_WINDOW:
			{
				SetActiveNPCTalkBase(false);
				CWingWindow wingWindow = Global.WindowMgr.GetActiveWindow<CWingWindow>(EWINDOW_ID.WingWindow);
				if (wingWindow != null)
				{
					UIWidget wingWidget;
					GameObject wingGo;
					wingWindow.EnableGuide(m_CurStep, this, "OnNextStep", out wingGo, out wingWidget);
					SetPosArrowAndCopyGameObjectFromPopup(wingGo, wingWidget, true);
				}
			}
			break;
		// The window is hidden after NextGuide, when no tutorial is active any more, so
		// SetActiveWindow's hide request is honoured.
		case EGUIDE_STEP.WING_END:
			{
				CWingWindow wingWindow = Global.WindowMgr.GetActiveWindow<CWingWindow>(EWINDOW_ID.WingWindow);
				if (wingWindow != null)
					wingWindow.DisableGuide(m_CurStep);
				m_PopupBlockArea.DestroyCopyGameObject();
				SetActiveBlockArea(false);
				SetActivePopupBlockArea(false);
				StartDectectQuestProcess();
				CompleteGuide();
				Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
				NextGuide();
				// NextGuide has set the step to None, so this call also parks the quest machine in
				// QUEST_HIDE.
				SetActiveWindow(false);
			}
			break;
		}
	}

	/// <summary>
	/// Territory tutorial: talk, home, menu entry, a second NPC talk, then end; there is no
	/// separate window step.
	/// </summary>
	private void Step_Territory()
	{
		switch (m_CurStep)
		{
		case EGUIDE_STEP.TERRITORY_NPC_TALK:
			OpenGuideNPCTalkOpenButton();
			break;
		case EGUIDE_STEP.TERRITORY_HOME:
			OpenGuideHome();
			break;
		case EGUIDE_STEP.TERRITORY_MENU:
			{
				CloseGuideHome();
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if (menuWindow != null)
				{
					SetActiveArrow(true);
					SetActiveBlockArea(true);
					SetActivePopupBlockArea(true);
					UIWidget menuWidget;
					GameObject menuGo;
					if (menuWindow.EnableGuide(m_CurStep, this, "OnNextStep", out menuGo, out menuWidget))
						SetPosArrowAndCopyGameObjectFromPopup(menuGo, menuWidget, true);
					else
						RestartStep();
				}
			}
			break;
		// Unlike most types, a missing hero menu is tolerated here because the menu is checked
		// before being unhooked.
		case EGUIDE_STEP.TERRITORY_NPC_TALK2:
			{
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if (menuWindow != null)
					menuWindow.DisableGuide(m_CurStep);
				m_PopupBlockArea.DestroyCopyGameObject();
				SetActiveNPCTalk(true, m_NextGuideDef.Value.GameTextId1);
				SetPosArrow(EARROW_TYPE.NPC_NEXT_BTN);
			}
			break;
		// Closes the second talk and clears the popup mask's stored box settings before the usual
		// teardown.
		case EGUIDE_STEP.TERRITORY_END:
			{
				SetActiveNPCTalkBase(false);
				m_PopupBlockArea.ClearCalcInBoxSetting();
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if (menuWindow != null)
					menuWindow.DisableGuide(m_CurStep);
				SetActiveArrow(false);
				SetActiveBlockArea(false);
				SetActivePopupBlockArea(false);
				StartDectectQuestProcess();
				CompleteGuide();
				Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
				NextGuide();
				SetActiveWindow(false);
			}
			break;
		}
	}

	/// <summary>
	/// Dungeon tutorial: talk, home, menu, second talk, the dungeon enter window's target, end.
	/// </summary>
	private void Step_Dungeon()
	{
		switch (m_CurStep)
		{
		case EGUIDE_STEP.DUNGEON_NPC_TALK:
			OpenGuideNPCTalkOpenButton();
			break;
		case EGUIDE_STEP.DUNGEON_HOME:
			OpenGuideHome();
			break;
		case EGUIDE_STEP.DUNGEON_MENU:
			{
				CloseGuideHome();
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if (menuWindow != null)
				{
					SetActiveArrow(true);
					SetActiveBlockArea(true);
					SetActivePopupBlockArea(true);
					UIWidget menuWidget;
					GameObject menuGo;
					if (menuWindow.EnableGuide(m_CurStep, this, "OnNextStep", out menuGo, out menuWidget))
						SetPosArrowAndCopyGameObjectFromPopup(menuGo, menuWidget, true);
					else
						RestartStep();
				}
			}
			break;
		case EGUIDE_STEP.DUNGEON_NPC_TALK2:
			{
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				menuWindow.DisableGuide(m_CurStep);
				m_PopupBlockArea.DestroyCopyGameObject();
				SetActiveNPCTalk(true, m_NextGuideDef.Value.GameTextId1);
				SetPosArrow(EARROW_TYPE.NPC_NEXT_BTN);
			}
			break;
		// A missing dungeon enter window leaves the step waiting.
		case EGUIDE_STEP.DUNGEON_WINDOW:
			{
				SetActiveNPCTalkBase(false);
				CDungeonEnterWindow dungeonWindow = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
				if (dungeonWindow != null)
				{
					UIWidget dungeonWidget;
					GameObject dungeonGo;
					dungeonWindow.EnableGuide(m_CurStep, this, "OnNextStep", out dungeonGo, out dungeonWidget);
					SetPosArrowAndCopyGameObjectFromPopup(dungeonGo, dungeonWidget, true);
				}
			}
			break;
		case EGUIDE_STEP.DUNGEON_END:
			{
				m_PopupBlockArea.DestroyCopyGameObject();
				CDungeonEnterWindow dungeonWindow = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
				if (dungeonWindow != null)
					dungeonWindow.DisableGuide(m_CurStep);
				SetActiveArrow(false);
				SetActiveBlockArea(false);
				SetActivePopupBlockArea(false);
				StartDectectQuestProcess();
				CompleteGuide();
				Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
				NextGuide();
				SetActiveWindow(false);
			}
			break;
		}
	}

	/// <summary>
	/// Event dungeon tutorial: talk, home, menu, second talk; its window step only closes the talk
	/// and advances straight to the end.
	/// </summary>
	private void Step_EventDungeon()
	{
		switch (m_CurStep)
		{
		case EGUIDE_STEP.EVENTDUNGEON_NPC_TALK:
			OpenGuideNPCTalkOpenButton();
			break;
		case EGUIDE_STEP.EVENTDUNGEON_HOME:
			OpenGuideHome();
			break;
		case EGUIDE_STEP.EVENTDUNGEON_MENU:
			{
				CloseGuideHome();
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if (menuWindow != null)
				{
					SetActiveArrow(true);
					SetActiveBlockArea(true);
					SetActivePopupBlockArea(true);
					UIWidget menuWidget;
					GameObject menuGo;
					if (menuWindow.EnableGuide(m_CurStep, this, "OnNextStep", out menuGo, out menuWidget))
						SetPosArrowAndCopyGameObjectFromPopup(menuGo, menuWidget, true);
					else
						RestartStep();
				}
			}
			break;
		case EGUIDE_STEP.EVENTDUNGEON_NPC_TALK2:
			{
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				menuWindow.DisableGuide(m_CurStep);
				m_PopupBlockArea.DestroyCopyGameObject();
				SetActiveNPCTalk(true, m_NextGuideDef.Value.GameTextId1);
				SetPosArrow(EARROW_TYPE.NPC_NEXT_BTN);
			}
			break;
		// No target is shown in this step; NextStep moves on immediately.
		case EGUIDE_STEP.EVENTDUNGEON_WINDOW:
			SetActiveNPCTalkBase(false);
			NextStep(true);
			break;
		case EGUIDE_STEP.EVENTDUNGEON_END:
			SetActiveArrow(false);
			SetActiveBlockArea(false);
			SetActivePopupBlockArea(false);
			StartDectectQuestProcess();
			CompleteGuide();
			Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
			NextGuide();
			SetActiveWindow(false);
			break;
		}
	}

	/// <summary>
	/// Astra tutorial: talk, home, menu, second talk, the astra window's target, end.
	/// </summary>
	private void Step_Astra()
	{
		switch (m_CurStep)
		{
		case EGUIDE_STEP.ASTRA_NPC_TALK:
			OpenGuideNPCTalkOpenButton();
			break;
		case EGUIDE_STEP.ASTRA_HOME:
			OpenGuideHome();
			break;
		case EGUIDE_STEP.ASTRA_MENU:
			{
				CloseGuideHome();
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if (menuWindow != null)
				{
					SetActiveArrow(true);
					SetActiveBlockArea(true);
					SetActivePopupBlockArea(true);
					UIWidget menuWidget;
					GameObject menuGo;
					if (menuWindow.EnableGuide(m_CurStep, this, "OnNextStep", out menuGo, out menuWidget))
						SetPosArrowAndCopyGameObjectFromPopup(menuGo, menuWidget, true);
					else
						RestartStep();
				}
			}
			break;
		case EGUIDE_STEP.ASTRA_NPC_TALK2:
			{
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				menuWindow.DisableGuide(m_CurStep);
				m_PopupBlockArea.DestroyCopyGameObject();
				SetActiveNPCTalk(true, m_NextGuideDef.Value.GameTextId1);
				SetPosArrow(EARROW_TYPE.NPC_NEXT_BTN);
			}
			break;
		case EGUIDE_STEP.ASTRA_WINDOW:
			{
				SetActiveNPCTalkBase(false);
				CAstraWindow astraWindow = Global.WindowMgr.GetActiveWindow<CAstraWindow>(EWINDOW_ID.AstraWindow);
				if (astraWindow != null)
				{
					UIWidget astraWidget;
					GameObject astraGo;
					astraWindow.EnableGuide(m_CurStep, this, "OnNextStep", out astraGo, out astraWidget);
					SetPosArrowAndCopyGameObjectFromPopup(astraGo, astraWidget, true);
				}
			}
			break;
		case EGUIDE_STEP.ASTRA_END:
			{
				m_PopupBlockArea.DestroyCopyGameObject();
				CAstraWindow astraWindow = Global.WindowMgr.GetActiveWindow<CAstraWindow>(EWINDOW_ID.AstraWindow);
				if (astraWindow != null)
					astraWindow.DisableGuide(m_CurStep);
				SetActiveArrow(false);
				SetActiveBlockArea(false);
				SetActivePopupBlockArea(false);
				StartDectectQuestProcess();
				CompleteGuide();
				Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
				NextGuide();
				SetActiveWindow(false);
			}
			break;
		}
	}

	/// <summary>
	/// Craft tutorial: talk, home, menu, second talk, the item workshop window's target, end.
	/// </summary>
	private void Step_Craft()
	{
		switch (m_CurStep)
		{
		case EGUIDE_STEP.CRAFT_NPC_TALK:
			OpenGuideNPCTalkOpenButton();
			break;
		case EGUIDE_STEP.CRAFT_HOME:
			OpenGuideHome();
			break;
		case EGUIDE_STEP.CRAFT_MENU:
			{
				CloseGuideHome();
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if (menuWindow != null)
				{
					SetActiveArrow(true);
					SetActiveBlockArea(true);
					SetActivePopupBlockArea(true);
					UIWidget menuWidget;
					GameObject menuGo;
					if (menuWindow.EnableGuide(m_CurStep, this, "OnNextStep", out menuGo, out menuWidget))
						SetPosArrowAndCopyGameObjectFromPopup(menuGo, menuWidget, true);
					else
						RestartStep();
				}
			}
			break;
		case EGUIDE_STEP.CRAFT_NPC_TALK2:
			{
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				menuWindow.DisableGuide(m_CurStep);
				m_PopupBlockArea.DestroyCopyGameObject();
				SetActiveNPCTalk(true, m_NextGuideDef.Value.GameTextId1);
				SetPosArrow(EARROW_TYPE.NPC_NEXT_BTN);
			}
			break;
		// The workshop window reports its own target click through OnNextStep.
		case EGUIDE_STEP.CRAFT_WINDOW:
			{
				SetActiveNPCTalkBase(false);
				CItemWorkshopWindow workshopWindow = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
				if (workshopWindow != null)
				{
					UIWidget workshopWidget;
					GameObject workshopGo;
					workshopWindow.EnableGuide(m_CurStep, this, "OnNextStep", out workshopGo, out workshopWidget);
					SetPosArrowAndCopyGameObjectFromPopup(workshopGo, workshopWidget, true);
				}
			}
			break;
		case EGUIDE_STEP.CRAFT_END:
			{
				m_PopupBlockArea.DestroyCopyGameObject();
				CItemWorkshopWindow workshopWindow = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
				if (workshopWindow != null)
					workshopWindow.DisableGuide(m_CurStep);
				SetActiveArrow(false);
				SetActiveBlockArea(false);
				SetActivePopupBlockArea(false);
				StartDectectQuestProcess();
				CompleteGuide();
				Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
				NextGuide();
				SetActiveWindow(false);
			}
			break;
		}
	}

	/// <summary>
	/// Transform button tutorial: talk, then a button on the bottom window, a second talk, and a
	/// window step that advances straight to the end.
	/// </summary>
	private void Step_TransButton()
	{
		switch (m_CurStep)
		{
		case EGUIDE_STEP.TRANS_NPC_TALK:
			OpenGuideNPCTalkOpenButton();
			break;
		// Only acts while the bottom window exists and is active; otherwise the step waits without
		// retrying.
		case EGUIDE_STEP.TRANS_BUTTON:
			{
				SetActiveNPCTalkBase(false);
				SetActiveGuideBtn(false);
				CBottomWindow bottomWindow = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.BottomWindow);
				if (bottomWindow != null && bottomWindow.IsActive())
				{
					SetActiveArrow(true);
					SetActivePopupBlockArea(true);
					UIWidget transWidget;
					GameObject transGo;
					if (bottomWindow.EnableGuide(m_CurStep, this, "OnNextStep", out transGo, out transWidget))
						SetPosArrowAndCopyGameObjectFromPopup(transGo, transWidget, true);
					else
						RestartStep();
				}
			}
			break;
		case EGUIDE_STEP.TRANS_NPC_TALK2:
			{
				CBottomWindow bottomWindow = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.BottomWindow);
				bottomWindow.DisableGuide(m_CurStep);
				m_PopupBlockArea.DestroyCopyGameObject();
				SetActiveNPCTalk(true, m_NextGuideDef.Value.GameTextId1);
				SetPosArrow(EARROW_TYPE.NPC_NEXT_BTN);
			}
			break;
		// Closes the second talk and moves straight on to the end step.
		case EGUIDE_STEP.TRANS_WINDOW:
			SetActiveNPCTalkBase(false);
			NextStep(true);
			break;
		case EGUIDE_STEP.TRANS_END:
			SetActiveArrow(false);
			SetActiveBlockArea(false);
			SetActivePopupBlockArea(false);
			StartDectectQuestProcess();
			CompleteGuide();
			Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
			NextGuide();
			SetActiveWindow(false);
			break;
		}
	}

	/// <summary>
	/// Link button tutorial on the hero state window: talk, button, second talk, a pass-through
	/// window step, end.
	/// </summary>
	private void Step_LinkButton()
	{
		switch (m_CurStep)
		{
		case EGUIDE_STEP.LINK_NPC_TALK:
			OpenGuideNPCTalkOpenButton();
			break;
		case EGUIDE_STEP.LINK_BUTTON:
			{
				SetActiveNPCTalkBase(false);
				SetActiveGuideBtn(false);
				CHeroStateWindow stateWindow = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>(EWINDOW_ID.HeroStateWindow);
				// An existing but hidden state window triggers RestartStep, which keeps retrying
				// every 0.1 s until the window is active.
				if (stateWindow != null)
				{
					if (stateWindow.IsActive())
					{
						SetActiveArrow(true);
						SetActivePopupBlockArea(true);
						UIWidget linkWidget;
						GameObject linkGo;
						if (stateWindow.EnableGuide(m_CurStep, this, "OnNextStep", out linkGo, out linkWidget))
							SetPosArrowAndCopyGameObjectFromPopup(linkGo, linkWidget, true);
						else
							RestartStep();
					}
					else
					{
						// A missing state window, in contrast, leaves the step waiting without a
						// retry.
						RestartStep();
					}
				}
			}
			break;
		case EGUIDE_STEP.LINK_NPC_TALK2:
			{
				CHeroStateWindow stateWindow = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>(EWINDOW_ID.HeroStateWindow);
				stateWindow.DisableGuide(m_CurStep);
				m_PopupBlockArea.DestroyCopyGameObject();
				SetActiveNPCTalk(true, m_NextGuideDef.Value.GameTextId1);
				SetPosArrow(EARROW_TYPE.NPC_NEXT_BTN);
			}
			break;
		case EGUIDE_STEP.LINK_WINDOW:
			SetActiveNPCTalkBase(false);
			NextStep(true);
			break;
		case EGUIDE_STEP.LINK_END:
			SetActiveArrow(false);
			SetActiveBlockArea(false);
			SetActivePopupBlockArea(false);
			StartDectectQuestProcess();
			CompleteGuide();
			Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
			NextGuide();
			SetActiveWindow(false);
			break;
		}
	}

	/// <summary>
	/// Monster collection tutorial: talk, home, menu, second talk, the collection window's target,
	/// end.
	/// </summary>
	private void Step_Monster_Collect()
	{
		switch (m_CurStep)
		{
		case EGUIDE_STEP.MONSTERCOLLECT_NPC_TALK:
			OpenGuideNPCTalkOpenButton();
			break;
		case EGUIDE_STEP.MONSTERCOLLECT_HOME:
			OpenGuideHome();
			break;
		case EGUIDE_STEP.MONSTERCOLLECT_MENU:
			{
				CloseGuideHome();
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if (menuWindow != null)
				{
					SetActiveArrow(true);
					SetActiveBlockArea(true);
					SetActivePopupBlockArea(true);
					UIWidget menuWidget;
					GameObject menuGo;
					if (menuWindow.EnableGuide(m_CurStep, this, "OnNextStep", out menuGo, out menuWidget))
						SetPosArrowAndCopyGameObjectFromPopup(menuGo, menuWidget, true);
					else
						RestartStep();
				}
			}
			break;
		case EGUIDE_STEP.MONSTERCOLLECT_NPC_TALK2:
			{
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				menuWindow.DisableGuide(m_CurStep);
				m_PopupBlockArea.DestroyCopyGameObject();
				SetActiveNPCTalk(true, m_NextGuideDef.Value.GameTextId1);
				SetPosArrow(EARROW_TYPE.NPC_NEXT_BTN);
			}
			break;
		case EGUIDE_STEP.MONSTERCOLLECT_WINDOW:
			{
				SetActiveNPCTalkBase(false);
				CMonsterCollectWindow collectWindow = Global.WindowMgr.GetActiveWindow<CMonsterCollectWindow>(EWINDOW_ID.MonsterCollectWindow);
				if (collectWindow != null)
				{
					UIWidget collectWidget;
					GameObject collectGo;
					collectWindow.EnableGuide(m_CurStep, this, "OnNextStep", out collectGo, out collectWidget);
					SetPosArrowAndCopyGameObjectFromPopup(collectGo, collectWidget, true);
				}
			}
			break;
		case EGUIDE_STEP.MONSTERCOLLECT_END:
			{
				m_PopupBlockArea.DestroyCopyGameObject();
				CMonsterCollectWindow collectWindow = Global.WindowMgr.GetActiveWindow<CMonsterCollectWindow>(EWINDOW_ID.MonsterCollectWindow);
				if (collectWindow != null)
					collectWindow.DisableGuide(m_CurStep);
				SetActiveArrow(false);
				SetActiveBlockArea(false);
				SetActivePopupBlockArea(false);
				StartDectectQuestProcess();
				CompleteGuide();
				Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
				NextGuide();
				SetActiveWindow(false);
			}
			break;
		}
	}

	/// <summary>
	/// Pet tutorial: talk, home, menu, second talk, then end, which also closes the talk panel.
	/// </summary>
	private void Step_Pet()
	{
		switch (m_CurStep)
		{
		case EGUIDE_STEP.PET_NPC_TALK:
			OpenGuideNPCTalkOpenButton();
			break;
		case EGUIDE_STEP.PET_HOME:
			OpenGuideHome();
			break;
		case EGUIDE_STEP.PET_MENU:
			{
				CloseGuideHome();
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if (menuWindow != null)
				{
					SetActiveArrow(true);
					SetActiveBlockArea(true);
					SetActivePopupBlockArea(true);
					UIWidget menuWidget;
					GameObject menuGo;
					if (menuWindow.EnableGuide(m_CurStep, this, "OnNextStep", out menuGo, out menuWidget))
						SetPosArrowAndCopyGameObjectFromPopup(menuGo, menuWidget, true);
					else
						RestartStep();
				}
			}
			break;
		case EGUIDE_STEP.PET_NPC_TALK2:
			{
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				menuWindow.DisableGuide(m_CurStep);
				m_PopupBlockArea.DestroyCopyGameObject();
				SetActiveNPCTalk(true, m_NextGuideDef.Value.GameTextId1);
				SetPosArrow(EARROW_TYPE.NPC_NEXT_BTN);
			}
			break;
		// Closes the second talk and removes any copy before the usual teardown.
		case EGUIDE_STEP.PET_END:
			SetActiveNPCTalkBase(false);
			m_PopupBlockArea.DestroyCopyGameObject();
			SetActiveArrow(false);
			SetActiveBlockArea(false);
			SetActivePopupBlockArea(false);
			StartDectectQuestProcess();
			CompleteGuide();
			Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
			NextGuide();
			SetActiveWindow(false);
			break;
		}
	}

	/// <summary>
	/// Descent tutorial: talk, home, menu, second talk, the item workshop window's target, end.
	/// </summary>
	private void Step_Descent()
	{
		switch (m_CurStep)
		{
		case EGUIDE_STEP.DESCENT_NPC_TALK:
			OpenGuideNPCTalkOpenButton();
			break;
		case EGUIDE_STEP.DESCENT_HOME:
			OpenGuideHome();
			break;
		case EGUIDE_STEP.DESCENT_MENU:
			{
				CloseGuideHome();
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if (menuWindow != null)
				{
					SetActiveArrow(true);
					SetActiveBlockArea(true);
					SetActivePopupBlockArea(true);
					UIWidget menuWidget;
					GameObject menuGo;
					if (menuWindow.EnableGuide(m_CurStep, this, "OnNextStep", out menuGo, out menuWidget))
						SetPosArrowAndCopyGameObjectFromPopup(menuGo, menuWidget, true);
					else
						RestartStep();
				}
			}
			break;
		case EGUIDE_STEP.DESCENT_NPC_TALK2:
			{
				CHeroMenuWindow menuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				menuWindow.DisableGuide(m_CurStep);
				m_PopupBlockArea.DestroyCopyGameObject();
				SetActiveNPCTalk(true, m_NextGuideDef.Value.GameTextId1);
				SetPosArrow(EARROW_TYPE.NPC_NEXT_BTN);
			}
			break;
		// The workshop window is used here with the descent step, so it decides which of its
		// targets to expose.
		case EGUIDE_STEP.DESCENT_WINDOW:
			{
				SetActiveNPCTalkBase(false);
				CItemWorkshopWindow workshopWindow = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
				if (workshopWindow != null)
				{
					UIWidget workshopWidget;
					GameObject workshopGo;
					workshopWindow.EnableGuide(m_CurStep, this, "OnNextStep", out workshopGo, out workshopWidget);
					SetPosArrowAndCopyGameObjectFromPopup(workshopGo, workshopWidget, true);
				}
			}
			break;
		case EGUIDE_STEP.DESCENT_END:
			{
				CItemWorkshopWindow workshopWindow = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
				if (workshopWindow != null)
					workshopWindow.DisableGuide(m_CurStep);
				m_PopupBlockArea.DestroyCopyGameObject();
				SetActiveArrow(false);
				SetActiveBlockArea(false);
				SetActivePopupBlockArea(false);
				StartDectectQuestProcess();
				CompleteGuide();
				Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
				NextGuide();
				SetActiveWindow(false);
			}
			break;
		}
	}

	/// <summary>
	/// Changes the arrow's active state only when it differs from the requested one.
	/// </summary>
	private void SetActiveArrow(bool active)
	{
		if (m_GuidArrow.gameObject.activeSelf != active)
			m_GuidArrow.gameObject.SetActive(active);
	}

	/// <summary>
	/// Public refresh: the arrow is visible exactly when the guide has started.
	/// </summary>
	public void SetActiveArrow()
	{
		m_GuidArrow.gameObject.SetActive(m_IsStart);
	}

	/// <summary>
	/// Moves the arrow to a named target. The arrow is switched on first, and a case switches it
	/// off again when there is nothing to point at.
	/// </summary>
	private void SetPosArrow(EARROW_TYPE type)
	{
		// Turned on before the switch, so a case that returns no position still leaves the arrow
		// visible unless it hides it itself.
		SetActiveArrow(true);
		Vector3 pos;
		switch (type)
		{
		// Points beside the tracked quest's row in the left list. Example: a row at (-400, 200)
		// puts the arrow at (-300, 210).
		case EARROW_TYPE.QUEST:
			if (m_CurMainQuest != null)
			{
				pos = m_LeftQuestWindow.GetGuideUIPos(m_CurMainQuest.m_QuestID, false);
				// The same +100, +10 offset is used for receivable quest rows; the target marker
				// below uses none.
				pos.x += 100f;
				pos.y += 10f;
				m_GuidArrow.transform.localPosition = pos;
			}
			else
			{
				SetActiveArrow(false);
			}
			break;
		case EARROW_TYPE.LEFT_ONOFF:
			m_GuidArrow.transform.localPosition = m_LeftQuestWindow.GetGuideUIPosOnOff();
			break;
		case EARROW_TYPE.WILL_RECV_QUEST:
			if (m_CurWillRecvMainQuest.HasValue)
			{
				pos = m_LeftQuestWindow.GetGuideUIPos(m_CurWillRecvMainQuest.Value.Id, false);
				pos.x += 100f;
				pos.y += 10f;
				m_GuidArrow.transform.localPosition = pos;
			}
			else
			{
				SetActiveArrow(false);
			}
			break;
		// Uses the target-marker position of the tracked quest, with no offset.
		case EARROW_TYPE.QUEST_TARGET:
			if (m_CurMainQuest != null)
			{
				pos = m_LeftQuestWindow.GetGuideUIPos(m_CurMainQuest.m_QuestID, true);
				m_GuidArrow.transform.localPosition = pos;
			}
			else
			{
				SetActiveArrow(false);
			}
			break;
		// Shows the guide window first, since the arrow must be visible over the NPC dialog; this
		// relies on m_NpcWindow having been cached by the detector.
		case EARROW_TYPE.NPC:
			SetActiveWindow(true);
			pos = m_NpcWindow.GetGuideUIPos();
			m_GuidArrow.transform.localPosition = pos;
			break;
		// Turns both masks on and cuts the black screen's hole around the open button, so that
		// button is the only thing the player can press.
		case EARROW_TYPE.GUIDE_OPEN_BTN:
			{
				UIWidget openBtnWidget = m_GuidOpenBtn.GetComponent<UIWidget>();
				pos = openBtnWidget.CalculateBounds(m_BlockArea.transform).center;
				m_GuidArrow.transform.localPosition = pos;
				SetActiveBlockArea(true);
				SetActivePopupBlockArea(true);
				m_BlockArea.CalcBoxCorners(openBtnWidget, true);
			}
			break;
		// Places the arrow 50 units to the right of the NPC page button's centre.
		case EARROW_TYPE.NPC_NEXT_BTN:
			{
				UIWidget nextBtnWidget = m_NextBtn.GetComponent<UIWidget>();
				pos = nextBtnWidget.CalculateBounds(m_BlockArea.transform).center;
				// Only the arrow moves here; the mask keeps whatever hole the previous step cut.
				pos.x += 50f;
				m_GuidArrow.transform.localPosition = pos;
			}
			break;
		}
	}

	/// <summary>
	/// Public handler for the home button: unhooks the right-top window, then advances.
	/// </summary>
	public void OnHomeBtn()
	{
		CRightTopWIndow rightTopWindow = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
		rightTopWindow.DisableGuide();
		NextStep(true);
	}

	/// <summary>
	/// Name passed as a string to every window's EnableGuide, so renaming this method breaks all
	/// tutorial advances without a compile error.
	/// </summary>
	public void OnNextStep()
	{
		NextStep(true);
	}

	/// <summary>
	/// Advances after a delay. The coroutine is started from an IEnumerator, so the
	/// StopCoroutine("Co_StepWaiting") calls by name do not refer to this instance.
	/// </summary>
	private void StepWaiting(float WaitTime)
	{
		StartCoroutine(Co_StepWaiting(WaitTime));
	}

	/// <summary>
	/// Waits WaitTime seconds and then moves the tutorial on one step.
	/// </summary>
	private IEnumerator Co_StepWaiting(float WaitTime)
	{
		yield return new WaitForSeconds(WaitTime);
		NextStep(true);
	}

	/// <summary>
	/// Polls every 0.2 s while a blocker is up. Once they clear it checks every 0.1 s until the
	/// hero menu is missing or inactive, then calls StartGuideType again, which may come back here
	/// if a blocker reappears.
	/// </summary>
	private IEnumerator Co_WaitingAttend(bool bSave)
	{
		WaitForSeconds rtn1 = new WaitForSeconds(0.1f);
		WaitForSeconds rtn2 = new WaitForSeconds(0.2f);
		while (true)
		{
			CHeroMenuWindow MenuWin = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
			// Same blocker list as StartGuideType; keeping the two in step decides when a deferred
			// tutorial can start.
			if (Global.RestExpMgr.IsWillRecv() || Global.CashShopMgr.IsEvent() || Global.CashShopMgr.bPurchaseGuiding || Global.NoticePopupMgr.IsShowSystemNoticePopup() || Global.WindowMgr.IsActiveWindow(EWINDOW_ID.ATTEND) || Global.WindowMgr.IsActiveWindow(EWINDOW_ID.ATTEND_REWARD))
			{
				CheckGuideCircle(true);
				yield return rtn2;
			}
			else
			{
				// A missing or hidden hero menu both count as clear, and the circle is refreshed
				// before starting.
				if (MenuWin == null)
				{
					CheckGuideCircle(true);
					StartGuideType(bSave);
					yield break;
				}
				if (!MenuWin.IsActive())
				{
					CheckGuideCircle(true);
					StartGuideType(bSave);
					yield break;
				}
				CheckGuideCircle(true);
				yield return rtn1;
			}
		}
	}

	/// <summary>
	/// Retries the current step after 0.1 s under the waiting indicator, giving the target window
	/// time before it is asked again. The retry repeats until the window supplies its target.
	/// </summary>
	private void RestartStep()
	{
		Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
		StartCoroutine("Co_StepRestartStep");
	}

	/// <summary>
	/// Stops the indicator, then re-runs the same step with NextStep(false).
	/// </summary>
	private IEnumerator Co_StepRestartStep()
	{
		yield return new WaitForSeconds(0.1f);
		Global.WindowMgr.WaitingWindow.Stop(0f);
		NextStep(false);
	}

	/// <summary>
	/// Null-checked because EndGuide, OnSkipGuide and OnDestroy clear m_BlockArea, while follower
	/// ticks can still call this.
	/// </summary>
	public void SetActiveBlockArea(bool active)
	{
		if (m_BlockArea == null)
			return;
		if (m_BlockArea.gameObject.activeSelf == active)
			return;
		m_BlockArea.gameObject.SetActive(active);
	}

	/// <summary>
	/// Toggles full-screen input blocking on the black screen; SetActiveNPCTalk uses it so only the
	/// talk panel responds.
	/// </summary>
	public void SetActiveBlockAreaAll(bool active)
	{
		m_BlockArea.SetBlockAll(active);
	}

	/// <summary>
	/// Shows or hides the popup mask, doing nothing when it is already in that state.
	/// </summary>
	public void SetActivePopupBlockArea(bool active)
	{
		if (m_PopupBlockArea.gameObject.activeSelf == active)
			return;
		m_PopupBlockArea.gameObject.SetActive(active);
	}

	/// <summary>
	/// Returns the learn cost of the third Type 0 skill in the learn list, or 0 when there are
	/// fewer than three. Example: types [0, 1, 0, 0] count the entries at indices 0, 2 and 3, so
	/// the price of index 3 is returned.
	/// </summary>
	public long CheckLearnSkillMoney()
	{
		List<SSkillLearnList> learnList;
		Global.SkillMgr.GetSkillLearnList(out learnList);
		int activeSkillCount = 0;
		if (learnList.Count > 0)
		{
			for (int i = 0; i < learnList.Count; i++)
			{
				SSkillLearnList learn = learnList[i];
				// Skills whose Type is not 0 are skipped and do not count.
				if (learn.m_SkillDef.Value.Type == 0)
				{
					activeSkillCount++;
					// Stops at exactly the third match, so later entries are never read.
					if (activeSkillCount == 3)
						return IGlobal.DataMgr.GetSkillLearnBySkillId(learn.m_SkillDef.Value.Id).Value.Money;
				}
			}
		}
		return 0L;
	}

	/// <summary>
	/// True while fewer than 3 Type 0 skills are in LEARN state. Example: 2 learned gives true, 3
	/// learned gives false and makes SKILL_SELECT skip the learn steps.
	/// </summary>
	public bool CheckLearnSkill()
	{
		List<SSkillLearnList> learnList;
		Global.SkillMgr.GetSkillLearnList(out learnList);
		int learnedCount = 0;
		if (learnList.Count > 0)
		{
			for (int i = 0; i < learnList.Count; i++)
			{
				SSkillLearnList learn = learnList[i];
				if (learn.m_SkillDef.Value.Type == 0 && learnList[i].m_LearnState == ESKILLLEARN_STATE.LEARN)
					learnedCount++;
			}
		}
		// An empty list counts 0 learned and returns true.
		if (learnedCount >= 3)
			return false;
		return true;
	}

	/// <summary>
	/// Returns the Amount of the first entry with Type 1 in the next enhance level's material list,
	/// which the callers compare with gold. A null list or no such entry returns 0, so the gold
	/// check passes.
	/// </summary>
	private long CheckEnhanceMoney(SItemEnhance? NextItemEnhanceDef)
	{
		List<SItemEnhanceMaterial> materials = IGlobal.DataMgr.GetItemEnhanceMaterial(NextItemEnhanceDef.Value.MaterialListId);
		if (materials != null)
		{
			for (int i = 0; i < materials.Count; i++)
			{
				// Entries of other types are skipped and only the first Type 1 entry counts.
				if (materials[i].Type != 1)
					continue;
				return materials[i].Amount;
			}
		}
		return 0L;
	}
}
