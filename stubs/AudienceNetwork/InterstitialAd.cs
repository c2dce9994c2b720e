// Stand-in for the Audience Network SDK's interstitial: the ad service is not rebuilt. A load answers "No fill"
// through the SDK's own failure callback, and nothing is ever shown.
using System;

namespace AudienceNetwork
{
    public sealed class InterstitialAd : IDisposable
    {
        public InterstitialAd(string placementId) { PlacementId = placementId; }

        public string PlacementId { get; private set; }
        public FBInterstitialAdBridgeCallback InterstitialAdDidLoad { internal get; set; }
        public FBInterstitialAdBridgeErrorCallback InterstitialAdDidFailWithError { internal get; set; }
        public FBInterstitialAdBridgeCallback InterstitialAdDidClose { internal get; set; }

        public void Register(UnityEngine.GameObject gameObject) { }

        public void LoadAd()
        {
            if (InterstitialAdDidFailWithError != null) InterstitialAdDidFailWithError("No fill");
        }

        public bool Show() { return false; }

        public void Dispose() { }
    }
}
