/*
 * Copies signing preferences between PreferenceKeg and the panel's controls: a password timeout,
 * two file paths and an algorithm index. The constructor builds the algorithm list once and adds a
 * second entry only when the OS major version is 6 or higher, so LoadSettings clamps a stored
 * index to the list. ValidateSettings rejects a path that was edited but names no existing file,
 * and it shows an error. The browse buttons only fill the text boxes; nothing reaches
 * PreferenceKeg until SaveSettings runs.
 */
using System;
using System.Windows.Forms;
using System.IO;
using DradeZa;

namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
	public class PreferencePanelSignature : APreferencePanel
	{
		public override string Category
		{
			get { return Properties.Resources.StrPreferencePanelSignature; }
		}

		public override string Key
		{
			get { return "Signature"; }
		}

		public PreferencePanelSignature()
		{
			InitializeComponent();

			bool winSevenOrNewer = Environment.OSVersion.Version.Major >= 6;

			// The stored value is the item's index, so SHA-1 stays first and index 0 means the
			// same thing on every system.
			comboBoxAlgorithm.Items.Add("SHA-1");
			if (winSevenOrNewer)
				comboBoxAlgorithm.Items.Add("SHA-256");
		}

		public override void LoadSettings()
		{
			numericUpDownPasswordTimeout.Value = PreferenceKeg.SignaturePasswordTimeout;
			textBoxDigitalIDs.Text = PreferenceKeg.SignatureDigitalIDsPath;
			textBoxTrustedIdentities.Text = PreferenceKeg.SignatureTrustedIdentitiesPath;
			int algorithm = PreferenceKeg.SignatureAlgorithm;
			// For example, a stored 1 saved where SHA-256 was offered falls back to 0 when only
			// one item exists; negative values fall back to 0 as well.
			if (algorithm >= comboBoxAlgorithm.Items.Count || algorithm < 0)
				algorithm = 0;
			comboBoxAlgorithm.SelectedIndex = algorithm;
		}

		public override void SaveSettings()
		{
			// The box steps by 5 up to 60; ToInt32 drops any fraction.
			PreferenceKeg.SignaturePasswordTimeout = Decimal.ToInt32(numericUpDownPasswordTimeout.Value);
			PreferenceKeg.SignatureDigitalIDsPath = textBoxDigitalIDs.Text;
			PreferenceKeg.SignatureTrustedIdentitiesPath = textBoxTrustedIdentities.Text;
			PreferenceKeg.SignatureAlgorithm = comboBoxAlgorithm.SelectedIndex;
		}

		public override bool ValidateSettings()
		{
			// An unchanged path passes even if its file has gone, so only edited paths are
			// checked.
			if (textBoxDigitalIDs.Text != PreferenceKeg.SignatureDigitalIDsPath &&
				!File.Exists(textBoxDigitalIDs.Text))
			{
				Redline.Core.DoErrorMessage(Properties.Resources.ErrStrErrorLoadingDigitalIDs);
				return false;
			}

			// The first failing check returns, so at most one error is shown per call.
			if (textBoxTrustedIdentities.Text != PreferenceKeg.SignatureTrustedIdentitiesPath &&
				!File.Exists(textBoxTrustedIdentities.Text))
			{
				Redline.Core.DoErrorMessage(Properties.Resources.ErrStrErrorLoadingTrustedIDs);
				return false;
			}
			
			return true;
		}

		private void buttonDigitalIDsBrowse_Click(object sender, EventArgs e)
		{
			using OpenFileDialog ofdDigitalID = new OpenFileDialog();
			// Starts in the folder of the stored path, not of the text box, so after an unsaved
			// edit the dialog still opens where the saved file is.
			ofdDigitalID.InitialDirectory = Path.GetDirectoryName(PreferenceKeg.SignatureDigitalIDsPath);
			ofdDigitalID.Filter = Properties.Resources.StrFilterXML;
			
			// Cancelling leaves the text box as it was.
			if (ofdDigitalID.ShowDialog(this) == DialogResult.OK)
			{
					textBoxDigitalIDs.Text = ofdDigitalID.FileName;
			}
		}

		private void buttonTrustedIdentitiesBrowse_Click(object sender, EventArgs e)
		{
			using OpenFileDialog ofdTrustedIdentity = new OpenFileDialog();
			ofdTrustedIdentity.InitialDirectory = Path.GetDirectoryName(PreferenceKeg.SignatureTrustedIdentitiesPath);
			ofdTrustedIdentity.Filter = Properties.Resources.StrFilterXML;
			
			if (ofdTrustedIdentity.ShowDialog(this) == DialogResult.OK)
			{
				textBoxTrustedIdentities.Text = ofdTrustedIdentity.FileName;
			}
		}



		#region Windows Form Designer generated code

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
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePanelSignature));
			this.groupBoxSignature = new System.Windows.Forms.GroupBox();
			this.labelAlgorithm = new System.Windows.Forms.Label();
			this.comboBoxAlgorithm = new System.Windows.Forms.ComboBox();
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
			this.groupBoxSignature.Controls.Add(this.labelAlgorithm);
			this.groupBoxSignature.Controls.Add(this.comboBoxAlgorithm);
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
			// labelAlgorithm
			// 
			resources.ApplyResources(this.labelAlgorithm, "labelAlgorithm");
			this.labelAlgorithm.Name = "labelAlgorithm";
			// 
			// comboBoxAlgorithm
			// 
			this.comboBoxAlgorithm.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxAlgorithm.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxAlgorithm, "comboBoxAlgorithm");
			this.comboBoxAlgorithm.Name = "comboBoxAlgorithm";
			// 
			// buttonTrustedIdentitiesBrowse
			// 
			resources.ApplyResources(this.buttonTrustedIdentitiesBrowse, "buttonTrustedIdentitiesBrowse");
			this.buttonTrustedIdentitiesBrowse.Name = "buttonTrustedIdentitiesBrowse";
			this.buttonTrustedIdentitiesBrowse.UseVisualStyleBackColor = true;
			this.buttonTrustedIdentitiesBrowse.Click += new System.EventHandler(this.buttonTrustedIdentitiesBrowse_Click);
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

		#region Private parts

		/// <summary>
		/// Not assigned in InitializeComponent, so Dispose's null check skips it.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBoxSignature;
		private System.Windows.Forms.Button buttonTrustedIdentitiesBrowse;
		private System.Windows.Forms.Button buttonDigitalIDsBrowse;
		private System.Windows.Forms.TextBox textBoxTrustedIdentities;
		private System.Windows.Forms.Label labelTrustedIdentities;
		private System.Windows.Forms.TextBox textBoxDigitalIDs;
		private System.Windows.Forms.Label labelDigitalIDs;
		private System.Windows.Forms.Label labelMinutes;
		private System.Windows.Forms.NumericUpDown numericUpDownPasswordTimeout;
		private System.Windows.Forms.Label labelPasswordTimeout;
		private System.Windows.Forms.Label labelAlgorithm;
		private System.Windows.Forms.ComboBox comboBoxAlgorithm;
		#endregion
	}
}
