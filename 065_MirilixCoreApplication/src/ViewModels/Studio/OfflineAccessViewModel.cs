/*
 * Backs a four-box PIN entry dialog. Each digit setter re-evaluates the OK command, which is
 * enabled only once all four boxes are non-empty. When the window closes without an OK result and
 * a PIN is optional, a Continue/Go Back message box asks for confirmation. Choosing Continue marks
 * the PIN as skipped, so GetPin then returns the no-password marker instead of the joined digits.
 * When RequirePin is true, Cancel is disabled and no confirmation is shown.
 */
using System;
using System.ComponentModel;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Studio.Client.SDK;
using Mirilix.Core.Localization;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    public class OfflineAccessViewModel : WindowViewModel
    {
        private string _pinDigit1;
        private string _pinDigit2;
        private string _pinDigit3;
        private string _pinDigit4;

        /// <summary>
        /// Set only after the user confirms skipping; it switches GetPin to the no-password marker.
        /// </summary>
        private bool _noPassword;
        /// <summary>
        /// Once set, later closing attempts bypass the skip confirmation prompt.
        /// </summary>
        private bool _closeConfirmed;

        public OfflineAccessViewModel(bool pRequirePin)
        {
            RequirePin = pRequirePin;
        }

        #region Properties

        public override string Title { get { return CoreLoc.Translated.StrOfflineAccess; } }

        public bool RequirePin { get; }

        public string PinSetupLabelText
        {
            get { return CoreLoc.Translated.StrDoYouWantToSetUpPIN; }
        }

        public string PinLabelText
        {
            get { return CoreLoc.Translated.StrPINColon; }
        }

        public string OkButtonTitle
        {
            get { return CoreLoc.Translated.StrSetUpPIN; }
        }

        public string CancelButtonTitle
        {
            get { return CoreLoc.Translated.StrSkipForNow; }
        }

        public string PinDigit1
        {
            get { return _pinDigit1; }
            set
            {
                // Comparing first avoids re-raising CanExecuteChanged when the same text is
                // assigned again; the other three digits follow the same pattern.
                if (_pinDigit1 != value)
                {
                    _pinDigit1 = value;
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string PinDigit2
        {
            get { return _pinDigit2; }
            set
            {
                if (_pinDigit2 != value)
                {
                    _pinDigit2 = value;
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string PinDigit3
        {
            get { return _pinDigit3; }
            set
            {
                if (_pinDigit3 != value)
                {
                    _pinDigit3 = value;
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string PinDigit4
        {
            get { return _pinDigit4; }
            set
            {
                if (_pinDigit4 != value)
                {
                    _pinDigit4 = value;
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }
        #endregion

        #region Functions

        /// <summary>
        /// Joins the boxes in order, so "1", "2", "3", "4" gives "1234". A null box adds nothing,
        /// so a call made before OK is enabled can return fewer than four characters.
        /// </summary>
        public string GetPin()
        {
            if (!_noPassword)
            {
                return PinDigit1 + PinDigit2 + PinDigit3 + PinDigit4;
            }
            return StudioCredentials.NO_PASSWORD_REQUIRED;
        }

        public override void OnWindowClosing(CancelEventArgs e)
        {
            // Prompts only when the dialog closes without OK, the skip has not already been
            // confirmed, and a PIN is optional.
            if (Result != BBDialogResult.OK && !_closeConfirmed && !RequirePin)
            {
                var options = new[] { CoreLoc.Translated.StrContinue, CoreLoc.Translated.StrGoBack };
                MessageBoxViewModel msgBox = new MessageBoxViewModel(
                    CoreLoc.Translated.StrSkipForNow,
                    CoreLoc.Translated.StrSkipPINInstructions, AlertIcons.Blank, false, options, null, null);
                DialogService.ShowModal(msgBox, null);
                // Any result other than Continue cancels the close and keeps the dialog open.
                if (msgBox.ResultText != CoreLoc.Translated.StrContinue)
                {
                    e.Cancel = true;
                    return;
                }
                _noPassword = true;
                _closeConfirmed = true;
            }
            base.OnWindowClosing(e);
        }

        protected override bool OnOkCanExecute(object arg)
        {
            // Checks only that each box has text, not that it holds a single digit.
            return !String.IsNullOrEmpty(PinDigit1) && !String.IsNullOrEmpty(PinDigit2) &&
                   !String.IsNullOrEmpty(PinDigit3) && !String.IsNullOrEmpty(PinDigit4);
        }

        protected override bool OnCancelCanExecute(object arg)
        {
            // A required PIN cannot be skipped through Cancel.
            return !RequirePin;
        }

        #endregion
    }
}
