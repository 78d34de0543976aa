/// <summary>
/// Four swipe directions implicitly numbered 0 (Up) to 3 (Right).
/// </summary>
public enum ISN_SwipeDirection {
	
	Up, 
	Down, 
	Left, 
	Right
}
