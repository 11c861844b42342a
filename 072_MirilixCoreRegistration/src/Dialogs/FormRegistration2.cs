/*
 * Shows a modal registration dialog. The dialog either returns at once or asks the user for a
 * seven-character serial number and a product key, then passes them to an IDataLicense to
 * register. ShowModal stores the license in m_dataLicense, fills the labels and boxes through
 * Display and then DisplaySerialNumber, and decides whether the form is shown at all. The Register
 * button, or Return in any input or button, runs buttonRegister_Click, which splits the key into a
 * five-character prefix and a dash-free remainder before calling RegisterKeys. After a failed
 * attempt with no specific error, StartInvalidTimer locks the inputs while timerInvalidDelay fills
 * the progress bar; only when it is full are the controls re-enabled and a warning shown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Core.Registration.Dependencies;
using Mirilix.Core.Registration.Properties;
using Mirilix.Core.Utilities.Brand;

namespace Mirilix.Core.Registration.Dialogs
{
    public class FormRegistration2 : RegistrationDialogs, IRegistrationDialog
    {
        // ------------------------------------------------------------
        #region Constants
        private const string CLASS_NAME = "Registration.FormReg2.";
        #endregion
        // ------------------------------------------------------------
        #region Data Members
        private IDataLicense        m_dataLicense;

        /// <summary>
        /// Full formatted product key captured by DisplaySerialNumber. When the key box still shows
        /// ProductKeyMask, the Register handler splits this value instead of the box text.
        /// </summary>
        private string      m_sStoredProduceCode;
        /// <summary>
        /// Copy of ShowModal's pForceDisplay. It makes the form appear even when more than seven
        /// trial uses remain.
        /// </summary>
        private bool        m_bForceDisplay;

        /// <summary>
        /// Holds the brand manager used to load the registration image resource
        /// </summary>
        private readonly IBrandManager _brand;
        #endregion
        // ------------------------------------------------------------
        #region Controls
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panelline;
        protected System.Windows.Forms.Label labelTrialLimit;
        protected System.Windows.Forms.Label labelSubTitle;
        protected System.Windows.Forms.Label labelVersion;
        protected PictureBox pictureBoxLogo;
        protected System.Windows.Forms.Label labelProduct;
        protected System.Windows.Forms.Panel panelIMageLogo;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.TextBox textBoxProductKey;
        private System.Windows.Forms.TextBox textBoxSerailNumber;
        private System.Windows.Forms.Label labelProductKey;
        private System.Windows.Forms.Label labelSerialNumber;
        private System.Windows.Forms.Label labelStatusMessage;
        private System.Windows.Forms.Label labelText;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonRegister;
        private System.Windows.Forms.Button buttonUseAsTrial;
        private System.Windows.Forms.Timer timerInvalidDelay;
        private System.Windows.Forms.LinkLabel linkLabelHelpRegister;
    #endregion
        // ------------------------------------------------------------
        #region Constructors
        public FormRegistration2(IRegistration registration, IBrandManager brand) : base(registration)
        {
            // The license stays null here so that nothing is dereferenced before ShowModal
            // supplies one.
            m_dataLicense   = null;

            InitializeComponent();

            // The brand is stored only after InitializeComponent. That order holds because _brand
            // is first read in Display, which runs only from ShowModal or the Register handler.
            _brand = brand;
        }
        #endregion

        // -------------------------------------------------------
        #region Properties

        public string ComputerName
        {
            get
            {
                // Read fresh from the environment on every call; nothing is cached.
                return System.Environment.MachineName;
            }
        }

        #endregion
        // -------------------------------------------------------
        #region Helpers

        protected void Display()
        {
            // The outer try catches everything from the second block onward. For example, a null
            // m_dataLicense throws at TrialRemainingUses and is only logged, which leaves the
            // remaining captions unset.
            try
            {
                IDataLicense dataLicense = m_dataLicense;

                // Product, brand and trial texts have their own try. A failure in one of them,
                // such as a missing logo, is logged and the captions, serial and key below are
                // still filled in.
                try
                {
                    labelProduct.Text       = ProductInformation.ProductName;

                    labelSubTitle.Text      = RegTrialSubtitle;
                    labelTrialLimit.Text    = GetTrialInfoDisplayMessage(dataLicense);
                    labelVersion.Text       = Resources.MsgVersion + " " + ProductInformation.ProductDisplayVersion;
                    // The brand object is cast straight to Image, so a brand value of any other
                    // type throws InvalidCastException here and is caught by the inner handler.
                    pictureBoxLogo.Image    = (System.Drawing.Image)_brand.RegistrationLogo;
                }
                catch (Exception e)
                {
                    _registration.Logger.Err(CLASS_NAME + "Display", null, e);
                }

                Text                        = Resources.StrDlgRegistrationTitle;
                labelStatusMessage.Text     = RegTrialSubtitle;
                // The trial button is enabled only while at least one trial use remains; zero or a
                // negative count disables it.
                buttonUseAsTrial.Enabled    = (dataLicense.TrialRemainingUses > 0);
                textBoxSerailNumber.Text    = dataLicense.SerialNumber;      
                // This puts the key in clear text. Only DisplaySerialNumber replaces it with the
                // mask, so a later call to Display alone leaves the full key visible.
                textBoxProductKey.Text      = dataLicense.ProductKeyFormatted;

                buttonUseAsTrial.Text               = this.TrialButtonString;
                linkLabelHelpRegister.Text          = Resources.StrRegLinkHelpRegistering;
                labelText.Text                      = Resources.MsgEnterSNToRegister;
                buttonRegister.Text                 = Resources.StrButtonRegister;
                buttonCancel.Text                   = Resources.MsgBtnCancel;
                labelSerialNumber.Text              = Resources.StrLabelSerialNumber;
                labelProductKey.Text                = Resources.StrLabelProductKey;

                // Runs last so the button measures the localized caption that was just assigned.
                SetupUISizeForLanguage();
            }
            catch(Exception e)
            {
                _registration.Logger.Err(CLASS_NAME + "Display", null, e);
            }
        }

        /// <summary>
        /// Widens buttonUseAsTrial to its preferred width and moves it left by the same amount so
        /// its right edge stays put. Example: width 100, preferred 130 and X 200 give width 130 and
        /// X 170, so the right edge stays at 300. A button that is already wide enough is left
        /// alone.
        /// </summary>
        private void SetupUISizeForLanguage()
        {
            if (buttonUseAsTrial.Width < buttonUseAsTrial.PreferredSize.Width)
            {
                Size buttonSize = buttonUseAsTrial.Size;
                Point buttonLocation = buttonUseAsTrial.Location;
                int widthDelta = buttonUseAsTrial.PreferredSize.Width - buttonSize.Width;
                buttonSize.Width = buttonUseAsTrial.PreferredSize.Width;
                buttonLocation.X -= widthDelta;
                buttonUseAsTrial.Size = buttonSize;
                buttonUseAsTrial.Location = buttonLocation;
            }
        }

        private void DisplaySerialNumber()
        {
            if(m_dataLicense != null)
            {
                string strSerial            = m_dataLicense.SerialNumber;
                m_sStoredProduceCode        = m_dataLicense.ProductKeyFormatted;

                textBoxSerailNumber.Text    = strSerial;

                // An empty or null stored key leaves whatever Display put in the box. Otherwise
                // the mask hides the real key, and buttonRegister_Click recognises the mask and
                // uses m_sStoredProduceCode.
                if (!string.IsNullOrEmpty(m_sStoredProduceCode))
                {
                    textBoxProductKey.Text  = ProductKeyMask;
                }
            }
        }
        #endregion
        // ------------------------------------------------------------
        #region Interfaces
        public  BBRegDialogResult       ShowModal(object pOwner, bool pStayOntop, bool pForceDisplay, IDataLicense pLicense)
        {
            BBRegDialogResult eRegResult;
            try
            {
                // One flag drives TopMost, ShowInTaskbar and MinimizeBox together, so a dialog
                // that stays on top is also minimizable and listed in the taskbar.
                TopMost = pStayOntop;
                ShowInTaskbar = pStayOntop;
                MinimizeBox = pStayOntop;
                m_bForceDisplay = pForceDisplay;
                m_dataLicense = pLicense;

                if (m_dataLicense != null)
                {
                    // Display runs before the registration test, so a license that is already
                    // registered is still rendered even though no dialog is shown.
                    Display();
                    // Registered is a string compared exactly with "True". The serial must also be
                    // longer than five characters with a digit at index 3; the length test guards
                    // the index. A serial of "12" or "ABCXYZ" fails this test and goes to the
                    // dialog path.
                    if(m_dataLicense.Registered == "True" &&
                       m_dataLicense.SerialNumber.Length > 5 && Char.IsDigit(m_dataLicense.SerialNumber[3]))
                    {
                        eRegResult = BBRegDialogResult.Retry;
                    }
                    else
                    {
                        // Runs after Display so the mask overwrites the clear key that Display
                        // wrote into the product key box.
                        DisplaySerialNumber();
                        BBRegDialogResult eResult = BBRegDialogResult.OK;
                        // Unless forced, the dialog appears only when seven or fewer trial uses
                        // remain. With 10 uses left ShowModal returns OK without showing anything;
                        // with 7 left the dialog opens.
                        if (m_bForceDisplay || m_dataLicense.TrialRemainingUses <= 7)
                        {
                            eResult = Util.ConvertToBB(ShowDialog(((System.Windows.Forms.IWin32Window)pOwner)));
                        }
                        eRegResult = eResult;
                    }
                }
                else
                {
                    // With no license there is nothing to register, so the user is warned and
                    // Cancel is returned without showing the form.
                    _registration.MsgBox(pOwner, Resources.WARN_PROC_LICENSE_FILE, IUIMsgBoxEnums.MSGBOX_BUTTONS.OK, IUIMsgBoxEnums.MSGBOX_ICON.WARNING, (int)IUIMsgBoxEnums.MsgBoxIDs.AccessLicense, true);
                    eRegResult = BBRegDialogResult.Cancel;
                }
            }
            catch (Exception e)
            {
                _registration.Logger.Err(CLASS_NAME + "ProcessShow", null, e);
                // Any exception ends in Abort, which lets callers tell a crash apart from the
                // user's Cancel.
                eRegResult = BBRegDialogResult.Abort;
            }

            return (eRegResult);
        }
        #endregion
        // ------------------------------------------------------------
        #region Events
        private void textBoxSerailNumber_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (e.KeyChar == 22 || e.KeyChar == 3 || e.KeyChar == 24)  // Crtl-V Ctrl-C Ctrl-X (Paste, Copy, Cut)
            {                               
                return;                     // Don't suppress character - we need them
            }

            // Only digits and Backspace (8) pass; everything else typed is swallowed. Pasted text
            // bypasses this event, so the trim and length checks in buttonRegister_Click still
            // matter.
            if (((e.KeyChar >= '0') && (e.KeyChar <= '9')) || (e.KeyChar == 8))
            {
                // digit or Backspace/Delete
                // do nothing
            }
            else
            {
                e.Handled = true;           // suppress character
            }
        }

        private void textBoxProductKey_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (e.KeyChar == 22 || e.KeyChar == 3 || e.KeyChar == 24)  // Crtl-V Ctrl-C Ctrl-X (Paste, Copy, Cut)
            {                               
                return;                     // Don't suppress character - we need them
            }

            // The letter O is rejected in both cases. Digits, other letters, '-', '*' and
            // Backspace pass. CharacterCasing.Upper on the box upper-cases the letters that are
            // accepted.
            if ((e.KeyChar == 'O') || (e.KeyChar == 'o'))
            {
                e.Handled = true;           // suppress character
            }
            else if (((e.KeyChar >= '0') && (e.KeyChar <= '9')) || ((e.KeyChar >= 'a') && (e.KeyChar <= 'z')) || 
                     ((e.KeyChar >= 'A') && (e.KeyChar <= 'Z')) || (e.KeyChar == '-') || (e.KeyChar == 8) || (e.KeyChar == '*'))
            {
              // digit or Backspace/Delete
              // do nothing
            }
            else
            {
              e.Handled = true;              // suppress character
            }
        }

        /// <summary>
        /// Starts the lockout that follows an invalid entry. Every input is disabled and the bar is
        /// reset to Minimum before the timer starts, and timerInvalidDelay_Tick undoes all of it
        /// when the bar is full.
        /// </summary>
        private void StartInvalidTimer()
        {
            textBoxSerailNumber.Enabled = false;
            textBoxProductKey.Enabled   = false;
            buttonRegister.Enabled      = false;
            buttonUseAsTrial.Enabled    = false;
            buttonCancel.Enabled        = false;
            progressBar.Value           = progressBar.Minimum;
            progressBar.Visible         = true;
            timerInvalidDelay.Enabled   = true;
        }

        private void buttonRegister_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (m_dataLicense != null)
                {
                    // Clearing first makes LastErrorCode describe only this attempt when it is
                    // read on failure.
                    m_dataLicense.ClearErrorCode();       // Clear out previous errors 

                    // The trimmed text is written back into the boxes, so the length checks and
                    // the key split below work on what the user now sees.
                    textBoxSerailNumber.Text    = textBoxSerailNumber.Text.Trim();
                    textBoxProductKey.Text      = textBoxProductKey.Text.Trim();

                    // The serial must be exactly 7 characters and the key 12 or 13. Any other
                    // length goes straight to the lockout without calling RegisterKeys. The masked
                    // text is checked too, so the mask must itself be 12 or 13 characters long to
                    // reach the stored-key branch.
                    if (textBoxSerailNumber.Text.Length != 7 || 
                        textBoxProductKey.Text.Length < 12   || 
                        textBoxProductKey.Text.Length > 13)
                    {
                        StartInvalidTimer();
                        return;
                    }

                    string productKeyPrefix;
                    string productKey;

                    // only if you are re-using the previous key should we match the key against the string.
                    // If the key is intentionally re-entered then you should have it's full content to match against.

                    if (textBoxProductKey.Text == ProductKeyMask)   // We need to check stored version - Can't compare masked version
                    {
                        // Same split as below, applied to the stored key. A stored key shorter
                        // than five characters makes Substring throw, and the outer catch logs it.
                        productKeyPrefix    = m_sStoredProduceCode.Substring(0, 5).ToUpper();
                        productKey          = m_sStoredProduceCode.Substring(5).Replace("-", "").ToUpper();     
                    }
                    else
                    {
                        // The first five characters become the prefix and the rest loses its
                        // dashes; both are upper-cased. Example: "ABCDE-FGHJKLM" gives prefix
                        // "ABCDE" and key "FGHJKLM".
                        productKeyPrefix    = textBoxProductKey.Text.Substring(0, 5).ToUpper();
                        productKey          = textBoxProductKey.Text.Substring(5).Replace("-", "").ToUpper();    
                    }

                    // The license type passed in is derived from the trimmed serial by the
                    // registration model.
                    if (m_dataLicense.RegisterKeys(textBoxSerailNumber.Text, productKeyPrefix, productKey, _registration.Model.GetLicenseTypeFromSerial(textBoxSerailNumber.Text)))
                    {
                        if (m_dataLicense.Registered == "True")
                        {
                            // Setting DialogResult on a modal form closes it; ShowModal then
                            // converts Retry through Util.ConvertToBB.
                            DialogResult = DialogResult.Retry;
                        }
                        else
                        {
                            // Keys were accepted but the license still is not Registered, so the
                            // form is refreshed in place and stays open.
                            Display();
                        }
                    }
                    else
                    {
                        List<ProductCodeEnum> productCodeList = new List<ProductCodeEnum>();
                        // The error from the first attempt is captured before the second
                        // RegisterKeys call can change LastErrorCode.
                        DataLicenseErrorCodes errorCode = m_dataLicense.LastErrorCode;

                        IDataLicense dataLicense = m_dataLicense;
                        _registration.Logger.Log("Attempting to register secondary license : " + ProductInformation.ProductName);

                            // Second attempt with the same serial, prefix and key. Success here
                            // either closes the form with Retry or refreshes it, and returns
                            // before the error handling.
                            if (dataLicense.RegisterKeys(textBoxSerailNumber.Text, productKeyPrefix, productKey, _registration.Model.GetLicenseTypeFromSerial(textBoxSerailNumber.Text)))
                        {
                            if (dataLicense.Registered == "True")
                            {
                                DialogResult = DialogResult.Retry;
                                _registration.Logger.Log("Registered secondary license : " + ProductInformation.ProductName);
                                return;
                            }
                            Display();
                                return;
                            }
                        else
                        {
                            if (errorCode != DataLicenseErrorCodes.NoError)
                                errorCode = dataLicense.LastErrorCode;
                            // The failed license's ProductCode is passed to CheckOtherProductCodes
                            // below.
                            productCodeList.Add(dataLicense.ProductCode);
                        }						

                        // invalid regestary user privileges
                        if (errorCode == DataLicenseErrorCodes.InvalidRegUserPrivileges)
                        {
                            _registration.MsgBox(this, Resources.ERR_USER_PRIVILEGES, IUIMsgBoxEnums.MSGBOX_BUTTONS.OK, IUIMsgBoxEnums.MSGBOX_ICON.ERROR, (int)IUIMsgBoxEnums.MsgBoxIDs.AccessLicense, true);
                        }
                        // Invalid License Version
                        else if (errorCode == DataLicenseErrorCodes.InvalidLicenseVersion)
                        {
                            _registration.MsgBox(this, Resources.ERR_INVALID_VERSION, IUIMsgBoxEnums.MSGBOX_BUTTONS.OK, IUIMsgBoxEnums.MSGBOX_ICON.ERROR, (int)IUIMsgBoxEnums.MsgBoxIDs.AccessLicense, true);
                        }
                        // productCode generated from the wrong product
                        else if (m_dataLicense.CheckOtherProductCodes(textBoxSerailNumber.Text, productKeyPrefix, productKey, productCodeList))
                        {
                            _registration.MsgBox(this, Resources.ERR_INVALID_PRODUCT_CODE, IUIMsgBoxEnums.MSGBOX_BUTTONS.OK, IUIMsgBoxEnums.MSGBOX_ICON.ERROR, (int)IUIMsgBoxEnums.MsgBoxIDs.AccessLicense, true);
                        }
                        // Generic failed registration error (User does not have a valid license for any of our products, license is not valid, serial number is not valid)
                        else
                        {
                            // Unclassified failures get the timed lockout, and the warning appears
                            // when the progress bar is full.
                            StartInvalidTimer();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _registration.Logger.Err(CLASS_NAME + "buttonRegister_Click", null, ex);
            }
        }

        private void timerInvalidDelay_Tick(object sender, System.EventArgs e)
        {
            // Adds one per tick. With Maximum 30 and the Timer's default 100 ms Interval, it takes
            // 30 increments plus one final tick, about 3.1 seconds, before the controls come back.
            if (progressBar.Value < progressBar.Maximum)
            {
                progressBar.Value += 1;
            }
            else
            {
                // Stopping the timer first keeps further ticks from firing while the modal warning
                // below is open.
                timerInvalidDelay.Enabled       = false;
                progressBar.Visible             = false;
                progressBar.Value               = progressBar.Minimum;
                textBoxSerailNumber.Enabled     = true;
                textBoxProductKey.Enabled       = true;
                buttonRegister.Enabled          = true;
                // Same rule as in Display: the trial button returns only if uses remain.
                buttonUseAsTrial.Enabled        = (m_dataLicense.TrialRemainingUses > 0);
                buttonCancel.Enabled            = true;
                labelStatusMessage.Text         = RegTrialSubtitle;
                _registration.MsgBox(this, Resources.WARN_INVALID_REGISTRATION, IUIMsgBoxEnums.MSGBOX_BUTTONS.OK, IUIMsgBoxEnums.MSGBOX_ICON.WARNING, (int)IUIMsgBoxEnums.MsgBoxIDs.AccessLicense, true);
            }
        }

        /// <summary>
        /// Attached to both text boxes and all three buttons. Escape closes the form with Cancel,
        /// and Return runs the Register handler directly, even when focus is on the Cancel or trial
        /// button.
        /// </summary>
        private void FormRegistration_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
            }

			if (e.KeyCode == System.Windows.Forms.Keys.Return)
            {
                this.buttonRegister_Click(sender, e);
            }
        }

        private void pictureBoxLogo_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Wired to both the logo and its surrounding panel. The company URL from resources
                // is passed as the file name to start, and any failure is logged rather than
                // shown.
                Process process = new Process();
                process.StartInfo.FileName = Resources.CompanyURL;
                process.Start();
            }
            catch (Exception ex)
            {
                _registration.Logger.Err(CLASS_NAME + "pictureBoxLogo_Click", null, ex);
            }
        }

        private void linkLabelHelpRegister_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // The link is marked visited before the page is started. Nothing here catches a
            // failure to start the support page.
            linkLabelHelpRegister.LinkVisited = true;
            Process.Start(Resources.StrLinkSupportLicensePage);
        }
        #endregion
        // ------------------------------------------------------------
        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container owns timerInvalidDelay, which was created with it, so
            // disposing the container also stops and releases the timer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof (FormRegistration2));
            this.panelline = new System.Windows.Forms.Panel();
            this.labelTrialLimit = new System.Windows.Forms.Label();
            this.labelSubTitle = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
            this.labelProduct = new System.Windows.Forms.Label();
            this.panelIMageLogo = new System.Windows.Forms.Panel();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.textBoxProductKey = new System.Windows.Forms.TextBox();
            this.textBoxSerailNumber = new System.Windows.Forms.TextBox();
            this.labelProductKey = new System.Windows.Forms.Label();
            this.labelSerialNumber = new System.Windows.Forms.Label();
            this.labelStatusMessage = new System.Windows.Forms.Label();
            this.labelText = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonRegister = new System.Windows.Forms.Button();
            this.buttonUseAsTrial = new System.Windows.Forms.Button();
            this.timerInvalidDelay = new System.Windows.Forms.Timer(this.components);
            this.linkLabelHelpRegister = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
            this.panelIMageLogo.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelline
            // 
            this.panelline.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panelline, "panelline");
            this.panelline.Name = "panelline";
            // 
            // labelTrialLimit
            // 
            resources.ApplyResources(this.labelTrialLimit, "labelTrialLimit");
            this.labelTrialLimit.Name = "labelTrialLimit";
            // 
            // labelSubTitle
            // 
            this.labelSubTitle.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.labelSubTitle, "labelSubTitle");
            this.labelSubTitle.Name = "labelSubTitle";
            // 
            // labelVersion
            // 
            resources.ApplyResources(this.labelVersion, "labelVersion");
            this.labelVersion.Name = "labelVersion";
            // 
            // pictureBoxLogo
            // 
            this.pictureBoxLogo.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.pictureBoxLogo, "pictureBoxLogo");
            this.pictureBoxLogo.Name = "pictureBoxLogo";
            this.pictureBoxLogo.TabStop = false;
            this.pictureBoxLogo.Click += new System.EventHandler(this.pictureBoxLogo_Click);
            // 
            // labelProduct
            // 
            resources.ApplyResources(this.labelProduct, "labelProduct");
            this.labelProduct.Name = "labelProduct";
            // 
            // panelIMageLogo
            // 
            this.panelIMageLogo.BackColor = System.Drawing.Color.White;
            this.panelIMageLogo.Controls.Add(this.pictureBoxLogo);
            this.panelIMageLogo.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.panelIMageLogo, "panelIMageLogo");
            this.panelIMageLogo.Name = "panelIMageLogo";
            this.panelIMageLogo.Click += new System.EventHandler(this.pictureBoxLogo_Click);
            // 
            // progressBar
            // 
            resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.Maximum = 30;
            this.progressBar.Name = "progressBar";
            this.progressBar.Step = 1;
            // 
            // textBoxProductKey
            // 
            this.textBoxProductKey.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            resources.ApplyResources(this.textBoxProductKey, "textBoxProductKey");
            this.textBoxProductKey.Name = "textBoxProductKey";
            this.textBoxProductKey.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormRegistration_KeyDown);
            this.textBoxProductKey.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxProductKey_KeyPress);
            // 
            // textBoxSerailNumber
            // 
            resources.ApplyResources(this.textBoxSerailNumber, "textBoxSerailNumber");
            this.textBoxSerailNumber.Name = "textBoxSerailNumber";
            this.textBoxSerailNumber.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormRegistration_KeyDown);
            this.textBoxSerailNumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxSerailNumber_KeyPress);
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
            // labelStatusMessage
            // 
            this.labelStatusMessage.ForeColor = System.Drawing.Color.Red;
            resources.ApplyResources(this.labelStatusMessage, "labelStatusMessage");
            this.labelStatusMessage.Name = "labelStatusMessage";
            // 
            // labelText
            // 
            resources.ApplyResources(this.labelText, "labelText");
            this.labelText.Name = "labelText";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormRegistration_KeyDown);
            // 
            // buttonRegister
            // 
            resources.ApplyResources(this.buttonRegister, "buttonRegister");
            this.buttonRegister.Name = "buttonRegister";
            this.buttonRegister.Click += new System.EventHandler(this.buttonRegister_Click);
            this.buttonRegister.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormRegistration_KeyDown);
            // 
            // buttonUseAsTrial
            // 
            this.buttonUseAsTrial.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.buttonUseAsTrial, "buttonUseAsTrial");
            this.buttonUseAsTrial.Name = "buttonUseAsTrial";
            this.buttonUseAsTrial.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormRegistration_KeyDown);
            // 
            // timerInvalidDelay
            // 
            this.timerInvalidDelay.Tick += new System.EventHandler(this.timerInvalidDelay_Tick);
            // 
            // linkLabelHelpRegister
            // 
            resources.ApplyResources(this.linkLabelHelpRegister, "linkLabelHelpRegister");
            this.linkLabelHelpRegister.Name = "linkLabelHelpRegister";
            this.linkLabelHelpRegister.TabStop = true;
            this.linkLabelHelpRegister.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelHelpRegister_LinkClicked);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.linkLabelHelpRegister);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.textBoxProductKey);
            this.Controls.Add(this.textBoxSerailNumber);
            this.Controls.Add(this.labelProductKey);
            this.Controls.Add(this.labelSerialNumber);
            this.Controls.Add(this.labelStatusMessage);
            this.Controls.Add(this.labelText);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonRegister);
            this.Controls.Add(this.buttonUseAsTrial);
            this.Controls.Add(this.panelline);
            this.Controls.Add(this.labelTrialLimit);
            this.Controls.Add(this.labelSubTitle);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.labelProduct);
            this.Controls.Add(this.panelIMageLogo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormRegistration2";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
            this.panelIMageLogo.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
