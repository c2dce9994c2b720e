/*
 * Internal variants of the ad view callbacks, each given an int uniqueId.
 */
namespace AudienceNetwork
{
  internal delegate void FBAdViewBridgeExternalCallback(int uniqueId);

  internal delegate void FBAdViewBridgeErrorExternalCallback(int uniqueId, string error);

}
