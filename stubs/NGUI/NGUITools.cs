// Stand-in for NGUI's NGUITools: adding children and widgets under a parent (layer kept),
// activating and deactivating, layers, destroying, finding components in parents.
using UnityEngine;

public static class NGUITools
{
	/// <summary>Instantiates the prefab under the parent with a reset local transform and the parent's layer.</summary>
	public static GameObject AddChild (GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>Creates an empty child object under the parent, on the parent's layer.</summary>
	public static GameObject AddChild (GameObject parent)
	{
		GameObject go = new GameObject();
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static T AddChild<T> (GameObject parent) where T : Component
	{
		GameObject go = AddChild(parent);
		go.name = typeof(T).Name;
		return go.AddComponent<T>();
	}

	/// <summary>Depth one above the deepest widget under the object (its own included).</summary>
	public static int CalculateNextDepth (GameObject go)
	{
		if (go == null) return 0;
		int depth = -1;
		UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
		for (int i = 0, imax = widgets.Length; i < imax; ++i)
			depth = Mathf.Max(depth, widgets[i].depth);
		return depth + 1;
	}

	public static T AddWidget<T> (GameObject go) where T : UIWidget
	{
		return AddWidget<T>(go, int.MaxValue);
	}

	/// <summary>Adds a child object holding a new 100x100 widget of type T at the given depth (next free one by default).</summary>
	public static T AddWidget<T> (GameObject go, int depth) where T : UIWidget
	{
		if (depth == int.MaxValue) depth = CalculateNextDepth(go);
		T widget = AddChild<T>(go);
		widget.width = 100;
		widget.height = 100;
		widget.depth = depth;
		return widget;
	}

	public static UISprite AddSprite (GameObject go, UIAtlas atlas, string spriteName)
	{
		return AddSprite(go, atlas, spriteName, int.MaxValue);
	}

	public static UISprite AddSprite (GameObject go, UIAtlas atlas, string spriteName, int depth)
	{
		UISpriteData sp = (atlas != null) ? atlas.GetSprite(spriteName) : null;
		UISprite sprite = AddWidget<UISprite>(go, depth);
		sprite.type = (sp == null || !sp.hasBorder) ? UIBasicSprite.Type.Simple : UIBasicSprite.Type.Sliced;
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		return sprite;
	}

	/// <summary>Sets the layer of every object under t (not t itself).</summary>
	public static void SetChildLayer (Transform t, int layer)
	{
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			child.gameObject.layer = layer;
			SetChildLayer(child, layer);
		}
	}

	/// <summary>The camera that draws the given layer: a UICamera's camera first, then the main camera.</summary>
	public static Camera FindCameraForLayer (int layer)
	{
		int layerMask = 1 << layer;
		for (int i = 0; i < UICamera.list.Count; ++i)
		{
			Camera cam = UICamera.list[i].cachedCamera;
			if (cam != null && (cam.cullingMask & layerMask) != 0) return cam;
		}
		Camera main = Camera.main;
		if (main != null && (main.cullingMask & layerMask) != 0) return main;
		return null;
	}

	public static void SetActive (GameObject go, bool state) { SetActive(go, state, true); }

	/// <summary>
	/// Activates or deactivates the object. In compatibility mode, activating an object whose
	/// children are all inactive activates them too.
	/// </summary>
	public static void SetActive (GameObject go, bool state, bool compatibilityMode)
	{
		if (go == null) return;
		if (state) Activate(go.transform, compatibilityMode);
		else go.SetActive(false);
	}

	static void Activate (Transform t, bool compatibilityMode)
	{
		t.gameObject.SetActive(true);
		if (compatibilityMode)
		{
			for (int i = 0, imax = t.childCount; i < imax; ++i)
				if (t.GetChild(i).gameObject.activeSelf) return;
			for (int i = 0, imax = t.childCount; i < imax; ++i)
				Activate(t.GetChild(i), true);
		}
	}

	public static bool GetActive (Behaviour mb)
	{
		return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
	}

	public static bool GetActive (GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	public static T FindInParents<T> (GameObject go) where T : Component
	{
		if (go == null) return null;
		return go.GetComponentInParent<T>();
	}

	public static T FindInParents<T> (Transform trans) where T : Component
	{
		if (trans == null) return null;
		return trans.GetComponentInParent<T>();
	}

	/// <summary>Destroys the object; a game object is first taken out of its parent.</summary>
	public static void Destroy (Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	public static void DestroyImmediate (Object obj)
	{
		if (obj == null) return;
		Object.DestroyImmediate(obj);
	}
}
