/*
 * Lazily created singleton around Unity Ads. It initializes once with a game ID and the
 * "rewardedVideo" placement, and shows a rewarded ad only when that placement is ready. The show
 * result is only logged.
 */
using UnityEngine.Advertisements;

public class CUnityAdsManager
{
	private static CUnityAdsManager instance;

	public static CUnityAdsManager Instance
	{
		get 
		{
			if(instance == null)
			{
				instance  = new CUnityAdsManager();
			}
			return instance;
		}
	}

	string m_Ad_App_Id = string.Empty;

	string m_AdUnitId = string.Empty;

	public void Log(object msg)
	{
		UnityEngine.Debug.Log("AdsLog - " + msg);
	}

	public void Init()
	{
		Log("Init Call");

		// When Ads is already initialized, the fields keep whatever values they held before.
		if(Advertisement.isInitialized)
			return;
		m_Ad_App_Id = "YOUR_UNITY_ADS_GAME_ID";
		Log(m_Ad_App_Id);
		m_AdUnitId = "rewardedVideo";
		Log(m_AdUnitId);
		// The second argument turns on Unity Ads test mode.
		Advertisement.Initialize(m_Ad_App_Id, true);
	}

	public void ShowRewardedAd()
	{
		// If the placement is not ready, nothing is shown and HandleShowResult is never called.
		if (Advertisement.IsReady(m_AdUnitId))
		{
			var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show(m_AdUnitId, options);
		}
	}

	private void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
			UnityEngine.Debug.Log("The ad was successfully shown.");
			break;
		case ShowResult.Skipped:
			UnityEngine.Debug.Log("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			UnityEngine.Debug.LogError("The ad failed to be shown.");
			break;
		}
	}
}
