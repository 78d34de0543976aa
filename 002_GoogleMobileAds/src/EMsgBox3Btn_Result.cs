public enum EMsgBox3Btn_Result
{
	Close,
	Left,
	Center,
	Right,
	OK,
	Cancel,
	Etc,
	EMB3_BTN1,
	EMB3_BTN3,
	Yes,
	Third,
}
