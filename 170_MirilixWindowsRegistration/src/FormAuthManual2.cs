/*
 * Presents a modal Windows Forms dialog for authorizing, by hand, a license that is already
 * registered. ShowModal decides from the license's Registered and Authorized strings whether to
 * return at once or to fill the read-only code boxes through Display and show the form. In the
 * form, the user can open the contact URL or a prepared mailto message, save contact instructions
 * to a text file, or type an authorization code. ButtonAuthClick normalizes that code and passes
 * it to the license. A rejected code starts a lockout in which a timer fills the progress bar; its
 * last tick re-enables the buttons and shows a warning. Results reach the caller both as the
 * dialog result and through license.CurrentScreen, which several paths set.
 */
namespace Mirilix.Windows.Registration {
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using Mirilix.Core.Registration;
    using Mirilix.Core.Registration.Dependencies;
    using Mirilix.Core.Utilities.Dependencies;
    using IWindow = Mirilix.Core.Utilities.GUI.IWindow;
    using Mirilix.Utilities.Brand;

    /// <summary>
    /// This form displays the manual authorization dialog for the product.
    /// </summary>
    public class FormAuthManual2 : Form, IRegDialogBase, IAuthorizationDialog {
        /// <summary> The license information. </summary>
        internal IDataLicense license;
        /// <summary>
        /// Owns the Timer created in InitializeComponent, so Dispose releases the timer along with
        /// it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panelLine;
        /// <summary>
        /// Master panel used for logo image.
        /// </summary>
        protected System.Windows.Forms.Panel panelIMageLogo;
        /// <summary>
        /// Logo picture box.
        /// </summary>
        protected System.Windows.Forms.PictureBox pictureBoxLogo;
        private System.Windows.Forms.Button buttonContactInfo;
        private System.Windows.Forms.Button buttonBack;
        /// <summary>
        /// This is the only editable text box; its KeyPress filter and Upper character casing shape
        /// the text that ButtonAuthClick receives.
        /// </summary>
        private System.Windows.Forms.TextBox textBoxAuthCode;
        private System.Windows.Forms.TextBox textBoxSecurityID;
        private System.Windows.Forms.TextBox textBoxProductKey;
        private System.Windows.Forms.TextBox textBoxSerialNumber;
        private System.Windows.Forms.Button buttonManualEmail;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonManualURL;
        private System.Windows.Forms.Button buttonAuthorize;
        private System.Windows.Forms.LinkLabel linkLabelManualEmail;
        private System.Windows.Forms.LinkLabel linkLabelManualURL;
        private System.Windows.Forms.Label labelManualDesc;
        /// <summary>
        /// Maximum is 30 from the designer; the bar is visible only during a lockout, where it
        /// serves as the countdown.
        /// </summary>
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label labelAuthorizationCode;
        private System.Windows.Forms.Label labelSecurityID;
        private System.Windows.Forms.Label labelProductKey;
        private System.Windows.Forms.Label labelSerialNumber;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        /// <summary>
        /// Enabled only during a lockout: DiablePanelButtons(false) starts it and
        /// DiablePanelButtons(true) stops it.
        /// </summary>
        private System.Windows.Forms.Timer timer;
        /// <summary>
        /// Red text showing the license's TrialMessage, refreshed by Display and at the end of each
        /// lockout.
        /// </summary>
        private Label labelStatusMessage;

        /// <summary>
        /// Initializes a new instance of the <see cref="FormAuthManual2"/> class.
        /// </summary>
        public FormAuthManual2() {
            // Stays null until License or ShowModal assigns it; ShowModal(IWindow) treats a null
            // license as a license file problem and returns Abort.
            this.license = null;

            // Required for Windows Form Designer support
            this.InitializeComponent();
        }

        /// <summary>
        /// License information.
        /// </summary>
        public IDataLicense License {
            get {
                return this.license;
            }

            set {
                this.license = value;
            }
        }

        #region common

        /// <summary>
        /// Wired to the Click of both the logo panel and the picture box. It passes CompanyURL to
        /// Process.Start, does nothing when no license is set, and logs any launch failure instead
        /// of throwing.
        /// </summary>
        private void PictureBoxLogoClick(object sender, EventArgs e) {
            try {
                if (this.license != null) {
                    Process infoProcess = new Process();
                    infoProcess.StartInfo.FileName = this.license.CompanyURL;
                    infoProcess.Start();
                }
            } catch (Exception ex) {
                RegistrationCoreVM.log.Err("Registration.FormAuthManual.pictureBoxLogo_Click", null, ex);
            }
        }

