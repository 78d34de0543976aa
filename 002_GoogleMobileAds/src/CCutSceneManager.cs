/*
 * Runs 3D cut scenes that show one NPC or monster model through a separate, lazily created camera.
 * SetModelCutScene places that camera in front of the target, adds the target's layer to its
 * culling mask and turns off the main camera; passing null undoes all of this. ShowMonsterCutScene
 * and HideMonsterCutScene own the single cut-scene monster in m_MonsterModel, and carry the
 * revival window's remaining time across the cut scene in m_RevivalTime. ShowIndunCutScene and
 * HideIndunCutScene wrap those two calls with the director window's boss cut and with pausing and
 * resuming auto hunting, which m_IsAutoHunting remembers between the two calls.
 */
using UnityEngine;

public class CCutSceneManager
{
    private CCutSceneCamera m_CutSceneCamera = null;
    private CMonsterModelControl m_MonsterModel = null;
    private bool m_IsAutoHunting = false;
    /// <summary>
    /// The camera's culling mask as loaded, before any model layer is added; SetModelCutScene ORs
    /// one layer bit onto it and later restores it unchanged.
    /// </summary>
    private int m_DefaultCullingMask = 0;
    private float m_RevivalTime = 0f;

    private bool m_IsIndunCutScene = false;
    public bool IsIndunCutScene
    {
        get { return m_IsIndunCutScene; }
    }

    /// <summary>
    /// Makes the cut-scene camera once and reuses it. Later calls return at once while the field is
    /// set. Each failed step logs a message and returns with the camera not built.
    /// </summary>
    void CreateCutSceneCamera()
    {
        if (m_CutSceneCamera != null)
            return;

        GameObject CamObj = Global.WindowMgr.Win_Root.m_CutSceneCamera;        
        if (CamObj == null)
        {
            Debug.Log("SetCamera Err1");
            return;
        }

        CamObj = GameObject.Instantiate(CamObj) as GameObject;
        if(CamObj == null)
        {
            Debug.Log("SetCamera Err2");
            return;
        }

        m_CutSceneCamera = CamObj.GetComponent<CCutSceneCamera>();
        if(m_CutSceneCamera == null)
        {
            Debug.Log("SetCamera Err3");
            return;
        }

        m_DefaultCullingMask = m_CutSceneCamera.GetComponent<Camera>().cullingMask;
        // Keeps the copied camera alive across scene loads, so it is built only once per run.
        GameObject.DontDestroyOnLoad(m_CutSceneCamera.gameObject);
    }
    
    public void SetNpcModelCutScene(CBaseModelControl Target)
    {
        SetModelCutScene(Target, ELayerName.NPCModel);
    }

    public void SetMonsterModelCutScene(CBaseModelControl Target)
    {
        SetModelCutScene(Target, ELayerName.MonsterModel);
    }

    /// <summary>
    /// A non-null Target starts the cut scene and null ends it. Only the non-null branch builds the
    /// camera, so ending one before any has started returns without doing anything.
    /// </summary>
    public void SetModelCutScene(CBaseModelControl Target, ELayerName LayerName)
    {
        if (Target != null)
        {
            CreateCutSceneCamera();
            SetFastBloom();
            m_CutSceneCamera.gameObject.SetActive(true);

            // Example: radius 2 and height 1 give 2 * 3 = 6; radius 1 and height 2 give 2 * 1.5 +
            // |2 - 1| = 4.
            float Distance = 0f;
            if (Target.ModelRadius > Target.ModelHeight)
            {
                Distance = Target.ModelRadius * 3f;
            }
            else
            {
                Distance = (Target.ModelHeight * 1.5f) + Mathf.Abs(Target.ModelHeight - Target.ModelRadius);
            }

            // The camera sits along the model's forward direction and is raised by ModelCenter, so
            // it faces the model's front at its center height.
            Vector3 TargetPos = Target.m_ModelTransform.position + (Target.m_ModelTransform.forward * Distance);
            TargetPos.y += Target.ModelCenter;
            m_CutSceneCamera.transform.position = TargetPos;

            Vector3 LookAtPos = Target.m_ModelTransform.position;
            LookAtPos.y += Target.ModelCenter;
            m_CutSceneCamera.transform.LookAt(LookAtPos);

            // Adds just the target's layer to the default mask, so the cut-scene camera renders
            // models moved onto that layer.
            m_CutSceneCamera.GetComponent<Camera>().cullingMask = m_DefaultCullingMask | (1 << LayerMask.NameToLayer(LayerName.ToString()));

            if (Global.CameraAction != null)
            {
                Global.CameraAction.SetMainUI(true);
            }
            if (Global.CurrentCamera != null)
            {
                Global.CurrentCamera.GetComponent<Camera>().enabled = false;
            }            
        }
        else
        {
            if (m_CutSceneCamera == null)
                return;

            m_CutSceneCamera.gameObject.SetActive(false);
            if (Global.CurrentCamera != null)
            {
                Global.CurrentCamera.GetComponent<Camera>().enabled = true;
            }
            if (Global.CameraAction != null)
            {
                Global.CameraAction.SetMainUI(false);
            }            
            m_CutSceneCamera.GetComponent<Camera>().cullingMask = m_DefaultCullingMask;
        }
    }
    
