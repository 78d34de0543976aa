/*
 * Scene changes go through one persistent component: a load records the target field and its
 * definition as the loading field, passes through a "loading" scene and, except on the login path,
 * caches the field's scene bundle before Co_LoadScene loads the scene. Then a scene object for the
 * field (login, select or game) is created, the loading field becomes current and the object's
 * completion hook runs; for game fields that hook returns here to set up terrain and camera,
 * preload models and request map entry, and for the select field it returns to Co_SelectMap.
 * Restarting a coroutine by name stops the copy already running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CSceneManager : MonoBehaviour
{
    public CSceneManager()
    {
    }
    #region member variable

    /// <summary>
    /// Field on screen; in this class it changes only in Awake and at the end of Co_LoadScene.
    /// </summary>
    private UInt16 m_CurrentFieldID;
    /// <summary>
    /// Field being loaded; set before a load starts and reset to 0 once Co_LoadScene promotes it to
    /// current.
    /// </summary>
    private UInt16 m_LoadingFieldID;
    /// <summary>
    /// Definitions matching the two ids above; null when the lookup found none, and the loading one
    /// moves to current together with its id.
    /// </summary>
    private SFieldDEF? m_CurrentDef;
    private SFieldDEF? m_LoadingDef;
    private CSceneBase m_CurSceneBase;
    public CSceneBase CurSceneBase
    {
        get { return m_CurSceneBase; }
        set { m_CurSceneBase = value; }
    }

    public UInt16 CurrentFieldID
    {
        get { return m_CurrentFieldID; }
        set { m_CurrentFieldID = value; }
    }
    public UInt16 LoadingFieldID
    {
        get { return m_LoadingFieldID; }
        set { m_LoadingFieldID = value; }
    }
    public SFieldDEF? CurrentDef
    {
        get { return m_CurrentDef; }
        set { m_CurrentDef = value; }
    }
    public SFieldDEF? LoadingDef
    {
        get { return m_LoadingDef; }
        set { m_LoadingDef = value; }
    }
    #endregion
    /// <summary>
    /// The first instance registers itself as Global.SceneMgr and starts at the login field; a later
    /// instance (the login scene loaded again) destroys its own object.
    /// </summary>
    void Awake()
    {
        if (null != Global.SceneMgr)
        {
            Destroy(gameObject);
            return;
        }

        Global.SceneMgr = this;

        m_CurrentFieldID = (UInt16)EMAP.EMAP_LOGIN;
        m_CurrentDef = IGlobal.DataMgr.GetFieldDef(m_CurrentFieldID);

        m_CurSceneBase = CreateSceneBase(m_CurrentFieldID);
    }

    void Start()
    {
        // The login scene object created in Awake is initialised here; DontDestroyOnLoad keeps
        // this component, and every coroutine it runs, alive across the LoadSceneAsync calls
        // below.
        m_CurSceneBase.Init();

        DontDestroyOnLoad(this);
    }

    #region External interface

    /// <summary>
    /// 플레이 중인 스테이지 인가?
    /// </summary>
    public bool IsGameScene()
    {
        // Any id above the select id counts as a game scene, so the select field itself returns
        // false.
        if (CurrentFieldID > (UInt16)EMAP.EMAP_SELECT)
            return true;

        return false;
    }
    /// <summary>
    /// 현재 캐릭터 선택창인지?
    /// </summary>
    public bool IsSelectScene()
    {
        if (CurrentFieldID == (UInt16)EMAP.EMAP_SELECT)
            return true;
        // Also true while the select field is still loading, before Co_LoadScene makes it current.
        if (LoadingFieldID == (UInt16)EMAP.EMAP_SELECT)
            return true;

        return false;
    }
    /// <summary>
    /// 현재 맵이 PVP 지역인지?
    /// </summary>
    public bool IsPvpMap()
    {
        // False while no definition is current, for example when the lookup for the current field
        // failed.
        if (null != m_CurrentDef && (null != m_CurrentDef) && (m_CurrentDef.Value.PvpType != (byte)EPvpType.PT_NONE))
            return true;

        return false;
    }

    public virtual void LoadLevel_Scene(UInt16 FieldID, bool Reload = false)
    {
        // BGM is kept when moving to select or from select back to login, because CSceneLogin and
        // CSceneSelect start the login track only when none is playing; every other change clears
        // BGM and mutes sound until Co_LoadScene enables it again.
        bool bClear = true;
        if ((FieldID == (UInt16)EMAP.EMAP_LOGIN) && (m_CurrentFieldID == (UInt16)EMAP.EMAP_SELECT))
            bClear = false;

        if(FieldID == (UInt16)EMAP.EMAP_SELECT)
            bClear = false;

        if (bClear)
        {
            IGlobal.SoundAction.ClearBGM();
            IGlobal.SoundAction.Enable(false);
        }

        // autoQuality - Scene Change 품질 pause 
        if (FieldID != (UInt16)EMAP.EMAP_LOGIN)
        {
            if (Global.GameMgr.m_Option.autoQuality)
            {
                Global.autoQuality.SetPause();
            }
        }

        // Runs before the definition lookup, so regen and preload data for FieldID are prepared,
        // and sounds and unused assets released, even when the lookup below fails.
        ClearPreloadFromDungeonOrField(FieldID, Reload);

        SFieldDEF? FieldDef = IGlobal.DataMgr.GetFieldDef(FieldID);
        if (FieldDef != null)
        {
            // Recorded here and promoted to current only after the scene has finished loading in
            // Co_LoadScene.
            this.LoadingFieldID = FieldID;
            this.LoadingDef = FieldDef;
            LoadLevel_Scene(FieldDef.Value.SceneName);
        }
        else
            Debug.LogWarning("LoadLevel_Scene err");
    }

    public void LoadLevel_Scene(string SceneName)
    {
        // The loading window opens and level objects are cleared before the coroutine starts; the
        // string forms of Stop and StartCoroutine go together, since StopCoroutine(string) only
        // stops coroutines started by name.
        Global.WindowMgr.OpenLoadingWindow(true);
        Global.ObjectMgr.LoadLevelClear();

        StopCoroutine("Coroutine_LoadLevel_Scene");
        StartCoroutine("Coroutine_LoadLevel_Scene", SceneName);
    }
    private IEnumerator Coroutine_LoadLevel_Scene(string SceneName)
    {
        // IsLoading stays true until Co_LoadScene clears it after the new scene is loaded.
        Global.IsLoading = true;

        Global.GameMgr.StartLoadLevel();
        Global.WindowMgr.StartLoadLevel();

        // Loading this scene in the default single mode unloads the old field before the new
        // field's bundle is read.
        yield return SceneManager.LoadSceneAsync("loading");

        // The bundle file is the scene name plus ".unity3d", so scene "A" is read from
        // "A.unity3d"; only a successful result goes on to load the scene itself.
        IGlobal.AssetBundleMgr.LoadCacheScene(SceneName + ".unity3d", OnLoadProgress, (result) =>
        {
            if (result == true)
            {
                StartCoroutine("Co_LoadScene", SceneName);
            }
            else
            {
                Debug.LogWarning("LoadCacheScene false");
                // On failure a message box is shown, and its callback quits the application
                // whatever the button result.
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText((UInt32)NInterFaceText.IFT_ERROR_MSG_18), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, null,
                    (bool bResult) =>
                    {
                        Global.GameMgr.AppliactionQuit();
                        return;
                    });
            }
        });
    }
    void OnLoadProgress(float Progress)
    {
    }

    IEnumerator Co_LoadScene(string SceneName)
    {
        // The old scene object is destroyed before the new scene loads, so CurSceneBase is null
        // for the whole load.
        CurSceneBase.Destroy();
        CurSceneBase = null;

        CLoadingWindow Loading = Global.WindowMgr.OpenLoadingWindow(true);

        AsyncOperation MyAsync = SceneManager.LoadSceneAsync(SceneName);
        while(!MyAsync.isDone)
        {
            // Progress is shown as a percentage, so 0.5 is formatted as 50 into the loading text,
            // and the text is refreshed once per frame until the load is done.
            if (Loading != null)
                Loading.UpdateLoading(string.Format(IGlobal.DataMgr.GetPatchText((UInt32)EPatchMessage.EPatchMessage_Loading), MyAsync.progress * 100), MyAsync.progress);
            yield return 0;
        }

        if (Loading != null)
            Loading.SetLoading(string.Format(IGlobal.DataMgr.GetPatchText((UInt32)EPatchMessage.EPatchMessage_Loading), 100), 1f);

        // Turns sound back on after LoadLevel_Scene or Coroutine_LoadLoginScene may have disabled
        // it.
        IGlobal.SoundAction.Enable(true);

        // Init runs before the ids are promoted, so it still sees the previous CurrentFieldID;
        // CompleteLoadLevel runs after promotion and after IsLoading is cleared, because
        // CSceneGame's version reads CurrentFieldID through InitPreloadDynamicPoolMgr,
        // Co_UpdateGameOption and the preload step.
        CurSceneBase = CreateSceneBase(LoadingFieldID);
        CurSceneBase.Init();
        CurrentFieldID = LoadingFieldID;
        LoadingFieldID = 0;
        m_CurrentDef = m_LoadingDef;
        m_LoadingDef = null;

        Global.IsLoading = false;
        CurSceneBase.CompleteLoadLevel();
    }

    private CSceneBase CreateSceneBase(UInt16 FieldID)
    {
        // Only the login and select ids get their own scene types; any other id, including unknown
        // ones, gets a game scene.
        switch ((EMAP)FieldID)
        {
            case EMAP.EMAP_LOGIN:
                return new CSceneLogin();
            case EMAP.EMAP_SELECT:
                return new CSceneSelect();
            default:
                return new CSceneGame();
        }
    }

    #endregion


    #region Shader Recovery

    /// <summary>
    /// Reassigns each shader by finding it again by its own name with Shader.Find. Renderers
    /// carrying CUvAni have every shared material refreshed directly; all other materials are first
    /// gathered by material name and refreshed once each.
    /// </summary>
    public static void RecoverySceneShader()
    {
        Dictionary<string, Material> dicMaterialRes = new Dictionary<string, Material>();

        // FindObjectsOfType returns only active renderers, so inactive ones keep their shaders.
        Renderer[] renderer_array = FindObjectsOfType(typeof(Renderer)) as Renderer[];
        for (int i = 0; i < renderer_array.Length; ++i)
        {
            if (renderer_array[i].gameObject.GetComponent<CUvAni>() != null)
            {
                Material[] ShardMat = renderer_array[i].sharedMaterials;
                for (int j = 0; j < ShardMat.Length; ++j)
                {
                    if (null != ShardMat[j])
                    {
                        string ShaderName = ShardMat[j].shader.name;
                        ShardMat[j].shader = Shader.Find(ShaderName);
                    }
                }
                continue;
            }

            Material[] Mat = renderer_array[i].sharedMaterials;
            for (int j = 0; j < Mat.Length; ++j)
            {
                if (null != Mat[j])
                {
                    // The key is the material name, so materials sharing a name are handled once,
                    // through the first one met.
                    string ShaderName = Mat[j].name;
                    if (dicMaterialRes.ContainsKey(ShaderName) == false)
                    {
                        dicMaterialRes.Add(ShaderName, Mat[j]);
                    }
                }
            }
        }

        foreach (var Iter in dicMaterialRes)
        {
            string shadername = Iter.Value.shader.name;
            Shader search = Shader.Find(shadername);
            // Shader.Find returns null for an unknown name; the warning is logged and that
            // material keeps its current shader.
            if (null == search)
            {
                Debug.LogWarning(string.Format("unable to refresh shader:{0} in material {1}", shadername, Iter.Value.name));
                continue;
            }
            else
            {
                Iter.Value.shader = search;
            }
        }
    }
    #endregion

    #region Complete
    public void CompleteMapInformation()
    {
        // Restarting by name leaves only one pass of map setup running when a game scene completes
        // again.
        StopCoroutine("Co_UpdateGameOption");
        StartCoroutine("Co_UpdateGameOption");
    }

    /// <summary>
    /// Waits for the active terrain, applies terrain options, then (unless the map is being
    /// reloaded) unloads the scene bundle, starts the field BGM, creates the main camera, applies
    /// camera effects and preloads models before requesting map entry from the server.
    /// </summary>
    IEnumerator Co_UpdateGameOption()
    {
        bool bReLoding = false;
        WaitForEndOfFrame Wait = new WaitForEndOfFrame();
        SGameOption GO = Global.GameMgr.m_Option;

        // Counts end-of-frame waits; after 100 frames without an active terrain it waits two more
        // seconds and reloads the map instead of finishing setup.
        int LoopCnt = 0;
        while (true)
        {
            if (Terrain.activeTerrain == null)
            {
                yield return Wait;
                if (++LoopCnt >= 100)
                {
                    yield return new WaitForSeconds(2);
                    ReloadMap();
                    bReLoding = true;
                    break;
                }
                continue;
            }

            Terrain trr = Terrain.activeTerrain;
            // The same four option values are applied by ChangeTerrian; heightmap pixel error is
            // left as the scene set it while in a dungeon.
            trr.detailObjectDistance = GO.m_TerrainDetailDistance;
            trr.detailObjectDensity = GO.m_TerrainDetailDensity;
            trr.basemapDistance = GO.m_TerrainBaseMapDist;
            if (Global.InDungeonMgr.IsInDun == false)
            {
                trr.heightmapPixelError = GO.m_TerrainPixelError;
            }

            // The scene's waving grass values are backed up before any of them are zeroed, so the
            // options keep the original values.
            Global.GameMgr.m_Option.BackupWavingGrassSpeed = trr.terrainData.wavingGrassSpeed;
            Global.GameMgr.m_Option.BackupWavingGrassStrength = trr.terrainData.wavingGrassStrength;
            Global.GameMgr.m_Option.BackupWavingGrassAmount = trr.terrainData.wavingGrassAmount;
            // Only TerrainViewLevel 2 keeps waving grass; every other level sets speed, strength
            // and amount to 0.
            if (GO.TerrainViewLevel != 2)
            {
                trr.terrainData.wavingGrassSpeed = 0;
                trr.terrainData.wavingGrassStrength = 0;
                trr.terrainData.wavingGrassAmount = 0;
            }

            if (trr.collectDetailPatches == true)
            {
                trr.collectDetailPatches = false;
            }

            break;
        }


        // Only reached with a terrain found; after a reload request the rest of the setup is left
        // to the reloaded scene.
        if (bReLoding == false)
        {
            //번들 unload는 여기서
            IGlobal.AssetBundleMgr.UnloadAssetBundleScene();
            if(RenderSettings.skybox!= null)
                RenderSettings.skybox.shader = Shader.Find("Mobile/Skybox");

            //bgm 플레이
            SFieldDEF? FieldDEF = IGlobal.DataMgr.GetFieldDef(Global.SceneMgr.CurrentFieldID);
            if (FieldDEF != null && FieldDEF.HasValue)
            {
                string mBGMPath = IGlobal.DataMgr.GetFileListPath(FieldDEF.Value.SoundFileId);
                if (string.IsNullOrEmpty(mBGMPath) == false)
                {
                    IGlobal.SoundAction.PlayBGMFromAssetBundle(mBGMPath);
                }
            }

            //맵 로드 MainCamera 프리팹전에 로드
            UnityEngine.Object MainCameraObj = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ERESOURCE_PATH_PREFAB_FIELD, "Main Camera");
            // A missing prefab only logs an error; the loop below still waits for a main camera
            // that has CCameraFollow.
            if(MainCameraObj == null)
            {
                Debug.LogError("Load...MainCamera");
            }
            else
            {
                UnityEngine.Object.Instantiate(MainCameraObj);
            }
            // This loop only exits once Camera.main carries CCameraFollow; a main camera without
            // it is checked again at the end of the next frame.
            while (true)
            {
                if (Camera.main == null)
                {
                    yield return Wait;
                    continue;
                }

                CCameraFollow CF = Camera.main.GetComponent<CCameraFollow>();
                if (CF != null)
                {
                    // Arena fields keep the camera's existing zoom.
                    if (Global.InDungeonMgr.Arena.IsArena == false)
                        CF.SetZoomOption();

                    break;
                }
                yield return Wait;
            }

            // Runs only after Camera.main exists, which SetMainCameraShaderSetting needs for its
            // bloom lookup.
            SetMainCameraShaderSetting();

            // 혹시 모르니 영웅의 맵에서 load 되었음을 끔
            if (Global.HERO != null)
				Global.HERO.ObjectState.IsMapchange = true;

            // Cleared before preloading starts, and set again by ObjectMgr.LoadLevelClear in the
            // next LoadLevel_Scene.
            Global.ObjectMgr.IsLevelClear = false;

            //전투 시작 가능.
            PreloadAssetBundleSetFromDungeonOrField(() =>
                {
                    // Runs when preload reports completion, or at once when nothing is preloaded:
                    // frees unreferenced assets, shows the start text at full progress, then
                    // requests map entry with the dungeon token and field id inside a dungeon and
                    // zeros otherwise.
                    UnityEngine.Resources.UnloadUnusedAssets();

                    CLoadingWindow Loading = Global.WindowMgr.OpenLoadingWindow(true);
                    if (Loading != null)
                    {
                        Loading.SetLoading(string.Format(IGlobal.DataMgr.GetPatchText((UInt32)EPatchMessage.EPatchMessage_Start)), 1f);
                    }

                    if (Global.InDungeonMgr.IsInDun == true)
                    {
                        Global.NetworkMgr.ReqEnterMap(Global.InDungeonMgr.m_InDunServerToken, Global.InDungeonMgr.InDunFieldId);
                    }
                    else
                    {
                        Global.NetworkMgr.ReqEnterMap(0, 0);
                    }
                });
        }
        else
        {
            bReLoding = false;
        }
    }

    /// <summary>
    /// 새로 로딩시 항상 호출
    /// </summary>
    void SetMainCameraShaderSetting()
    {
        // Bloom follows PP_Bloom and is left alone when the camera has no CFastBloom.
        CFastBloom FastBloom = Camera.main.GetComponent<CFastBloom>();
        if (FastBloom != null)
        {
            if (Global.GameMgr.m_Option.PP_Bloom == true)
            {
                FastBloom.enabled = true;
            }
            else
            {
                FastBloom.enabled = false;
            }
        }

        //Post Processing
        UnityEngine.PostProcessing.PostProcessingBehaviour PPB = Global.CurrentCamera.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>();
        // With both color and vignette off the whole post-processing component is disabled.
        if (Global.GameMgr.m_Option.PP_Color == false && Global.GameMgr.m_Option.PP_Vignette == false)
        {
            if (null != PPB)
                PPB.enabled = false;
        }
        else
        {
            //ColorGrading
            if (Global.GameMgr.m_Option.PP_Color == true)
            {
                // Color grading uses the post-processing profile where supported and the
                // ColorSuite component otherwise.
                if (Global.GameMgr.m_Option.IsSupportColorGrading == true)
                {
                    if (null != PPB)
                        PPB.profile.colorGrading.enabled = true;
                }
                else
                {
                    ColorSuite suite = Global.CurrentCamera.GetComponent<ColorSuite>();
                    if (null != suite)
                        suite.enabled = true;
                }
            }
            else
            {
                if (Global.GameMgr.m_Option.IsSupportColorGrading == true)
                {
                    // ColorGrading
                    if (null != PPB)
                        PPB.profile.colorGrading.enabled = false;
                }
                else
                {
                    // ColorSuite
                    ColorSuite suite = Global.CurrentCamera.GetComponent<ColorSuite>();
                    if (null != suite)
                        suite.enabled = false;
                }
            }


            //Vignette
            if(null != PPB)
            {
                // Only the vignette path turns the component on, so with color on and vignette off
                // its enabled flag stays as it was.
                if (Global.GameMgr.m_Option.PP_Vignette == true)
                {
                    PPB.profile.vignette.enabled = true;
                    if (!PPB.enabled)
                        PPB.enabled = true;
                }
                else
                {
                    PPB.profile.vignette.enabled = false;
                }
            }
        }    
    }

    bool LoadFieldRegenData(UInt16 FieldID)
    {
        // Returns true when the field has no definition, false when it has no change-map regen
        // flag or no file name, and true after loading.
        SFieldDEF? FieldDEF = IGlobal.DataMgr.GetFieldDef(FieldID);
        if (FieldDEF == null)
            return true;

        // Clearing comes before the checks below, so it happens even when this field loads no
        // file.
        IGlobal.DataMgr.ClearDyanmicAsset(EDATA_IN_ASSET_NAME.regendata);

        // A one-bit mask at the position given by the change-map load type; the field's load type
        // must have that bit set.
        const UInt32 singleFlag = (uint)(1 << (int)EREGEN_FILE_LOAD_TYPE.EREGEN_FILE_LOAD_TYPE_CHANGE_MAP);
        if ((FieldDEF.Value.RegenFileLoadType & singleFlag) == 0)
            return false;

        string filename = FieldDEF.Value.RegenFileName;
        if (string.IsNullOrEmpty(filename))
            return false;
        // The extension is stripped, so "X.bytes" becomes "X".
        filename = filename.Replace(".bytes", string.Empty);

        IGlobal.DataMgr.LoadAssetDynamicRegendata(filename, false);

        // In a dungeon each extra regen file listed for the field is loaded as well, passing true
        // where the field's own file passed false.
        if (Global.InDungeonMgr.IsInDun == true)
        {
            List<SIndunRegen> igList = IGlobal.DataMgr.GetIndunRegenList(FieldID);
            if (igList != null)
            {
                for(int i = 0; i < igList.Count; ++ i)
                {
                    filename = igList[i].RegenFileName.Replace(".bytes", string.Empty);
                    IGlobal.DataMgr.LoadAssetDynamicRegendata(filename, true);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Prepares regen and preload data for FieldID and then always releases sound references, stops
    /// texture marking and unloads unused assets.
    /// </summary>
    public void ClearPreloadFromDungeonOrField(UInt16 FieldID, bool Reload)
    {
        // 리로드가 아니면
        if (Reload == false)
        {
            // 첫로드이면 prefab pool 로드함.
            if (Global.ObjectMgr.hashSetModelMon.Count == 0 && Global.ObjectMgr.hashSetModelNPC.Count == 0)
            {
                Global.ObjectMgr.ClearCalcRegenData();
                LoadFieldRegenData(FieldID);
                Global.ObjectMgr.LoadFieldPreloadModelData(FieldID);
                Global.ObjectMgr.CalcRegenData();

                IGlobal.AssetBundleMgr.ReleaseAllSoundREF();
                // Release 한거 해제
                IGlobal.AssetBundleMgr.StopMarkTexture(Reload);

                UnityEngine.Resources.UnloadUnusedAssets();
                return;
            }
            
            // 첫로드가 아니면
            if (FieldID != (UInt16)EMAP.EMAP_INDUN)
            {
                // 첫로드가 아니면 계산 시작함..
                CalcRegenData(FieldID);
            }
        }
        else
        {
            // INDUN이면 이것을 수행함.
            if (FieldID == (UInt16)EMAP.EMAP_INDUN)
                CalcRegenData(FieldID);
        }

        IGlobal.AssetBundleMgr.ReleaseAllSoundREF();
        // Release 한거 해제
        IGlobal.AssetBundleMgr.StopMarkTexture(Reload);

        UnityEngine.Resources.UnloadUnusedAssets();

        return;
    }

    /// <summary>
    /// Releases model bundles the previous field used that the new field does not. Example: old
    /// monster ids {1, 2, 3} and new {2, 4} leave {1, 3}, whose model files are released.
    /// </summary>
    void CalcRegenData(UInt16 FieldID)
    {
        // 첫 로드가 아니면...
        HashSet<UInt32> ObjMon = new HashSet<UInt32>(Global.ObjectMgr.hashSetModelMon);
        HashSet<UInt32> ObjNpc = new HashSet<UInt32>(Global.ObjectMgr.hashSetModelNPC);


        // 일단 Obj 이름 계산 준비.
        Global.ObjectMgr.ClearCalcRegenData();
        // 필드에서 사용할 Dic 초기화.
        Global.ObjectMgr.ClearFieldPreloadModelData();

        LoadFieldRegenData(FieldID);
        Global.ObjectMgr.LoadFieldPreloadModelData(FieldID);

        // 겹치지 않는 것만 체크.
        foreach (var iter in Global.ObjectMgr.hashSetModelMon)
        {
            if (ObjMon.Contains(iter) == true)
                ObjMon.Remove(iter);
        }
     
        foreach (var iter in Global.ObjectMgr.hashSetModelNPC)
        {
            if (ObjNpc.Contains(iter) == true)
                ObjNpc.Remove(iter);
        }
      
        // What is left in the copies was used only by the previous field.
        foreach (var iter in ObjMon)
        {
            string Name = IGlobal.DataMgr.GetModelFileName(iter, true);
            IGlobal.AssetBundleMgr.ReleaseCallbackAsync(Name);
        }

        foreach (var iter in ObjNpc)
        {
            string Name = IGlobal.DataMgr.GetModelFileName(iter, true);
            IGlobal.AssetBundleMgr.ReleaseCallbackAsync(Name);
        }
    }

    /// <summary>
    /// 현재 맵에 필요한 데이터 로드(fbx, texture 제외)
    /// </summary>
    /// <param name="EndPreload"></param>
    public void PreloadAssetBundleSetFromDungeonOrField(Action EndPreload)
    {
        SFieldDEF? FieldDef = IGlobal.DataMgr.GetFieldDef(Global.SceneMgr.CurrentFieldID);
        if (FieldDef == null)
        {
            if (EndPreload != null)
            {
                EndPreload();
            }
            return;
        }

        switch ((EFIELD_PRELOAD)FieldDef.Value.Preload)
        {
            case EFIELD_PRELOAD.LOAD_MON:
            {
                // 일단 메모리상 FullVersion에서만 1Thread 로드하도록 수정
                if (Global.GameMgr.m_Option.IsSystemMemory1G == true)
                {
                    if (Global.ObjectMgr.hashSetModelMon.Count == 0)
                    {
                        // An empty set starts no loads, so the callback is invoked directly.
                        if (EndPreload != null)
                        {
                            EndPreload();
                        }
                        return;
                    }

                    // The counter is reset and given EndPreload and the number of loads before any
                    // LoadCache call starts.
                    IGlobal.LoadCounter.CurLoadCnt = 0;
                    IGlobal.LoadCounter.Complete = EndPreload;
                    IGlobal.LoadCounter.LoadCntMax = Global.ObjectMgr.hashSetModelMon.Count;
                    foreach (var iter in Global.ObjectMgr.hashSetModelMon)
                    {
                        string Name = IGlobal.DataMgr.GetModelFileName(iter, true);
                        IGlobal.AssetBundleMgr.LoadCache(Name, IGlobal.AssetBundleMgr.CallbackFieldLoadPreload);
                    }
                }
                else
                {
                    if (EndPreload != null)
                    {
                        EndPreload();
                    }
                }
                return;
            }

            case EFIELD_PRELOAD.LOAD_NPC:
            {
                // The NPC case does not check IsSystemMemory1G.
                if (Global.ObjectMgr.hashSetModelNPC.Count == 0)
                {
                    if (EndPreload != null)
                    {
                        EndPreload();
                    }
                    return;
                }

                IGlobal.LoadCounter.CurLoadCnt = 0;
                IGlobal.LoadCounter.Complete = EndPreload;
                IGlobal.LoadCounter.LoadCntMax = Global.ObjectMgr.hashSetModelNPC.Count;
                foreach (var iter in Global.ObjectMgr.hashSetModelNPC)
                {
                    string Name = IGlobal.DataMgr.GetModelFileName(iter, true);
                    IGlobal.AssetBundleMgr.LoadCache(Name, IGlobal.AssetBundleMgr.CallbackFieldLoadPreload);
                }
                return;
            }

            default:
            {
                // 일단 메모리상 FullVersion에서만 1Thread 로드하도록 수정
                if(Global.GameMgr.m_Option.IsSystemMemory1G == true)
                {
                    if (Global.ObjectMgr.hashSetModelMon.Count == 0 && Global.ObjectMgr.hashSetModelNPC.Count == 0)
                    {
                        if (EndPreload != null)
                        {
                            EndPreload();
                        }
                        return;
                    }

                    IGlobal.LoadCounter.CurLoadCnt = 0;
                    IGlobal.LoadCounter.Complete = EndPreload;
                    // The expected count is the sum of both sets, e.g. 3 monster and 2 NPC models
                    // give 5 loads.
                    IGlobal.LoadCounter.LoadCntMax = Global.ObjectMgr.hashSetModelMon.Count + Global.ObjectMgr.hashSetModelNPC.Count;

                    foreach (var iter in Global.ObjectMgr.hashSetModelMon)
                    {
                        string Name = IGlobal.DataMgr.GetModelFileName(iter, true);
                        IGlobal.AssetBundleMgr.LoadCache(Name, IGlobal.AssetBundleMgr.CallbackFieldLoadPreload);
                    }

                    foreach (var iter in Global.ObjectMgr.hashSetModelNPC)
                    {
                        string Name = IGlobal.DataMgr.GetModelFileName(iter, true);
                        IGlobal.AssetBundleMgr.LoadCache(Name, IGlobal.AssetBundleMgr.CallbackFieldLoadPreload);
                    }
                }
                else
                {
                    if (EndPreload != null)
                    {
                        EndPreload();
                    }
                }
                return;
            }
        }
    }
    #endregion

    #region External interface function

    /// <summary>
    /// Stops map setup and loads the field again with Reload set, taking the hero's field id when a
    /// hero exists and the current id otherwise.
    /// </summary>
    public void ReloadMap()
    {
        IGlobal.AssetBundleMgr.UnloadAssetBundleScene();

        StopCoroutine("Co_UpdateGameOption");

        if (Global.HERO != null)
            LoadLevel_Scene(Global.HERO.ObjectInfo.m_FieldId, true);
        else
            LoadLevel_Scene(CurrentFieldID, true);
    }
    /// <summary>
    /// Reapplies the terrain options to the active terrain; does nothing without one, and skips
    /// heightmap pixel error in a dungeon.
    /// </summary>
    public void ChangeTerrian()
    {
        if (Terrain.activeTerrain == null)
            return;

        Terrain.activeTerrain.detailObjectDistance = Global.GameMgr.m_Option.m_TerrainDetailDistance;
        Terrain.activeTerrain.detailObjectDensity = Global.GameMgr.m_Option.m_TerrainDetailDensity;
        Terrain.activeTerrain.basemapDistance = Global.GameMgr.m_Option.m_TerrainBaseMapDist;
        if (Global.InDungeonMgr.IsInDun == false)
        {
            Terrain.activeTerrain.heightmapPixelError = Global.GameMgr.m_Option.m_TerrainPixelError;
        }
    }
    #endregion


    #region Login Logic
    /// <summary>
    /// Unlike LoadLevel_Scene, this path does not clear preload data, clear level objects or cache
    /// a scene bundle; the definition lookup must succeed for anything to load.
    /// </summary>
    public void LoadLoginScene()
    {
        UInt16 FieldID = (UInt16)EMAP.EMAP_LOGIN;
        SFieldDEF? FieldDef = IGlobal.DataMgr.GetFieldDef(FieldID);
        if (FieldDef != null)
        {
            this.LoadingFieldID = FieldID;
            this.LoadingDef = FieldDef;
            Global.IsLoading = true;

            StopCoroutine("Coroutine_LoadLoginScene");
            StartCoroutine("Coroutine_LoadLoginScene", FieldDef.Value.SceneName);
        }
        else
            Debug.Log("LoadLevel_Scene err");
    }

    private IEnumerator Coroutine_LoadLoginScene(string SceneName)
    {
        Global.IsLoading = true;

        Global.GameMgr.StartLoadLevel();
        Global.WindowMgr.StartLoadLevel();

        bool bSoundActionClear = true;
        // Sound stays enabled when returning from select, matching the BGM rule in
        // LoadLevel_Scene.
        if (m_CurrentFieldID == (UInt16)EMAP.EMAP_SELECT)
            bSoundActionClear = false;

        if (bSoundActionClear)
        {
            IGlobal.SoundAction.Enable(false);
        }


        yield return SceneManager.LoadSceneAsync("loading");
        // Goes straight to Co_LoadScene once the loading scene is in, without caching a bundle.
        StartCoroutine("Co_LoadScene", SceneName);
    }
    #endregion

    #region Select Logic
    /// <summary>
    /// Called from CSceneSelect when the select scene has loaded; restarting by name keeps one
    /// setup pass running.
    /// </summary>
    public void Complete_Select()
    {
        StopCoroutine("Co_SelectMap");
        StartCoroutine("Co_SelectMap");
    }

    IEnumerator Co_SelectMap()
    {
        bool bReLoding = false;
        bool bReqCharacterList = false;
        WaitForEndOfFrame Wait = new WaitForEndOfFrame();

        // One end-of-frame wait runs before any setup.
        yield return Wait;

        if (bReLoding == false)
        {
            //번들 unload는 여기서
            IGlobal.AssetBundleMgr.UnloadAssetBundleScene();
            UnityEngine.Resources.UnloadUnusedAssets();

            // Select에서는 별로도 체크하지 않음.
            Global.ObjectMgr.IsLevelClear = false;

            // 전투 시작 가능 체크.
            Global.WindowMgr.WaitingWindow.Play(true, true, false, null);

            // Leaving and re-entering select only resets the flag and requests the character list;
            // otherwise the list is requested after the prefab pools are initialised, and not at
            // all here when DynamicPoolMgr is null.
            if (Global.SelectMgr.IsExitSelect == true)
            {
                Global.SelectMgr.IsExitSelect = false;
                Global.WindowMgr.OpenLoadingWindow(false);
                {
                    Global.NetworkMgr.ReqCharacterList(1);
                }
            }
            else
            {
                // Character Resource load 추가..
                if(Global.DynamicPoolMgr != null)
                {
                    Global.DynamicPoolMgr.InitializePrefabPools(() =>
                    {
                        Global.WindowMgr.OpenLoadingWindow(false);
                        // The flag lets the pool callback request the character list only the
                        // first time it runs.
                        if (bReqCharacterList == false)
                        {
                            bReqCharacterList = true;
                            Global.NetworkMgr.ReqCharacterList(1);
                        }
                    });
                }
            }

            //bloom 추가
            CFastBloom FastBloom = UnityEngine.Camera.main.gameObject.GetComponent<CFastBloom>();
            // Bloom is added with fixed settings only when the camera has none; an existing
            // component keeps its own.
            if (FastBloom == null)
            {
                FastBloom = UnityEngine.Camera.main.gameObject.AddComponent<CFastBloom>();
                FastBloom.fastBloomShader = Shader.Find("Hidden/FastBloom");

                FastBloom.threshhold = 0.1f;
                FastBloom.intensity = 0.2f;
                FastBloom.blurSize = 2.4f;
                FastBloom.blurIterations = 1;
            }

            if (Global.GameMgr.m_Option.IsSupportColorGrading == true)
            {
                // ColorGrading
                UnityEngine.PostProcessing.PostProcessingBehaviour PPB = UnityEngine.Camera.main.gameObject.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>();
                if (null != PPB)
                    PPB.profile.colorGrading.enabled = true;
            }
            else
            {
                //color suite
                ColorSuite suite = Camera.main.gameObject.GetComponent<ColorSuite>();
                // A ColorSuite is added with fixed temperature and saturation only when missing,
                // and profile color grading is turned off so only ColorSuite grades color.
                if (suite == null)
                {
                    suite = Camera.main.gameObject.AddComponent<ColorSuite>();
                    suite.colorTemp = 0.17f;
					suite.saturation = 1.0f;
                }

                // ColorGrading
                UnityEngine.PostProcessing.PostProcessingBehaviour PPB = UnityEngine.Camera.main.gameObject.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>();
                if (null != PPB)
                {
                    if (PPB.profile.colorGrading.enabled == true)
                        PPB.profile.colorGrading.enabled = false;
                }
            }

            //Select 화면 위치
            Transform Trans = Camera.main.transform;
            // Fixed select camera pose; 358 degrees about X equals -2 degrees.
            Trans.localPosition = new Vector3(0f, 1.5f, -7.5f);
            Trans.localEulerAngles = new Vector3(358f, 0f, 0f);
        }
    }

    /// <summary>
    /// Stops select setup and reloads the select field with Reload set.
    /// </summary>
    public void ReloadSelectMap()
    {
        IGlobal.AssetBundleMgr.UnloadAssetBundleScene();

        StopCoroutine("Co_SelectMap");

        LoadLevel_Scene((UInt16)EMAP.EMAP_SELECT, true);
    }
    #endregion
}
