// Stand-in for the Java side of the app's Google sign-in plug-in (the activity's GoogleSignInInit, GoogleChangeAccount,
// GoogleSignOut and GoogleRevokeAccess, which answer GoogleOAuth through UnitySendMessage): nobody is signed in, so a
// sign-in answers on the next frame with a failed result code; sign-out and revoke answer done.
using UnityEngine;

public class GoogleSignInJava : MonoBehaviour
{
    /// <summary>Google's status code SIGN_IN_REQUIRED: the device has no signed-in account.</summary>
    public const int NotSignedIn = 4;

    private void Awake()
    {
        AndroidJavaObject.JavaSide["GoogleSignInInit"] = args => Answer("CallbackGoogleSignIn", "{\"resultcode\": " + NotSignedIn + "}");
        AndroidJavaObject.JavaSide["GoogleChangeAccount"] = args => Answer("CallbackGoogleSignIn", "{\"resultcode\": " + NotSignedIn + "}");
        AndroidJavaObject.JavaSide["GoogleSignOut"] = args => Answer("CallbackGoogleSignOut", "0");
        AndroidJavaObject.JavaSide["GoogleRevokeAccess"] = args => Answer("CallbackGoogleRevokeAccess", "0");
    }

    /// <summary>As UnitySendMessage("GoogleOAuth", Method, Text), after the call has returned.</summary>
    private static void Answer(string Method, string Text)
    {
        PluginNextFrame.Post(delegate
        {
            GameObject receiver = GameObject.Find(typeof(GoogleOAuth).Name);
            if (receiver != null)
                receiver.SendMessage(Method, Text, SendMessageOptions.DontRequireReceiver);
        });
    }
}
