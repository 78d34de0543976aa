/// <summary>
/// Editor notification kinds numbered 0 to 3, with Message as 0.
/// </summary>
public enum SA_EditorNotificationType
{
    Message = 0,
    Achievement = 1,
    Leaderboards = 2,
    Error = 3,
}
