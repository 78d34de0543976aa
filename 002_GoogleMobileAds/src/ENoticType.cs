/// <summary>
/// Two named values: TYPE_QUEST is 0 and TYPE_DEFAULT is 1.
/// </summary>
public enum ENoticType
{
	TYPE_QUEST,
	TYPE_DEFAULT,
}
