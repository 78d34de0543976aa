/*
 * Keeps, for one game object, a table of its active timed influences keyed by a 16-bit slot index,
 * each entry holding its definition, remaining time, value and, once spawned, its effect. Entries
 * are added, updated and removed by index, and Clear ends every attached effect before emptying
 * the table. SyncApplyEffect walks the table and requests an effect for each entry that names an
 * effect file but has none yet, then attaches, scales and positions it when the asynchronous
 * callback fires. The remaining methods scan the table for attribute bits or a UI update type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/*==============================================================================

    영향정보 ( 오브젝트 지속시간형 스킬같은것 )

==============================================================================*/

public class CInfluence
{
    //-------------------------------------------------------------------------

    CBaseObject m_BaseObjcet;                               //  캐릭터 기본 클래스
    /// <summary>
    /// Keyed by the slot index the entries arrive with; Dictionary.Add throws on an index already
    /// present.
    /// </summary>
    Dictionary<UInt16, CInfluenceInfo> m_InfluenceInfo = new Dictionary<UInt16, CInfluenceInfo>();

    //-------------------------------------------------------------------------
    //      영향정보
    //-------------------------------------------------------------------------

    public CInfluence(CBaseObject BaseObjcet)
    {
        m_BaseObjcet = BaseObjcet;
    }


    /// <summary>
    /// Only calls SyncApplyEffect, so it spawns effects for stored entries that lack one; on an
    /// empty table it does nothing.
    /// </summary>
    public void Init()
    {
        SyncApplyEffect();
    }

    //-------------------------------------------------------------------------
    ///<summary>
    /// 정보 삭제
    ///</summary>
    //-------------------------------------------------------------------------
    public void Clear()
    {
        Dictionary<UInt16, CInfluenceInfo>.Enumerator em = m_InfluenceInfo.GetEnumerator();

        while (em.MoveNext())
        {
            CInfluenceInfo InfluenceInfo = em.Current.Value;

            // An entry whose effect was never requested, or whose request has not completed, has a
            // null effect and is skipped.
            if(InfluenceInfo.m_InfluenceEffect != null)
                InfluenceInfo.m_InfluenceEffect.EffectEnd(true);
        }

        // Entries are dropped only after their effects have been ended, so no live effect is left
        // without an owning entry.
        m_InfluenceInfo.Clear();
    }

    //-------------------------------------------------------------------------
    ///<summary>
    /// 영향정보 이펙트 적용
    ///</summary>
    //-------------------------------------------------------------------------
    public void SyncApplyEffect()
    {
        Dictionary<UInt16, CInfluenceInfo>.Enumerator em = m_InfluenceInfo.GetEnumerator();

        while (em.MoveNext())
        {
            CInfluenceInfo InfluenceInfo = em.Current.Value;

            // Checked for each entry; while the object has no unit, no effects are requested and
            // every entry keeps a null effect, so a later call can try again.
            if (m_BaseObjcet.Unit != null)
            {
                // Only entries without an effect are requested, which lets Init be called again
                // without respawning effects that already exist.
                if (InfluenceInfo.m_InfluenceEffect == null)
                {
                    // A FileListId of 0 means the definition has no effect to show.
                    if (InfluenceInfo.m_InfluenceDEF.Value.FileListId != 0)
                    {
                        // The callback runs once the effect manager has created the effect, so the
                        // object and its unit are checked again inside it.
                        Global.InfluenceMgr.SetInfluenceEffect(InfluenceInfo.m_InfluenceDEF.Value.FileListId, m_BaseObjcet, (CEffect eff) =>
                        {
                            if (eff == null) { Debug.LogWarning("eff==null"); return; }

                            // If the object or its unit is gone by then, the new effect is ended
                            // and not stored.
                            if (m_BaseObjcet == null || m_BaseObjcet.Unit == null)
                            {
                                eff.EffectEnd(false);
                                return;
                            }

                            if (m_BaseObjcet.Unit.DestroyModel)
                            {
                                eff.EffectEnd(false);
                                return;
                            }

                            // With the auto-scale bit set, a model scale of 2.0 on a hero becomes
                            // 1.0 on every axis; a scale of 0 leaves the effect's own scale
                            // untouched.
                            if ((InfluenceInfo.m_InfluenceDEF.Value.Attrib & (uint)EINFLUENCE_ATTRIB.EFFECT_AUTO_SCALE) != 0)
                            {
                                float fAutoScale = m_BaseObjcet.GetModelAutoScaleValue();

                                if (fAutoScale != 0)
                                {
                                    switch (m_BaseObjcet.ObjectIdentity.m_Type)
                                    {
                                        case EOBJECT_TYPE.MY_HERO:
                                        case EOBJECT_TYPE.OTHER_HERO:
                                            fAutoScale *= 0.5f;
                                            break;
                                    }

                                    eff.transform.localScale = new Vector3(fAutoScale, fAutoScale, fAutoScale);
                                }

                            }

                            // Height of the effect above its attach point; a hero with a 0 centre
                            // falls back to 1.5, other object types stay at 0.
                            float Center = m_BaseObjcet.Unit.ModelCenter;

                            if (Center == 0)
                            {
                                switch (m_BaseObjcet.ObjectIdentity.m_Type)
                                {
                                    case EOBJECT_TYPE.MY_HERO:
                                    case EOBJECT_TYPE.OTHER_HERO:
                                        Center = 1.5f;
                                        break;
                                }
                            }

                            eff.transform.localPosition = new Vector3(0, Center, 0);
                            
                            // Stored before Play so Clear and the manager's DelInfluence can end
                            // it later.
                            InfluenceInfo.m_InfluenceEffect=eff;
                            eff.Play();
                        });
                    }
                }
            }
        }
    }

