/*
 * Turns numeric file ids into effect and bullet instances, preloads the effects a linked skill
 * uses, and works out per-id pool sizes and limits from the device memory level and the effect
 * options. Each create call first looks the id up with IGlobal.DataMgr.GetFileList. Entries whose
 * PathType is 39 go through CheckEffectDynamicPool and are spawned from Global.DynamicPoolMgr. All
 * other entries are loaded with IGlobal.AssetBundleMgr.LoadCache and then instantiated. Results
 * come back only through the Complete callback, which gets null on any failure, so a caller cannot
 * rely on an instance existing when the call returns. Effects without a target go under a shared
 * root held by Parents, which ClearSceneData later walks.
 */
using UnityEngine;
using System.Collections.Generic;

public class CEffectManager
{
    /// <summary>
    /// Does no setup. The shared effects root is built lazily by Parents the first time an effect
    /// needs it.
    /// </summary>
    public CEffectManager()
    {
    }

    /// <summary>
    /// Backing field for Parents. It stays null until the first effect is parented to the shared
    /// root, and ClearSceneData relies on that null to do nothing when no root exists. If the root
    /// object has been destroyed, Unity's overloaded null comparison reports it as null, and
    /// Parents then builds a new one.
    /// </summary>
    Transform m_EffParent = null;
    /// <summary>
    /// Lazily creates a GameObject named "Effects" and caches its transform, so every effect
    /// parented here shares one root in the hierarchy.
    /// </summary>
    Transform Parents
    {
        get
        {
            if (m_EffParent == null)
            {
                GameObject obj = new GameObject("Effects");
                // Marking the root DontDestroyOnLoad keeps it, and every effect under it, alive
                // across scene loads. Ending those effects is left to ClearSceneData.
                GameObject.DontDestroyOnLoad(obj);
                m_EffParent = obj.transform;
            }
            return m_EffParent;
        }
    }

    /// <summary>
    /// Reads the field rather than the Parents property, so calling this before any effect has been
    /// created never creates the root object.
    /// </summary>
    public void ClearSceneData()
    {
        if (m_EffParent == null)
        {
            return;
        }

        if (m_EffParent.childCount != 0)
        {
            // Visits each direct child by index and reads childCount again on every pass. Children
            // that carry no CEffect component are left untouched.
            for (int i = 0; i != m_EffParent.childCount; ++i)
            {
                // Only direct children of the root are inspected. Effects parented to a Target by
                // the overloads below are not reached by this loop.
                CEffect effect = m_EffParent.GetChild(i).GetComponent<CEffect>();
                if (effect != null)
                {
                    effect.EffectEnd(false);
                }
            }
        }
    }

    /// <summary>
    /// Walks every skill in the linked skill list and, for each one, follows its action chain,
    /// preloading every nonzero effect id the chain references. Preloading happens through Preload,
    /// so pooled and bundle-based effects are each warmed by their own route.
    /// </summary>
    public void PreloadSkill(ushort LinkSkillID)
    {
        List<SLinkSkill> listLinkSkill = IGlobal.DataMgr.GetLinkSkillList(LinkSkillID);
        for (int i = 0; i < listLinkSkill.Count; ++i)
        {
            // A skill id with no definition is skipped. The remaining skills in the list are still
            // processed.
            SSkillDEF? kSkillInfo = IGlobal.DataMgr.GetSkillDef(listLinkSkill[i].SkillId);
            if (kSkillInfo == null)
                continue;

            // An ActionId of 0 marks a skill with no action, so there is nothing to preload for
            // it.
            if (kSkillInfo.Value.ActionId == 0)
                continue;

            SSkillAction? action = IGlobal.DataMgr.GetSkillAction(kSkillInfo.Value.ActionId);
            if (action == null)
                continue;

            // Follows the action chain through LinkId. For example, an action linking to a second
            // action whose LinkId is 0 preloads the effects of both actions and then stops.
            do
            {
                // Each of the five effect slots is preloaded only when its id is nonzero. An
                // action whose StartEffectId is 12 and whose other slots are 0 preloads file 12
                // alone.
                if (action.Value.StartEffectId != 0) Preload(action.Value.StartEffectId);

                if (action.Value.RunEffectId != 0) Preload(action.Value.RunEffectId);

                if (action.Value.TargetStartEffectId != 0) Preload(action.Value.TargetStartEffectId);

                if (action.Value.TargetRunEffectId != 0) Preload(action.Value.TargetRunEffectId);

                if (action.Value.TargetHitEffectId != 0) Preload(action.Value.TargetHitEffectId);

                // The chain ends either when LinkId is 0 or when the linked id has no action
                // entry.
                if (action.Value.LinkId == 0)
                    break;

                action = IGlobal.DataMgr.GetSkillAction(action.Value.LinkId);
                if (action == null)
                    break;

            } while (true);
        }
    }

    /// <summary>
    /// Warms an effect without creating a visible instance. An unknown id logs a warning and
    /// returns without any callback.
    /// </summary>
    public void Preload(uint FileID)
    {
        SFileList? FL = IGlobal.DataMgr.GetFileList(FileID);
        if (FL == null)
        {
            Debug.LogWarning("error FileID:" + FileID);
            return;
        }

        // PathType 39 entries are handled by the dynamic pool. The pool is created or awaited
        // first, and PreloadPoolTime runs only once CheckEffectDynamicPool reports the pool ready.
        if (FL.Value.PathType == 39)
        {
            CheckEffectDynamicPool(FL.Value.FilePath, (int)FileID,
                () =>
                {
                    Global.DynamicPoolMgr.PreloadPoolTime(FL.Value.FilePath);
                });
        }
        else
        {
            // The load callback only reports a failed load. The loaded object itself is not used
            // or stored here.
            System.Action<Object> Complete = (Object obj) =>
            {
                if (obj == null)
                {
                    Debug.LogError("obj == null assetName:" + FL.Value.FilePath);
                    return;
                }
            };

            // The bundle request is keyed by AssetName, while FilePath appears here only in the
            // error message.
            IGlobal.AssetBundleMgr.LoadCache(FL.Value.AssetName, Complete);
        }
    }

