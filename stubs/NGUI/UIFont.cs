// Stand-in for NGUI's UIFont: a bitmap font asset. Kept by reference only; nothing is drawn.
using UnityEngine;

public class UIFont : MonoBehaviour
{
	[SerializeField] Font mDynamicFont;
	[SerializeField] int mDynamicFontSize = 16;

	public Font dynamicFont { get { return mDynamicFont; } set { mDynamicFont = value; } }
	public int defaultSize { get { return mDynamicFontSize; } set { mDynamicFontSize = value; } }
}
