using System;
using Mirilix.Revu.Model.Core.Structs;

namespace Mirilix.Revu.Model.Core.Interfaces
{
    /// <summary>
    /// Alert contract for user prompts. The Action-based overloads report a choice only by invoking
    /// the action; other answers, including dismissal, invoke nothing.
    /// </summary>
    public interface IAlerter
    {
        /// <summary>
        ///     Present an alert with 'Yes' and 'No' responses
        /// </summary>
        /// <param name="pTitle">window title</param>
        /// <param name="pMessage">alert text explaining the user action</param>
        /// <param name="pCompletionAction">action invoked if user clicks 'Yes'</param>
        void PresentAlertViewYesNo(string pTitle, string pMessage, Action pCompletionAction);

        /// <summary>
        ///     Present an alert with 'Yes' and 'No' reponses and a 'Remeber This Action' supression checkbox
        /// </summary>
        /// <param name="pTitle">window title</param>
        /// <param name="pMessage">alert text explaining the user action</param>
        /// <param name="pCompletionAction">action invoked if user clicks 'Yes'</param>
        void PresentAlertViewYesNoWithSuppression(string pTitle, string pMessage, Action pCompletionAction);

        /// <summary>
        ///     Present an alert with 'Ok' response and a 'Remeber This Action' supression checkbox
        /// </summary>
        /// <param name="pTitle">window title</param>
        /// <param name="pMessage">alert text explaining the user action</param>
        /// <param name="pCompletionAction">action invoked if user clicks 'Ok'</param>
        void PresentAlertViewOKWithSuppression(string pTitle, string pMessage, Action pCompletionAction);

        /// <summary>
        ///     Present an alert with 'Overwrite Existing Version' and 'Save As' responses and a
        ///     'Remeber This Action' supression checkbox
        /// </summary>
        /// <param name="pTitle">window title</param>
        /// <param name="pMessage">alert text explaining the user action</param>
        /// <returns>FileDialogResult</returns>
        FileOverwriteDialogResult PresentAlertViewForFileOverwrite(string pTitle, string pMessage);

        /// <summary>
        ///     Present an error with an 'Ok' response
        /// </summary>
        /// <param name="pTitle">error title</param>
        /// <param name="pMessage">error text explaining the error</param>
        void ShowErrorAlert(string pTitle, string pMessage);

        /// <summary>
        ///     Present an alert with an 'Ok' response
        /// </summary>
        /// <param name="pTitle">alert title</param>
        /// <param name="pMessage">alert text explaining the alert</param>
        /// <param name="pOkButtonTitle">custom ok button title</param>
        void PresentAlertView(string pTitle, string pMessage, string pOkButtonTitle);

        /// <summary>
        ///     Present a confirmation alert for which one action is available
        /// </summary>
        /// <param name="pMessage">message to display to the user</param>
        /// <param name="pYesAction">action to take if user chooses to accept the message</param>
        void PresentConfirmationAlert(string pMessage, Action pYesAction);

        /// <summary>
        ///     Present a alert with two buttons - 'Ok' and 'Cancel'
        /// </summary>
        /// <param name="pMessage">message to display to the user</param>
        /// <returns>true if user clicks 'Ok'</returns>
        bool PresentConfirmationAlert(string pMessage);
    }
}