    // CreateEffect
    public void CreateEffect(uint FileID, System.Action<CEffect> Complete)
    {
        // An unknown id calls Complete(null) synchronously, before this method returns. Every
        // CreateEffect overload and CreateBullet begin the same way.
        SFileList? FL = IGlobal.DataMgr.GetFileList(FileID);
        if (FL == null)
        {
            Debug.LogWarning("error FileID:" + FileID);
            if (Complete != null)
            {
                Complete(null);
            }
            return;
        }

        if (FL.Value.PathType == 39)
        {
            CheckEffectDynamicPool(FL.Value.FilePath, (int)FileID,
                () =>
                {
                    // Spawn can return null, and then Complete receives null. A spawned object is
                    // parented under the shared root, and its CEffect component is passed on
                    // without a null check, so Complete may still receive null for an object that
                    // exists.
                    GameObject go = Global.DynamicPoolMgr.Spawn(FL.Value.FileName);
                    if (go == null)
                    {
                        if (Complete != null)
                        {
                            Complete(null);
                        }
                        return;
                    }
                    go.transform.parent = Parents;
                    if (Complete != null)
                    {
                        Complete(go.GetComponent<CEffect>());
                    }
                });
        }
        else
        {
            System.Action<Object> load_complete = (Object obj) =>
            {
                if (obj == null)
                {
                    if (Complete != null)
                    {
                        Complete(null);
                    }
                    return;
                }
                // Bundle-loaded objects are instantiated fresh on every call rather than reused.
                // Like the pooled path, the object ends up under the shared root.
                GameObject go = GameObject.Instantiate(obj) as GameObject;
                go.transform.parent = Parents;
                if (Complete != null)
                {
                    Complete(go.GetComponent<CEffect>());
                }
            };
            IGlobal.AssetBundleMgr.LoadCache(FL.Value.AssetName, load_complete);
        }
    }

    /// <summary>
    /// Places the effect at Target's world position and parents it to Target, so it follows the
    /// target afterwards.
    /// </summary>
    public void CreateEffect(uint FileID, Transform Target, System.Action<CEffect> Complete)
    {
        SFileList? FL = IGlobal.DataMgr.GetFileList(FileID);
        if (FL == null)
        {
            Debug.LogWarning("error FileID:" + FileID);
            if (Complete != null)
            {
                Complete(null);
            }
            return;
        }

        if (FL.Value.PathType == 39)
        {
            CheckEffectDynamicPool(FL.Value.FilePath, (int)FileID,
                () =>
                {
                    // The target is checked inside the callback because the pool may only become
                    // ready later, and a Target destroyed in the meantime compares equal to null
                    // under Unity's rules. In that case nothing is spawned.
                    if (Target == null)
                    {
                        if (Complete != null)
                        {
                            Complete(null);
                        }
                        return;
                    }
                    GameObject go = Global.DynamicPoolMgr.Spawn(FL.Value.FileName);
                    if (go == null)
                    {
                        if (Complete != null)
                        {
                            Complete(null);
                        }
                        return;
                    }
                    // A spawned object without a CEffect component is reported with its id and
                    // path, and Complete receives null.
                    CEffect Effect = go.GetComponent<CEffect>();
                    if (Effect == null)
                    {
                        Debug.LogWarning(string.Format("Effect==null FileID:{0} FilePath:{1}", FL.Value.Id, FL.Value.FilePath));
                        if (Complete != null)
                        {
                            Complete(null);
                        }
                        return;
                    }
                    // Position is set before parenting. Unity's parent setter keeps the world
                    // position, so the effect stays exactly at Target's position once it becomes a
                    // child.
                    Effect.transform.position = Target.position;
                    Effect.transform.parent = Target;
                    if (Complete != null)
                    {
                        Complete(Effect);
                    }
                });
        }
        else
        {
            System.Action<Object> load_complete = (Object obj) =>
            {
                if (obj == null)
                {
                    if (Complete != null)
                    {
                        Complete(null);
                    }
                    return;
                }
                // The loaded asset is checked first and the target second, both before
                // Instantiate, so nothing is created when either one is missing.
                if (Target == null)
                {
                    if (Complete != null)
                    {
                        Complete(null);
                    }
                    return;
                }
                GameObject go = GameObject.Instantiate(obj) as GameObject;
                CEffect Effect = go.GetComponent<CEffect>();
                if (Effect == null)
                {
                    if (Complete != null)
                    {
                        Complete(null);
                    }
                    return;
                }
                Effect.transform.position = Target.position;
                Effect.transform.parent = Target;
                if (Complete != null)
                {
                    Complete(Effect);
                }
            };
            IGlobal.AssetBundleMgr.LoadCache(FL.Value.AssetName, load_complete);
        }
    }

    /// <summary>
    /// Same placement as the Target overload, but also scales the effect by EffectScale and
    /// forwards the scale to the particle and attach-control handling of CEffect.
    /// </summary>
    public void CreateEffect(uint FileID, Transform Target, float EffectScale, System.Action<CEffect> Complete)
    {
        SFileList? FL = IGlobal.DataMgr.GetFileList(FileID);
        if (FL == null)
        {
            Debug.LogWarning("error FileID:" + FileID);
            if (Complete != null)
            {
                Complete(null);
            }
            return;
        }

        if (FL.Value.PathType == 39)
        {
            CheckEffectDynamicPool(FL.Value.FilePath, (int)FileID,
                () =>
                {
                    if (Target == null)
                    {
                        if (Complete != null)
                        {
                            Complete(null);
                        }
                        return;
                    }
                    GameObject go = Global.DynamicPoolMgr.Spawn(FL.Value.FileName);
                    if (go == null)
                    {
                        if (Complete != null)
                        {
                            Complete(null);
                        }
                        return;
                    }
                    CEffect Effect = go.GetComponent<CEffect>();
                    if (Effect == null)
                    {
                        if (Complete != null)
                        {
                            Complete(null);
                        }
                        return;
                    }
                    Effect.transform.position = Target.position;
                    // The exact comparison with 1f means a factor of exactly 1 skips all scaling
                    // work. The local scale is multiplied before parenting, while the effect is
                    // still positioned in world space.
                    if (EffectScale != 1f) Effect.transform.localScale *= EffectScale;
                    Effect.transform.parent = Target;
                    // Trace for particle-only effects: with a local scale of (1,1,1) and
                    // EffectScale 2, the multiply above gives (2,2,2). If Target is unscaled,
                    // finalScale is (4,4,4), so UpdateParticleScale receives about 6.93.
                    if (EffectScale != 1f)
                    {
                        if (Effect.m_OnlyParticle)
                        {
                            Vector3 finalScale = Effect.transform.localScale * EffectScale;
                            Effect.UpdateParticleScale(finalScale.magnitude);
                        }
                        // SetSacleFormAttachControl receives the raw factor whether or not the
                        // effect is particle-only.
                        Effect.SetSacleFormAttachControl(EffectScale);
                    }
                    if (Complete != null)
                    {
                        Complete(Effect);
                    }
                });
        }
        else
        {
            System.Action<Object> load_complete = (Object obj) =>
            {
                if (obj == null)
                {
                    if (Complete != null)
                    {
                        Complete(null);
                    }
                    return;
                }
                if (Target == null)
                {
                    if (Complete != null)
                    {
                        Complete(null);
                    }
                    return;
                }
                GameObject go = GameObject.Instantiate(obj) as GameObject;
                CEffect Effect = go.GetComponent<CEffect>();
                if (Effect == null)
                {
                    if (Complete != null)
                    {
                        Complete(null);
                    }
                    return;
                }
                Effect.transform.position = Target.position;
                // The bundle branch repeats the pooled branch step for step: scale, parent, then
                // particle and attach-control updates.
                if (EffectScale != 1f) Effect.transform.localScale *= EffectScale;
                Effect.transform.parent = Target;
                if (EffectScale != 1f)
                {
                    if (Effect.m_OnlyParticle)
                    {
                        Vector3 finalScale = Effect.transform.localScale * EffectScale;
                        Effect.UpdateParticleScale(finalScale.magnitude);
                    }
                    Effect.SetSacleFormAttachControl(EffectScale);
                }
                if (Complete != null)
                {
                    Complete(Effect);
                }
            };
            IGlobal.AssetBundleMgr.LoadCache(FL.Value.AssetName, load_complete);
        }
    }

