using System;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Entity used to pass encrypted license tokens
    /// </summary>
    [Serializable]
    public class LicenseTokenContent
    {
        /// <summary>
        /// Whether or not this license has been validated
        /// </summary>
        public Boolean Validated { get; set; }

        /// <summary>
        /// The date and time that this license expires
        /// </summary>
        public DateTime Expiration { get; set; }
    }
}
