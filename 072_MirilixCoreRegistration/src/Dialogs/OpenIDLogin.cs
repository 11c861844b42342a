/*
 * Implements the OpenID dialog interface with no user interface: the constructor does nothing and
 * GetUserToken returns an empty string on every call.
 */
using Mirilix.Core.Registration.Dependencies;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Registration;
using Mirilix.Core.Utilities.Brand;

namespace Mirilix.Core.Registration.Dialogs
{
    public class OpenIDLogin : IRegistrationOpenIDDialog
    {
        private const string CLASS_NAME = "IRegistrationOpenIDDialog.";

        public OpenIDLogin()
        {
        }

        public string GetUserToken()
        {
            return "";
        }
    }
}
