/// <summary>
/// One named value, eMerchantType_Normal, which takes the default value 0.
/// </summary>
public enum eMerchantType
{
	eMerchantType_Normal,
}
