// Stand-in for AndroidKeyboardManager (Android soft-keyboard plug-in): no device exists, so no
// keyboard is installed or ever open, and Close has nothing to close.
public static class AndroidKeyboardManager
{
    public static void Install()
    {
    }

    public static bool IsOpen()
    {
        return false;
    }

    public static void Close()
    {
    }
}
