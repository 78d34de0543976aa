/*
 * Holds the shared settings for all name cards and pools the labels of HUD text entries. Cards
 * read its curves and parallel style arrays when they add damage text. GetHUDEntry hands out a
 * pooled entry when one is free; otherwise it creates an entry labelled under the given HUD
 * object, up to 100 created entries. AddHUDEntry takes an entry back by moving its label under
 * m_UnusedEntry and hiding it. The first instance to start registers itself as
 * Global.WindowMgr.NameCard_Root.
 */
using UnityEngine;
using System.Collections.Generic;

public class CNameCardRoot : MonoBehaviour
{
    #region Damage Event
    public AnimationCurve m_DamageX;
    public AnimationCurve m_DamageY;
    public AnimationCurve m_DamageA;
    public AnimationCurve m_DamageS;

    public AnimationCurve m_SpecialX;
    public AnimationCurve m_SpecialY;
    public AnimationCurve m_SpecialA;
    public AnimationCurve m_SpecialS;

    public AnimationCurve m_InfluenceX;
    public AnimationCurve m_InfluenceY;
    public AnimationCurve m_InfluenceA;
    public AnimationCurve m_InfluenceS;

    public AnimationCurve m_RecoveryX;
    public AnimationCurve m_RecoveryY;
    public AnimationCurve m_RecoveryA;
    public AnimationCurve m_RecoveryS;

    /// <summary>
    /// The colour, effect, distance and spacing arrays are parallel and are indexed by the same
    /// gradient index or ENAME_CARD_COLOR_TYPE value.
    /// </summary>
    public Color[] m_GradientTop;
    public Color[] m_GradientBottom;

    public UILabel.Effect[] m_Effect;
    public Color[] m_EffectColor;
    public Vector2[] m_EffectDistance;

    public Vector2[] m_Spacing;
    #endregion Damage Event

    public GameObject m_UnusedEntry;
    public GameObject m_NameCardSlider_Prefab;

    List<HUDText.Entry> mUnusedEntryList = new List<HUDText.Entry>();
    /// <summary>
    /// mEntryList holds every entry ever created, in use or pooled, and its size caps creation at
    /// 100; mUnusedEntryList holds only the pooled ones.
    /// </summary>
    List<HUDText.Entry> mEntryList = new List<HUDText.Entry>();

    public void AddHUDEntry(HUDText.Entry Ent)
    {
        if (Ent != null && Ent.label != null)
        {
            Ent.label.transform.parent = m_UnusedEntry.transform;
            NGUITools.SetActive(Ent.label.gameObject, false);
            mUnusedEntryList.Add(Ent);
        }
    }

    public void RemoveHUDEntryAll()
    {
        for (int i = 0; i < mEntryList.Count; ++i)
        {
            HUDText.Entry e = mEntryList[i];
            if (e != null && e.label != null)
                NGUITools.Destroy(e.label.gameObject);
        }

        // Both lists are emptied, so pooled entries are dropped together with the created ones.
        mEntryList.Clear();
        mUnusedEntryList.Clear();
    }

    public HUDText.Entry GetHUDEntry(GameObject HUD)
    {
        HUDText.Entry ent = null;

        // Reuse takes the last pooled entry and resets its time, parent, draw depth and offsets.
        if (mUnusedEntryList.Count > 0)
        {
            ent = mUnusedEntryList[mUnusedEntryList.Count - 1];
            mUnusedEntryList.RemoveAt(mUnusedEntryList.Count - 1);
            ent.time = Time.realtimeSinceStartup;
            ent.label.transform.parent = HUD.transform;
            ent.label.depth = NGUITools.CalculateNextDepth(HUD);
            NGUITools.SetActive(ent.label.gameObject, true);

            ent.offsetX = 0f;
            ent.offsetY = 0f;
        }
        else
        {
            if (mEntryList.Count >= 100)
            {
                // Returns null once the cap is reached, so callers must handle getting no entry.
                return null;
            }

            ent = new HUDText.Entry();

            ent.time = Time.realtimeSinceStartup;
            ent.label = NGUITools.AddWidget<UILabel>(HUD);
            ent.label.name = "Entry";
            mEntryList.Add(ent);
        }
        return ent;
    }

    void Start()
    {
        if (Global.WindowMgr.NameCard_Root != null)
            return;

        Global.WindowMgr.NameCard_Root = this;
    }
}
