// Stand-in for NGUI's UIToggle: keeps its value; a toggle of a group turns the group's others off;
// onChange runs with UIToggle.current set (for the toggles turned off too); the OnClick message
// flips the value. The active sprite shows the value through its alpha.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
	public delegate bool Validate (bool choice);

	public static List<UIToggle> list = new List<UIToggle>();
	public static UIToggle current;

	public int group = 0;
	public UIWidget activeSprite;
	public bool invertSpriteState = false;
	public Animation activeAnimation;
	public bool startsActive = false;
	public bool instantTween = false;
	public bool optionCanBeNone = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public Validate validator;

	[SerializeField] GameObject eventReceiver;
	[SerializeField] string functionName = "OnActivate";

	[System.NonSerialized] bool mIsActive = true;
	[System.NonSerialized] bool mStarted = false;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || optionCanBeNone || !mStarted) Set(value, true);
		}
	}

	/// <summary>Enabled when the component and its collider (if it has one) are enabled.</summary>
	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			else enabled = value;
		}
	}

	public bool isChecked { get { return value; } set { this.value = value; } }

	public static UIToggle GetActiveToggle (int group)
	{
		for (int i = 0; i < list.Count; ++i)
		{
			UIToggle toggle = list[i];
			if (toggle != null && toggle.group == group && toggle.mIsActive) return toggle;
		}
		return null;
	}

	void OnEnable () { list.Add(this); }
	void OnDisable () { list.Remove(this); }

	void Start ()
	{
		if (mStarted) return;
		mIsActive = !startsActive;
		mStarted = true;
		bool instant = instantTween;
		instantTween = true;
		Set(startsActive, true);
		instantTween = instant;
	}

	/// <summary>The click message: flips the value when the toggle is enabled.</summary>
	void OnClick ()
	{
		if (enabled && isEnabled) value = !value;
	}

	public void Set (bool state) { Set(state, true); }

	/// <summary>Sets the state; turning on turns the group's others off. notify runs onChange.</summary>
	public void Set (bool state, bool notify)
	{
		if (validator != null && !validator(state)) return;

		if (!mStarted)
		{
			mIsActive = state;
			startsActive = state;
			if (activeSprite != null) activeSprite.alpha = invertSpriteState ? (state ? 0f : 1f) : (state ? 1f : 0f);
		}
		else if (mIsActive != state)
		{
			if (group != 0 && state)
			{
				for (int i = 0, imax = list.Count; i < imax; )
				{
					UIToggle cb = list[i];
					if (cb != this && cb.group == group) cb.Set(false, true);
					if (list.Count != imax)
					{
						imax = list.Count;
						i = 0;
					}
					else ++i;
				}
			}

			mIsActive = state;

			if (activeSprite != null) activeSprite.alpha = invertSpriteState ? (mIsActive ? 0f : 1f) : (mIsActive ? 1f : 0f);

			if (notify && current == null)
			{
				UIToggle tog = current;
				current = this;
				try
				{
					if (EventDelegate.IsValid(onChange))
						EventDelegate.Execute(onChange);
					else if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
						eventReceiver.SendMessage(functionName, mIsActive, SendMessageOptions.DontRequireReceiver);
				}
				finally
				{
					current = tog;
				}
			}
		}
	}
}
