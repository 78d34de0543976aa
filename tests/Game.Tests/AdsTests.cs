// Ads: no window of the program offers an ad and nothing calls CAdMobManager, CUnityAdsManager or the
// LiveOps pop-up plug-in, so each is called here as a caller would; CGameManager.Awake starts Igaworks and Tnk
// only where GlobalLocal.InitPlugins allows it. Each SDK stand-in never fills, and the managers' own no-ad
// path follows: nothing is shown, no result or reward arrives.
using System.Collections.Generic;
using GoogleMobileAds.Api;
using IgaworksUnityAOS.IgawLiveOpsPopupEventManager;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

[Collection("Engine")]
public class AdsTests
{
    private class PopupListener : IgawLiveOpsPopupUnityEventListener
    {
        public int Calls;
        public void onPopupClick() { Calls++; }
        public void onCancelPopupBtnClick() { Calls++; }
    }

    [Fact]
    public void EachAdManagerFindsNoAd_AndShowsNothing()
    {
        List<string> Logs = new List<string>();
        Application.LogCallback Keep = (Text, Stack, Type) => { lock (Logs) Logs.Add(Text); };
        int FailedLoads = 0;
        System.EventHandler<AdFailedToLoadEventArgs> Failed = (Sender, Args) => FailedLoads++;
        Application.logMessageReceivedThreaded += Keep;
        RewardBasedVideoAd.Instance.OnAdFailedToLoad += Failed;
        try
        {
            // AdMob: nothing is loaded, so the show only starts a load; the load fails and no ad is shown.
            CAdMobManager.Instance.ShowRewardBasedVideoAd();
            Assert.Equal(1, FailedLoads);
            Assert.Contains("AdsLog - ShowRewardBasedVideoAd not IsLoaded -> Reload", Logs);

            // Unity Ads: the rewarded placement is never ready, so nothing is shown and no result comes back.
            CUnityAdsManager.Instance.Init();
            CUnityAdsManager.Instance.ShowRewardedAd();

            // Igaworks LiveOps: the pop-up plug-in is made without a device, and no pop-up event arrives.
            PopupListener Listener = new PopupListener();
            new LiveOpsPopupEventManagerPlugin(Listener);
            Assert.Equal(0, Listener.Calls);
        }
        finally
        {
            RewardBasedVideoAd.Instance.OnAdFailedToLoad -= Failed;
            Application.logMessageReceivedThreaded -= Keep;
        }
        Assert.DoesNotContain(Logs, L => L.StartsWith("AdsLog - Handle_OnAd") || L.StartsWith("The ad "));
    }

    /// <summary>
    /// CGameManager.Awake starts the Igaworks and Tnk plug-ins only for a Korea or Western locale on the Google or
    /// Apple store; the first scene's locale (Korean, one value with Korea_Test) starts them on the Google store.
    /// </summary>
    [Fact]
    public void PluginsStartOnlyForKoreaAndWesternLocalesOnGoogleOrApple()
    {
        ELOCAL Locale = GlobalLocal.Loacle;
        EPAYMENT_STORE Store = GlobalLocal.StoreType;
        try
        {
            Assert.True(Starts(ELOCAL.Korea_Test, EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE));
            Assert.True(Starts(ELOCAL.Western_ios, EPAYMENT_STORE.EPAYMENT_STORE_APPLE));
            Assert.False(Starts(ELOCAL.Korea_Test, EPAYMENT_STORE.EPAYMENT_STORE_ONESTORE));
            Assert.False(Starts(ELOCAL.Japan, EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE));
            Assert.True(Starts(ELOCAL.Korean, EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE));
        }
        finally
        {
            GlobalLocal.Loacle = Locale;
            GlobalLocal.StoreType = Store;
        }
    }

    private static bool Starts(ELOCAL Locale, EPAYMENT_STORE Store)
    {
        GlobalLocal.Loacle = Locale;
        GlobalLocal.StoreType = Store;
        return GlobalLocal.InitPlugins;
    }

    /// <summary>
    /// AdMob's manager sets up the shared video ad and its handlers once; a later show starts another load, which
    /// fails again.
    /// </summary>
    [Fact]
    public void AdMobSetsUpOnce_AndEachShowLoadsAgain()
    {
        List<string> Logs = new List<string>();
        Application.LogCallback Keep = (Text, Stack, Type) => { lock (Logs) Logs.Add(Text); };
        int FailedLoads = 0;
        System.EventHandler<AdFailedToLoadEventArgs> Failed = (Sender, Args) => FailedLoads++;
        Application.logMessageReceivedThreaded += Keep;
        RewardBasedVideoAd.Instance.OnAdFailedToLoad += Failed;
        try
        {
            CAdMobManager Manager = new CAdMobManager();
            Manager.ShowRewardBasedVideoAd();
            Manager.ShowRewardBasedVideoAd();
        }
        finally
        {
            RewardBasedVideoAd.Instance.OnAdFailedToLoad -= Failed;
            Application.logMessageReceivedThreaded -= Keep;
        }
        Assert.Equal(2, FailedLoads);
        Assert.Single(Logs, "AdsLog - InitRewardBasedVideoAd Call");
    }
}
