using System;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Represents a permission for a user or group.
    /// </summary>
    public class PermissionTriplet
    {
        /// <summary>
        /// Gets or sets the ID of the user or group.
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Gets or sets the Type (User or Group) of the permission.
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// Gets or sets whether or not the permission is an allow.
        /// </summary>
        public bool Allow { get; set; }
    }
}
