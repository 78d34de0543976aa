// Stand-in for FB (Facebook SDK for Unity, the global FB class): the SDK initializes, but nobody is
// signed in and no Graph call reaches Facebook: Login, API and AppRequest answer with an Error,
// IsLoggedIn stays false, AccessToken and UserId are empty; app events are not sent.
using System.Collections.Generic;
using Facebook;

public delegate void InitDelegate();

public delegate void HideUnityDelegate(bool isUnityShown);

public delegate void FacebookDelegate(FBResult result);

public static class FB
{
    private const string NotSignedIn = "Not signed in: no Facebook service in this build.";

    public static bool IsInitialized { get; private set; }

    public static bool IsLoggedIn
    {
        get { return false; }
    }

    public static string AccessToken
    {
        get { return string.Empty; }
    }

    public static string UserId
    {
        get { return string.Empty; }
    }

    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
    {
        IsInitialized = true;
        if (onInitComplete != null)
        {
            onInitComplete();
        }
    }

    /// <summary>
    /// Reports the app's activation to Facebook; nothing is sent.
    /// </summary>
    public static void ActivateApp()
    {
    }

    /// <summary>
    /// No app was opened through a link, so the answer holds no link and no error.
    /// </summary>
    public static void GetDeepLink(FacebookDelegate callback)
    {
        if (callback != null)
        {
            callback(new FBResult(string.Empty, null));
        }
    }

    public static void Login(string scope, FacebookDelegate callback)
    {
        if (callback != null)
        {
            callback(new FBResult(string.Empty, NotSignedIn));
        }
    }

    public static void Logout()
    {
    }

    public static void API(string query, HttpMethod method, FacebookDelegate callback)
    {
        if (callback != null)
        {
            callback(new FBResult(string.Empty, NotSignedIn));
        }
    }

    public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients, string data, string title, FacebookDelegate callback)
    {
        if (callback != null)
        {
            callback(new FBResult(string.Empty, NotSignedIn));
        }
    }

    public static class AppEvents
    {
        /// <summary>
        /// Logs a purchase to Facebook's app events; nothing is sent.
        /// </summary>
        public static void LogPurchase(float logPurchase, string currency, Dictionary<string, object> parameters)
        {
        }
    }
}
