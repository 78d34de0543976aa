/*
 * Game-field scene hooks: Init rebuilds the navigation map from the loaded scene's NavMesh
 * triangulation, and CompleteLoadLevel clears effect data, shows the waiting window, hands off to
 * the scene manager's map completion step and then starts texture marking.
 */
using UnityEngine;
using UnityEngine.AI;

public class CSceneGame : CSceneBase
{
    public override void Init()
    {
        base.Init();

        NavMeshTriangulation tri = NavMesh.CalculateTriangulation();
        Global.NaviMap.Clear();
        Global.NaviMap.Load(ref tri);
    }

    public override void CompleteLoadLevel()
    {
        base.CompleteLoadLevel();

        // 전투 시작 가능 체크.
        Global.WindowMgr.WaitingWindow.Play(true, true, false, null);

        InitPreloadDynamicPoolMgr();

        // 새로운 맵인데 있으면 Show Texture 가 나타남..
        IGlobal.AssetBundleMgr.StartMarkTexture();
    }

    private void InitPreloadDynamicPoolMgr()
    {
        // A field id below 1000 only adds a warning; both paths finish the preload the same way.
        if (Global.SceneMgr.CurrentFieldID < 1000)
        {
            Debug.LogWarning("Check... map FieldID:" + Global.SceneMgr.CurrentFieldID);
            CompletePreload();
        }
        else
        {
            CompletePreload();
        }
	}

    #region Complete
    private void CompletePreload()
    {
        Global.SceneMgr.CompleteMapInformation();
    }
    #endregion
}
