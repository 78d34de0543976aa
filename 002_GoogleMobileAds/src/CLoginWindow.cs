/*
 * Runs the login title screen: logo animation, patch check, preloading of asset bundles and data,
 * and the start of sign-in and the server connection. InitWindow resets the screen and finds the
 * CPatch component. Start then runs StartLogo, which plays a logo sequence picked by
 * GlobalLocal.LogoType and ends in InitGame. From there control goes through optional language
 * selection to InitPatch, which either hands off to the patch component or calls EnableLoginGUI
 * directly. EnableLoginGUI chains bundle preloading, data loading and parts loading before showing
 * the start button. The start button leads to the account sign-in window, and a successful sign-in
 * reaches EntryServerConnect, which connects while holding the LOGIN net lock.
 */
using UnityEngine;
using PacketDataDef;
using System;
using System.Collections;
using System.Collections.Generic;


public class CLoginWindow : CWindow
{
	public GameObject 	m_WindowBack;
	public TweenColor 	m_Logo1;
	public TweenColor 	m_Logo1Back;
	public TweenColor[] m_Logo2;
	public TweenColor	m_Logo2Back;

	public UILabel 	m_LabelVersion;	
	public UILabel 	m_LabelInformation;
	public UISprite	m_Down;
	public UILabel	m_DownloadBarText;
	public UISlider	m_DownloadBar;
	public GameObject	m_Login;
	public GameObject[]	m_GameRatingSprite;
	public UIButton		m_GameStartBtn;
	public UILabel		m_GameStartLabel;
	public GameObject[]	m_Title;

	CPatch	m_Patch;

	// Use this for initialization
	protected override void InitWindow()
	{
		// Registers this window with the window manager first, so code that reaches it through
		// Global.WindowMgr.LoginWindow finds it during the rest of startup.
		Global.WindowMgr.LoginWindow			= this;
		for(int i = 0 ; i < m_GameRatingSprite.Length; ++i)
		{
			m_GameRatingSprite[i].SetActive( false );
		}
		// At most one rating sprite is shown, and only when rating display is on and GameRatingId
		// is a valid index; otherwise every sprite stays hidden.
		if (GlobalLocal.GameRating == true && 0 <= GlobalLocal.GameRatingId && GlobalLocal.GameRatingId < m_GameRatingSprite.Length)
		{
			m_GameRatingSprite[GlobalLocal.GameRatingId].SetActive(true);
		}
		// Only the title at LoginTitleIdx is left active; if that index is outside the array, all
		// titles end up hidden.
		for(int i = 0 ; i < m_Title.Length; ++i)		// 타이틀 설정
		{
			if (GlobalLocal.LoginTitleIdx == i)
			{
				if (false == m_Title[i].activeSelf)
					m_Title[i].SetActive(true);
			}
			else
			{
				if (true == m_Title[i].activeSelf)
					m_Title[i].SetActive(false);
			}
		}

		// The tweens are disabled here so none of them plays until Co_UpdateInput enables it at
		// its point in the sequence.
		if(m_Logo1.enabled)
		{
			m_Logo1.enabled = false;
		}

		if(m_Logo1Back.enabled)
		{
			m_Logo1Back.enabled = false;
		}

		for(int i = 0 ; i < m_Logo2.Length; ++i)
		{
			if(m_Logo2[i].enabled)
			{
				m_Logo2[i].enabled = false;
			}
		}

		if(m_Logo2Back.enabled)
		{
			m_Logo2Back.enabled = false;
		}

		if(m_Login.gameObject.activeSelf)
		{
			m_Login.SetActive(false);
		}

		if(m_Patch == null)
		{
			// The patch component is found by the scene object name; if it is absent, m_Patch
			// stays null and InitPatch later goes straight to EnableLoginGUI.
			GameObject _obj = GameObject.Find("PatchSystem");
			if(_obj != null)
			{
				m_Patch = _obj.GetComponent<CPatch>();

			}
			else
			{
				Debug.LogError("PatchSystem null");
			}
		}

		m_Down.gameObject.SetActive(false);

		// Depth 0 while logos and patching run; EnableLoginGUI raises it to 3 once loading
		// finishes.
		SetMainCameraDepth(false);

	}
	// Use this for initialization
	protected override void Start () 
	{
		if(m_Patch != null)
		{
			m_LabelVersion.text = GlobalLocal.GetBuildVer(Global.GameMgr.m_StoreType, m_Patch.m_ConnectPatchServerType, m_Patch.m_AppVersion, BuildNumber.Version, m_Patch.m_InspectionPass);
		}
		else
		{
			// Without a patch component, the version label is built from fixed defaults: OLD
			// server type, app version 0 and inspection not passed.
			m_LabelVersion.text = GlobalLocal.GetBuildVer(Global.GameMgr.m_StoreType, ECONNECT_PATCH_SERVER_TYPE.OLD, 0, BuildNumber.Version, false);
		}
		
		StartLogo();
	}

