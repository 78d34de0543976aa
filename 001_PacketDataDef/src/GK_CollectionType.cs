/// <summary>
/// Two collection kinds; GLOBAL is 1 and FRIENDS is 0, against declaration order.
/// </summary>
public enum GK_CollectionType {

	GLOBAL  = 1,
	FRIENDS = 0,
}
