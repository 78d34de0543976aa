/*
 * Marks a portal object with a display color, white by default.
 */
using UnityEngine;



namespace NavMeshExtension
{
	public class PortalObject : MonoBehaviour
	{
		public Color color = Color.white;
	}



}