        private void Display() {
            try {
                try {
                    // Logo loading has its own try, so a failing brand image is logged and the
                    // codes and links below are still filled in.
                    this.pictureBoxLogo.Image = BrandManager.RegistrationLogo;
                } catch (Exception ex) {
                    RegistrationCoreVM.log.Err("Registration.FormAuthManual.Display", null, ex);
                }

                // Re-enables the URL and email controls, which GoToManualURL and GoToManualEmail
                // disable after a failed launch, so each refresh gives them another chance; the
                // flag checks below may still hide them.
                this.buttonManualURL.Enabled = true;
                this.linkLabelManualURL.Enabled = true;
                this.buttonManualEmail.Enabled = true;
                this.linkLabelManualEmail.Enabled = true;
                this.labelStatusMessage.Text = this.license.TrialMessage;
                //Display Codes.
                this.textBoxSerialNumber.Text = this.license.SerialNumber;
                // The box shows the masked product key; only the URL built by GoToManualURL
                // carries the unmasked ProductKeyFormatted.
                this.textBoxProductKey.Text = this.license.ProductKeyFormattedMasked;
                this.textBoxSecurityID.Text = this.license.ComputerID;

                // IF AUTH BY URL
                if (this.license.GetDisplayAuthMethod(DataLicenseDisplayAuthFlags.MANUAL)) {
                    this.linkLabelManualURL.Text = this.license.ContactURL;
                } else {
                    // With the MANUAL flag off, the URL link and button are hidden rather than
                    // disabled, and nothing in this form sets Visible back to true.
                    this.linkLabelManualURL.Visible = false;
                    this.buttonManualURL.Visible = false;
                }

                // IF AUTH BY EMAIL
                if (this.license.GetDisplayAuthMethod(DataLicenseDisplayAuthFlags.EMAIL)) {
                    this.linkLabelManualEmail.Text = this.license.ContactEmail;
                } else {
                    this.linkLabelManualEmail.Visible = false;
                    this.buttonManualEmail.Visible = false;
                }
            } catch (Exception ex) {
                // Any exception from the license reads above is logged, and whichever fields were
                // already set stay as they are.
                RegistrationCoreVM.log.Err("Registration.FormAuthManual.Display", null, ex);
            }
        }

        /// <summary>
        /// Passing false starts a lockout: buttons off, progress bar reset and shown, and the timer
        /// running so TimerTick can advance the bar. Passing true undoes all of it. The bar is
        /// reset in both directions, so each lockout starts from Minimum.
        /// </summary>
        private void DiablePanelButtons(bool bEnable) {
            this.timer.Enabled = !bEnable;
            this.progressBar.Value = this.progressBar.Minimum;
            this.progressBar.Visible = !bEnable;
            this.buttonAuthorize.Enabled = bEnable;
            this.buttonCancel.Enabled = bEnable;
            this.buttonBack.Enabled = bEnable;
            this.buttonContactInfo.Enabled = bEnable;
        }
        #endregion
        #region interface implementation

        /// <summary>
        /// Shows the manual authorization dialog.
        /// </summary>
        /// <returns> The result of the dialog. </returns>
        public BBRegDialogResult ShowModal(object pOwner, bool pStayOntop, IDataLicense pLicense, string registrationURL) {
            // StayOnTop and License are set before the shared overload runs, because that overload
            // reads this.license to choose its path. An owner that is not an IWindow becomes null
            // through the as cast.
            StayOnTop = pStayOntop;
            License = pLicense;
            // The BBDialogResult from the overload is converted to BBRegDialogResult by a plain
            // enum cast, which works by underlying numeric value.
            return (BBRegDialogResult)ShowModal(pOwner as IWindow);
        }

        public BBDialogResult ShowModal(IWindow pOwner) {
            try {
                if (this.license != null) {
                    // Registered and Authorized are strings compared with ==, so only the exact
                    // text "True" counts; "true", an empty string or null all take the else
                    // branch.
                    if (this.license.Registered == "True") {
                        // Display runs before the Authorized check, so the controls are filled
                        // even on the path that returns OK without showing the form.
                        this.Display();

                        // check to see if the product has been authorized.
                        if (this.license.Authorized == "True") {
                            //product has been authorized so allow it to run
                            this.license.CurrentScreen = DataLicenseScreens.MainMain;
                            // Already authorized: returns OK with MainMain as the next screen, and
                            // the dialog is never shown.
                            return BBDialogResult.OK;
                        } else {
                            //ASK USER FOR AUTHIRZATION CODE
                            return Util.ToBBDialogResult(this.ShowDialog((IWin32Window)pOwner));
                        }
                    } else {
                        //product is not registered, go to main registration dialog
                        this.license.CurrentScreen = DataLicenseScreens.MainCompany;
                        // An unregistered license returns Retry with CurrentScreen set to
                        // MainCompany, and the form is never shown.
                        return BBDialogResult.Retry;
                    }
                } else { //License is null
                    // A null license raises the WARN_PROC_LICENSE_FILE message box and returns
                    // Abort without showing the form.
                    RegistrationCoreVM.MsgBox(pOwner, "WARN_PROC_LICENSE_FILE", "", true);
                    return BBDialogResult.Abort;
                }
            } catch (Exception ex) {
                // Any exception here, including one thrown from ShowDialog, is logged and reported
                // as Abort.
                RegistrationCoreVM.log.Err("Registration.FormAuthManual.ProcessShow", null, ex);
                return BBDialogResult.Abort;
            }
        }

