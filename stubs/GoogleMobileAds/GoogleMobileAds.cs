// Stand-in for the AdMob SDK (GoogleMobileAds.Api): the ad service is not rebuilt. A load answers "no fill"
// through the SDK's own failure event, and nothing is ever shown.
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }

    public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

    public class AdSize
    {
        public static readonly AdSize MediumRectangle = new AdSize(300, 250);

        public AdSize(int width, int height) { Width = width; Height = height; }
        public int Width { get; private set; }
        public int Height { get; private set; }
    }

    public class AdRequest
    {
        AdRequest() { }

        public class Builder
        {
            public Builder AddTestDevice(string deviceId) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    static class NoFill
    {
        internal static AdFailedToLoadEventArgs Args() { return new AdFailedToLoadEventArgs { Message = "No fill" }; }
    }

    public class InterstitialAd
    {
        public InterstitialAd(string adUnitId) { }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        /// <summary>
        /// Every load fails at once, inside this call, with the message "No fill"; the real SDK
        /// requests an ad from the network and answers later through OnAdLoaded or
        /// OnAdFailedToLoad.
        /// </summary>
        public void LoadAd(AdRequest request) { OnAdFailedToLoad?.Invoke(this, NoFill.Args()); }
        public bool IsLoaded() { return false; }
        public void Show() { }
        public void Destroy() { }
    }

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public void LoadAd(AdRequest request) { OnAdFailedToLoad?.Invoke(this, NoFill.Args()); }
        public void Show() { }
        public void Hide() { }
        public void Destroy() { }
    }
}
