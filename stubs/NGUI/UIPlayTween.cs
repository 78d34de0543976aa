// Stand-in for NGUI's UIPlayTween: plays the tweens of its target (and children) of one tween
// group, then runs onFinished with UIPlayTween.current set once all of them have finished.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

/// <summary>
/// Play runs only when it is called here: NGUI's UIPlayTween also has a trigger setting and click,
/// hover and similar handlers that call Play, and this stub has none of them.
/// </summary>
public class UIPlayTween : MonoBehaviour
{
	public static UIPlayTween current;

	public GameObject tweenTarget;
	public int tweenGroup = 0;
	public Direction playDirection = Direction.Forward;
	public bool resetOnPlay = false;
	public bool resetIfDisabled = false;
	public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
	public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
	public bool includeChildren = false;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	UITweener[] mTweens;
	int mActive = 0;

	public void Play () { Play(true); }

	public void Play (bool forward)
	{
		mActive = 0;
		GameObject go = (tweenTarget == null) ? gameObject : tweenTarget;

		if (!NGUITools.GetActive(go))
		{
			if (ifDisabledOnPlay != EnableCondition.EnableThenPlay) return;
			NGUITools.SetActive(go, true);
		}

		mTweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();

		if (mTweens.Length == 0)
		{
			if (disableWhenFinished != DisableCondition.DoNotDisable)
				NGUITools.SetActive(go, false);
			return;
		}

		if (playDirection == Direction.Reverse) forward = !forward;

		for (int i = 0, imax = mTweens.Length; i < imax; ++i)
		{
			UITweener tw = mTweens[i];
			if (tw.tweenGroup != tweenGroup) continue;
			++mActive;

			if (playDirection == Direction.Toggle)
			{
				EventDelegate.Add(tw.onFinished, OnFinished, true);
				tw.Toggle();
			}
			else
			{
				if (resetOnPlay || (resetIfDisabled && !tw.enabled))
				{
					tw.Play(forward);
					tw.ResetToBeginning();
				}
				EventDelegate.Add(tw.onFinished, OnFinished, true);
				tw.Play(forward);
			}
		}
	}

	void OnFinished ()
	{
		if (--mActive != 0 || current != null) return;
		current = this;
		try
		{
			EventDelegate.Execute(onFinished);
		}
		finally
		{
			current = null;
		}

		UITweener tw = UITweener.current;
		if (tw != null && disableWhenFinished != DisableCondition.DoNotDisable &&
			(int)disableWhenFinished == (tw.amountPerDelta < 0f ? -1 : 1))
		{
			NGUITools.SetActive((tweenTarget == null) ? gameObject : tweenTarget, false);
		}
		mTweens = null;
	}
}
