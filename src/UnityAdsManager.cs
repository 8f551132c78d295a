/*
 * Starts Unity Ads once and shows video ads based on deathCount. AdsCheck counts calls, and every
 * fifth one asks ShowAdWhenReady to show an ad, which alternates between a skippable and a
 * non-skippable placement. When the placement is not ready, waitAds makes the next AdsCheck try
 * again at once without counting. ReadyAd and ShowAd form a separate path that waits for readiness
 * and logs the outcome.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;

public class UnityAdsManager : MonoBehaviour
{
	const string gameID = "YOUR_UNITY_ADS_GAME_ID";
	const string zoneID = "gameresultvideo";
	const string zoneSkipID = "skipOnVideo";

	public static UnityAdsManager instance;

	bool _canSkip = true;

	public int deathCount;
	bool waitAds;

	public bool disableTestMode;
	public bool showInfoLogs;
	public bool showDebugLogs;
	public bool showWarningLogs = true;
	public bool showErrorLogs = true;

	// Use this for initialization
	void Start ()
	{
		instance = this;

		if (Advertisement.isInitialized) {
			Debug.LogWarning ("Unity Ads is already initialized.");
			return;
		}
		// The log level starts at NONE and each enabled flag is ORed in.
		Advertisement.debugLevel = Advertisement.DebugLevel.NONE;

		if (showInfoLogs)
			Advertisement.debugLevel |= Advertisement.DebugLevel.INFO;

		if (showDebugLogs)
			Advertisement.debugLevel |= Advertisement.DebugLevel.DEBUG;

		if (showWarningLogs)
			Advertisement.debugLevel |= Advertisement.DebugLevel.WARNING;

		if (showErrorLogs)
			Advertisement.debugLevel |= Advertisement.DebugLevel.ERROR;

		// Test mode is on in development builds unless disableTestMode is set.
		bool enableTestMode = UnityEngine.Debug.isDebugBuild && !disableTestMode;
		Debug.Log (string.Format ("Initializing Unity Ads for game ID {0} with test mode {1}...", gameID, enableTestMode ? "enabled" : "disabled"));
		Advertisement.Initialize (gameID, enableTestMode);
  
    }

	public void AdsCheck ()
	{
		if (waitAds) {
			StartCoroutine (ShowAdWhenReady ());
			return;
		}

		deathCount++;

		// Example: calls one to four only count; the fifth resets the count to 0 and tries to show
		// an ad.
		if (deathCount == 5) {
			deathCount = 0;
			StartCoroutine (ShowAdWhenReady ());
		}
	}

	public void SimpleShowAd ()
	{
		StartCoroutine (ShowAdWhenReady ());
	}
    
	IEnumerator ShowAdWhenReady ()
	{
		// If the placement to show is not ready, waitAds is set so the next AdsCheck tries again.
		if (!Advertisement.isReady (_canSkip ? zoneSkipID : zoneID)) {
			waitAds = true;
			yield break;
		}
        
		waitAds = false;

		// _canSkip flips after each shown ad, so the first ad uses the skip placement and the next
		// one the other.
		if (_canSkip)
		{
			Advertisement.Show (zoneSkipID);
			_canSkip = false;
		}
		else
		{
			Advertisement.Show (zoneID);
			_canSkip = true;
		}
	}

	IEnumerator ReadyAd ()
	{
		// Waits only when a network is reachable; isReady() with no argument checks the default
		// placement.
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			while (!Advertisement.isReady ()) {
				yield return null;
			}
            
			ShowAd ();
		}
	}

	public bool CheckReadyAd ()
	{
		// Starts the wait and returns at once; the result is always false and says nothing about
		// readiness.
		StartCoroutine ("ReadyAd");

		return false;
    }
    
	public void ShowAd ()
	{
		ShowOptions options = new ShowOptions ();
		options.resultCallback = HandleShowResult;
		Advertisement.Show (zoneID, options);
	}

	void HandleShowResult (ShowResult result)
	{
		switch (result) {
		case ShowResult.Finished:
			Debug.Log ("The ad was successfully shown.");
			break;
		case ShowResult.Skipped:
			Debug.Log ("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			Debug.LogError ("The ad failed to be shown.");
			break;
		}
	}
    
	IEnumerator WaitForAd ()
	{
		float currentTimeScale = Time.timeScale;
		// Pauses game time until the ad stops showing, then restores the scale saved before; the
		// first yield lets a frame pass before isShowing is checked.
		Time.timeScale = 0f;

		yield return null;

		while (Advertisement.isShowing)
			yield return null;

		Time.timeScale = currentTimeScale;
	}
}
