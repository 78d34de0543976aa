/*
 * Runs an NGUI options window with six tabs: general options, a second options page, account,
 * input, restore and payment log. Most control handlers write straight into the shared option
 * object on Global.GameMgr, or into the game config's character option, and set dirty flags
 * instead of saving. OnDestroy reads those flags to persist settings and to apply scene-side
 * changes such as frame rate, visible-user culling, terrain and the hero's auto settings. It also
 * sends a push-registration update when the push setting changed. InitWindow captures tab sprite
 * names, fills every control through LoadNormal and LoadDetail, and takes the effect and push
 * snapshots that OnDestroy compares against. Account, withdrawal and payment-log flows start
 * server requests here; public callbacks such as AnsServerLogOut, AnsDestoryAccount, AddPaymentLog
 * and UpdateWithdrawState finish them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using PacketDataDef;
using UnityEngine.PostProcessing;

public class CGameOptionWindow : CWindow
{
	#region Tab_Menu
	/// <summary>
	/// Panels for the six tabs; for any known tab kind, SetTab leaves exactly one of them active.
	/// </summary>
	public GameObject m_TabGameOption;
	public GameObject m_TabGameOption2;
	public GameObject m_TabAccount;
	public GameObject m_TabInput;
	public GameObject m_TabRestore;
	public GameObject m_TabPaymentLog;

	/// <summary>
	/// Tab buttons; SetTab gives the shown tab's button m_TabOnName as its normal sprite and every
	/// other button m_TabOffName.
	/// </summary>
	public UIButton m_BtnGameOption;
	public UIButton m_BtnGameOption2;
	public UIButton m_BtnAccount;
	public UIButton m_BtnInput;
	public UIButton m_BtnRestore;
	public UIButton m_BtnPaymentLog;

	/// <summary>
	/// Tab currently shown. Each OnTab handler returns early when this already equals its tab, so
	/// code that forces a tab must first set it to a different kind.
	/// </summary>
	EGAMEOPTION_TAB_KIND	m_eTabKind = EGAMEOPTION_TAB_KIND.OPTION_TAB_KIND;
	/// <summary>
	/// Captured in InitWindow from the general-option button's normal and disabled sprites, then
	/// reused as the on and off sprites for all tab buttons.
	/// </summary>
	string m_TabOnName;
	string m_TabOffName;

	
	#endregion

	//Change LogicOption
	public bool IsLogOut
	{
		// Set by OnAccountLogOut and cleared by AnsServerLogOut, so it is true between the logout
		// request and its answer.
		get; set;
	}

	/// <summary>
	/// Set by the sound, effect, terrain, post-process, screen-user, frame-rate, potion and
	/// auto-battle handlers. When true, OnDestroy writes all options and applies them to the scene;
	/// otherwise only the separately flagged settings are saved.
	/// </summary>
	bool m_ChangeOption = false;

	/// <summary>
	/// Effect flags as they stood when InitData ran. At close, OnDestroy resets dynamic pool
	/// culling if any of the three differs.
	/// </summary>
	bool m_OldEffect = false;
	bool m_OldEffectOther = false;
	bool m_OldEffectMonster = false;

	/// <summary>
	/// UseGCM as of InitData. OnDestroy sends a push update only when the current value differs
	/// from this.
	/// </summary>
	bool m_OldPushAlram = false;

	/// <summary>
	/// Each of these flags pairs with its own save call in OnDestroy and is cleared when that save
	/// runs. They are saved in both OnDestroy branches, independent of m_ChangeOption.
	/// </summary>
	bool m_ChangeViewTimeNetwork = false;

	bool m_ChangeAutoQuality = false;
	bool m_ChangeResolution = false;
	bool m_ChangeInputSystem = false;

	/// <summary>
	/// Keeps OnChangeValueGraphicQuality from opening a new message box on every slider move while
	/// one is already open; the box's callback clears it.
	/// </summary>
	bool m_OpenGraphicQualityMsgBox = false;


	#region CommonItem
	public UILabel m_GameVersion;
	public GameObject m_LinkAccount;
	public GameObject m_LogoutBtn;
	public GameObject m_DestoryAccountBtn;
	public GameObject m_GPGSAchievementsBtn;
	public GameObject m_GPGSLeaderboardBtn;

	public GameObject m_Account;

	public GameObject m_PushAlram;
	public UISprite m_NightPushAlram;

	public UILabel m_ConnectAccount;

	public UIToggle m_EnablePushAlramON;
	public UIToggle m_EnablePushAlramOFF;

	public UIToggle m_EnableNightPushAlramON;
	public UIToggle m_EnableNightPushAlramOFF;

	public UIButton m_EnableNightPushAlramONBtn;
	public UIButton m_EnableNightPushAlramOFFBtn;

	public UIToggle m_EnableViewTimeNetworkON;
	public UIToggle m_EnableViewTimeNetworkOFF;

	public GameObject m_EnableTargetButton;
	public UIToggle m_JoystickModeON;
	public UIToggle m_JoystickModeOFF;

	public UIToggle m_EnableTargetButtonON;
	public UIToggle m_EnableTargetButtonOFF;
	public UIToggle m_EnableMapTouchMoveON;
	public UIToggle m_EnableMapTouchMoveOFF;

	public UILabel m_StoreType;

	/// <summary>
	/// On and off sprite names for the BGM and SE buttons. LoadNormal captures them from the BGM
	/// sprite and the SE sprite the first time it runs, so the prefab's BGM sprite must start in
	/// its on look and the SE sprite in its off look.
	/// </summary>
	string m_NameBtnOn;
	string m_NameBtnOff;

	public UISlider m_BGM;
	public UIButton m_BGMOnOffBtn;
	public UISprite m_BGMSprite;
	public UILabel m_BGMOnOff;

	public UISlider m_SE;
	public UIButton m_SEOnOffBtn;
	public UISprite m_SESprite;
	public UILabel m_SEOnOff;

	public UIToggle m_OtherUser;
	public UIToggle m_OtherUserOff;

	public UISlider m_AutoBattle;
	public UILabel m_AutoBattleText;
	public GameObject m_GroupAutoBattle;

	#endregion

	#region CommonPost
	public UIToggle m_AutoDungeonOn;
	public UIToggle m_AutoDungeonOff;

	public UIToggle m_CounterAttackOn;
	public UIToggle m_CounterAttackOff;
	#endregion

	#region UI
	public GameObject m_CloseButton;
	public GameObject m_GroupDeatil;
	public GameObject m_GroupNormal;
	public GameObject m_SelectLanguage;
	public UILabel m_HelpDesc;

	#endregion

	#region Detail

	public UIPopupList m_Resolution;
	public UILabel m_ResolutionSelect;

	public UIToggle m_Effect;
	public UIToggle m_EffectOff;

	public UIToggle m_EffectOtherUser;
	public UIToggle m_EffectOtherUserOff;

	public UIToggle m_EffectMonster;
	public UIToggle m_EffectMonsterOff;

	public UIToggle m_EffectDamage;
	public UIToggle m_EffectDamageOff;

	public UIToggle m_TerrainHigh;
	public UIToggle m_TerrainNormal;
	public UIToggle m_TerrainLow;

	public UISlider m_ScreenUser;
	public UILabel m_ScreenUserValue;

	public UISlider m_FrameRate;
	public UILabel m_FrameRateValue;

	public UISlider m_GraphicQuality;
	public UILabel m_GraphicQualityNumber;

	public UIToggle m_AutoQualityOn;
	public UIToggle m_AutoQualityOff;

	#endregion Detail

	#region PostProcess
	public GameObject m_GroupDeatilPostProcess;

	public UIToggle m_Bloom;
	public UIToggle m_BloomOff;

	public UIToggle m_Color;
	public UIToggle m_ColorOff;

	public UIToggle m_Vignette;
	public UIToggle m_VigentteOff;
	#endregion PostProcess

	#region API
	public UIButton m_BtnFacebook;

	#endregion
	/// <summary>
	/// Working copy of the visible-user percentage edited by the slider. It reaches the option
	/// object only in OnDestroy's m_ChangeOption branch, so the scene keeps its old count until
	/// then.
	/// </summary>
	float m_ScreenUserCNTPercent;

	/// <summary>
	/// Chooses which half of LoadDetail runs: everything; the user settings (resolution, effects,
	/// post-process, terrain, visible users, frame rate); or only graphic quality and auto quality.
	/// </summary>
	enum ELoadDetailType : int
	{
		RefreshAll,
		RefreshUserSetting,
		RefreshGraphicQuality
	}

	#region Paymentlog
	public UIReuseGrid m_PaymentLogGrid;
	public UIScrollBar m_PaymentLogScroll;

	/// <summary>
	/// Idx of the last payment-log entry received, sent as the cursor for the next page. Zero asks
	/// for the first page.
	/// </summary>
	ulong m_LastPaymentIdx = 0;

	/// <summary>
	/// Payment-log Idx whose withdrawal is pending. Zero means none, and UpdateWithdrawState
	/// returns at once in that case.
	/// </summary>
	ulong _mReqWithdrawIdx = 0;

	/// <summary>
	/// Set when a page arrives null or shorter than the page size; it stops OnScrollValueChange
	/// from requesting more.
	/// </summary>
	bool _mbPaymentLogLastPage = false;
	/// <summary>
	/// True from ReqOnWithdrawPayment until UpdateWithdrawState or either SetWithdrawErrMsg
	/// overload clears it; exposed read-only through bReqWithdrawState.
	/// </summary>
	bool _bReqWithdrawState = false;

	public bool bReqWithdrawState
	{
		get
		{
			return _bReqWithdrawState;
		}
	}
	#endregion

	/// <summary>
	/// Order matters here. The tab sprite names must be captured before InitData hands them to the
	/// tab buttons, and the payment grid starts empty before any page can be added.
	/// </summary>
	protected override void InitWindow()
	{
		m_TabOnName = m_BtnGameOption.normalSprite;
		m_TabOffName = m_BtnGameOption.disabledSprite;

		m_PaymentLogGrid.InitData(null);

		InitData();
		GlobalUtill.GameObjectActive(m_BtnFacebook.gameObject, GlobalLocal.OptionFacebookBtn);


		// Feature switches from GlobalLocal decide whether the Facebook, payment-log and restore
		// buttons and the language selector appear; the auto-battle group is always shown.
		GlobalUtill.GameObjectActive(m_GroupAutoBattle, true);
		GlobalUtill.GameObjectActive(m_BtnPaymentLog.gameObject, GlobalLocal.UsePaymentLog);
		if (GlobalLocal.UseRestore)
		{
			GlobalUtill.GameObjectActive(m_BtnRestore.gameObject, true);
		}
		else
		{
			GlobalUtill.GameObjectActive(m_BtnRestore.gameObject, false);
		}

		if (GlobalLocal.UseSelectLanguage)
		{
			GlobalUtill.GameObjectActive(m_SelectLanguage.gameObject, true);
		}
		else
		{
			GlobalUtill.GameObjectActive(m_SelectLanguage.gameObject, false);
		}
	}

	/// <summary>
	/// Persists and applies what the window changed, and does nothing when the game manager is
	/// gone. The push-alarm check at the end runs in both branches.
	/// </summary>
	void OnDestroy()
	{
		if (Global.GameMgr == null)
		{
			return;
		}
		// Settings that reach the scene (frame rate, visible-user count, pool culling, terrain,
		// hero auto settings) are applied only when m_ChangeOption is set; otherwise only
		// view-time, auto-quality, resolution and input changes are written out.
		if (m_ChangeOption)
		{
			// Saves the view-time setting and, if the right-top window is open, tells it to
			// reflect the new value at once.
			if (m_ChangeViewTimeNetwork)
			{
				m_ChangeViewTimeNetwork = false;
				Global.GameMgr.m_Option.SaveViewTimeNetwork();
				CRightTopWIndow window = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
				if (window != null)
				{
					window.EnableViewTimeNetwork();
				}
			}

			// With a device not in the 1G memory class, monster and other-user effects off, and
			// the stored visible-user percent at its 0.1 floor, auto quality is forced off and
			// saved by the next block. The stored percent is compared here; the window's working
			// copy is written to the options only further down.
			if (!Global.GameMgr.m_Option.IsSystemMemory1G &&
				!Global.GameMgr.m_Option.EffectMonster &&
				!Global.GameMgr.m_Option.EffectOtherUser &&
				Global.GameMgr.m_Option.ScreenUserCNTPercent == 0.1f)
			{
				m_ChangeAutoQuality = true;
				Global.GameMgr.m_Option.autoQuality = false;
			}		

			// Saves auto quality and matches the global auto-quality component to it: when on, the
			// component is enabled before SetStart; when off, it is paused before being disabled.
			if (m_ChangeAutoQuality)
			{
				m_ChangeAutoQuality = false;
				Global.GameMgr.m_Option.SaveAutoQuality();

				if (Global.GameMgr.m_Option.autoQuality)
				{
					Global.autoQuality.enabled = true;
					Global.autoQuality.SetStart();
				}
				else
				{
					Global.autoQuality.SetPause();
					Global.autoQuality.enabled = false;
				}
			}

			if(m_ChangeResolution)
			{
				m_ChangeResolution = false;
				Global.GameMgr.m_Option.SaveResolution(false);
			}

			if (m_ChangeInputSystem)
			{
				m_ChangeInputSystem = false;
				Global.GameMgr.m_Option.SaveDataInput();
			}

			// Frame rate is recomputed, then the working visible-user percent is copied in and
			// turned into a count that caps the "Bases" pool cull, all before SaveData writes the
			// options.
			Global.GameMgr.m_Option.CalcFrameRate();

			Global.GameMgr.m_Option.ScreenUserCNTPercent = m_ScreenUserCNTPercent;
			Global.GameMgr.m_Option.CalcScreenUserCNT();
			
			Global.DynamicPoolMgr.SetCull("Bases", Global.GameMgr.m_Option.ScreenUserCNT);

			Global.GameMgr.m_Option.SaveData();

			// Character options live in the game config, which may be absent. When present they
			// are saved and then copied onto the hero's auto manager, so edits take effect for the
			// hero only at close.
			if (Global.GameMgr.m_GameConfig != null)
			{
				Global.GameMgr.m_GameConfig.m_CharacterOption.Save();
			}

			if (Global.HERO != null)
			{
				if(Global.GameMgr.m_GameConfig != null)
				{
					Global.HERO.AutoManager.m_ItemUseRate = Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoBattlePotionPercent;
					Global.HERO.AutoManager.AutoDungeon = Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoDungeon;
					Global.HERO.AutoManager.CounterAttack = Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoCounterAttack;
				}
			}
			// Terrain is rebuilt only outside a dungeon.
			if (!Global.InDungeonMgr.IsInDun)
			{
				Global.SceneMgr.ChangeTerrian();
			}
			if(m_HelpDesc != null && m_HelpDesc.gameObject != null && m_HelpDesc.gameObject.activeSelf)
			{
				m_HelpDesc.gameObject.SetActive(false);
			}

			// Any of the three effect toggles differing from the InitData snapshot triggers a pool
			// cull reset.
			if (m_OldEffect != Global.GameMgr.m_Option.Effect ||
				m_OldEffectOther != Global.GameMgr.m_Option.EffectOtherUser ||
				m_OldEffectMonster != Global.GameMgr.m_Option.EffectMonster)
			{
				Global.DynamicPoolMgr.ResetPoolCullAbove();
			}

			// With music or sound effects switched off, the sound action's BGM or SFX is cleared.
			if (!Global.GameMgr.m_Option.BGM)
			{
				IGlobal.SoundAction.ClearBGM();
			}

			if (!Global.GameMgr.m_Option.SE)
			{
				IGlobal.SoundAction.ClearSFX();
			}

			m_ChangeOption = false;
		}
		else
		{
			// With no general option change, PlayerPrefs.Save is called only if at least one of
			// the four separate saves below actually ran.
			bool bSave = false;
			if (m_ChangeViewTimeNetwork)
			{
				m_ChangeViewTimeNetwork = false;
				Global.GameMgr.m_Option.SaveViewTimeNetwork();
				CRightTopWIndow window = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
				if (window != null)
				{
					window.EnableViewTimeNetwork();
				}
				bSave = true;
			}

			if (!Global.GameMgr.m_Option.IsSystemMemory1G &&
				!Global.GameMgr.m_Option.EffectMonster &&
				!Global.GameMgr.m_Option.EffectOtherUser &&
				Global.GameMgr.m_Option.ScreenUserCNTPercent == 0.1f)
			{
				m_ChangeAutoQuality = true;
				Global.GameMgr.m_Option.autoQuality = false;
			}		

			if (m_ChangeAutoQuality)
			{
				m_ChangeAutoQuality = false;
				Global.GameMgr.m_Option.SaveAutoQuality();
				if (Global.GameMgr.m_Option.autoQuality)
				{
					Global.autoQuality.enabled = true;
					Global.autoQuality.SetStart();
				}
				else
				{
					Global.autoQuality.SetPause();
					Global.autoQuality.enabled = false;
				}
				bSave = true;
			}

			if(m_ChangeResolution)
			{
				m_ChangeResolution = false;
				Global.GameMgr.m_Option.SaveResolution(false);
				bSave = true;
			}
			if (m_ChangeInputSystem)
			{
				m_ChangeInputSystem = false;
				Global.GameMgr.m_Option.SaveDataInput();
				bSave = true;
			}
			if(bSave == true)
			{
				PlayerPrefs.Save();
			}
		}

		//UseGCM Change
		if (m_OldPushAlram != Global.GameMgr.m_Option.UseGCM)
		{
			// The snapshot is refreshed to the current value; useGCM carries that value to the
			// server as 1 or 0.
			m_OldPushAlram = Global.GameMgr.m_Option.UseGCM;

			byte useGCM = 0;

			if (m_OldPushAlram)
			{
				useGCM = 1;
			}

			// No request is sent without a push token. The token goes through an ASCII encode and
			// decode, so any non-ASCII character reaches szRegId as '?'.
			if (string.IsNullOrEmpty(Global.GCM.GCMToken) == false)
			{
				USER_PUSHINFO sPush;
				sPush.szRegId = string.Empty;
				sPush.OsType = 0;

				byte[] byToken = System.Text.Encoding.ASCII.GetBytes(Global.GCM.GCMToken);
				if (byToken.Length > 0)
				{
					sPush.szRegId = System.Text.Encoding.ASCII.GetString(byToken);
				}

				Global.NetworkMgr.ReqUpdateUserPush(sPush, useGCM);
			}
		}
	}

	/// <summary>
	/// Fills all controls from the current options and picks the starting tab from the window
	/// manager's selection, which is reset to None once used. The working visible-user percent
	/// comes from the backup option rather than the live one.
	/// </summary>
	private void InitData()
	{
		m_ScreenUserCNTPercent = Global.GameMgr.m_BackupOption.ScreenUserCNTPercent;

		LoadNormal();
		LoadDetail(ELoadDetailType.RefreshAll);

		switch (Global.WindowMgr.WindowSelct)
		{
			case EWINDOW_SELECT.GameOptionRestore:
				{
					// m_eTabKind is set to a different tab first so that OnTabRestore's early
					// return does not fire.
					Global.WindowMgr.WindowSelct = EWINDOW_SELECT.None;
					m_eTabKind = EGAMEOPTION_TAB_KIND.ACCOUNT_TAB_KIND;
					OnTabRestore();
				}
				break;
			case EWINDOW_SELECT.AccountGPS:
				{
					// Likewise, a non-account tab kind is set here so that OnTabAccount runs its
					// body.
					Global.WindowMgr.WindowSelct = EWINDOW_SELECT.None;
					m_eTabKind = EGAMEOPTION_TAB_KIND.RESTORE_TAB_KIND;
					OnTabAccount();
				}
				break;
			default:
				{
					// The default case touches only the general and account panels and buttons,
					// and only when the general panel is inactive.
					m_eTabKind = EGAMEOPTION_TAB_KIND.OPTION_TAB_KIND;
					if (!m_TabGameOption.activeSelf)
					{
						m_TabGameOption.SetActive(true);
						m_TabAccount.SetActive(false);

						m_BtnGameOption.pixelSnap = false;
						m_BtnGameOption.normalSprite = m_TabOnName;

						m_BtnAccount.pixelSnap = false;
						m_BtnAccount.normalSprite = m_TabOffName;
					}
				}
				break;
		}


		// Snapshots that OnDestroy compares against to decide on a push update and a pool cull
		// reset.
		m_OldPushAlram = Global.GameMgr.m_Option.UseGCM;


		m_OldEffect = Global.GameMgr.m_Option.Effect;
		m_OldEffectOther = Global.GameMgr.m_Option.EffectOtherUser;
		m_OldEffectMonster = Global.GameMgr.m_Option.EffectMonster;

		// Help text starts hidden; OnChangeValueGraphicQuality shows it after a graphic-quality
		// change.
		if(m_HelpDesc.gameObject.activeSelf)
		{
			m_HelpDesc.gameObject.SetActive(false);
		}

	}

	/// <summary>
	/// Fills the sound, other-user sound and character auto-option controls from the options. For
	/// each pair, only the toggle that matches the option is set to true.
	/// </summary>
	void LoadNormal()
	{
		if (string.IsNullOrEmpty(m_NameBtnOn))
		{
			m_NameBtnOn = m_BGMSprite.spriteName;
		}
		if (string.IsNullOrEmpty(m_NameBtnOff))
		{
			m_NameBtnOff = m_SESprite.spriteName;
		}

		// The BGM and SE buttons show "ON" or "OFF" and swap between the captured on and off
		// sprites.
		if (Global.GameMgr.m_Option.BGM)
		{
			m_BGMOnOff.text = "ON";
			m_BGMSprite.spriteName = m_NameBtnOn;
			m_BGMOnOffBtn.normalSprite = m_NameBtnOn;
		}
		else
		{
			m_BGMOnOff.text = "OFF";
			m_BGMSprite.spriteName = m_NameBtnOff;
			m_BGMOnOffBtn.normalSprite = m_NameBtnOff;
		}
		m_BGM.value = Global.GameMgr.m_Option.BGMVolume;

		if (Global.GameMgr.m_Option.SE)
		{
			m_SEOnOff.text = "ON";
			m_SESprite.spriteName = m_NameBtnOn;
			m_SEOnOffBtn.normalSprite = m_NameBtnOn;
		}
		else
		{
			m_SEOnOff.text = "OFF";
			m_SESprite.spriteName = m_NameBtnOff;
			m_SEOnOffBtn.normalSprite = m_NameBtnOff;
		}
		m_SE.value = Global.GameMgr.m_Option.SEVolume;

		if (Global.GameMgr.m_Option.SEOtherUser)
		{
			m_OtherUser.value = true;
		}
		else
		{
			m_OtherUserOff.value = true;
		}

		if (Global.GameMgr.m_GameConfig != null)
		{
			// The potion rate is stored as a fraction: 0.35 gives 35, which goes into the format
			// text. A truncated value outside 1 to 100 only logs a warning and leaves the label
			// unchanged.
			m_AutoBattle.value = Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoBattlePotionPercent;
			float percent = m_AutoBattle.value * 100;
			int iValue = (int)percent;
			if (iValue > 0 && iValue <= 100)
			{
				string format = IGlobal.DataMgr.GetInterFaceText(12007);
				m_AutoBattleText.text = string.Format(format, iValue);
			}
			else
			{
				Debug.LogWarning(string.Format("Percent:{0} OptionPercent:{1}", iValue, Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoBattlePotionPercent));
			}

			if (Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoDungeon)
			{
				m_AutoDungeonOn.value = true;
			}
			else
			{
				m_AutoDungeonOff.value = true;
			}

			if (Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoCounterAttack)
			{
				m_CounterAttackOn.value = true;
			}
			else
			{
				m_CounterAttackOff.value = true;
			}
		}
	}

	/// <summary>
	/// Refreshes the detail controls selected by type. RefreshAll runs both blocks.
	/// </summary>
	void LoadDetail(ELoadDetailType type)
	{
		if (type == ELoadDetailType.RefreshAll || type == ELoadDetailType.RefreshUserSetting)
		{
			// The resolution popup is filled only once per window; see UpdateResolution.
			UpdateResolution();

			if (Global.GameMgr.m_Option.Effect)
			{
				m_Effect.value = true;
			}
			else
			{
				m_EffectOff.value = true;
			}

			if (Global.GameMgr.m_Option.EffectOtherUser)
			{
				m_EffectOtherUser.value = true;
			}
			else
			{
				m_EffectOtherUserOff.value = true;
			}

			if (Global.GameMgr.m_Option.EffectMonster)
			{
				m_EffectMonster.value = true;
			}
			else
			{
				m_EffectMonsterOff.value = true;
			}

			if (Global.GameMgr.m_Option.EffectDamage)
			{
				m_EffectDamage.value = true;
			}
			else
			{
				m_EffectDamageOff.value = true;
			}

			if (Global.GameMgr.m_Option.PP_Bloom)
			{
				m_Bloom.value = true;
			}
			else
			{
				m_BloomOff.value = true;
			}

			if (Global.GameMgr.m_Option.PP_Color)
			{
				m_Color.value = true;
			}
			else
			{
				m_ColorOff.value = true;
			}

			if (Global.GameMgr.m_Option.PP_Vignette)
			{
				m_Vignette.value = true;
			}
			else
			{
				m_VigentteOff.value = true;
			}

			// Terrain levels 0, 1 and 2 map to the low, normal and high toggles. Any other value
			// logs and returns, which also skips the visible-user, frame-rate and graphic-quality
			// refresh below.
			switch (Global.GameMgr.m_Option.TerrainViewLevel)
			{
				case 0:
					{
						m_TerrainLow.Set(true, true);
					}
					break;
				case 1:
					{
						m_TerrainNormal.Set(true, true);
					}
					break;
				case 2:
					{
						m_TerrainHigh.Set(true, true);
					}
					break;
				default:
					{
						Debug.LogError("Out of Range");
						return;
					}
			}

			m_ScreenUser.value = m_ScreenUserCNTPercent;
			// Shown as a truncated whole percent: 0.35 gives "35 %".
			m_ScreenUserValue.text = string.Format("{0} %", (int)(m_ScreenUserCNTPercent * 100.0f));

			m_FrameRate.value = Global.GameMgr.m_Option.FrameRatePercent;
			// The label shows the option's frame-rate index, not a frame count.
			m_FrameRateValue.text = Global.GameMgr.m_Option.FrameRateIdx.ToString();
		}

		if (type == ELoadDetailType.RefreshAll || type == ELoadDetailType.RefreshGraphicQuality)
		{
			m_GraphicQuality.value = Global.GameMgr.m_Option.GraphicQualityPercent;
			// GraphicQualityNumber is zero-based, so 0 is displayed as 1.
			m_GraphicQualityNumber.text = (Global.GameMgr.m_Option.GraphicQualityNumber + 1).ToString();

			if (Global.GameMgr.m_Option.autoQuality)
			{
				m_AutoQualityOn.value = true;
			}
			else
			{
				m_AutoQualityOff.value = true;
			}
		}

	}

	/// <summary>
	/// Records the tab, activates its panel and gives its button the on sprite, while the other
	/// five panels are hidden and their buttons get the off sprite. An unknown kind logs and
	/// returns after m_eTabKind has already been set.
	/// </summary>
	private void SetTab(EGAMEOPTION_TAB_KIND Tab)
	{
		m_eTabKind = Tab;
		switch (Tab)
		{
			case EGAMEOPTION_TAB_KIND.OPTION_TAB_KIND:
				{
					m_TabGameOption.SetActive(true);
					m_BtnGameOption.normalSprite = m_TabOnName;

					m_TabGameOption2.SetActive(false);
					m_BtnGameOption2.normalSprite = m_TabOffName;

					m_TabAccount.SetActive(false);
					m_BtnAccount.normalSprite = m_TabOffName;

					m_TabInput.SetActive(false);
					m_BtnInput.normalSprite = m_TabOffName;

					m_TabRestore.SetActive(false);
					m_BtnRestore.normalSprite = m_TabOffName;

					m_TabPaymentLog.SetActive(false);
					m_BtnPaymentLog.normalSprite = m_TabOffName;
				}
				break;
			case EGAMEOPTION_TAB_KIND.OPTION2_TAB_KIND:
				{
					m_TabGameOption2.SetActive(true);
					m_BtnGameOption2.normalSprite = m_TabOnName;

					m_TabGameOption.SetActive(false);
					m_BtnGameOption.normalSprite = m_TabOffName;

					m_TabAccount.SetActive(false);
					m_BtnAccount.normalSprite = m_TabOffName;

					m_TabInput.SetActive(false);
					m_BtnInput.normalSprite = m_TabOffName;

					m_TabRestore.SetActive(false);
					m_BtnRestore.normalSprite = m_TabOffName;

					m_TabPaymentLog.SetActive(false);
					m_BtnPaymentLog.normalSprite = m_TabOffName;
				}
				break;
			case EGAMEOPTION_TAB_KIND.ACCOUNT_TAB_KIND:
				{
					m_TabGameOption.SetActive(false);
					m_BtnGameOption.normalSprite = m_TabOffName;

					m_TabGameOption2.SetActive(false);
					m_BtnGameOption2.normalSprite = m_TabOffName;

					m_TabAccount.SetActive(true);
					m_BtnAccount.normalSprite = m_TabOnName;

					m_TabInput.SetActive(false);
					m_BtnInput.normalSprite = m_TabOffName;

					m_TabRestore.SetActive(false);
					m_BtnRestore.normalSprite = m_TabOffName;

					m_TabPaymentLog.SetActive(false);
					m_BtnPaymentLog.normalSprite = m_TabOffName;
				}
				break;
			case EGAMEOPTION_TAB_KIND.INPUT_TAB_KIND:
				{
					m_TabGameOption.SetActive(false);
					m_BtnGameOption.normalSprite = m_TabOffName;

					m_TabGameOption2.SetActive(false);
					m_BtnGameOption2.normalSprite = m_TabOffName;

					m_TabAccount.SetActive(false);
					m_BtnAccount.normalSprite = m_TabOffName;

					m_TabInput.SetActive(true);
					m_BtnInput.normalSprite = m_TabOnName;

					m_TabRestore.SetActive(false);
					m_BtnRestore.normalSprite = m_TabOffName;

					m_TabPaymentLog.SetActive(false);
					m_BtnPaymentLog.normalSprite = m_TabOffName;
				}
				break;
			case EGAMEOPTION_TAB_KIND.RESTORE_TAB_KIND:
				{
					m_TabGameOption.SetActive(false);
					m_BtnGameOption.normalSprite = m_TabOffName;

					m_TabGameOption2.SetActive(false);
					m_BtnGameOption2.normalSprite = m_TabOffName;

					m_TabAccount.SetActive(false);
					m_BtnAccount.normalSprite = m_TabOffName;

					m_TabInput.SetActive(false);
					m_BtnInput.normalSprite = m_TabOffName;

					m_TabRestore.SetActive(true);
					m_BtnRestore.normalSprite = m_TabOnName;

					m_TabPaymentLog.SetActive(false);
					m_BtnPaymentLog.normalSprite = m_TabOffName;
				}
				break;
			case EGAMEOPTION_TAB_KIND.PAYMENTLOG_TAB_KIND:
				{
					m_TabGameOption.SetActive(false);
					m_BtnGameOption.normalSprite = m_TabOffName;

					m_TabGameOption2.SetActive(false);
					m_BtnGameOption2.normalSprite = m_TabOffName;

					m_TabAccount.SetActive(false);
					m_BtnAccount.normalSprite = m_TabOffName;

					m_TabInput.SetActive(false);
					m_BtnInput.normalSprite = m_TabOffName;

					m_TabRestore.SetActive(false);
					m_BtnRestore.normalSprite = m_TabOffName;

					m_TabPaymentLog.SetActive(true);
					m_BtnPaymentLog.normalSprite = m_TabOnName;
				}
				break;
			default:
				{
					Debug.Log("Out of Range");
					return;
				}
		}
	}

	/// <summary>
	/// Tab handlers ignore a click on the tab that is already shown.
	/// </summary>
	public void OnTabGameOption()
	{
		if (m_eTabKind == EGAMEOPTION_TAB_KIND.OPTION_TAB_KIND)
		{
			return;
		}

		SetTab(EGAMEOPTION_TAB_KIND.OPTION_TAB_KIND);
	}

	public void OnTabGameOption2()
	{
		if (m_eTabKind == EGAMEOPTION_TAB_KIND.OPTION2_TAB_KIND)
		{
			return;
		}

		SetTab(EGAMEOPTION_TAB_KIND.OPTION2_TAB_KIND);
	}

	/// <summary>
	/// Volume is held at 0.1 or above. A new value goes to both the stored option and the live
	/// sound action.
	/// </summary>
	public void OnBGMSliderChangeValue()
	{
		if (m_BGM.value < 0.1f)
		{
			m_BGM.value = 0.1f;
		}

		if (Global.GameMgr.m_Option.BGMVolume != m_BGM.value) 
		{
			Global.GameMgr.m_Option.BGMVolume = m_BGM.value;
			IGlobal.SoundAction.BGMVolume = m_BGM.value;
		}
	}

	/// <summary>
	/// Switches music at once. Turning it off stops playback; turning it on replays the current
	/// scene definition's sound file, or passes a null path when no scene definition is current.
	/// Either way the window is marked changed.
	/// </summary>
	public void OnBGMOnOff()
	{
		if (Global.GameMgr.m_Option.BGM)
		{
			IGlobal.SoundAction.StopBGM();
			Global.GameMgr.m_Option.BGM = false;
            IGlobal.SoundAction.IsBGM = false;
			m_BGMOnOff.text = "OFF";
			m_BGMOnOffBtn.normalSprite = m_NameBtnOff;
			m_BGMSprite.spriteName = m_NameBtnOff;
		}
		else
		{
			Global.GameMgr.m_Option.BGM = true;
            IGlobal.SoundAction.IsBGM = true;

            string FilePathName = null;
            if (Global.SceneMgr.CurrentDef != null)
            {
                FilePathName = IGlobal.DataMgr.GetFileListPath(Global.SceneMgr.CurrentDef.Value.SoundFileId);
            }
            IGlobal.SoundAction.RePlayBGM(FilePathName);

			m_BGMOnOff.text = "ON";
			m_BGMOnOffBtn.normalSprite = m_NameBtnOn;
			m_BGMSprite.spriteName = m_NameBtnOn;
		}

		m_ChangeOption = true;
	}

	/// <summary>
	/// Same 0.1 floor as the music slider; only a real change marks the window dirty.
	/// </summary>
	public void OnSESliderChangeValue()
	{
		if (m_SE.value < 0.1f)
		{
			m_SE.value = 0.1f;
		}

		if (Global.GameMgr.m_Option.SEVolume != m_SE.value)
		{
			Global.GameMgr.m_Option.SEVolume = m_SE.value;
            IGlobal.SoundAction.SEVolume = m_SE.value;
			m_ChangeOption = true;
		}
	}

	/// <summary>
	/// Switches sound effects on the option and the sound action together; OnDestroy clears SFX
	/// when they end up off.
	/// </summary>
	public void OnSEOnOff()
	{
		if (Global.GameMgr.m_Option.SE)
		{
			Global.GameMgr.m_Option.SE = false;
            IGlobal.SoundAction.IsSE = false;
			m_SEOnOff.text = "OFF";
			m_SEOnOffBtn.normalSprite = m_NameBtnOff;
			m_SESprite.spriteName = m_NameBtnOff;
		}
		else
		{
			Global.GameMgr.m_Option.SE = true;
            IGlobal.SoundAction.IsSE = true;
			m_SEOnOff.text = "ON";
			m_SEOnOffBtn.normalSprite = m_NameBtnOn;
			m_SESprite.spriteName = m_NameBtnOn;
		}

		m_ChangeOption = true;
	}

	/// <summary>
	/// Option toggle handlers change the option only when it differs, so a click on the
	/// already-selected toggle leaves the dirty flag alone.
	/// </summary>
	public void OnSEOtherUserCheckOn()
	{
		if (!Global.GameMgr.m_Option.SEOtherUser)
		{
			Global.GameMgr.m_Option.SEOtherUser = true;
			m_ChangeOption = true;
		}
	}

	public void OnSEOtherUserCheckOff()
	{
		if (Global.GameMgr.m_Option.SEOtherUser)
		{
			Global.GameMgr.m_Option.SEOtherUser = false;
			m_ChangeOption = true;
		}
	}

	/// <summary>
	/// Rounds the slider to two decimals and clamps it to whole percents from 10 to 99, then snaps
	/// the slider to that value. For example, 0.004 rounds to 0, is raised to 10 and snaps to 0.10;
	/// 0.997 rounds to 1.00, becomes 100, is capped at 99 and snaps to 0.99.
	/// </summary>
	public void OnPotionChangeValue()
	{
		//10 %~ 99%
		int iValue = (int)(System.Math.Round(m_AutoBattle.value, 2) * 100);
		if (iValue < 10)
		{
			iValue = 10;
		}
		else if (iValue > 99)
		{
			iValue = 99;
		}
		m_AutoBattle.value = iValue * 0.01f;

		// If the stored rate already equals the snapped value, the method returns before the label
		// update and the dirty flag. Without a game config, the label and flag are still updated.
		if (Global.GameMgr.m_GameConfig != null)
		{
			float percent = (float)System.Math.Round(m_AutoBattle.value, 2);
			if (Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoBattlePotionPercent == percent)
			{
				return;
			}

			Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoBattlePotionPercent = percent;
		}
		string format = IGlobal.DataMgr.GetInterFaceText(12007);
		m_AutoBattleText.text = string.Format(format, iValue);
		m_ChangeOption = true;
	}

	/// <summary>
	/// Sets the potion rate from the HP quick slot's item. Nothing happens when no item is usable
	/// there or its point value is zero.
	/// </summary>
	public void OnAutoPotionSetting()
	{
		if (!Global.SlotMgr.IsQuitSlotUseItem(EQUICK_SLOT.QUICK_HP))
		{
			return;
		}

		int needHp = Global.SlotMgr.GetQuitSlotUseItemPoint(EQUICK_SLOT.QUICK_HP);
		if (needHp == 0)
		{
			return;
		}

		// Rate = (max HP − item points) / max HP, truncated to whole percents. For example, max HP
		// 1000 and 250 points give 750 / 1000 = 0.75, so the rate is 75 and the slider is set to
		// 0.75.
		float currentHp = Global.HERO.ObjectStatus.m_MaxHP - needHp;
		float percent = currentHp / Global.HERO.ObjectStatus.m_MaxHP;
		int iValue = (int)(percent * 100);
		m_AutoBattle.value = iValue * 0.01f;
		
		if (Global.GameMgr.m_GameConfig != null)
		{
			Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoBattlePotionPercent = (float)System.Math.Round(m_AutoBattle.value, 2);

			string format = IGlobal.DataMgr.GetInterFaceText(12007);
			m_AutoBattleText.text = string.Format(format, iValue);
		}
		m_ChangeOption = true;
	}

	/// <summary>
	/// Steps the rate down one percent, with a floor of 10; at 10 it stays at 10 and is stored
	/// again.
	/// </summary>
	public void OnAutoPotionLeftArrow()
	{
		int iValue = (int)(System.Math.Round(m_AutoBattle.value, 2) * 100);
		iValue--;
		if (iValue < 10)
		{
			iValue = 10;
		}
		m_AutoBattle.value = iValue * 0.01f;

		if (Global.GameMgr.m_GameConfig != null)
		{
			Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoBattlePotionPercent = (float)System.Math.Round(m_AutoBattle.value, 2);
		}
		string format = IGlobal.DataMgr.GetInterFaceText(12007);
		m_AutoBattleText.text = string.Format(format, iValue);
		m_ChangeOption = true;
	}

	/// <summary>
	/// Steps the rate up one percent, with a ceiling of 99.
	/// </summary>
	public void OnAutoPotionRightArrow()
	{
		int iValue = (int)(System.Math.Round(m_AutoBattle.value, 2) * 100);
		iValue++;
		if (iValue > 99)
		{
			iValue = 99;
		}
		m_AutoBattle.value = iValue / 100f;

		if (Global.GameMgr.m_GameConfig != null)
		{
			Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoBattlePotionPercent = (float)System.Math.Round(m_AutoBattle.value, 2);
		}
		string format = IGlobal.DataMgr.GetInterFaceText(12007);
		m_AutoBattleText.text = string.Format(format, iValue);
		m_ChangeOption = true;
	}

	/// <summary>
	/// The auto-dungeon and counter-attack handlers do nothing without a game config; the hero only
	/// receives the values in OnDestroy.
	/// </summary>
	public void OnAutoDungeonOn()
	{
		if (Global.GameMgr.m_GameConfig != null)
		{
			if (!Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoDungeon)
			{
				Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoDungeon = true;
				m_ChangeOption = true;
			}
		}
	}

	public void OnAutoDungeonOff()
	{
		if (Global.GameMgr.m_GameConfig != null)
		{
			if (Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoDungeon)
			{
				Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoDungeon = false;
				m_ChangeOption = true;
			}
		}
	}

	public void OnAutoCounterAttackOn()
	{
		if (Global.GameMgr.m_GameConfig != null)
		{
			if (!Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoCounterAttack)
			{
				Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoCounterAttack = true;
				m_ChangeOption = true;
			}
		}
	}

	public void OnAutoCounterAttackOff()
	{
		if (Global.GameMgr.m_GameConfig != null)
		{
			if (Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoCounterAttack)
			{
				Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoCounterAttack = false;
				m_ChangeOption = true;
			}
		}
	}

	/// <summary>
	/// Effect flags are stored at once. The pool cull reset they may cause happens only in
	/// OnDestroy.
	/// </summary>
	public void OnEffectCheckOn()
	{
		if (!Global.GameMgr.m_Option.Effect)
		{
			Global.GameMgr.m_Option.Effect = true;
			m_ChangeOption = true;
		}
	}

	public void OnEffectCheckOff()
	{
		if (Global.GameMgr.m_Option.Effect)
		{
			Global.GameMgr.m_Option.Effect = false;
			m_ChangeOption = true;
		}
	}

	public void OnEffectOtherUserOn()
	{
		if (!Global.GameMgr.m_Option.EffectOtherUser)
		{
			Global.GameMgr.m_Option.EffectOtherUser = true;
			m_ChangeOption = true;
		}
	}

	public void OnEffectOtherUserOff()
	{
		if (Global.GameMgr.m_Option.EffectOtherUser)
		{
			Global.GameMgr.m_Option.EffectOtherUser = false;
			m_ChangeOption = true;
		}
	}

	public void OnEffectMonsterOn()
	{
		if (!Global.GameMgr.m_Option.EffectMonster)
		{
			Global.GameMgr.m_Option.EffectMonster = true;
			m_ChangeOption = true;
		}
	}

	public void OnEffectMonsterOff()
	{
		if (Global.GameMgr.m_Option.EffectMonster)
		{
			Global.GameMgr.m_Option.EffectMonster = false;
			m_ChangeOption = true;
		}
	}

	public void OnEffectDamageOn()
	{
		if (!Global.GameMgr.m_Option.EffectDamage)
		{
			Global.GameMgr.m_Option.EffectDamage = true;
			m_ChangeOption = true;
		}
	}

	public void OnEffectDamageOff()
	{
		if (Global.GameMgr.m_Option.EffectDamage)
		{
			Global.GameMgr.m_Option.EffectDamage = false;
			m_ChangeOption = true;
		}
	}

	/// <summary>
	/// Terrain levels are 0 low, 1 normal and 2 high; the scene's terrain changes at close, and
	/// only outside dungeons.
	/// </summary>
	public void OnTerrainHigh()
	{
		if (Global.GameMgr.m_Option.TerrainViewLevel != 2)
		{
			Global.GameMgr.m_Option.TerrainViewLevel = 2;
			m_ChangeOption = true;
		}
	}

	public void OnTerrainNoraml()
	{
		if (Global.GameMgr.m_Option.TerrainViewLevel != 1)
		{
			Global.GameMgr.m_Option.TerrainViewLevel = 1;
			m_ChangeOption = true;
		}
	}

	public void OnTerrainLow()
	{
		if (Global.GameMgr.m_Option.TerrainViewLevel != 0)
		{
			Global.GameMgr.m_Option.TerrainViewLevel = 0;
			m_ChangeOption = true;
		}
	}

	/// <summary>
	/// Auto quality uses its own flag, so OnDestroy saves it and starts or pauses the component
	/// even without m_ChangeOption.
	/// </summary>
	public void OnAutoQualityOn()
	{
		if (!Global.GameMgr.m_Option.autoQuality)
		{
			Global.GameMgr.m_Option.autoQuality = true;
			m_ChangeAutoQuality = true;
		}
	}

	public void OnAutoQualityOff()
	{
		if (Global.GameMgr.m_Option.autoQuality)
		{
			Global.GameMgr.m_Option.autoQuality = false;
			m_ChangeAutoQuality = true;
		}
	}

	/// <summary>
	/// Only the working copy changes here, with a floor of 0.1, so the percent label updates while
	/// the scene count waits for OnDestroy.
	/// </summary>
	public void OnScreenUserChangeValue()
	{
		if (m_ScreenUserCNTPercent != m_ScreenUser.value)
		{
			if (m_ScreenUser.value < 0.1f)
			{
                m_ScreenUser.value = 0.1f;
			}
			m_ScreenUserCNTPercent = m_ScreenUser.value;
			m_ChangeOption = true;
			m_ScreenUserValue.text = string.Format("{0} %", (int)(m_ScreenUserCNTPercent * 100.0f));
		}
	}

	public void OnFrameRateChangeValue()
	{
		// The slider value is divided by the frame-rate step and truncated, and zero is raised to
		// 1. On a change, the slider snaps to idx steps: a value of 2.7 steps gives idx 2 and
		// snaps to exactly 2 steps.
		int idx = (int)(m_FrameRate.value / GameDefine_Globals.FRAME_RATE_1_DIV4);

		if (idx == 0)
		{
			idx = 1;
		}

		if (Global.GameMgr.m_Option.FrameRateIdx != idx)
		{
			Global.GameMgr.m_Option.FrameRateIdx = idx;
			m_FrameRate.value = idx * GameDefine_Globals.FRAME_RATE_1_DIV4;
			m_FrameRateValue.text = string.Format("{0}", idx);
			m_ChangeOption = true;
		}
	}

	/// <summary>
	/// Resets the options and character options, then turns background music back on if it had been
	/// disabled. All detail controls are refreshed through LoadDetail; the sound controls are
	/// refreshed through LoadNormal.
	/// </summary>
	public void OnDefaultSetting()
	{
		Global.GameMgr.m_Option.SetDefault();

		// The working visible-user copy follows the defaults so the slider is refilled with them
		// below.
		m_ScreenUserCNTPercent = Global.GameMgr.m_Option.ScreenUserCNTPercent;

		if (Global.GameMgr.m_GameConfig != null)
			Global.GameMgr.m_GameConfig.m_CharacterOption.SetDefault();

		if( IGlobal.SoundAction.m_EnableBGM == false ) {
			IGlobal.SoundAction.m_EnableBGM = true;

            string filePath = null;
            if (Global.SceneMgr.CurrentDef != null)
            {
                filePath = IGlobal.DataMgr.GetFileListPath(Global.SceneMgr.CurrentDef.Value.SoundFileId);
            }
            IGlobal.SoundAction.RePlayBGM(filePath);
		}
    
		// Unlike ordinary edits, the defaults reach terrain and the hero's auto manager
		// immediately.
		Global.SceneMgr.ChangeTerrian();

		if (Global.HERO != null)
		{
			if(Global.GameMgr.m_GameConfig != null)
			{
				Global.HERO.AutoManager.m_ItemUseRate = Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoBattlePotionPercent;
				Global.HERO.AutoManager.AutoDungeon = Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoDungeon;
				Global.HERO.AutoManager.CounterAttack = Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoCounterAttack;
			}
		}

		LoadNormal();
		LoadDetail(ELoadDetailType.RefreshAll);

		// Both flags are set so that OnDestroy saves the defaults and re-applies auto quality.
		m_ChangeOption = true;
		m_ChangeAutoQuality = true;
	}

	/// <summary>
	/// Values at or below the graphic-quality step snap to 0. On devices in the 1G memory class, a
	/// changed value is stored, recalculated, numbered and shown with the help text. On others, any
	/// higher value is pushed back to 0 and a single notice box is shown.
	/// </summary>
	public void OnChangeValueGraphicQuality()
	{
		if (m_GraphicQuality.value <= GameDefine_Globals.GRAPHIC_QUALITY_1_DIV4)
		{
			m_GraphicQuality.value = 0.0f;
		}

		if (Global.GameMgr.m_Option.IsSystemMemory1G)
		{
			if (Global.GameMgr.m_Option.GraphicQualityPercent != m_GraphicQuality.value)
			{
				Global.GameMgr.m_Option.GraphicQualityPercent = m_GraphicQuality.value;
				Global.GameMgr.m_Option.CalcGraphicQuality();
				m_GraphicQualityNumber.text = (Global.GameMgr.m_Option.GraphicQualityNumber + 1).ToString();
				if(!m_HelpDesc.gameObject.activeSelf)
				{
					m_HelpDesc.gameObject.SetActive(true);
				}
				m_ChangeOption = true;
			}
		}
		else
		{
			if (m_GraphicQuality.value > GameDefine_Globals.GRAPHIC_QUALITY_1_DIV4)
			{
				m_GraphicQuality.value = 0.0f;
                if (!m_OpenGraphicQualityMsgBox)
                {
                    m_OpenGraphicQualityMsgBox = true;
                    Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12058), EMSG_BOX_STYLE.MSG_BOX_STYLE_OK, this,
                        (bool bResult) =>
                        {
                            m_OpenGraphicQualityMsgBox = false;
                        });
                }
			}
		}
	}

	/// <summary>
	/// Opens the language selection window with its close button shown.
	/// </summary>
	public void OnSelectLanguage()
	{
		CLanguageSelectWindow window = Global.WindowMgr.GetDynamicWindow<CLanguageSelectWindow>(EWINDOW_ID.LanguageSelectWindow);
		if (window != null)
		{
			window.SetCloseBtn(true);
		}
	}

	/// <summary>
	/// Restores the login window's camera depth when a login window exists, then asks the window
	/// manager to destroy this window.
	/// </summary>
	public void OnClose()
	{
		if (Global.WindowMgr.LoginWindow != null)
		{
			Global.WindowMgr.LoginWindow.SetMainCameraDepth(true);
		}
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.GameOptionWindow);
	}

	/// <summary>
	/// Shows the account label as a localized prefix followed by a name for the account type. For
	/// other types, ACCOUNT_NONE included, the label is made visible but its text is left
	/// unchanged.
	/// </summary>
	private void AccountInfo()
	{
		m_ConnectAccount.gameObject.SetActive(true);

		string strTemp = string.Empty;
		switch (Global.GameMgr.m_Option.AccountType)
		{
			case EACCOUNT_TYPE.ACCOUNT_GUEST:
				{
					strTemp = IGlobal.DataMgr.GetInterFaceText(12155);
				}
				break;
			case EACCOUNT_TYPE.ACCOUNT_GOOGLE:
				{
					strTemp = IGlobal.DataMgr.GetInterFaceText(12042);
				}
				break;
			case EACCOUNT_TYPE.ACCOUNT_FACEBOOK:
				{
					strTemp = IGlobal.DataMgr.GetInterFaceText(12043);
				}
				break;
			case EACCOUNT_TYPE.ACCOUNT_GPS:
				{
					strTemp = IGlobal.DataMgr.GetInterFaceText(12044);
				}
				break;
			default:
				{
					return;
				}
		}

		m_ConnectAccount.text = string.Format("{0} {1}", IGlobal.DataMgr.GetInterFaceText(12041), strTemp);
	}

	#region PostProcessing
	/// <summary>
	/// Bloom is switched on the current camera's CFastBloom at once, if the camera has one, as well
	/// as in the option.
	/// </summary>
	public void OnBloomOn()
	{
		if (!Global.GameMgr.m_Option.PP_Bloom)
		{
			Global.GameMgr.m_Option.PP_Bloom = true;

			CFastBloom cBloom = Global.CurrentCamera.GetComponent<CFastBloom>();
			if (cBloom != null)
			{
				cBloom.enabled = true;
			}

			m_ChangeOption = true;
		}
	}

	public void OnBloomOff()
	{
		if (Global.GameMgr.m_Option.PP_Bloom)
		{
			Global.GameMgr.m_Option.PP_Bloom = false;

			CFastBloom cBloom = Global.CurrentCamera.GetComponent<CFastBloom>();
			if (cBloom != null)
			{
				cBloom.enabled = false;
			}

			m_ChangeOption = true;
		}
	}

	/// <summary>
	/// Color grading goes through the PostProcessingBehaviour profile when the option reports
	/// support for it, and through the camera's ColorSuite otherwise.
	/// </summary>
	public void OnColorOn()
	{
		if (!Global.GameMgr.m_Option.PP_Color)
		{
			Global.GameMgr.m_Option.PP_Color = true;

			if (Global.GameMgr.m_Option.IsSupportColorGrading)
			{
				PostProcessingBehaviour bhv = Global.CurrentCamera.GetComponent<PostProcessingBehaviour>();
				if (bhv != null)
				{
					bhv.profile.colorGrading.enabled = true;
				}
			}
			else
			{
				ColorSuite cColor = Global.CurrentCamera.GetComponent<ColorSuite>();

				if (cColor != null)
				{
					cColor.enabled = true;
				}
			}


			m_ChangeOption = true;
		}
	}

	public void OnColorOff()
	{
		if (Global.GameMgr.m_Option.PP_Color)
		{
			Global.GameMgr.m_Option.PP_Color = false;

			if (Global.GameMgr.m_Option.IsSupportColorGrading)
			{
				PostProcessingBehaviour bhv = Global.CurrentCamera.GetComponent<PostProcessingBehaviour>();
				if (bhv != null)
				{
					bhv.profile.colorGrading.enabled = false;
				}
			}
			else
			{
				ColorSuite cColor = Global.CurrentCamera.GetComponent<ColorSuite>();

				if (cColor != null)
				{
					cColor.enabled = false;
				}
			}

			m_ChangeOption = true;
		}
	}

	/// <summary>
	/// Vignette is switched on the current camera's post-processing profile when a
	/// PostProcessingBehaviour is present.
	/// </summary>
	public void OnVignetteOn()
	{
		if (!Global.GameMgr.m_Option.PP_Vignette)
		{
			Global.GameMgr.m_Option.PP_Vignette = true;

			PostProcessingBehaviour bhv = Global.CurrentCamera.GetComponent<PostProcessingBehaviour>();
			if (bhv != null)
			{
				bhv.profile.vignette.enabled = true;
			}

			m_ChangeOption = true;
		}
	}

	public void OnVignetteOff()
	{
		if (Global.GameMgr.m_Option.PP_Vignette)
		{
			Global.GameMgr.m_Option.PP_Vignette = false;

			PostProcessingBehaviour bhv = Global.CurrentCamera.GetComponent<PostProcessingBehaviour>();
			if (bhv != null)
			{
				bhv.profile.vignette.enabled = false;
			}

			m_ChangeOption = true;
		}
	}

	/// <summary>
	/// Returns from the post-process group to the detail group.
	/// </summary>
	public void OnBackPostProccess()
	{
		m_GroupDeatilPostProcess.SetActive(false);
		m_GroupDeatil.SetActive(true);
	}
	#endregion

	#region Tab_Menu
	public void OnTabAccount()
	{
		if (m_eTabKind == EGAMEOPTION_TAB_KIND.ACCOUNT_TAB_KIND)
		{
			return;
		}

		SetTab(EGAMEOPTION_TAB_KIND.ACCOUNT_TAB_KIND);

		// The version label is refreshed every time the account tab opens.
		m_GameVersion.text = GlobalValue.AppVersion.ToString();

		// While the close button is active, the account and push sections are hidden and none of
		// the values below are filled.
		if (m_CloseButton.activeSelf)
		{
			m_Account.SetActive(false);

			m_PushAlram.SetActive(false);
			m_NightPushAlram.gameObject.SetActive(false);
		}
		else
		{
			if (Global.GameMgr.m_Option.UseGCM)
			{
				m_EnablePushAlramON.value = true;

				// NightPush 2 means night push is on; the night-push handlers store 1 for off, and
				// OnPushAlramOFF stores 0.
				if (Global.GameMgr.m_Option.NightPush == 2/*NightPush ON*/)
				{
					m_EnableNightPushAlramON.value = true;
				}
				else
				{
					m_EnableNightPushAlramOFF.value = true;
				}
			}
			else
			{
				// With push off, night push is forced to off, dimmed to half alpha, and its
				// toggles and buttons are disabled, just as OnPushAlramOFF does.
				m_EnablePushAlramOFF.value = true;

				if (!m_EnableNightPushAlramOFF.value)
				{
					m_EnableNightPushAlramOFF.value = true;
				}


				m_NightPushAlram.color = new Color(1, 1, 1, 0.5f);

				m_EnableNightPushAlramON.enabled = false;
				m_EnableNightPushAlramOFF.enabled = false;

				m_EnableNightPushAlramONBtn.enabled = false;
				m_EnableNightPushAlramOFFBtn.enabled = false;
			}

			//출력여부
			if (Global.GameMgr.m_Option.ViewTimeNetwork)
			{
				m_EnableViewTimeNetworkON.value = true;
			}
			else
			{
				m_EnableViewTimeNetworkOFF.value = true;
			}

			AccountInfo();
			EACCOUNT_TYPE eAccountType = Global.GameMgr.m_Option.AccountType;
			// Guest and unlinked accounts can link an account but not log out. Linked accounts can
			// log out, and every listed type can delete its account.
			switch (eAccountType)
			{
				case EACCOUNT_TYPE.ACCOUNT_NONE:
				case EACCOUNT_TYPE.ACCOUNT_GUEST:
					{
						m_LogoutBtn.SetActive(false);
						m_GPGSAchievementsBtn.SetActive(false);
						m_GPGSLeaderboardBtn.SetActive(false);
						m_LinkAccount.SetActive(true);
						m_DestoryAccountBtn.SetActive(true);
						m_ConnectAccount.gameObject.SetActive(true);
					}
					break;

				case EACCOUNT_TYPE.ACCOUNT_GOOGLE:
					{

						m_LinkAccount.SetActive(false);
						m_GPGSAchievementsBtn.SetActive(false);
						m_GPGSLeaderboardBtn.SetActive(false);
						m_LogoutBtn.SetActive(true);
						m_DestoryAccountBtn.SetActive(true);
					}
					break;

				case EACCOUNT_TYPE.ACCOUNT_FACEBOOK:
					{

						m_LinkAccount.SetActive(false);

						// GPGS achievement and leaderboard buttons appear only for Facebook
						// accounts on the listed stores.
						switch(Global.GameMgr.m_StoreType)
						{
							case EPAYMENT_STORE.CAFEBAZZAR:
							case EPAYMENT_STORE.GOOGLE_PLAY_INAPP:
							case EPAYMENT_STORE.ONE_STORE:
							{
									m_GPGSAchievementsBtn.SetActive(true);
									m_GPGSLeaderboardBtn.SetActive(true);
							}
							break;
							default:
							{
									m_GPGSAchievementsBtn.SetActive(false);
									m_GPGSLeaderboardBtn.SetActive(false);
							}
							break;
						}

						m_LogoutBtn.SetActive(true);
                        m_DestoryAccountBtn.SetActive(true);

                    }
					break;

				case EACCOUNT_TYPE.ACCOUNT_GPS:
					{

						m_LinkAccount.SetActive(false);
						m_GPGSAchievementsBtn.SetActive(false);
						m_GPGSLeaderboardBtn.SetActive(false);
						m_LogoutBtn.SetActive(true);
						m_DestoryAccountBtn.SetActive(true);
					}
					break;
				default:
					{
						Debug.LogError("Out of Range");
					}
					break;
			}
		}
	}
	#endregion

	//계정연동방법에 따라서 바꿔준다
	public void OnChangeAccountLogin()
	{
		// Only guest accounts can switch to a linked login; the user first confirms in a yes/no
		// box.
		if (Global.GameMgr.m_Option.AccountType != EACCOUNT_TYPE.ACCOUNT_GUEST)
		{
			return;
		}

		Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12048), EMSG_BOX_STYLE.MSG_BOX_STYLE_YESORNO, this, ChangeAccountProcess);

	}

	/// <summary>
	/// On confirmation, opens the login selection window in sign-out mode with its login button off
	/// and this window's result handler as the callback.
	/// </summary>
	void ChangeAccountProcess(bool Rtn)
	{
		if (!Rtn)
		{
			return;
		}

		CSelectLoginWindow window = Global.WindowMgr.GetDynamicWindow<CSelectLoginWindow>(EWINDOW_ID.SelectLoginWindow);
		if (window != null)
		{
			window.StartSignOut = true;
			window.SetLoginBtn(false);
			window.SetSignInCallBack(ChangeAccountResult);
		}
	}

	/// <summary>
	/// Checks again that the account is still a guest. A successful sign-in shows the waiting
	/// window and asks the server to move the user to the chosen account type; a failed one shows a
	/// notice.
	/// </summary>
	void ChangeAccountResult(bool bSignIn, EACCOUNT_TYPE AccType)
	{
		if (Global.GameMgr.m_Option.AccountType != EACCOUNT_TYPE.ACCOUNT_GUEST)
		{
			return;
		}

		Global.AccountManager.AccLog("ChangeAccountResult - " + bSignIn);
		if (bSignIn)
		{
			Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
			Global.NetworkMgr.ReqChangeUserSite(AccType, GlobalValue.AccountID);
		}
		else
		{
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12089), EMSG_BOX_STYLE.MSG_BOX_STYLE_OK, this, null);
		}
	}

	/// <summary>
	/// Marks the logout as pending, signs out of the current account type's provider and asks the
	/// server to log out, with the waiting window shown meanwhile.
	/// </summary>
	public void OnAccountLogOut()
	{
		//로그 아웃
		IsLogOut = true;

		Global.AccountManager.Init(Global.GameMgr.m_Option.AccountType);
		Global.AccountManager.SignOut();

		Global.NetworkMgr.ReqLogout();
		Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
	}

	/// <summary>
	/// Clears the pending flag, saves the account type as none, logs out of Facebook, clears the
	/// social link and returns to the login screen.
	/// </summary>
	public void AnsServerLogOut()
	{
		IsLogOut = false;
		Global.GameMgr.m_Option.SaveDataAccountType(EACCOUNT_TYPE.ACCOUNT_NONE, true);

		Global.FacebookMgr.RequestLogout();

		Global.GameMgr.m_Option.SaveSocialLink(EACCOUNT_TYPE.ACCOUNT_NONE, null);

		Global.GameMgr.BackToLogin(true);
	}

	#region UserService
	/// <summary>
	/// Opens the help service page for the current hero, built from its name, index and the account
	/// e-mail; it needs a hero to exist.
	/// </summary>
	public void OnServiceCenter()
	{
		if (Global.HERO == null)
		{
			return;
		}
		CWebNoticeWindow window = Global.WindowMgr.GetDynamicWindow<CWebNoticeWindow>(EWINDOW_ID.WebNoticeWindow);
		if (window != null)
		{
			string url = GlobalLocal.GetServiceUrl(GlobalLocal.ESERVICE_TYPE.SERVICE_HELP, 
				Global.HERO.ObjectIdentity.m_Name, 
				Global.HERO.ObjectIdentity.m_Idx,
				GlobalValue.EMail);

			window.Init(EWEB_TYPE.WEB_TYPE_NO_JOIN, IGlobal.DataMgr.GetInterFaceText(791), url);
		}
	}

	/// <summary>
	/// The page addresses and titles here come from localized interface text.
	/// </summary>
	public void OnCafe()
	{
		CWebNoticeWindow window = Global.WindowMgr.GetDynamicWindow<CWebNoticeWindow>(EWINDOW_ID.WebNoticeWindow);
		if (window != null)
		{
			string url = IGlobal.DataMgr.GetInterFaceText(13000);
			window.Init(EWEB_TYPE.WEB_TYPE_NO_JOIN, IGlobal.DataMgr.GetInterFaceText(792), url);
		}
	}

	public void OnNotice()
	{
		CWebNoticeWindow window = Global.WindowMgr.GetDynamicWindow<CWebNoticeWindow>(EWINDOW_ID.WebNoticeWindow);
		if (window != null)
		{
			string url = IGlobal.DataMgr.GetInterFaceText(13001);
			window.Init(EWEB_TYPE.WEB_TYPE_NO_JOIN, IGlobal.DataMgr.GetInterFaceText(790), url);
		}
	}

	public void OnFacebook()
	{
		CWebNoticeWindow window = Global.WindowMgr.GetDynamicWindow<CWebNoticeWindow>(EWINDOW_ID.WebNoticeWindow);
		if (window != null)
		{
			string url = IGlobal.DataMgr.GetInterFaceText(13100);
			window.Init(EWEB_TYPE.WEB_TYPE_NO_JOIN, IGlobal.DataMgr.GetInterFaceText(794), url);
		}
	}

	
	public void OnCoupon()
	{

	}
	#endregion

	/// <summary>
	/// Guests confirm in an extra yes/no box before the shared deletion step; Facebook, Google and
	/// GPS accounts go straight to it. Any other type does nothing.
	/// </summary>
	public void OnDestroyAccount()
	{

		switch (Global.GameMgr.m_Option.AccountType)
		{
			case EACCOUNT_TYPE.ACCOUNT_GUEST:
				{
                    Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(14901), EMSG_BOX_STYLE.MSG_BOX_STYLE_YESORNO, null,
					(b) =>
					{
						if (b)
						{
							DestoryAccountProcess();
						}
					});
				}
				break;

			case EACCOUNT_TYPE.ACCOUNT_FACEBOOK:
            case EACCOUNT_TYPE.ACCOUNT_GOOGLE:
			case EACCOUNT_TYPE.ACCOUNT_GPS:
				{
					DestoryAccountProcess();
				}
				break;
		}
	}

	/// <summary>
	/// Opens an edit-check message box. On success it shows the waiting window and asks the server
	/// to delete the user, by stored user id for guests and by account id for linked types.
	/// </summary>
	void DestoryAccountProcess()
	{
		string strTitle = IGlobal.DataMgr.GetInterFaceText(12037);

		string strConfrimText = IGlobal.DataMgr.GetInterFaceText(12039);

        string strMsg = IGlobal.DataMgr.GetInterFaceText(12079);

		Global.WindowMgr.CreateMsgBoxEditCheck(strTitle, strMsg, strConfrimText, this, delegate (bool bSucess)
		{
			if (bSucess)
			{
				Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
				switch (Global.GameMgr.m_Option.AccountType)
				{
					case EACCOUNT_TYPE.ACCOUNT_GUEST:
						{
							Global.NetworkMgr.ReqDeleteUser(Global.GameMgr.GetUserId());
						}
						break;

					case EACCOUNT_TYPE.ACCOUNT_FACEBOOK:
					case EACCOUNT_TYPE.ACCOUNT_GOOGLE:
                    case EACCOUNT_TYPE.ACCOUNT_GPS:
                    {
							Global.NetworkMgr.ReqDeleteUser(GlobalValue.AccountID);
						}
						break;
				}
			}
		}
		);
	}

	/// <summary>
	/// Clears local state after deletion: the guest user id, the account type, guide data, advice
	/// data, and character options, which are reset and saved. After the notice is closed, the
	/// application quits.
	/// </summary>
	public void AnsDestoryAccount()
	{
		EACCOUNT_TYPE et = Global.GameMgr.m_Option.AccountType;
		switch(et)
		{
			case EACCOUNT_TYPE.ACCOUNT_GUEST:
			{
				Global.GameMgr.ClearUserId();
			}
			break;
		}

        Global.GameMgr.m_Option.ClearAccountType(true);

		if(Global.GameMgr.m_GuideData != null)
		{
			Global.GameMgr.m_GuideData.Reset();
		}

		if(Global.GameMgr.m_GameConfig != null)
		{
			Global.GameMgr.m_GameConfig.m_CharacterOption.SetDefault();
			Global.GameMgr.m_GameConfig.m_CharacterOption.Save();
		}

		if(Global.GameMgr.m_AdviceData != null)
		{
			Global.GameMgr.m_AdviceData.ReSet();
		}

		Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12046), EMSG_BOX_STYLE.MSG_BOX_STYLE_OK, this, (bool bSucess) =>
		{
			Global.GameMgr.AppliactionQuit();
		}
		);
	}

	/// <summary>
	/// Turning push on only changes the option and restores the night-push row; the server hears of
	/// it when the window is destroyed.
	/// </summary>
	public void OnPushAlramON()
	{
		Global.GameMgr.m_Option.UseGCM = true;
		m_NightPushAlram.color = new Color(1, 1, 1, 1);
		m_EnableNightPushAlramON.enabled = true;
		m_EnableNightPushAlramOFF.enabled = true;
		m_EnableNightPushAlramONBtn.enabled = true;
		m_EnableNightPushAlramOFFBtn.enabled = true;

	}

	/// <summary>
	/// Turning push off also resets NightPush to 0, forces the night-push toggle to off, dims the
	/// row to half alpha and disables its controls.
	/// </summary>
	public void OnPushAlramOFF()
	{
		Global.GameMgr.m_Option.UseGCM = false;
		Global.GameMgr.m_Option.NightPush = 0;

		if(! m_EnableNightPushAlramOFF.value )
		{
		    m_EnableNightPushAlramOFF.value = true;
		}

		m_NightPushAlram.color = new Color(1, 1, 1, 0.5f);
		m_EnableNightPushAlramON.enabled = false;
		m_EnableNightPushAlramOFF.enabled = false;
		m_EnableNightPushAlramONBtn.enabled = false;
		m_EnableNightPushAlramOFFBtn.enabled = false;

	}

	/// <summary>
	/// Shows a notice, stores night push as 2 and saves it at once through SaveDataUseGCM with the
	/// current UseGCM value.
	/// </summary>
	public void OnNightPushAlramON()
	{
		//확인 메시지
		Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12084),
			EMSG_BOX_STYLE.MSG_BOX_STYLE_OK, this, null);

		Global.GameMgr.m_Option.NightPush = 2;
		Global.GameMgr.m_Option.SaveDataUseGCM(Global.GameMgr.m_Option.UseGCM, true);
	}

	/// <summary>
	/// Shows a notice, stores night push as 1 and saves it the same way.
	/// </summary>
	public void OnNightPushAlramOFF()
	{
		//확인 메시지
		Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12085),
			EMSG_BOX_STYLE.MSG_BOX_STYLE_OK, this, null);

		Global.GameMgr.m_Option.NightPush = 1;
		Global.GameMgr.m_Option.SaveDataUseGCM(Global.GameMgr.m_Option.UseGCM, true);
	}

	/// <summary>
	/// View-time changes are saved, and the right-top window refreshed, in OnDestroy.
	/// </summary>
	public void OnViewTimeNetwrokON()
	{
		if (!Global.GameMgr.m_Option.ViewTimeNetwork)
		{
			Global.GameMgr.m_Option.ViewTimeNetwork = true;
			m_ChangeViewTimeNetwork = true;
		}
	}

	public void OnViewTimeNetwrokOFF()
	{
		if (Global.GameMgr.m_Option.ViewTimeNetwork)
		{
			Global.GameMgr.m_Option.ViewTimeNetwork = false;
			m_ChangeViewTimeNetwork = true;
		}
	}

	public void OnGPGSAchievementsBtn()
	{
		Global.GPG.OpenUIAchievement();
	}

	public void OnGPGSLeaderboard()
	{
		Global.GPG.OpenUILeaderboard();
	}

	#region Input
	public void OnTabInput()
	{
		if (m_eTabKind == EGAMEOPTION_TAB_KIND.INPUT_TAB_KIND)
		{
			return;
		}

		SetTab(EGAMEOPTION_TAB_KIND.INPUT_TAB_KIND);

		// Fills the input toggles from the options. An unknown input system returns before the
		// target-button and map-touch toggles are filled.
		switch(Global.GameMgr.m_Option.InputSystem)
		{
			case EINPUT_SYSTEM.Joystick:
				m_JoystickModeON.value = true;
				break;
			case EINPUT_SYSTEM.Touch:
				m_JoystickModeOFF.value = true;
				break;
			default:
				return;
		}

		if(Global.GameMgr.m_Option.EnableTargetButton)
		{
			m_EnableTargetButtonON.value = true;
		}
		else
		{
			m_EnableTargetButtonOFF.value = true;
		}

		if(Global.GameMgr.m_Option.EnableMapTouchMove)
		{
			m_EnableMapTouchMoveON.value = true;
		}
		else
		{
			m_EnableMapTouchMoveOFF.value = true;
		}
	}

	/// <summary>
	/// The input handlers change only differing values and set m_ChangeInputSystem, which OnDestroy
	/// turns into SaveDataInput.
	/// </summary>
	public void OnJoystickModeON()
	{		
		if(Global.GameMgr.m_Option.InputSystem != EINPUT_SYSTEM.Joystick)
		{
			m_ChangeInputSystem = true;
			Global.GameMgr.m_Option.InputSystem = EINPUT_SYSTEM.Joystick;
		}
	}

	public void OnJoystickModeOFF()
	{
		if(Global.GameMgr.m_Option.InputSystem != EINPUT_SYSTEM.Touch)
		{
			m_ChangeInputSystem = true;
			Global.GameMgr.m_Option.InputSystem = EINPUT_SYSTEM.Touch;
		}
	}

	public void OnEnableTargetButtonON()
	{
		if(Global.GameMgr.m_Option.EnableTargetButton == false)
		{
			Global.GameMgr.m_Option.EnableTargetButton = true;
			m_ChangeInputSystem = true;
		}
	}

	public void OnEnableTargetButtonOFF()
	{
		if(Global.GameMgr.m_Option.EnableTargetButton)
		{
			Global.GameMgr.m_Option.EnableTargetButton = false;
			m_ChangeInputSystem = true;
		}
	}

	public void OnEnableMapTouchMoveON()
	{
		if(Global.GameMgr.m_Option.EnableMapTouchMove == false)
		{
			Global.GameMgr.m_Option.EnableMapTouchMove = true;
			m_ChangeInputSystem = true;
			
		}
	}

	public void OnEnableMapTouchMoveOFF()
	{
		if(Global.GameMgr.m_Option.EnableMapTouchMove)
		{
			Global.GameMgr.m_Option.EnableMapTouchMove = false;
			m_ChangeInputSystem = true;
		}
	}
	#endregion Input

	#region Restore
	/// <summary>
	/// Does nothing when restore is disabled. Otherwise it shows the restore tab with a
	/// store-specific localized text; an unknown store logs and leaves the text unchanged.
	/// </summary>
	public void OnTabRestore()
	{
		if (!GlobalLocal.UseRestore)
		{
			return;
		}

		if (m_eTabKind == EGAMEOPTION_TAB_KIND.RESTORE_TAB_KIND)
		{
			return;
		}

		SetTab(EGAMEOPTION_TAB_KIND.RESTORE_TAB_KIND);

		uint Text = 0;

		switch(Global.GameMgr.m_StoreType)
		{
			case EPAYMENT_STORE.CAFEBAZZAR:
			{
				Text = 12072;
			}
			break;
			case EPAYMENT_STORE.ONE_STORE:
			{
				Text = 12073;
			}
			break;
			case EPAYMENT_STORE.APP_STORE:
			{
				Text = 12074;
			}
			break;
			case EPAYMENT_STORE.GOOGLE_PLAY_INAPP:
			{
				Text = 12148;
			}
			break;

			default:
			{
				Debug.LogError("Out of Range... store");
				return;
			}
		}

		m_StoreType.text = IGlobal.DataMgr.GetInterFaceText(Text);
	}

	public void OnRestore()
	{
		Global.IAPManager.PaymentRestore();
	}

	/// <summary>
	/// Opens the payment service page for the current hero, built from its name, index and the
	/// account e-mail.
	/// </summary>
	public void OnServiceCenterPayment()
	{
		if (Global.HERO == null)
		{
			return;
		}
		CWebNoticeWindow window = Global.WindowMgr.GetDynamicWindow<CWebNoticeWindow>(EWINDOW_ID.WebNoticeWindow);
		if (window != null)
		{
			string url = GlobalLocal.GetServiceUrl(GlobalLocal.ESERVICE_TYPE.SERVICE_PAYMENT, 
				Global.HERO.ObjectIdentity.m_Name, 
				Global.HERO.ObjectIdentity.m_Idx, 
				GlobalValue.EMail);

			window.Init(EWEB_TYPE.WEB_TYPE_NO_JOIN, IGlobal.DataMgr.GetInterFaceText(791), url);
		}
	}
	#endregion

	#region GameOptionPaymentLog

	/// <summary>
	/// Resets paging and withdrawal state, empties the grid, then requests the first page (cursor
	/// 0) behind the waiting window.
	/// </summary>
	public void OnTabPaymentLog()
	{
		if (!GlobalLocal.UsePaymentLog)
		{
			return;
		}

		if (m_eTabKind == EGAMEOPTION_TAB_KIND.PAYMENTLOG_TAB_KIND)
		{
			return;
		}

		_mbPaymentLogLastPage = false;
		_bReqWithdrawState = false;
		m_LastPaymentIdx = 0;
		_mReqWithdrawIdx = 0;
		m_PaymentLogGrid.ClearItem(true);

		SetTab(EGAMEOPTION_TAB_KIND.PAYMENTLOG_TAB_KIND);
		Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
		Global.NetworkMgr.ReqPaymentLogList(0);
	}

	/// <summary>
	/// Adds one server page to the grid, ignoring it if the payment-log tab is no longer shown. A
	/// null page or one shorter than PageSize marks the last page: with PageSize 20, a page of 7
	/// entries ends paging. The last entry's Idx becomes the cursor for the next request.
	/// </summary>
	public void AddPaymentLog(PAYMENTLOG[] PaymentLog, UInt16 PageSize)
	{
		if (m_eTabKind != EGAMEOPTION_TAB_KIND.PAYMENTLOG_TAB_KIND)
		{
			return;
		}
		if (PaymentLog == null)
		{
			_mbPaymentLogLastPage = true;
			return;
		}

		if (PaymentLog.Length < PageSize)
		{
			_mbPaymentLogLastPage = true;
		}

		for (int i = 0; i < PaymentLog.Length; i++)
		{
			CPaymentLogCellData CellData = new CPaymentLogCellData();
			CellData.m_PaymentLog = PaymentLog[i];
			CellData.m_Win = this;
			m_PaymentLogGrid.AddItem(CellData, false);
		}

		m_PaymentLogGrid.UpdateAllCellData();

		if (PaymentLog.Length > 0)
		{
			m_LastPaymentIdx = PaymentLog[PaymentLog.Length - 1].Idx;
		}
	}

	/// <summary>
	/// When the grid has entries and the scrollbar reaches its end, requests the next page from the
	/// last Idx, unless the last page has arrived or the CASH network lock is held.
	/// </summary>
	public void OnScrollValueChange()
	{
		if (m_PaymentLogGrid.MaxCellData > 0)
		{
			//스크롤바의 끝에 왔을때 계속요청

			if (1.0f <= m_PaymentLogScroll.value && !_mbPaymentLogLastPage)
			{
				if (!Global.NetworkMgr.IsNetLock(ENET_LOCK.CASH))
				{
					Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
					Global.NetworkMgr.ReqPaymentLogList(m_LastPaymentIdx);
				}
			}

		}
	}


	/// <summary>
	/// Does nothing while the CASH lock is held. If the entry belongs to the current hero, its
	/// withdrawal is requested and its Idx remembered; otherwise character info for CharIdx is
	/// requested instead. The pending state is set in both cases.
	/// </summary>
	public void ReqOnWithdrawPayment(ulong Idx, ulong CharIdx)
	{
		if (Global.NetworkMgr.IsNetLock(ENET_LOCK.CASH))
		{
			return;
		}
		//환급신청
		_bReqWithdrawState = true;

		if (Global.HERO.ObjectIdentity.m_Idx == CharIdx)
		{
			Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
			_mReqWithdrawIdx = Idx;
			Global.NetworkMgr.ReqWithdrawPayment(_mReqWithdrawIdx);
		}
		else
		{
			Global.NetworkMgr.ReqViewCharacterInfo(CharIdx);
		}
	}

	/// <summary>
	/// Marks the pending entry's state as 1, redraws the grid and clears the pending Idx and state.
	/// On the Google Play store it then offers to open the payment service page.
	/// </summary>
	public void UpdateWithdrawState()
	{
		if (_mReqWithdrawIdx == 0)
		{
			return;
		}

		for (int i = 0; i < m_PaymentLogGrid.MaxCellData; i++)
		{
			CPaymentLogCellData CellData = m_PaymentLogGrid.GetCellData(i) as CPaymentLogCellData;
			if (CellData.m_PaymentLog.Idx == _mReqWithdrawIdx)
			{
				CellData.m_PaymentLog.State = 1;
				break;
			}
		}
		m_PaymentLogGrid.UpdateAllCellData();
		_mReqWithdrawIdx = 0;
		_bReqWithdrawState = false;

		//구글인 경우 웹으로 왼전히 취소해 달라고 얻어야 한다.
		if (Global.GameMgr != null && Global.GameMgr.m_StoreType == EPAYMENT_STORE.GOOGLE_PLAY_INAPP)
		{
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12152), EMSG_BOX_STYLE.MSG_BOX_STYLE_YESORNO, this,
					(bool bResult) =>
					{
						if (bResult)
						{
							OnServiceCenterPayment();
						}
					});
		}


	}

	/// <summary>
	/// Sets the pending Idx without sending a request, so a later UpdateWithdrawState marks that
	/// entry.
	/// </summary>
	public void SetWithdrawIdx(ulong Idx)
	{
		_mReqWithdrawIdx = Idx;
	}

	/// <summary>
	/// Only a value of 0 shows the yes/no box that leads to the payment-cancel page; the withdrawal
	/// state is cleared either way.
	/// </summary>
	public void SetWithdrawErrMsg(Byte bCharacter)
	{
		if (bCharacter == 0)
		{
			string contents = string.Empty;
			    contents = string.Format(IGlobal.DataMgr.GetInterFaceText(12120));

			CMsgBox cMsgBox = Global.WindowMgr.CreateMsgBox(contents, EMSG_BOX_STYLE.MSG_BOX_STYLE_YESORNO, this,
					(bool bResult) =>
					{
						if (bResult)
						{
							OnServiceCenterforPayMent();
						}
					});
            cMsgBox.ResizeHeight();
        }
		_bReqWithdrawState = false;
	}

	/// <summary>
	/// Shows a notice formatted with the given character name and clears the withdrawal state.
	/// </summary>
	public void SetWithdrawErrMsg(string szCharacterName)
	{
		string contents = string.Format(IGlobal.DataMgr.GetInterFaceText(12121), szCharacterName);
		Global.WindowMgr.CreateMsgBox(contents, EMSG_BOX_STYLE.MSG_BOX_STYLE_OK, this, null);
		_bReqWithdrawState = false;
	}

	public void WithdrawComplete()
	{
		Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12125), EMSG_BOX_STYLE.MSG_BOX_STYLE_OK, this, null);
	}

	/// <summary>
	/// Opens the payment-cancel service page, titled with the hero's name; it needs a hero.
	/// </summary>
	void OnServiceCenterforPayMent()
	{
		if (Global.HERO == null)
		{
			return;
		}
		CWebNoticeWindow window = Global.WindowMgr.GetDynamicWindow<CWebNoticeWindow>(EWINDOW_ID.WebNoticeWindow);
		if (window != null)
		{
			string url = GlobalLocal.GetServiceUrl(GlobalLocal.ESERVICE_TYPE.SERVICE_PAYMENT_CANCEL,
				Global.HERO.ObjectIdentity.m_Name,
				Global.HERO.ObjectIdentity.m_Idx,
				GlobalValue.EMail);

			string strTitle = string.Format(IGlobal.DataMgr.GetInterFaceText(12115), Global.HERO.ObjectIdentity.m_Name);
			window.Init(EWEB_TYPE.WEB_TYPE_NO_JOIN, strTitle, url);
		}
	}
	#endregion GameOptionPaymentLog

	/// <summary>
	/// Fills the resolution popup only once, since any existing items cause an early return. A
	/// ResolutionIdx of -1, or no screen sizes, hides the popup. Each size becomes a "w X h" entry,
	/// and the entry whose position equals ResolutionIdx is selected and shown.
	/// </summary>
	private void UpdateResolution()
	{
		if(m_Resolution.items.Count > 0)
			return;

		if(Global.GameMgr.m_Option.ResolutionIdx == -1)
		{
			m_Resolution.gameObject.SetActive(false);
		}

		// get available screen sizes
		List<SGameOption.ScreenSize> sizes = Global.GameMgr.m_Option.GetScreenSizeFromAndroid();
		if (sizes == null)
		{
			m_Resolution.gameObject.SetActive(false);
		}
		else
		{
			// get target index
			var ridx = Global.GameMgr.m_Option.ResolutionIdx;

			for (int i = 0; i < sizes.Count; i++)
			{
				// get resolution
				var name = string.Format("{0} X {1}", sizes[i].w, sizes[i].h);

				// set items
				m_Resolution.AddItem(name);

				// set selected item
				if(ridx == i)
				{
					m_Resolution.value = name;
					m_ResolutionSelect.text = name;
				}
			}
		}
	}

	/// <summary>
	/// Ignored when resolution is unavailable (-1). The new index is the selected text's position
	/// in the popup items, so it lines up with the size list used to fill them. A change is saved
	/// by OnDestroy.
	/// </summary>
	public void OnResolutionChange()
	{
		if(Global.GameMgr.m_Option.ResolutionIdx == -1)
			return;

		m_ResolutionSelect.text = m_Resolution.value;
		int newRidx = m_Resolution.items.IndexOf(m_Resolution.value);
		
		if (Global.GameMgr.m_Option.ResolutionIdx != newRidx)
		{
			Global.GameMgr.m_Option.ResolutionIdx = newRidx;
			m_ChangeResolution = true;
		}
	}
}
