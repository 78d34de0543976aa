// Stand-in for GoogleMobileAds.Api.RewardBasedVideoAd (Google Mobile Ads SDK): the shared rewarded
// video ad. No ad ever fills: IsLoaded is false, and each LoadAd raises OnAdFailedToLoad.
using System;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        private static readonly RewardBasedVideoAd s_Instance = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdLoaded;

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public event EventHandler<EventArgs> OnAdClosed;

        public event EventHandler<Reward> OnAdRewarded;

        private RewardBasedVideoAd()
        {
        }

        public static RewardBasedVideoAd Instance
        {
            get { return s_Instance; }
        }

        public bool IsLoaded()
        {
            return false;
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            EventHandler<AdFailedToLoadEventArgs> handler = OnAdFailedToLoad;
            if (handler != null)
            {
                handler(this, new AdFailedToLoadEventArgs { Message = "No fill: no ad service in this build." });
            }
        }

        /// <summary>
        /// Nothing is loaded, so there is nothing to show: no event follows.
        /// </summary>
        public void Show()
        {
        }
    }
}
