/*
 * Shows a modal dialog for creating or editing a named destination and returns the name the user
 * confirmed. The static GetDestination overloads build the dialog, run it once and read the name
 * from TextBoxName. The dialog's view model drives the window through its hide, show and close
 * requests.
 */
using DradeZa;
using DradeZa.Actions;
using Mirilix.Windows.UI.WPF;
using Mirilix.Windows.UI.WPF.Controls;
using System.Windows;

namespace Mirilix.Windows.Dialogs.Actions
{
    using Redline = Mirilix.Framework.Redline;

    public partial class DialogDestination : BBWindow
    {
        #region Public Methods

        /// <summary>
        /// Used when adding a destination, so no existing name or action is passed to the view
        /// model.
        /// </summary>
        public static bool GetDestination(Document pDoc, out string pDestinationName, IShowMessage messageManager)
        {
            DialogDestination dialogJump = new DialogDestination(pDoc, null, null, messageManager);
            return DestinationRetryLoop(dialogJump, out pDestinationName);
        }

        public static bool GetDestination(Document pDoc, ActionGoTo pActionGoTo, string pDestinationName, out string NewpDestinationName, IShowMessage messageManager)
        {
            DialogDestination dialogJump = new DialogDestination(pDoc, pDestinationName, pActionGoTo, messageManager);
            return DestinationRetryLoop(dialogJump, out NewpDestinationName);
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Runs the dialog once, owned by the application's parent window. The name is returned
        /// only when the dialog closes with a true result; otherwise the out value is null and the
        /// method returns false.
        /// </summary>
        private static bool DestinationRetryLoop(DialogDestination pDialogDestinations, out string pDestinationName)
        {
            pDestinationName = null;

            bool? dialogResult = pDialogDestinations.ShowDialog(Redline.Core.ParentWindow);

            if (dialogResult == true)
            {
                pDestinationName = pDialogDestinations.TextBoxName.Text;
                return true;
            }

            return false;
        }

        #endregion Private Methods

        #region Constructor

        public DialogDestination(Document pDoc, string pDestinationName, ActionGoTo pAction, IShowMessage messageManager)
        {
            InitializeComponent();

            var viewModel = new DialogDestinationViewModel(pDoc, pDestinationName, pAction, messageManager);
            DataContext = viewModel;
            // The view model hides the window while the user picks a rectangle in the document and
            // shows it again afterwards.
            viewModel.HideRequest += (sender, e) => { Hide(); };
            viewModel.ShowRequest += (sender, e) => { ShowDialog(); };
            // Setting DialogResult to true is what makes the modal ShowDialog return true, so the
            // caller then reads the name.
            viewModel.CloseRequest += (sender, e) => { DialogResult = true; Close(); };

        }
        #endregion Constructor
    }
}
