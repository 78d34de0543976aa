// Stand-in for GK_Score (Stan's Assets IOS Native, Game Center): one leaderboard score, as a whole
// number and as a decimal; the stand-in loads no scores, so none is ever made.
public class GK_Score
{
    public long LongScore { get; private set; }

    public float DecimalFloat_2 { get; private set; }
}
