using System;
using System.DirectoryServices;
using System.Security.Principal;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data.Authentication
{
    /// <summary>
    /// A simple data transfer object that wraps up the directory entry.  This 
    /// only contains the information that the rest of the application needs to 
    /// know and really is used to build the active directory user.
    /// </summary>
    public class DirectoryEntryDto
    {
        /// <summary>
        /// The offset of the entry.
        /// </summary>
        public int Offset { get; set; }

        /// <summary>
        /// The globally unique identifier of the directory object.
        /// </summary>
        public Guid Guid { get; set; }

        /// <summary>
        /// This is a string representation of the SID which could be used again
        /// at a later time to retrieve the DirectoryEntry.
        /// </summary>
        public string Sid { get; set; }

        /// <summary>
        /// The user's email address.
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// The user's display name.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// The windows NT account name.
        /// </summary>
        public string NTAccountName { get; set; }

        /// <summary>
        /// The SAM account name.
        /// </summary>
        public string SamAccountName { get; set; }

        /// <summary>
        /// The user principal name that we can use to sign in with.
        /// </summary>
        public string UserPrincipalName { get; set; }
    }
}