        #endregion

        /// <summary>
        /// Backs the push button click.
        /// - move back to the authorization screen.
        /// </summary>
        private void ButtonBackClick(object sender, EventArgs e) {
            try {
                // Only records the next screen. The dialog closes because the designer gives
                // buttonBack DialogResult.Retry, so the caller sees Retry with CurrentScreen set
                // to MainAuthNew.
                this.license.CurrentScreen = DataLicenseScreens.MainAuthNew;
            } catch (Exception ex) {
                RegistrationCoreVM.log.Err("Registration.FormAuthManual.ButtonBack_Click", null, ex);
            }
        }

        #region authorizing code

        private void ButtonAuthClick(object sender, EventArgs e) {
            try {
                // Trims inside the box itself, so the user sees the cleaned value that the checks
                // below use.
                this.textBoxAuthCode.Text = this.textBoxAuthCode.Text.Trim();
                //Check to see if the user has entered anything.
                if (this.textBoxAuthCode.Text.Length == 0) {
                    // An empty box opens the contact URL, and only if that launch fails is the
                    // mailto message tried.
                    if (!this.GoToManualURL()) {
                        this.GoToManualEmail();
                    }
                } else {
                    //user has entered an auth code, remove the "-"  and check for exactly 21 characters
                    string strTXT = this.textBoxAuthCode.Text.Replace("-", "").ToUpper();
                    // Dashes are stripped and letters uppercased before counting, so any dash
                    // grouping is accepted. Any length other than 21 starts the timed lockout
                    // instead of showing a message at once.
                    if (strTXT.Length != 21) {
                        this.DiablePanelButtons(false);
                    } else {
                        // Rebuilds three blocks of seven characters. For ABCDEFGHJKLMNPQRSTUVW the
                        // first insert gives ABCDEFG-HJKLMNPQRSTUVW, and index 15 then falls just
                        // after the second block, giving ABCDEFG-HJKLMNP-QRSTUVW.
                        strTXT = strTXT.Insert(7, "-");
                        strTXT = strTXT.Insert(15, "-");
                        // A code matched by CheckUnregKey gets the WARN_UNREG_KEY box and is never
                        // passed to AuthorizeKeys.
                        if (this.license.CheckUnregKey(strTXT)) {
                            RegistrationCoreVM.MsgBox(this, "WARN_UNREG_KEY", "", true);
                        } else {
                            ////Check to see if the authorisation code in the textbox is valid
                            if (this.license != null) {
                                // A true result from AuthorizeKeys is not enough on its own;
                                // Authorized is read again, and only the exact string "True"
                                // closes the dialog.
                                if (this.license.AuthorizeKeys(strTXT)) {
                                    //it is, now check again to see if the product is really authorized
                                    if (this.license.Authorized == "True") {
                                        //this time it is so authorize it.
                                        this.license.CurrentScreen = DataLicenseScreens.MainMain;
                                        // Setting DialogResult on a modal form closes it, so
                                        // ShowModal returns the converted Retry with CurrentScreen
                                        // set to MainMain.
                                        this.DialogResult = DialogResult.Retry;
                                    } else {
                                        //it is not, so refresh the display.
                                        this.Display();
                                    }
                                } else {
                                    //authorisation code is not valid so lets emit a message to the client.
                                    if (this.license.ErrorMessage == Strings.RegErrorPrivileges) {
                                        // A privileges failure is recognized by comparing
                                        // ErrorMessage with Strings.RegErrorPrivileges and is
                                        // reported at once without a lockout. Every other
                                        // rejection goes through the lockout and its later
                                        // WARN_INVALID_AUTH warning.
                                        RegistrationCoreVM.MsgBox(this, "ERR_USER_PRIVILEGES", "", true);
                                    } else {
                                        this.DiablePanelButtons(false);
                                    }
                                }
                            }
                        }
                    }
                }
            } catch (Exception ex) {
                // Exceptions are logged and the dialog stays open with no message shown to the
                // user.
                RegistrationCoreVM.log.Err("Registration.FormAuthManual.ButtonAuth_Click", null, ex);
            }
        }

        #endregion

        #region authorizing by code textbox


