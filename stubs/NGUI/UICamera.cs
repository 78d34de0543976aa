// Stand-in for NGUI's UICamera: the camera that sends interface events. There is no touch screen:
// events come from the start, which sends each object its message (Notify); the last event's
// position and the camera that delivered it are kept here.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static List<UICamera> list = new List<UICamera>();

	static Camera mCurrentCamera;

	/// <summary>The camera of the event being delivered; the first UICamera's camera when none was set.</summary>
	public static Camera currentCamera
	{
		get
		{
			if (mCurrentCamera == null && list.Count > 0) return list[0].cachedCamera;
			return mCurrentCamera;
		}
		set { mCurrentCamera = value; }
	}

	public static UICamera current = null;
	public static Vector2 lastEventPosition = Vector2.zero;
	public static Vector3 lastWorldPosition = Vector3.zero;
	public static GameObject hoveredObject;
	public static GameObject selectedObject;

	public LayerMask eventReceiverMask = -1;

	/// <summary>True while an event is being delivered to an interface object.</summary>
	public static bool isOverUI { get { return hoveredObject != null; } }

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }

	/// <summary>Sends the message to the object (its components' methods of that name), as NGUI delivers events.</summary>
	public static void Notify (GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		GameObject previous = hoveredObject;
		hoveredObject = go;
		if (current == null && list.Count > 0) current = list[0];
		if (obj == null) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		hoveredObject = previous;
	}

	void OnEnable () { list.Add(this); }
	void OnDisable () { list.Remove(this); }
}
