/*
 * Runs the last step of registration for one license. ShowModal stores the caller's license and
 * flags, then checks the license's registered and authorized state. It then either opens this
 * dialog, returns OK without showing it, or returns Retry after pointing the license's
 * CurrentScreen at the screen to go back to. Display fills the labels before the dialog opens, and
 * the ShowFinish flag decides whether product, version, status and the unregister button are
 * visible. The unregister button and the Esc and Enter keys end the dialog by setting
 * DialogResult, and clicking the logo launches the license's CompanyURL.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Mirilix.Core.Registration;
using Mirilix.Core.Registration.Dependencies;
using Mirilix.Core.Utilities.Dependencies;
using IWindow = Mirilix.Core.Utilities.GUI.IWindow;


namespace Mirilix.Windows.Registration
{
    public partial class FormFinishReg2 : Form, IFinishRegDialog, IRegistrationFinishDialog
    {
        /// <summary>
        /// Read once from the Strings resources when the type is first used; Display writes these
        /// texts over the license-supplied subtitle and trial text.
        /// </summary>
        static readonly string msgAuthSuccessful = Strings.MsgAuthSuccessful;
        static readonly string msgThankyou = Strings.MsgThankYou;
        /// <summary>
        /// Set by ShowModal before Display runs; Display reads it to show or hide the product,
        /// version, status and unregister controls together.
        /// </summary>
        bool showFinish;
        /// <summary>
        /// Null until ShowModal or the License setter assigns it; while it is null, ShowModal shows
        /// a warning and answers Ignore, and the logo click does nothing.
        /// </summary>
        IDataLicense license;


        public FormFinishReg2()
        {
            license = null;
            showFinish = false;
            InitializeComponent();
        }

        #region IFinishRegDialog Members

        public IDataLicense License
        {
            get { return license; }
            set { license = value; }
        }

        public bool ShowFinish
        {
            get { return showFinish; }
            set { showFinish = value; }
        }

        #endregion

        /// <summary>
        /// The designer wires both the picture box and its panel to this handler. It starts a
        /// process with license.CompanyURL as the file name, and any failure is only logged.
        /// </summary>
        private void pictureBoxLogo_Click(object sender, EventArgs e)
        {
            try
            {
                if (license != null)
                {
                    System.Diagnostics.Process process = new System.Diagnostics.Process();
                    process.StartInfo.FileName = license.CompanyURL;
                    process.Start();
                }
            }
            catch (Exception ex)
            {
                RegistrationCoreVM.log.Err("Registration.FormFinishReg2pictureBoxLogo_Click", null, ex);
            }

        }

        /// <summary>
        /// The inner try guards only the first group of assignments, so a failure there still lets
        /// the later lines run. Those later lines overwrite labelSubTitle and labelTrialLimit with
        /// the fixed success and thank-you texts, so only the product, version and logo keep the
        /// first group's values. A null license ends in the outer catch.
        /// </summary>
        private void Display()
        {
            try
            {
                try
                {
                    labelProduct.Text = license.ProductName;
                    labelSubTitle.Text = license.TrialSubtitle;
                    // InfoFormated carries the literal characters backslash-r-backslash-n; the
                    // verbatim pattern turns each such pair into a real line break.
                    labelTrialLimit.Text = license.InfoFormated.Replace(@"\r\n", "\r\n");
                    labelVersion.Text = "Version " + license.VersionNumberStringFormated;
                    pictureBoxLogo.Image = Utilities.Brand.BrandManager.RegistrationLogo;
                }
                catch (Exception ex)
                {
                    RegistrationCoreVM.log.Err("Registration.FormFinishReg2Display", null, ex);
                }
                labelStatusMessage.Text = license.TrialMessage;
                labelSubTitle.Text = msgAuthSuccessful;
                // For product name X and formatted version 1.2 this gives the thank-you text, a
                // colon, a line break and four spaces, then "X version 1.2".
                labelTrialLimit.Text = msgThankyou + ":\n    "+license.ProductName + " version "+ license.VersionNumberStringFormated;
                labelVersion.Visible = showFinish;
                labelProduct.Visible = showFinish;
                buttonUnregister.Visible = showFinish; // if finish screen allow to unregister
                labelStatusMessage.Visible = showFinish;
            }
            catch (Exception ex)
            {
                RegistrationCoreVM.log.Err("Registration.FormFinishReg2Display", null, ex);
            }
        }

        #region IFinishRegDialog Members

        /// <summary>
        /// Stores the flags and license through the properties, then runs the IWindow overload; an
        /// owner that is not an IWindow arrives there as null. The BBDialogResult is cast to
        /// BBRegDialogResult by its numeric value.
        /// </summary>
        public BBRegDialogResult ShowModal(object pOwner, bool pStayOntop, bool pShowFinish, IDataLicense pLicense)
        {
            StayOnTop = pStayOntop;
            ShowFinish = pShowFinish;
            License = pLicense;
            return (BBRegDialogResult)ShowModal(pOwner as IWindow);
        }

        /// <summary>
        /// Registered and Authorized are strings compared with "True". AuthorizeKeys runs with the
        /// license's own ComputerKey before Authorized is read. Any exception is logged and Cancel
        /// is returned.
        /// </summary>
        public BBDialogResult ShowModal(IWindow pOwner)
        {
            try
            {
                if (license != null)
                {
                    // If we have a license key and we are registered then display OK
                    if (license.Registered == "True")
                    {
                        if (license.AuthorizeKeys(license.ComputerKey) && license.Authorized == "True")
                        {
                            Display();
                            // Display the forms
                            if (license.ShowFinishScreen)
                            {
                                // Blocks until DialogResult is set by the Finish button, by Enter
                                // or Esc, or by the unregister handler.
                                return Util.ToBBDialogResult(this.ShowDialog((IWin32Window)pOwner));
                            }
                            // ShowFinishScreen off: the caller goes on as if the user had pressed
                            // Finish.
                            return BBDialogResult.OK; // display nothing return ok
                        }
                        else
                        {
                            // Registered but not authorized on this computer: the caller is sent
                            // back to the license screen.
                            license.CurrentScreen = DataLicenseScreens.License;
                            return BBDialogResult.Retry; // retry
                        }
                    }
                    else
                    {
                        // Any value other than "True" is stored as "False" before the caller is
                        // sent to the registration screen.
                        license.Registered = "False";
                        license.CurrentScreen = DataLicenseScreens.Registration;
                        return BBDialogResult.Retry; // retry
                    }
                }
                else
                {
                    RegistrationCoreVM.MsgBox(pOwner, "WARN_PROC_LICENSE_FILE", "", true);
                    return BBDialogResult.Ignore;
                }
            }
            catch (Exception ex)
            {
                RegistrationCoreVM.log.Err("Registration.FormFinishReg2ProcessShow", null, ex);
            }
            return BBDialogResult.Cancel;
        }

        #endregion

        /// <summary>
        /// On an OK result from PerformUnregister, the license is reset so the caller shows the
        /// registration screen; on any other result an error is shown. In both cases DialogResult
        /// becomes Retry, which closes the modal dialog so ShowModal returns Retry.
        /// </summary>
        private void buttonUnReg_Click(object sender, EventArgs e)
        {
            try
            {
                if (RegistrationCoreVM.PerformUnregister(this, license, true, true, false) == BBDialogResult.OK)
                {
                    license.Registered = "False";
                    license.CurrentScreen = DataLicenseScreens.Registration;
                }
                else
                {
                    RegistrationCoreVM.MsgBox(this, "ERR_LICENCE_FAILED_TO_UNREGISTER", "", true);
                }
                DialogResult = DialogResult.Retry;
            }
            catch (Exception ex)
            {
                RegistrationCoreVM.log.Err("Registration.FormFinishReg2buttonUnReg_Click", null, ex);
            }
        }

        /// <summary>
        /// Wired to the form and both buttons, so Esc closes with Cancel and Enter with OK
        /// whichever control has focus.
        /// </summary>
        private void FormFinishReg2_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                this.DialogResult = DialogResult.Cancel;
            }
            if (e.KeyCode == Keys.Enter)
            {
                this.DialogResult = DialogResult.OK;
            }

        }

        private void labelStatusMessage_Click(object sender, EventArgs e)
        {

        }

        #region IWindow Members

        /// <summary>
        /// Write-only: one flag drives TopMost, taskbar presence and the minimize box together; the
        /// designer starts all three off.
        /// </summary>
        public bool StayOnTop
        {
            set
            {
                TopMost = value;
                ShowInTaskbar = value;
                MinimizeBox = value;
            }
        }

        #endregion
    }
}
