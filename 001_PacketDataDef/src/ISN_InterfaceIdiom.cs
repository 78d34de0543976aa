/*
 * Device idioms: Phone 0, Pad 1, and Undefined set to -1.
 */
using UnityEngine;


public enum ISN_InterfaceIdiom {

	Phone = 0,
	Pad   = 1,
	Undefined = -1
}
