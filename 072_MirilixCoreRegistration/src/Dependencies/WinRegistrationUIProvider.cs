/*
 * Supplies the Windows Forms implementations of the registration dialogs: each method builds a new
 * form, passes the registration object and brand manager through, and returns it typed as the
 * interface the caller expects.
 */
using Mirilix.Core.Logger;
using Mirilix.Core.Registration.Dialogs;
using Mirilix.Core.Utilities.Brand;

namespace Mirilix.Core.Registration.Dependencies
{
  public class WinRegistrationUIProvider : IRegistrationUIProvider
  {
    public IRegistrationDialog CreateRegistrationDialog(IRegistration registration, IBrandManager brand)
    {
      return new FormRegistration2(registration, brand);
    }

    /// <summary>
    /// Only the authorization selection dialog receives the language string.
    /// </summary>
    public IAuthorizationDialog CreateAuthorationSelectionDialog(IRegistration registration, IBrandManager brand, string language)
    {
      return new FormSoftwareAuthorize2(registration, brand, language);
    }

    public IAuthorizationDialog CreateManualAuthorizationDialog(IRegistration registration, IBrandManager brand)
    {
      return new FormAuthManual2(registration, brand);
    }

    public IRegistrationFinishDialog CreateFinishRegistrationDialog(IRegistration registration, IBrandManager brand, string msgComplete)
    {
        return new FormFinishReg2(registration, brand, msgComplete);
    }

    /// <summary>
    /// Unlike the other dialogs, the progress window gets only a title and message text.
    /// </summary>
    public IUIProgressWindow CreateProgressDialog(string pTitle, string msgComplete)
    {
      return new WinProgressDialog(pTitle, msgComplete);
    }

    public IRegistrationOpenIDDialog CreateOpenIDLoginDialog()
    {
      return new OpenIDLogin();
    }
  }
}
