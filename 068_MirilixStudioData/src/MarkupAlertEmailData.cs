using System.Collections.Generic;
using System.Linq;
using System.Web.UI;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Struct, so copies do not share ServerURL or the flag. They do share the AlertEntries list
    /// reference.
    /// </summary>
    public struct MarkupAlertEmailData
    {
        /// <summary>
        /// The base URL for the Studio server which will be included in the email.
        /// </summary>
        public string ServerURL;

        /// <summary>
        /// Session owning markup which mentions users.
        /// </summary>
        public string SessionName;

        /// <summary>
        /// PublicID of the Session owning markup which mentions users.
        /// </summary>
        public string SessionPublicID;

        /// <summary>
        /// List of Markup structs containing a comment which mentions one or more users.
        /// </summary>
        public List<MarkupAlertEmailEntry> AlertEntries;

        /// <summary>
        /// A flag of whether or not markup images should be included in the email. The images are included
        /// as links in which the file must be available via HTTP from another location (e.g. server associated
        /// with this singleton).
        /// </summary>
        public bool IncludeImages;
    }
}
