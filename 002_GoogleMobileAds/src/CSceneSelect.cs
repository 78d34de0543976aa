/*
 * Character-select hooks: Init clears the navigation map and starts the login BGM unless BGM is
 * already playing; completion shows the start text at full progress in the loading window and then
 * hands control to the scene manager's Complete_Select.
 */
using UnityEngine;

public class CSceneSelect : CSceneBase
{
    public override void Init()
    {
        base.Init();
        Global.NaviMap.Clear();

        if (false == IGlobal.SoundAction.IsBGMPlay)
        {
            IGlobal.SoundAction.PlayBGM(IGlobal.ResMgr[ERESOURCE_PATH.ERESOURCE_PATH_MUSIC] + "login");
        }
    }

    public override void CompleteLoadLevel()
    {
        base.CompleteLoadLevel();
        CLoadingWindow Loading = Global.WindowMgr.OpenLoadingWindow(true);
        if (Loading != null)
        {
            Loading.UpdateLoading(string.Format(IGlobal.DataMgr.GetPatchText((uint)EPatchMessage.EPatchMessage_Start)), 1);
        }
        Global.SceneMgr.Complete_Select();
    }
}
