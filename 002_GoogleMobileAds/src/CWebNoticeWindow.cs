/*
 * Hosts a native web view for one of four page types set by Init: login, roulette, emblem notice
 * and cash-shop info. Init stores the type, title and URL, toggles the backdrop and activates the
 * window. Start then opens the URL, with margins scaled from a 1280x720 layout. For emblem
 * notices, isPopupOpen ensures the display-stack entry is pushed once and popped once.
 * CloseWebView restores the login screen state for its type, hides the view and, when asked to
 * destroy, removes the window. Non-http URLs are first copied out of StreamingAssets into
 * persistent storage and then loaded from a file URL.
 */
using System.Collections;
using System.IO;
using UnityEngine;


public class CWebNoticeWindow : CWindow
{
	private WebViewObject m_WebView;
	private string m_URL;
	private EWEB_TYPE m_Type;
	public GameObject m_Back;
	public UILabel m_Label;

	private bool isPopupOpen;
	
	
	public EWEB_TYPE WebType
	{
		get
		{
			return m_Type;
		}
	}
	
	public void Init(EWEB_TYPE type, string Title, string url)
	{
		m_Type = type;
		m_Label.text = Title;
		switch (type)
		{
			case EWEB_TYPE.WEB_CASHSHOPINFO:
				m_URL = url;
				m_Back.SetActive(false);
				break;
			case EWEB_TYPE.WEB_EMBLEMNOTICE:
				if (!isPopupOpen)
				{
					isPopupOpen = true;
					Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.WebNoticeWindow, this);
				}
				m_URL = url;
				m_Back.SetActive(true);
				break;
			case EWEB_TYPE.WEB_LOGIN:
			case EWEB_TYPE.WEB_ROULETTE:
				m_URL = url;
				m_Back.SetActive(true);
				break;
			default:
				// Unknown types are logged and the window is left inactive.
				Debug.LogWarning("Out of Range...");
				return;
		}