	void StartLogo()
	{
		// When data is already loaded, the logo backgrounds are hidden so the logo screen does not
		// appear again.
		if (IGlobal.DataMgr.m_bIsLoad)
		{
			m_Logo1Back.gameObject.SetActive(false);
			m_Logo2Back.gameObject.SetActive(false);
		}

		if (Global.GameMgr.IsBackLoginWebView)
		{
			// Passing false opens the notice as PATCH_X and keeps the patch component, unlike the
			// default call, which destroys it.
			EnableWebNoticeGUI(false);
		}
		Global.GameMgr.IsBackLogin = false;

		// With the logo hidden, only the login button is shown; this path returns without calling
		// InitGame, so no patch or preload starts from here.
		if(Global.GameMgr.IsHideLogo == true)
		{
			if(m_Login.gameObject.activeSelf == false)
			{
				//--GUI설정
				SetLoginBtn(true);
			}
			
			return ;
		}

		// Logo2 entries 1 and 2 are locale variants and exactly one of them is shown, so m_Logo2
		// needs at least three entries.
		switch(GlobalLocal.Loacle)
		{
		case ELOCAL.Arabia_EN :
		case ELOCAL.Arabia_KO :
		case ELOCAL.Colombia_EN :
		case ELOCAL.Colombia_KO :
			GlobalUtill.GameObjectActive( m_Logo2[1].gameObject, false );
			GlobalUtill.GameObjectActive( m_Logo2[2].gameObject, true );
			break;

		default :
			GlobalUtill.GameObjectActive( m_Logo2[1].gameObject, true );
			GlobalUtill.GameObjectActive( m_Logo2[2].gameObject, false );
			break;
		}

		switch( GlobalLocal.LogoType )
		{
		case ELOGO_TYPE.Non :
			{
				m_Logo1Back.gameObject.SetActive( false );
				m_Logo2Back.gameObject.SetActive( false );

				// With no logo, the game flow starts at once; the other two types reach InitGame
				// only at the end of Co_UpdateInput.
				InitGame();

				break;
			}
		case ELOGO_TYPE.RalreVo :
			{
				m_Logo1Back.gameObject.SetActive( false );
				m_Logo2Back.gameObject.SetActive( true );

				StartCoroutine( "Co_UpdateInput" );

				break;
			}
		case ELOGO_TYPE.Sniper :
			{
				m_Logo1Back.gameObject.SetActive( true );
				m_Logo2Back.gameObject.SetActive( true );

				StartCoroutine( "Co_UpdateInput" );

				break;
			}
		}
	}

	void OnDestroy()
	{
	}

