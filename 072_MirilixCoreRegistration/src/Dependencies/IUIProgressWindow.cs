using System.Windows.Forms;

namespace Mirilix.Core.Registration.Dependencies
{
    /// <summary>
    /// Displays a modal progress window so the user knows something is happening and that something is actually getting done
    /// </summary>
    public interface IUIProgressWindow
    {
        /// <summary>
        /// Opens as a modal dialog, must call StartProgress for it to really do anything and to get the return value
        /// Always use OwnerParent object to display a modal progress window
        /// </summary>
        /// <param name="pOwner">(IN)the owners windowz</param>
        /// <returns>the button clicked when the modal window is complete BBRegDialogResult</returns>
        BBRegDialogResult ShowModal ( object pOwner );

        /// <summary>
        /// Starts the progress dialog, must be a modal dialog first tho
        /// </summary>
        void StartProgress ();

        /// <summary>
        /// Finished the progress dialog, call StartProgress first
        /// </summary>
        /// <param name="pSuccess">(IN)TRUE if success, FALSE if failure</param>
        /// <param name="overrideFalseToRetry"></param>
        void FinishProgress ( bool pSuccess, bool overrideFalseToRetry = false );

        /// <summary>
        /// Stores the result of this dialog, EUIDIR_Abort is the default value and
        /// is returned if the dialog is set to invisible or there is any failure
        /// </summary>
        BBRegDialogResult Result { get; }
    }
}