		if (IsActive() == false)
		{
			SetActiveWindow(true);	
		}
	}

    protected override void InitWindow()
    {
    }

	
	/// <summary>
	/// Does not call the base implementation. For every type except emblem notice it does nothing,
	/// and for emblem notice only deactivation is handled, by popping the stack entry.
	/// </summary>
	public override void SetActiveWindow( bool bActive )
	{
		if (m_Type != EWEB_TYPE.WEB_EMBLEMNOTICE)
		{
			return;
		}
		
		if (bActive == false) 
		{	
			if (isPopupOpen)
			{
				isPopupOpen = false;
				Global.WindowMgr.PopDisplayStack( false, EWINDOW_ID.WebNoticeWindow );
			}
		}
	}
		

	protected override void Start()
	{
		OpenURL(m_URL);
	}

	private void Update()
	{
		// Escape on a login page destroys the view and window directly. On a cash-shop info page
		// it is ignored, and on any other page it goes through CloseWebView.
		if (Input.GetKey(KeyCode.Escape))
		{
			Debug.Log("WebNoticeWindow Escape...");
			if (m_Type == EWEB_TYPE.WEB_LOGIN)
			{
				Debug.Log("Destroy WebView");
				if (m_WebView != null)
				{
					GameObject.Destroy(m_WebView.gameObject);
				}
				Global.WindowMgr.DestroyDynamicWindow( EWINDOW_ID.WebNoticeWindow );
			}
			else if (m_Type != EWEB_TYPE.WEB_CASHSHOPINFO)
			{
				Debug.Log("CloseWebView");
				CloseWebView(true);	
			}
		}
	}

	public void CloseWebView(bool bDestroy)
	{
		switch(m_Type)
		{
			case EWEB_TYPE.WEB_LOGIN:	
				if( Global.WindowMgr.LoginWindow != null )
					Global.WindowMgr.LoginWindow.EnableLoginGUI();
				break;
			
			case EWEB_TYPE.WEB_ROULETTE:
				if( Global.WindowMgr.LoginWindow != null )
					Global.WindowMgr.LoginWindow.SetMainCameraDepth(true);
				break;
				
			case EWEB_TYPE.WEB_EMBLEMNOTICE:
				break;
		}
			
		if (m_WebView != null)
		{
			m_WebView.SetVisibility(false);
		}

		if (bDestroy)
		{	
			if (isPopupOpen)
			{
				isPopupOpen = false;
				Global.WindowMgr.PopDisplayStack( false, EWINDOW_ID.WebNoticeWindow );
			}
			if (m_WebView != null)
			{
				// m_WebView is added to this window's own GameObject in OpenURL, so destroying its
				// GameObject also removes the window.
				GameObject.Destroy(m_WebView.gameObject);
			}
			Global.WindowMgr.DestroyDynamicWindow( EWINDOW_ID.WebNoticeWindow );
		}
	}

	public void ShowWebView()
	{
		if (m_WebView != null)
		{
			m_WebView.SetVisibility(true);
		}
	}
	
	public void OpenURL(string URL)
	{
		if (m_WebView == null)
		{
			m_WebView = gameObject.AddComponent<WebViewObject>();
		}
		
		// The margins stay zero (a full-screen view) if the UI root object is not found.
		int left = 0;
		int top = 0;
		int right = 0;
		int bottom = 0;
		
		GameObject objs = GameObject.Find("Game UI Root") as GameObject;
		if (objs != null)
		{
			float RatioWidth = 0.0f;
			float RatioHeight = 0.0f;
			// The configured resolution is used when set, otherwise the screen size. For 1920x1080
			// both ratios are 1.5, giving margins of 22, 90, 22 and 22 after truncation to int.
			if (Global.GameMgr.m_Option.ResolutionWidthDEF != 0)
			{
				RatioWidth = Global.GameMgr.m_Option.ResolutionWidthDEF / 1280.0f;
				RatioHeight = Global.GameMgr.m_Option.ResolutionHeightDEF / 720.0f;
			}
			else
			{
				RatioWidth = Screen.width / 1280.0f;
				RatioHeight = Screen.height / 720.0f;
			}

			switch (m_Type)
			{
			case EWEB_TYPE.WEB_LOGIN:
			case EWEB_TYPE.WEB_ROULETTE:
			case EWEB_TYPE.WEB_EMBLEMNOTICE:
				left = (int)(RatioWidth * 15.0f);
				top = (int)(RatioHeight * 60.0f);
				right = (int)(RatioWidth * 15.0f);
				bottom = (int)(RatioHeight * 15.0f);
				break;
			case EWEB_TYPE.WEB_CASHSHOPINFO:
				left = (int)(RatioWidth * 0.0f);
				top = (int)(RatioHeight * 0.0f);
				right = (int)(RatioWidth * 0.0f);
				// Leaves a strip at the bottom 128 reference pixels tall (720 - 592), scaled by
				// the height ratio.
				bottom = (int)(RatioHeight * (720.0f - 592.0f));
				break;
			}
		}
		
		m_WebView.Init(
			cb: (msg) => 
			{
				Debug.Log(string.Format("CallFromJS[{0}]", msg));
				return;
			},
			ua: "Mozilla/5.0 (iPhone; CPU iPhone OS 7_1_2 like Mac OS X) AppleWebKit/537.51.2 (KHTML, like Gecko) Version/7.0 Mobile/11D257 Safari/9537.53",
			err: (msg) =>
			{
				Debug.Log(string.Format("CallOnError[{0}]", msg));
				return;
			},
			ld: (msg) =>
			{
				Debug.Log(string.Format("CallOnLoaded[{0}]", msg));
				return;
			},
			transparent: false);
		
		m_WebView.SetMargins(left, top, right, bottom);
		m_WebView.SetVisibility(true);
		if (URL.StartsWith("http"))
		{
			// Spaces are percent-encoded before loading a remote page.
			m_WebView.LoadURL(URL.Replace(" ", "%20"));
		}
		else
		{
			StartCoroutine(CoStreamingAssetsOpenURL(URL));
		}
	}

	/// <summary>
	/// For "notice.html" this first copies "notice.jpg" and then "notice.html" from StreamingAssets
	/// into persistent storage, loading the copied HTML once it is written. Sources whose path
	/// contains "://" are read through WWW, others straight from disk.
	/// </summary>
	private IEnumerator CoStreamingAssetsOpenURL(string URL)
	{
		var exts = new string[]{".jpg", ".html"};
		foreach (var ext in exts)
		{
			var url = URL.Replace(".html", ext);
			var src = Path.Combine(Application.streamingAssetsPath, url);
			var dst = Path.Combine(Application.persistentDataPath, url);
			byte[] result = null;
			if (src.Contains("://"))
			{
				var www = new WWW(src);
				yield return www;
				result = www.bytes;
			}
			else
			{
				result = System.IO.File.ReadAllBytes(src);
			}
			System.IO.File.WriteAllBytes(dst, result);
			if (ext == ".html")
			{
				m_WebView.LoadURL("file://" + dst.Replace(" ", "%20"));
				break;
			}
		}
	}
	
	public void OnBtnClose()
	{
		CloseWebView(true);
	}
}
