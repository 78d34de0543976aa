// Stand-in for NGUI's UIDrawCall: only its clipping kinds, which panels keep. Nothing is drawn.
public class UIDrawCall
{
	public enum Clipping
	{
		None = 0,
		TextureMask = 1,
		SoftClip = 3,
		ConstrainButDontClip = 4,
	}
}
