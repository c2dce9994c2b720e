using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // Client interface for Interstitial.
    public interface IInterstitialClient
    {
        // Occurs when an ad is loaded.
        event EventHandler<EventArgs> OnAdLoaded;

        // Occurs when an ad failed to load.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Occurs when the ad is displayed full screen and is about to cover the screen.
        event EventHandler<EventArgs> OnAdOpening;

        // Occurs when the ad has been closed, either by user action or programmatically.
        event EventHandler<EventArgs> OnAdClosed;

        // Occurs when the user has clicked on the ad and is about to return to the application.
        event EventHandler<EventArgs> OnAdLeavingApplication;

        // Creates an interstitial.
        void CreateInterstitialAd(string adUnitId);

        // Loads an interstitial.
        void LoadAd(AdRequest request);

        // Checks if the interstitial is loaded.
        bool IsLoaded();

        // Shows an interstitial.
        void ShowInterstitial();

        // Destroys an interstitial.
        void DestroyInterstitial();
    }
}
