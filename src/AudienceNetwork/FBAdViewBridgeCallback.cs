/*
 * A parameterless ad view callback and a variant receiving an error string.
 */
namespace AudienceNetwork
{
  public delegate void FBAdViewBridgeCallback();
  
  public delegate void FBAdViewBridgeErrorCallback(string error);
}
