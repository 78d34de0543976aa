public enum EPatchMessage
{
	EPatchMessage_Loading,
	EPatchMessage_Start,
}
