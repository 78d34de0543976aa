using UnityEngine;

/// <summary>
/// Moves the value of the slider or progress bar on the same object from 'from' to 'to' over the
/// tween.
/// </summary>
public class TweenSlider : UITweener
{
    public float from = 0f;
    public float to = 1f;

    private UIProgressBar mBar;
    private float mValue = 0f;

    public float value
    {
        get
        {
            if (mBar == null)
                mBar = GetComponent<UIProgressBar>();
            return mBar != null ? mBar.value : mValue;
        }
        set
        {
            if (mBar == null)
                mBar = GetComponent<UIProgressBar>();
            mValue = value;
            if (mBar != null)
                mBar.value = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.Lerp(from, to, factor);
    }

    /// <summary>
    /// Starts moving the slider on go from its current value to Value over Duration seconds.
    /// </summary>
    public static TweenSlider Begin(GameObject go, float Duration, float Value)
    {
        TweenSlider Comp = UITweener.Begin<TweenSlider>(go, Duration);
        Comp.from = Comp.value;
        Comp.to = Value;
        if (Duration <= 0f)
        {
            Comp.value = Value;
            Comp.enabled = false;
        }
        return Comp;
    }
}