    /// <summary>
    /// StartPos is a world-space position. It is applied before parenting, so the effect appears at
    /// StartPos and then moves with Target.
    /// </summary>
    public void CreateEffect(uint FileID, Transform Target, Vector3 StartPos, System.Action<CEffect> Complete)
    {
        SFileList? FL = IGlobal.DataMgr.GetFileList(FileID);
        if (FL == null)
        {
            Debug.LogWarning("error FileID:" + FileID);
            if (Complete != null)
            {
                Complete(null);
            }
            return;
        }

        if (FL.Value.PathType == 39)
        {
            CheckEffectDynamicPool(FL.Value.FilePath, (int)FileID,
                () =>
                {
                    // check for destroyed Target
                    if (Target == null)
                    {
                        if (Complete != null)
                        {
                            Complete(null);
                        }
                        return;
                    }
                    // spawn what we want
                    GameObject go = Global.DynamicPoolMgr.Spawn(FL.Value.FileName);
                    if (go == null)
                    {
                        Debug.LogWarning(string.Format("DynamicPool Init? FileID:{0} FilePath:{1}", FL.Value.Id, FL.Value.FilePath));
                        if (Complete != null)
                        {
                            Complete(null);
                        }
                        return;
                    }
                    CEffect Effect = go.GetComponent<CEffect>();
                    if (Effect == null)
                    {
                        Debug.LogWarning(string.Format("Effect==null FileID:{0} FilePath:{1}", FL.Value.Id, FL.Value.FilePath));
                        if (Complete != null)
                        {
                            Complete(null);
                        }
                        return;
                    }
                    // Because the parent setter keeps world position, the effect's local offset
                    // under Target becomes whatever separates StartPos from Target.
                    Effect.transform.position = StartPos;
                    Effect.transform.parent = Target;
                    if (Complete != null)
                    {
                        Complete(Effect);
                    }
                });
        }
        else
        {
            System.Action<Object> load_complete = (Object obj) =>
            {
                // In the bundle branch a null asset is checked before the target, and a missing
                // CEffect logs only the file path.
                if (obj == null)
                {
                    if (Complete != null)
                    {
                        Complete(null);
                    }
                    return;
                }
                if (Target == null)
                {
                    if (Complete != null)
                    {
                        Complete(null);
                    }
                    return;
                }
                GameObject go = GameObject.Instantiate(obj) as GameObject;
                CEffect Effect = go.GetComponent<CEffect>();
                if (Effect == null)
                {
                    Debug.LogWarning("Effect==null " + FL.Value.FilePath);
                    if (Complete != null)
                    {
                        Complete(null);
                    }
                    return;
                }
                Effect.transform.position = StartPos;
                Effect.transform.parent = Target;
                if (Complete != null)
                {
                    Complete(Effect);
                }
            };
            IGlobal.AssetBundleMgr.LoadCache(FL.Value.AssetName, load_complete);
        }
    }

