// Stand-in for NGUI's NGUIMath: pivot offsets and placing a widget over another object.
using UnityEngine;

public static class NGUIMath
{
	public static Vector2 GetPivotOffset (UIWidget.Pivot pv)
	{
		Vector2 v = Vector2.zero;
		if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
		else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
		else v.x = 0f;

		if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
		else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
		else v.y = 0f;
		return v;
	}

	/// <summary>Moves trans so that it appears where worldPos appears through worldCam, as seen by myCam.</summary>
	public static void OverlayPosition (this Transform trans, Vector3 worldPos, Camera worldCam, Camera myCam)
	{
		if (worldCam != null && myCam != null && worldCam != myCam)
		{
			worldPos = worldCam.WorldToViewportPoint(worldPos);
			worldPos = myCam.ViewportToWorldPoint(worldPos);
		}
		Transform parent = trans.parent;
		trans.localPosition = (parent != null) ? parent.InverseTransformPoint(worldPos) : worldPos;
	}

	public static void OverlayPosition (this Transform trans, Vector3 worldPos, Camera worldCam)
	{
		OverlayPosition(trans, worldPos, worldCam, NGUITools.FindCameraForLayer(trans.gameObject.layer));
	}

	/// <summary>Places trans over target. Objects drawn by the same (or no) camera share world space.</summary>
	public static void OverlayPosition (this Transform trans, Transform target)
	{
		Camera myCam = NGUITools.FindCameraForLayer(trans.gameObject.layer);
		Camera worldCam = NGUITools.FindCameraForLayer(target.gameObject.layer);
		OverlayPosition(trans, target.position, worldCam, myCam);
	}
}
