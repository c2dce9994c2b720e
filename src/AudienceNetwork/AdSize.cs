/*
 * Ad size options numbered 0 to 2: two banner heights, one rectangle.
 */
namespace AudienceNetwork
{
  public enum AdSize {
    BANNER_HEIGHT_50 = 0,
    BANNER_HEIGHT_90,
    RECTANGLE_HEIGHT_250
  }
}
