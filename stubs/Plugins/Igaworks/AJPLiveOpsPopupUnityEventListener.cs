// Stand-in for IgaworksUnityAOS.IgawLiveOpsPopupEventManager.AJPLiveOpsPopupUnityEventListener
// (IGAWorks LiveOps SDK): the bridge that hands the Java popup manager's callbacks to the project's
// listener. No device and no LiveOps service exist, so no popup event ever arrives.
namespace IgaworksUnityAOS.IgawLiveOpsPopupEventManager
{
    internal class AJPLiveOpsPopupUnityEventListener
    {
        private readonly IgawLiveOpsPopupUnityEventListener m_Listener;

        public AJPLiveOpsPopupUnityEventListener(IgawLiveOpsPopupUnityEventListener listener)
        {
            m_Listener = listener;
        }
    }
}
