// Stand-in for NGUI's UIProgressBar: keeps its value (0..1, optionally in steps) and runs onChange
// with UIProgressBar.current set when it changes. A filled foreground sprite shows the value as its
// fill amount; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	public enum FillDirection
	{
		LeftToRight,
		RightToLeft,
		BottomToTop,
		TopToBottom,
	}

	public static UIProgressBar current;

	[SerializeField] protected UIWidget mBG;
	[SerializeField] protected UIWidget mFG;
	[SerializeField] protected float mValue = 1f;
	[SerializeField] protected FillDirection mFill = FillDirection.LeftToRight;

	public int numberOfSteps = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public UIWidget foregroundWidget
	{
		get { return mFG; }
		set { if (mFG != value) { mFG = value; ForceUpdate(); } }
	}

	public UIWidget backgroundWidget
	{
		get { return mBG; }
		set { if (mBG != value) { mBG = value; } }
	}

	public FillDirection fillDirection
	{
		get { return mFill; }
		set { if (mFill != value) { mFill = value; ForceUpdate(); } }
	}

	public float value
	{
		get
		{
			if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return mValue;
		}
		set { Set(value, true); }
	}

	public float alpha
	{
		get
		{
			if (mFG != null) return mFG.alpha;
			if (mBG != null) return mBG.alpha;
			return 1f;
		}
		set
		{
			if (mFG != null) mFG.alpha = value;
			if (mBG != null) mBG.alpha = value;
		}
	}

	protected bool isHorizontal { get { return (mFill == FillDirection.LeftToRight || mFill == FillDirection.RightToLeft); } }
	protected bool isInverted { get { return (mFill == FillDirection.RightToLeft || mFill == FillDirection.TopToBottom); } }

	/// <summary>Sets the value; a change runs onChange (when notify) with UIProgressBar.current set.</summary>
	protected void Set (float val, bool notify)
	{
		val = Mathf.Clamp01(val);
		if (mValue == val) return;

		float before = value;
		mValue = val;

		if (before != value)
		{
			ForceUpdate();
			if (notify && current == null && EventDelegate.IsValid(onChange))
			{
				current = this;
				try
				{
					EventDelegate.Execute(onChange);
				}
				finally
				{
					current = null;
				}
			}
		}
	}

	/// <summary>A filled foreground sprite takes the value as its fill amount.</summary>
	public virtual void ForceUpdate ()
	{
		UIBasicSprite sprite = mFG as UIBasicSprite;
		if (sprite != null && sprite.type == UIBasicSprite.Type.Filled)
		{
			sprite.invert = isInverted;
			sprite.fillAmount = value;
		}
	}
}
