namespace GoogleMobileAds.Common
{
    /// <summary>
    /// IMobileAdsClient is an interface for initializing Mobile Ads SDK.
    /// </summary>
    public interface IMobileAdsClient
    {
        /// <summary>
        /// Performs Mobile Ads SDK initialization.
        /// </summary>
        /// <param name="appId">An App ID for this application.</param>
        void Initialize(string appId);
    }
}
