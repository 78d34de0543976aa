/*
 * Connects the game to Java methods on the current Android Unity activity for achievements and
 * leaderboards. Each call looks up UnityPlayer.currentActivity again, invokes a named Java method
 * on it, and then disposes both Java references. Character levels map to EACHIEVE_INDEX values,
 * and each value maps by position to a fixed achievement ID string. Loading achievements is
 * asynchronous: LoadAchievements stores a one-shot callback, and CallbackGPGLoadAchievements
 * consumes it when it is called with the result text.
 */
using UnityEngine;

public class GooglePG : MonoBehaviour
{
    /// <summary>
    /// GetAchievementId switches on the numeric values 0 to 5, so these members must keep this
    /// order and these values.
    /// </summary>
    public enum EACHIEVE_INDEX
    {
        Level10 = 0,
        Level20,
        Level30,
        Level40,
        Level50,
        Level60,
    }

    /// <summary>
    /// Holds only the most recent LoadAchievements callback, so a second load before the result
    /// arrives replaces the first callback.
    /// </summary>
    System.Action<string> m_CallbackAchievements = null;

    readonly string NAME_CLASS = "com.unity3d.player.UnityPlayer";
    void Awake()
    {
        // Keeps this component alive across scene loads, so later calls still have a receiver.
        DontDestroyOnLoad(this);
        // The editor has no Android activity, so the check below is skipped there.
        if (Application.isEditor)
        {
            return;
        }

        // Only checks that the activity exists and logs a warning if it is missing; nothing is
        // kept.
        using (AndroidJavaClass jClass = new AndroidJavaClass(NAME_CLASS))
        {
            using (AndroidJavaObject agent = jClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                if (agent == null)
                {
                    Debug.LogWarning("unityActivity == null");
                    return;
                }
            }
        }
    }

    /// <summary>
    /// 캐릭 10단위 레벨 업적체크
    /// </summary>
    public void AchievementCharacterLevelCheck(int CurLevel)
    {
        // Only exact milestones unlock anything, so a level of 15 or 70 does nothing.
        switch (CurLevel)
        {
            case 10:
                AchievementUnlock(EACHIEVE_INDEX.Level10);
                break;
            case 20:
                AchievementUnlock(EACHIEVE_INDEX.Level20);
                break;
            case 30:
                AchievementUnlock(EACHIEVE_INDEX.Level30);
                break;
            case 40:
                AchievementUnlock(EACHIEVE_INDEX.Level40);
                break;
            case 50:
                AchievementUnlock(EACHIEVE_INDEX.Level50);
                break;
            case 60:
                AchievementUnlock(EACHIEVE_INDEX.Level60);
                break;
        }
    }

    /// <summary>
    /// 캐릭 10단위 레벨 업적체크
    /// </summary>
    public void AchievementLevelAllCheck(int CurLevel)
    {
        // Uses separate ifs rather than else-if, so every milestone at or below the level is
        // unlocked. For example, a level of 35 unlocks Level10, Level20 and Level30.
        if (CurLevel >= 10)
        {
            AchievementUnlock(EACHIEVE_INDEX.Level10);
        }
        if (CurLevel >= 20)
        {
            AchievementUnlock(EACHIEVE_INDEX.Level20);
        }
        if (CurLevel >= 30)
        {
            AchievementUnlock(EACHIEVE_INDEX.Level30);
        }
        if (CurLevel >= 40)
        {
            AchievementUnlock(EACHIEVE_INDEX.Level40);
        }
        if (CurLevel >= 50)
        {
            AchievementUnlock(EACHIEVE_INDEX.Level50);
        }
        if (CurLevel >= 60)
        {
            AchievementUnlock(EACHIEVE_INDEX.Level60);
        }
    }

    /// <summary>
    /// Returns null for any index outside 0 to 5.
    /// </summary>
    string GetAchievementId(int id)
    {
        switch (id)
        {
            case 0: return "ACHIEVEMENT_ID_LEVEL10";
            case 1: return "ACHIEVEMENT_ID_LEVEL20";
            case 2: return "ACHIEVEMENT_ID_LEVEL30";
            case 3: return "ACHIEVEMENT_ID_LEVEL40";
            case 4: return "ACHIEVEMENT_ID_LEVEL50";
            case 5: return "ACHIEVEMENT_ID_LEVEL60";
        }
        return null;
    }

    /// <summary>
    /// Reverse lookup: an ID found at index i gives (i + 1) * 10. For example,
    /// "ACHIEVEMENT_ID_LEVEL30" is at index 2 and gives 30. Any other ID gives 0. The bound of 6
    /// must match the number of enum members.
    /// </summary>
    public int GetAchievementLevel(string Id)
    {
        for (int i = 0; i < 6; i++)
        {
            if (GetAchievementId(i) == Id)
                return (i + 1) * 10;
        }
        return 0;
    }

    void AchievementUnlock(EACHIEVE_INDEX AchieveIdx)
    {
        using (AndroidJavaClass jClass = new AndroidJavaClass(NAME_CLASS))
        {
            using (AndroidJavaObject agent = jClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                agent.Call("GPGAchievementUnlock", GetAchievementId((int)AchieveIdx));
            }
        }
    }

    public void OpenUIAchievement()
    {
        using (AndroidJavaClass jClass = new AndroidJavaClass(NAME_CLASS))
        {
            using (AndroidJavaObject agent = jClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                agent.Call("GPGAchievement");
            }
        }
    }

    public void LoadAchievements(System.Action<string> callback)
    {
        if (callback == null)
        {
            Debug.LogWarning("GPGLoadAchievements callback == null");
            return;
        }
        // The callback is stored before the Java call so that it is in place when the result comes
        // back.
        m_CallbackAchievements = callback;

        using (AndroidJavaClass jClass = new AndroidJavaClass(NAME_CLASS))
        {
            using (AndroidJavaObject agent = jClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                agent.Call("GPGLoadAchievements");
            }
        }
    }

    public void CallbackGPGLoadAchievements(string text)
    {
        if (m_CallbackAchievements != null)
        {
            // The field is cleared before the callback is invoked, so the callback can start a new
            // load without its new registration being wiped. A repeated result with no new load
            // does nothing.
            var callback = m_CallbackAchievements;
            m_CallbackAchievements = null;
            callback(text);
        }
    }

    /// <summary>
    /// 리더보드 스코어 전송
    /// </summary>
    public void LeaderboardSubmitScroe(string leaderboardID, int Score)
    {
        using (AndroidJavaClass jClass = new AndroidJavaClass(NAME_CLASS))
        {
            using (AndroidJavaObject agent = jClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Sends the leaderboard ID and the score to the Java method as a string and an
                // int.
                agent.Call("GPGSubmitScore", leaderboardID, Score);
            }
        }
    }

    public void OpenUILeaderboard(string leaderboardID)
    {
        using (AndroidJavaClass jClass = new AndroidJavaClass(NAME_CLASS))
        {
            using (AndroidJavaObject agent = jClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                agent.Call("GPGLeaderboard", leaderboardID);
            }
        }
    }
}
