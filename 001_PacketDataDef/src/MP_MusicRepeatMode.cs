/// <summary>
/// Repeat modes 0 to 3; Default (0) is distinct from None (1).
/// </summary>
public enum MP_MusicRepeatMode {

	Default 	= 0,
	None 		= 1,
	One  		= 2,
	All  		= 3

}
