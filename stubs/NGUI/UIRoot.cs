// Stand-in for NGUI's UIRoot: the top of the interface. Keeps its scaling settings; the pixel
// size adjustment follows the manual height and the screen height.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public enum Scaling
	{
		Flexible,
		Constrained,
		ConstrainedOnMobiles,
	}

	public static List<UIRoot> list = new List<UIRoot>();

	public Scaling scalingStyle = Scaling.Flexible;
	public int manualWidth = 1280;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;
	public bool fitWidth = false;
	public bool fitHeight = true;
	public bool adjustByDPI = false;
	public bool shrinkPortraitUI = false;

	/// <summary>
	/// Here adjustByDPI, shrinkPortraitUI and fitWidth are ignored; NGUI's UIRoot applies them, and
	/// treats ConstrainedOnMobiles as flexible off mobile platforms, not always as constrained.
	/// </summary>
	public int activeHeight
	{
		get
		{
			if (scalingStyle == Scaling.Flexible)
			{
				int h = Screen.height;
				if (h < minimumHeight) return minimumHeight;
				if (h > maximumHeight) return maximumHeight;
				return h;
			}
			return manualHeight;
		}
	}

	public float pixelSizeAdjustment
	{
		get
		{
			int h = Screen.height;
			return (h > 0) ? GetPixelSizeAdjustment(h) : 1f;
		}
	}

	public float GetPixelSizeAdjustment (int height)
	{
		height = Mathf.Max(2, height);
		if (scalingStyle == Scaling.Constrained || scalingStyle == Scaling.ConstrainedOnMobiles)
			return (float)manualHeight / height;
		if (height < minimumHeight) return (float)minimumHeight / height;
		if (height > maximumHeight) return (float)maximumHeight / height;
		return 1f;
	}

	void OnEnable () { list.Add(this); }
	void OnDisable () { list.Remove(this); }
}
