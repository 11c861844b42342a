using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Mirilix.Studio.AdminPortal.Models
{
    /// <summary>
    /// Model representing a user permission in the system.
    /// </summary>
    public class Permission
    {
        /// <summary>
        /// Gets or sets the domain.
        /// </summary>
        /// <value>
        /// The domain.
        /// </value>
        [Required(AllowEmptyStrings = false, ErrorMessage = "The domain name cannot be empty.")]
        public string Domain { get; set; }

        /// <summary>
        /// Gets or sets the name of the user type.
        /// </summary>
        /// <value>
        /// The defined type.
        /// </value>
        [Required(AllowEmptyStrings = false, ErrorMessage = "The user type name cannot be empty.")]
        [DisplayName("User Type")]
        public string UserType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [server access].
        /// </summary>
        /// <value>
        /// <c>true</c> if [server access]; otherwise, <c>false</c>.
        /// </value>
        [DisplayName("Studio Access")]
        public bool ServerAccess { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [create project].
        /// </summary>
        /// <value>
        /// <c>true</c> if [create project]; otherwise, <c>false</c>.
        /// </value>
        [DisplayName("Create Project")]
        public bool CreateProject { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [create session].
        /// </summary>
        /// <value>
        /// <c>true</c> if [create session]; otherwise, <c>false</c>.
        /// </value>
        [DisplayName("Create Session")]
        public bool CreateSession { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [mark for deletion].
        /// </summary>
        /// <value>
        /// <c>true</c> if [mark for deletion]; otherwise, <c>false</c>.
        /// </value>
        public bool MarkForDeletion { get; set; }

        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        public int Index { get; set; }
    }
}
