/// <summary>
/// Two codes: EPatchMessage_Loading is fixed at 20001, so EPatchMessage_Start becomes 20002.
/// </summary>
public enum EPatchMessage
{
	EPatchMessage_Loading = 20001,
	EPatchMessage_Start,
}
