// Stand-in for IOSMessage (Stan's Assets IOS Native): a native iOS message pop-up. No device
// exists, so nothing is shown.
public class IOSMessage
{
    public static IOSMessage Create(string title, string message)
    {
        return new IOSMessage();
    }
}
