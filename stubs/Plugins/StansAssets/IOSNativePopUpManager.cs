// Stand-in for IOSNativePopUpManager (Stan's Assets IOS Native): native iOS pop-ups. No device
// exists, so nothing is shown.
public static class IOSNativePopUpManager
{
    public static void showMessage(string title, string message)
    {
    }
}
