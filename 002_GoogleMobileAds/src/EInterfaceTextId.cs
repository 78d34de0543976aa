/// <summary>
/// Two members: OPERATION_WAIT_PVP is 0 and FIELD_RESTRICT_LEV is 1.
/// </summary>
public enum EInterfaceTextId
{
	OPERATION_WAIT_PVP,
	FIELD_RESTRICT_LEV,
}
