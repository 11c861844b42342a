using System.Windows.Forms;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Brand;

namespace Mirilix.Core.Registration.Dependencies
{
    /// <summary>
    /// presents the user with a dialog when a critical error is encountered
    /// </summary>
    public interface IRegistrationFinishDialog
    {
        /// <summary>
        /// Pop up window that tells the user something has gone wrong, passes the error message in
        /// </summary>
        /// <param name="pOwner"></param>
        /// <param name="pShowFinish"></param>
        /// <param name="pStayOntop"></param>
        /// <param name="pLicense"></param>
        /// <returns></returns>
        BBRegDialogResult ShowModal ( object pOwner, bool pShowFinish, bool pStayOntop, IDataLicense pLicense );
    }
}
