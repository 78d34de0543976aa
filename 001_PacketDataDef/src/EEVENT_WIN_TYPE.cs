/// <summary>
/// EEVENT_TYPE_MAX equals the number of members above it, 3.
/// </summary>
public enum EEVENT_WIN_TYPE
{
	EEVENT_TYPE_ATTENDANCE_REWARD = 0,
	EEVENT_TYPE__ATTENDANCE_WEEK_REWARD,
	EEVENT_TYPE_COUPON,
	EEVENT_TYPE_MAX,
}
