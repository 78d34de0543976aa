// Stand-in for GoogleMobileAds.Api.AdSize (Google Mobile Ads SDK): named only by the project's
// Common client interfaces, which nothing implements; no member of it is called.
namespace GoogleMobileAds.Api
{
    public class AdSize
    {
    }
}
