/*
 * An About dialog that shows the brand name and logo, the program and engine versions, the serial
 * number and a short license text, and lets the user sign in or out and open the terms of use. The
 * constructor builds the controls, applies localized captions, then puts brand values over some of
 * them. When the form loads, base.OnLoad raises Load first, so FormAbout_Load fills in version,
 * license and entitlement text through UpdateDisplay. Only after that does OnLoad measure the
 * buttons and rearrange them. The Register button re-runs UpdateDisplay after the login prompt
 * returns, so its caption follows the new entitlement state.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Resources;
using System.Windows.Forms;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.PathResolvers;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Brewery;

using Microsoft.Win32;
using Mirilix.Core.Utilities.Brand;
using Mirilix.Core.Entitlement;
using Mirilix.Plugin.Localization;

namespace SelviDex.GUI
{
    public class AboutForm : Form, IWindow
    {
        /// <summary>
        /// Built once, when the class is first used, from the brand's product year, so it does not
        /// follow later brand changes.
        /// </summary>
        private static readonly string PLUGINS_REG_KEY = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins";

        private int m_iWidth;
        private int m_iHeight;

        private IAboutInfo _info;

        public AboutForm(IAboutInfo pInfo)
        {
            _info = pInfo ?? throw new ArgumentNullException(nameof(pInfo));

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Must follow InitializeComponent, because the controls do not exist before it. The
            // brand values set just below then replace this method's captions for label1, the form
            // title and buttonEula.
            LocalizeTextContent();
            //
            // Record the initial size that windows forms designer wanted. We will use this to adjust our size
            // per the specific variant (branded) look that is requested.
            //
            this.m_iWidth = this.Width;
            this.m_iHeight = this.Height;

            this.label1.Text = UtilitiesFactory.Worker.GetBrand().ProductNameShortFormal;

            this.Text = UtilitiesFactory.Worker.GetBrand().ProductNameShort;
            this.pictureBoxMirilix.Image = UtilitiesFactory.Worker.GetBrand().LogoLong;
            buttonEula.Text = CoreLoc.Translated.StrTermsEllipses;
        }

        protected override void OnLoad(EventArgs e)
        {
            // This raises Load, so FormAbout_Load and UpdateDisplay have already set the final
            // button captions before PreferredSize is read below.
            base.OnLoad(e);
            int leftCorner = this.buttonEula.Left;
            // The gap and the left edge are read before any width changes, so the new layout keeps
            // the designer's spacing.
            int space = this.buttonOK.Left - this.buttonRegister.Right;
            bool changed = false;

            if (this.buttonEula.PreferredSize.Width > this.buttonEula.Width)
            {
                changed = true;
                this.buttonEula.Width = this.buttonEula.PreferredSize.Width;
            }
            if (this.buttonRegister.PreferredSize.Width > this.buttonRegister.Width)
            {
                changed = true;
                this.buttonRegister.Width = this.buttonRegister.PreferredSize.Width;
            }
            if (this.buttonOK.PreferredSize.Width > this.buttonOK.Width)
            {
                changed = true;
                this.buttonOK.Width = this.buttonOK.PreferredSize.Width;
            }

            if (changed)
            {
                // The buttons are right-aligned to the license box. For example, with
                // textLicense.Right 400, OK width 80, space 10 and Register width 100, OK goes to
                // 320 and Register to 210. An Eula button 120 wide would then start at 80, and it
                // stays on that row if 80 is not left of leftCorner.
                this.buttonOK.Left = this.textLicense.Right - this.buttonOK.Width;
                this.buttonRegister.Left = this.buttonOK.Left - space - this.buttonRegister.Width;
                if (this.buttonRegister.Left - space - this.buttonEula.Width < leftCorner)
                {
                    // If the button would cross the original left edge, Eula moves up one row
                    // above Register and is right-aligned with OK.
                    this.buttonEula.Top = this.buttonRegister.Top - space - this.buttonEula.Height;
                    this.buttonEula.Left = this.buttonOK.Right - this.buttonEula.Width;
                }
                else
                {
                    this.buttonEula.Left = this.buttonRegister.Left - space - this.buttonEula.Width;
                }
            }
        }

        /// <summary>
        /// Appends ", " and the text to the component-version line, and skips an empty string.
        /// FormAbout_Load assigns that label outright, so a call made before Load is lost.
        /// </summary>
        public void AuxVersionString(string pStr)
        {
            if (pStr != "")
                this.labelCompver.Text += @", " + pStr;
        }

        private void UpdateDisplay()
        {
            this.labelVersion.Text = string.Format(CoreLoc.Translated.AboutMsgVersion, PushbuttonPub.Version);
            this.labelSerialNumber.Text = _info.SerialNumber;
            // Replaces every case-sensitive "Unpaid" in the title. The result replaces the brand
            // name that the constructor put in the title bar and label1.
            var newTitleSerialNumber = _info.ApplicationTitle.Replace("Unpaid", "Unassigned");
            this.Text = newTitleSerialNumber;
            this.label1.Text = newTitleSerialNumber;
            var entitlement = UtilitiesFactory.Worker.GetEntitlementService();

            // Refresh Entitlement to get latest status here
            entitlement.Reload();

            // A package name of "None" is read as signed out, so the button offers sign-in; any
            // other name offers sign-out.
            if (entitlement.ProductPackageName == "None")
            {
                this.buttonRegister.Text = CoreLoc.Translated.StrSignIn;
            }
            else
            {
                this.buttonRegister.Text = CoreLoc.Translated.StrSignOut;
            }

            if (entitlement.MachineLicenseEntitlements.HasValidLicense == true)
            {
                this.buttonRegister.Enabled = false;
            }

        }

        private void FormAbout_Load(object sender, EventArgs e)
        {
            this.labelCompver.Text = CoreLoc.Translated.SubProductPSEngine + " " + GetBreweryVersion();
            var rm = new ResourceManager("SelviDex.Translated", System.Reflection.Assembly.GetExecutingAssembly());
            this.textLicense.Text = _info.EulaShort;
            this.UpdateDisplay();
        }

        //get brewery version
        private string GetBreweryVersion()
        {
            string retVal;

            Mirilix.Brewery.Utilities breweryUtilities = new(); // the brewery's, not Mirilix.Core.Utilities.Utilities
            retVal = breweryUtilities.Version;

            return (retVal);
        }
        private void buttonRegister_Click(object sender, EventArgs e)
        {
            // The button is disabled while the login prompt runs, with this form's handle passed
            // to it. The caption is then refreshed from the reloaded entitlement.
            this.buttonRegister.Enabled = false;
            LaunchHelper.LaunchRevuLoginPrompt(this.Handle, true);
            this.UpdateDisplay();
            this.buttonRegister.Enabled = true;
        }

        private void buttonEula_Click(object sender, EventArgs e)
        {
            try
            {
                // With UseShellExecute the localized terms address opens in the system's default
                // handler. Any failure is logged, not rethrown.
                var input = new ProcessStartInfo
                {
                    FileName = CoreLoc.Translated.StrTermsUrl,
                    UseShellExecute = true
                };

                Process.Start(input);
            }
            catch (Exception exception)
            {
                PushbuttonPub.log.Err("SelviDex.GUI.AboutForm.buttonEula_Click", (string)null, exception);
            }
        }

        private void LocalizeTextContent()
        {
            this.Text = CoreLoc.Translated.Text_AboutForm;
            buttonEula.Text = CoreLoc.Translated.ButtonEula;
            buttonRegister.Text = CoreLoc.Translated.ButtonRegister;
            label1.Text = CoreLoc.Translated.Label1_AboutForm;
            labelCompver.Text = CoreLoc.Translated.LabelCompver;
            labelSerialNumber.Text = CoreLoc.Translated.LabelSerialNumber;
            labelVersion.Text = CoreLoc.Translated.LabelVersion_AboutForm;
            buttonOK.Text = CoreLoc.Translated.M_oButtonOK;
        }


        /// <summary>
        /// Releases the designer's component container when the form is disposed explicitly, then
        /// lets the base class clean up.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private System.Windows.Forms.Button buttonRegister;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.PictureBox pictureBoxMirilix;
        private System.Windows.Forms.TextBox textLicense;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.Label labelSerialNumber;
        private System.Windows.Forms.Label labelCompver;
        private IContainer components;
        private Label label1;
        private PictureBox pictureBox1;
        private Button buttonEula;

        /// <summary>
        /// ApplyResources takes position, size and text from the form's resource file. The OK
        /// button serves as both AcceptButton and CancelButton, so Enter and Esc each close the
        /// dialog with DialogResult.OK.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(AboutForm));
            this.buttonRegister = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.pictureBoxMirilix = new System.Windows.Forms.PictureBox();
            this.textLicense = new System.Windows.Forms.TextBox();
            this.labelVersion = new System.Windows.Forms.Label();
            this.labelSerialNumber = new System.Windows.Forms.Label();
            this.labelCompver = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.buttonEula = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMirilix)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonRegister
            // 
            this.buttonRegister.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.buttonRegister, "buttonRegister");
            this.buttonRegister.Name = "buttonRegister";
            this.buttonRegister.UseVisualStyleBackColor = false;
            this.buttonRegister.Click += new System.EventHandler(buttonRegister_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.BackColor = System.Drawing.SystemColors.Control;
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = false;
            // 
            // pictureBoxMirilix
            // 
            resources.ApplyResources(this.pictureBoxMirilix, "pictureBoxMirilix");
            this.pictureBoxMirilix.Name = "pictureBoxMirilix";
            this.pictureBoxMirilix.TabStop = false;
            // 
            // textLicense
            // 
            this.textLicense.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.textLicense, "textLicense");
            this.textLicense.Name = "textLicense";
            this.textLicense.ReadOnly = true;
            // 
            // labelVersion
            // 
            resources.ApplyResources(this.labelVersion, "labelVersion");
            this.labelVersion.Name = "labelVersion";
            // 
            // labelSerialNumber
            // 
            resources.ApplyResources(this.labelSerialNumber, "labelSerialNumber");
            this.labelSerialNumber.Name = "labelSerialNumber";
            // 
            // labelCompver
            // 
            resources.ApplyResources(this.labelCompver, "labelCompver");
            this.labelCompver.Name = "labelCompver";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::SelviDex.Properties.Resources.revu_icon_26x26;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // buttonEula
            // 
            this.buttonEula.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.buttonEula, "buttonEula");
            this.buttonEula.Name = "buttonEula";
            this.buttonEula.UseVisualStyleBackColor = false;
            this.buttonEula.Click += new System.EventHandler(buttonEula_Click);
            // 
            // AboutForm
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.buttonOK;
            this.Controls.Add(this.buttonEula);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labelCompver);
            this.Controls.Add(this.labelSerialNumber);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.textLicense);
            this.Controls.Add(this.pictureBoxMirilix);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonRegister);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.FormAbout_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMirilix)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }


    }
}
