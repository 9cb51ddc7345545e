/*
 * Callback contracts for Millennial Media ad events: banner load, click and error; interstitial
 * load, display, dismissal, click and error.
 */
namespace PriveLio.Promotion
{
    public interface IMillennialMediaBannerListener
    {
        void OnBannerError(string errorMessage);
        void OnBannerAdLoaded();
        void OnBannerAdClicked();
    }

    public interface IMillennialMediaListener
    {
        void OnError(string errorMessage);
        void OnAdLoaded();
        void OnInterstitialDisplayed();
        void OnInterstitialDismissed();
        void OnAdClicked();
    }
}
