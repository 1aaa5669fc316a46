// Stand-in for the ad service: shows no ads, only keeps whether the banner would be showing.
using UnityEngine;

public class GoogleAdsManager {
	public static readonly GoogleAdsManager Ads = new GoogleAdsManager();
	public bool isBannerShown;

	public void ShowBanner(){ isBannerShown = true; }
	public void HideBanner(){ isBannerShown = false; }

	public static void LogItem(string item){ Debug.Log("GoogleAdsManager.LogItem: " + item); }
}
