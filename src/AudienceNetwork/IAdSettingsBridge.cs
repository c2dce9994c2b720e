/*
 * Internal bridge for ad settings: registers test device IDs and sets a URL prefix.
 */
namespace AudienceNetwork
{
  internal interface IAdSettingsBridge
  {
    void addTestDevice(string deviceID);

    void setUrlPrefix(string urlPrefix);
  }
}
