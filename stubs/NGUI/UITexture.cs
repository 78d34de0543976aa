// Stand-in for NGUI's UITexture: a widget showing a texture. Keeps its texture, material and
// shader; nothing is drawn.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);
	[SerializeField] Texture mTexture;
	[SerializeField] Material mMat;
	[SerializeField] Shader mShader;
	[SerializeField] Vector4 mBorder = Vector4.zero;

	public override Texture mainTexture
	{
		get { return mTexture; }
		set
		{
			if (mTexture != value)
			{
				mTexture = value;
				MarkAsChanged();
			}
		}
	}

	public override Material material { get { return mMat; } set { mMat = value; } }
	public override Shader shader { get { return mShader; } set { mShader = value; } }
	public override Vector4 border { get { return mBorder; } set { mBorder = value; } }

	public Rect uvRect { get { return mRect; } set { mRect = value; } }
}
