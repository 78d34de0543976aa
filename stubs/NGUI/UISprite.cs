// Stand-in for NGUI's UISprite: a widget showing a named sprite of a UIAtlas. Keeps its atlas,
// sprite name and fill; nothing is drawn.
using UnityEngine;

public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;
	[SerializeField] bool mFillCenter = true;

	[System.NonSerialized] bool mGrayScale = false;

	/// <summary>Whether the sprite is shown in grey (see GrayScale).</summary>
	public bool isGrayScale { get { return mGrayScale; } }

	/// <summary>Shows the sprite in grey or in its colours; kept as a state, since nothing is drawn.</summary>
	public void GrayScale (bool gray) { mGrayScale = gray; }

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set
		{
			if (mAtlas != value)
			{
				mAtlas = value;
				MarkAsChanged();
			}
		}
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			if (mSpriteName != value)
			{
				mSpriteName = value;
				MarkAsChanged();
			}
		}
	}

	public bool isValid { get { return GetAtlasSprite() != null; } }

	public bool fillCenter
	{
		get { return mFillCenter; }
		set { mFillCenter = value; }
	}

	public override Material material { get { return (mAtlas != null) ? mAtlas.spriteMaterial : null; } set { } }

	public override Vector4 border
	{
		get
		{
			UISpriteData sp = GetAtlasSprite();
			if (sp == null) return Vector4.zero;
			return new Vector4(sp.borderLeft, sp.borderBottom, sp.borderRight, sp.borderTop);
		}
		set { }
	}

	public UISpriteData GetAtlasSprite ()
	{
		if (mAtlas == null || string.IsNullOrEmpty(mSpriteName)) return null;
		return mAtlas.GetSprite(mSpriteName);
	}

	/// <summary>Takes the sprite's own size from the atlas entry, when it has one.</summary>
	public override void MakePixelPerfect ()
	{
		UISpriteData sp = GetAtlasSprite();
		if (sp == null || sp.width <= 0 || sp.height <= 0) return;
		if (type == Type.Simple || type == Type.Filled || !sp.hasBorder)
		{
			width = sp.width + sp.paddingLeft + sp.paddingRight;
			height = sp.height + sp.paddingTop + sp.paddingBottom;
		}
	}
}
