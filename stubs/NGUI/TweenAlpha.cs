// Stand-in for NGUI's TweenAlpha: tweens the alpha of the object's widget or panel from `from` to `to`.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	bool mCached = false;
	UIRect mRect;
	float mAlpha = 1f;

	void Cache ()
	{
		mCached = true;
		mRect = GetComponent<UIRect>();
	}

	/// <summary>The widget's or panel's alpha (kept here when the object has neither).</summary>
	public float alpha
	{
		get
		{
			if (!mCached) Cache();
			return (mRect != null) ? mRect.alpha : mAlpha;
		}
		set
		{
			if (!mCached) Cache();
			if (mRect != null) mRect.alpha = value;
			else mAlpha = value;
		}
	}

	public float value { get { return alpha; } set { alpha = value; } }

	protected override void OnUpdate (float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

	public static TweenAlpha Begin (GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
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
