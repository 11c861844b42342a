using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.Brand;
using System.Net.NetworkInformation;
using System.Windows.Forms;

namespace Mirilix.Core.Registration.Dependencies
{
    /// <summary>
    /// Factory to return the registration UI
    /// </summary>
    public interface IRegistrationUIProvider
    {
        /// <summary>
        /// Creates the registration dialog
        /// </summary>
        /// <param name="registration">(IN)Registration Model</param>
        /// <param name="brand">(IN)</param>
        /// <returns></returns>
        IRegistrationDialog CreateRegistrationDialog ( IRegistration registration, IBrandManager brand );

        /// <summary>
        /// Creates the authoraztion selection dialog
        /// </summary>
        /// <param name="registration">(IN)Registration Model</param>
        /// <param name="brand">(IN)</param>
        /// <param name="language"></param>
        /// <returns></returns>
        IAuthorizationDialog CreateAuthorationSelectionDialog ( IRegistration registration, IBrandManager brand, string language );

        /// <summary>
        /// Creates the manual authored dialog
        /// </summary>
        /// <param name="registration">(IN)Registration Model</param>
        /// <param name="brand">(IN)</param>
        /// <returns></returns>
        IAuthorizationDialog CreateManualAuthorizationDialog ( IRegistration registration, IBrandManager brand );

        /// <summary>
        /// Creates the finish registration dialog
        /// </summary>
        /// <param name="registration">(IN)Registration Model</param>
        /// <param name="brand">(IN)</param>
        /// <param name="msgComplete">The message to display upon completion of registration</param>
        /// <returns></returns>
        IRegistrationFinishDialog CreateFinishRegistrationDialog ( IRegistration registration, IBrandManager brand, string msgComplete );

        /// <summary>
        /// Creates the progress dialog
        /// </summary>
        /// <param name="pTitle"></param>
        /// <param name="msgComplete"></param>
        /// <returns></returns>
        IUIProgressWindow CreateProgressDialog ( string pTitle, string msgComplete );

        /// <summary>
        /// Creates a dialog for the user to input their OpenID credentials
        /// </summary>
        /// <returns></returns>
        IRegistrationOpenIDDialog CreateOpenIDLoginDialog();
    }
}
