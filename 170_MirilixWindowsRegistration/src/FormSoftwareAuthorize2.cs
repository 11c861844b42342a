/*
 * Lets a user whose license is registered but not yet authorized choose online or manual
 * authorization, and records the choice on the license as its CurrentScreen. The public ShowModal
 * stores the topmost setting and the license, then the IWindow overload branches on the license's
 * Registered and Authorized strings: an authorized license returns OK or Abort without showing
 * anything, and an unregistered one returns Abort. For an unauthorized license, the first pass
 * fills the labels, tries web authorization and calls itself again, so the dialog only appears on
 * the second pass. The button handlers set CurrentScreen and DialogResult, which the caller reads
 * after the modal loop ends.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using Mirilix.Core.Registration;
using Mirilix.Core.Registration.Dependencies;
using Mirilix.Core.Utilities.Dependencies;
using IWindow = Mirilix.Core.Utilities.GUI.IWindow;
using Mirilix.Utilities.Brand;

namespace Mirilix.Windows.Registration
{
    public class FormSoftwareAuthorize2 : Form, IRegDialogBase, IAuthorizationDialog
    {
        private IContainer components;
        private Panel panelline;
        protected Label labelTrialLimit;
        protected Label labelSubTitle;
        protected Label labelVersion;
        protected Label labelProduct;
        protected Panel panelIMageLogo;
        protected PictureBox pictureBoxLogo;
        private RadioButton radioButtonManual;
        private RadioButton radioButtonAutomatic;
        private Button buttonBack;
        private Button buttonCancel;
        private Button buttonContinue;

        /// <summary>
        /// License read and written by every handler; while it is null, ShowModal shows a warning
        /// and returns Abort.
        /// </summary>
        internal IDataLicense be;
        
        //tracks whether this is the first pass, where the automatic web authorization is tried before the dialog is displayed
        private bool bf;


        /// <summary>
        /// The first-pass flag is set only here, so a reused instance skips the automatic web
        /// attempt on later ShowModal calls.
        /// </summary>
        public FormSoftwareAuthorize2()
		{
            be = null;
            bf = true;
			InitializeComponent();
		}

        #region IRegDialogBase Members

        public IDataLicense License
        {
            get { return be; }
            set { be = value; }
        }

        #endregion

        /// <summary>
        /// Runs the license's CompanyURL as the process FileName so the shell picks its handler;
        /// nothing happens without a license, and failures are only logged. The designer wires both
        /// the logo panel and the picture box to this handler.
        /// </summary>
        private void pictureBoxLogo_Click(object sender, EventArgs e)
        {
            try
            {
                if (be != null)
                {
                    using (Process GoURL = new Process())
                    {
                        GoURL.StartInfo.FileName = be.CompanyURL;
                        GoURL.Start();
                    }
                }
            }
            catch(Exception ex) { RegistrationCoreVM.log.Err("Registration.FormSoftAuth2.pictureBoxLogo_Click", null, ex); }
        }

        internal void Display()
		{
            try
            {
                // The inner try lets the radio-button setup below still run when filling a label
                // throws.
                try
                {
                    this.labelProduct.Text = be.ProductName;
                    this.labelSubTitle.Text = be.TrialSubtitle;
                    // Turns literal backslash-r-backslash-n sequences from the license text into
                    // real line breaks, so "a\\r\\nb" shows as two lines.
                    this.labelTrialLimit.Text = be.InfoFormated.Replace("\\r\\n", "\r\n");
                    this.labelVersion.Text = "Version " + be.VersionNumberStringFormated;
                    this.pictureBoxLogo.Image = BrandManager.RegistrationLogo;
                }
                catch(Exception ex) { RegistrationCoreVM.log.Err("Registration.FormSoftAuth2.Display", null, ex); }

                // fix for bug BB-7086: when user is authorized but trial is expired 
                // then this form will be shown to let the user change authorization method
                // in this case we hide the subtitle and set more appropriate text
                this.labelSubTitle.Visible = false;
                this.labelTrialLimit.Text = Strings.MsgToAuthorize;

                // For AD authorization, if user turns off the offline user authorization
                // in preference, if the app can be online, then it does automatic authorization 
                // from the registration form. In such case, this form will be shown with 
                // radioButtonAutomatic is enabled!!! Therefore, we need to enable user to
                // be able to switch to manual authorization.

                this.radioButtonAutomatic.Enabled = this.be.GetDisplayAuthMethod(DataLicenseDisplayAuthFlags.ONLINE);
                this.radioButtonManual.Enabled = this.be.GetDisplayAuthMethod(DataLicenseDisplayAuthFlags.MANUAL);

                // in case one of the radioButton controls is disabled then switch to the other one
                if (!this.radioButtonManual.Enabled)
                    this.radioButtonAutomatic.Checked = true;

                // When both methods are disabled, this check runs last, so Manual ends up checked;
                // when both are enabled, the designer default (Manual checked) stays.
                if (!this.radioButtonAutomatic.Enabled)
                    this.radioButtonManual.Checked = true;
            }
            catch (Exception ex) { RegistrationCoreVM.log.Err("Registration.FormSoftAuth2.Display", null, ex); }
        }



        public BBRegDialogResult ShowModal(object pOwner, bool pStayOntop, IDataLicense pLicense, string registrationURL)
        {
            StayOnTop = pStayOntop;
            License = pLicense;
            // The as-cast gives a null owner when pOwner is not an IWindow.
            return (BBRegDialogResult)ShowModal(pOwner as IWindow);
        }

        public BBDialogResult ShowModal(IWindow pOwner)
        {
            try
            {
                if (be != null)
                {
                    // Both flags are compared as strings, so any value other than "True", null
                    // included, takes the else path.
                    if (be.Registered == "True")
                    {
                        if (be.Authorized == "True")
                        {
                            be.CurrentScreen = DataLicenseScreens.Authorized;

                            // The first-pass flag is passed through, so this call gets true unless
                            // a web attempt has already run.
                            if (be.IsTempAuthorized(this.bf) == "True")
                            {
                                return BBDialogResult.OK;
                            }
                            else
                            {
                                return BBDialogResult.Abort;
                            }
                        }
                        else
                        {
                            Display();

                            // BB-7074 XR026.05.05 Break out automatic server authorization from UI dialog.
                            // we'll first do the server check to see if we are authorized, and if not then 
                            // we'll prompt the user to see if they want to do a manual auth (this will happen
                            // when the UI screen opens below)
                            if (this.bf)
                            {
                                // An Abort here resets the license to the Registration screen and
                                // marks it unregistered, the same as the Back button.
                                BBDialogResult bd = RegistrationCoreVM.DoWebAuthorization(pOwner, be, true);
                                if (bd == BBDialogResult.Abort)
                                {
                                    be.CurrentScreen = DataLicenseScreens.Registration;
                                    be.Registered = "False";
                                    return bd;
                                }
                                this.bf = false;
                                // The second pass re-reads the license, so if web authorization
                                // set Authorized to "True" it returns OK or Abort without showing
                                // the form; otherwise it shows the dialog.
                                return ShowModal(pOwner);
                            }
                            else
                            {
                                // The DialogResult set by the buttons or the Escape key is cast
                                // straight to BBDialogResult.
                                return Util.ToBBDialogResult(this.ShowDialog((IWin32Window)pOwner));
                            }
                        }
                    }
                    else
                    {
                        be.CurrentScreen = DataLicenseScreens.Registration;
                        return BBDialogResult.Abort;        //retry = back
                    }
                }
                else
                {
                    RegistrationCoreVM.MsgBox(pOwner, "WARN_PROC_LICENSE_FILE", "", true);
                }
                // Reached only after the null-license warning above.
                return BBDialogResult.Abort;
            }
            catch (Exception ex) { RegistrationCoreVM.log.Err("Registration.FormSoftAuth2.ProcessShow", null, ex); }
            // Cancel comes back only when an exception was caught, including one thrown in the
            // recursive second pass.
            return BBDialogResult.Cancel;
        }

        /// <summary>
        /// The Back button's designer DialogResult is Retry, so the form closes with Retry after
        /// this handler runs; the caller tells Back from manual Continue only by CurrentScreen.
        /// </summary>
        private void buttonBack_Click(object sender, EventArgs e)
        {
            try
            {
                be.CurrentScreen = DataLicenseScreens.Registration;
                be.Registered = "False";
            }
            catch (Exception ex) { RegistrationCoreVM.log.Err("Registration.FormSoftAuth2.buttonBack_Click", null, ex); }
        }

        private void buttonContinue_Click(object sender, EventArgs e)
        {
            try
            {
                if (radioButtonAutomatic.Checked)
                {
                    // The returned result is ignored and success is judged by Authorized
                    // afterwards; on failure DialogResult stays unset, so the form remains open
                    // for another try.
                    RegistrationCoreVM.DoWebAuthorization(this, be, true);

                    if (be.Authorized == "True") // web was ok so close and return ok
                    {
                        be.CurrentScreen = DataLicenseScreens.Authorized;
                        this.DialogResult = DialogResult.Retry;
                    }
                }
                else  // manual
                {
                    be.CurrentScreen = DataLicenseScreens.Manual;
                    DialogResult = DialogResult.Retry;   // return to handler here (with forcedmanual auth screen)
                }
            }
            catch (Exception ex) { RegistrationCoreVM.log.Err("Registration.FormSoftAuth2.buttonContinue_Click", null, ex); }
        }

		/// <summary>
		/// Attached to the form and to every button and radio button, so Escape cancels and Return
		/// runs Continue whichever of them has focus.
		/// </summary>
		private void FormAdobeAuthorize_KeyDown(object sender, KeyEventArgs e)
		{
			if( e.KeyCode == Keys.Escape )
			{
				DialogResult = DialogResult.Cancel;
			}
			if( e.KeyCode == Keys.Return )
			{
				this.buttonContinue_Click(sender, e);
			}
		}

        /// <summary>
        /// Write-only; true makes the form topmost and shows it in the taskbar with a minimize box,
        /// false turns all three off.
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

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: sizes, positions and texts come from the form's resources, and Manual
        /// starts checked.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormSoftwareAuthorize2));
            this.panelline = new Panel();
            this.labelTrialLimit = new Label();
            this.labelSubTitle = new Label();
            this.labelVersion = new Label();
            this.labelProduct = new Label();
            this.panelIMageLogo = new Panel();
            this.pictureBoxLogo = new PictureBox();
            this.radioButtonManual = new RadioButton();
            this.radioButtonAutomatic = new RadioButton();
            this.buttonBack = new Button();
            this.buttonCancel = new Button();
            this.buttonContinue = new Button();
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
            // labelTrialLimit
            // 
            resources.ApplyResources(this.labelTrialLimit, "labelTrialLimit");
            this.labelTrialLimit.Name = "labelTrialLimit";
            // 
            // labelSubTitle
            // 
            this.labelSubTitle.BackColor = SystemColors.Control;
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
            this.panelIMageLogo.BackColor = Color.White;
            this.panelIMageLogo.Controls.Add(this.pictureBoxLogo);
            this.panelIMageLogo.Cursor = Cursors.Hand;
            resources.ApplyResources(this.panelIMageLogo, "panelIMageLogo");
            this.panelIMageLogo.Name = "panelIMageLogo";
            this.panelIMageLogo.Click += new EventHandler(this.pictureBoxLogo_Click);
            // 
            // pictureBoxLogo
            // 
            this.pictureBoxLogo.Cursor = Cursors.Hand;
            resources.ApplyResources(this.pictureBoxLogo, "pictureBoxLogo");
            this.pictureBoxLogo.Name = "pictureBoxLogo";
            this.pictureBoxLogo.TabStop = false;
            this.pictureBoxLogo.Click += new EventHandler(this.pictureBoxLogo_Click);
            // 
            // radioButtonManual
            // 
            this.radioButtonManual.Checked = true;
            resources.ApplyResources(this.radioButtonManual, "radioButtonManual");
            this.radioButtonManual.Name = "radioButtonManual";
            this.radioButtonManual.TabStop = true;
            this.radioButtonManual.KeyDown += new KeyEventHandler(this.FormAdobeAuthorize_KeyDown);
            // 
            // radioButtonAutomatic
            // 
            resources.ApplyResources(this.radioButtonAutomatic, "radioButtonAutomatic");
            this.radioButtonAutomatic.Name = "radioButtonAutomatic";
            this.radioButtonAutomatic.KeyDown += new KeyEventHandler(this.FormAdobeAuthorize_KeyDown);
            // 
            // buttonBack
            // 
            this.buttonBack.DialogResult = DialogResult.Retry;
            resources.ApplyResources(this.buttonBack, "buttonBack");
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.Click += new EventHandler(this.buttonBack_Click);
            this.buttonBack.KeyDown += new KeyEventHandler(this.FormAdobeAuthorize_KeyDown);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.KeyDown += new KeyEventHandler(this.FormAdobeAuthorize_KeyDown);
            // 
            // buttonContinue
            // 
            resources.ApplyResources(this.buttonContinue, "buttonContinue");
            this.buttonContinue.Name = "buttonContinue";
            this.buttonContinue.Click += new EventHandler(this.buttonContinue_Click);
            this.buttonContinue.KeyDown += new KeyEventHandler(this.FormAdobeAuthorize_KeyDown);
            // 
            // FormSoftwareAuthorize2
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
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
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSoftwareAuthorize2";
            this.ShowInTaskbar = false;
            this.KeyDown += new KeyEventHandler(this.FormAdobeAuthorize_KeyDown);
            this.panelIMageLogo.ResumeLayout(false);
            ((ISupportInitialize)(this.pictureBoxLogo)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
