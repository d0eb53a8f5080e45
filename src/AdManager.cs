/*
 * Wraps one Google Mobile Ads interstitial. RequestInterstitial builds a fresh ad, hooks the four
 * handlers and starts loading. The handlers then keep adIsLoaded and adLoadFailed in step with the
 * ad's load, open and close events, so other scripts can poll them. ShowAd, CheckIfAdIsLoaded and
 * KillAd act on the ad from the latest request, so RequestInterstitial has to run before them.
 */
using UnityEngine;
using System.Collections;
using GoogleMobileAds.Api;

public class AdManager : MonoBehaviour {
	
	private InterstitialAd inter;
	public bool adIsLoaded;
	public bool adLoadFailed;
	
	public void RequestInterstitial()
	{
		string adUnitId = "YOUR_AD_UNIT_ID";
		
		inter = new InterstitialAd(adUnitId);
		inter.OnAdClosed += HandleOnAdClosed;
		inter.OnAdLoaded += HandleOnAdLoaded;
		inter.OnAdFailedToLoad += HandleOnAdFailedToLoad;
		inter.OnAdOpening += HandleOnAdOpened;
		
		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();
		// Both flags are cleared before LoadAd, so a result left over from an earlier request is
		// not read as the outcome of this one.
		adIsLoaded = false;
        adLoadFailed = false;
        inter.LoadAd(request);
	}
	
	public void ShowAd(){
		inter.Show();
	}
	
	public bool CheckIfAdIsLoaded(){
		return inter.IsLoaded();
	}
	
	public void HandleOnAdFailedToLoad(object sender, System.EventArgs args)
	{
		adIsLoaded = false;
		adLoadFailed = true;
	}
	
	public void HandleOnAdOpened(object sender, System.EventArgs args)
	{
        // Once the ad opens, adIsLoaded goes back to false so the same ad is not reported as ready
        // to show again.
        adIsLoaded = false;
    }
	
	public void HandleOnAdClosed(object sender, System.EventArgs args){
		// destroy ad so not kept in memory
		inter.Destroy();
		adIsLoaded = false;
	}
	
	/// <summary>
	/// Destroys the current ad and clears both flags, the same flag state as before any request.
	/// </summary>
	public void KillAd(){
		inter.Destroy();
		adIsLoaded = false;
        adLoadFailed = false;
    }
	
	public void HandleOnAdLoaded(object sender, System.EventArgs args){
		adIsLoaded = true;
		adLoadFailed = false;
	}

	private IEnumerator CheckConnectionToMasterServer() {
		Ping pingMasterServer = new Ping("8.8.8.8");
		float startTime = Time.unscaledTime;
			while (!pingMasterServer.isDone && Time.unscaledTime < startTime + 3.0f ) {
					yield return new WaitForSeconds(0.3f);
			}
			if(!pingMasterServer.isDone){
				GotNoInternet();
			}
	}
	
	private void GotNoInternet(){
	}
}