    /// <summary>
    /// Parents the effect to Target. When EffectOriginalTransform is true, the prefab's own
    /// transform values are reapplied as local values under Target instead of being preserved in
    /// world space.
    /// </summary>
    public void CreateEffect(uint FileID, Transform Target, bool EffectOriginalTransform, System.Action<CEffect> Complete)
    {
        SFileList? FL = IGlobal.DataMgr.GetFileList(FileID);
        if (FL == null)
        {
            Debug.LogWarning("error FileID:" + FileID);
            if (Complete != null)
            {
                Complete(null);
            }
            return;
        }

        if (FL.Value.PathType == 39)
        {
            CheckEffectDynamicPool(FL.Value.FilePath, (int)FileID,
                () =>
                {
                    // check for destroyed Target
                    if (Target == null)
                    {
                        if (Complete != null)
                        {
                            Complete(null);
                        }
                        return;
                    }
                    // spawn what we want
                    GameObject go = Global.DynamicPoolMgr.Spawn(FL.Value.FileName);
                    if (go == null)
                    {
                        if (Complete != null)
                        {
                            Complete(null);
                        }
                        return;
                    }
                    CEffect Effect = go.GetComponent<CEffect>();
                    if (Effect == null)
                    {
                        if (Complete != null)
                        {
                            Complete(null);
                        }
                        return;
                    }

                    // The world position, local scale and local Euler angles are captured before
                    // parenting and written back afterwards as local values. The prefab's authored
                    // placement therefore becomes an offset from Target.
                    if (EffectOriginalTransform)
                    {
                        // Example: a prefab spawned at world (0,1,0) ends up at local (0,1,0)
                        // under Target, which is one unit above the target in its own space,
                        // wherever the target is.
                        Vector3 globalPos = Effect.transform.position;
                        Vector3 scale = Effect.transform.localScale;
                        Vector3 rot = Effect.transform.localEulerAngles;
                        Effect.transform.parent = Target;
                        Effect.transform.localScale = scale;
                        Effect.transform.localEulerAngles = rot;
                        Effect.transform.localPosition = globalPos;
                    }
                    else
                    {
                        // Without the flag the parent setter keeps the world pose, so the effect
                        // stays where it spawned and only follows Target from then on.
                        Effect.transform.parent = Target;
                    }
                    if (Complete != null)
                    {
                        Complete(Effect);
                    }
                });
        }
        else
        {
            System.Action<Object> load_complete = (Object obj) =>
            {
                if (obj == null)
                {
                    if (Complete != null)
                    {
                        Complete(null);
                    }
                    return;
                }
                if (Target == null)
                {
                    if (Complete != null)
                    {
                        Complete(null);
                    }
                    return;
                }
                GameObject go = GameObject.Instantiate(obj) as GameObject;
                CEffect Effect = go.GetComponent<CEffect>();
                if (Effect == null)
                {
                    if (Complete != null)
                    {
                        Complete(null);
                    }
                    return;
                }

                if (EffectOriginalTransform)
                {
                    // The bundle branch reads the values from the freshly instantiated object, so
                    // they are the prefab's own values.
                    Vector3 globalPos = Effect.transform.position;
                    Vector3 scale = Effect.transform.localScale;
                    Vector3 rot = Effect.transform.localEulerAngles;
                    Effect.transform.parent = Target;
                    Effect.transform.localScale = scale;
                    Effect.transform.localEulerAngles = rot;
                    Effect.transform.localPosition = globalPos;
                }
                else
                {
                    Effect.transform.parent = Target;
                }
                if (Complete != null)
                {
                    Complete(Effect);
                }
            };
            IGlobal.AssetBundleMgr.LoadCache(FL.Value.AssetName, load_complete);
        }
    }

    /// <summary>
    /// Combines the StartPos overload with scaling. The effect is placed at StartPos in world
    /// space, scaled by EffectScale, and parented to Target.
    /// </summary>
    public void CreateEffect(uint FileID, Transform Target, Vector3 StartPos, float EffectScale, System.Action<CEffect> Complete)
    {
        SFileList? FL = IGlobal.DataMgr.GetFileList(FileID);
        if (FL == null)
        {
            Debug.LogWarning("error FileID:" + FileID);
            if (Complete != null)
            {
                Complete(null);
            }
            return;
        }

        if (FL.Value.PathType == 39)
        {
            CheckEffectDynamicPool(FL.Value.FilePath, (int)FileID,
                () =>
                {
                    // check for destroyed Target
                    if (Target == null)
                    {
                        if (Complete != null)
                        {
                            Complete(null);
                        }
                        return;
                    }
                    // spawn what we want
                    GameObject go = Global.DynamicPoolMgr.Spawn(FL.Value.FileName);
                    if (go == null)
                    {
                        if (Complete != null)
                        {
                            Complete(null);
                        }
                        return;
                    }
                    CEffect Effect = go.GetComponent<CEffect>();
                    if (Effect == null)
                    {
                        if (Complete != null)
                        {
                            Complete(null);
                        }
                        return;
                    }
                    // Position and the first scale multiply are both applied before parenting, so
                    // they act in world space.
                    Effect.transform.position = StartPos;
                    if (EffectScale != 1f) Effect.transform.localScale *= EffectScale;
                    Effect.transform.parent = Target;
                    if (EffectScale != 1f)
                    {
                        // For particle-only effects the particle scale is the magnitude of the
                        // local scale multiplied once more by EffectScale. A factor of 3 on a
                        // (1,1,1) prefab gives (3,3,3) and then (9,9,9), about 15.59.
                        if (Effect.m_OnlyParticle)
                        {
                            Vector3 finalScale = Effect.transform.localScale * EffectScale;
                            Effect.UpdateParticleScale(finalScale.magnitude);
                        }
                        else
                        {
                            Effect.transform.localScale *= EffectScale;
                            Effect.UpdateParticleScale();
                        }
                    }
                    if (Complete != null)
                    {
                        Complete(Effect);
                    }
                });
        }
        else
        {
            // The bundle branch follows the same order of checks and scaling as the pooled branch
            // above.
            System.Action<Object> load_complete = (Object obj) =>
            {
                if (obj == null)
                {
                    if (Complete != null)
                    {
                        Complete(null);
                    }
                    return;
                }
                if (Target == null)
                {
                    if (Complete != null)
                    {
                        Complete(null);
                    }
                    return;
                }
                GameObject go = GameObject.Instantiate(obj) as GameObject;
                CEffect Effect = go.GetComponent<CEffect>();
                if (Effect == null)
                {
                    if (Complete != null)
                    {
                        Complete(null);
                    }
                    return;
                }
                Effect.transform.position = StartPos;
                if (EffectScale != 1f) Effect.transform.localScale *= EffectScale;
                Effect.transform.parent = Target;
                if (EffectScale != 1f)
                {
                    if (Effect.m_OnlyParticle)
                    {
                        Vector3 finalScale = Effect.transform.localScale * EffectScale;
                        Effect.UpdateParticleScale(finalScale.magnitude);
                    }
                    else
                    {
                        Effect.transform.localScale *= EffectScale;
                        Effect.UpdateParticleScale();
                    }
                }
                if (Complete != null)
                {
                    Complete(Effect);
                }
            };
            IGlobal.AssetBundleMgr.LoadCache(FL.Value.AssetName, load_complete);
        }
    }

