/*
 * Request to make a share link for one project item, optionally password-protected, with Expires
 * left null when no expiry is given.
 */
using System;

namespace Mirilix.Studio.API.Model
{
    public class CreateShareLinkDto
    {
        public string PublicProjectID { get; set; }
        public int ProjectItemID { get; set; }
        public bool PasswordProtected { get; set; }
        public string Password { get; set; }
        public DateTime? Expires { get; set; }
        public bool Flatten { get; set; }
    }
}
