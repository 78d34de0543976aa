/// <summary>
/// Values that the quest manager submits to the Google Play leaderboard.
/// </summary>
public enum GSPs
{
    Grand_Theft,
}
