/*
 * Wraps Game Center sign-in, achievements and one leaderboard for the account layer, with the
 * singleton coming from AccountObject. Initprocess resets state. SignInProcess calls
 * LoginGameCenter, which hooks the GameCenterManager events and starts Init. OnIosAuthFinished
 * then records bLogin and fires the stored one-shot callback, whose lambda copies the player's id
 * and alias into m_UserInfo for GetUserInfo. The leaderboard id is set only in InitGameCenter, so
 * it must run before any score or leaderboard call.
 */
using UnityEngine;
using SA.Common.Models;


public class CGameCenterforiOS : AccountObject<CGameCenterforiOS>, IAccountObject
{
    public bool bLogin
    {
        set;
        get;
    }

    /// <summary>
    /// One-shot callback stored by LoginGameCenter; OnIosAuthFinished calls it with bLogin and then
    /// clears it, so a repeated auth event does not call it again.
    /// </summary>
    System.Action<bool> m_bCallBack;

    private string m_szLeaderboardId;
    protected UserInfo m_UserInfo;

    public void InitGameCenter()
    {
        bLogin = false;
        m_bCallBack = null;
        m_szLeaderboardId = "com.solbeno.theia_leaderboard_ID";
    }

    public void LoginGameCenter(System.Action<bool> bCallBack = null)
    {
        // The events are hooked before Init so that a result raised during initialization is not
        // missed.
        GameCenterManager.OnAuthFinished += OnIosAuthFinished;
        GameCenterManager.OnAchievementsLoaded += OnAchievementsLoaded;
        GameCenterManager.OnScoreSubmitted += OnScoreSubmitted;
        GameCenterManager.OnLeadrboardInfoLoaded += OnLeadrboardInfoLoaded;
        GameCenterManager.OnScoresListLoaded += OnScoresListLoaded;

        GameCenterManager.Init();
        m_bCallBack = bCallBack;
    }

    private void HandleOnLeaderboardSetsInfoLoaded(Result obj)
    {
    }

    public void OnIosAuthFinished(Result Res)
    {
        if (Res.IsSucceeded)
        {
            bLogin = true;
        }
        else
        {
            bLogin = false;
        }

        // login 후 콜백 처리.
        if (m_bCallBack != null)
        {
            m_bCallBack(bLogin);
            m_bCallBack = null;
        }
    }

    public void Initprocess()
    {
        // Skips the reset once signed in, so a live session keeps bLogin and the leaderboard id.
        if (bLogin == true)
            return;

        InitGameCenter();
    }

    public void SignInProcess(System.Action<bool, string> SignInCall)
    {
        // 이미 GameCenter에 로그인 되었을 경우.
        if (bLogin == true && SignInCall != null)
        {
            SignInCall(true, null);
            SignInCall = null;
        }

        LoginGameCenter((bool bRtn) => 
            {
                // Only a successful login fills m_UserInfo; on failure it keeps its earlier values
                // and the caller just receives false.
                if (bRtn == true)
                {
                    // ID
                    m_UserInfo.ID = GameCenterManager.Player.Id;

                    // Alias 가 Name 과 동일하게 들어올 수 있도록 임의로 수정함.
                    if (string.IsNullOrEmpty(GameCenterManager.Player.Alias))
                    {
                        m_UserInfo.Name = "unknown";
                    }
                    else
                    {
                        m_UserInfo.Name = GameCenterManager.Player.Alias;
                    }

                    // No e-mail is read from the player here, so the field is cleared rather than
                    // left over from an earlier sign-in.
                    m_UserInfo.EMail = string.Empty;
                }

                if (SignInCall != null)
                {
                    SignInCall(bRtn, null);
                    SignInCall = null;
                }

                return;
            } 
        );
    }

    public void SignOutProcess()
    {
        return;
    }

    /// <summary>
    /// The struct field is non-nullable, so the result always has a value, holding defaults before
    /// any successful sign-in.
    /// </summary>
    public UserInfo? GetUserInfo()
    {
        return m_UserInfo;
    }

    public void DestroyProcess()
    {
        return;
    }

    #region 업적

    private void OnAchievementsLoaded(Result result)
    {
        if (result.IsSucceeded)
        {
        }
    }

    // 업적 UI
    public void showGameCenterAchievements()
    {
        GameCenterManager.ShowAchievements();
    }

    // 업적 달성 정보.
    public void SubmitAchievementsProgress(string szAchieveId, float fPRogress, bool isCompleteNotification)
    {
        if (IsAChievementPRogress(szAchieveId, fPRogress) == true)
            GameCenterManager.SubmitAchievement(fPRogress, szAchieveId, isCompleteNotification);
    }

    /// <summary>
    /// True only when an achievement with this id is in GameCenterManager.Achievements and the new
    /// value is strictly above its stored progress. For example, stored 50 with new 50 gives false,
    /// and new 75 gives true; an id not in the list gives false, so nothing is submitted.
    /// </summary>
    private bool IsAChievementPRogress(string szAchieveId, float fPRogress)
    {
        for (int i = 0; i < GameCenterManager.Achievements.Count; i++)
        {
            GK_AchievementTemplate tpl = GameCenterManager.Achievements[i];
            if (tpl.Id == szAchieveId && fPRogress > tpl.Progress)
            {
                return true;
            }
        }
        return false;
    }

    #endregion

    #region 리더보드

    // 스코어 정보 올림.
    public void OnScoreSubmit(double fhiScore)
    {
        GameCenterManager.ReportScore(fhiScore, m_szLeaderboardId);
    }

    // 스코어 정보 올림.
    private void OnScoreSubmitted(GK_LeaderboardResult result)
    {
        if (result.IsSucceeded)
        {
        }
    }

    // 리더 보드 info 요청
    public void OnLeaderboardInfoLoad()
    {
        GameCenterManager.LoadLeaderboardInfo(m_szLeaderboardId);
    }

    // 리더 보드 info 요청 결과 콜백
    private void OnLeadrboardInfoLoaded(GK_LeaderboardResult result)
    {
        // 콜백을 사용 한 후에 다시 사용하기 위해서는 해제(-) 후 등록해줘야 한다.
        GameCenterManager.OnLeadrboardInfoLoaded -= OnLeadrboardInfoLoaded;

        if (result.IsSucceeded)
        {
            GK_Score l_Score = result.Leaderboard.GetCurrentPlayerScore(GK_TimeSpan.ALL_TIME, GK_CollectionType.GLOBAL);
            Debug.Log("double score representation: " + l_Score.DecimalFloat_2);
            Debug.Log("long score representation: " + l_Score.LongScore);
        }
    }

    // 리더 보드 스코어 목록 요청
    public void OnScoresListLoad(int iStartIdx, int iLength)
    {
        // iStartIdx and iLength pass straight through as the range of all-time global scores, and
        // the result arrives in OnScoresListLoaded.
        GameCenterManager.LoadScore(m_szLeaderboardId, iStartIdx, iLength, GK_TimeSpan.ALL_TIME, GK_CollectionType.GLOBAL);
    }

    // 리더 보드 스코어 목록 정보 요청 결과 콜백
    private void OnScoresListLoaded(GK_LeaderboardResult res)
    {
        if (res.IsSucceeded)
        {
            // Scores were successfully loaded for our leaderboard:
            GameCenterManager.GetLeaderboard(m_szLeaderboardId);
            IOSMessage.Create("Success", "Scores loaded");
        }
        else
        {
            // Failed to load scores for our leaderboard
            IOSMessage.Create("Fail", "Failed to load scores");
        }
    }

    #endregion

}
