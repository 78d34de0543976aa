/*
 * Turns influence records into entries on an object's influence table and keeps their effects and
 * the local hero's UI in step. ApplyInfluence looks up the definition, builds the entry, requests
 * its effect, stores the entry under the record's Pos and, for the local hero, posts a notice and
 * updates the hero state window. UpdateInfluence refreshes an existing entry or falls back to
 * ApplyInfluence when the slot is empty. DelInfluence, ClearInfluence and DeletebyAttrib end
 * effects and remove entries, DeletebyAttrib by collecting indexes first and deleting each. UI
 * changes reach only an active CHeroStateWindow and only for an object of type MY_HERO.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PacketDataDef;

/*==============================================================================

    영향정보 매니져 ( 오브젝트 지속시간형 스킬같은것 )

==============================================================================*/

public class CInfluenceManager
{
    //-------------------------------------------------------------------------
    ///<summary>
    /// 영향정보 추가
    ///</summary>
    //-------------------------------------------------------------------------
    public void ApplyInfluence(INFLUENCE_INFO InfluenceInfo, CBaseObject  ApplyObject)
    {
        // A null target is ignored; nothing is stored.
        if (ApplyObject == null) return;

        CInfluenceInfo Info = new CInfluenceInfo();

        //-------------------------------------------------------------------------
        //  영향정보 텍스트 읽기
        //-------------------------------------------------------------------------
        SInfluenceDEF? InfluenceDEF = IGlobal.DataMgr.GetInfluenceDef(InfluenceInfo.InfluenceId);

        // An unknown InfluenceId gives null, so no entry is stored and no UI is touched.
        if (InfluenceDEF != null)
        {
            Info.m_InfluenceDEF = InfluenceDEF;
            // LeftTime arrives in milliseconds, e.g. 30000 becomes 30.0 seconds.
            Info.m_ApplyTime = (float)InfluenceInfo.LeftTime / 1000f;
            Info.m_Value = InfluenceInfo.Value;

            if (ApplyObject.Unit != null)
            {
                if (InfluenceDEF.Value.FileListId != 0)
                {
                    // Definitions carrying the NO_EFFECT bit are stored without any effect
                    // request.
                    if((InfluenceDEF.Value.Attrib & (uint)EINFLUENCE_ATTRIB.NO_EFFECT) == 0)
                    {    
                        // The lambda captures Info, so an effect created after the entry is stored
                        // is still written into that same stored entry.
                        SetInfluenceEffect(InfluenceDEF.Value.FileListId, ApplyObject, (CEffect eff) =>
                        {
                            if (eff == null) { Debug.LogWarning("eff==null"); return; }

                            if (ApplyObject == null || ApplyObject.Unit == null)
                            {
                                eff.EffectEnd(false);
                                return;
                            }

                            if (ApplyObject.Unit.DestroyModel == true)
                            {
                                eff.EffectEnd(false);
                                return;
                            }

                            // Aligns the effect with the model's local rotation before scaling and
                            // placing it.
                            eff.transform.localRotation = ApplyObject.Unit.GetModelLocalRotation();

                            if ((InfluenceDEF.Value.Attrib & (uint)EINFLUENCE_ATTRIB.EFFECT_AUTO_SCALE) != 0)
                            {
                                float fAutoScale = ApplyObject.GetModelAutoScaleValue();
                                if (fAutoScale != 0)
                                {
                                    switch (ApplyObject.ObjectIdentity.m_Type)
                                    {
                                        case EOBJECT_TYPE.MY_HERO:
                                        case EOBJECT_TYPE.OTHER_HERO:
                                            fAutoScale *= 0.5f;
                                            break;
                                    }

                                    eff.transform.localScale = new Vector3(fAutoScale, fAutoScale, fAutoScale);
                                }

                            }

                            // Same placement rule as SyncApplyEffect: heroes with a 0 model centre
                            // get a height of 1.5.
                            float Center = ApplyObject.Unit.ModelCenter;

                            if (Center == 0)
                            {
                                switch (ApplyObject.ObjectIdentity.m_Type)
                                {
                                    case EOBJECT_TYPE.MY_HERO:
                                    case EOBJECT_TYPE.OTHER_HERO:
                                        Center = 1.5f;
                                        break;
                                }
                            }

                            eff.transform.localPosition = new Vector3(0,Center , 0);
                            

                            Info.m_InfluenceEffect = eff;
                            eff.Play();
                        });
                    }
                }
            }

            // Added whether or not an effect was requested or has arrived; an index already in the
            // table makes this throw.
            ApplyObject.ObjectInfluence.AddInfluenceInfo(InfluenceInfo.Pos, Info);

            if (ApplyObject.GetObjectType() == EOBJECT_TYPE.MY_HERO)
            {
                // With NameId and TextId both above 0 the notice reads name, newline, text; with
                // NameId 0 it shows only the text; a TextId of 0 posts no notice.
                if (Info.m_InfluenceDEF.Value.NameId > 0)
                {
                    if(Info.m_InfluenceDEF.Value.TextId>0)
                    Global.NoticeMgr.AddNotic(Info.m_InfluenceDEF.Value.Id, Info.m_InfluenceDEF.Value.IconId, string.Format("{0}\n{1}", IGlobal.DataMgr.GetNameText(Info.m_InfluenceDEF.Value.NameId), IGlobal.DataMgr.GetGameText(Info.m_InfluenceDEF.Value.TextId)));
                }
                else
                {
                    if(Info.m_InfluenceDEF.Value.TextId>0)
                        Global.NoticeMgr.AddNotic(Info.m_InfluenceDEF.Value.Id, Info.m_InfluenceDEF.Value.IconId, string.Format("{0}", IGlobal.DataMgr.GetGameText(Info.m_InfluenceDEF.Value.TextId)));
                }

                // Passes the definition so only definitions with a handled UI update type change
                // the window.
                UpdateInfluenceUI(ApplyObject, Info.m_InfluenceDEF, true);

                CHeroStateWindow Window = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>(EWINDOW_ID.HeroStateWindow);
                if (Window != null)
                {
                    // The window receives the time in seconds along with the entry's overlap
                    // count.
                    Window.AddInfluence(InfluenceInfo.Pos, Info.m_ApplyTime, Info.m_InfluenceDEF.Value, Info.GetOverlapCount());
                }
            }
        }                
    }
    

