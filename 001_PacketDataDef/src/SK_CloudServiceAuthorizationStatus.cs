/// <summary>
/// Four states for cloud service access, starting at undetermined.
/// </summary>
public enum SK_CloudServiceAuthorizationStatus
{
		NotDetermine = 0,
        Denied = 1,
        Restricted = 2,
        Authorized = 3
}
