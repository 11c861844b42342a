using System;
using DradeZa;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// Being invoked in <see cref="DocumentSecurityViewModel"/>
    /// so that our ViewModel layer doesn't use MvvmCross DialogService and de-couple from Views
    /// </summary>
    public interface IDocumentSecurityDialogService
    {
        /// <summary>
        /// Behaviors:
        /// Present Change Permissions dialog
        /// if it's applying saved preset, required to set password
        ///     so [set password dialog]> OK:[show Preset name input dialog]
        ///     cancel: [back to main dialog]
        /// 
        /// if it's not applying saved preset, Simply check if user changed any permission or "required to set password" 
        ///     or optionally "what I was given"
        ///     yes? do Confirm, No? do Dismiss in the main dialog
        /// 
        /// </summary>
        /// <param name="pDocument"></param>
        void PresentChangePermissionsDialog(Document pDocument);

        /// <summary>
        /// Present a warning message when user entered document open or permission password that are supported by
        /// document security settings.
        /// </summary>
        /// <param name="pMessage"></param>
        void PresentWarning(string pMessage);

        /// <summary>
        /// A input password dialog with title: "Set Password..."
        /// </summary>
        /// <param name="pMessage">The message displayed in the dialog</param>
        /// <returns>User entered string or null if dismissed</returns>
        String PresentInputPasswordBox(string pMessage);

        /// <summary>
        /// Asks the user to confirm a security policy change; the suppression option lets the user
        /// stop this confirmation from showing again.
        /// </summary>
        void PresentSetPolicyConfirmWithSuppression();

        /// <summary>
        /// pDuplicateCheck is given each entered name so the dialog can reject one already in use
        /// before pCompletion receives it.
        /// </summary>
        void PresentSavePresetName(Action<string> pCompletion, Func<string, bool> pDuplicateCheck);
        /// <summary>
        /// pCompletion is the action to run for deleting the named preset; it is only meant to run
        /// once the user confirms.
        /// </summary>
        void PresentDeleteWarning(string pName, Action pCompletion);
    }
}
