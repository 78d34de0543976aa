/// <summary>
/// None is 0, so a default or unset value reads as None rather than Low.
/// </summary>
public enum EDEVICE_MEMORY_LEVEL : int
{
	None,
	Low,
	Normal,
	High,
}
