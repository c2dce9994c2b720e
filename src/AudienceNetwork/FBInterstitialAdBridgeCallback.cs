/*
 * A parameterless interstitial callback and a variant receiving an error string.
 */
namespace AudienceNetwork
{
  public delegate void FBInterstitialAdBridgeCallback();
  
  public delegate void FBInterstitialAdBridgeErrorCallback(string error);
}
