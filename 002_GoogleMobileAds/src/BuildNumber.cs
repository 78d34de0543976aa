/// <summary>
/// The client's build number, shown after the version on the login screen.
/// </summary>
public static class BuildNumber
{
    public const uint Version = 1;
}
