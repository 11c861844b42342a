/*
 * A Windows Forms dialog for authorizing a license by hand when it can't be done automatically.
 * ShowModal stores the license object and registration URL, checks that the license is registered
 * with a plausible serial number, fills the form through Display, and shows it modally. An already
 * authorized license returns Retry without the dialog being shown. From the dialog the user can
 * open the registration web page or an email draft that carries the serial number, product key and
 * computer ID, then enter the returned code, which buttonAuthorize_Click normalizes and passes to
 * the license object. A code that is rejected disables the buttons and starts a timer that steps a
 * progress bar, then re-enables the buttons and shows a warning.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Registration.Dependencies;
using Mirilix.Core.Registration.Properties;
using Mirilix.Core.Utilities.Brand;


namespace Mirilix.Core.Registration.Dialogs
{

    public class FormAuthManual2 : RegistrationDialogs, IAuthorizationDialog
    {
        #region Class level Constants, Variables, Structures and Enumerations

        /// <summary>
        /// Prefixed to the method name in every logger call, so log entries read as this prefix
        /// plus the method.
        /// </summary>
        private const string CLASS_NAME = "Registration.FormAuthManual.";
        /// <summary>
        /// Set only by ShowModal; Display, the launch helpers and the authorize handler all read
        /// it, so they assume ShowModal ran first.
        /// </summary>
        private IDataLicense m_dataLicense;
        private readonly IBrandManager _brand;
        /// <summary>
        /// Empty until ShowModal; it is the base of the web link built by GotoManualURL and is
        /// trimmed for display by Display.
        /// </summary>
        private string _registrationURL = "";

        #endregion  // Class level Constants, Variables, Structures and Enumerations

        #region Constructor

        /// <summary>
        /// Class construction
        /// </summary>
        /// <param name="registration">The registration object to use</param>
        /// <param name="brand">The brand object to use</param>
        public FormAuthManual2(IRegistration registration, IBrandManager brand) : base(registration)
        {
            _brand = brand;
            m_dataLicense = null;  // set after construction

            InitializeComponent();
        }

        #endregion // Constructor

        #region Event Handlers

        /// <summary>
        /// Logo was clicked, launch web
        /// </summary>
        private void pictureBoxLogo_Click(object sender, EventArgs e)
        {
            try
            {
                Process proc = new Process();
                proc.StartInfo.FileName = Resources.CompanyURL;
                proc.Start();
            }
            catch (Exception v)
            {
                _registration.Logger.Err(CLASS_NAME + "pictureBoxLogo_Click", null, v);
            }

        }

        #endregion  // Event Handlers

        #region Local Methods

        /// <summary>
        /// Display all of the items on the form
        /// </summary>
        private void Display()
        {
            try
            {
                string RegURL;
                int pos;

                // Kept in its own try so that a missing or non-image brand logo is logged without
                // stopping the rest of the form from being filled.
                try { pictureBoxLogo.Image = (Image)_brand.RegistrationLogo; }
                catch (Exception v)
                {
                    _registration.Logger.Err(CLASS_NAME + "Display", null, v);
                }

                // Set up labeling and data based on our variables
                buttonManualURL.Enabled = true;
                // Re-enables the web and email controls, which GotoManualURL and GotoManualEmail
                // disable when their launch throws, so each redisplay gives them another chance.
                linkLabelManualURL.Enabled = true;
                buttonManualEmail.Enabled = true;
                linkLabelManualEmail.Enabled = true;
                labelStatusMessage.Visible = false;

                // fill in the registration data
                textBoxSerialNumber.Text = m_dataLicense.SerialNumber;
                // The real product key is never shown; ProductKeyMask appears only when a computer
                // ID exists, otherwise the box is blank.
                textBoxProductKey.Text = (m_dataLicense.ComputerID.Length > 0) ? ProductKeyMask : "";
                textBoxSecurityID.Text = m_dataLicense.ComputerID;

                // Create the correct URL based on the protocol
                RegURL = _registrationURL;
                pos = RegURL.ToLower().LastIndexOf(@"/api");
                if (pos > 0)
                    RegURL = RegURL.Substring(0, pos);
                linkLabelManualURL.Text = RegURL;

                this.Text = Resources.StrDlgManualTitle;
                labelManualDesc.Text = Resources.StrManualAuthDescription;
                linkLabelManualEmail.Text = ProductInformation.EmailForRegistration;
                labelPhone.Text = Resources.StrAuthPhoneLabel;
                textBoxPhone.Text = Resources.StrAuthPhoneNumber;

                labelAuthorizationCode.Text = Resources.StrAuthorizationCode;
                labelSerialNumber.Text = Resources.StrLabelSerialNumber;
                labelProductKey.Text = Resources.StrLabelProductKey;
                labelSecurityID.Text = Resources.StrLabelSecurityID;
                buttonManualEmail.Text = Resources.StrEMail;
                buttonManualURL.Text = Resources.StrWeb;
                buttonBack.Text = Resources.StrBack;
                buttonAuthorize.Text = Resources.StrAuthorization;
                buttonCancel.Text = Resources.MsgBtnCancel;
            }
            catch (Exception v)
            {
                // Any failure after the logo step is logged here, so the form can be left partly
                // filled.
                _registration.Logger.Err(CLASS_NAME + "Display", null, v);
            }
        }

        /// <summary>
        /// Set the buttons depending on the boolean value
        /// </summary>
        /// <param name="value">True/False indicating if buttons enabled or not</param>
        private void SetButtons(bool value)
        {
            // SetButtons(false) starts the invalid-code delay: the timer runs, the progress bar
            // restarts from its minimum and shows, and Authorize, Cancel and Back are locked.
            // SetButtons(true) reverses all of this. With Maximum 30 and no Interval set, the
            // delay is about 3 seconds at the WinForms default of 100 ms per tick.
            TimerInvalidDelay.Enabled = !value;
            progressBar.Value = progressBar.Minimum;
            progressBar.Visible = !value;
            buttonAuthorize.Enabled = value;
            buttonCancel.Enabled = value;
            buttonBack.Enabled = value;
        }

        #endregion  // Local Methods

        #region IAuthorizationDialog Methods

        /// <summary>
        /// Show the modal dialog
        /// </summary>
        /// <param name="pOwner">Handle to owner window</param>
        /// <param name="pStayOntop">True if the dialog should be modal</param>
        /// <param name="pLicense">The license object to use</param>
        /// <param name="registrationURL">The registration url to use in the dialog</param>
        /// <returns>Integer value indicating the resulting action</returns>
        public BBRegDialogResult ShowModal(object pOwner, bool pStayOntop, IDataLicense pLicense, string registrationURL)
        {
            try
            {
                // One flag drives all three window settings, overriding the designer's false
                // values for ShowInTaskbar and MinimizeBox.
                TopMost = pStayOntop;
                ShowInTaskbar = pStayOntop;
                MinimizeBox = pStayOntop;
                m_dataLicense = pLicense;   // store the license manager for later use
                _registrationURL = registrationURL;

                // if we have a license file
                if (m_dataLicense != null)
                {
                    // if the license is installed and a serial number is installed
                    if (m_dataLicense.Registered == "True" && m_dataLicense.SerialNumber.Length > 5 &&
                        Char.IsDigit(m_dataLicense.SerialNumber[3]))
                    {
                        // set the data on the dialog
                        Display();

                        // Determine if it's only waiting for authorization - if so transfer right away
                        if (m_dataLicense.Authorized == "True")
                        {
                            // for an authorized/in-eval license - return retry so dialog will again
                            // be displayed if the transfer is unsuccessful.
                            return BBRegDialogResult.Retry;
                        }
                        // The modal result comes from buttonBack (Retry), buttonCancel (Cancel),
                        // Escape (Cancel) or a successful authorization (Retry), converted to
                        // BBRegDialogResult.
                        return Util.ConvertToBB(ShowDialog((IWin32Window)pOwner));
                    }
                    return BBRegDialogResult.Retry;
                }

                // show the file not found message (or other open error)
                _registration.MsgBox(pOwner, Resources.WARN_PROC_LICENSE_FILE,
                    IUIMsgBoxEnums.MSGBOX_BUTTONS.OK, IUIMsgBoxEnums.MSGBOX_ICON.WARNING, 51, true);

                // return a cancel so the application will close
                return BBRegDialogResult.Cancel;
            }
            catch (Exception v)
            {
                // Logged under the name "ProcessShow"; any exception turns into Abort rather than
                // propagating to the caller.
                _registration.Logger.Err(CLASS_NAME + "ProcessShow", null, v);
                return BBRegDialogResult.Abort;
            }
        }

        #endregion  // IAuthorizationDialog Methods


        #region Event Handlers

        /// <summary>
        /// Back closes the modal dialog through its designer-set DialogResult of Retry; this
        /// handler adds nothing to that.
        /// </summary>
        private void buttonBack_Click(object sender, EventArgs e)
        {
            // do nothing
        }

        private void buttonAuthorize_Click(object sender, EventArgs e)
        {
            try
            {
                // Remove any spaces
                textBoxAuthCode.Text = textBoxAuthCode.Text.Trim();

                // If no Authorization Code - if web and email don't take then quit
                if (textBoxAuthCode.Text.Length == 0)
                {
                    // With no code entered, the web page is tried first, and the email draft is
                    // tried only if launching the web page throws.
                    if (!GotoManualURL())
                        GotoManualEmail();
                }
                else
                {
                    // Dashes and case are removed so typed or pasted groupings don't matter; 21
                    // characters must remain.
                    string str = textBoxAuthCode.Text.Replace("-", "").ToUpper();
                    if (str.Length != 21)
                    {
                        // A wrong length gets the same delayed invalid-code warning as a code the
                        // license rejects, without contacting the license object.
                        SetButtons(false);
                        return;
                    }

                    //  XXXXXXX-XXXXXXXX-XXXXXX
                    str = str.Insert(7, "-");
                    // The two inserts give three groups of seven: "ABCDEFG12345678XYZ123" becomes
                    // "ABCDEFG-12345678XYZ123" and then "ABCDEFG-1234567-8XYZ123".
                    str = str.Insert(15, "-");

                    // A code that CheckUnregKey reports is answered with a warning, and the code
                    // is not submitted for authorization.
                    if (m_dataLicense.CheckUnregKey(str))
                    {
                        _registration.MsgBox(this, Resources.WARN_UNREG_KEY,
                            IUIMsgBoxEnums.MSGBOX_BUTTONS.OK, IUIMsgBoxEnums.MSGBOX_ICON.WARNING, 56, true);
                        return;
                    }

                    // verify the keys provided make sense
                    if (m_dataLicense != null)
                    {
                        if (m_dataLicense.AuthorizeKeys(str, _registration.RegistrationDialogComputerName))
                        {
                            // On success with the license now authorized, setting DialogResult
                            // closes the dialog and ShowModal returns Retry. Otherwise the form is
                            // refreshed from the updated license.
                            if (m_dataLicense.Authorized == "True")
                                DialogResult = DialogResult.Retry;
                            else
                                Display();
                        }
                        else
                        {
                            // A privilege failure gets an immediate error box; any other rejection
                            // gets the timed invalid-code warning.
                            if (m_dataLicense.LastErrorCode == DataLicenseErrorCodes.InvalidRegUserPrivileges)
                            {
                                _registration.MsgBox(this, Resources.ERR_USER_PRIVILEGES,
                                    IUIMsgBoxEnums.MSGBOX_BUTTONS.OK, IUIMsgBoxEnums.MSGBOX_ICON.ERROR, 51, true);
                            }
                            else
                            {
                                SetButtons(false);
                            }
                        }
                    }
                }

            }
            catch (Exception v)
            {
                _registration.Logger.Err(CLASS_NAME + "ButtonAuth_Click", null, v);
            }
        }

        // Filter auth code from invalid characters
        private void textBoxAuthCode_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Pasted text is inserted by the TextBox itself and never passes through this
            // per-character filter, which is one reason buttonAuthorize_Click strips dashes and
            // checks the length.
            if (e.KeyChar == 0x16 || e.KeyChar == 0x3 || e.KeyChar == 0x18)  // ctrl-v or ctrl-c, ctrl-x
                return;  // allow paste/copy
            // Lowercase letters other than 'o' are accepted here and shown in upper case because
            // of the box's CharacterCasing.Upper.
            if (e.KeyChar == 'O' || e.KeyChar == 'o')
                e.Handled = true;  // because the font makes them look the same
            else if (
                !((e.KeyChar >= '0' && e.KeyChar <= '9') ||  // numbers
                (e.KeyChar >= 'a' && e.KeyChar <= 'z') ||  // lowercase ok
                (e.KeyChar >= 'A' && e.KeyChar <= 'Z') ||  // upper
                (e.KeyChar == '-' || e.KeyChar == 8)))       // dash or backspace
            {
                // Setting Handled drops the character before it reaches the text box.
                e.Handled = true;
            }

        }

        private void TimerInvalidDelay_Tick(object sender, EventArgs e)
        {
            // The bar advances one step per tick from 0 to Maximum (30); the next tick ends the
            // delay.
            if (progressBar.Value < progressBar.Maximum)
            {
                progressBar.Value += 1;
            }
            else
            {
                // SetButtons runs before the message box so that the timer is stopped first.
                // Otherwise ticks would keep firing while the modal box pumps messages and would
                // stack repeated warnings.
                SetButtons(true);
                _registration.MsgBox(this, Resources.WARN_INVALID_AUTH,
                    IUIMsgBoxEnums.MSGBOX_BUTTONS.OK, IUIMsgBoxEnums.MSGBOX_ICON.WARNING, 56, true);
            }
        }

        /// <summary>
        /// Launch the registration website
        /// </summary>
        private bool GotoManualURL()
        {
            try
            {
                // The query carries SN (serial), PK (formatted product key), CID (computer ID), EM
                // (the registration dialog computer name), OF=N and VN (update version), appended
                // to the unmodified registration URL.
                string sLink = _registrationURL + "?SN=" + m_dataLicense.SerialNumber +
                               "&PK=" + m_dataLicense.ProductKeyFormatted;
                sLink = sLink + "&CID=" + m_dataLicense.ComputerID +
                        "&EM=" + _registration.RegistrationDialogComputerName +
                        "&OF=N" +
                        "&VN=" + ProductInformation.ProductVersionForUpdate;
                Process proc = new Process();
                proc.StartInfo.FileName = sLink;
                proc.Start();
            }
            catch (Exception v)
            {
                // Disabling the web button and link shows the user this route failed; Display
                // re-enables both.
                buttonManualURL.Enabled = false;
                linkLabelManualURL.Enabled = false;
                _registration.Logger.Err(CLASS_NAME + "GoToManualURL", null, v);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Launch the email registration
        /// </summary>
        private bool GotoManualEmail()
        {
            try
            {
                // Falls back to a fixed product name when ProductInformation.ProductName is null.
                var prodName = ProductInformation.ProductName ?? "Mirilix Revu";
                var prodAndVersion = string.Format(Resources.StrRegProductAndVersionFormat, prodName,
                    ProductInformation.ProductDisplayVersion ?? "");

                // The format arguments by index are: 0 the registration email, 1 and 3 the product
                // name with version, 2 the request text, 4 the serial, 5 the computer ID, and 6
                // this machine's name.
                var url = string.Format(Resources.StrRegMailFormat,
                    ProductInformation.EmailForRegistration ?? "",
                    prodAndVersion,
                    Resources.StrRequestAuthComputer,  
                    prodAndVersion,  
                    m_dataLicense.SerialNumber,
                    m_dataLicense.ComputerID,
                    Environment.MachineName
                );
                // The formatted string is handed to the shell to open, so whatever
                // StrRegMailFormat produces decides which handler opens it.
                Process.Start(url);
            }
            catch (Exception v)
            {
                // Disabling the email button and link mirrors the web case; Display re-enables
                // both.
                buttonManualEmail.Enabled = false;
                linkLabelManualEmail.Enabled = false;
                _registration.Logger.Err(CLASS_NAME + "GoToManualEmail", null, v);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Go to the URL via the Web button
        /// </summary>
        private void buttonManualURL_Click(object sender, EventArgs e)
        {
            GotoManualURL();
        }

        /// <summary>
        /// Go to the email address via the EMail button
        /// </summary>
        private void buttonManualEmail_Click(object sender, EventArgs e)
        {
            GotoManualEmail();
        }

        /// <summary>
        /// Go to the URL via the LinkLabel
        /// </summary>
        private void linkLabelManualURL_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            GotoManualURL();
        }

        /// <summary>
        /// Go to the email address via the LinkLabel
        /// </summary>
        private void linkLabelManualEmail_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            GotoManualEmail();
        }

        /// <summary>
        /// Hooked to the form and to most focusable controls, because without KeyPreview the form's
        /// KeyDown does not see keys aimed at a focused child control.
        /// </summary>
        private void FormAuthManual_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Escape)
            {
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Enter)
            {
                // Enter runs the same validation as clicking Authorize, including the empty-code
                // fallback to web or email.
                buttonAuthorize_Click(sender, e);
            }
        }

        #endregion  // Event Handlers

        #region Designer Generated Code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposing components also disposes TimerInvalidDelay, which was created in that
            // container.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Initialize

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAuthManual2));
            this.panelline = new Panel();
            this.panelIMageLogo = new Panel();
            this.pictureBoxLogo = new PictureBox();
            this.buttonBack = new Button();
            this.textBoxAuthCode = new TextBox();
            this.textBoxSecurityID = new TextBox();
            this.textBoxProductKey = new TextBox();
            this.textBoxSerialNumber = new TextBox();
            this.textBoxPhone = new TextBox();
            this.buttonManualEmail = new Button();
            this.buttonCancel = new Button();
            this.buttonManualURL = new Button();
            this.buttonAuthorize = new Button();
            this.linkLabelManualEmail = new LinkLabel();
            this.linkLabelManualURL = new LinkLabel();
            this.labelManualDesc = new Label();
            this.progressBar = new ProgressBar();
            this.labelAuthorizationCode = new Label();
            this.labelSecurityID = new Label();
            this.labelProductKey = new Label();
            this.labelSerialNumber = new Label();
            this.labelPhone = new Label();
            this.saveFileDialog = new SaveFileDialog();
            this.TimerInvalidDelay = new Timer(this.components);
            this.labelStatusMessage = new Label();
            this.panelIMageLogo.SuspendLayout();
            ((ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // panelline
            // 
            this.panelline.BorderStyle = BorderStyle.FixedSingle;
            resources.ApplyResources(this.panelline, "panelline");
            this.panelline.Name = "panelline";
            // 
            // panelIMageLogo
            // 
            this.panelIMageLogo.BackColor = System.Drawing.Color.White;
            this.panelIMageLogo.Controls.Add(this.pictureBoxLogo);
            this.panelIMageLogo.Cursor = Cursors.Hand;
            resources.ApplyResources(this.panelIMageLogo, "panelIMageLogo");
            this.panelIMageLogo.Name = "panelIMageLogo";
            this.panelIMageLogo.Click += new System.EventHandler(this.pictureBoxLogo_Click);
            // 
            // pictureBoxLogo
            // 
            this.pictureBoxLogo.Cursor = Cursors.Hand;
            resources.ApplyResources(this.pictureBoxLogo, "pictureBoxLogo");
            this.pictureBoxLogo.Name = "pictureBoxLogo";
            this.pictureBoxLogo.TabStop = false;
            this.pictureBoxLogo.Click += new System.EventHandler(this.pictureBoxLogo_Click);
            // 
            // buttonBack
            // 
            this.buttonBack.DialogResult = DialogResult.Retry;
            resources.ApplyResources(this.buttonBack, "buttonBack");
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
            this.buttonBack.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormAuthManual_KeyDown);
            // 
            // textBoxAuthCode
            // 
            this.textBoxAuthCode.CharacterCasing = CharacterCasing.Upper;
            resources.ApplyResources(this.textBoxAuthCode, "textBoxAuthCode");
            this.textBoxAuthCode.Name = "textBoxAuthCode";
            this.textBoxAuthCode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormAuthManual_KeyDown);
            this.textBoxAuthCode.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxAuthCode_KeyPress);
            // 
            // textBoxSecurityID
            // 
            resources.ApplyResources(this.textBoxSecurityID, "textBoxSecurityID");
            this.textBoxSecurityID.Name = "textBoxSecurityID";
            this.textBoxSecurityID.ReadOnly = true;
            this.textBoxSecurityID.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormAuthManual_KeyDown);
            // 
            // textBoxProductKey
            // 
            resources.ApplyResources(this.textBoxProductKey, "textBoxProductKey");
            this.textBoxProductKey.Name = "textBoxProductKey";
            this.textBoxProductKey.ReadOnly = true;
            this.textBoxProductKey.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormAuthManual_KeyDown);
            // 
            // textBoxSerialNumber
            // 
            resources.ApplyResources(this.textBoxSerialNumber, "textBoxSerialNumber");
            this.textBoxSerialNumber.Name = "textBoxSerialNumber";
            this.textBoxSerialNumber.ReadOnly = true;
            this.textBoxSerialNumber.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormAuthManual_KeyDown);
            // 
            // textBoxPhone
            // 
            resources.ApplyResources(this.textBoxPhone, "textBoxPhone");
            this.textBoxPhone.Name = "textBoxPhone";
            this.textBoxPhone.ReadOnly = true;
            this.textBoxPhone.BorderStyle = BorderStyle.None;
            // 
            // buttonManualEmail
            // 
            resources.ApplyResources(this.buttonManualEmail, "buttonManualEmail");
            this.buttonManualEmail.Name = "buttonManualEmail";
            this.buttonManualEmail.Click += new System.EventHandler(this.buttonManualEmail_Click);
            this.buttonManualEmail.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormAuthManual_KeyDown);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormAuthManual_KeyDown);
            // 
            // buttonManualURL
            // 
            resources.ApplyResources(this.buttonManualURL, "buttonManualURL");
            this.buttonManualURL.Name = "buttonManualURL";
            this.buttonManualURL.Click += new System.EventHandler(this.buttonManualURL_Click);
            this.buttonManualURL.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormAuthManual_KeyDown);
            // 
            // buttonAuthorize
            // 
            resources.ApplyResources(this.buttonAuthorize, "buttonAuthorize");
            this.buttonAuthorize.Name = "buttonAuthorize";
            this.buttonAuthorize.Click += new System.EventHandler(this.buttonAuthorize_Click);
            this.buttonAuthorize.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormAuthManual_KeyDown);
            // 
            // linkLabelManualEmail
            // 
            this.linkLabelManualEmail.Cursor = Cursors.Hand;
            resources.ApplyResources(this.linkLabelManualEmail, "linkLabelManualEmail");
            this.linkLabelManualEmail.Name = "linkLabelManualEmail";
            this.linkLabelManualEmail.TabStop = true;
            this.linkLabelManualEmail.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelManualEmail_LinkClicked);
            // 
            // linkLabelManualURL
            // 
            this.linkLabelManualURL.Cursor = Cursors.Hand;
            resources.ApplyResources(this.linkLabelManualURL, "linkLabelManualURL");
            this.linkLabelManualURL.Name = "linkLabelManualURL";
            this.linkLabelManualURL.TabStop = true;
            this.linkLabelManualURL.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelManualURL_LinkClicked);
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
            // labelPhone
            // 
            resources.ApplyResources(this.labelPhone, "labelPhone");
            this.labelPhone.Name = "labelPhone";
            this.labelPhone.TextAlign = ContentAlignment.MiddleCenter;
            this.labelPhone.BorderStyle = BorderStyle.None;
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "txt";
            this.saveFileDialog.FileName = "ContactInfo.txt";
            resources.ApplyResources(this.saveFileDialog, "saveFileDialog");
            // 
            // TimerInvalidDelay
            // 
            this.TimerInvalidDelay.Tick += new System.EventHandler(this.TimerInvalidDelay_Tick);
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
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.labelStatusMessage);
            this.Controls.Add(this.buttonBack);
            this.Controls.Add(this.textBoxAuthCode);
            this.Controls.Add(this.textBoxSecurityID);
            this.Controls.Add(this.textBoxProductKey);
            this.Controls.Add(this.textBoxSerialNumber);
            this.Controls.Add(this.textBoxPhone);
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
            this.Controls.Add(this.labelPhone);
            this.Controls.Add(this.panelline);
            this.Controls.Add(this.panelIMageLogo);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAuthManual2";
            this.ShowInTaskbar = false;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormAuthManual_KeyDown);
            this.panelIMageLogo.ResumeLayout(false);
            ((ISupportInitialize)(this.pictureBoxLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion  // Initialize

        /// <summary>
        /// The container that owns the timer, so the timer is released in Dispose.
        /// </summary>
        private IContainer components;
        private Panel panelline;
        protected Panel panelIMageLogo;
        protected PictureBox pictureBoxLogo;
        private Button buttonBack;
        private TextBox textBoxAuthCode;
        private TextBox textBoxSecurityID;
        private TextBox textBoxProductKey;
        private TextBox textBoxSerialNumber;
        private TextBox textBoxPhone;
        private Button buttonManualEmail;
        private Button buttonCancel;
        private Button buttonManualURL;
        private Button buttonAuthorize;
        private LinkLabel linkLabelManualEmail;
        private LinkLabel linkLabelManualURL;
        private Label labelManualDesc;
        /// <summary>
        /// Maximum 30 with a step of 1 sets the number of ticks in the invalid-code delay.
        /// </summary>
        private ProgressBar progressBar;
        private Label labelAuthorizationCode;
        private Label labelSecurityID;
        private Label labelProductKey;
        private Label labelSerialNumber;
        private Label labelPhone;
        private SaveFileDialog saveFileDialog;
        /// <summary>
        /// Runs only while SetButtons(false) is in effect; each tick advances progressBar until it
        /// is full.
        /// </summary>
        private Timer TimerInvalidDelay;
        private Label labelStatusMessage;

        #endregion // Designer Generated Code
    }
}
