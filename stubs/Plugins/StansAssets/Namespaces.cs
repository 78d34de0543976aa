// Stand-in for the namespaces SA.IOSNative.Gestures.ForceTouch and SA.Android.GMS.Auth (Stan's
// Assets native plug-ins): CGameCenterforiOS names them in using directives but calls nothing in
// them, so they hold no type.
namespace SA.IOSNative.Gestures.ForceTouch
{
}

namespace SA.Android.GMS.Auth
{
}
