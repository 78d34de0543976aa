// Stand-in for NGUI's UILabel: keeps its text, colour, alpha, font settings and effect. Nothing is
// drawn; the printed size is estimated from the text, the font size and the label's width.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
		Outline8,
	}

	public enum Overflow
	{
		ShrinkContent,
		ClampContent,
		ResizeFreely,
		ResizeHeight,
	}

	[SerializeField] Font mTrueTypeFont;
	[SerializeField] UIFont mFont;
	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] FontStyle mFontStyle = FontStyle.Normal;
	[SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
	[SerializeField] bool mEncoding = true;
	[SerializeField] int mMaxLineCount = 0;
	[SerializeField] Effect mEffectStyle = Effect.None;
	[SerializeField] Color mEffectColor = Color.black;
	[SerializeField] Vector2 mEffectDistance = Vector2.one;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
	[SerializeField] bool mApplyGradient = false;
	[SerializeField] Color mGradientTop = Color.white;
	[SerializeField] Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f);
	[SerializeField] int mSpacingX = 0;
	[SerializeField] int mSpacingY = 0;

	[System.NonSerialized] Color mDefaultColor;
	[System.NonSerialized] bool mDefaultColorSet = false;

	/// <summary>The colour the label had when it woke (its colour before any code changed it).</summary>
	public Color defaultColor
	{
		get
		{
			if (!mDefaultColorSet) { mDefaultColor = mColor; mDefaultColorSet = true; }
			return mDefaultColor;
		}
		set { mDefaultColor = value; mDefaultColorSet = true; }
	}

	void Awake ()
	{
		if (!mDefaultColorSet) { mDefaultColor = mColor; mDefaultColorSet = true; }
	}

	public string text
	{
		get { return mText; }
		set
		{
			if (mText == value) return;
			mText = (value == null) ? "" : value;
			if (mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight) ProcessText();
			MarkAsChanged();
		}
	}

	public Font trueTypeFont
	{
		get { return mTrueTypeFont; }
		set { mTrueTypeFont = value; }
	}

	public UIFont bitmapFont
	{
		get { return mFont; }
		set { mFont = value; }
	}

	public int fontSize
	{
		get { return mFontSize; }
		set { mFontSize = Mathf.Clamp(value, 0, 256); }
	}

	public FontStyle fontStyle
	{
		get { return mFontStyle; }
		set { mFontStyle = value; }
	}

	public NGUIText.Alignment alignment
	{
		get { return mAlignment; }
		set { mAlignment = value; }
	}

	public bool supportEncoding
	{
		get { return mEncoding; }
		set { mEncoding = value; }
	}

	public bool applyGradient
	{
		get { return mApplyGradient; }
		set { mApplyGradient = value; }
	}

	public Color gradientTop
	{
		get { return mGradientTop; }
		set { mGradientTop = value; }
	}

	public Color gradientBottom
	{
		get { return mGradientBottom; }
		set { mGradientBottom = value; }
	}

	public int spacingX
	{
		get { return mSpacingX; }
		set { mSpacingX = value; }
	}

	public int spacingY
	{
		get { return mSpacingY; }
		set { mSpacingY = value; }
	}

	public int maxLineCount
	{
		get { return mMaxLineCount; }
		set { mMaxLineCount = Mathf.Max(value, 0); }
	}

	public Effect effectStyle
	{
		get { return mEffectStyle; }
		set { mEffectStyle = value; }
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set { mEffectColor = value; }
	}

	public Vector2 effectDistance
	{
		get { return mEffectDistance; }
		set { mEffectDistance = value; }
	}

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set
		{
			if (mOverflow != value)
			{
				mOverflow = value;
				ProcessText();
			}
		}
	}

	/// <summary>The text as shown: with its colour/markup tags removed when encoding is on.</summary>
	public string processedText
	{
		get { return mEncoding ? NGUIText.StripSymbols(mText) : mText; }
	}

	/// <summary>
	/// Estimated size of the printed text: half the font size per character, wrapped at the
	/// label's width unless it resizes freely, one font size (plus spacing) per line.
	/// </summary>
	public Vector2 printedSize
	{
		get
		{
			string shown = processedText;
			float charWidth = mFontSize * 0.5f + mSpacingX;
			float lineHeight = mFontSize + mSpacingY;
			bool wrap = (mOverflow != Overflow.ResizeFreely);
			float maxWidth = 0f;
			int lines = 0;
			string[] rows = shown.Split('\n');
			for (int i = 0; i < rows.Length; ++i)
			{
				float w = rows[i].Length * charWidth;
				if (wrap && mWidth > 0 && w > mWidth)
				{
					int n = Mathf.CeilToInt(w / mWidth);
					lines += n;
					w = mWidth;
				}
				else lines += 1;
				if (w > maxWidth) maxWidth = w;
			}
			if (mMaxLineCount > 0 && lines > mMaxLineCount) lines = mMaxLineCount;
			return new Vector2(maxWidth, lines * lineHeight - (lines > 0 ? mSpacingY : 0));
		}
	}

	/// <summary>A label resizing to its text takes the printed size as its own.</summary>
	public void ProcessText ()
	{
		if (mOverflow == Overflow.ResizeFreely)
		{
			Vector2 size = printedSize;
			mWidth = Mathf.Max(minWidth, Mathf.RoundToInt(size.x));
			mHeight = Mathf.Max(minHeight, Mathf.RoundToInt(size.y));
		}
		else if (mOverflow == Overflow.ResizeHeight)
		{
			Vector2 size = printedSize;
			mHeight = Mathf.Max(minHeight, Mathf.RoundToInt(size.y));
		}
	}

	public override void MakePixelPerfect ()
	{
		ProcessText();
	}

	/// <summary>
	/// The URL of a [url=...] tag in the text. Nothing is drawn, so no glyph positions are known:
	/// the first URL of the text is returned.
	/// </summary>
	public string GetUrlAtPosition (Vector3 worldPos)
	{
		string s = mText;
		if (string.IsNullOrEmpty(s)) return null;
		int start = s.IndexOf("[url=");
		if (start < 0) return null;
		start += 5;
		int end = s.IndexOf(']', start);
		if (end < 0) return null;
		return s.Substring(start, end - start);
	}
}
