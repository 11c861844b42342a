/*
 * Plain data holder pairing a user email with a password, both settable strings that nothing here
 * checks or transforms.
 */
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;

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
