// Stand-in for GoogleMobileAds.Api.AdFailedToLoadEventArgs (Google Mobile Ads SDK): what a failed
// load reports; here every load fails, and Message says why.
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }
}
