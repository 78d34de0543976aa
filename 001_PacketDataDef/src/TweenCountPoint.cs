using UnityEngine;

/// <summary>
/// Counts a number from 'from' to 'to' over the tween and writes it into the UILabel on the same
/// object through strFormat (default: thousands separators, no decimals).
/// </summary>
public class TweenCountPoint : UITweener
{
    public double from = 0;
    public double to = 0;
    public string strFormat = "{0:n0}";

    private double mValue = 0;
    private UILabel mLabel;

    /// <summary>
    /// The number shown now; setting it rewrites the label.
    /// </summary>
    public double value
    {
        get { return mValue; }
        set
        {
            mValue = value;
            if (mLabel == null)
                mLabel = GetComponent<UILabel>();
            if (mLabel != null)
                mLabel.text = string.Format(strFormat, System.Math.Round(mValue));
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = isFinished ? to : from + (to - from) * factor;
    }
}
