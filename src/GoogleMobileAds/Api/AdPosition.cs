namespace GoogleMobileAds.Api
{
    /// <summary>
    /// An enum denoting the position of a BannerView.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Members take the values 0 to 6 in this order. Reordering changes the number each
        /// position maps to.
        /// </summary>
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center,
    }
}
