// Stand-in for NGUI's UISlider: a progress bar that the user can drag; its value is kept by
// UIProgressBar.
public class UISlider : UIProgressBar
{
	public float sliderValue { get { return value; } set { this.value = value; } }
}
