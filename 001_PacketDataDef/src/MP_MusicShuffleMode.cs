/// <summary>
/// Shuffle modes 0 to 3; Default (0) is distinct from Off (1).
/// </summary>
public enum MP_MusicShuffleMode {
	
	Default 		= 0,
	Off 	 		= 1,
	Songs  			= 2,
	Albums      	= 3

}
