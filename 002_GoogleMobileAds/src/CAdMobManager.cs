/*
 * Lazily creates one shared wrapper around the reward-based video ad. The first request or show
 * call fetches the ad instance, builds the ad request, subscribes three event handlers and sets
 * the ad unit id. Because the loaded handler calls Show, any load started through
 * RequestRewardBasedVideoAd plays the ad as soon as it finishes loading. ShowRewardBasedVideoAd
 * shows at once only when an ad is already loaded; otherwise it starts a load, and the loaded
 * handler then shows the ad. The closed and rewarded handlers only write to the log.
 */
using GoogleMobileAds.Api;
using System;
using UnityEngine;

public class CAdMobManager
{
	private static CAdMobManager instance;

	private RewardBasedVideoAd m_RewardBasedVideoAd;

	private AdRequest m_AdRequest;

	private string m_AdUnitId = string.Empty;

	public static CAdMobManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new CAdMobManager();
			}
			return instance;
		}
	}

	private void InitRewardBasedVideoAd()
	{
		Log("InitRewardBasedVideoAd Call");
		// Guarding on the null field keeps setup to a single pass, so each handler is subscribed
		// once and does not fire twice per event.
		if (m_RewardBasedVideoAd == null)
		{
			m_RewardBasedVideoAd = RewardBasedVideoAd.Instance;
			m_AdRequest = new AdRequest.Builder().AddTestDevice("SIMULATOR").AddTestDevice("YOUR_TEST_DEVICE_ID").Build();
			m_RewardBasedVideoAd.OnAdClosed += Handle_OnAdClosed_RewardBasedVideoAd;
			m_RewardBasedVideoAd.OnAdLoaded += Handle_OnAdLoaded_RewardBasedVideoAd;
			m_RewardBasedVideoAd.OnAdRewarded += Handle_OnAdRewarded_RewardBasedVideoAd;
			m_AdUnitId = "YOUR_AD_UNIT_ID";
			Log(m_AdUnitId);
		}
	}

	public void Handle_OnAdLoaded_RewardBasedVideoAd(object sender, EventArgs args)
	{
		Log("Handle_OnAdLoaded_RewardBasedVideoAd Call");
		if (m_RewardBasedVideoAd != null)
		{
			// Showing from the loaded event means every completed LoadAd plays the ad immediately,
			// whether the load came from a request or from a show call.
			m_RewardBasedVideoAd.Show();
		}
	}

	public void Handle_OnAdClosed_RewardBasedVideoAd(object sender, EventArgs args)
	{
		Log("Handle_OnAdClosed_RewardBasedVideoAd Call");
	}

	public void Handle_OnAdRewarded_RewardBasedVideoAd(object sender, Reward args)
	{
		Log(string.Format("Handle_OnAdRewarded_RewardBasedVideoAd Call :Type - {0} Amount - {1}", args.Type, args.Amount));
	}

	public void RequestRewardBasedVideoAd()
	{
		Log("RequestRewardBasedVideoAd Call");
		if (m_RewardBasedVideoAd == null)
		{
			InitRewardBasedVideoAd();
		}
		// Skips LoadAd when an ad is already loaded, so a repeated request neither reloads nor
		// shows anything.
		if (m_RewardBasedVideoAd != null && !m_RewardBasedVideoAd.IsLoaded())
		{
			Log("ShowRewardBasedVideoAd not IsLoaded -> Reload");
			m_RewardBasedVideoAd.LoadAd(m_AdRequest, m_AdUnitId);
		}
	}

	public void ShowRewardBasedVideoAd()
	{
		Log("ShowRewardBasedVideoAd Call");
		if (m_RewardBasedVideoAd == null)
		{
			InitRewardBasedVideoAd();
		}
		// Relies on init having set the field; when nothing is loaded yet, the ad appears later
		// through the loaded handler rather than here.
		if (!m_RewardBasedVideoAd.IsLoaded())
		{
			RequestRewardBasedVideoAd();
		}
		else
		{
			m_RewardBasedVideoAd.Show();
		}
	}

	public void Log(object msg)
	{
		Debug.Log("AdsLog - " + msg);
	}
}
