// Stand-in for NGUI's UIButtonColor: gives the target widget the colour of the button's state
// (normal, hover, pressed, disabled). Colours change at once; there is no fade (nothing is drawn).
using System;
using UnityEngine;

public class UIButtonColor : UIWidgetContainer
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;
	public float duration = 0.2f;

	[NonSerialized] protected Color mStartingColor;
	[NonSerialized] protected Color mDefaultColor;
	[NonSerialized] protected bool mInitDone = false;
	[NonSerialized] protected UIWidget mWidget;
	[NonSerialized] protected State mState = State.Normal;

	public State state
	{
		get { return mState; }
		set { SetState(value, false); }
	}

	/// <summary>The colour of the normal state; setting it recolours the target for the current state.</summary>
	public Color defaultColor
	{
		get
		{
			if (!mInitDone) OnInit();
			return mDefaultColor;
		}
		set
		{
			if (!mInitDone) OnInit();
			mDefaultColor = value;
			State st = mState;
			mState = State.Disabled;
			SetState(st, false);
		}
	}

	public virtual bool isEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	public void ResetDefaultColor () { defaultColor = mStartingColor; }

	public void CacheDefaultColor () { if (!mInitDone) OnInit(); }

	protected virtual void Awake ()
	{
		if (!mInitDone) OnInit();
	}

	protected virtual void OnInit ()
	{
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		mWidget = tweenTarget.GetComponent<UIWidget>();
		if (mWidget != null)
		{
			mDefaultColor = mWidget.color;
			mStartingColor = mDefaultColor;
		}
		else
		{
			// A target without a widget stays white and is never recoloured; NGUI also colours a
			// Renderer's material or a Light.
			mDefaultColor = Color.white;
			mStartingColor = Color.white;
		}
	}

	protected virtual void OnEnable ()
	{
		if (!mInitDone) OnInit();
	}

	protected virtual void OnDisable ()
	{
		if (mInitDone && mState != State.Normal)
		{
			mState = State.Normal;
			UpdateColor(true);
		}
	}

	/// <summary>
	/// Nothing here handles OnHover or OnPress, so the state changes only through state or
	/// SetState; NGUI's UIButtonColor changes it on those messages.
	/// </summary>
	public virtual void SetState (State state, bool instant)
	{
		if (!mInitDone) OnInit();
		if (mState != state)
		{
			mState = state;
			UpdateColor(instant);
		}
	}

	public void UpdateColor (bool instant)
	{
		if (mWidget == null) return;
		Color c;
		switch (mState)
		{
			case State.Hover: c = hover; break;
			case State.Pressed: c = pressed; break;
			case State.Disabled: c = disabledColor; break;
			default: c = mDefaultColor; break;
		}
		mWidget.color = c;
	}
}
