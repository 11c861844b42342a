using System.Windows.Forms;

namespace Mirilix.Core.Registration.Dependencies
{
    /// <summary>
    /// This dialog will show the openID login window and output the Revu PUC to authorize the Universal License
    /// </summary>
    public interface IRegistrationOpenIDDialog
    {
        /// <summary>
        /// Returns the user token used to authorize a Universal license.
        /// </summary>
        string GetUserToken();
    }
}
