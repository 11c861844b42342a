/*
 * Account login view models: ManageInfoViewModel holds a user name, the local provider name and a
 * sequence of UserLoginInfoViewModel entries, each a provider and key pair, while
 * UserInfoViewModel stands alone.
 */
using System.Collections.Generic;

namespace Mirilix.Studio.API.Model
{
    public class ManageInfoViewModel
    {
        public string LocalLoginProvider { get; set; }

        public string UserName { get; set; }

        public IEnumerable<UserLoginInfoViewModel> Logins { get; set; }
    }

    public class UserInfoViewModel
    {
        public string UserName { get; set; }
        public bool HasRegistered { get; set; }
        public string LoginProvider { get; set; }
    }

    public class UserLoginInfoViewModel
    {
        public string LoginProvider { get; set; }
        public string ProviderKey { get; set; }
    }
}
