/*
 * Base scene hooks; level completion clears the effect manager's scene data.
 */
using UnityEngine;

public abstract class CSceneBase
{
    public virtual void Init()
    {
    }
    public virtual void Destroy()
    {
    }
    public virtual void CompleteLoadLevel()
    {
        Global.EffectMgr.ClearSceneData();
    }
}
