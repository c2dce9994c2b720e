/*
 * Internal variants of the native ad callbacks, each given an int uniqueId.
 */
namespace AudienceNetwork
{
  internal delegate void FBNativeAdBridgeExternalCallback(int uniqueId);

  internal delegate void FBNativeAdBridgeErrorExternalCallback(int uniqueId, string error);

}
