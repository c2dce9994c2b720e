/*
 * Internal variants of the interstitial callbacks, each given an int uniqueId.
 */
namespace AudienceNetwork
{
  internal delegate void FBInterstitialAdBridgeExternalCallback(int uniqueId);

  internal delegate void FBInterstitialAdBridgeErrorExternalCallback(int uniqueId, string error);

}
