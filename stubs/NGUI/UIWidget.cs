// Stand-in for NGUI's UIWidget: keeps its width, height, depth, colour, alpha and pivot. Nothing
// is drawn; bounds are computed from the size, pivot and the transform.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	public delegate void OnDimensionsChanged ();

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	public OnDimensionsChanged onChange;

	public virtual int width
	{
		get { return mWidth; }
		set
		{
			int min = minWidth;
			if (value < min) value = min;
			if (mWidth != value)
			{
				mWidth = value;
				MarkAsChanged();
				if (onChange != null) onChange();
			}
		}
	}

	public virtual int height
	{
		get { return mHeight; }
		set
		{
			int min = minHeight;
			if (value < min) value = min;
			if (mHeight != value)
			{
				mHeight = value;
				MarkAsChanged();
				if (onChange != null) onChange();
			}
		}
	}

	public Color color
	{
		get { return mColor; }
		set
		{
			if (mColor != value)
			{
				mColor = value;
				MarkAsChanged();
			}
		}
	}

	public override float alpha
	{
		get { return mColor.a; }
		set
		{
			if (mColor.a != value)
			{
				mColor.a = value;
				MarkAsChanged();
			}
		}
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set
		{
			if (mPivot != value)
			{
				mPivot = value;
				MarkAsChanged();
			}
		}
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Vector2 localSize
	{
		get { return new Vector2(mWidth, mHeight); }
	}

	public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(pivot); } }

	public virtual int minWidth { get { return 2; } }
	public virtual int minHeight { get { return 2; } }

	public virtual Vector4 border { get { return Vector4.zero; } set { } }

	/// <summary>
	/// Setting material, mainTexture or shader does nothing in this stub; in NGUI's UIWidget these
	/// base setters throw NotImplementedException.
	/// </summary>
	public virtual Material material { get { return null; } set { } }
	public virtual Texture mainTexture { get { return null; } set { } }
	public virtual Shader shader { get { return null; } set { } }

	/// <summary>Local corners: bottom-left, top-left, top-right, bottom-right.</summary>
	public virtual Vector3[] localCorners
	{
		get
		{
			Vector2 offset = pivotOffset;
			float x0 = -offset.x * mWidth;
			float y0 = -offset.y * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;
			return new Vector3[]
			{
				new Vector3(x0, y0, 0f),
				new Vector3(x0, y1, 0f),
				new Vector3(x1, y1, 0f),
				new Vector3(x1, y0, 0f),
			};
		}
	}

	public virtual Vector3[] worldCorners
	{
		get
		{
			Vector3[] c = localCorners;
			Transform t = transform;
			for (int i = 0; i < 4; ++i) c[i] = t.TransformPoint(c[i]);
			return c;
		}
	}

	public Bounds CalculateBounds () { return CalculateBounds(null); }

	/// <summary>Bounds of the widget's rectangle, in the space of relativeParent (or local space).</summary>
	public Bounds CalculateBounds (Transform relativeParent)
	{
		Vector3[] corners = localCorners;
		if (relativeParent == null)
		{
			Bounds b = new Bounds(corners[0], Vector3.zero);
			for (int i = 1; i < 4; ++i) b.Encapsulate(corners[i]);
			return b;
		}
		Transform t = transform;
		Bounds rb = new Bounds(relativeParent.InverseTransformPoint(t.TransformPoint(corners[0])), Vector3.zero);
		for (int i = 1; i < 4; ++i) rb.Encapsulate(relativeParent.InverseTransformPoint(t.TransformPoint(corners[i])));
		return rb;
	}

	public void SetDimensions (int w, int h)
	{
		if (mWidth != w || mHeight != h)
		{
			mWidth = w;
			mHeight = h;
			MarkAsChanged();
			if (onChange != null) onChange();
		}
	}

	/// <summary>Places the widget's rectangle at x, y (bottom-left) with the given size.</summary>
	public void SetRect (float x, float y, float width, float height)
	{
		Vector2 po = pivotOffset;
		float fx = Mathf.Lerp(x, x + width, po.x);
		float fy = Mathf.Lerp(y, y + height, po.y);
		int finalWidth = Mathf.FloorToInt(width + 0.5f);
		int finalHeight = Mathf.FloorToInt(height + 0.5f);
		if (po.x == 0.5f) finalWidth = ((finalWidth >> 1) << 1);
		if (po.y == 0.5f) finalHeight = ((finalHeight >> 1) << 1);
		Transform t = transform;
		Vector3 pos = t.localPosition;
		pos.x = Mathf.Floor(fx + 0.5f);
		pos.y = Mathf.Floor(fy + 0.5f);
		if (finalWidth < minWidth) finalWidth = minWidth;
		if (finalHeight < minHeight) finalHeight = minHeight;
		t.localPosition = pos;
		this.width = finalWidth;
		this.height = finalHeight;
	}

	/// <summary>Nothing is drawn: there is no geometry to rebuild.</summary>
	public virtual void MarkAsChanged () { }

	/// <summary>
	/// Empty in this stub; NGUI's UIWidget rounds the local position and sets each axis of the
	/// local scale to its sign.
	/// </summary>
	public virtual void MakePixelPerfect () { }
}
