/// <summary>
/// One named value, eMerchantItemType_Consumption, which takes the default value 0.
/// </summary>
public enum eMerchantItemType
{
	eMerchantItemType_Consumption,
}
