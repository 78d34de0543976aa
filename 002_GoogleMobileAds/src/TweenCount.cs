using UnityEngine;

/// <summary>
/// Counts a whole number from 'from' to 'to' over the tween and writes it into the UILabel on the
/// same object.
/// </summary>
public class TweenCount : UITweener
{
    public float from = 0f;
    public float to = 0f;

    private UILabel mLabel;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        float Value = isFinished ? to : Mathf.Lerp(from, to, factor);
        if (mLabel == null)
            mLabel = GetComponent<UILabel>();
        if (mLabel != null)
            mLabel.text = Mathf.RoundToInt(Value).ToString();
    }
}
