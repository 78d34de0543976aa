/// <summary>
/// A flags enum with one bit, ECPSP_LIMITEDEVENT at value 1, for testing with &amp;.
/// </summary>
[System.Flags]
public enum ECASHPRODUCTATTRIB
{
	ECPSP_LIMITEDEVENT = 1 << 0,
}
