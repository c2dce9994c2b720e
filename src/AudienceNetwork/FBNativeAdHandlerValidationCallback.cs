/*
 * A native ad validation callback that receives a single success flag.
 */
namespace AudienceNetwork
{
  public delegate void FBNativeAdHandlerValidationCallback(bool success);
}
