// Stand-in for NGUI's UIAtlas: a named list of sprites (UISpriteData), looked up by name. Nothing
// is drawn; the atlas art is a placeholder.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[SerializeField] Material material;
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();
	[SerializeField] UIAtlas mReplacement;

	public Material spriteMaterial { get { return (mReplacement != null) ? mReplacement.spriteMaterial : material; } set { material = value; } }

	public List<UISpriteData> spriteList
	{
		get { return (mReplacement != null) ? mReplacement.spriteList : mSprites; }
		set { if (mReplacement != null) mReplacement.spriteList = value; else mSprites = value; }
	}

	public UIAtlas replacement { get { return mReplacement; } set { mReplacement = (value == this) ? null : value; } }

	public UISpriteData GetSprite (string name)
	{
		if (mReplacement != null) return mReplacement.GetSprite(name);
		if (string.IsNullOrEmpty(name)) return null;
		for (int i = 0, imax = mSprites.Count; i < imax; ++i)
		{
			UISpriteData s = mSprites[i];
			if (s != null && s.name == name) return s;
		}
		return null;
	}

	public void MarkAsChanged () { }
}
