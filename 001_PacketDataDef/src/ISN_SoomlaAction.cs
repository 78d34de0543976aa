/// <summary>
/// Five actions implicitly numbered 0 (UPDATE_STATUS) to 4 (GET_FEED).
/// </summary>
public enum ISN_SoomlaAction {
	UPDATE_STATUS,
	UPDATE_STORY,
	UPLOAD_IMAGE,
	GET_CONTACTS,
	GET_FEED
}
