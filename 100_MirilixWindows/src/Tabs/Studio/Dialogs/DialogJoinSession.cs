using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
	/// <summary>
	/// Dialog for joining a StudioSession using its ID
	/// </summary>
	public partial class DialogJoinSession : Mirilix.Framework.Dialogs.Dialog
	{
        /// <summary>
        /// Creates a dialog
        /// </summary>
		public DialogJoinSession()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

        /// <summary>
        /// Shows the dialog
        /// </summary>
        /// <param name="pOwner">Owner window</param>
        /// <param name="pStudioClient">Studio client being used</param>
        /// <param name="pSessionID">The session id to put in the textbox</param>
        /// <param name="pUserName">The username to pre-user to join the session with</param>
        public void ShowDialogSet(IWin32Window pOwner, StudioClient pStudioClient, string pSessionID, string pUserName)
        {
            // Stored before the dialog is shown, because buttonOK_Click joins through this field
            // while the dialog is open.
            studioClient = pStudioClient;
            string userNameToJoinWith = pUserName;
            DialogPendingWait progressDialog = new DialogPendingWait();
            // The finally block calls ᐂ on the wait dialog on every return path below, including
            // the early returns inside the loop.
            try
            {
                progressDialog.ᐁ(studioClient);

                // Set the text box to the session ID
                if (!string.IsNullOrEmpty(pSessionID))
                {
                    textBoxSessionID.Text = pSessionID;
                }

                // Determine the user name
                string userName = userNameToJoinWith != null ? userNameToJoinWith : pStudioClient.ᐃ();

                // If we could not automatically join then show the dialog prompting the user to enter a name and session ID
                if (AutoJoin(pSessionID, userName) || ShowDialog(pOwner) == DialogResult.OK)
                {
                    // If the join did not succeed, keep trying until we are in the session
                    if (joinResult != 0)
                    {
                        // Created once before the loop, so repeated name conflicts reuse the same
                        // dialog instance.
                        using (DialogChooseName dialog = new DialogChooseName())
                        {
                            dialog.Init(studioClient, userName);

                            // 0 means joined and ends the loop. Any other code either retries,
                            // returns, or is caught by default.
                            while (joinResult > 0)
                            {
                                switch (joinResult)
                                {
                                    // Wait for the session, then re-join
                                    case 3001:
                                        // The wait dialog gets the raw text box value, not the
                                        // formatted ID.
                                        progressDialog.SessionID = textBoxSessionID.Text;
                                        progressDialog.ShowDialog(pOwner);
                                        DialogPendingWait.AccessCodes access = progressDialog.Access;
                                        if (access != DialogPendingWait.AccessCodes.Success)
                                        {
                                            if (access == DialogPendingWait.AccessCodes.Timeout)
                                            {
                                                Framework.Redline.Core.DoErrorMessage(Properties.Resources.ᐂᓎ());
                                            }
                                            // Cancelling the wait and timing out both end the dialog.
                                            // Only a timeout shows a message.
                                            return;
                                        }
                                        break;

                                    // Give up and tell the user we failed
                                    case 3002:
                                    case 11005:
                                        Framework.Redline.Core.DoErrorMessage(studioClient.LastError);
                                        return;

                                    // Go to choose name dialog
                                    case 13000:
                                        if (dialog.ShowDialog(pOwner) == DialogResult.OK)
                                        {
                                            // The new name is used by the rejoin below and by later
                                            // iterations.
                                            userName = dialog.ᐁ();
                                        }
                                        else
                                        {                                        
                                            return;
                                        }
                                        break;

                                    default:
                                        return;
                                }

                                // We get here if we need to ReJoin
                                string sessionID = FormatSessionID(textBoxSessionID.Text);

                                // Exit the session and then re-join as the same user with the new sessionID
                                if (!string.IsNullOrEmpty(sessionID))
                                {
                                    studioClient.ExitSession();
                                    DialogStudioProgress.RunProgress(Properties.Resources.ᐁᕕ(), false, delegate
                                    {
                                        joinResult = studioClient.JoinSession(sessionID, userName);
                                    });
                                    // These codes go back to the loop, 0 included, which ends it. Any
                                    // other code is reported and ends the dialog.
                                    switch (joinResult)
                                    {
                                        case 0:
                                        case 3001:
                                        case 3002:
                                        case 11005:
                                        case 13000:
                                            break;
                                        default:
                                            // we failed to join, notify the user
                                            Framework.Redline.Core.DoErrorMessage(studioClient.LastError);
                                            DialogResult = DialogResult.None;
                                            return;
                                    }

                                }
                                else
                                {
                                    // An ID with no digits formats to an empty string, so there is
                                    // nothing to rejoin and the loop stops.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                progressDialog.ᐂ();
            }
        }

		/// <summary>
		/// Once the user has entered a session ID they choose an ok button
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonOK_Click(object sender, EventArgs e)
		{			
			// Check to see if they entered a SessionID
            string sessionID = FormatSessionID(textBoxSessionID.Text);
			// FormatSessionID returns an empty string when the text has no digits, so letters
			// alone count as no ID.
			if (string.IsNullOrEmpty(sessionID))
			{
				Framework.Redline.Core.DoErrorMessage(Properties.Resources.ᗨ());
				// DialogResult.None cancels the close that the OK button would otherwise cause.
				DialogResult = DialogResult.None;
			}
			else
			{
				// Try to join the session with the formatted ID
				AutoJoin(sessionID, studioClient.ᐃ());
			}
		}

        /// <summary>
        /// Formats the session ID into the format aaa-bbb-ccc
        /// </summary>
        /// <param name="pSessionID"></param>
        /// <returns>Formated session ID built from its first 9 digits, or the same one if it is null or empty</returns>
        private string FormatSessionID(string pSessionID)
        {
            // Get the string values until there are 9 numbers
            // This is to allow the cut-n-paste from the tab which is in the form aaa-bbb-ccc
            if (!string.IsNullOrEmpty(pSessionID))
            {
                // Non-digits are dropped, and dashes are added only after the 3rd and 6th digit.
                // For example "12 34-5678x90" gives "123-456-789", "12345" gives "123-45", and
                // exactly six digits give "123-456-" with a trailing dash.
                System.Text.StringBuilder sessionBuilder = new System.Text.StringBuilder();
                int digitCount = 0;
                foreach (char word in pSessionID)
                {
                    // If the caracter is a digit then add it to the sesssion string
                    if (Char.IsDigit(word))
                    {
                        // Keep track of how many digits we have
                        digitCount++;

                        // Add the dash after 3/6 chars
                        sessionBuilder.Append(word);
                        switch (digitCount)
                        {
                            case 3:
                            case 6:
                                sessionBuilder.Append('-');
                                break;

                            // Stop when there are 9 digits
                            case 9:
                                // Digits after the ninth are ignored.
                                return sessionBuilder.ToString();
                        }
                    }
                }
                return sessionBuilder.ToString();
            }
            // Null and empty input are returned unchanged.
            return pSessionID;
        }

        /// <summary>
        /// Validates a session ID and username, shows dialogs for validation progress and attempts to join
        /// the session
        /// </summary>
        /// <param name="pSessionID">The session ID</param>
        /// <param name="pUserName">The username</param>
        /// <returns>true if the join succeeded or we tried to automatically join. false if we did not try to join automatically</returns>
        private bool AutoJoin(string pSessionID, string pUserName)
        {
            // Returns false only for a null or empty ID. Every attempted join returns true,
            // failures included, so the caller does not show the dialog again.
            if (!string.IsNullOrEmpty(pSessionID))
            {
                // Exit the session and then re-join as the same user with the new sessionID
                studioClient.ExitSession();
                // Any current session is exited first. The join runs inside the progress dialog,
                // and its code is written to the field, not returned.
                DialogStudioProgress.RunProgress(Properties.Resources.ᐁᕕ(), false, delegate
                {
                    joinResult = studioClient.JoinSession(pSessionID, pUserName);
                });
                switch (joinResult)
                {
                    case 0:
                    case 3001:
                    case 3002:
                    case 11005:
                    case 13000:
                        return true;
                    default:
                        // we failed to join, notify the user
                        Framework.Redline.Core.DoErrorMessage(studioClient.LastError);
                        // Setting None keeps the dialog open after the error when this runs from
                        // the OK button.
                        DialogResult = DialogResult.None;
                        return true;
                }
            }
            return false;
        }

		/// <summary>The studio client being used</summary>
		private StudioClient studioClient;
        /// <summary>The result of joining a session</summary>
        private int joinResult;
	}
}
