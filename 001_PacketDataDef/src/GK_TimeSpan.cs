/// <summary>
/// Time spans; TODAY is 0, WEEK 1, ALL_TIME 2, against declaration order.
/// </summary>
public enum GK_TimeSpan {

	ALL_TIME = 2,
	WEEK     = 1,
	TODAY    = 0,
}
