/*
 * Contract for modal dialogs that report the user's choice as a BBRegDialogResult.
 */
using System.Windows.Forms;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.Brand;

namespace Mirilix.Core.Registration.Dependencies
{
    public interface IAuthorizationDialog
    {
        BBRegDialogResult ShowModal ( object pOwner, bool pStayOntop, IDataLicense pLicense, string registrationURL );
    }
}