    //-------------------------------------------------------------------------
    ///<summary>
    /// 영향정보 찾기
    ///</summary>
    //-------------------------------------------------------------------------
    public CInfluenceInfo GetInfluenceInfo(UInt16 Idx)
    {
        // Returns null for an unknown index instead of throwing.
        if (!m_InfluenceInfo.ContainsKey(Idx)) return null;

        return m_InfluenceInfo[Idx];
    }


    //-------------------------------------------------------------------------
    ///<summary>
    /// 영향정보 삭제
    ///</summary>
    //-------------------------------------------------------------------------
    public  void DelInfluenceInfo(UInt16 Idx)                       
    {        
        // Only removes the entry; it does not end the effect, which DelInfluence in the manager
        // does first.
        m_InfluenceInfo.Remove(Idx);
    }

    //-------------------------------------------------------------------------
    ///<summary>
    /// 영향정보 추가
    ///</summary>
    //-------------------------------------------------------------------------
    public void AddInfluenceInfo(UInt16 Idx, CInfluenceInfo InfluenceInfo)    
    {        
        // Throws if the index is already present, so callers route repeated indexes through the
        // update path.
        m_InfluenceInfo.Add(Idx, InfluenceInfo);
    }    

    //-------------------------------------------------------------------------
    ///<summary>
    /// 영향정보 수정
    ///</summary>
    //-------------------------------------------------------------------------
    public  void UpdateInfluenceInfo(UInt16 Idx, float ApplyTime, float Value)
    {
        // Unknown indexes are ignored, as are stored null entries below.
        if (!m_InfluenceInfo.ContainsKey(Idx)) return;

        CInfluenceInfo InfluenceInfo = m_InfluenceInfo[Idx];

        if (InfluenceInfo == null) return;

        // Input is in milliseconds and stored in seconds, e.g. 2500 becomes 2.5.
        InfluenceInfo.m_ApplyTime = ApplyTime/1000f;
        InfluenceInfo.m_Value = Value;
    }


    //-------------------------------------------------------------------------
    ///<summary>
    /// 속성찾기
    ///</summary>
    //-------------------------------------------------------------------------
    public void GetAttrib(EINFLUENCE_ATTRIB Type, ref List<ushort> List)                
    {
        // Appends matching keys to the caller's list without clearing it; an entry matches if it
        // shares any bit with Type, and entries without a definition are skipped.
        Dictionary<UInt16, CInfluenceInfo>.Enumerator  em = m_InfluenceInfo.GetEnumerator();

        while (em.MoveNext())
        {
            CInfluenceInfo InfluenceInfo = em.Current.Value;

            if (InfluenceInfo.m_InfluenceDEF != null)
            {
                if ((InfluenceInfo.m_InfluenceDEF.Value.Attrib & (uint)Type) != 0)
                    List.Add(em.Current.Key);
            }
        }
    }


    //-------------------------------------------------------------------------
    ///<summary>
    /// 업데이트 UI 체크
    ///</summary>
    //-------------------------------------------------------------------------
    public List<CInfluenceInfo> GetUpdateUIType(EINFLUENCE_UI_UPDATE Type)            
    {
        // Stays null when nothing matches, so callers get null rather than an empty list and must
        // check for it.
        List<CInfluenceInfo> InfluenceList = null;

        Dictionary<UInt16, CInfluenceInfo>.Enumerator em = m_InfluenceInfo.GetEnumerator();

        while (em.MoveNext())
        {
            CInfluenceInfo InfluenceInfo = em.Current.Value;

            if (InfluenceInfo.m_InfluenceDEF != null)
            {
                // Matches on equality of the definition's UpdateUIType with the enum value cast to
                // UInt16.
                if (InfluenceInfo.m_InfluenceDEF.Value.UpdateUIType == (UInt16)Type)
                {
                    if (InfluenceList == null) InfluenceList = new List<CInfluenceInfo>();
                    InfluenceList.Add(InfluenceInfo);
                }
            }
        }
        return InfluenceList;
    }



    //-------------------------------------------------------------------------
}
