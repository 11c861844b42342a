using System.Windows.Forms;
using Mirilix.Core.Utilities;

namespace Mirilix.Core.Registration.Dependencies
{
    /// <summary>
    /// RevuWin::BBMessageBox() equivalent
    /// </summary>
    public interface IUIMsgBox
    {
        /// <summary>
        /// Displays a message box with various combinations of buttons, icons.
        /// Always use OwnerParent object to display a modal message box
        /// 
        /// Must call Visible=TRUE before exiting
        /// </summary>
        /// <param name="pOwner">The Revu forms parent (ExternalWindow object)</param>
        /// <param name="strMsg">The body of the message to display</param>
        /// <param name="buttons"></param>
        /// <param name="icon"></param>
        /// <param name="iHelpID"></param>
        /// <returns></returns>
        BBRegDialogResult MsgBox ( object pOwner, string strMsg, IUIMsgBoxEnums.MSGBOX_BUTTONS buttons = IUIMsgBoxEnums.MSGBOX_BUTTONS.OK, IUIMsgBoxEnums.MSGBOX_ICON icon = IUIMsgBoxEnums.MSGBOX_ICON.NONE, int iHelpID = 10 );

        /// <summary>
        /// pWindow is typed as object, like the owner parameters elsewhere, so callers pass
        /// whatever parent the implementation accepts.
        /// </summary>
        void ShowHelp ( object pWindow, int pHelpId );
    }
}
