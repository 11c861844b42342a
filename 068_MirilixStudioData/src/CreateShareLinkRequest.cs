/*
 * Carries the caller's input for creating a share link: StudioOperationCreateShareLink uses it to
 * resolve the user, project and item, then to set the link's expiry and flatten state and, if
 * asked, add a password.
 */
namespace Mirilix.Studio.Data
{
    using System;

    public class CreateShareLinkRequest
    {
        private string userToken;
        private string publicProjectID;
        private int projectItemID;
        /// <summary>
        /// Has effect only together with a non-empty Password; if either is missing, the link is
        /// created without password protection.
        /// </summary>
        private bool passwordProtected;
        private string password;
        /// <summary>
        /// Null leaves the link with no expiry, and the response then reports Expired as false
        /// because a lifted comparison with null is false.
        /// </summary>
        private DateTime? expires;
        /// <summary>
        /// True stores the flatten state WaitingForMetadataExtraction on the new shared item; false
        /// stores DoNotFlatten.
        /// </summary>
        private bool flatten;

        public string UserToken
        {
            get
            {
                return this.userToken;
            }

            set
            {
                this.userToken = value;
            }
        }

        public string PublicProjectID
        {
            get
            {
                return this.publicProjectID;
            }

            set
            {
                this.publicProjectID = value;
            }
        }

        public int ProjectItemID
        {
            get
            {
                return this.projectItemID;
            }

            set
            {
                this.projectItemID = value;
            }
        }

        public bool PasswordProtected
        {
            get
            {
                return this.passwordProtected;
            }

            set
            {
                this.passwordProtected = value;
            }
        }

        public string Password
        {
            get
            {
                return this.password;
            }

            set
            {
                this.password = value;
            }
        }

        public DateTime? Expires
        {
            get
            {
                return this.expires;
            }

            set
            {
                this.expires = value;
            }
        }

        public bool Flatten
        {
            get
            {
                return this.flatten;
            }

            set
            {
                this.flatten = value;
            }
        }
    }
}