        // For the authorisation code text box restrict the input to:
        // 1) Alpha numeric input, dash and backspace
        // 2) The clipboard operations CTRL+V,CTRL+C,CTRL+X
        private void TextBoxKeyPress(object sender, KeyPressEventArgs e) {
            //Let CTRL+V,CTRL+C,CTRL+X through
            if (e.KeyChar == 0x16 || e.KeyChar == 0x3 || e.KeyChar == 0x18) {
                // 0x16, 0x03 and 0x18 are the characters Ctrl+V, Ctrl+C and Ctrl+X produce in
                // KeyPress. Returning without setting Handled lets the TextBox perform the
                // clipboard action.
                return;
            }

            //needed to avoid errors when user confuses letter O with number 0.  
            if (e.KeyChar == 79 || e.KeyChar == 111) {
                // 79 and 111 are 'O' and 'o'. Both are swallowed, so the letter O can never be
                // typed into the code box.
                e.Handled = true;
                return;
            }

            //Check to make sure a alphanumeric key was pressed
            if (e.KeyChar < 48 || e.KeyChar > 57) { //0-9
                if (e.KeyChar < 97 || e.KeyChar > 122) {//a-z
                    if (e.KeyChar < 65 || e.KeyChar > 90) { //A-Z
                        if (e.KeyChar != 45 && e.KeyChar != 8) { //- (- could be used in the authenticaiton key 
                            // Reached only for characters outside 0-9, a-z and A-Z that are
                            // neither '-' (45) nor Backspace (8). Setting Handled drops the
                            // keystroke, for example a space or '_'.
                            e.Handled = true;
                        }
                    }
                }
            }
        }

        #endregion

        #region manual email and url

        private void TimerTick(object sender, EventArgs e) {

            // The bar climbs from Minimum toward the designer's Maximum of 30, one step per tick.
            // The tick that finds it full ends the lockout, so a lockout lasts 30 increments plus
            // one further tick.
            if (this.progressBar.Value < this.progressBar.Maximum) {
                this.progressBar.Value++;
                return;
            }

            // end of progress bar reached
            this.DiablePanelButtons(true);

            // DiablePanelButtons(true) has already stopped the timer, so the modal warning below
            // is raised only once; the status label goes back to the trial text.
            this.labelStatusMessage.Text = this.license.TrialMessage;
            RegistrationCoreVM.MsgBox(this, "WARN_INVALID_AUTH", "", true);
        }



        private void ButtonContactInfoClick(object sender, EventArgs e) {
            // Instructions are written only when the save dialog returns OK; the designer presets
            // the file name ContactInfo.txt and the txt extension.
            if (this.saveFileDialog.ShowDialog(this) == DialogResult.OK) {
                this.SaveContactInfo(this.saveFileDialog.FileName);
            }
        }

