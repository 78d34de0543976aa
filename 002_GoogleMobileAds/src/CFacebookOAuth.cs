/*
 * Drives the Facebook SDK for the game and feeds every result into Global.FacebookMgr. On Awake it
 * initializes the SDK once and registers itself with the manager; login then fetches the /me
 * profile and reports the outcome once through the stored login callback. Friend loading runs two
 * paged request chains at the same time, one for friends and one for invitable friends, each
 * tracked by its own state value. A coroutine polls both states every frame and fires the stored
 * friend callback once either chain fails or both complete.
 */
using Facebook;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CFacebookOAuth : MonoBehaviour
{
	/// <summary>
	/// Each friend request chain moves from None to Progress, stays in Progress across further
	/// pages, and ends in Complete or Failure.
	/// </summary>
	private enum EFriendList_State
	{
		None,
		Complete,
		Failure,
		Progress
	}

	/// <summary>
	/// Set after the first init attempt, so OnApplicationPause does not start a second FB.Init.
	/// </summary>
	private bool m_bTryInit;

	private Action<bool> m_bCallBack;

	private Action<bool> m_bFriendListCallBack;

	private EFriendList_State m_FriendList;

	private EFriendList_State m_InvitableFriendList;

	public bool bLogin
	{
		get;
		set;
	}

	public bool bUserInfo
	{
		get;
		set;
	}

	private void Awake()
	{
		Init();
	}

	private void Start()
	{
	}

	public void Init()
	{
		if (!FB.IsInitialized)
		{
			IntitData();
			FB.Init(OnInitComplete, OnHideUnity);
			// Registers this component with the manager only when it runs the SDK init; if the SDK
			// is already initialized, the manager keeps whatever object it had.
			Global.FacebookMgr.SetFacebookObj(this);
			if (!m_bTryInit)
			{
				m_bTryInit = true;
			}
		}
	}

	private void IntitData()
	{
		bLogin = false;
		bUserInfo = false;
		m_FriendList = EFriendList_State.None;
		m_InvitableFriendList = EFriendList_State.None;
		// Stopping all coroutines here means a login that starts during a friend fetch ends the
		// polling coroutine, so that fetch's callback never fires.
		StopAllCoroutines();
	}

	public void OnApplicationPause(bool pauseStatus)
	{
		// On resume it records an app activation; if the SDK was never initialized and no attempt
		// was made, it initializes first and activates in the init callback.
		if (!pauseStatus)
		{
			if (FB.IsInitialized)
			{
				FB.ActivateApp();
			}
			else if (!m_bTryInit)
			{
				FB.Init(delegate
				{
					FB.ActivateApp();
					OnInitComplete();
				});
				m_bTryInit = true;
			}
		}
	}

	private void OnInitComplete()
	{
		FB.GetDeepLink(DeepLinkCallback);
		FB.ActivateApp();
	}

	private void OnHideUnity(bool isGameShown)
	{
	}

	public void FetchDeferredAppLinkData()
	{
		FB.GetDeepLink(DeepLinkCallback);
	}

	private void DeepLinkCallback(FBResult fbResult)
	{
		if (!string.IsNullOrEmpty(fbResult.Error))
		{
			Debug.Log("DeppLinkCallBack Err : " + fbResult.Error);
		}
	}

	public void LogPurChase(float fPurchase, string szCurrencyType = "USD", Dictionary<string, object> szPruchaseParam = null)
	{
		FB.AppEvents.LogPurchase(fPurchase, szCurrencyType, szPruchaseParam);
	}

	public void LoginFacebook(Action<bool> bCallBack = null, string szScop = "public_profile,email,user_friends")
	{
		// Stored before IntitData runs, because IntitData resets the flags and states but leaves
		// this callback in place.
		m_bCallBack = bCallBack;
		IntitData();
		if (!FB.IsLoggedIn)
		{
			FB.Login(szScop, delegate(FBResult fbResult)
			{
				bLogin = FB.IsLoggedIn;
				if (FB.IsLoggedIn)
				{
					Call_FB_API_MY_INFO();
				}
				else
				{
					loadCallback();
				}
				// The error is only logged; the outcome has already been reported through the
				// profile fetch or loadCallback above.
				if (fbResult.Error != null)
				{
					Debug.Log("FB.Login Err : " + fbResult.Error);
				}
			});
		}
		else
		{
			bLogin = FB.IsLoggedIn;
			Call_FB_API_MY_INFO();
		}
	}

	private void Call_FB_API_MY_INFO()
	{
		FB.API("/me?fields=id,name,gender,email,picture", HttpMethod.GET, PublicProfileCallBack);
	}

	private void PublicProfileCallBack(FBResult fbResult)
	{
		if (fbResult.Error != null)
		{
			bUserInfo = false;
			loadCallback();
			Debug.Log("PublicProfileCallBack Err : " + fbResult.Error);
		}
		else
		{
			Dictionary<string, object> dictionary = (Dictionary<string, object>)Facebook.MiniJSON.Json.Deserialize(fbResult.Text);
			string text = string.Empty;
			string text2 = string.Empty;
			string text3 = string.Empty;
			if (dictionary.ContainsKey("gender"))
			{
				text = (string)dictionary["gender"];
			}
			if (dictionary.ContainsKey("name"))
			{
				text2 = (string)dictionary["name"];
			}
			if (dictionary.ContainsKey("email"))
			{
				text3 = (string)dictionary["email"];
			}
			// Maps "male" to MALE and "female" to FEMALE; any other value, including a missing
			// field left as an empty string, becomes DEFAULT.
			EACCOUNT_GENDER eGender = (!("male" == text)) ? (("female" == text) ? EACCOUNT_GENDER.FEMALE : EACCOUNT_GENDER.DEFAULT) : EACCOUNT_GENDER.MALE;
			// The token and user id come from the SDK rather than from the response body, and the
			// picture is taken from the result's texture.
			Global.FacebookMgr.SetMyInfo(FB.AccessToken, FB.UserId, text2, text3, eGender, fbResult.Texture);
			bUserInfo = true;
			loadCallback(true);
		}
	}

	/// <summary>
	/// The parameter defaults to false, so every failure path reports false; the callback is
	/// cleared after use, so each login reports at most once.
	/// </summary>
	private void loadCallback(bool bFbLogin = false)
	{
		if (m_bCallBack != null)
		{
			m_bCallBack(bFbLogin);
			m_bCallBack = null;
		}
	}

	/// <summary>
	/// Refuses to start while either chain is still in Progress, which keeps the earlier callback
	/// and avoids two interleaved page chains.
	/// </summary>
	public void Call_FB_API_Friends(Action<bool> Call)
	{
		if (m_FriendList == EFriendList_State.Progress)
		{
			Debug.Log("Error - Call_FB_API_Friends is Progress");
			return;
		}
		if (m_InvitableFriendList == EFriendList_State.Progress)
		{
			Debug.Log("Error - Call_FB_API_Friends is Progress");
			return;
		}
		m_bFriendListCallBack = Call;
		m_FriendList = EFriendList_State.Progress;
		m_InvitableFriendList = EFriendList_State.Progress;
		FB.API("/me/friends?limit=100", HttpMethod.GET, FriendListCallBack);
		FB.API("/me/invitable_friends?limit=100", HttpMethod.GET, invitablefriendsListCallBack);
		// Restarting the polling coroutine by name works because it is started by string and so
		// can be stopped by that name.
		StopCoroutine("Co_FriendListCallBack");
		StartCoroutine("Co_FriendListCallBack");
	}

	private void FriendListCallBack(FBResult fbResult)
	{
		if (fbResult.Error != null)
		{
			Debug.Log("FriendListCallBack Err : " + fbResult.Error);
			m_FriendList = EFriendList_State.Failure;
		}
		else
		{
			FriendListParse(fbResult.Text);
		}
	}

	private void invitablefriendsListCallBack(FBResult fbResult)
	{
		if (fbResult.Error != null)
		{
			Debug.Log("invitablefriendsListCallBack Err : " + fbResult.Error);
			m_InvitableFriendList = EFriendList_State.Failure;
		}
		else
		{
			InvitablefriendlistParse(fbResult.Text);
		}
	}

	private void FriendListParse(string text)
	{
		// Each entry in "data" becomes one friend; an entry without "id" is added with an empty id
		// and an empty picture URL.
		Dictionary<string, object> dictionary = (Dictionary<string, object>)Facebook.MiniJSON.Json.Deserialize(text);
		List<object> list = new List<object>();
		Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
		object value;
		if (dictionary.TryGetValue("data", out value))
		{
			list = (List<object>)dictionary["data"];
			if (0 < list.Count)
			{
				for (int i = 0; i < list.Count; i++)
				{
					Dictionary<string, object> dictionary3 = (Dictionary<string, object>)list[i];
					string text2 = string.Empty;
					string szName = string.Empty;
					string text3 = string.Empty;
					if (dictionary3.ContainsKey("id"))
					{
						text2 = (string)dictionary3["id"];
						text3 = string.Format("https://graph.facebook.com/{0}/picture", text2);
					}
					if (dictionary3.ContainsKey("name"))
					{
						szName = (string)dictionary3["name"];
					}
					Global.FacebookMgr.AddFacebookFriends(text2, szName, text3);
				}
			}
		}
		// Cursors are cleared before "paging" is read, so a last page that has no paging block
		// leaves the "after" cursor empty and ends the chain.
		Global.FacebookMgr.FriendCursorBefore = string.Empty;
		Global.FacebookMgr.FriendCursorAfter = string.Empty;
		object value2;
		if (dictionary.TryGetValue("paging", out value2))
		{
			dictionary2 = (Dictionary<string, object>)dictionary["paging"];
			string text4 = string.Empty;
			string text5 = string.Empty;
			if (dictionary2.ContainsKey("previous"))
			{
				text4 = (string)dictionary2["previous"];
			}
			if (dictionary2.ContainsKey("next"))
			{
				text5 = (string)dictionary2["next"];
				// Drops the first 32 characters of the "next" link so that the remainder is passed
				// to FB.API as the following request path; the "previous" link is stored
				// untrimmed.
				text5 = text5.Remove(0, 32);
			}
			Global.FacebookMgr.FriendCursorBefore = text4;
			Global.FacebookMgr.FriendCursorAfter = text5;
		}
		// A non-empty "after" cursor sends the next page request and keeps the state in Progress;
		// otherwise the list is marked Complete.
		if (!string.IsNullOrEmpty(Global.FacebookMgr.FriendCursorAfter))
		{
			m_FriendList = EFriendList_State.Progress;
			FB.API(Global.FacebookMgr.FriendCursorAfter, HttpMethod.GET, FriendListCallBack);
		}
		else
		{
			m_FriendList = EFriendList_State.Complete;
		}
	}

	private void InvitablefriendlistParse(string text)
	{
		Dictionary<string, object> dictionary = (Dictionary<string, object>)Facebook.MiniJSON.Json.Deserialize(text);
		List<object> list = new List<object>();
		Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
		object value;
		if (dictionary.TryGetValue("data", out value))
		{
			list = (List<object>)dictionary["data"];
			if (0 < list.Count)
			{
				for (int i = 0; i < list.Count; i++)
				{
					Dictionary<string, object> dictionary3 = (Dictionary<string, object>)list[i];
					string text2 = string.Empty;
					string szName = string.Empty;
					string text3 = string.Empty;
					if (dictionary3.ContainsKey("id"))
					{
						text2 = (string)dictionary3["id"];
					}
					if (dictionary3.ContainsKey("name"))
					{
						szName = (string)dictionary3["name"];
					}
					// Unlike regular friends, the picture URL is read from the nested
					// picture.data.url field instead of being built from the id.
					if (dictionary3.ContainsKey("picture"))
					{
						Dictionary<string, object> dictionary4 = (Dictionary<string, object>)dictionary3["picture"];
						if (dictionary4.ContainsKey("data"))
						{
							Dictionary<string, object> dictionary5 = (Dictionary<string, object>)dictionary4["data"];
							if (dictionary5.ContainsKey("url"))
							{
								text3 = (string)dictionary5["url"];
							}
						}
					}
					Global.FacebookMgr.AddFacebookInvitableFriends(text2, szName, text3);
				}
			}
		}
		Global.FacebookMgr.InvitableFriendCursorBefore = string.Empty;
		Global.FacebookMgr.InvitableFriendCursorAfter = string.Empty;
		object value2;
		if (dictionary.TryGetValue("paging", out value2))
		{
			dictionary2 = (Dictionary<string, object>)dictionary["paging"];
			string text4 = string.Empty;
			string text5 = string.Empty;
			if (dictionary2.ContainsKey("previous"))
			{
				text4 = (string)dictionary2["previous"];
			}
			if (dictionary2.ContainsKey("next"))
			{
				text5 = (string)dictionary2["next"];
				text5 = text5.Remove(0, 32);
			}
			Global.FacebookMgr.InvitableFriendCursorBefore = text4;
			Global.FacebookMgr.InvitableFriendCursorAfter = text5;
		}
		if (!string.IsNullOrEmpty(Global.FacebookMgr.InvitableFriendCursorAfter))
		{
			m_InvitableFriendList = EFriendList_State.Progress;
			FB.API(Global.FacebookMgr.InvitableFriendCursorAfter, HttpMethod.GET, invitablefriendsListCallBack);
		}
		else
		{
			m_InvitableFriendList = EFriendList_State.Complete;
		}
	}

	/// <summary>
	/// Acts only while the SDK reports a login; stopping coroutines discards any pending friend
	/// callback without invoking it.
	/// </summary>
	public void FacebookLogOut()
	{
		if (FB.IsLoggedIn)
		{
			FB.Logout();
			bLogin = false;
			bUserInfo = false;
			m_FriendList = EFriendList_State.None;
			m_InvitableFriendList = EFriendList_State.None;
			StopAllCoroutines();
		}
	}

	/// <summary>
	/// Checks failure first, so a failure in either chain ends polling with false even while the
	/// other is still in Progress; otherwise it waits one frame per pass until both reach Complete.
	/// </summary>
	private IEnumerator Co_FriendListCallBack()
	{
		bool bRtn = false;
		while (true)
		{
			if (m_FriendList == EFriendList_State.Failure)
			{
				bRtn = false;
				break;
			}
			if (m_InvitableFriendList == EFriendList_State.Failure)
			{
				bRtn = false;
				break;
			}
			if (m_FriendList == EFriendList_State.Complete && m_InvitableFriendList == EFriendList_State.Complete)
			{
				bRtn = true;
				break;
			}
			yield return null;
		}
		// Cleared after invoking, so each fetch reports at most once.
		if (m_bFriendListCallBack != null)
		{
			m_bFriendListCallBack(bRtn);
			m_bFriendListCallBack = null;
		}
	}
}
