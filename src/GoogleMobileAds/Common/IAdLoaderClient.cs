using GoogleMobileAds.Api;
using System;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// IAdLoaderClient is an interface for loading ads.
    /// </summary>
    public interface IAdLoaderClient
    {
        /// <summary>
        /// Gets or sets the handler for Custom native template ad loading events.
        /// </summary>
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        /// <summary>
        /// Gets or sets the handler for ad failed to load events.
        /// </summary>
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>
        /// Loads an ad.
        /// </summary>
        /// <param name="request">Native ad request.</param>
        void LoadAd(AdRequest request);
    }
}