        /// <summary>
        /// Go to manual url.
        /// </summary>
        /// <returns> true if the url was opened; false otherwise. </returns>
        private bool GoToManualURL() {
            try {
                // Builds ContactURL followed by a query string of serial number, unmasked product
                // key, computer ID, computer name under EM, the constant OF=N and the version.
                // Values are appended as they are, without URL encoding.
                StringBuilder urlStr = new StringBuilder();
                urlStr.Append(this.license.ContactURL);
                urlStr.Append("?SN="); urlStr.Append(this.license.SerialNumber);
                urlStr.Append("&PK="); urlStr.Append(this.license.ProductKeyFormatted);
                urlStr.Append("&CID="); urlStr.Append(this.license.ComputerID);
                urlStr.Append("&EM="); urlStr.Append(RegistrationCoreVM.RegistrationDialogComputerName);
                urlStr.Append("&OF=N");
                urlStr.Append("&VN="); urlStr.Append(this.license.VersionNumberString);
                Process infoProcess = new Process();
                // The whole URL string is passed to Process.Start as the file name to start.
                infoProcess.StartInfo.FileName = urlStr.ToString();
                infoProcess.Start();
            } catch (Exception ex) {
                // After a failed launch, the URL button and link stay disabled until Display runs
                // again, and returning false lets ButtonAuthClick fall back to email.
                this.buttonManualURL.Enabled = false;
                this.linkLabelManualURL.Enabled = false;
                RegistrationCoreVM.log.Err("Registration.FormAuthManual.GoToManualURL", null, ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Go to manual email.
        /// </summary>
        /// <returns> true if the email was opened; false otherwise. </returns>
        private bool GoToManualEmail() {
            try {
                // Builds a mailto URI whose body is already percent-encoded: %0a is a line feed
                // and %09 a tab, which lines up the labels. The product key here is the masked
                // form.
                StringBuilder strMailTo = new StringBuilder();
                strMailTo.Append("mailto:");
                strMailTo.Append(this.license.ContactEmail);
                strMailTo.Append("?Subject=");
                strMailTo.Append("Authorize "); strMailTo.Append(this.license.ProductName);
                strMailTo.Append(" version "); strMailTo.Append(this.license.VersionNumberString);
                strMailTo.Append("&Body=");
                strMailTo.Append("Please Authorize my computer.%0a");
                strMailTo.Append("%0a  Product      %09: "); strMailTo.Append(this.license.ProductName);
                strMailTo.Append(" version "); strMailTo.Append(this.license.VersionNumberString);
                strMailTo.Append("%0a  Serial Number%09: "); strMailTo.Append(this.license.SerialNumber);
                strMailTo.Append("%0a  Product Key  %09: "); strMailTo.Append(this.license.ProductKeyFormattedMasked);
                strMailTo.Append("%0a  Security ID  %09: "); strMailTo.Append(this.license.ComputerID);
                strMailTo.Append("%0a  Computer     %09: "); strMailTo.Append(RegistrationCoreVM.RegistrationDialogComputerName);
                strMailTo.Append("%0a%0a");
                // Uses the static Process.Start(string) overload; the returned process is not
                // kept.
                Process.Start(strMailTo.ToString());
            } catch (Exception ex) {
                // Same failure handling as the URL path: the email controls stay disabled until
                // Display re-enables them, and false is returned. ButtonAuthClick does not check
                // this result.
                this.buttonManualEmail.Enabled = false;
                this.linkLabelManualEmail.Enabled = false;
                RegistrationCoreVM.log.Err("Registration.FormAuthManual.GoToManualEmail", null, ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The URL and email buttons and links all route to the same two launch methods, discarding
        /// their bool results.
        /// </summary>
        private void ButtonManualURLClick(object sender, EventArgs e) {
            this.GoToManualURL();
        }

        private void ButtonManualEmailClick(object sender, EventArgs e) {
            this.GoToManualEmail();
        }

        private void LinkLabelManualUrlLinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            this.GoToManualURL();
        }

        private void LinkLabelManualEmailLinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            this.GoToManualEmail();
        }

        private void SaveContactInfo(string fileName) {
            try {
                //Store current user information in file for manual authorization
                StreamWriter securityFile = new StreamWriter(fileName, false, Encoding.ASCII);
                // The writer opens the file with append set to false, so an existing file is
                // overwritten, and Encoding.ASCII writes any non-ASCII character from the license
                // text as '?'.
                securityFile.WriteLine(this.license.CompanyName);
                securityFile.WriteLine(this.license.ProductName + " version " + this.license.VersionNumberStringFormated);
                securityFile.WriteLine();
                securityFile.WriteLine("Please choose one of the following methods to obtain an");
                securityFile.WriteLine("Authorization Code.");
                // The EMAIL, PHONE and MAIL flags each add their own section independently, so the
                // file can hold any combination of them, or only the five header lines if none is
                // set.
                if (this.license.GetDisplayAuthMethod(DataLicenseDisplayAuthFlags.EMAIL)) {
                    securityFile.WriteLine();
                    securityFile.WriteLine("------------------------------------------------------------");
                    securityFile.WriteLine("Authorize by Email: ");
                    securityFile.WriteLine();
                    securityFile.WriteLine("Please compose an email with the following information.");
                    securityFile.WriteLine();
                    securityFile.WriteLine(" Email To : " + this.license.ContactEmail);
                    securityFile.WriteLine(" Subject  : Authorize " + this.license.ProductName + " version " + this.license.VersionNumberStringFormated);
                    securityFile.WriteLine();
                    securityFile.WriteLine(" Email Body :");
                    securityFile.WriteLine("  Please Authorize my computer.");
                    securityFile.WriteLine();
                    securityFile.WriteLine("  Computer Name = " + RegistrationCoreVM.RegistrationDialogComputerName);
                    securityFile.WriteLine("  Version       = " + this.license.VersionNumberStringFormated);
                    securityFile.WriteLine("  Serial Number = " + this.license.SerialNumber);
                    securityFile.WriteLine("  Product Key   = " + this.license.ProductKeyFormattedMasked);
                    securityFile.WriteLine("  Security ID   = " + this.license.ComputerID);
                    securityFile.WriteLine();
                    securityFile.WriteLine("A reply will follow containing your \"Authorization Code\".");
                    securityFile.WriteLine("Enter the authorization code to unlock the software on this ");
                    securityFile.WriteLine("computer.");
                    securityFile.WriteLine();
                }
                // All three phone descriptions and numbers are written unconditionally within this
                // section, so empty entries still produce their indented lines.
                if (this.license.GetDisplayAuthMethod(DataLicenseDisplayAuthFlags.PHONE)) {
                    securityFile.WriteLine();
                    securityFile.WriteLine("------------------------------------------------------------");
                    securityFile.WriteLine("Authorize by Phone:");
                    securityFile.WriteLine();
                    securityFile.WriteLine("Please call for your Authorization Code.");
                    securityFile.WriteLine();
                    securityFile.WriteLine("  " + this.license.PhoneDescription1);
                    securityFile.WriteLine("      " + this.license.PhoneNumber1);
                    securityFile.WriteLine();
                    securityFile.WriteLine("  " + this.license.PhoneDescription2);
                    securityFile.WriteLine("      " + this.license.PhoneNumber2);
                    securityFile.WriteLine();
                    securityFile.WriteLine("  " + this.license.PhoneDescription3);
                    securityFile.WriteLine("      " + this.license.PhoneNumber3);
                    securityFile.WriteLine();
                    securityFile.WriteLine("Have the following information ready.");
                    securityFile.WriteLine("  Product Name  = " + this.license.ProductName);
                    securityFile.WriteLine("  Computer Name = " + RegistrationCoreVM.RegistrationDialogComputerName);
                    securityFile.WriteLine("  Version       = " + this.license.VersionNumberStringFormated);
                    securityFile.WriteLine("  Serial Number = " + this.license.SerialNumber);
                    securityFile.WriteLine("  Product Key   = " + this.license.ProductKeyFormattedMasked);
                    securityFile.WriteLine("  Security ID   = " + this.license.ComputerID);
                    securityFile.WriteLine();
                }
                // Like the phone section, all three contact address lines are written even when
                // some are empty.
                if (this.license.GetDisplayAuthMethod(DataLicenseDisplayAuthFlags.MAIL)) {
                    securityFile.WriteLine();
                    securityFile.WriteLine("------------------------------------------------------------");
                    securityFile.WriteLine("Authorize by postal mail: ");
                    securityFile.WriteLine();
                    securityFile.WriteLine("Please compose a letter to the following address.");
                    securityFile.WriteLine();
                    securityFile.WriteLine("  " + this.license.ContactCompany);
                    securityFile.WriteLine("  " + this.license.ContactName);
                    securityFile.WriteLine("  " + this.license.ContactAddressLine1);
                    securityFile.WriteLine("  " + this.license.ContactAddressLine2);
                    securityFile.WriteLine("  " + this.license.ContactAddressLine3);
                    securityFile.WriteLine();
                    securityFile.WriteLine("In your letter please include the following information.");
                    securityFile.WriteLine();
                    securityFile.WriteLine("  1) Your name and return address (including country)");
                    securityFile.WriteLine("  2) Phone Number");
                    securityFile.WriteLine("  3) Product Name  = " + this.license.ProductName);
                    securityFile.WriteLine("  4) Computer Name = " + RegistrationCoreVM.RegistrationDialogComputerName);
                    securityFile.WriteLine("  5) Version       = " + this.license.VersionNumberStringFormated);
                    securityFile.WriteLine("  6) Serial Number = " + this.license.SerialNumber);
                    securityFile.WriteLine("  7) Product Key   = " + this.license.ProductKeyFormattedMasked);
                    securityFile.WriteLine("  8) Security ID   = " + this.license.ComputerID);
                    securityFile.WriteLine();
                    securityFile.WriteLine("A reply will follow containing your \"Authorization Code\".");
                    securityFile.WriteLine("Enter the authorization code to unlock the software on this ");
                    securityFile.WriteLine("computer.");
                    securityFile.WriteLine();
                }
                // The writer is closed before the file is passed to Process.Start, so the opened
                // file already holds the full text.
                securityFile.Close();
                Process process = new Process();
                process.StartInfo.FileName = fileName;
                process.Start();
            } catch (Exception ex) {
                // Any write or launch failure is only logged; the user sees no message.
                RegistrationCoreVM.log.Err("Registration.FormAuthManual.SaveConstactInfo", null, ex);
            }

        }
        #endregion
        #region globals

        /// <summary>
        /// Hooked to the KeyDown of the form and of each button and text box, so Escape and Enter
        /// work whichever of them has focus.
        /// </summary>
        private void FormKeyDown(object sender, KeyEventArgs e) {
            //cause the escape key to close the window( used for fullscreens)
            if (e.KeyCode == Keys.Escape) {
                // Setting DialogResult closes the modal form with Cancel, even during a lockout
                // while buttonCancel is disabled.
                this.DialogResult = DialogResult.Cancel;
            }

            //cause the enter key to click the primary button
            if (e.KeyCode == Keys.Return) {
                // Enter runs the same handler as buttonAuthorize: an empty box opens the contact
                // URL, and a typed code is checked.
                this.ButtonAuthClick(sender, e);
            }
        }
        #endregion
        #region Properties

        /// <summary>
        /// Sets the stay on top.
        /// </summary>
        /// <value> The stay on top. </value>
        public bool StayOnTop {
            set {
                // One flag drives three properties, so the form is on top, listed in the taskbar
                // and minimizable together. The designer sets ShowInTaskbar and MinimizeBox to
                // false, so they change only when ShowModal passes true.
                this.TopMost = value;
                this.ShowInTaskbar = value;
                this.MinimizeBox = value;
            }
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"> true if managed resources should be disposed; otherwise, false. </param>
        protected override void Dispose(bool disposing) {
            // Only the disposing path releases components, which owns the timer; base.Dispose
            // always runs afterwards.
            if (disposing && this.components != null) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAuthManual2));
            this.panelLine = new System.Windows.Forms.Panel();
            this.panelIMageLogo = new System.Windows.Forms.Panel();
            this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
            this.buttonContactInfo = new System.Windows.Forms.Button();
            this.buttonBack = new System.Windows.Forms.Button();
            this.textBoxAuthCode = new System.Windows.Forms.TextBox();
            this.textBoxSecurityID = new System.Windows.Forms.TextBox();
            this.textBoxProductKey = new System.Windows.Forms.TextBox();
            this.textBoxSerialNumber = new System.Windows.Forms.TextBox();
            this.buttonManualEmail = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonManualURL = new System.Windows.Forms.Button();
            this.buttonAuthorize = new System.Windows.Forms.Button();
            this.linkLabelManualEmail = new System.Windows.Forms.LinkLabel();
            this.linkLabelManualURL = new System.Windows.Forms.LinkLabel();
            this.labelManualDesc = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.labelAuthorizationCode = new System.Windows.Forms.Label();
            this.labelSecurityID = new System.Windows.Forms.Label();
            this.labelProductKey = new System.Windows.Forms.Label();
            this.labelSerialNumber = new System.Windows.Forms.Label();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.labelStatusMessage = new System.Windows.Forms.Label();
            this.panelIMageLogo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // panelLine
            // 
            this.panelLine.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panelLine, "panelline");
            this.panelLine.Name = "panelline";
            // 
            // panelIMageLogo
            // 
            this.panelIMageLogo.BackColor = System.Drawing.Color.White;
            this.panelIMageLogo.Controls.Add(this.pictureBoxLogo);
            this.panelIMageLogo.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.panelIMageLogo, "panelIMageLogo");
            this.panelIMageLogo.Name = "panelIMageLogo";
            this.panelIMageLogo.Click += new System.EventHandler(this.PictureBoxLogoClick);
            // 
            // pictureBoxLogo
            // 
            this.pictureBoxLogo.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.pictureBoxLogo, "pictureBoxLogo");
            this.pictureBoxLogo.Name = "pictureBoxLogo";
            this.pictureBoxLogo.TabStop = false;
            this.pictureBoxLogo.Click += new System.EventHandler(this.PictureBoxLogoClick);
            // 
            // buttonContactInfo
            // 
            resources.ApplyResources(this.buttonContactInfo, "buttonContactInfo");
            this.buttonContactInfo.Name = "buttonContactInfo";
            this.buttonContactInfo.Click += new System.EventHandler(this.ButtonContactInfoClick);
            this.buttonContactInfo.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormKeyDown);
            // 
            // buttonBack
            // 
            this.buttonBack.DialogResult = System.Windows.Forms.DialogResult.Retry;
            resources.ApplyResources(this.buttonBack, "buttonBack");
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.Click += new System.EventHandler(this.ButtonBackClick);
            this.buttonBack.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormKeyDown);
            // 
            // textBoxAuthCode
            // 
            this.textBoxAuthCode.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            resources.ApplyResources(this.textBoxAuthCode, "textBoxAuthCode");
            this.textBoxAuthCode.Name = "textBoxAuthCode";
            this.textBoxAuthCode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormKeyDown);
            this.textBoxAuthCode.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBoxKeyPress);
            // 
            // textBoxSecurityID
            // 
            resources.ApplyResources(this.textBoxSecurityID, "textBoxSecurityID");
            this.textBoxSecurityID.Name = "textBoxSecurityID";
            this.textBoxSecurityID.ReadOnly = true;                       
            this.textBoxSecurityID.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormKeyDown);
            // 
            // textBoxProductKey
            // 
            resources.ApplyResources(this.textBoxProductKey, "textBoxProductKey");
            this.textBoxProductKey.Name = "textBoxProductKey";
            this.textBoxProductKey.ReadOnly = true;            
            this.textBoxProductKey.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormKeyDown);
            // 
            // textBoxSerialNumber
            // 
            resources.ApplyResources(this.textBoxSerialNumber, "textBoxSerialNumber");
            this.textBoxSerialNumber.Name = "textBoxSerialNumber";
            this.textBoxSerialNumber.ReadOnly = true;           
            this.textBoxSerialNumber.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormKeyDown);
            // 
            // buttonManualEmail
            // 
            resources.ApplyResources(this.buttonManualEmail, "buttonManualEmail");
            this.buttonManualEmail.Name = "buttonManualEmail";
            this.buttonManualEmail.Click += new System.EventHandler(this.ButtonManualEmailClick);
            this.buttonManualEmail.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormKeyDown);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormKeyDown);            // 
            // buttonManualURL
            // 
            resources.ApplyResources(this.buttonManualURL, "buttonManualURL");
            this.buttonManualURL.Name = "buttonManualURL";
            this.buttonManualURL.Click += new System.EventHandler(this.ButtonManualURLClick);
            this.buttonManualURL.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormKeyDown);
            // 
            // buttonAuthorize
            // 
            resources.ApplyResources(this.buttonAuthorize, "buttonAuthorize");
            this.buttonAuthorize.Name = "buttonAuthorize";
            this.buttonAuthorize.Click += new System.EventHandler(this.ButtonAuthClick);
            this.buttonAuthorize.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormKeyDown);
            // 
            // linkLabelManualEmail
            // 
            this.linkLabelManualEmail.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.linkLabelManualEmail, "linkLabelManualEmail");
            this.linkLabelManualEmail.Name = "linkLabelManualEmail";
            this.linkLabelManualEmail.TabStop = true;
            this.linkLabelManualEmail.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabelManualEmailLinkClicked);
            // 
            // linkLabelManualURL
            // 
            this.linkLabelManualURL.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.linkLabelManualURL, "linkLabelManualURL");
            this.linkLabelManualURL.Name = "linkLabelManualURL";
            this.linkLabelManualURL.TabStop = true;
            this.linkLabelManualURL.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabelManualUrlLinkClicked);
            // 
            // labelManualDesc
            // 
            resources.ApplyResources(this.labelManualDesc, "labelManualDesc");
            this.labelManualDesc.Name = "labelManualDesc";
            // 
            // progressBar
            // 
            resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.Maximum = 30;
            this.progressBar.Name = "progressBar";
            this.progressBar.Step = 1;
            // 
            // labelAuthorizationCode
            // 
            resources.ApplyResources(this.labelAuthorizationCode, "labelAuthorizationCode");
            this.labelAuthorizationCode.Name = "labelAuthorizationCode";
            // 
            // labelSecurityID
            // 
            resources.ApplyResources(this.labelSecurityID, "labelSecurityID");
            this.labelSecurityID.Name = "labelSecurityID";
            // 
            // labelProductKey
            // 
            resources.ApplyResources(this.labelProductKey, "labelProductKey");
            this.labelProductKey.Name = "labelProductKey";
            // 
            // labelSerialNumber
            // 
            resources.ApplyResources(this.labelSerialNumber, "labelSerialNumber");
            this.labelSerialNumber.Name = "labelSerialNumber";
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "txt";
            this.saveFileDialog.FileName = "ContactInfo.txt";
            resources.ApplyResources(this.saveFileDialog, "saveFileDialog");
            // 
            // timer
            // 
            this.timer.Tick += new System.EventHandler(this.TimerTick);
            // 
            // labelStatusMessage
            // 
            this.labelStatusMessage.ForeColor = System.Drawing.Color.Red;
            resources.ApplyResources(this.labelStatusMessage, "labelStatusMessage");
            this.labelStatusMessage.Name = "labelStatusMessage";
            // 
            // FormAuthManual2
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelStatusMessage);
            this.Controls.Add(this.buttonContactInfo);
            this.Controls.Add(this.buttonBack);
            this.Controls.Add(this.textBoxAuthCode);
            this.Controls.Add(this.textBoxSecurityID);
            this.Controls.Add(this.textBoxProductKey);
            this.Controls.Add(this.textBoxSerialNumber);
            this.Controls.Add(this.buttonManualEmail);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonManualURL);
            this.Controls.Add(this.buttonAuthorize);
            this.Controls.Add(this.linkLabelManualEmail);
            this.Controls.Add(this.linkLabelManualURL);
            this.Controls.Add(this.labelManualDesc);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.labelAuthorizationCode);
            this.Controls.Add(this.labelSecurityID);
            this.Controls.Add(this.labelProductKey);
            this.Controls.Add(this.labelSerialNumber);
            this.Controls.Add(this.panelLine);
            this.Controls.Add(this.panelIMageLogo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAuthManual2";
            this.ShowInTaskbar = false;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormKeyDown);
            this.panelIMageLogo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
