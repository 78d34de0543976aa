// Stand-in for GK_Leaderboard (Stan's Assets IOS Native, Game Center): a loaded leaderboard; the
// stand-in loads none, so it holds no scores.
public class GK_Leaderboard
{
    public GK_Score GetCurrentPlayerScore(GK_TimeSpan timeSpan, GK_CollectionType collection)
    {
        return null;
    }
}
