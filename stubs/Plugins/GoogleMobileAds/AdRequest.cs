// Stand-in for GoogleMobileAds.Api.AdRequest (Google Mobile Ads SDK): a request and its Builder;
// no ad service is asked, so the test devices that the caller names are not kept.
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }
}
