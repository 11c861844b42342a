using Mirilix.Core.PDF.Caching;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Core.Utilities.LicenseUtilities;
using Mirilix.Studio.Data.CacheModel;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;
using Mirilix.Studio.Settings;

namespace Mirilix.Studio.Data
{
    public class LoginRequest
    {
        public string UserEmail
        {
            get;
            set;
        }

        public string Password
        {
            get;
            set;
        }
    }
}
