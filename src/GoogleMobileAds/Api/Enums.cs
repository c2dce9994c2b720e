namespace GoogleMobileAds.Api
{
    #region Enums
    /// <summary>
    /// Native ad types.
    /// </summary>
    public enum NativeAdType
    {
        CustomTemplate,
    }
    #endregion

    /// <summary>
    /// Specifies the gender.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Unknown is first, so 0 and the default mean no gender given.
        /// </summary>
        Unknown,
        Male,
        Female
    }
}
