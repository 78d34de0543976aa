using UnityEngine;

/// <summary>
/// The scroll view that holds a UIReuseGrid; StopScroll drops any scrolling momentum.
/// </summary>
public class UIReuseScrollView : UIScrollView
{
    public void StopScroll()
    {
        currentMomentum = Vector3.zero;
    }
}
