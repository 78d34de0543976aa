/*
 * Two callbacks an implementer receives, one for a popup click and one for its cancel button.
 */
namespace IgaworksUnityAOS.IgawLiveOpsPopupEventManager
{
    internal interface IgawLiveOpsPopupUnityEventListener
    {
        void onPopupClick();

        void onCancelPopupBtnClick();
    }
}
