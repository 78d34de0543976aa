/// <summary>
/// One named value, RESULT_MATCH_REQUEST_PARTY, which takes the default value 0.
/// </summary>
public enum EResult_Def
{
	RESULT_MATCH_REQUEST_PARTY,
}
