/// <summary>
/// Territory types run from 0 below MAX; eight is this build's choice, the data bounds the rest (GetTerritoryMax).
/// </summary>
public enum ETERRITORY_TYPE
{
	MAX = 8,
}
