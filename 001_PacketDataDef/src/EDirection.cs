/// <summary>
/// Six directions numbered from 0, with Center at 4 and None last at 5.
/// </summary>
public enum EDirection
{
	Left,
	Right,
	Up,
	Down,
	Center,
	None,
};