    /// <summary>
    /// Replaces any model left from an earlier cut scene, then builds the new one inside the pool
    /// callback. Because of that, m_MonsterModel stays null until CheckDynamicPool runs the
    /// callback.
    /// </summary>
    public void ShowMonsterCutScene(ushort MonsterId, Vector3 Pos, float LookAt, float CamAngle, uint AniId)
    {
        if (m_MonsterModel != null)
        {
            CBaseModelControl Model = m_MonsterModel;
            // The layer goes back to the monster layer (the touch's mask) before deletion, so the
            // pooled instance that a monster gets next does not keep the cut-scene layer.
            m_MonsterModel.gameObject.layer = LayerMask.NameToLayer(ELayerName.Monster.ToString());
            GlobalUtill.SetChildLayer(m_MonsterModel.transform, m_MonsterModel.gameObject.layer);
            CViewModel.DeleteModel(ref Model);
            m_MonsterModel = null;
        }

        if (m_MonsterModel == null)
        {
            SMonsterDEF? MonsterDef = IGlobal.DataMgr.GetMonsterDef(MonsterId);
            if (MonsterDef == null)
                return;
            
            // Pool sizes by monster class: BOSS gets 1, the three middle-boss classes get 4, and
            // NORMAL and any other class get 8.
            int PoolSize = 8;
            int InitPool = 8;
            switch ((EMONSTER_CLASS)MonsterDef.Value.Class)
            {
                case EMONSTER_CLASS.BOSS:
                    PoolSize = 1;
                    InitPool = 1;
                    break;
                case EMONSTER_CLASS.MIDDLE_BOSS:
                    PoolSize = 4;
                    InitPool = 4;
                    break;
                case EMONSTER_CLASS.NORMAL:
                    PoolSize = 8;
                    InitPool = 8;
                    break;
                case EMONSTER_CLASS.MIDDLE_BOSS1:
                    PoolSize = 4;
                    InitPool = 4;
                    break;
                case EMONSTER_CLASS.MIDDLE_BOSS2:
                    PoolSize = 4;
                    InitPool = 4;
                    break;
            }

            Global.ObjectMgr.CheckDynamicPool(MonsterDef.Value.ModelId, PoolSize, 1, false, 0, true, InitPool, 20f, 0f, false, () =>
            {
                CViewModel.CreateMonsterModel(MonsterId, Pos, out m_MonsterModel);

                // Moves the model and its children onto the MonsterModel layer, the layer
                // SetMonsterModelCutScene adds to the camera mask.
                m_MonsterModel.gameObject.layer = LayerMask.NameToLayer(ELayerName.MonsterModel.ToString());
                GlobalUtill.SetChildLayer(m_MonsterModel.transform, m_MonsterModel.gameObject.layer);

                // The camera is placed along the model's forward direction at heading LookAt. The
                // model is then turned by CamAngle while the camera stays put, so the shot views
                // the model from that angle offset.
                m_MonsterModel.LookAt(LookAt);
                SetMonsterModelCutScene(m_MonsterModel);
                m_MonsterModel.LookAt(LookAt + CamAngle);

                // Saves the revival countdown before the window ids are passed to HideWindowAll;
                // HideMonsterCutScene writes the saved value back into the window.
                if (CRevivalWindow.IsOpen() == true)
                {
                    CRevivalWindow Revival = Global.WindowMgr.GetActiveWindow<CRevivalWindow>(EWINDOW_ID.RevivalWindow);
                    if(Revival != null)
                    {
                        m_RevivalTime = Revival.RemainTime;
                    }                    
                }
                EWINDOW_ID[] Ids = { EWINDOW_ID.DirectorWindow, EWINDOW_ID.RevivalWindow, EWINDOW_ID.AUTOPLAY };
                Global.WindowMgr.HideWindowAll(Ids);

                // An AniId of 0 means the model plays no animation.
                if (AniId != 0)
                {
                    CBaseModelControl Model = m_MonsterModel;
                    CViewModel.SetAni(ref Model, AniId, WrapMode.Once);
                }
            });
        }
    }

