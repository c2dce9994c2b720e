/*
 * A parameterless native ad callback and a variant receiving an error string.
 */
namespace AudienceNetwork
{
  public delegate void FBNativeAdBridgeCallback();
  
  public delegate void FBNativeAdBridgeErrorCallback(string error);
}
