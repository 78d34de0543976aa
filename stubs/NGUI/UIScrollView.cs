// Stand-in for NGUI's UIScrollView: scrolls its content by moving its own transform and its
// panel's clip offset together. Content bounds come from the widgets under it; its scroll bars
// follow the position and move it when their value changes. There is no dragging (no touch screen).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
		Custom,
	}

	public enum DragEffect
	{
		None,
		Momentum,
		MomentumAndSpring,
	}

	public enum ShowCondition
	{
		Always,
		OnlyIfNeeded,
		WhenDragging,
	}

	public delegate void OnDragNotification ();

	public Movement movement = Movement.Horizontal;
	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	public bool restrictWithinPanel = true;
	public bool disableDragIfFits = false;
	public bool smoothDragStart = true;
	public bool iOSDragEmulation = true;
	/// <summary>
	/// Nothing in this stub reads this, since it has no Scroll method; NGUI's scroll view scales
	/// mouse wheel input by it.
	/// </summary>
	public float scrollWheelFactor = 0.25f;
	public float momentumAmount = 35f;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	/// <summary>
	/// Never read in this stub; NGUI's scroll view fades its scroll bars in and out according to
	/// this setting.
	/// </summary>
	public ShowCondition showScrollBars = ShowCondition.OnlyIfNeeded;
	public Vector2 customMovement = new Vector2(1f, 0f);
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;

	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;
	public OnDragNotification onMomentumMove;
	public OnDragNotification onStoppedMoving;

	[System.NonSerialized] protected UIPanel mPanel;
	[System.NonSerialized] protected Vector3 mMomentum = Vector3.zero;
	[System.NonSerialized] protected bool mPressed = false;
	[System.NonSerialized] protected bool mIgnoreCallbacks = false;
	[System.NonSerialized] protected bool mCalculatedBounds = false;
	[System.NonSerialized] protected Bounds mBounds;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	public bool isDragging { get { return mPressed; } }

	public Vector3 currentMomentum { get { return mMomentum; } set { mMomentum = value; } }

	/// <summary>Bounds of the widgets under the scroll view, in its own local space.</summary>
	public virtual Bounds bounds
	{
		get
		{
			if (!mCalculatedBounds)
			{
				mCalculatedBounds = true;
				mBounds = CalculateContentBounds();
			}
			return mBounds;
		}
	}

	protected Bounds CalculateContentBounds ()
	{
		Transform myTrans = transform;
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
		bool any = false;
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		for (int i = 0; i < widgets.Length; ++i)
		{
			UIWidget w = widgets[i];
			if (!w.gameObject.activeInHierarchy) continue;
			Bounds wb = w.CalculateBounds(myTrans);
			if (!any) { b = wb; any = true; }
			else b.Encapsulate(wb);
		}
		return b;
	}

	public bool canMoveHorizontally
	{
		get
		{
			return movement == Movement.Horizontal || movement == Movement.Unrestricted ||
				(movement == Movement.Custom && customMovement.x != 0f);
		}
	}

	public bool canMoveVertically
	{
		get
		{
			return movement == Movement.Vertical || movement == Movement.Unrestricted ||
				(movement == Movement.Custom && customMovement.y != 0f);
		}
	}

	public virtual bool shouldMoveHorizontally
	{
		get
		{
			UIPanel p = panel;
			float size = bounds.size.x;
			if (p != null && p.clipping == UIDrawCall.Clipping.SoftClip) size += p.clipSoftness.x * 2f;
			return p != null && Mathf.RoundToInt(size - p.finalClipRegion.z) > 0;
		}
	}

	public virtual bool shouldMoveVertically
	{
		get
		{
			UIPanel p = panel;
			float size = bounds.size.y;
			if (p != null && p.clipping == UIDrawCall.Clipping.SoftClip) size += p.clipSoftness.y * 2f;
			return p != null && Mathf.RoundToInt(size - p.finalClipRegion.w) > 0;
		}
	}

	protected virtual void Awake ()
	{
		mPanel = GetComponent<UIPanel>();
	}

	protected virtual void Start ()
	{
		if (horizontalScrollBar != null) EventDelegate.Add(horizontalScrollBar.onChange, OnScrollBar);
		if (verticalScrollBar != null) EventDelegate.Add(verticalScrollBar.onChange, OnScrollBar);
		UpdateScrollbars(true);
	}

	/// <summary>Forgets the content bounds, so that they are measured again.</summary>
	public void InvalidateBounds () { mCalculatedBounds = false; }

	/// <summary>Moves the content back to where its content pivot puts it (top-left by default).</summary>
	public virtual void ResetPosition ()
	{
		if (NGUITools.GetActive(this))
		{
			mCalculatedBounds = false;
			Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
			SetDragAmount(pv.x, 1f - pv.y, false);
			SetDragAmount(pv.x, 1f - pv.y, true);
		}
	}

	public void UpdatePosition ()
	{
		if (!mIgnoreCallbacks && (horizontalScrollBar != null || verticalScrollBar != null))
		{
			mIgnoreCallbacks = true;
			mCalculatedBounds = false;
			Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
			float x = (horizontalScrollBar != null) ? horizontalScrollBar.value : pv.x;
			float y = (verticalScrollBar != null) ? verticalScrollBar.value : 1f - pv.y;
			SetDragAmount(x, y, false);
			UpdateScrollbars(true);
			mIgnoreCallbacks = false;
		}
	}

	public void OnScrollBar ()
	{
		if (!mIgnoreCallbacks)
		{
			mIgnoreCallbacks = true;
			float x = (horizontalScrollBar != null) ? horizontalScrollBar.value : 0f;
			float y = (verticalScrollBar != null) ? verticalScrollBar.value : 0f;
			SetDragAmount(x, y, false);
			mIgnoreCallbacks = false;
		}
	}

	/// <summary>
	/// Scrolls to the relative position x, y (0..1; y 0 is the top) of the content; with
	/// updateScrollbars the scroll bars are set to match.
	/// </summary>
	public virtual void SetDragAmount (float x, float y, bool updateScrollbars)
	{
		UIPanel p = panel;
		if (p == null) return;
		DisableSpring();

		Bounds b = bounds;
		if (b.min.x == b.max.x || b.min.y == b.max.y) return;

		Vector4 clip = p.finalClipRegion;

		float hx = clip.z * 0.5f;
		float hy = clip.w * 0.5f;
		float left = b.min.x + hx;
		float right = b.max.x - hx;
		float bottom = b.min.y + hy;
		float top = b.max.y - hy;

		if (p.clipping == UIDrawCall.Clipping.SoftClip)
		{
			left -= p.clipSoftness.x;
			right += p.clipSoftness.x;
			bottom -= p.clipSoftness.y;
			top += p.clipSoftness.y;
		}

		float ox = Mathf.Lerp(left, right, x);
		float oy = Mathf.Lerp(top, bottom, y);

		Transform t = transform;
		Vector3 pos = t.localPosition;
		if (canMoveHorizontally) pos.x += clip.x - ox;
		if (canMoveVertically) pos.y += clip.y - oy;
		t.localPosition = pos;

		if (canMoveHorizontally) clip.x = ox;
		if (canMoveVertically) clip.y = oy;

		Vector4 cr = p.baseClipRegion;
		p.clipOffset = new Vector2(clip.x - cr.x, clip.y - cr.y);

		if (updateScrollbars) UpdateScrollbars(false);
	}

	/// <summary>Sets the scroll bars' values (and bar sizes) from the current position.</summary>
	public void UpdateScrollbars (bool recalculateBounds)
	{
		UIPanel p = panel;
		if (p == null) return;

		if (horizontalScrollBar != null || verticalScrollBar != null)
		{
			if (recalculateBounds) mCalculatedBounds = false;

			Bounds b = bounds;
			Vector2 bmin = b.min;
			Vector2 bmax = b.max;
			Vector4 clip = p.finalClipRegion;

			if (horizontalScrollBar != null && bmax.x > bmin.x)
			{
				float halfViewSize = Mathf.Round(clip.z * 0.5f);
				if (p.clipping == UIDrawCall.Clipping.SoftClip) halfViewSize -= p.clipSoftness.x;
				float contentSize = bmax.x - bmin.x;
				float viewSize = halfViewSize * 2f;
				float contentMin = (clip.x - halfViewSize) - bmin.x;
				float contentMax = bmax.x - (clip.x + halfViewSize);
				UpdateScrollbars(horizontalScrollBar, contentMin, contentMax, contentSize, viewSize, false);
			}

			if (verticalScrollBar != null && bmax.y > bmin.y)
			{
				float halfViewSize = Mathf.Round(clip.w * 0.5f);
				if (p.clipping == UIDrawCall.Clipping.SoftClip) halfViewSize -= p.clipSoftness.y;
				float contentSize = bmax.y - bmin.y;
				float viewSize = halfViewSize * 2f;
				float contentMin = (clip.y - halfViewSize) - bmin.y;
				float contentMax = bmax.y - (clip.y + halfViewSize);
				UpdateScrollbars(verticalScrollBar, contentMin, contentMax, contentSize, viewSize, true);
			}
		}
	}

	protected virtual void UpdateScrollbars (UIProgressBar slider, float contentMin, float contentMax, float contentSize, float viewSize, bool inverted)
	{
		if (slider == null) return;
		mIgnoreCallbacks = true;
		float contentPadding;

		if (viewSize < contentSize)
		{
			contentMin = Mathf.Clamp01(contentMin / contentSize);
			contentMax = Mathf.Clamp01(contentMax / contentSize);
			contentPadding = contentMin + contentMax;
			slider.value = inverted ? ((contentPadding > 0.001f) ? 1f - contentMin / contentPadding : 0f) :
				((contentPadding > 0.001f) ? contentMin / contentPadding : 1f);
		}
		else
		{
			contentMin = Mathf.Clamp01(-contentMin / contentSize);
			contentMax = Mathf.Clamp01(-contentMax / contentSize);
			contentPadding = contentMin + contentMax;
			slider.value = inverted ? ((contentPadding > 0.001f) ? 1f - contentMin / contentPadding : 0f) :
				((contentPadding > 0.001f) ? contentMin / contentPadding : 1f);
		}

		UIScrollBar sb = slider as UIScrollBar;
		if (sb != null) sb.barSize = 1f - contentPadding;
		mIgnoreCallbacks = false;
	}

	/// <summary>Moves the content by the relative amount (the clip offset follows).</summary>
	public virtual void MoveRelative (Vector3 relative)
	{
		Transform t = transform;
		t.localPosition += relative;
		UIPanel p = panel;
		if (p != null)
		{
			Vector2 co = p.clipOffset;
			co.x -= relative.x;
			co.y -= relative.y;
			p.clipOffset = co;
		}
		UpdateScrollbars(false);
	}

	public void MoveAbsolute (Vector3 absolute)
	{
		Transform t = transform;
		Vector3 a = t.InverseTransformPoint(absolute);
		Vector3 b = t.InverseTransformPoint(Vector3.zero);
		MoveRelative(a - b);
	}

	/// <summary>Moves the content back inside the panel's view when it has been scrolled past its edges.</summary>
	public bool RestrictWithinBounds (bool instant) { return RestrictWithinBounds(instant, true, true); }

	/// <summary>
	/// Here the instant argument and dragEffect are ignored, so the content always jumps by
	/// MoveRelative; NGUI's version, when not instant and dragEffect is MomentumAndSpring, eases it
	/// into place with SpringPanel.
	/// </summary>
	public bool RestrictWithinBounds (bool instant, bool horizontal, bool vertical)
	{
		UIPanel p = panel;
		if (p == null) return false;
		Bounds b = bounds;
		Vector4 cr = p.finalClipRegion;
		Vector2 minArea = new Vector2(cr.x - cr.z * 0.5f, cr.y - cr.w * 0.5f);
		Vector2 maxArea = new Vector2(cr.x + cr.z * 0.5f, cr.y + cr.w * 0.5f);
		if (p.clipping == UIDrawCall.Clipping.SoftClip)
		{
			minArea += p.clipSoftness;
			maxArea -= p.clipSoftness;
		}
		Vector2 minRect = b.min;
		Vector2 maxRect = b.max;
		float contentX = maxRect.x - minRect.x;
		float contentY = maxRect.y - minRect.y;
		float areaX = maxArea.x - minArea.x;
		float areaY = maxArea.y - minArea.y;
		if (contentX > areaX) { float diff = contentX - areaX; minArea.x -= diff; maxArea.x += diff; }
		if (contentY > areaY) { float diff = contentY - areaY; minArea.y -= diff; maxArea.y += diff; }
		Vector3 constraint = Vector3.zero;
		if (minRect.x < minArea.x) constraint.x += minArea.x - minRect.x;
		if (maxRect.x > maxArea.x) constraint.x -= maxRect.x - maxArea.x;
		if (minRect.y < minArea.y) constraint.y += minArea.y - minRect.y;
		if (maxRect.y > maxArea.y) constraint.y -= maxRect.y - maxArea.y;
		if (!horizontal || !canMoveHorizontally) constraint.x = 0f;
		if (!vertical || !canMoveVertically) constraint.y = 0f;

		if (constraint.sqrMagnitude > 0.1f)
		{
			MoveRelative(constraint);
			mMomentum = Vector3.zero;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Empty in this stub; NGUI's version disables a SpringPanel on the object, so a running spring
	/// stops before the content is moved.
	/// </summary>
	public void DisableSpring () { }

	/// <summary>Nothing is dragged here: a press only records whether the view is held.</summary>
	public void Press (bool pressed)
	{
		// Here onDragStarted fires on the press itself, while NGUI's version with smoothDragStart
		// set waits until the drag has moved past a threshold; on release onStoppedMoving fires at
		// once here, where NGUI fires it once the momentum has died down.
		if (mPressed == pressed) return;
		mPressed = pressed;
		if (pressed)
		{
			mMomentum = Vector3.zero;
			if (onDragStarted != null) onDragStarted();
		}
		else
		{
			if (restrictWithinPanel) RestrictWithinBounds(true);
			if (onDragFinished != null) onDragFinished();
			if (onStoppedMoving != null) onStoppedMoving();
		}
	}
}
