// Stand-in for NGUI's UIButton: a click (the OnClick message) sets UIButton.current and runs the
// onClick delegates, unless the button is disabled. The state picks the sprite and colour.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public bool dragHighlight = false;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
	public Sprite hoverSprite2D;
	public Sprite pressedSprite2D;
	public Sprite disabledSprite2D;
	public bool pixelSnap = false;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	[System.NonSerialized] UISprite mSprite;
	[System.NonSerialized] UI2DSprite mSprite2D;
	[System.NonSerialized] string mNormalSprite;
	[System.NonSerialized] Sprite mNormalSprite2D;

	/// <summary>
	/// Enabled when the component is enabled and its collider (if it has one) is enabled. Setting
	/// it switches the collider, or the component when there is no collider.
	/// </summary>
	public override bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			if (isEnabled != value)
			{
				Collider col = GetComponent<Collider>();
				if (col != null) col.enabled = value;
				else enabled = value;
				SetState(value ? State.Normal : State.Disabled, false);
			}
		}
	}

	public string normalSprite
	{
		get
		{
			if (!mInitDone) OnInit();
			return mNormalSprite;
		}
		set
		{
			if (!mInitDone) OnInit();
			mNormalSprite = value;
			if (mState == State.Normal) SetSprite(value);
		}
	}

	public Sprite normalSprite2D
	{
		get
		{
			if (!mInitDone) OnInit();
			return mNormalSprite2D;
		}
		set
		{
			if (!mInitDone) OnInit();
			mNormalSprite2D = value;
			if (mState == State.Normal) SetSprite(value);
		}
	}

	protected override void OnInit ()
	{
		base.OnInit();
		mSprite = mWidget as UISprite;
		mSprite2D = mWidget as UI2DSprite;
		if (mSprite != null) mNormalSprite = mSprite.spriteName;
		if (mSprite2D != null) mNormalSprite2D = mSprite2D.sprite2D;
	}

	protected override void OnEnable ()
	{
		if (!mInitDone) OnInit();
		if (isEnabled) SetState(State.Normal, true);
		else SetState(State.Disabled, true);
	}

	/// <summary>The click message: runs onClick with UIButton.current set, when enabled.</summary>
	protected virtual void OnClick ()
	{
		if (current == null && isEnabled)
		{
			current = this;
			try
			{
				EventDelegate.Execute(onClick);
			}
			finally
			{
				current = null;
			}
		}
	}

	public override void SetState (State state, bool immediate)
	{
		base.SetState(state, immediate);
		if (mSprite != null)
		{
			switch (state)
			{
				case State.Normal: SetSprite(mNormalSprite); break;
				case State.Hover: SetSprite(string.IsNullOrEmpty(hoverSprite) ? mNormalSprite : hoverSprite); break;
				case State.Pressed: SetSprite(pressedSprite); break;
				case State.Disabled: SetSprite(disabledSprite); break;
			}
		}
		else if (mSprite2D != null)
		{
			switch (state)
			{
				case State.Normal: SetSprite(mNormalSprite2D); break;
				case State.Hover: SetSprite(hoverSprite2D == null ? mNormalSprite2D : hoverSprite2D); break;
				case State.Pressed: SetSprite(pressedSprite2D); break;
				case State.Disabled: SetSprite(disabledSprite2D); break;
			}
		}
	}

	protected void SetSprite (string sp)
	{
		if (mSprite != null && !string.IsNullOrEmpty(sp) && mSprite.spriteName != sp)
		{
			mSprite.spriteName = sp;
			if (pixelSnap) mSprite.MakePixelPerfect();
		}
	}

	protected void SetSprite (Sprite sp)
	{
		if (sp != null && mSprite2D != null && mSprite2D.sprite2D != sp)
		{
			mSprite2D.sprite2D = sp;
			if (pixelSnap) mSprite2D.MakePixelPerfect();
		}
	}
}
