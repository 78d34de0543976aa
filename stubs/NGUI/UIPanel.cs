// Stand-in for NGUI's UIPanel: keeps its depth, alpha, render queue settings and clipping region
// (base clip region and clip offset, which scroll views move). Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
	public enum RenderQueue
	{
		Automatic,
		StartAt,
		Explicit,
	}

	public static List<UIPanel> list = new List<UIPanel>();

	public RenderQueue renderQueue = RenderQueue.Automatic;
	public int startingRenderQueue = 3000;

	[SerializeField] float mAlpha = 1f;
	[SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);
	[SerializeField] int mDepth = 0;
	[SerializeField] int mSortingOrder = 0;
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public int sortingOrder
	{
		get { return mSortingOrder; }
		set { mSortingOrder = value; }
	}

	public UIDrawCall.Clipping clipping
	{
		get { return mClipping; }
		set { mClipping = value; }
	}

	public bool hasClipping { get { return mClipping == UIDrawCall.Clipping.SoftClip || mClipping == UIDrawCall.Clipping.ConstrainButDontClip; } }

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}

	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	/// <summary>The clip region moved by the clip offset: centre x, centre y, width, height.</summary>
	public Vector4 finalClipRegion
	{
		get { return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w); }
	}

	public Vector2 clipSoftness
	{
		get { return mClipSoftness; }
		set { mClipSoftness = value; }
	}

	/// <summary>Sets the clip region to the rectangle x, y (bottom-left), width, height.</summary>
	public void SetRect (float x, float y, float width, float height)
	{
		mClipRange = new Vector4(x + width * 0.5f, y + height * 0.5f, width, height);
	}

	void OnEnable () { list.Add(this); }
	void OnDisable () { list.Remove(this); }
}
