// Stand-in for NGUI's UIRect: the base of widgets and panels. Keeps its four anchors (target,
// relative, absolute) and its alpha; anchors are stored, not laid out (nothing is drawn).
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative = 0f;
		public int absolute = 0;
		[NonSerialized] public UIRect rect;

		public AnchorPoint () { }
		public AnchorPoint (float relative) { this.relative = relative; }

		public void Set (float relative, float absolute)
		{
			this.relative = relative;
			this.absolute = Mathf.FloorToInt(absolute + 0.5f);
		}

		public void Set (Transform target, float relative, float absolute)
		{
			this.target = target;
			this.relative = relative;
			this.absolute = Mathf.FloorToInt(absolute + 0.5f);
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public GameObject cachedGameObject { get { return gameObject; } }
	public Transform cachedTransform { get { return transform; } }

	public abstract float alpha { get; set; }

	/// <summary>Anchors are kept as values only; there is no layout pass to run.</summary>
	public void UpdateAnchors () { }

	public void ResetAnchors ()
	{
		leftAnchor.rect = this; rightAnchor.rect = this; bottomAnchor.rect = this; topAnchor.rect = this;
	}
}
