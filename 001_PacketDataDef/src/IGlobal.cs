/*
 * Static access point for shared manager instances. PoolMgr, AssetBundleMgr and SoundAction are
 * plain slots that return null until someone assigns them. LoadCounter, DataMgr and ResMgr instead
 * create their instance on first read and return that same instance afterwards.
 */
using UnityEngine;

public class IGlobal
{
    static PoolManager g_PoolManager;
    static CAssetBundleManager g_AssetBundleMgr;
    static CLoadCounter g_LoadCounter;
    static CDataManager g_DataManager;
    static CResourceManager g_ResourceManager;
    static CSoundAction g_SoundAction;

    public static PoolManager PoolMgr
    {
        get { return g_PoolManager; }
        set { g_PoolManager = value; }
    }

    public static CAssetBundleManager AssetBundleMgr
    {
        get { return g_AssetBundleMgr; }
        set { g_AssetBundleMgr = value; }
    }

    public static CLoadCounter LoadCounter
    {
        get
        {
            // After DestroyLoadCounter clears the field, the next read builds a fresh counter
            // here.
            if(g_LoadCounter == null)
            {
                g_LoadCounter = new CLoadCounter();
            }

            return g_LoadCounter;
        }
    }

    /// <summary>
    /// Only drops the reference; nothing else is released here.
    /// </summary>
    public static void DestroyLoadCounter()
    {
        g_LoadCounter = null;
    }

    public static CDataManager DataMgr
    {
        get
        {
            // Nothing in this class clears this field, so every read after the first returns the
            // same instance.
            if(g_DataManager == null)
            {
                g_DataManager = new CDataManager();
            }

            return g_DataManager;
        }
    }

    public static CResourceManager ResMgr
    {
        get
        {
            if(g_ResourceManager == null)
            {
                g_ResourceManager = new CResourceManager();
                // Init runs once, right after construction and before the instance is returned, so
                // callers never see an uninitialized resource manager.
                g_ResourceManager.Init();
            }

            return g_ResourceManager;
        }
    }

    public static CSoundAction SoundAction
    {
        get { return g_SoundAction; }
        set { g_SoundAction = value; }
    }
}
