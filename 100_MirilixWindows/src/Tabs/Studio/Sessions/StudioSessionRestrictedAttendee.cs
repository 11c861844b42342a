/*
 * Extends an organization unit response object with a restricted-access status held in a plain
 * read-write property.
 */
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
    public class StudioSessionRestrictedAttendee : Mirilix.Studio.Data.ResponseObjects.OrganizationUnit
    {
        private RestrictedStatusEnum _Access;

        public RestrictedStatusEnum Access
        {
            get { return _Access; }
            set { _Access = value; }
        }
    }
}
