/*
 * Edits the signature preferences: a password timeout in minutes and the paths of the digital ID
 * file and the trusted identities file. LoadSettings fills the controls from the stored values,
 * and SaveSettings writes them back. ValidateSettings checks that any changed path names an
 * existing file. Each browse button opens a file dialog that starts in the folder of the stored
 * path and puts the chosen file into its own text box.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Imaging;
using DradeZa;
using DradeZa.Util;
using System.IO;

namespace Mirilix.Redline.Dialogs.Preferences.Panels
{
	public class PreferencePanelSignature : APreferencePanel
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBoxSignature;
		private System.Windows.Forms.Button buttonTrustedIdentitiesBrowse;
        private System.Windows.Forms.Button buttonDigitalIDsBrowse;
        private System.Windows.Forms.TextBox textBoxTrustedIdentities;
        private System.Windows.Forms.Label labelTrustedIdentities;
        private System.Windows.Forms.TextBox textBoxDigitalIDs;
        private System.Windows.Forms.Label labelDigitalIDs;

        private System.Windows.Forms.Label labelMinutes;
        /// <summary>
        /// Steps by 5 up to a maximum of 60 and starts at 5 until LoadSettings replaces the value.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numericUpDownPasswordTimeout;
        private System.Windows.Forms.Label labelPasswordTimeout;

		public PreferencePanelSignature()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

        public override string Category
        {
            get { return Properties.Resources.TextSignature; }
        }

        internal override void LoadSettings()
        {
            // A stored timeout above 60 or below the control's Minimum makes this assignment throw
            // ArgumentOutOfRangeException.
            numericUpDownPasswordTimeout.Value = PreferenceKeg.SignaturePasswordTimeout;
            textBoxDigitalIDs.Text = PreferenceKeg.SignatureDigitalIDsPath;
            textBoxTrustedIdentities.Text = PreferenceKeg.SignatureTrustedIdentitiesPath;
        }

        internal override void SaveSettings()
        {
            // decimal.ToInt32 truncates toward zero, so a fractional value such as 7.9 would be
            // stored as 7.
            PreferenceKeg.SignaturePasswordTimeout = decimal.ToInt32(numericUpDownPasswordTimeout.Value);
            PreferenceKeg.SignatureDigitalIDsPath = textBoxDigitalIDs.Text;
            PreferenceKeg.SignatureTrustedIdentitiesPath = textBoxTrustedIdentities.Text;
        }

        /// <summary>
        /// Only paths that differ from the stored ones are checked, so an unchanged path passes
        /// even if its file no longer exists. A changed path that is empty or names a missing file
        /// shows the matching error and returns false. Checking stops at the first failure, so the
        /// trusted identities path is not checked when the digital ID path has already failed.
        /// </summary>
        internal override bool ValidateSettings()
        {
            if (textBoxDigitalIDs.Text != PreferenceKeg.SignatureDigitalIDsPath)
            {
                if (!File.Exists(textBoxDigitalIDs.Text))
                {
                    m_oRedline.DoErrorMessage(Properties.Resources.MessageFileNotFoundDigitalID);
                    return false;
                }
            }
            if (textBoxTrustedIdentities.Text != PreferenceKeg.SignatureTrustedIdentitiesPath)
            {
                if (!File.Exists(textBoxTrustedIdentities.Text))
                {
                    m_oRedline.DoErrorMessage(Properties.Resources.MessageFileNotFoundTrustedIdentities);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Open the open dialog to the specific digital ID file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonDigitalIDsBrowse_Click(object sender, EventArgs e)
        {
            using OpenFileDialog dialog = new OpenFileDialog();
            // The start folder comes from the stored path, not from the text box, so a path that
            // was typed but not yet saved does not change it.
            dialog.InitialDirectory = Path.GetDirectoryName(PreferenceKeg.SignatureDigitalIDsPath);
            dialog.Filter = Properties.Resources.FilterDigitalIDFiles;
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                textBoxDigitalIDs.Text = dialog.FileName;
            }
        }
        /// <summary>
        /// Open the open dialog to the specific trusted identities file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonDigitalIDsBrowse2_Click(object sender, System.EventArgs e)
        {
            using OpenFileDialog dialog = new OpenFileDialog();
            // Wired to the trusted identities browse button; it uses the same file filter as the
            // digital ID browse.
            dialog.InitialDirectory = Path.GetDirectoryName(PreferenceKeg.SignatureTrustedIdentitiesPath);
            dialog.Filter = Properties.Resources.FilterDigitalIDFiles;
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                textBoxTrustedIdentities.Text = dialog.FileName;
            }
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePanelSignature));
            this.groupBoxSignature = new System.Windows.Forms.GroupBox();
            this.buttonTrustedIdentitiesBrowse = new System.Windows.Forms.Button();
            this.buttonDigitalIDsBrowse = new System.Windows.Forms.Button();
            this.textBoxTrustedIdentities = new System.Windows.Forms.TextBox();
            this.labelTrustedIdentities = new System.Windows.Forms.Label();
            this.textBoxDigitalIDs = new System.Windows.Forms.TextBox();
            this.labelDigitalIDs = new System.Windows.Forms.Label();

            this.labelMinutes = new System.Windows.Forms.Label();
            this.numericUpDownPasswordTimeout = new System.Windows.Forms.NumericUpDown();
            this.labelPasswordTimeout = new System.Windows.Forms.Label();
            this.groupBoxSignature.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPasswordTimeout)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxSignature
            // 
            this.groupBoxSignature.Controls.Add(this.buttonTrustedIdentitiesBrowse);
            this.groupBoxSignature.Controls.Add(this.buttonDigitalIDsBrowse);
            this.groupBoxSignature.Controls.Add(this.textBoxTrustedIdentities);
            this.groupBoxSignature.Controls.Add(this.labelTrustedIdentities);
            this.groupBoxSignature.Controls.Add(this.textBoxDigitalIDs);
            this.groupBoxSignature.Controls.Add(this.labelDigitalIDs);

            this.groupBoxSignature.Controls.Add(this.labelMinutes);
            this.groupBoxSignature.Controls.Add(this.numericUpDownPasswordTimeout);
            this.groupBoxSignature.Controls.Add(this.labelPasswordTimeout);
            resources.ApplyResources(this.groupBoxSignature, "groupBoxSignature");
            this.groupBoxSignature.Name = "groupBoxSignature";
            this.groupBoxSignature.TabStop = false;
            // 
            // buttonTrustedIdentitiesBrowse
            // 
            resources.ApplyResources(this.buttonTrustedIdentitiesBrowse, "buttonTrustedIdentitiesBrowse");
            this.buttonTrustedIdentitiesBrowse.Name = "buttonTrustedIdentitiesBrowse";
            this.buttonTrustedIdentitiesBrowse.UseVisualStyleBackColor = true;
            this.buttonTrustedIdentitiesBrowse.Click += new System.EventHandler(this.buttonDigitalIDsBrowse2_Click);
            // 
            // buttonDigitalIDsBrowse
            // 
            resources.ApplyResources(this.buttonDigitalIDsBrowse, "buttonDigitalIDsBrowse");
            this.buttonDigitalIDsBrowse.Name = "buttonDigitalIDsBrowse";
            this.buttonDigitalIDsBrowse.UseVisualStyleBackColor = true;
            this.buttonDigitalIDsBrowse.Click += new System.EventHandler(this.buttonDigitalIDsBrowse_Click);
            // 
            // textBoxTrustedIdentities
            // 
            resources.ApplyResources(this.textBoxTrustedIdentities, "textBoxTrustedIdentities");
            this.textBoxTrustedIdentities.Name = "textBoxTrustedIdentities";
            // 
            // labelTrustedIdentities
            // 
            resources.ApplyResources(this.labelTrustedIdentities, "labelTrustedIdentities");
            this.labelTrustedIdentities.Name = "labelTrustedIdentities";
            // 
            // textBoxDigitalIDs
            // 
            resources.ApplyResources(this.textBoxDigitalIDs, "textBoxDigitalIDs");
            this.textBoxDigitalIDs.Name = "textBoxDigitalIDs";
            // 
            // labelDigitalIDs
            // 
            resources.ApplyResources(this.labelDigitalIDs, "labelDigitalIDs");
            this.labelDigitalIDs.Name = "labelDigitalIDs";

            // 
            // labelMinutes
            // 
            resources.ApplyResources(this.labelMinutes, "labelMinutes");
            this.labelMinutes.Name = "labelMinutes";
            // 
            // numericUpDownPasswordTimeout
            // 
            this.numericUpDownPasswordTimeout.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
            resources.ApplyResources(this.numericUpDownPasswordTimeout, "numericUpDownPasswordTimeout");
            this.numericUpDownPasswordTimeout.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.numericUpDownPasswordTimeout.Name = "numericUpDownPasswordTimeout";
            this.numericUpDownPasswordTimeout.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // labelPasswordTimeout
            // 
            resources.ApplyResources(this.labelPasswordTimeout, "labelPasswordTimeout");
            this.labelPasswordTimeout.Name = "labelPasswordTimeout";
            // 
            // PreferencePanelSignature
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxSignature);
            this.Name = "PreferencePanelSignature";
            this.groupBoxSignature.ResumeLayout(false);
            this.groupBoxSignature.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPasswordTimeout)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

	}


}
