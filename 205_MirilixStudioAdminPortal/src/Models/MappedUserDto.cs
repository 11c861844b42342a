namespace Mirilix.Studio.AdminPortal.Models
{
    /// <summary>
    /// Representing a mapping of a studio user to a domain user
    /// </summary>
    public class MappedUserDto
    {
        /// <summary>
        /// Gets or sets the domain user.
        /// </summary>
        /// <value>
        /// The domain user.
        /// </value>
        public DomainUserDto DomainUser { get; set; }
        /// <summary>
        /// Gets or sets the studio user.
        /// </summary>
        /// <value>
        /// The studio user.
        /// </value>
        public StudioUserDto StudioUser { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether to create a studio user for this mapped user. If the user already exists
        /// in studio then this value is set to false.
        /// </summary>
        /// <value>
        /// <c>true</c> if [create new user]; otherwise, <c>false</c>.
        /// </value>
        public bool CreateNewUser { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [user mapped].
        /// </summary>
        /// <value>
        /// <c>true</c> if [user mapped]; otherwise, <c>false</c>.
        /// </value>
        public bool IsUserMapped { get; set; }

        /// <summary>
        /// Whether to remap the user when they are already mapped.
        /// </summary>
        public bool RemapUser { get; set; }
    }
}