	/// <summary>
	/// Plays the logo tweens in order by enabling each tween, waiting its duration and then
	/// disabling it, and calls InitGame at the end. For Sniper with every duration at 1 s, the
	/// total wait is 3 + 1 + 1 + 1.5 + 1 + 1 = 8.5 s before InitGame.
	/// </summary>
	IEnumerator Co_UpdateInput()
	{
		yield return new WaitForSeconds( 3.0f );

		switch( GlobalLocal.LogoType )
		{
		case ELOGO_TYPE.Non :
		{
			break;
		}
		case ELOGO_TYPE.RalreVo :
		{
			for(int i = 0 ; i < m_Logo2.Length; ++i)
			{
				m_Logo2[i].enabled = true;
			}

			m_Logo2Back.enabled = true;

			// All Logo2 tweens are timed by the first one's duration, so they are expected to
			// share a length.
			yield return new WaitForSeconds( m_Logo2[0].duration );

			for(int i = 0 ; i < m_Logo2.Length; ++i)
			{
				m_Logo2[i].enabled = false;
			}

			yield return new WaitForSeconds( m_Logo2Back.duration );

			m_Logo2Back.gameObject.SetActive( false );

			InitGame();

			break;
		}
		case ELOGO_TYPE.Sniper :
		{
			m_Logo1.enabled = true;
			m_Logo1Back.enabled = true;

			yield return new WaitForSeconds( m_Logo1.duration );

			m_Logo1.enabled = false;

			yield return new WaitForSeconds( m_Logo1Back.duration );

			m_Logo1Back.gameObject.SetActive( false );

			yield return new WaitForSeconds(1.5f);

			for(int i = 0 ; i < m_Logo2.Length; ++i)
			{
				m_Logo2[i].enabled = true;
			}

			m_Logo2Back.enabled = true;

			yield return new WaitForSeconds( m_Logo2[0].duration );

			for(int i = 0 ; i < m_Logo2.Length; ++i)
			{
				m_Logo2[i].enabled = false;
			}

			yield return new WaitForSeconds( m_Logo2Back.duration );

			m_Logo2Back.gameObject.SetActive( false );

			InitGame();

			break;
		}
		}
	}

	void InitGame()
	{
		// When a language still has to be chosen, patching waits for the language window's
		// callback (LanguageSelectBack); otherwise it starts right away.
		if (GlobalLocal.UseSelectLanguage && GlobalLocal.IsNotSelect)
		{
			CLanguageSelectWindow langlSelectWin = Global.WindowMgr.GetDynamicWindow<CLanguageSelectWindow>(EWINDOW_ID.LanguageSelectWindow);
			if (langlSelectWin != null)
			{
				langlSelectWin.SetCallBack(LanguageSelectBack);
			}
		}
		else
		{
			InitPatch();	
		}
	}

	void LanguageSelectBack(bool arg_bool)
	{
		InitPatch();
	}

	void InitPatch()
	{
		// A null m_Patch, either never found or destroyed by EnableWebNoticeGUI, skips patching
		// and goes directly to preloading and the login GUI.
		if(m_Patch == null)
		{
			EnableLoginGUI();
			return;
		}

		m_Patch.ConnectPatch();
	}

	/// <summary>
	/// bStart true opens the notice with type NONE and destroys the patch component, so any later
	/// InitPatch skips patching. bStart false opens it as PATCH_X and leaves the patch in place.
	/// </summary>
	public void EnableWebNoticeGUI(bool bStart = true)
	{
		//다이나믹윈도우 방식으로 변경
		CWebNoticeWindow _win = Global.WindowMgr.GetDynamicWindow<CWebNoticeWindow> (EWINDOW_ID.WebNoticeWindow);
		if (_win != null) 
		{
			EWEB_TYPE _eObjType = EWEB_TYPE.NONE;
			if( !bStart )
			{
				_eObjType = EWEB_TYPE.PATCH_X;
			}
			_win.Init( _eObjType , IGlobal.DataMgr.GetPatchText( 200 ), Global.GameMgr.URL );
		}

		// Patch Object를 Destory하여 실행이 되지 않도록 함
		if( bStart )
		{
			// 전체 공지사항으로 Back지금
			Destroy( m_Patch );
			m_Patch = null;
		}
	}

	void SetLoginBtn(bool bSet)
	{
		if(bSet == true)
		{
			m_Login.SetActive(true);

			// The start label text is set every time the panel is shown.
			m_GameStartLabel.text = IGlobal.DataMgr.GetPatchText( 104 );
		}
		else
		{
			m_Login.SetActive(false);
		}
	}

