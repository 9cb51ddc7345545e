/*
 * Callback contracts for Audience Network ad events: banner load, click and error; interstitial
 * load, display, dismissal, click and error.
 */
using UnityEngine;

namespace PriveLio.Promotion
{
	public interface IAudienceNetworkBannerListener
	{
		void OnBannerError(string errorMessage);
        void OnBannerAdLoaded();
        void OnBannerAdClicked();
	}

	public interface IAudienceNetworkListener
	{
		void OnError(string errorMessage);
        void OnAdLoaded();
        void OnInterstitialDisplayed();
        void OnInterstitialDismissed();
        void OnAdClicked();
    }
}
