// Stand-in for NGUI's TweenColor: tweens the colour of the object's widget from `from` to `to`.
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	bool mCached = false;
	UIWidget mWidget;
	Color mColor = Color.white;

	void Cache ()
	{
		mCached = true;
		mWidget = GetComponent<UIWidget>();
	}

	/// <summary>The widget's colour (kept here when the object has no widget).</summary>
	public Color value
	{
		get
		{
			if (!mCached) Cache();
			return (mWidget != null) ? mWidget.color : mColor;
		}
		set
		{
			if (!mCached) Cache();
			if (mWidget != null) mWidget.color = value;
			else mColor = value;
		}
	}

	protected override void OnUpdate (float factor, bool isFinished) { value = Color.Lerp(from, to, factor); }

	public static TweenColor Begin (GameObject go, float duration, Color color)
	{
		TweenColor comp = UITweener.Begin<TweenColor>(go, duration);
		comp.from = comp.value;
		comp.to = color;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}

	public override void SetStartToCurrentValue () { from = value; }
	public override void SetEndToCurrentValue () { to = value; }
}
