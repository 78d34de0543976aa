/*
 * Wraps a GooglePG component, created on its own GameObject, and forwards achievement and
 * leaderboard calls to it. Init must run before the other calls; Global.GPG does this on first
 * access. LoadAchievements asks for the achievement list one request at a time, guarded by
 * IsLoadAchievements. From the returned JSON it reports each still-locked achievement whose level
 * the hero has reached, then sets and saves the m_bGPGInit character option. Leaderboard calls
 * choose an ID from the game locale.
 */
using UnityEngine;
using System;

public class CGooglePG
{
	GooglePG m_Google;

	public void Init()
	{
		if(m_Google == null)
		{
			// The component is only created when none is held, so repeated Init calls reuse the
			// existing one.
			m_Google = new GameObject("GooglePG").AddComponent<GooglePG>();
		}
	}

	public void Destory()
	{
		if(m_Google != null)
		{
			UnityEngine.Object.Destroy(m_Google);
			// Clearing the field after destroying the component lets a later Init create a new
			// one.
			m_Google = null;
		}
	}

	public void AchievementCharacterLevelCheck(int Level)
	{
		// SUP-4365 경고 발생에 따른 리인

		if(Application.isEditor)
		{
			// In the editor the call returns before the null check, so nothing is logged there.
			return ;
		}

		if(m_Google == null)
		{
			Debug.LogWarning("IAP == null");
			return;
		}
		m_Google.AchievementCharacterLevelCheck (Level);
	}

	public void OpenUIAchievement()
	{
		if(m_Google == null)
		{
			Debug.LogWarning("IAP == null");
			return;
		}
		m_Google.OpenUIAchievement ();
	}

	// 처음 로그인시 한번
	public bool IsLoadAchievements {get; set;}
	/// <summary>
	/// The request is asynchronous; all parsing and saving happens in the callback, not before this
	/// method returns.
	/// </summary>
	public void LoadAchievements()
	{
		if(Application.isEditor)
			return;

		if(IsLoadAchievements)
		{
			Debug.LogWarning("IsLoadAchievements = true");
			return ;
		}
		
		// The flag is set before the request is sent, so a second call made while waiting logs a
		// warning and returns.
		IsLoadAchievements = true;
		
		m_Google.LoadAchievements (delegate (string json) {
			
			// The flag is reset first, before any early return, so a reply with empty JSON or a
			// missing hero still allows a later retry.
			IsLoadAchievements = false;
			
			if(string.IsNullOrEmpty(json))
			{
				Debug.LogWarning("LoadAchievements json == Null Or Empty");
				return ;
			}
			
			if(Global.HERO == null)
			{
				Debug.LogWarning("HERO == null");
				return;
			}
			
			var node = SimpleJSON.JSON.Parse(json);
			// If rtn is 0, Datas is walked. If rtn is 1, only the init option is saved. Any other
			// value logs a warning and saves nothing.
			switch(node["rtn"].AsInt)
			{
					// 업적 못받음
				case 0:
					
					var asArray = node["Datas"].AsArray;
					
					if(asArray != null)
					{
						for(int i =0; i < asArray.Count; ++i)
						{
							if(asArray[i]["unlocked"].AsBool == false)
							{
								// For example, a locked achievement with level 10 and a hero at
								// level 12 is reported as AchievementCharacterLevelCheck(10); with
								// the hero at level 8 it is skipped.
								var lev = m_Google.GetAchievementLevel (asArray[i]["Id"]);
								if(lev <= Global.HERO.ObjectInfo.m_Lev)
								{
									m_Google.AchievementCharacterLevelCheck (lev);
								}
							}
						}
						
						// This is reached only when Datas parsed as an array, even if that array
						// is empty.
						Global.GameMgr.m_GameConfig.m_CharacterOption.m_bGPGInit = true;
						Global.GameMgr.m_GameConfig.m_CharacterOption.Save();
					}
					else
					{
						Debug.LogWarning("Datas AsArray == null");
					}
					
					break;
					
					// 업적 미구글사용
				case 1:
					
					Global.GameMgr.m_GameConfig.m_CharacterOption.m_bGPGInit = true;
					Global.GameMgr.m_GameConfig.m_CharacterOption.Save();
					
					break;
				default:
					Debug.LogWarning("Out of Range....");
					return ;
			}
			
			return ;
		});
	}

	// 리더보드 ID
	string LeaderBoardID
	{
		get
		{
			// KOR locales get one ID, and TH and ID share the SEA ID. CN, PH and TW log an error
			// and fall through to null, as does any locale not listed.
			switch(Global.GameMgr.m_Locale)
			{
				case ELOCAL.ELOCAL_KOR: case ELOCAL.ELOCAL_KOR_GOOGLE:
					return "YOUR_LEADERBOARD_ID";
				case ELOCAL.ELOCAL_CN: case ELOCAL.ELOCAL_CN_GOOGLE:
					Debug.LogError("Not Supported");
					break;
				case ELOCAL.ELOCAL_TH: case ELOCAL.ELOCAL_TH_GOOGLE:
					return "YOUR_LEADERBOARD_ID_SEA";
				case ELOCAL.ELOCAL_PH: case ELOCAL.ELOCAL_PH_GOOGLE:
					Debug.LogError("Not Supported");
					break;
				case ELOCAL.ELOCAL_ID: case ELOCAL.ELOCAL_ID_GOOGLE:
					return "YOUR_LEADERBOARD_ID_SEA";
				case ELOCAL.ELOCAL_TW: case ELOCAL.ELOCAL_TW_GOOGLE:
					Debug.LogError("Not Supported");
					break;
			}

			return null;
		}
	}
	
	public void SubmitScroe(int Score)
	{
		// Whatever LeaderBoardID returns, including null, is passed straight through to the
		// component.
		m_Google.LeaderboardSubmitScroe (LeaderBoardID, Score);
	}

	public void OpenUILeaderboard()
	{
		m_Google.OpenUILeaderboard (LeaderBoardID);
	}
}