    //-------------------------------------------------------------------------
    ///<summary>
    /// 영향정보 수정
    ///</summary>
    //-------------------------------------------------------------------------
    public void UpdateInfluence(INFLUENCE_INFO InfluenceInfo, CBaseObject ApplyObject)
    {
        if (ApplyObject == null) return;

        SInfluenceDEF? InfluenceDEF = IGlobal.DataMgr.GetInfluenceDef(InfluenceInfo.InfluenceId);

        if (InfluenceDEF.HasValue)
        {
            // Runs before the slot lookup; when the slot is empty, ApplyInfluence below calls it a
            // second time.
            UpdateInfluenceUI(ApplyObject, InfluenceDEF, true);
            CInfluenceInfo InfluenceInfoEx = ApplyObject.ObjectInfluence.GetInfluenceInfo(InfluenceInfo.Pos);

            // A missing slot is treated as a new influence and handed to ApplyInfluence.
            if (InfluenceInfoEx != null)
            {
                // LeftTime is passed in milliseconds here because UpdateInfluenceInfo divides by
                // 1000 itself; the window below is given seconds directly.
                ApplyObject.ObjectInfluence.UpdateInfluenceInfo(InfluenceInfo.Pos, (float)InfluenceInfo.LeftTime, InfluenceInfo.Value);

                if (ApplyObject.GetObjectType() == EOBJECT_TYPE.MY_HERO)
                {
                    CHeroStateWindow Window = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>(EWINDOW_ID.HeroStateWindow);
                    if (Window != null)
                    {
                        Window.UpdateInfluence(InfluenceInfo.Pos, (float)InfluenceInfo.LeftTime/1000f, InfluenceDEF, InfluenceInfoEx.GetOverlapCount());
                    }
                }
            }
            else ApplyInfluence(InfluenceInfo, ApplyObject);
        }
    }


    //-------------------------------------------------------------------------
    ///<summary>
    /// 영향정보 삭제
    ///</summary>
    //-------------------------------------------------------------------------
    public void DelInfluence(UInt16 Idx, CBaseObject ApplyObject)
    {
        if (ApplyObject == null) return;

        CInfluenceInfo InfluenceInfo = ApplyObject.ObjectInfluence.GetInfluenceInfo(Idx);

        // An unknown index does nothing, including no window update.
        if (InfluenceInfo == null) return;

        // Effect is ended and the UI told of the removal before the entry is dropped, while its
        // definition is still reachable.
        if (InfluenceInfo.m_InfluenceEffect != null)
            InfluenceInfo.m_InfluenceEffect.EffectEnd(true);

        UpdateInfluenceUI(ApplyObject, InfluenceInfo.m_InfluenceDEF, false);

        ApplyObject.ObjectInfluence.DelInfluenceInfo(Idx);


        if (ApplyObject.GetObjectType() == EOBJECT_TYPE.MY_HERO)
        {
            CHeroStateWindow Window = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>(EWINDOW_ID.HeroStateWindow);
            if (Window != null)
            {
                Window.DelInfluence(Idx);
            }
        }
    }

