// Stand-in for GK_AchievementTemplate (Stan's Assets IOS Native, Game Center): one achievement's
// id and progress in percent.
public class GK_AchievementTemplate
{
    public string Id { get; set; }

    public float Progress { get; set; }
}
