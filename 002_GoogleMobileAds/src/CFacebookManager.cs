/*
 * Holds the signed-in Facebook user's profile, both friend lists and their paging cursors for the
 * account layer, while CFacebookOAuth makes the SDK calls and pushes results back through
 * SetMyInfo, AddFacebookFriends, AddFacebookInvitableFriends and the cursor properties. The
 * profile getters return null, DEFAULT or false until an OAuth object has been set through
 * SetFacebookObj and SetMyInfo has run. ReqFriends stores per-item callbacks, which the Add
 * methods invoke while the OAuth side pages through results, and clears them when the OAuth side
 * reports completion. Logout and InitFaceBook both drop the profile, empty the lists and reset the
 * cursors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CFacebookManager : IAccountObject
{
	public CFacebookOAuth m_FacebookObj;

	/// <summary>
	/// Nullable so that HasValue marks whether a profile has arrived; it is null again after
	/// InitFaceBook or RequestLogout.
	/// </summary>
	private SFacebookMyInfo? m_MyInfo;

	/// <summary>
	/// Keyed by friend id and created on the first added friend, so it stays null until then; a
	/// repeated id replaces the earlier entry.
	/// </summary>
	private Dictionary<string, SFacebookFriendInfo> m_FaceBookFriendList;

	private Dictionary<string, SFacebookInviteFriendInfo> m_FaceBookInvitableFriendList;

	/// <summary>
	/// Paging cursors are written by CFacebookOAuth while parsing each page; the "after" values
	/// hold the trimmed next-page path that drives the following request.
	/// </summary>
	private string m_szFriendListCurBefore = string.Empty;

	private string m_szFriendListCurAfter = string.Empty;

	private string m_szInvitableFriendListCurBefore = string.Empty;

	private string m_szInvitableFriendListCurAfter = string.Empty;

	/// <summary>
	/// Per-item callbacks installed by ReqFriends, fired by the Add methods for each parsed friend,
	/// and cleared when the fetch ends or through ReqFriendCallBackReset.
	/// </summary>
	private Action<SFacebookFriendInfo> m_AddFriendCall;

	private Action<SFacebookInviteFriendInfo> m_AddInviteCall;

	public string GetAccessToken
	{
		get
		{
			if (null == m_FacebookObj)
			{
				return null;
			}
			if (!m_MyInfo.HasValue)
			{
				return null;
			}
			return m_MyInfo.Value.szAccessToken;
		}
	}

	public string GetUserID
	{
		get
		{
			if (null == m_FacebookObj)
			{
				return null;
			}
			if (!m_MyInfo.HasValue)
			{
				return null;
			}
			return m_MyInfo.Value.szId;
		}
	}

	public string GetEmail
	{
		get
		{
			if (null == m_FacebookObj)
			{
				return null;
			}
			if (!m_MyInfo.HasValue)
			{
				return null;
			}
			return m_MyInfo.Value.szEmail;
		}
	}

	public string GetUserName
	{
		get
		{
			if (null == m_FacebookObj)
			{
				return null;
			}
			if (!m_MyInfo.HasValue)
			{
				return null;
			}
			return m_MyInfo.Value.szName;
		}
	}

	public EACCOUNT_GENDER GetGender
	{
		get
		{
			if (null == m_FacebookObj)
			{
				return EACCOUNT_GENDER.DEFAULT;
			}
			if (!m_MyInfo.HasValue)
			{
				return EACCOUNT_GENDER.DEFAULT;
			}
			return m_MyInfo.Value.eGender;
		}
	}

	public Texture2D GetMyProfilePicture
	{
		get
		{
			if (null == m_FacebookObj)
			{
				return null;
			}
			if (!m_MyInfo.HasValue)
			{
				return null;
			}
			return m_MyInfo.Value.ProfileTexture;
		}
	}

	public bool IsActiveFacebookObj
	{
		get
		{
			if (null == m_FacebookObj)
			{
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// True only when all three hold: an OAuth object is set, a profile has been stored, and the
	/// OAuth object's own login flag is set.
	/// </summary>
	public bool IsLogin
	{
		get
		{
			if (null == m_FacebookObj)
			{
				return false;
			}
			if (!m_MyInfo.HasValue)
			{
				return false;
			}
			return m_FacebookObj.bLogin;
		}
	}

	public int FriendCnt
	{
		get
		{
			if (m_FaceBookFriendList == null)
			{
				return 0;
			}
			return m_FaceBookFriendList.Count;
		}
	}

	public int InvitableFriendCnt
	{
		get
		{
			if (m_FaceBookInvitableFriendList == null)
			{
				return 0;
			}
			return m_FaceBookInvitableFriendList.Count;
		}
	}

	public string FriendCursorBefore
	{
		get
		{
			return this.m_szFriendListCurBefore;
		}
		set
		{
			this.m_szFriendListCurBefore = value;
		}
	}

	public string FriendCursorAfter
	{
		get
		{
			return this.m_szFriendListCurAfter;
		}
		set
		{
			this.m_szFriendListCurAfter = value;
		}
	}

	public string InvitableFriendCursorBefore
	{
		get
		{
			return this.m_szInvitableFriendListCurBefore;
		}
		set
		{
			this.m_szInvitableFriendListCurBefore = value;
		}
	}

	public string InvitableFriendCursorAfter
	{
		get
		{
			return this.m_szInvitableFriendListCurAfter;
		}
		set
		{
			this.m_szInvitableFriendListCurAfter = value;
		}
	}

	/// <summary>
	/// Resets the same local state as RequestLogout but leaves m_FacebookObj in place and does not
	/// call the SDK logout.
	/// </summary>
	public void InitFaceBook()
	{
		this.m_MyInfo = null;
		this.m_szFriendListCurBefore = string.Empty;
		this.m_szFriendListCurAfter = string.Empty;
		this.m_szInvitableFriendListCurBefore = string.Empty;
		this.m_szInvitableFriendListCurAfter = string.Empty;
		if (m_FaceBookFriendList != null)
		{
			m_FaceBookFriendList.Clear();
		}
		if (m_FaceBookInvitableFriendList != null)
		{
			m_FaceBookInvitableFriendList.Clear();
		}
	}

	public void SetFacebookObj(CFacebookOAuth FBOAuth)
	{
		m_FacebookObj = FBOAuth;
	}

	public void FetchDeferredAppLinkData()
	{
		if (null != m_FacebookObj)
		{
			m_FacebookObj.FetchDeferredAppLinkData();
		}
	}

	/// <summary>
	/// Does nothing when no purchase data is passed or no OAuth object is set; otherwise it sends
	/// one event parameter mapping FacebookIosName to AdbrixIosName, with the amount always
	/// reported in USD.
	/// </summary>
	public void LogPurChase(SCashPurchaseLogName? PurchaslogNameData)
	{
		if (PurchaslogNameData.HasValue && null != m_FacebookObj)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add(PurchaslogNameData.Value.FacebookIosName, PurchaslogNameData.Value.AdbrixIosName);
			m_FacebookObj.LogPurChase(PurchaslogNameData.Value.Purchase, "USD", dictionary);
		}
	}

	public void LoginFacebook(Action<bool> bCallBack = null)
	{
		if (null != m_FacebookObj)
		{
			m_FacebookObj.LoginFacebook(bCallBack);
		}
		else
		{
			Debug.Log("Facebook obj is Null");
		}
	}

	/// <summary>
	/// Local state is cleared only inside this branch, so with no OAuth object set the stored
	/// profile and lists stay as they are.
	/// </summary>
	public void RequestLogout()
	{
		if (null != m_FacebookObj)
		{
			m_FacebookObj.FacebookLogOut();
			m_MyInfo = null;
			if (m_FaceBookFriendList != null)
			{
				m_FaceBookFriendList.Clear();
			}
			if (m_FaceBookInvitableFriendList != null)
			{
				m_FaceBookInvitableFriendList.Clear();
			}
			m_szFriendListCurBefore = string.Empty;
			m_szFriendListCurAfter = string.Empty;
			m_szInvitableFriendListCurBefore = string.Empty;
			m_szInvitableFriendListCurAfter = string.Empty;
		}
	}

	public void SetMyInfo(string szAccessToken, string szId, string szName, string szEmail, EACCOUNT_GENDER eGender, Texture2D ProfileTexture)
	{
		SFacebookMyInfo value = default(SFacebookMyInfo);
		value.szAccessToken = szAccessToken;
		value.szId = szId;
		value.szName = szName;
		value.szEmail = szEmail;
		value.eGender = eGender;
		value.ProfileTexture = ProfileTexture;
		m_MyInfo = value;
	}

	public void ReqFriendCallBackReset()
	{
		m_AddFriendCall = null;
		m_AddInviteCall = null;
	}

	/// <summary>
	/// If a friend fetch is already running, Call_FB_API_Friends returns without keeping this
	/// completion delegate, so EndCall is not invoked for this request while the new per-item
	/// callbacks stay installed.
	/// </summary>
	public void ReqFriends(Action<SFacebookFriendInfo> AddFriendCall, Action<SFacebookInviteFriendInfo> AddInviteCall, Action<bool> EndCall)
	{
		m_AddFriendCall = AddFriendCall;
		m_AddInviteCall = AddInviteCall;
		m_FacebookObj.Call_FB_API_Friends(delegate(bool b)
		{
			// The completion delegate clears both per-item callbacks and then passes true to
			// EndCall whatever value b carries.
			m_AddFriendCall = null;
			m_AddInviteCall = null;
			if (EndCall != null)
			{
				EndCall(true);
				EndCall = null;
			}
		});
	}

	public void AddFacebookFriends(string szId, string szName, string szPicUrl)
	{
		SFacebookFriendInfo item = default(SFacebookFriendInfo);
		item.Id = szId;
		item.Name = szName;
		item.PicUrl = szPicUrl;
		if (m_FaceBookFriendList == null)
		{
			m_FaceBookFriendList = new Dictionary<string, SFacebookFriendInfo>();
		}
		// Replacing an existing id keeps a re-fetch from creating duplicates, yet the per-item
		// callback below still fires for every item, repeats included.
		if (m_FaceBookFriendList.ContainsKey(item.Id))
		{
			m_FaceBookFriendList[item.Id] = item;
		}
		else
		{
			m_FaceBookFriendList.Add(item.Id, item);
		}
		if (m_AddFriendCall != null)
		{
			m_AddFriendCall(item);
		}
	}

	public void AddFacebookInvitableFriends(string szInviteId, string szName, string szPicUrl)
	{
		SFacebookInviteFriendInfo item = default(SFacebookInviteFriendInfo);
		item.InviteId = szInviteId;
		item.Name = szName;
		item.PicUrl = szPicUrl;
		if (m_FaceBookInvitableFriendList == null)
		{
			m_FaceBookInvitableFriendList = new Dictionary<string, SFacebookInviteFriendInfo>();
		}
		if (m_FaceBookInvitableFriendList.ContainsKey(item.InviteId))
		{
			m_FaceBookInvitableFriendList[item.InviteId] = item;
		}
		else
		{
			m_FaceBookInvitableFriendList.Add(item.InviteId, item);
		}
		if (m_AddInviteCall != null)
		{
			m_AddInviteCall(item);
		}
	}

	/// <summary>
	/// Returns the live dictionary rather than a copy, and null if no friend has been added yet.
	/// </summary>
	public Dictionary<string, SFacebookFriendInfo> GetFacebookFriends()
	{
		return this.m_FaceBookFriendList;
	}

	public Dictionary<string, SFacebookInviteFriendInfo> GetFacebookInvitableFriends()
	{
		return this.m_FaceBookInvitableFriendList;
	}

	/// <summary>
	/// Sends the request to one recipient; on success the callback receives the first recipient id
	/// parsed from the response, and on error it receives false and null.
	/// </summary>
	public void AppRequest(string title, string message, string to, Action<bool, string> callBack)
	{
		string[] array = new string[1];
		array[0] = to;
		FB.AppRequest(title, array, null, null, null, string.Empty, message, delegate(FBResult Result)
		{
			if (string.IsNullOrEmpty(Result.Error))
			{
				callBack(true, AppRequestParse(Result.Text));
			}
			else
			{
				Debug.Log("CFacebookManager -" + Result.Error);
				callBack(false, null);
			}
		});
	}

	public string AppRequestParse(string text)
	{
		// Example: a response of {"request":"r1","to":["123","456"]} yields "123"; a missing or
		// empty "to" array yields null.
		Dictionary<string, object> dictionary = (Dictionary<string, object>)Facebook.MiniJSON.Json.Deserialize(text);
		List<object> list = new List<object>();
		object value;
		if (dictionary.TryGetValue("to", out value))
		{
			list = (List<object>)dictionary["to"];
			if (list.Count != 0)
			{
				return list[0] as string;
			}
		}
		return null;
	}

	public void Initprocess()
	{
	}

	public void SignInProcess(Action<bool, string> SignInCall)
	{
		Global.AccountManager.AccLog("FB- SignInProcess");
		LoginFacebook(delegate(bool Rtn)
		{
			Global.AccountManager.AccLog("FB- SignInProcess: " + Rtn);
			// Forwards only the login result; the second argument is always null.
			SignInCall(Rtn, null);
			SignInCall = null;
		});
	}

	public void SignOutProcess()
	{
		Global.AccountManager.AccLog("FB- SignOutProcess");
		RequestLogout();
	}

	/// <summary>
	/// Always returns a value, even before login: ID may be null, an empty name becomes "unknown",
	/// and an empty email becomes an empty string.
	/// </summary>
	public UserInfo? GetUserInfo()
	{
		UserInfo value = default(UserInfo);
		value.ID = GetUserID;
		if (string.IsNullOrEmpty(GetUserName))
		{
			value.Name = "unknown";
		}
		else
		{
			value.Name = GetUserName;
		}
		if (string.IsNullOrEmpty(GetEmail))
		{
			value.EMail = string.Empty;
		}
		else
		{
			value.EMail = GetEmail;
		}
		return value;
	}

	public void DestroyProcess()
	{
	}
}
