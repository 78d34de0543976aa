// Stand-in for NGUI's UIGrid: lays its (active) children out in cells of cellWidth x cellHeight,
// maxPerLine to a line, in the order its sorting gives, then calls onReposition.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
		CellSnap,
	}

	public enum Sorting
	{
		None,
		Alphabetic,
		Horizontal,
		Vertical,
		Custom,
	}

	public delegate void OnReposition ();

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool animateSmoothly = false;
	public bool hideInactive = true;
	public bool keepWithinPanel = false;
	public OnReposition onReposition;
	public System.Comparison<Transform> onCustomSort;

	protected bool mReposition = false;
	protected bool mInitDone = false;

	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	/// <summary>The children to lay out (active ones only when hideInactive), in sorting order.</summary>
	public List<Transform> GetChildList ()
	{
		Transform myTrans = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (!hideInactive || (t != null && t.gameObject.activeSelf)) list.Add(t);
		}

		if (sorting != Sorting.None)
		{
			if (sorting == Sorting.Alphabetic) StableSort(list, SortByName);
			else if (sorting == Sorting.Horizontal) StableSort(list, SortHorizontal);
			else if (sorting == Sorting.Vertical) StableSort(list, SortVertical);
			else if (onCustomSort != null) StableSort(list, onCustomSort);
			else Sort(list);
		}
		return list;
	}

	public Transform GetChild (int index)
	{
		List<Transform> list = GetChildList();
		return (index < list.Count) ? list[index] : null;
	}

	public int GetIndex (Transform trans) { return GetChildList().IndexOf(trans); }

	public void AddChild (Transform trans) { AddChild(trans, true); }

	public void AddChild (Transform trans, bool sort)
	{
		if (trans != null)
		{
			trans.parent = transform;
			ResetPosition(GetChildList());
		}
	}

	public bool RemoveChild (Transform t)
	{
		List<Transform> list = GetChildList();
		if (list.Remove(t))
		{
			ResetPosition(list);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Equal keys keep their child order, because ties fall back to the original index; NGUI sorts
	/// with List.Sort, which is not stable.
	/// </summary>
	static void StableSort (List<Transform> list, System.Comparison<Transform> comparison)
	{
		List<KeyValuePair<int, Transform>> keyed = new List<KeyValuePair<int, Transform>>();
		for (int i = 0; i < list.Count; ++i) keyed.Add(new KeyValuePair<int, Transform>(i, list[i]));
		keyed.Sort((a, b) =>
		{
			int r = comparison(a.Value, b.Value);
			return (r != 0) ? r : a.Key.CompareTo(b.Key);
		});
		for (int i = 0; i < list.Count; ++i) list[i] = keyed[i].Value;
	}

	public static int SortByName (Transform a, Transform b) { return string.Compare(a.name, b.name); }
	public static int SortHorizontal (Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); }
	public static int SortVertical (Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); }

	/// <summary>Custom sorting for derived grids.</summary>
	protected virtual void Sort (List<Transform> list) { }

	/// <summary>
	/// Here Init only sets the flag; NGUI's Init also finds the panel the grid sits under.
	/// </summary>
	protected virtual void Init ()
	{
		mInitDone = true;
	}

	protected virtual void Start ()
	{
		if (!mInitDone) Init();
		Reposition();
		enabled = false;
	}

	protected virtual void Update ()
	{
		if (mReposition) Reposition();
		enabled = false;
	}

	/// <summary>Lays the children out now.</summary>
	public virtual void Reposition ()
	{
		if (!mInitDone && NGUITools.GetActive(gameObject)) Init();
		mReposition = false;
		List<Transform> list = GetChildList();
		ResetPosition(list);
		// keepWithinPanel is never read here; NGUI's Reposition keeps the grid within its panel
		// when it is set.
		if (onReposition != null) onReposition();
	}

	protected virtual void ResetPosition (List<Transform> list)
	{
		mReposition = false;

		int x = 0;
		int y = 0;
		int maxX = 0;
		int maxY = 0;

		for (int i = 0, imax = list.Count; i < imax; ++i)
		{
			Transform t = list[i];
			Vector3 pos = t.localPosition;
			float depth = pos.z;

			if (arrangement == Arrangement.CellSnap)
			{
				if (cellWidth > 0) pos.x = Mathf.Round(pos.x / cellWidth) * cellWidth;
				if (cellHeight > 0) pos.y = Mathf.Round(pos.y / cellHeight) * cellHeight;
			}
			else pos = (arrangement == Arrangement.Horizontal) ?
				new Vector3(cellWidth * x, -cellHeight * y, depth) :
				new Vector3(cellWidth * y, -cellHeight * x, depth);

			// Positions are set at once and animateSmoothly is never read; NGUI springs the
			// children into place when it is on during play.
			t.localPosition = pos;

			maxX = Mathf.Max(maxX, x);
			maxY = Mathf.Max(maxY, y);

			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}

		if (pivot != UIWidget.Pivot.TopLeft)
		{
			Vector2 po = NGUIMath.GetPivotOffset(pivot);
			float fx, fy;

			if (arrangement == Arrangement.Horizontal)
			{
				fx = Mathf.Lerp(0f, maxX * cellWidth, po.x);
				fy = Mathf.Lerp(-maxY * cellHeight, 0f, po.y);
			}
			else
			{
				fx = Mathf.Lerp(0f, maxY * cellWidth, po.x);
				fy = Mathf.Lerp(-maxX * cellHeight, 0f, po.y);
			}

			for (int i = 0; i < list.Count; ++i)
			{
				Transform t = list[i];
				Vector3 pos = t.localPosition;
				pos.x -= fx;
				pos.y -= fy;
				t.localPosition = pos;
			}
		}
	}
}
