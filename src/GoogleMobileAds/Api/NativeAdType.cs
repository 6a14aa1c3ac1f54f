namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The type of native ad.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// Native ad with ad-provider defined UI.
        /// </summary>
        /// <remarks>
        /// The callback method that handles native ad types should return two
        /// CustomNativeTemplateAd objects -- one for plain text interface and the
        /// other for one with embedded images.
        /// </remarks>
        CustomTemplate
    }
}
