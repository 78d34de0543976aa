/// <summary>
/// Declares one named value, UI_TEXT_NOT_DISK_SPACE, which takes the default value 0.
/// </summary>
public enum ui_text_type
{
	UI_TEXT_NOT_DISK_SPACE,
}
