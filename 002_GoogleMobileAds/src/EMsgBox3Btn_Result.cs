/// <summary>
/// Close 0 through Right 3 carry aliases; Yes follows Etc (3), so Yes is 4 and Third is 5.
/// </summary>
public enum EMsgBox3Btn_Result
{
	Close,
	Left,
	Center,
	Right,
	OK = Left,
	Cancel = Center,
	Etc = Right,
	Yes,
	Third,
	EMB3_BTN1 = Left,
	EMB3_BTN3 = Right,
}