	/// <summary>
	/// Each stage starts only in the completion callback of the previous one: bundle preload, then
	/// DataMgr.LoadAsset, then LoadAllParts, then the GUI is shown. The waiting window stays up for
	/// the whole chain.
	/// </summary>
	public void EnableLoginGUI()
	{
		Global.WindowMgr.WaitingWindow.SetActiveWindow( true );
		
		PreloadAssetBundleSetDefault( ( System.Action )
		                             ( ( ) =>
		  {
			IGlobal.DataMgr.LoadAsset( (System.Action) ( ( ) =>
                                                               {
                Global.ObjectParts.LoadAllParts( ( System.Action ) ( ( ) =>
                {
                    IGlobal.DestroyLoadCounter( );

                    Global.FieldMoveMgr.Init( );

                    SetLoginBtn( true );
                    SetMainCameraDepth( true );

                    Global.WindowMgr.WaitingWindow.SetActiveWindow( false );

                    // 타이틀 페이지에서 이어하기와 신규 시작하기 선택 TOS 창으로 들어가도록 수정
                    // 최초 로그인으로 오는 클라이언트에서 TOS 윈도우 호출
                    if( Global.GameMgr.m_Option.AccountType == EACCOUNT_TYPE.ACCOUNT_NONE &&
                        GlobalLocal.IsOpenFirstTOSWin == true )
                    {
                        Global.WindowMgr.GetDynamicWindow<CTOSWindow>( EWINDOW_ID.TOSWindow );
                    }

                } ) );
            } ) );
        } ) );
	}

