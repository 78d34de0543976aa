// Stand-in for NGUI's HUDText: floating text (damage numbers). Each Add puts a label under the
// object; the entry's curves move and fade it over time and it is removed when they end.
using System.Collections.Generic;
using UnityEngine;

public class HUDText : MonoBehaviour
{
	public class Entry
	{
		public float time;
		public float stay = 0f;
		public float offsetX = 0f;
		public float offsetY = 0f;
		public float val = 0f;
		public UILabel label;
		public AnimationCurve offsetXCurve;
		public AnimationCurve offsetYCurve;
		public AnimationCurve alphaCurve;
		public AnimationCurve scaleCurve;

		public float movementStart { get { return time + stay; } }
	}

	public int fontSize = 20;
	public FontStyle fontStyle = FontStyle.Normal;
	public Font trueTypeFont;
	public UIFont bitmapFont;

	List<Entry> mList = new List<Entry>();

	public bool isVisible { get { return mList.Count != 0; } }

	/// <summary>Adds a floating text entry with the label's colours and effect and the movement curves.</summary>
	public Entry Add (string text, Color gradientTop, Color gradientBottom, UILabel.Effect effect, Color effectColor,
		Vector2 effectDistance, Vector2 spacing, AnimationCurve offsetX, AnimationCurve offsetY,
		AnimationCurve alpha, AnimationCurve scale, float stayDuration)
	{
		if (!enabled) return null;

		Entry ne = new Entry();
		ne.time = Time.realtimeSinceStartup;
		ne.stay = stayDuration;
		ne.offsetXCurve = offsetX;
		ne.offsetYCurve = offsetY;
		ne.alphaCurve = alpha;
		ne.scaleCurve = scale;
		ne.label = NGUITools.AddWidget<UILabel>(gameObject);
		ne.label.name = "Entry";
		ne.label.fontSize = fontSize;
		ne.label.fontStyle = fontStyle;
		ne.label.trueTypeFont = trueTypeFont;
		ne.label.bitmapFont = bitmapFont;
		ne.label.applyGradient = true;
		ne.label.gradientTop = gradientTop;
		ne.label.gradientBottom = gradientBottom;
		ne.label.effectStyle = effect;
		ne.label.effectColor = effectColor;
		ne.label.effectDistance = effectDistance;
		ne.label.spacingX = Mathf.RoundToInt(spacing.x);
		ne.label.spacingY = Mathf.RoundToInt(spacing.y);
		ne.label.overflowMethod = UILabel.Overflow.ResizeFreely;
		ne.label.text = text;
		mList.Add(ne);
		return ne;
	}

	static float CurveEnd (AnimationCurve curve)
	{
		if (curve == null || curve.length == 0) return 0f;
		return curve[curve.length - 1].time;
	}

	void OnDisable ()
	{
		for (int i = mList.Count; i > 0; )
		{
			Entry ent = mList[--i];
			if (ent.label != null) NGUITools.Destroy(ent.label.gameObject);
		}
		mList.Clear();
	}

	/// <summary>Moves and fades each entry along its curves; an entry whose curves have ended is removed.</summary>
	void Update ()
	{
		float time = Time.realtimeSinceStartup;
		for (int i = mList.Count; i > 0; )
		{
			Entry ent = mList[--i];
			if (ent.label == null)
			{
				mList.RemoveAt(i);
				continue;
			}
			float currentTime = time - ent.movementStart;
			if (currentTime < 0f) continue;
			float end = Mathf.Max(CurveEnd(ent.offsetXCurve), CurveEnd(ent.offsetYCurve), CurveEnd(ent.alphaCurve), CurveEnd(ent.scaleCurve));
			if (ent.offsetXCurve != null) ent.offsetX = ent.offsetXCurve.Evaluate(currentTime);
			if (ent.offsetYCurve != null) ent.offsetY = ent.offsetYCurve.Evaluate(currentTime);
			if (ent.alphaCurve != null) ent.label.alpha = ent.alphaCurve.Evaluate(currentTime);
			float s = (ent.scaleCurve != null) ? ent.scaleCurve.Evaluate(currentTime) : 1f;
			if (s < 0.001f) s = 0.001f;
			ent.label.transform.localScale = new Vector3(s, s, s);
			ent.label.transform.localPosition = new Vector3(ent.offsetX, ent.offsetY, 0f);
			if (currentTime >= end)
			{
				NGUITools.Destroy(ent.label.gameObject);
				mList.RemoveAt(i);
			}
		}
	}
}
