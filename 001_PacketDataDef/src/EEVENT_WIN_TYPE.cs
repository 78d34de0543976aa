/// <summary>
/// EEVENT_TYPE_MAX equals the number of members above it, 3.
/// </summary>
public enum EEVENT_WIN_TYPE
{
	EEVENT_TYPE_ATTENDANCE_REWARD = 0,
	EEVENT_TYPE__ATTENDANCE_WEEK_REWARD,
	EEVENT_TYPE_COUPON,
	EEVENT_TYPE_MAX,
	NONE,
	EVENT_BIND_START = EEVENT_TYPE_MAX,
	ATTENDANCE = EEVENT_TYPE_ATTENDANCE_REWARD,
	WEEK_ATTEND = EEVENT_TYPE__ATTENDANCE_WEEK_REWARD,
	EVENT_WIN_TYPE_ATTEND = ATTENDANCE,
	// CHeroMenuWindow's name for the whole event window: it opens on its first page (LoadEventData's default)
	EVENT_ALL = ATTENDANCE,
}