	/// <summary>
	/// A null result counts as a successful load; any non-null result is treated as a failure that
	/// ends the app after the message box. For example, at 3 of 10 loads, 30 is passed into the
	/// progress text format.
	/// </summary>
	public void CallbackEndLoadPreload(UnityEngine.Object res)
	{
		if ( res == null )
		{
			IGlobal.LoadCounter.CurLoadCnt++;

			m_LabelInformation.text = string.Format( IGlobal.DataMgr.GetPatchText( 20000 ), ( IGlobal.LoadCounter.CurLoadCnt * 100.0f / IGlobal.LoadCounter.LoadCntMax ) );

			// Complete is cleared after it is invoked, so the continuation runs once even if more
			// callbacks arrive after the count reaches its maximum.
			if ( IGlobal.LoadCounter.CurLoadCnt >= IGlobal.LoadCounter.LoadCntMax)
			{
				if (IGlobal.LoadCounter.Complete != null)
				{
					IGlobal.LoadCounter.Complete( );
					IGlobal.LoadCounter.Complete = null;
					m_LabelInformation.gameObject.SetActive( false );
				}
			}
		}
		else
		{
			Global.WindowMgr.WaitingWindow.Stop(0);
			// Any answer to this box quits the application; the result flag is ignored.
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetPatchText(10006), EMSG_BOX_STYLE.OK, null
			                              , (bool bResult ) =>
			                              {
				Global.GameMgr.AppliactionQuit();
			} );
		}
	}

	public void CallbackEndLoadPreload_DynamicDataBundle( UnityEngine.Object res )
	{
		// Counts this load like the others; the dynamic text is loaded only when the bundle loaded
		// successfully.
		CallbackEndLoadPreload( res );

		if( res == null )
		{
			IGlobal.DataMgr.LoadAssetDynamicText_All( );
		}
	}

	public void PreloadAssetBundleSetDefault( System.Action EndPreload )
	{
		m_LabelInformation.gameObject.SetActive( true );

		IGlobal.LoadCounter.CurLoadCnt = 0;
		// The maximum of 10 matches the ten LoadSetCache calls below; adding or removing a bundle
		// needs this number changed too, or Complete fires early or never fires.
		IGlobal.LoadCounter.LoadCntMax = 10;

		// Complete is set before the loads are issued, so the callback that reaches the maximum
		// finds it set.
		IGlobal.LoadCounter.Complete = EndPreload;

		IGlobal.AssetBundleMgr.LoadSetCache(GlobalValue.g_CommonMaterialEffectName, null, CallbackEndLoadPreload);
		IGlobal.AssetBundleMgr.LoadSetCache("parts_dm.unity3d", null, CallbackEndLoadPreload);
		IGlobal.AssetBundleMgr.LoadSetCache("parts_dw.unity3d", null, CallbackEndLoadPreload);
		IGlobal.AssetBundleMgr.LoadSetCache("parts_em.unity3d", null, CallbackEndLoadPreload);
		IGlobal.AssetBundleMgr.LoadSetCache("parts_ew.unity3d", null, CallbackEndLoadPreload);
		IGlobal.AssetBundleMgr.LoadSetCache("parts_hm.unity3d", null, CallbackEndLoadPreload);
		IGlobal.AssetBundleMgr.LoadSetCache("parts_hw.unity3d", null, CallbackEndLoadPreload);
		IGlobal.AssetBundleMgr.LoadSetCache(GlobalValue.g_CommonDataBundleName, null, CallbackEndLoadPreload);
		IGlobal.AssetBundleMgr.LoadSetCache(GlobalValue.DataBundleName, null, CallbackEndLoadPreload);
		IGlobal.AssetBundleMgr.LoadSetCache(GlobalValue.DynamicDataBundleName, null, CallbackEndLoadPreload_DynamicDataBundle);
	}

	public void SetMainCameraDepth(bool b)
	{
		// Does nothing when there is no main camera.
		if (Camera.main != null)
		{
			if(b == true)
			{
				Camera.main.depth = 3.0f;
				
			}
			else
			{
				Camera.main.depth = 0.0f;
			}
		}
	}

	public void SetPatch(bool bActive)
	{
		CWebNoticeWindow _win = null;
		if(bActive)
		{
			// 패치버튼 클릭시 다이나믹으로 변경
			_win = Global.WindowMgr.GetDynamicWindow<CWebNoticeWindow> (EWINDOW_ID.WebNoticeWindow);
			if (_win != null) 
			{
				if (bActive == true) {
					EWEB_TYPE _eObj = EWEB_TYPE.GAME;
					_win.Init (_eObj, null, Global.GameMgr.DownView);
				}
			}
		}
		else
		{
			// Closing only looks up an already active notice window and does not create one.
			_win = Global.WindowMgr.GetActiveWindow<CWebNoticeWindow> (EWINDOW_ID.WebNoticeWindow);
			if (_win != null)
			{
				_win.CloseWebView (true);
			}
		}
	}

	public void SetLoginBtnLock(bool bLock)
	{
		// The start button is hidden while it is locked, which blocks a second click until
		// EntryServerConnect reports a failed sign-in.
		m_GameStartBtn.gameObject.SetActive(!bLock);
	}

	public void OnGameStartBtnClick()
	{
		if( Global.GameMgr == null )
		{
			return ;
		}

		SetLoginBtnLock( true );

		// 공용 로그인시 계정 선택창
		CSelectLoginWindow _win = Global.WindowMgr.GetDynamicWindow<CSelectLoginWindow>(EWINDOW_ID.SelectLoginWindow);
		if(_win != null)
		{
			_win.SetSignInCallBack(EntryServerConnect);

			// 이미 최초로그인이 완료 되었다면 함수 호출시 바로 실행 함
			if( Global.GameMgr.m_Option.AccountType != EACCOUNT_TYPE.ACCOUNT_NONE )
			{
				_win.StartSignOut = false;
				_win.SetActiveUI( false );

				// 로그인 실행
				_win.SignInProcess( Global.GameMgr.m_Option.AccountType );
			}
			else
			{
				_win.StartSignOut = true;
				_win.SetLoginBtn( true );
				_win.SetActiveUI( true );
			}
		}
	}
	
	void EntryServerConnect(bool bSignIn , EACCOUNT_TYPE Type )
	{
		Global.AccountManager.AccLog( "EntryServerConnect - " + bSignIn );

		// A failed or cancelled sign-in re-shows the start button so the player can try again.
		if( bSignIn == false )
		{
			SetLoginBtnLock( false );

			return ;
		}


		if( Global.GameMgr.m_Option.AccountType != Type )
		{
			// Stores the account type used, so the next start-button click signs in directly with
			// it.
			Global.GameMgr.m_Option.SaveDataAccountType( Type , true );
		}

		// If a login connection is already in progress, this call returns without connecting
		// again.
		if( Global.NetworkMgr.IsNetLock( ENET_LOCK.LOGIN ) == true )
		{
			return ;
		}

		Global.WindowMgr.WaitingWindow.Play( true , true , false , null );

		// ip와 port를 빌드시마다 정보를 배포해줌 특정 서버군으로 강임하기 위해서 
		SConnectServerInfo _Info = Global.GameMgr.GetIPAndPort();

		// NetLock
		Global.NetworkMgr.NetLock( ENET_LOCK.LOGIN );

		// 접속
		Global.NetworkMgr.Connect( (ushort)_Info.Port, _Info.Ip );

	}
}
