/*
 * Login-scene hooks: Init starts the login BGM unless BGM is already playing, and level completion
 * frees unused assets, stops the waiting window, turns off the loading window and adds the login
 * window prefab under the main UI root.
 */
using UnityEngine;

public class CSceneLogin : CSceneBase 
{
    public override void Init()
    {
        if (false == IGlobal.SoundAction.IsBGMPlay)
        {
            IGlobal.SoundAction.PlayBGM(IGlobal.ResMgr[ERESOURCE_PATH.ERESOURCE_PATH_MUSIC] + "login");
        }   
    }

    public override void CompleteLoadLevel()
    {
        base.CompleteLoadLevel();

        //불필요한 리소스 정리
        UnityEngine.Resources.UnloadUnusedAssets();

        Global.WindowMgr.WaitingWindow.Stop(0);
        Global.WindowMgr.OpenLoadingWindow(false);

        CreateLoginWindow();
    }

    private void CreateLoginWindow()
    {
        // No window is created when either UI root is missing.
        if (!Global.WindowMgr.Win_Root)
            return;

        if (!Global.WindowMgr.Win_Root.m_MainUIRoot)
            return;

        Object Obj = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ERESOURCE_PATH_PREFAB_UI_WINDOW, "LoginWindow");

        if (Obj != null)
            NGUITools.AddChild(Global.WindowMgr.Win_Root.m_MainUIRoot, Obj as GameObject);
    }
}
