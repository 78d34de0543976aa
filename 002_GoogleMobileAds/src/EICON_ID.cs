/// <summary>
/// One member, PartyShip, holding the default value 0.
/// </summary>
public enum EICON_ID
{
	PartyShip,
}
