/// <summary>
/// Two named values: eNotUsableMaking is 0 and eCommonNotUserClass is 1.
/// </summary>
public enum INTERFACE_STRING
{
	eNotUsableMaking,
	eCommonNotUserClass,
}
