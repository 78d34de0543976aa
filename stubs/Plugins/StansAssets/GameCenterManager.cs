// Stand-in for GameCenterManager (Stan's Assets IOS Native, Game Center): nobody is signed in.
// Init answers OnAuthFinished with a failed Result on the next frame (as the device would, after
// the call returns); score and leaderboard requests answer failed at once; Player is null and the
// achievement list is empty; the achievements screen is not drawn.
using System;
using System.Collections.Generic;
using SA.Common.Models;

public static class GameCenterManager
{
    private const int NotSignedInCode = 1;

    private const string NotSignedIn = "Not signed in: no Game Center in this build.";

    private static readonly List<GK_AchievementTemplate> s_Achievements = new List<GK_AchievementTemplate>();

    public static event Action<Result> OnAuthFinished;

    public static event Action<Result> OnAchievementsLoaded;

    public static event Action<GK_LeaderboardResult> OnScoreSubmitted;

    public static event Action<GK_LeaderboardResult> OnLeadrboardInfoLoaded;

    public static event Action<GK_LeaderboardResult> OnScoresListLoaded;

    public static GK_Player Player
    {
        get { return null; }
    }

    public static List<GK_AchievementTemplate> Achievements
    {
        get { return s_Achievements; }
    }

    public static void Init()
    {
        PluginNextFrame.Post(delegate
        {
            Action<Result> handler = OnAuthFinished;
            if (handler != null)
                handler(new Result(new Error(NotSignedInCode, NotSignedIn)));
        });
    }

    public static void ShowAchievements()
    {
    }

    /// <summary>
    /// Nobody is signed in, so nothing is submitted and no event follows.
    /// </summary>
    public static void SubmitAchievement(float percent, string achievementId, bool isCompleteNotification)
    {
    }

    public static void ReportScore(double score, string leaderboardId)
    {
        Answer(OnScoreSubmitted);
    }

    public static void LoadLeaderboardInfo(string leaderboardId)
    {
        Answer(OnLeadrboardInfoLoaded);
    }

    public static void LoadScore(string leaderboardId, int startIndex, int length, GK_TimeSpan timeSpan, GK_CollectionType collection)
    {
        Answer(OnScoresListLoaded);
    }

    /// <summary>
    /// No leaderboard was loaded, as nobody is signed in.
    /// </summary>
    public static GK_Leaderboard GetLeaderboard(string leaderboardId)
    {
        return null;
    }

    private static void Answer(Action<GK_LeaderboardResult> handler)
    {
        if (handler != null)
            handler(new GK_LeaderboardResult(null, new Error(NotSignedInCode, NotSignedIn)));
    }
}