    //-------------------------------------------------------------------------
    ///<summary>
    /// 영향정보 삭제
    ///</summary>
    //-------------------------------------------------------------------------
    public void ClearInfluence(CBaseObject ApplyObject)
    {
        if (ApplyObject == null) return;

        // Ending effects and clearing the table is left to CInfluence.Clear.
        if (ApplyObject.ObjectInfluence != null)
        {
            ApplyObject.ObjectInfluence.Clear();
        }


        if (ApplyObject.GetObjectType() == EOBJECT_TYPE.MY_HERO)
        {
            // Resets the hero window's influence UI without checking each definition's
            // UpdateUIType.
            UpdateInfluenceUI_All(false);

            CHeroStateWindow Window = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>(EWINDOW_ID.HeroStateWindow);
            if (Window != null)
            {
                Window.DelInfluence();
            }
        }
    }

    //-------------------------------------------------------------------------
    ///<summary>
    /// 영향정보 속성별로 삭제
    ///</summary>
    //-------------------------------------------------------------------------
    public void DeletebyAttrib(EINFLUENCE_ATTRIB Type, CBaseObject ApplyObject)
    {
        if (ApplyObject == null) return;

        // Keys are collected before deleting because DelInfluence removes from the dictionary,
        // which would invalidate an enumerator still walking it.
        List<UInt16> AttribList = new List<UInt16>();
        ApplyObject.ObjectInfluence.GetAttrib(Type, ref AttribList);

        for (int i = 0; i < AttribList.Count; i++)
        {
            DelInfluence(AttribList[i], ApplyObject);
        }
    }


    //-------------------------------------------------------------------------
    ///<summary>
    /// 영향정보 이펙트
    ///</summary>
    //-------------------------------------------------------------------------
    public void SetInfluenceEffect(uint EffectPathIdx, CBaseObject BaseObject,Action<CEffect> Complete)
    {
        // Without a unit, CreateEffect is not called and the callback never runs, so no effect is
        // attached.
        if (BaseObject != null && BaseObject.Unit != null)
        {
            // The effect is created under the unit's AttachTransform, which is why the callers set
            // local position, rotation and scale.
            Global.EffectMgr.CreateEffect(EffectPathIdx, BaseObject.Unit.AttachTransform, 1, Complete);
        }
    }

    //-------------------------------------------------------------------------
    ///<summary>
    /// 영향정보 UI 갱신
    ///</summary>
    //-------------------------------------------------------------------------
    public void UpdateInfluenceUI(CBaseObject ApplyObject, SInfluenceDEF? InfluenceDEF, bool bSet)
    {
        // Returns early for a missing definition, a UpdateUIType of 0, or any object other than
        // the local hero.
        if (InfluenceDEF == null) return;

        if (InfluenceDEF.Value.UpdateUIType == 0) return;

        if (ApplyObject.GetObjectType() != EOBJECT_TYPE.MY_HERO) return;

        // Only HERO_STATE_WIN is handled; other UI update types do nothing here.
        switch ((EINFLUENCE_UI_UPDATE)InfluenceDEF.Value.UpdateUIType)
        {
            case EINFLUENCE_UI_UPDATE.HERO_STATE_WIN:
                {
                    CHeroStateWindow Window = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>(EWINDOW_ID.HeroStateWindow);
                    if (Window != null)
                    {
                        Window.UpdateInfluenceUI(bSet);

                    }

                }
                break;
        }		

    }


    /// <summary>
    /// Unlike UpdateInfluenceUI, applies no definition or object-type filter.
    /// </summary>
    public void UpdateInfluenceUI_All(bool bSet)
    {
        CHeroStateWindow Window = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>(EWINDOW_ID.HeroStateWindow);
        if (Window != null)
        {
            Window.UpdateInfluenceUI(bSet);
        }
    }


    //-------------------------------------------------------------------------
    //      UI 업데이트 체크
    //-------------------------------------------------------------------------

    public bool IsUpdateInfluenceUI(EINFLUENCE_UI_UPDATE Type, CBaseObject ApplyObject)
    {
        List<CInfluenceInfo> InfluenceInfo = ApplyObject.ObjectInfluence.GetUpdateUIType(Type);

        // True when at least one entry has the given UI update type; the null list returned for no
        // match gives false.
        if (InfluenceInfo != null && InfluenceInfo.Count > 0) return true;

        return false;
    }

    //-------------------------------------------------------------------------

};


//=============================================================================
//                              END OF FILE
//=============================================================================
