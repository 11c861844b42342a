/*
 * Runs the product registration dialog. ShowModal fills the form from the primary license and
 * returns Retry at once when that license is already registered. Otherwise it opens the dialog
 * only when the license's DisplayTrial allows it. The Register button checks the serial number and
 * product key, tries them on the primary license and then on each other license in the list. It
 * ends with Retry on a registration, a refreshed display, an error message, or a timed
 * progress-bar pause followed by a warning. KeyPress filters limit what can be typed, and Esc and
 * Enter map to Cancel and Register.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Mirilix.Core.Registration;
using Mirilix.Core.Registration.Dependencies;
using Mirilix.Core.Utilities.Dependencies;
using IWindow = Mirilix.Core.Utilities.GUI.IWindow;


namespace Mirilix.Windows.Registration
{
    public partial class FormRegistration2 : Form, IRegistrationDialog
    {
        /// <summary>
        /// Candidate licenses tried in turn by Register; it must be set before Display or ShowModal
        /// run, since Display reads its Count.
        /// </summary>
        List<IDataLicense> licenses;
        IDataLicense license;
        /// <summary>
        /// Index in licenses of the license treated as primary; the secondary loop in Register
        /// skips it and moves it to a secondary license that registers. It starts at 0.
        /// </summary>
        int primaryIndex;
        /// <summary>
        /// The real product key found by FindPrimaryKeys; while the key box shows the mask,
        /// Register splits this value instead of the box text.
        /// </summary>
        string productKey;
        /// <summary>
        /// Handed to DisplayTrial by ShowModal when deciding whether to open the dialog.
        /// </summary>
        bool forceDisplay;

         #region Constructor related

        public FormRegistration2()
        {
            license = null;
            InitializeComponent(); // Process Windows Designer portion of construction
            textBoxComputerName.Text = System.Environment.MachineName;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Holds the machine name, which the constructor and every Display call write back into the
        /// box.
        /// </summary>
        public string ComputerName
        {
            get { return textBoxComputerName.Text; }
        }

        /// <summary>
        /// An index outside the list, such as the -1 that ShowModal passes, falls back to the
        /// primary license. It overwrites the serial and key boxes with the chosen license's
        /// values, so the mask only appears if FindPrimaryKeys runs afterwards.
        /// </summary>
        protected void Display(int pIndex)
        {
            try
            {
                IDataLicense tempLicense = license;
                if (pIndex >= 0 && pIndex < licenses.Count)
                {
                    tempLicense = licenses[pIndex];
                }
                try
                {
                    labelProduct.Text = tempLicense.ProductName;
                    labelSubTitle.Text = tempLicense.TrialSubtitle;
                    labelTrialLimit.Text = tempLicense.InfoFormated.Replace(@"\r\n", "\r\n");
                    labelVersion.Text = Strings.MsgVersion + " "+ tempLicense.VersionNumberStringFormated;
                    pictureBoxLogo.Image = Utilities.Brand.BrandManager.RegistrationLogo;
                }
                catch (Exception ex)
                {
                    RegistrationCoreVM.log.Err("Registration.FormReg2.Display", null, ex);
                }
                this.Text = string.Format(Strings.StrRegDialogTitleFormat, Utilities.Brand.BrandManager.CompanyNameShort, Strings.MsgRegistration); // Set the title
                labelStatusMessage.Text = tempLicense.TrialMessage; // Update Status Message
                // A license with 0 remaining uses leaves the trial button disabled.
                this.buttonUseAsTrial.Enabled = (tempLicense.TrialRemainingUses > 0);
                textBoxSerailNumber.Text = tempLicense.SerialNumber; // Keep the text boxes in sync
                textBoxProductKey.Text = tempLicense.ProductKeyFormatted;
                textBoxComputerName.Text = System.Environment.MachineName;
            }
            catch (Exception ex)
            {
                RegistrationCoreVM.log.Err("Registration.FormReg2.Display", null, ex);
            }
        }

        /// <summary>
        /// Uses the primary license's serial and key when its serial is set. Otherwise it takes the
        /// first license in the list with a serial and uses that license's key, even if the key is
        /// empty. Nothing happens without a primary license.
        /// </summary>
        private void FindPrimaryKeys()
        {
            // Always display the first device if it has a key, else search for the first license in the list which has a key.
            if (license != null)
            {
                string serial = license.SerialNumber;
                productKey = license.ProductKeyFormatted;
                if (String.IsNullOrEmpty(serial))
                {
                    foreach (IDataLicense lic in licenses)
                    {
                        if (!string.IsNullOrEmpty( lic.SerialNumber))
                        {
                            serial = lic.SerialNumber;
                            productKey = lic.ProductKeyFormatted;
                            break;
                        }
                    }
                }
                this.textBoxSerailNumber.Text = serial;
                // The box shows the mask instead of the key itself, which stays in productKey for
                // Register; with an empty key the box keeps whatever Display wrote.
                if (! String.IsNullOrEmpty(productKey))
                {
                    this.textBoxProductKey.Text = Strings.ProductKeyMask;
                }
            }
        }

       #endregion

        #region IRegistrationDialog Members

        public List<IDataLicense> Licenses
        {
            set { licenses = value; }
        }

        public int PrimaryIndex
        {
            get { return primaryIndex; }
            set { primaryIndex = value; }
        }

        /// <summary>
        /// Display runs before FindPrimaryKeys so that the mask replaces the plain key Display
        /// wrote. An already registered license returns Retry without the dialog ever showing. Any
        /// exception is logged and Cancel is returned.
        /// </summary>
        public  BBDialogResult ShowModal(IWindow pOwner)
        {
            try
            {
                // Update with the license
                if (license != null )
                {
                    Display(-1);
                    if (license.Registered == "True")
                    {
                        license.CurrentScreen = DataLicenseScreens.License;
                        return BBDialogResult.Retry;
                    }
                    FindPrimaryKeys();
                    // Stays OK when DisplayTrial declines, so the caller proceeds with no dialog
                    // shown. Otherwise the result comes from Use as trial (OK), Cancel or Esc
                    // (Cancel), or a successful registration (Retry).
                    BBDialogResult userResult = BBDialogResult.OK; // Assume OK
                    // We must Check trial first since we want first access.
                    if (license.DisplayTrial(forceDisplay))
                    {
                        // Return either OK or Cancel
                        userResult = Util.ToBBDialogResult( this.ShowDialog((IWin32Window)pOwner));
                    }
                    return userResult;
                }
                else
                {
                    RegistrationCoreVM.MsgBox(pOwner, "WARN_PROC_LICENSE_FILE", "", true);
                    return BBDialogResult.Ignore;
                }
            }
            catch(Exception ex)
            {
                 RegistrationCoreVM.log.Err("Registration.FormReg2.ProcessShow", null, ex);
            }
            return BBDialogResult.Cancel;
        }

        #endregion

        #region KeyPress Methods

        /// <summary>Only allows digits for the serial number</summary>
        private void textBoxComputerName_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The designer wires this filter to the serial-number box. The early return leaves the
            // paste, copy and cut control characters unhandled so they still work, which means
            // pasted text is not filtered here.
            if (e.KeyChar == 22 || e.KeyChar == 3 || e.KeyChar == 24) return; 
            // ctrlV ctrlC CtrlX and backspace depricated since textbox could keep focus
            if (e.KeyChar < '0' || e.KeyChar > '9')
            {
                if (e.KeyChar != 8) // except back key
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>Only allows key indicated keys</summary>
        private void textBoxProductKeyKeyPress(object sender, KeyPressEventArgs e)
        {
            // As in the serial box, paste, copy and cut pass through unfiltered.
            if (e.KeyChar == 22 || e.KeyChar == 3 || e.KeyChar == 24) return; 
            // ctrlV ctrlC CtrlX and backspace depricated since textbox could keep focus
            if (e.KeyChar == 'O' || e.KeyChar == 'o')
            {
                // O and o are refused before the letter ranges below could accept them.
                e.Handled = true;
                return;
            }
            // A character is blocked only when it is not a digit, not a lowercase or uppercase
            // letter, and not '-', '*' or backspace; the box's upper-case setting then shows
            // accepted letters in capitals.
            if (e.KeyChar < '0' || e.KeyChar > '9')
            {
                if (e.KeyChar < 'a' || e.KeyChar > 'z')
                {
                    if (e.KeyChar < 'A' || e.KeyChar > 'Z')
                    {
                        if (e.KeyChar != '-' && e.KeyChar != 8 && e.KeyChar!='*') // except back and -
                        {
                            e.Handled = true;
                        }
                    }
                }
               
            }
        }
        #endregion

        #region Registration Related Functions

        /// <summary>
        /// Every rejected attempt ends here: all inputs and buttons are locked and the timer
        /// starts. timerRegistrationTimer_Tick undoes this and shows the warning, so the user must
        /// wait before trying again.
        /// </summary>
        private void buttonRegister_RegistrationInProgress()
        {
            // We are checking the license
            // Disable the form
            textBoxComputerName.Enabled = false;
            textBoxSerailNumber.Enabled = false;
            textBoxProductKey.Enabled = false;
            buttonRegister.Enabled = false;
            buttonUseAsTrial.Enabled = false;
            buttonCancel.Enabled = false;
            progressBar.Value = progressBar.Minimum;
            progressBar.Visible = true;
            timerRegistrationTimer.Enabled = true;
        }

        /// <summary>
        /// The progress bar runs from its default Minimum of 0 to Maximum 30, one step per tick.
        /// The designer sets no interval, so the Timer's default 100 ms gives about 3 seconds
        /// before control returns.
        /// </summary>
        private void timerRegistrationTimer_Tick(object sender, EventArgs e)
        {
            // Update the progress bar
            if (progressBar.Value < progressBar.Maximum)
            {
                progressBar.Value = progressBar.Value + 1;
            }
            else
            {
                timerRegistrationTimer.Enabled = false;
                progressBar.Visible = false;
                progressBar.Value = progressBar.Minimum; // Insure that we don't end up in a weird state with the next opporunity
                // Put things back in control
                textBoxComputerName.Enabled = true;
                textBoxSerailNumber.Enabled = true;
                textBoxProductKey.Enabled = true;
                buttonRegister.Enabled = true;
                // The trial button gets its state back from the remaining uses instead of simply
                // being enabled.
                buttonUseAsTrial.Enabled = license.TrialRemainingUses>0;
                buttonCancel.Enabled = true;
                // Update status message
                labelStatusMessage.Text = license.TrialMessage;
                // Display a message
                RegistrationCoreVM.MsgBox(new Mirilix.Core.Utilities.WinWrapper(Handle), "WARN_INVALID_REGISTRATION", "", true);
            }
        }

        /// <summary> If Register send callback to the client. If use as trial just close the form. </summary>
        private void buttonRegister_Click(object sender, EventArgs e)
        {
            // Clears every license's error message first, so any ErrorMessage read later comes
            // only from this attempt.
            try
            {
                if (license != null)
                {
                    foreach (IDataLicense lic in licenses)
                    {
                        lic.ErrorMessageClear();
                    }
                    textBoxSerailNumber.Text = textBoxSerailNumber.Text.Trim();
                    textBoxProductKey.Text = textBoxProductKey.Text.Trim();
                    // The serial must be exactly 7 characters after trimming and the key 12 or 13;
                    // anything else goes to the timed pause and warning without any license being
                    // asked.
                    if (textBoxSerailNumber.Text.Length != 7 ||
                        textBoxProductKey.Text.Length < 12 ||
                        textBoxProductKey.Text.Length > 13)
                    {
                        buttonRegister_RegistrationInProgress();
                        return;
                    }
                    string productKey1;
                    string productKey2;
                    // The mask in the box means the stored key was kept. Either key text is split
                    // the same way: "ABCDE-FGH-IJK" gives "ABCDE" and "FGHIJK", and the
                    // 12-character "ABCDE-FGHIJK" gives the same two parts.
                    if (textBoxProductKey.Text == Strings.ProductKeyMask)
                    {
                        productKey1 = productKey.Substring(0, 5).ToUpper();
                        productKey2 = productKey.Substring(5).Replace("-", "").ToUpper();
                    }
                    else
                    {
                        productKey1 = textBoxProductKey.Text.Substring(0, 5).ToUpper();
                        productKey2 = textBoxProductKey.Text.Substring(5).Replace("-", "").ToUpper();
                    }
                    // First
                    if (license.RegisterKeys(textBoxSerailNumber.Text, productKey1, productKey2))
                    {
                        // RegisterKeys succeeded but Registered is not "True": the dialog stays
                        // open and shows the primary license again.
                        if (license.Registered == "True")
                        {
                            license.CurrentScreen = DataLicenseScreens.License;
                            this.DialogResult = DialogResult.Retry;
                        }
                        else
                        {
                            Display(-1);
                        }
                    }
                    else
                    {
                        // The primary license refused the keys, so every other license gets the
                        // same keys. With the one-item list from ShowModal(object, ...) and
                        // primaryIndex 0, this loop tries nothing.
                        List<ProductCodeEnum> validProducts = new List<ProductCodeEnum>();
                        string sReason = license.ErrorMessage;
                        for (int i = 0; i < licenses.Count; i++)
                        {
                            if (i != primaryIndex)
                            {
                                IDataLicense otherLicensePossibility = licenses[i];
                                RegistrationCoreVM.log.Log("Attempting to register secondary license : " + otherLicensePossibility.ProductName);
                                if (otherLicensePossibility.RegisterKeys(textBoxSerailNumber.Text, productKey1, productKey2))
                                {
                                    // By contract, if it succeeded to Register, then it is Registered.
                                    if (otherLicensePossibility.Registered == "True")
                                    {
                                        otherLicensePossibility.CurrentScreen = DataLicenseScreens.License;
                                        this.DialogResult = DialogResult.Retry;
                                        // Records which license registered, so a caller reading
                                        // PrimaryIndex afterwards gets that one.
                                        primaryIndex = i;
                                        RegistrationCoreVM.log.Log("Registered secondary license : " + otherLicensePossibility.ProductName);
                                        return;
                                    }
                                    else
                                    {
                                        // Returns with the dialog still open, now showing that
                                        // license's details.
                                        Display(i);
                                        return; // We registered start the app
                                    }
                                }
                                else
                                {
                                    // The last non-empty error from a secondary license replaces
                                    // the primary's reason. Each refusing product code is gathered
                                    // for CheckOtherProductCodes.
                                    if (!String.IsNullOrEmpty(otherLicensePossibility.ErrorMessage)) sReason = otherLicensePossibility.ErrorMessage;
                                    validProducts.Add(otherLicensePossibility.ProductCode);
                                }
                            }
                        }

                        // A privilege error gets its own message. If CheckOtherProductCodes
                        // accepts the keys against the gathered codes, an invalid-product-code
                        // message is shown; otherwise the user gets the timed pause and warning.
                        if (sReason == Strings.RegErrorPrivileges )
                        {
                            RegistrationCoreVM.MsgBox(new Mirilix.Core.Utilities.WinWrapper(Handle), "ERR_USER_PRIVILEGES", "", true);
                        }
                        else if (sReason == Strings.RegErrorPrivileges)
                        {
                            RegistrationCoreVM.MsgBox(new Mirilix.Core.Utilities.WinWrapper(Handle), "ERR_INVALID_VERSION", "", true);
                        }
                        else if (license.CheckOtherProductCodes(textBoxSerailNumber.Text, productKey1, productKey2, validProducts))
                        {
                            RegistrationCoreVM.MsgBox(new Mirilix.Core.Utilities.WinWrapper(Handle), "ERR_INVALID_PRODUCT_CODE", "", true);
                        }
                        else
                        {
                            buttonRegister_RegistrationInProgress();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RegistrationCoreVM.log.Err("Registration.FormReg2.buttonRegister_Click", null, ex);
            }
        }

        #endregion

        /// <summary>checks for ESC or ENTER keys</summary>
        private void FormRegistration2_KeyDown(object sender, KeyEventArgs e)
        {
            // Wired to the three text boxes and all three buttons, so Enter on any of them runs
            // Register, even with Use as trial or Cancel focused.
            if (e.KeyCode == Keys.Escape)
            {
                this.DialogResult = DialogResult.Cancel;
            }
            if (e.KeyCode == Keys.Enter)
            {
                buttonRegister_Click(sender, e);
            }
        }

        // Opens the company web site
        private void pictureBoxLogo_Click(object sender, EventArgs e)
        {
            // Wired to the picture box and its panel. It starts a process with license.CompanyURL
            // as the file name, and any failure is only logged.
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
                RegistrationCoreVM.log.Err("Registration.FormReg2.pictureBoxLogo_Click", null, ex);
            }
        }
 
        #region IRegistrationDialog Members

        /// <summary>
        /// Licenses becomes a one-item list holding pLicense. An owner that is not an IWindow
        /// arrives as null, and the result is cast to BBRegDialogResult by its numeric value.
        /// </summary>
        public BBRegDialogResult ShowModal(object pOwner, bool pStayOntop, bool pForceDisplay, IDataLicense pLicense)
        {
            StayOnTop = pStayOntop;
            ForceDisplay = pForceDisplay;
            License = pLicense;
            Licenses = new List<IDataLicense> { pLicense };
            return (BBRegDialogResult)ShowModal(pOwner as IWindow);
        }

        /// <summary>Always will display even if truel and registered are false</summary>
        public bool ForceDisplay
        {
            set { forceDisplay = value; }
        }
        /// <summary>Settor for license and license key</summary>
        public IDataLicense License
        {
            set { license = value; }
            get { return license; }
        }

        #endregion

        #region IWindow Members

        /// <summary>
        /// Write-only: one flag drives TopMost, taskbar presence and the minimize box together; the
        /// designer starts all three off.
        /// </summary>
        public bool StayOnTop
        {
            set
            {
                this.TopMost = value;
                this.ShowInTaskbar = value;
                this.MinimizeBox = value;
            }
        }

        #endregion
    }
}