    /// <summary>
    /// Places the effect at a world position under the shared root instead of under a target, so no
    /// Target check is needed.
    /// </summary>
    public void CreateEffect(uint FileID, Vector3 WorldPosition, System.Action<CEffect> Complete)
    {
        SFileList? FL = IGlobal.DataMgr.GetFileList(FileID);
        if (FL == null)
        {
            Debug.LogWarning("error FileID:" + FileID);
            if (Complete != null)
            {
                Complete(null);
            }
            return;
        }

        if (FL.Value.PathType == 39)
        {
            CheckEffectDynamicPool(FL.Value.FilePath, (int)FileID,
                () =>
                {
                    // spawn what we want
                    GameObject go = Global.DynamicPoolMgr.Spawn(FL.Value.FileName);
                    if (go == null)
                    {
                        if (Complete != null)
                        {
                            Complete(null);
                        }
                        return;
                    }
                    CEffect Effect = go.GetComponent<CEffect>();
                    if (Effect == null)
                    {
                        Debug.LogWarning(string.Format("Effect==null FileID:{0} FilePath:{1}", FL.Value.Id, FL.Value.FilePath));
                        if (Complete != null)
                        {
                            Complete(null);
                        }
                        return;
                    }
                    // Position before parent: the parent setter keeps world position, so the
                    // effect stays at WorldPosition under the root.
                    Effect.transform.position = WorldPosition;
                    Effect.transform.parent = Parents;
                    if (Complete != null)
                    {
                        Complete(Effect);
                    }
                });
        }
        else
        {
            System.Action<Object> load_complete = (Object obj) =>
            {
                if (obj == null)
                {
                    if (Complete != null)
                    {
                        Complete(null);
                    }
                    return;
                }
                GameObject go = GameObject.Instantiate(obj) as GameObject;
                CEffect Effect = go.GetComponent<CEffect>();
                if (Effect == null)
                {
                    if (Complete != null)
                    {
                        Complete(null);
                    }
                    return;
                }
                // Bundle-loaded objects are instantiated without a parent, so the assignment is
                // world placement before the root adopts them.
                Effect.transform.position = WorldPosition;
                Effect.transform.parent = Parents;
                if (Complete != null)
                {
                    Complete(Effect);
                }
            };
            IGlobal.AssetBundleMgr.LoadCache(FL.Value.AssetName, load_complete);
        }
    }

    /// <summary>
    /// Sets localPosition and scale while the object is still unparented, and parents it under the
    /// shared root last. Because the parent setter keeps world position, localPosition acts as the
    /// final world position when the object has no parent at that point.
    /// </summary>
    public void CreateEffect(uint FileID, Vector3 localPosition, float EffectScale, System.Action<CEffect> Complete)
    {
        SFileList? FL = IGlobal.DataMgr.GetFileList(FileID);
        if (FL == null)
        {
            Debug.LogWarning("error FileID:" + FileID);
            if (Complete != null)
            {
                Complete(null);
            }
            return;
        }

        if (FL.Value.PathType == 39)
        {
            CheckEffectDynamicPool(FL.Value.FilePath, (int)FileID,
                () =>
                {
                    // spawn what we want
                    GameObject go = Global.DynamicPoolMgr.Spawn(FL.Value.FileName);
                    if (go == null)
                    {
                        if (Complete != null)
                        {
                            Complete(null);
                        }
                        return;
                    }
                    CEffect Effect = go.GetComponent<CEffect>();
                    if (Effect == null)
                    {
                        Debug.LogWarning(string.Format("Effect==null FileID:{0} FilePath:{1}", FL.Value.Id, FL.Value.FilePath));
                        if (Complete != null)
                        {
                            Complete(null);
                        }
                        return;
                    }
                    Effect.transform.localPosition = localPosition;
                    if (EffectScale != 1f)
                    {
                        // In the pooled branch, particle-only effects receive EffectScale itself,
                        // for example 2, rather than a magnitude, and other effects refresh
                        // through the no-argument UpdateParticleScale.
                        if (Effect.m_OnlyParticle)
                        {
                            Effect.transform.localScale *= EffectScale;
                            Effect.UpdateParticleScale(EffectScale);
                        }
                        else
                        {
                            Effect.transform.localScale *= EffectScale;
                            Effect.UpdateParticleScale();
                        }
                        // The attach control receives the same factor on both branches of the
                        // particle check.
                        Effect.SetSacleFormAttachControl(EffectScale);
                    }
                    Effect.transform.parent = Parents;
                    if (Complete != null)
                    {
                        Complete(Effect);
                    }
                });
        }
        else
        {
            System.Action<Object> load_complete = (Object obj) =>
            {
                if (obj == null)
                {
                    if (Complete != null)
                    {
                        Complete(null);
                    }
                    return;
                }
                GameObject go = GameObject.Instantiate(obj) as GameObject;
                CEffect Effect = go.GetComponent<CEffect>();
                if (Effect == null)
                {
                    if (Complete != null)
                    {
                        Complete(null);
                    }
                    return;
                }
                Effect.transform.localPosition = localPosition;
                // The bundle branch does not check m_OnlyParticle. Every effect gets the local
                // scale multiply, the no-argument UpdateParticleScale and the attach-control
                // update.
                if (EffectScale != 1f)
                {
                    Effect.transform.localScale *= EffectScale;
                    Effect.UpdateParticleScale();
                    Effect.SetSacleFormAttachControl(EffectScale);
                }
                // Parenting comes last, so the scaling above happens in world space, before the
                // shared root adopts the object.
                Effect.transform.parent = Parents;
                if (Complete != null)
                {
                    Complete(Effect);
                }
            };
            IGlobal.AssetBundleMgr.LoadCache(FL.Value.AssetName, load_complete);
        }
    }

    /// <summary>
    /// Works like the basic CreateEffect but returns a CBullet component. Complete receives null
    /// when the id, spawn, load or component is missing.
    /// </summary>
    public void CreateBullet(uint FileID, System.Action<CBullet> Complete)
    {
        SFileList? FL = IGlobal.DataMgr.GetFileList(FileID);
        if (FL == null)
        {
            Debug.LogWarning("error FileID:" + FileID);
            if (Complete != null)
            {
                Complete(null);
            }
            return;
        }

        if (FL.Value.PathType == 39)
        {
            CheckEffectDynamicPool(FL.Value.FilePath, (int)FileID,
                () =>
                {
                    GameObject go = Global.DynamicPoolMgr.Spawn(FL.Value.FileName);
                    if (go == null)
                    {
                        if (Complete != null)
                        {
                            Complete(null);
                        }
                        return;
                    }
                    // The spawned object is parented under the shared root before the CBullet
                    // check, and stays there even when Complete then receives null.
                    go.transform.parent = Parents;

                    CBullet Bullet = go.GetComponent<CBullet>();
                    if (Bullet == null)
                    {
                        if (Complete != null)
                        {
                            Complete(null);
                        }
                        return;
                    }

                    if (Complete != null)
                    {
                        Complete(Bullet);
                    }
                });
        }
        else
        {
            System.Action<Object> load_complete = (Object obj) =>
            {
                if (obj == null)
                {
                    if (Complete != null)
                    {
                        Complete(null);
                    }
                    return;
                }
                GameObject go = GameObject.Instantiate(obj) as GameObject;
                // Bundle-loaded bullets are likewise parented under the shared root before their
                // CBullet component is looked up.
                go.transform.parent = Parents;
                CBullet Bullet = go.GetComponent<CBullet>();
                if (Bullet == null)
                {
                    if (Complete != null)
                    {
                        Complete(null);
                    }
                    return;
                }
                if (Complete != null)
                {
                    Complete(Bullet);
                }
            };
            IGlobal.AssetBundleMgr.LoadCache(FL.Value.AssetName, load_complete);
        }
    }

