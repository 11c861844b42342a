using System.Windows.Forms;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Brand;

namespace Mirilix.Core.Registration.Dependencies
{
    /// <summary>
    /// Registration of Revu through web screens
    /// </summary>
    public interface IRegistrationDialog
    {
        /// <summary>
        /// Displays a modal registration dialog.
        /// </summary>
        /// <param name="pOwner">Parent dialog object owner - send Nil if no parent</param>
        /// <param name="pStayOntop"></param>
        /// <param name="pForceDisplay"></param>
        /// <param name="pLicense"></param>
        /// <returns></returns>
        BBRegDialogResult ShowModal ( object pOwner, bool pStayOntop, bool pForceDisplay, IDataLicense pLicense );

        /// <summary>
        /// The computer name used by this dialog; IRegistration.RegistrationDialogComputerName can
        /// be set by the caller.
        /// </summary>
        string ComputerName { get; }
    }
}
