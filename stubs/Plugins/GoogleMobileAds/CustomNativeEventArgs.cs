// Stand-in for GoogleMobileAds.Api.CustomNativeEventArgs (Google Mobile Ads SDK): named only by the
// project's IAdLoaderClient, which nothing implements; as no ad ever fills, none is ever made.
using System;

namespace GoogleMobileAds.Api
{
    public class CustomNativeEventArgs : EventArgs
    {
    }
}
