// Stand-in for NGUI's UIScrollBar: a progress bar with a bar size, driving a scroll view; its
// value is kept by UIProgressBar.
using UnityEngine;

public class UIScrollBar : UISlider
{
	[SerializeField] protected float mSize = 1f;

	public float barSize
	{
		get { return mSize; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mSize != val) mSize = val;
		}
	}
}