    /// <summary>
    /// Unloads by the path returned from GetFileListPath, which is a separate lookup from the
    /// AssetName used when the effect was loaded.
    /// </summary>
    public void ReleaseEffect(uint EffectID)
    {
        IGlobal.AssetBundleMgr.UnloadBundle(IGlobal.DataMgr.GetFileListPath(EffectID));
    }

    /// <summary>
    /// Ensures a dynamic pool exists for fileName and then runs PoolComplete. An empty pool is
    /// created with settings derived from FileId. A pool still loading queues the callback. A
    /// finished pool runs the callback at once. A state not listed in the switch calls nothing, so
    /// the caller's Complete is never invoked.
    /// </summary>
    void CheckEffectDynamicPool(string fileName, int FileId, System.Action PoolComplete)
    {
        EDYNAMIC_POOL_STATE poolState = Global.DynamicPoolMgr.GetPoolState(fileName);
        switch (poolState)
        {
            case EDYNAMIC_POOL_STATE.EmptyPool:
                {
                    // The pool size comes from GetCalcEffectCullAboveCnt called through
                    // Global.EffectMgr rather than directly on this instance, so the option and
                    // memory values it reads are those in effect when the pool is first created.
                    int pollMax = Global.EffectMgr.GetCalcEffectCullAboveCnt(FileId);
                    float sec = 300f;
                    float delaySec = 300f;
                    bool option = false;
                    int level = 0;
                    // FileIds 51, 53 and 63 get a 240-second time, the option flag, and a level
                    // picked by memory tier. For example, id 53 on LevelHigh gives sec 240, option
                    // true, level 50, with delaySec left at 300.
                    if (FileId == 51 || FileId == 53 || FileId == 63)
                    {
                        sec = 240f;
                        option = true;
                        level = 30;
                        // A memory level outside the three listed cases keeps the level of 30 set
                        // just above.
                        switch (Global.GameMgr.m_Option.DevieMemoryLevel)
                        {
                            case EDEVICE_MEMORY_LEVEL.LevelLow:
                                level = 30;
                                break;
                            case EDEVICE_MEMORY_LEVEL.LevelMid:
                                level = 35;
                                break;
                            case EDEVICE_MEMORY_LEVEL.LevelHigh:
                                level = 50;
                                break;
                        }
                    }
                    // Ids 100 to 399 keep the 300-second default delay, while ids 500 to 699 get
                    // 240. For example, id 550 uses sec 300, delaySec 240, option false and level
                    // 0.
                    if (FileId >= 100 && FileId < 400)
                    {
                        delaySec = 300f;
                    }
                    else if (FileId >= 500 && FileId < 700)
                    {
                        delaySec = 240f;
                    }
                    // The pool is registered under fileName with the FileId-derived values passed
                    // as they were computed. The limit passed is the pollMax value above.
                    Global.DynamicPoolMgr.AddPool(fileName, false, EDYNAMIC_POOL_TYPE.File, FileId, 1, 1, option, level, true, pollMax, sec, delaySec);
                    // Loading starts here, and PoolComplete runs only once the pool has finished
                    // initialising, which may be later than this call.
                    Global.DynamicPoolMgr.InitNullPrefabPool(1, FileId, false, PoolComplete);
                }
                break;
            case EDYNAMIC_POOL_STATE.LoadAsset:
                // Another request for the same pool is already loading, so the callback is queued
                // instead of starting a second load.
                Global.DynamicPoolMgr.AddNullPrefabPoolEvent(1, FileId, PoolComplete);
                break;
            case EDYNAMIC_POOL_STATE.Complete:
                // The pool is ready, so the callback runs synchronously and the effect is spawned
                // before CreateEffect returns.
                PoolComplete();
                break;
        }
    }

