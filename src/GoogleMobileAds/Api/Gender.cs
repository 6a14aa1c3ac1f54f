namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Enum denoting user's gender.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// User's gender is not known or not set.
        /// </summary>
        Unknown,

        /// <summary>
        /// User is a male.
        /// </summary>
        Male,

        /// <summary>
        /// User is a female.
        /// </summary>
        Female
    }
}
