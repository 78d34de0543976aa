// Stand-in for GK_LeaderboardResult (Stan's Assets IOS Native, Game Center): the outcome of a
// leaderboard request and, when it succeeded, the leaderboard.
using SA.Common.Models;

public class GK_LeaderboardResult : Result
{
    public GK_LeaderboardResult(GK_Leaderboard leaderboard, Error error)
        : base(error)
    {
        Leaderboard = leaderboard;
    }

    public GK_Leaderboard Leaderboard { get; private set; }
}
