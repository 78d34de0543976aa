/*
 * Creates the Java popup event manager for the current Unity activity. It wraps the given C#
 * listener in AJPLiveOpsPopupUnityEventListener and passes it to the manager, which is kept in a
 * private field.
 */
using UnityEngine;

namespace IgaworksUnityAOS.IgawLiveOpsPopupEventManager
{
    class LiveOpsPopupEventManagerPlugin
    {
        private AndroidJavaObject popupEventMgrAndroidObject;

        public LiveOpsPopupEventManagerPlugin(IgawLiveOpsPopupUnityEventListener listener)
        {
            AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject unityActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");

            popupEventMgrAndroidObject = new AndroidJavaObject
                ("com.igaworks.unity.plugin.IgawLiveOpsPopupEventManager", unityActivity , new AJPLiveOpsPopupUnityEventListener(listener));
        }
    }
}
