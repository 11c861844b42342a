/*
 * View model for a dialog that collects a four-part offline access PIN. Each part's setter
 * re-checks whether OK is enabled, and OK needs all four parts to be non-empty. GetPIN joins the
 * parts, or returns the no-password marker if the user chose to skip. Any close without a Yes
 * result is intercepted: when a PIN is optional, a confirmation box lets the user skip; when it is
 * required, the close is simply blocked.
 */
using System.ComponentModel;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Studio.Client.SDK;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    public class DialogCreateOfflinePINViewModel : WindowViewModel
    {
        #region Fields
        private bool _noPassword = false;
        private string _pinDigit1 = null;
        private string _pinDigit2 = null;
        private string _pinDigit3 = null;
        private string _pinDigit4 = null;
        /// <summary>
        /// Set once the user confirms skipping, so the close started by RaiseRequestedClose passes
        /// the guard in OnWindowClosing instead of prompting again.
        /// </summary>
        private bool _closeConfirmed = false;
        #endregion

        #region Constructors

        public DialogCreateOfflinePINViewModel(bool requirePIN)
        {
            RequirePIN = requirePIN;
        }

        #endregion

        #region Properties

        public override string Title => CoreLocBind.Strings.StrOfflineAccess;

        public string PINDigit1
        {
            get => _pinDigit1;
            set
            {
                // Only a real change re-evaluates the OK command, so repeated binding updates with
                // the same text do not re-query CanExecute.
                if (_pinDigit1 != value)
                {
                    _pinDigit1 = value;
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string PINDigit2
        {
            get => _pinDigit2;
            set
            {
                if (_pinDigit2 != value)
                {
                    _pinDigit2 = value;
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string PINDigit3
        {
            get => _pinDigit3; 
            set
            {
                if (_pinDigit3 != value)
                {
                    _pinDigit3 = value;
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string PINDigit4
        {
            get => _pinDigit4; 
            set
            {
                if (_pinDigit4 != value)
                {
                    _pinDigit4 = value;
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool RequirePIN
        {
            get;
        }
        #endregion

        #region public methods

        public string GetPIN()
        {
            if (this._noPassword)
            {
                return StudioCredentials.NO_PASSWORD_REQUIRED;
            }

            // Null parts join as empty text; for example "1", "2", null, "4" gives "124". OK stays
            // disabled until all four parts are non-empty.
            return this.PINDigit1 + this.PINDigit2 + this.PINDigit3 + this.PINDigit4;
        }

        #endregion

        #region WindowViewModel methods

        protected override bool OnOkCanExecute(object arg)
        {
            return !string.IsNullOrEmpty(PINDigit1) && !string.IsNullOrEmpty(PINDigit2) &&
                   !string.IsNullOrEmpty(PINDigit3) && !string.IsNullOrEmpty(PINDigit4);
        }

        /// <summary>
        /// Cancel is disabled whenever the PIN is mandatory.
        /// </summary>
        protected override bool OnCancelCanExecute(object arg)
        {
            return !RequirePIN;
        }

        public override void OnWindowClosing(CancelEventArgs e)
        {
            if (this.Result != BBDialogResult.Yes && !this._closeConfirmed)
            {
                // The close is cancelled before the prompt, so the window stays open unless the
                // user picks Continue; in that case a new close is requested rather than undoing
                // this cancel.
                e.Cancel = true;
                if (!RequirePIN)
                {
                    string[] buttonTitles = new[] 
                        { CoreLocBind.Strings.StrContinue, CoreLocBind.Strings.StrGoBack };
                    MessageBoxViewModel messageBoxViewModel = new MessageBoxViewModel(CoreLocBind.Strings.StrSkipForNow, CoreLocBind.Strings.StrSkipPINInstructions,
                        AlertIcons.Notify, false, buttonTitles);

                    this.DialogService.ShowModal(messageBoxViewModel);

                    // The chosen button is matched by its localized text, so picking Go Back or
                    // dismissing the box leaves the dialog open with no flags changed.
                    if (messageBoxViewModel.ResultText == CoreLocBind.Strings.StrContinue)
                    {
                        this._noPassword = true;
                        this._closeConfirmed = true;
                        this.RaiseRequestedClose();
                    }
                }
            }

            // The base handler runs on every path, including cancelled closes.
            base.OnWindowClosing(e);
        }

        #endregion
    }
}
