using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads what the game keeps under Resources: the folder of each ERESOURCE_PATH (the indexer),
/// prefabs by folder and name, the windows by EWINDOW_ID under a UI root, UI atlases, audio clips
/// and pooled name cards. Loaded prefabs, atlases and clips are cached by path.
/// </summary>
public class CResourceManager
{
    public const string NameCardName = "NameCard";

    private Dictionary<string, string> m_Paths = new Dictionary<string, string>();
    private Dictionary<string, Object> m_Cache = new Dictionary<string, Object>();

    /// <summary>
    /// Fills the folder of each resource path, keyed by the ERESOURCE_PATH member's name.
    /// </summary>
    public void Init()
    {
        m_Paths.Clear();
        m_Paths["ERESOURCE_PATH_MUSIC"] = "Sounds/BGM/";
        m_Paths["ERESOURCE_PATH_SOUNDS_BGM"] = "Sounds/BGM/";
        m_Paths["ERESOURCE_PATH_SOUNDS_SFX"] = "Sounds/SFX/";
        m_Paths["ERESOURCE_PATH_PREFAB_UI_WINDOW"] = "Prefabs/UI/Window/";
        m_Paths["ASSET_UI_POPUP_PREFABS"] = "Prefabs/UI/PopUp/";
        m_Paths["ERESOURCE_GUI_FX"] = "Prefabs/UI/FX/";
        m_Paths["ERESOURCE_PATH_PREFAB_FIELD"] = "Prefabs/Field/";
        m_Paths["ERESOURCE_PATH_PREFABS_EFFECT"] = "Prefabs/Effect/";
        m_Paths["ERESOURCE_PATH_PREFABS_EFFECT_POOL"] = "Prefabs/Effect/Pool/";
        m_Paths["EFFECTS"] = "Prefabs/Effect/";
        m_Paths["EXTEND"] = "Prefabs/UI/FX/";
        m_Paths["RESOURCE_UI"] = "Prefabs/UI/FX/";
        m_Paths["Prefabs"] = "Prefabs/";
    }

    /// <summary>
    /// The folder (ending in '/') of a resource path; a path without a folder gives "".
    /// </summary>
    public string this[ERESOURCE_PATH Path]
    {
        get
        {
            string Folder;
            if (m_Paths.TryGetValue(Path.ToString(), out Folder))
                return Folder;
            return string.Empty;
        }
    }

    /// <summary>
    /// Loads the prefab or asset Name from the folder of Path; null when there is none.
    /// </summary>
    public Object Resources_Load(ERESOURCE_PATH Path, string Name)
    {
        return Load(this[Path] + Name);
    }

    /// <summary>
    /// Loads the window prefab named after ID and adds a copy of it under Parent.
    /// Returns the new object, or null when the prefab is missing.
    /// </summary>
    public Object LoadWindow(EWINDOW_ID ID, GameObject Parent)
    {
        GameObject Prefab = Load(m_Paths["ERESOURCE_PATH_PREFAB_UI_WINDOW"] + ID.ToString()) as GameObject;
        if (Prefab == null)
        {
            Debug.LogWarning("LoadWindow: no prefab for " + ID);
            return null;
        }
        return NGUITools.AddChild(Parent, Prefab);
    }

    /// <summary>
    /// The atlas component of the atlas prefab at AtlasPrefab.
    /// </summary>
    public UIAtlas LoadUIAtlas(string AtlasPrefab)
    {
        GameObject Go = Load(AtlasPrefab) as GameObject;
        if (Go == null)
            return null;
        return Go.GetComponent<UIAtlas>();
    }

    public AudioClip LoadAudioSource(string FilePath)
    {
        return Load(FilePath) as AudioClip;
    }

    /// <summary>
    /// Spawns a name card from the pool (or loads one when there is no pool) under Parent.
    /// </summary>
    public GameObject LoadNameCard(Transform Parent)
    {
        GameObject Go = null;
        if (IGlobal.PoolMgr != null)
        {
            Go = IGlobal.PoolMgr.Spawn(NameCardName);
        }
        else
        {
            GameObject Prefab = Load(PoolManager.PrefabPath + NameCardName) as GameObject;
            if (Prefab != null)
                Go = Object.Instantiate(Prefab) as GameObject;
        }

        if (Go != null)
        {
            Go.transform.parent = Parent;
            Go.transform.localPosition = Vector3.zero;
            Go.transform.localScale = Vector3.one;
        }
        return Go;
    }

    private Object Load(string Path)
    {
        Object Obj;
        if (m_Cache.TryGetValue(Path, out Obj) && Obj != null)
            return Obj;

        Obj = Resources.Load(Path);
        if (Obj != null)
            m_Cache[Path] = Obj;
        return Obj;
    }
}
