/*
 * Effect that, after the base setup, loads an extra asset named by a file list entry and attaches
 * a copy of it as a child.
 */
using System;
using UnityEngine;

public class CEffectEx : CEffect
{
    #region EffectEx   
    public int  AddFileID;


    protected override void Awake()
    {
        // Runs first, so scale and particle sizes are recorded before anything is attached.
        base.Awake();

        // A zero ID or a missing entry stops here with an error and leaves a plain effect.
        if (AddFileID == 0)
        {
            Debug.LogError("AddFileID == 0");
            return;
        }

        SFileList? FL = IGlobal.DataMgr.GetFileList((uint)AddFileID); 
        if (!FL.HasValue)
        {
            Debug.LogError("FL == null");
            return;
        }

        IGlobal.AssetBundleMgr.LoadCache(FL.Value.AssetName, delegate (UnityEngine.Object res)
        {
            if (res != null)
            {
                GameObject go = UnityEngine.Object.Instantiate(res) as GameObject;
                go.name = FL.Value.FileName;

                go.transform.parent = transform;
            }
            else
                Debug.Log("GO == null");
        });
    }
    #endregion
}