    /// <summary>
    /// Restores the Monster layer before deleting the model, then turns the cut-scene camera off
    /// through the global manager instance. If the revival window is still open, it gets the saved
    /// time back when its RemainTime is not zero, and is shown again if it is inactive.
    /// </summary>
    public void HideMonsterCutScene()
    {
        if (m_MonsterModel != null)
        {
            m_MonsterModel.gameObject.layer = LayerMask.NameToLayer(ELayerName.Monster.ToString());
            GlobalUtill.SetChildLayer(m_MonsterModel.transform, m_MonsterModel.gameObject.layer);
            CBaseModelControl Model = m_MonsterModel;
            CViewModel.DeleteModel(ref Model);
            m_MonsterModel = null;
        }

        Global.CutSceneManager.SetMonsterModelCutScene(null);
        Global.WindowMgr.ShowBaseWindow();

        if (CRevivalWindow.IsOpen() == true)
        {
            CRevivalWindow Revival = Global.WindowMgr.GetDynamicWindow<CRevivalWindow>(EWINDOW_ID.RevivalWindow);
            if (Revival != null)
            {
                if (Revival.RemainTime != 0f)
                {
                    Revival.m_ShowTime = m_RevivalTime;
                }
                if (Revival.IsActive() == false)
                {
                    Revival.SetActiveWindow(true);
                }
            }
        }        
    }

    /// <summary>
    /// The flag is set before any lookup, so it stays true even when the method returns early;
    /// HideIndunCutScene clears it. The 3D cut scene starts only in the callback, once the director
    /// window's boss cut has been shown.
    /// </summary>
    public void ShowIndunCutScene(ushort CutSceneID)
    {        
        m_IsIndunCutScene = true;

        SCutSceneDef? CutScene = IGlobal.DataMgr.GetCutSceneDef(CutSceneID);
        if (CutScene != null)
        {
            if (CutScene.Value.ObjectId == 0)
                return;

            SMonsterDEF? MonsterDef = IGlobal.DataMgr.GetMonsterDef(CutScene.Value.ObjectId);
            if (MonsterDef == null)
                return;
            uint MonsterNameId = MonsterDef.Value.NameId;

            // The definition's PosX and PosY become world x and z, with y at 0. The point is then
            // snapped onto a navigation mesh cell.
            Vector3 Pos = new Vector3(CutScene.Value.PosX, 0f, CutScene.Value.PosY);
            Navigation.CPathFinder.SnapPointToCell(ref Global.NaviMap.m_NaviMesh, ref Pos); 

            // Auto hunting is stopped for the cut scene and remembered here, so HideIndunCutScene
            // can start it again.
            m_IsAutoHunting = false;
            if (Global.HERO.ObjectState.IsAutoHunting)
            {
                Global.HERO.AutoManager.StopAutoHunting();
                m_IsAutoHunting = true;
            }

            if (Global.HERO != null)
                Global.HERO.MoveStop();

            CDirectorWindow DirectorWindow = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);

            DirectorWindow.ShowBossMonsterCut(CutScene.Value.AtlasId, delegate()
            {
                DirectorWindow.ShowMonsterCut(MonsterNameId, CutScene.Value.GameTextId1, CutScene.Value.GameTextId2);
                ShowMonsterCutScene(CutScene.Value.ObjectId, Pos, CutScene.Value.LookAt, CutScene.Value.CamAngle, CutScene.Value.AniId);
            });                        
        }
    }

    /// <summary>
    /// Reverses ShowIndunCutScene: removes the model and camera, hides the director window's
    /// monster cut, and resumes auto hunting only if it was running when the cut scene started.
    /// </summary>
    public void HideIndunCutScene()
    {
        m_IsIndunCutScene = false;
        HideMonsterCutScene();

        CDirectorWindow DirectorWindow = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);
        DirectorWindow.HideMonsterCut();

        if (m_IsAutoHunting)
        {
            m_IsAutoHunting = false;
            Global.HERO.AutoManager.AutoHunting();
        }
    }

    /// <summary>
    /// Does nothing until the camera exists. Field 1005 gets bloom intensity 0.2 and every other
    /// field gets 0.4, and the value is assigned only when it differs.
    /// </summary>
    public void SetFastBloom()
    {
        if (m_CutSceneCamera == null)
            return;

        CFastBloom Bloom = m_CutSceneCamera.GetComponent<CFastBloom>();
        if (Bloom == null)
            return;

        if (Global.SceneMgr.CurrentFieldID == 1005)
        {
            if (Bloom.intensity != 0.2f)
                Bloom.intensity = 0.2f;
        }
        else
        {
            if (Bloom.intensity != 0.4f)
                Bloom.intensity = 0.4f;
        }
    }
}
