// Stand-in for NGUI's UI2DSprite: a widget showing a Unity Sprite. Keeps its sprite and fill;
// nothing is drawn.
using UnityEngine;

public class UI2DSprite : UIBasicSprite
{
	[SerializeField] Sprite mSprite;
	[SerializeField] Material mMat;
	[SerializeField] Shader mShader;
	[SerializeField] Vector4 mBorder = Vector4.zero;

	public Sprite nextSprite;

	public Sprite sprite2D
	{
		get { return mSprite; }
		set
		{
			if (mSprite != value)
			{
				mSprite = value;
				nextSprite = null;
				MarkAsChanged();
			}
		}
	}

	public override Material material { get { return mMat; } set { mMat = value; } }
	public override Shader shader { get { return mShader; } set { mShader = value; } }
	public override Vector4 border { get { return mBorder; } set { mBorder = value; } }
}
