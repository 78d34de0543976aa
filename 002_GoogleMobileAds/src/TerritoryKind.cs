/// <summary>
/// Collections come after the territory types.
/// </summary>
public enum TerritoryKind
{
	COLLECTION = ETERRITORY_TYPE.MAX,
}
