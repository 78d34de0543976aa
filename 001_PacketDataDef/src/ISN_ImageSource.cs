/*
 * Image sources numbered 0 to 2; a zeroed value means Library.
 */
using UnityEngine;


public enum ISN_ImageSource {

	Library = 0,
	Album   = 1,
	Camera  = 2,

}
