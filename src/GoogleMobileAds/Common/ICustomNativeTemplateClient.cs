using GoogleMobileAds.Api;
using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// ICustomNativeTemplateClient is interface for ad-network provided native templates.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        /// <summary>
        /// Gets Custom Native Template ID.
        /// </summary>
        /// <returns>The template ID.</returns>
        string GetTemplateId();

        /// <summary>
        /// Gets image corresponding to the key.
        /// </summary>
        /// <returns>The image byte array.</returns>
        /// <param name="key">Image key.</param>
        byte[] GetImageByteArray(string key);

        /// <summary>
        /// Gets the available texts and images.
        /// </summary>
        /// <returns>The available texts and images.</returns>
        List<string> GetAvailableAssetNames();

        /// <summary>
        /// Gets the text corresponding to the key.
        /// </summary>
        /// <returns>The asset text.</returns>
        /// <param name="key">Text key.</param>
        string GetText(string key);

        /// <summary>
        /// Indicates that a particular text or image asset has been clicked.
        /// </summary>
        /// <param name="assetName">Asset name.</param>
        void PerformClick(string assetName);

        /// <summary>
        /// Records an impression for the given Native Template.
        /// </summary>
        void RecordImpression();
    }
}
