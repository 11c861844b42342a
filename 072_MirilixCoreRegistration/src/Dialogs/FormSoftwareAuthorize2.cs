/*
 * Presents the authorization step for a license that is already registered, and in ShowModal
 * decides whether the form needs to appear at all. An authorized license returns at once. An
 * unauthorized one first gets an automatic web authorization attempt without showing the form;
 * this is guarded by m_bVirgin, and ShowModal then re-enters itself once. Only on that second pass
 * is the form shown modally, after Display has filled its texts. The button and key handlers set
 * DialogResult, which ShowDialog returns and Util.ConvertToBB maps to the registration result
 * type.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using Mirilix.Core.Registration;
using Mirilix.Core.Registration.Dependencies;
using Mirilix.Core.Utilities.Brand;

using System.Diagnostics;

namespace Mirilix.Core.Registration.Dialogs
{
    /// <summary>
    /// Summary description for FormSoftwareAuthorize2.
    /// </summary>
    public class FormSoftwareAuthorize2 : RegistrationDialogs, IAuthorizationDialog
    {
        private const string CLASS_NAME = "Registration.FormSoftAuth2.";

        internal IDataLicense m_dataLicense;
        /// <summary>
        /// True until ShowModal makes its first automatic web authorization attempt. It is also
        /// passed to IsTempAuthorized, and clearing it is what stops ShowModal from recursing more
        /// than once.
        /// </summary>
        private Boolean m_bVirgin;
        private readonly IBrandManager _brand;
        private readonly string _language;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panelline;
        protected System.Windows.Forms.Label labelTrialLimit;
        protected System.Windows.Forms.Label labelSubTitle;
        private System.Windows.Forms.RadioButton radioButtonManual;
        private System.Windows.Forms.RadioButton radioButtonAutomatic;
        private System.Windows.Forms.Button buttonBack;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonContinue;
        protected System.Windows.Forms.Label labelVersion;
        protected System.Windows.Forms.Label labelProduct;
        protected System.Windows.Forms.Panel panelIMageLogo;
        protected System.Windows.Forms.PictureBox pictureBoxLogo;

        public FormSoftwareAuthorize2(IRegistration registration, IBrandManager brand, string language)
            : base(registration)
        {
            m_dataLicense = null;
            m_bVirgin= true;
            InitializeComponent();

            this._brand = brand;
            this._language = language;
        }


        public IDataLicense License
        {
            //Needed to adjust the main Registration code to match the other registrations dialogs.

            get { return m_dataLicense; }
        }


        /// <summary>
        /// Handles clicks on both the logo picture and the panel around it by starting a process
        /// whose file name is the company address from resources. A failure to start is only
        /// logged.
        /// </summary>
        private void pictureBoxLogo_Click(object sender, EventArgs e)
        {
            try
            {
                using (Process process = new Process())
                {
                    process.StartInfo.FileName = Properties.Resources.CompanyURL;
                    process.Start();
                }
            }
            catch (Exception exc)
            {
                _registration.Logger.Err(CLASS_NAME + "pictureBoxLogo_Click", null, exc);
            }
        }

        #region DialogShow methods

        internal void Display()
        {
            try
            {
                // This inner try lets a failure reading product information or the brand logo be
                // logged while the remaining texts and radio buttons are still set.
                try
                {
                    labelProduct.Text = ProductInformation.ProductName;
                    labelVersion.Text = "Version " + ProductInformation.ProductDisplayVersion;
                    pictureBoxLogo.Image = _brand.RegistrationLogo;               
                }
                catch (Exception exc)
                {
                    _registration.Logger.Err(CLASS_NAME + "Display", null, exc);
                }

                Text = Properties.Resources.StrDlgAuthTitle;
                labelSubTitle.Visible = false;
                labelTrialLimit.Text = Properties.Resources.StrMsgToAuthorize;

                // set up deafults that won't require connectivity to display
                radioButtonAutomatic.Enabled = true;
                radioButtonManual.Enabled = true;
                // Online authorization becomes the default choice here, replacing the manual
                // choice that the designer marks as checked.
                radioButtonAutomatic.Checked = true;

                radioButtonManual.Text = Properties.Resources.StrAuthorizeManually;
                radioButtonAutomatic.Text = Properties.Resources.StrAuthorizeOnline;


                buttonBack.Text = Properties.Resources.StrBack;
                buttonCancel.Text = Properties.Resources.MsgBtnCancel;
                buttonContinue.Text = Properties.Resources.StrContinue;
            }
            catch (Exception exc)
            {
                _registration.Logger.Err(CLASS_NAME + "Display", null, exc);
            }
        }

        /// <summary>
        /// Returns OK only for a registered, authorized license that IsTempAuthorized accepts. It
        /// returns Retry when the serial check fails, temporary authorization is refused or web
        /// authorization asks to retry. It returns Cancel, after a warning box, when the license is
        /// null, and Abort when anything throws, including the owner cast for ShowDialog.
        /// </summary>
        public BBRegDialogResult ShowModal(object pOwner, Boolean pStayOntop, IDataLicense pLicense,  string registrationURL)
        {
            try
            {
                TopMost = pStayOntop;
                ShowInTaskbar = pStayOntop;
                MinimizeBox = pStayOntop;

                m_dataLicense = pLicense;

                if (m_dataLicense != null)
                {
                    // Example: serial 12345678 passes because its fourth character, index 3, is
                    // the digit 4. A serial of five or fewer characters fails the length test
                    // before index 3 is read. Any failure here falls through to Retry.
                    if (m_dataLicense.Registered == "True" && m_dataLicense.SerialNumber.Length > 5 && Char.IsDigit(m_dataLicense.SerialNumber[3]))   // Include check for old serial numbers that have letters at 4th place
                    {
                        if (m_dataLicense.Authorized == "True")
                        {
                            if (m_dataLicense.IsTempAuthorized(m_bVirgin) == "True")
                            {
                                return BBRegDialogResult.OK;
                            }
                            else
                                return BBRegDialogResult.Retry;
                        }
                        else //Not Authorized
                        {
                            Display();
                            if (m_bVirgin)
                            {
                                // The result is checked only for Retry; any other value leads to
                                // the second pass, which re-reads the license flags that the web
                                // authorization may have changed.
                                BBRegDialogResult result = _registration.DoWebAuthorization(pOwner, m_dataLicense, true, _language, true);
                                if (result == BBRegDialogResult.Retry)
                                {
                                    m_dataLicense.Registered = "False";
                                    return result;
                                }
                                m_bVirgin = false;
                                // The recursion ends after one level because m_bVirgin is now
                                // false, so the nested call either returns from the authorized
                                // branch or shows the form.
                                return ShowModal(pOwner, pStayOntop, pLicense, registrationURL );
                            }
                            else
                                return Util.ConvertToBB(ShowDialog((IWin32Window)pOwner));
                        }
                    }

                    return BBRegDialogResult.Retry;
                }
                else //SerialNumDialog.License is null
                {
                    _registration.MsgBox(pOwner, Mirilix.Core.Registration.Properties.Resources.WARN_PROC_LICENSE_FILE,
                        IUIMsgBoxEnums.MSGBOX_BUTTONS.OK, IUIMsgBoxEnums.MSGBOX_ICON.WARNING, 51, true);
                    return BBRegDialogResult.Cancel;
                }
            }
            catch (Exception exc)
            {
                _registration.Logger.Err(CLASS_NAME + "ProcessShow", null, exc);
                return BBRegDialogResult.Abort;
            }
        }

        #endregion
        #region Event Overrides

        // Resets the registered flag in the license, so that the startup process will move on to authorization
        private void buttonBack_Click(object sender, EventArgs e)
        {
            try
            {
                // buttonBack carries DialogResult Retry from the designer, so after this handler
                // the dialog closes with Retry.
                m_dataLicense.Registered = "False";
            }
            catch (Exception exc)
            {
                _registration.Logger.Err(CLASS_NAME + "buttonBack_Click", null, exc);
            }
        }

        private void buttonContinue_Click(object sender, EventArgs e)
        {
            try
            {
                // The automatic path closes the dialog with Retry only if web authorization marked
                // the license authorized; otherwise the form stays open for another try. Continue
                // has no designer DialogResult, so only these assignments close the form.
                if (radioButtonAutomatic.Checked)
                {
                    _registration.DoWebAuthorization(this, m_dataLicense, true, _language, true);
                    if (m_dataLicense.Authorized == "True")
                        DialogResult = DialogResult.Retry;
                }
                else
                    DialogResult = DialogResult.Retry;
            }
            catch (Exception exc)
            {
                _registration.Logger.Err(CLASS_NAME + "buttonContinue_Click", null, exc);
            }
        }
        #endregion

        /// <summary>
        /// Attached to the form and to every button and radio button, because with KeyPreview off
        /// the form's own KeyDown does not see keys aimed at a focused child. Enter runs the same
        /// logic as clicking Continue.
        /// </summary>
        private void FormSoftwareAuthorize_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                DialogResult = DialogResult.Cancel;
            if (e.KeyCode == Keys.Enter)
                buttonContinue_Click(sender, e);
        }

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSoftwareAuthorize2));
            this.panelline = new System.Windows.Forms.Panel();
            this.labelTrialLimit = new System.Windows.Forms.Label();
            this.labelSubTitle = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.labelProduct = new System.Windows.Forms.Label();
            this.panelIMageLogo = new System.Windows.Forms.Panel();
            this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
            this.radioButtonManual = new System.Windows.Forms.RadioButton();
            this.radioButtonAutomatic = new System.Windows.Forms.RadioButton();
            this.buttonBack = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonContinue = new System.Windows.Forms.Button();
            this.panelIMageLogo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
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
            // pictureBoxLogo
            // 
            this.pictureBoxLogo.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.pictureBoxLogo, "pictureBoxLogo");
            this.pictureBoxLogo.Name = "pictureBoxLogo";
            this.pictureBoxLogo.TabStop = false;
            this.pictureBoxLogo.Click += new System.EventHandler(this.pictureBoxLogo_Click);
            // 
            // radioButtonManual
            // 
            this.radioButtonManual.Checked = true;
            resources.ApplyResources(this.radioButtonManual, "radioButtonManual");
            this.radioButtonManual.Name = "radioButtonManual";
            this.radioButtonManual.TabStop = true;
            this.radioButtonManual.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormSoftwareAuthorize_KeyDown);
            // 
            // radioButtonAutomatic
            // 
            resources.ApplyResources(this.radioButtonAutomatic, "radioButtonAutomatic");
            this.radioButtonAutomatic.Name = "radioButtonAutomatic";
            this.radioButtonAutomatic.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormSoftwareAuthorize_KeyDown);
            // 
            // buttonBack
            // 
            this.buttonBack.DialogResult = System.Windows.Forms.DialogResult.Retry;
            resources.ApplyResources(this.buttonBack, "buttonBack");
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
            this.buttonBack.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormSoftwareAuthorize_KeyDown);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormSoftwareAuthorize_KeyDown);
            // 
            // buttonContinue
            // 
            resources.ApplyResources(this.buttonContinue, "buttonContinue");
            this.buttonContinue.Name = "buttonContinue";
            this.buttonContinue.Click += new System.EventHandler(this.buttonContinue_Click);
            this.buttonContinue.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormSoftwareAuthorize_KeyDown);
            // 
            // FormSoftwareAuthorize2
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.radioButtonManual);
            this.Controls.Add(this.radioButtonAutomatic);
            this.Controls.Add(this.buttonBack);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonContinue);
            this.Controls.Add(this.panelline);
            this.Controls.Add(this.labelTrialLimit);
            this.Controls.Add(this.labelSubTitle);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.labelProduct);
            this.Controls.Add(this.panelIMageLogo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSoftwareAuthorize2";
            this.ShowInTaskbar = false;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormSoftwareAuthorize_KeyDown);
            this.panelIMageLogo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
