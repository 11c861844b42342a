/*
 * View model for an offline sign-in dialog that collects an email and, when the client says that
 * email needs one, a four-digit PIN entered across four separate fields. Setting the email asks
 * the client whether a PIN is required, and every email or digit change refreshes the OK command
 * so OnOkCanExecute can gate it. On OK the fields are combined into credentials and passed to
 * SignInOffline. On success the returned user is stored and the base OK handling runs; the two
 * caught sign-in exceptions instead show a message and leave the dialog open.
 */
using Mirilix.Core.Brand;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Studio.Client.SDK;
using StudioClient = Mirilix.Windows.Tabs.Studio.Models.StudioClient;

namespace Mirilix.Core.Application.ViewModels.Studio
{
   public class DialogOfflineLoginViewModel : WindowViewModel
   {
      #region Constructor
      public DialogOfflineLoginViewModel(StudioClient pClient, StudioEndpoint pEndpoint, StudioCredentialType pCredentialType)
      {
         _client = pClient;
         _endpoint = pEndpoint;
         _credentialType = pCredentialType;
      }
      #endregion

      #region Properties
      public override string Title
      {
         get
         {
            return CoreLoc.Translated.StrOfflineAccess;
         }
      }

      public StudioUser User { get; set; }

      public string UserEmail
      {
         get
         {
            return _userEmail;
         }
         set
         {
            if (_userEmail != value)
            {
               _userEmail = value;

               // The requirement is re-queried with an empty password on every distinct email
               // value, including cleared ones; RequiresOfflinePIN only raises a change when the
               // answer actually flips.
               RequiresOfflinePIN = _client.RequiresOfflinePIN(_endpoint, new StudioCredentials(UserEmail, string.Empty, _credentialType));

               // This refresh comes after the requirement is recomputed, because OnOkCanExecute
               // reads both the email and RequiresOfflinePIN.
               OkCommand.RaiseCanExecuteChanged();
            }
         }
      }
      /// <summary>
      /// Each digit setter follows the same pattern: store, notify the view, then re-evaluate OK,
      /// so filling the last empty digit is what enables the button.
      /// </summary>
      public string PINDigit1
      {
         get
         {
            return _pinDigit1;
         }
         set
         {
            if (_pinDigit1 != value)
            {
               _pinDigit1 = value;
               this.RaisePropertyChanged("PINDigit1");
               OkCommand.RaiseCanExecuteChanged();
            }
         }
      }
      
      public string PINDigit2
      {
         get
         {
            return _pinDigit2;
         }
         set
         {
            if (_pinDigit2 != value)
            {
               _pinDigit2 = value;
               this.RaisePropertyChanged("PINDigit2");
               OkCommand.RaiseCanExecuteChanged();
            }
         }
      }

      public string PINDigit3
      {
         get
         {
            return _pinDigit3;
         }
         set
         {
            if (_pinDigit3 != value)
            {
               _pinDigit3 = value;
               this.RaisePropertyChanged("PINDigit3");
               OkCommand.RaiseCanExecuteChanged();
            }
         }
      }

      public string PINDigit4
      {
         get
         {
            return _pinDigit4;
         }
         set
         {
            if (_pinDigit4 != value)
            {
               _pinDigit4 = value;
               this.RaisePropertyChanged("PINDigit4");
               OkCommand.RaiseCanExecuteChanged();
            }
         }
      }

      public bool RequiresOfflinePIN
      {
         get
         {
            return _requiresOfflinePIN;
         }
         set
         {
            if (_requiresOfflinePIN != value)
            {
               _requiresOfflinePIN = value;
               this.RaisePropertyChanged("RequiresOfflinePIN");
            }
         }
      }
      #endregion

      #region OK Command
      protected override void OnOkExecute(object arg)
      {
         try
         {
            StudioCredentials oStudioCredentials = null;

            if (RequiresOfflinePIN)
            {
               // Null digits concatenate as empty, so "1","2",null,"4" gives "124". The string
               // itself is sent, so leading zeros as in "0042" are kept even though it parses as
               // 42.
               string offlinePIN = PINDigit1 + PINDigit2 + PINDigit3 + PINDigit4;
               int pinValue;
               if (int.TryParse(offlinePIN, out pinValue))
               {
                  oStudioCredentials = new StudioCredentials(UserEmail, string.Empty, _credentialType, offlinePIN);
               }
               else
               {
                  // Text that is not an integer, such as "12a4", is sent as NO_PASSWORD_REQUIRED
                  // rather than as the typed PIN.
                  oStudioCredentials = new StudioCredentials(UserEmail, string.Empty, _credentialType, StudioCredentials.NO_PASSWORD_REQUIRED);
               }

            }
            else
            {
               oStudioCredentials = new StudioCredentials(UserEmail, string.Empty,  _credentialType, StudioCredentials.NO_PASSWORD_REQUIRED);
            }

            // User is assigned and the base OK handling runs only if SignInOffline returns without
            // throwing one of the exceptions below.
            User = _client.SignInOffline(_endpoint, oStudioCredentials);

            base.OnOkExecute(arg);
         }
         catch (CredentialsMismatchException )
         {
            string[] lbl = new string[] { CoreLoc.Translated.StrTryAgain };
            var oMsgVm = new MessageBoxViewModel(CoreLoc.Translated.StrInvalidPIN, CoreLoc.Translated.StrPINNotMatch,
                            AlertIcons.None, false, lbl);
            DialogService.ShowModal(oMsgVm); 

            // Clearing the digits also disables OK again while a PIN is required, because every
            // digit is now empty.
            ClearPIN();
         }
         catch (FirstTimeSignInRequiredException )
         {
            string[] lbl = new string[] { CoreLoc.Translated.StrTryAgain };
            var oMsgVm = new MessageBoxViewModel(CoreLoc.Translated.StrEmailNotFound, CoreLoc.Translated.StrEmailNotMatch,
                            AlertIcons.None, false, lbl);
            // Unlike a PIN mismatch, the PIN fields are left as entered here.
            DialogService.ShowModal(oMsgVm); 
         }
      }

      private void ClearPIN()
      {
         PINDigit1 = null;
         PINDigit2 = null;
         PINDigit3 = null;
         PINDigit4 = null;
      }

      protected override bool OnOkCanExecute(object arg)
      {
         // For example, with email "a@b", a PIN required and digits "1","2","","4", the check
         // below yields false. When no PIN is required, a non-empty email alone enables OK.
         bool result = !string.IsNullOrEmpty(UserEmail);

         if (result && RequiresOfflinePIN)
         {
            result &= !string.IsNullOrEmpty(PINDigit1) && 
                      !string.IsNullOrEmpty(PINDigit2) && 
                      !string.IsNullOrEmpty(PINDigit3) && 
                      !string.IsNullOrEmpty(PINDigit4);
         }

         return result;
      }
      #endregion

      #region members
      private readonly StudioClient _client;
      private readonly StudioEndpoint _endpoint;
      private readonly StudioCredentialType _credentialType;
      /// <summary>
      /// Defaults to true, so a PIN is assumed to be required until the first email change asks the
      /// client.
      /// </summary>
      private bool _requiresOfflinePIN = true;
      private string _userEmail;
      private string _pinDigit1;
      private string _pinDigit2;
      private string _pinDigit3;
      private string _pinDigit4;

      #endregion
   }
}
