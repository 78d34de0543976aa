/// <summary>
/// One member, ACCOUNT_USERTYPE_GM, with the default value 0.
/// </summary>
public enum EAccount_UserType
{
	ACCOUNT_USERTYPE_GM,
}