    /// <summary>
    /// Returns true for ids 51, 53, 57 and 63 and for the ranges 100–399, 500–699 and 1000–1999.
    /// For example, 399 gives true, 400 gives false and 1999 gives true.
    /// </summary>
    public bool IsCullAbove(int FileId)
    {
        if (FileId == 51 || FileId == 53 || FileId == 63 || FileId == 57)
        {
            return true;
        }

        if (FileId >= 100 && FileId < 400)
        {
            return true;
        }
        else if (FileId >= 500 && FileId < 700)
        {
            return true;
        }
        else if (FileId >= 1000 && FileId < 2000)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Writes a minimum and maximum count for FileId. Explicit ids are checked first, then the
    /// ranges, and any other id gets 1 and 1. For example, id 51 on LevelMid gives 10 and 30, id
    /// 250 on LevelHigh gives 3 and 10, and id 63 falls through to 1 and 1.
    /// </summary>
    public void GetLimit(int FileId, out int Min, out int Max)
    {
        if (FileId == 51)
        {
            Min = 10;
            Max = 20;
            // The values assigned before each switch are the defaults, so a memory level outside
            // the listed cases keeps them.
            switch (Global.GameMgr.m_Option.DevieMemoryLevel)
            {
                case EDEVICE_MEMORY_LEVEL.LevelLow:
                    Max = 20;
                    break;
                case EDEVICE_MEMORY_LEVEL.LevelMid:
                    Max = 30;
                    break;
                case EDEVICE_MEMORY_LEVEL.LevelHigh:
                    Max = 35;
                    break;
            }
        }
        else if (FileId == 53)
        {
            Min = 5;
            Max = 10;
            switch (Global.GameMgr.m_Option.DevieMemoryLevel)
            {
                case EDEVICE_MEMORY_LEVEL.LevelLow:
                    Min = 5; Max = 10;
                    break;
                case EDEVICE_MEMORY_LEVEL.LevelMid:
                    Min = 5; Max = 10;
                    break;
                case EDEVICE_MEMORY_LEVEL.LevelHigh:
                    Min = 10; Max = 15;
                    break;
            }

        }
        else if (FileId == 57)
        {
            Min = 5;
            Max = 5;
            switch (Global.GameMgr.m_Option.DevieMemoryLevel)
            {
                case EDEVICE_MEMORY_LEVEL.LevelLow:
                    Min = 5; Max = 5;
                    break;
                case EDEVICE_MEMORY_LEVEL.LevelMid:
                    Min = 5; Max = 5;
                    break;
                case EDEVICE_MEMORY_LEVEL.LevelHigh:
                    Min = 5; Max = 10;
                    break;
            }
        }
        else if (FileId >= 100 && FileId < 400)
        {
            // Across ids 100 to 399 only the high memory tier raises Max above 5, to 10. Min stays
            // 3.
            Min = 3;
            Max = 5;
            switch (Global.GameMgr.m_Option.DevieMemoryLevel)
            {
                case EDEVICE_MEMORY_LEVEL.LevelLow:
                    Max = 5;
                    break;
                case EDEVICE_MEMORY_LEVEL.LevelMid:
                    Max = 5;
                    break;
                case EDEVICE_MEMORY_LEVEL.LevelHigh:
                    Max = 10;
                    break;
            }
        }
        else if (FileId >= 500 && FileId < 700)
        {
            Min = 5;
            Max = 5;
            switch (Global.GameMgr.m_Option.DevieMemoryLevel)
            {
                case EDEVICE_MEMORY_LEVEL.LevelLow:
                    Max = 5;
                    break;
                case EDEVICE_MEMORY_LEVEL.LevelMid:
                    Max = 5;
                    break;
                case EDEVICE_MEMORY_LEVEL.LevelHigh:
                    Max = 10;
                    break;
            }
        }
        else if (FileId >= 1000 && FileId < 2000)
        {
            // Ids 1000 to 1999 ignore the memory level and always give 1 and 3.
            Min = 1;
            Max = 3;
        }
        else
        {
            Min = Max = 1;
        }
    }

    /// <summary>
    /// Returns the count passed as the pool limit when CheckEffectDynamicPool creates a pool. It is
    /// chosen from FileId ranges, the device memory level and the Effect, EffectOtherUser and
    /// EffectMonster options. Branches are tested top-down, so the first matching id or range wins.
    /// </summary>
    public int GetCalcEffectCullAboveCnt(int FileId)
    {
        // Every branch assigns maxTime before the return, which satisfies C# definite assignment.
        // The values set before each switch cover memory levels the switch does not list.
        int maxTime;

        if (FileId == 51)
        {
            maxTime = 10;
            switch (Global.GameMgr.m_Option.DevieMemoryLevel)
            {
                case EDEVICE_MEMORY_LEVEL.LevelLow:
                    // For id 51 the count grows with memory tier only when EffectOtherUser is on:
                    // 20, 30 or 35. Otherwise it stays 10.
                    if (Global.GameMgr.m_Option.EffectOtherUser)
                    {
                        maxTime = 20;
                    }
                    else
                    {
                        maxTime = 10;
                    }
                    break;

                case EDEVICE_MEMORY_LEVEL.LevelMid:
                    if (Global.GameMgr.m_Option.EffectOtherUser)
                    {
                        maxTime = 30;
                    }
                    else
                    {
                        maxTime = 10;
                    }
                    break;

                case EDEVICE_MEMORY_LEVEL.LevelHigh:
                    if (Global.GameMgr.m_Option.EffectOtherUser)
                    {
                        maxTime = 35;
                    }
                    else
                    {
                        maxTime = 10;
                    }
                    break;
            }
        }
        else if (FileId == 53)
        {
            maxTime = 5;
            // For id 53, LevelLow and LevelMid share a case: 10 with EffectOtherUser on, else 5.
            // LevelHigh gives 15 or 10.
            switch (Global.GameMgr.m_Option.DevieMemoryLevel)
            {
                case EDEVICE_MEMORY_LEVEL.LevelLow:
                case EDEVICE_MEMORY_LEVEL.LevelMid:
                    if (Global.GameMgr.m_Option.EffectOtherUser)
                    {
                        maxTime = 10;
                    }
                    else
                    {
                        maxTime = 5;
                    }
                    break;
                case EDEVICE_MEMORY_LEVEL.LevelHigh:
                    if (Global.GameMgr.m_Option.EffectOtherUser)
                    {
                        maxTime = 15;
                    }
                    else
                    {
                        maxTime = 10;
                    }
                    break;
            }
        }
        else if (FileId == 54)
        {
            // Id 54 ignores the memory level and depends only on EffectOtherUser: 4 when on, 1
            // when off.
            if (Global.GameMgr.m_Option.EffectOtherUser)
            {
                maxTime = 4;
            }
            else
            {
                maxTime = 1;
            }
        }
        else if (FileId == 57)
        {
            maxTime = 5;
            switch (Global.GameMgr.m_Option.DevieMemoryLevel)
            {
                case EDEVICE_MEMORY_LEVEL.LevelLow:
                    maxTime = 5;
                    break;
                case EDEVICE_MEMORY_LEVEL.LevelMid:
                    maxTime = 5;
                    break;
                case EDEVICE_MEMORY_LEVEL.LevelHigh:
                    maxTime = 10;
                    break;
            }
        }
        else if (FileId == 61)
        {
            maxTime = 3;
        }
        else if (FileId > 69 && FileId < 76)
        {
            // Ids 70 to 75 split in two: 70 to 73 give 1, and 74 and 75 give 5.
            if (FileId > 69 && FileId < 74)
            {
                maxTime = 1;
            }
            else
            {
                maxTime = 5;
            }
        }
        else if (FileId >= 80 && FileId < 100)
        {
            // Ids 80 to 99 give 5 on LevelLow and 10 on the middle and high tiers.
            maxTime = 5;
            switch (Global.GameMgr.m_Option.DevieMemoryLevel)
            {
                case EDEVICE_MEMORY_LEVEL.LevelLow:
                    maxTime = 5;
                    break;
                case EDEVICE_MEMORY_LEVEL.LevelMid:
                    maxTime = 10;
                    break;
                case EDEVICE_MEMORY_LEVEL.LevelHigh:
                    maxTime = 10;
                    break;
            }
        }
        else if (FileId >= 100 && FileId < 400)
        {
            // The listed ids get a larger count than the rest of the 100–399 range. Both groups
            // follow the same option logic with different numbers.
            if (FileId == 101 || FileId == 312 || FileId == 313 || FileId == 201 || FileId == 322 || FileId == 301 || FileId == 318 || FileId == 319)
            {
                maxTime = 8;
                switch (Global.GameMgr.m_Option.DevieMemoryLevel)
                {
                    case EDEVICE_MEMORY_LEVEL.LevelLow:
                        // Outcome for the listed ids on LevelLow: both options off gives 0, only
                        // Effect on gives 1, and EffectOtherUser on gives 8 whether or not Effect
                        // is on. LevelMid and LevelHigh follow the same pattern with 16 instead of
                        // 8.
                        if (!Global.GameMgr.m_Option.Effect && !Global.GameMgr.m_Option.EffectOtherUser)
                        {
                            maxTime = 0;
                        }
                        else if (Global.GameMgr.m_Option.Effect)
                        {
                            if (Global.GameMgr.m_Option.EffectOtherUser)
                            {
                                maxTime = 8;
                            }
                            else
                            {
                                maxTime = 1;
                            }
                        }
                        else
                        {
                            if (Global.GameMgr.m_Option.EffectOtherUser)
                            {
                                maxTime = 8;
                            }
                            else
                            {
                                maxTime = 0;
                            }
                        }
                        break;
                    case EDEVICE_MEMORY_LEVEL.LevelMid:
                    case EDEVICE_MEMORY_LEVEL.LevelHigh:
                        if (!Global.GameMgr.m_Option.Effect && !Global.GameMgr.m_Option.EffectOtherUser)
                        {
                            maxTime = 0;
                        }
                        else if (Global.GameMgr.m_Option.Effect)
                        {
                            if (Global.GameMgr.m_Option.EffectOtherUser)
                            {
                                maxTime = 16;
                            }
                            else
                            {
                                maxTime = 1;
                            }
                        }
                        else
                        {
                            if (Global.GameMgr.m_Option.EffectOtherUser)
                            {
                                maxTime = 16;
                            }
                            else
                            {
                                maxTime = 0;
                            }
                        }
                        break;
                }
            }
            else
            {
                // Other ids in 100–399 use the same option logic with 5 on LevelLow and 10 on the
                // middle and high tiers. For example, id 250 on LevelHigh with only Effect on
                // gives 1.
                maxTime = 5;
                switch (Global.GameMgr.m_Option.DevieMemoryLevel)
                {
                    case EDEVICE_MEMORY_LEVEL.LevelLow:
                        if (!Global.GameMgr.m_Option.Effect && !Global.GameMgr.m_Option.EffectOtherUser)
                        {
                            maxTime = 0;
                        }
                        else if (Global.GameMgr.m_Option.Effect)
                        {
                            if (Global.GameMgr.m_Option.EffectOtherUser)
                            {
                                maxTime = 5;
                            }
                            else
                            {
                                maxTime = 1;
                            }
                        }
                        else
                        {
                            if (Global.GameMgr.m_Option.EffectOtherUser)
                            {
                                maxTime = 5;
                            }
                            else
                            {
                                maxTime = 0;
                            }
                        }
                        break;
                    case EDEVICE_MEMORY_LEVEL.LevelMid:
                    case EDEVICE_MEMORY_LEVEL.LevelHigh:
                        if (!Global.GameMgr.m_Option.Effect && !Global.GameMgr.m_Option.EffectOtherUser)
                        {
                            maxTime = 0;
                        }
                        else if (Global.GameMgr.m_Option.Effect)
                        {
                            if (Global.GameMgr.m_Option.EffectOtherUser)
                            {
                                maxTime = 10;
                            }
                            else
                            {
                                maxTime = 1;
                            }
                        }
                        else
                        {
                            if (Global.GameMgr.m_Option.EffectOtherUser)
                            {
                                maxTime = 10;
                            }
                            else
                            {
                                maxTime = 0;
                            }
                        }
                        break;
                }
            }
        }
        else if (FileId >= 400 && FileId < 500)
        {
            // Ids 400 to 499 ignore options and memory and give 3.
            maxTime = 3;
        }
        else if (FileId >= 500 && FileId < 700)
        {
            maxTime = 5;
            switch (Global.GameMgr.m_Option.DevieMemoryLevel)
            {
                case EDEVICE_MEMORY_LEVEL.LevelLow:
                    // For ids 500 to 699, EffectMonster turned off gives 0 on every listed tier.
                    // When it is on, the count is 5, or 15 on LevelHigh.
                    if (Global.GameMgr.m_Option.EffectMonster)
                    {
                        maxTime = 5;
                    }
                    else
                    {
                        maxTime = 0;
                    }
                    break;
                case EDEVICE_MEMORY_LEVEL.LevelMid:
                    if (Global.GameMgr.m_Option.EffectMonster)
                    {
                        maxTime = 5;
                    }
                    else
                    {
                        maxTime = 0;
                    }
                    break;
                case EDEVICE_MEMORY_LEVEL.LevelHigh:
                    if (Global.GameMgr.m_Option.EffectMonster)
                    {
                        maxTime = 15;
                    }
                    else
                    {
                        maxTime = 0;
                    }
                    break;
            }
        }
        else if (FileId >= 700 && FileId < 800)
        {
            // Ids 700 to 799 give 3 on LevelLow and 6 on the middle and high tiers.
            maxTime = 3;
            switch (Global.GameMgr.m_Option.DevieMemoryLevel)
            {
                case EDEVICE_MEMORY_LEVEL.LevelLow:
                    maxTime = 3;
                    break;
                case EDEVICE_MEMORY_LEVEL.LevelMid:
                    maxTime = 6;
                    break;
                case EDEVICE_MEMORY_LEVEL.LevelHigh:
                    maxTime = 6;
                    break;
            }
        }
        else if (FileId >= 1000 && FileId < 2000)
        {
            maxTime = 3;
            // Ids 1000 to 1999 give 3 with EffectMonster on and 0 with it off, whatever the memory
            // level.
            if (Global.GameMgr.m_Option.EffectMonster)
            {
                maxTime = 3;
            }
            else
            {
                maxTime = 0;
            }
        }
        else
        {
            // Any id outside the branches above, such as 0, 60 or 2500, gets 5.
            maxTime = 5;
        }
        return maxTime;
    }
}
