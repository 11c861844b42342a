/*
 * Builds the tab's controls (two group boxes holding password boxes, checkboxes and combo boxes),
 * applies their resource layout, and wires their events to the handlers in the other partial part.
 * The constructor must call InitializeComponent before LocalizeTextContent, which replaces the
 * combo items by index.
 */
#region Using directives

using System;
using System.Windows.Forms;

#endregion

namespace Mirilix.Tab
{
	public partial class PDFSecurity2Tab
	{
		#region Windows

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Components are released only on an explicit Dispose, not on the finalizer path.
			if( disposing )
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PDFSecurity2Tab));
			this.groupBoxPDFSecurity = new System.Windows.Forms.GroupBox();
			this.checkBoxPromptAtCreation = new System.Windows.Forms.CheckBox();
			this.textBoxMasterPassword2 = new PasswordTextBox();
			this.textBoxMasterPassword1 = new PasswordTextBox();
			this.textBoxOpenPassword2 = new PasswordTextBox();
			this.textBoxOpenPassword1 = new PasswordTextBox();
			this.labelConfirm2 = new System.Windows.Forms.Label();
			this.labelMasterPassword = new System.Windows.Forms.Label();
			this.checkBoxRequireOpenPassword = new System.Windows.Forms.CheckBox();
			this.checkBoxEnablePermissions = new System.Windows.Forms.CheckBox();
			this.labelOpenPassword = new System.Windows.Forms.Label();
			this.labelConfirmOpen = new System.Windows.Forms.Label();
			this.groupBoxSetPermissions = new System.Windows.Forms.GroupBox();
			this.comboBoxAllowChanges = new System.Windows.Forms.ComboBox();
			this.checkBoxAllowChanges = new System.Windows.Forms.CheckBox();
			this.checkBoxCopyForAccess = new System.Windows.Forms.CheckBox();
			this.comboBoxPrintQuality = new System.Windows.Forms.ComboBox();
			this.checkBoxCopy = new System.Windows.Forms.CheckBox();
			this.checkBoxAllowPrinting = new System.Windows.Forms.CheckBox();
			this.groupBoxPDFSecurity.SuspendLayout();
			this.groupBoxSetPermissions.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxPDFSecurity
			// 
			this.groupBoxPDFSecurity.Controls.Add(this.checkBoxPromptAtCreation);
			this.groupBoxPDFSecurity.Controls.Add(this.textBoxMasterPassword2);
			this.groupBoxPDFSecurity.Controls.Add(this.textBoxMasterPassword1);
			this.groupBoxPDFSecurity.Controls.Add(this.textBoxOpenPassword2);
			this.groupBoxPDFSecurity.Controls.Add(this.textBoxOpenPassword1);
			this.groupBoxPDFSecurity.Controls.Add(this.labelConfirm2);
			this.groupBoxPDFSecurity.Controls.Add(this.labelMasterPassword);
			this.groupBoxPDFSecurity.Controls.Add(this.checkBoxRequireOpenPassword);
			this.groupBoxPDFSecurity.Controls.Add(this.checkBoxEnablePermissions);
			this.groupBoxPDFSecurity.Controls.Add(this.labelOpenPassword);
			this.groupBoxPDFSecurity.Controls.Add(this.labelConfirmOpen);
			resources.ApplyResources(this.groupBoxPDFSecurity, "groupBoxPDFSecurity");
			this.groupBoxPDFSecurity.Name = "groupBoxPDFSecurity";
			this.groupBoxPDFSecurity.TabStop = false;
			// 
			// checkBoxPromptAtCreation
			// 
			resources.ApplyResources(this.checkBoxPromptAtCreation, "checkBoxPromptAtCreation");
			this.checkBoxPromptAtCreation.Name = "checkBoxPromptAtCreation";
			this.checkBoxPromptAtCreation.UseVisualStyleBackColor = true;
			this.checkBoxPromptAtCreation.CheckedChanged += new System.EventHandler(this.checkBoxPromptAtCreation_CheckedChanged);
			// 
			// textBoxMasterPassword2
			// 
			resources.ApplyResources(this.textBoxMasterPassword2, "textBoxMasterPassword2");
			this.textBoxMasterPassword2.Name = "textBoxMasterPassword2";
			this.textBoxMasterPassword2.UseSystemPasswordChar = true;
			this.textBoxMasterPassword2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.textBox_MouseMove);
			this.textBoxMasterPassword2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.textBox_MouseDown);
			this.textBoxMasterPassword2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.textBox_MouseUp);
			this.textBoxMasterPassword2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxMasterPassword2_KeyPress);
			// 
			// textBoxMasterPassword1
			// 
			resources.ApplyResources(this.textBoxMasterPassword1, "textBoxMasterPassword1");
			this.textBoxMasterPassword1.Name = "textBoxMasterPassword1";
			this.textBoxMasterPassword1.UseSystemPasswordChar = true;
			this.textBoxMasterPassword1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.textBox_MouseMove);
			this.textBoxMasterPassword1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.textBox_MouseDown);
			this.textBoxMasterPassword1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.textBox_MouseUp);
			this.textBoxMasterPassword1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxMasterPassword1_KeyPress);
			// 
			// textBoxOpenPassword2
			// 
			resources.ApplyResources(this.textBoxOpenPassword2, "textBoxOpenPassword2");
			this.textBoxOpenPassword2.Name = "textBoxOpenPassword2";
			this.textBoxOpenPassword2.UseSystemPasswordChar = true;
			this.textBoxOpenPassword2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.textBox_MouseMove);
			this.textBoxOpenPassword2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.textBox_MouseDown);
			this.textBoxOpenPassword2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.textBox_MouseUp);
			this.textBoxOpenPassword2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxOpenPassword2_KeyPress);
			// 
			// textBoxOpenPassword1
			// 
			resources.ApplyResources(this.textBoxOpenPassword1, "textBoxOpenPassword1");
			this.textBoxOpenPassword1.Name = "textBoxOpenPassword1";
			this.textBoxOpenPassword1.UseSystemPasswordChar = true;
			this.textBoxOpenPassword1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.textBox_MouseMove);
			this.textBoxOpenPassword1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.textBox_MouseDown);
			this.textBoxOpenPassword1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.textBox_MouseUp);
			this.textBoxOpenPassword1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxOpenPassword1_KeyPress);
			// 
			// labelConfirm2
			// 
			resources.ApplyResources(this.labelConfirm2, "labelConfirm2");
			this.labelConfirm2.Name = "labelConfirm2";
			// 
			// labelMasterPassword
			// 
			resources.ApplyResources(this.labelMasterPassword, "labelMasterPassword");
			this.labelMasterPassword.Name = "labelMasterPassword";
			// 
			// checkBoxRequireOpenPassword
			// 
			resources.ApplyResources(this.checkBoxRequireOpenPassword, "checkBoxRequireOpenPassword");
			this.checkBoxRequireOpenPassword.Name = "checkBoxRequireOpenPassword";
			this.checkBoxRequireOpenPassword.UseVisualStyleBackColor = true;
			this.checkBoxRequireOpenPassword.CheckedChanged += new System.EventHandler(this.checkBoxRequireOpenPassword_CheckedChanged);
			// 
			// checkBoxEnablePermissions
			// 
			resources.ApplyResources(this.checkBoxEnablePermissions, "checkBoxEnablePermissions");
			this.checkBoxEnablePermissions.Name = "checkBoxEnablePermissions";
			this.checkBoxEnablePermissions.UseVisualStyleBackColor = true;
			this.checkBoxEnablePermissions.CheckedChanged += new System.EventHandler(this.checkBoxEnablePermissions_CheckedChanged);
			// 
			// labelOpenPassword
			// 
			resources.ApplyResources(this.labelOpenPassword, "labelOpenPassword");
			this.labelOpenPassword.Name = "labelOpenPassword";
			// 
			// labelConfirmOpen
			// 
			resources.ApplyResources(this.labelConfirmOpen, "labelConfirmOpen");
			this.labelConfirmOpen.Name = "labelConfirmOpen";
			// 
			// groupBoxSetPermissions
			// 
			this.groupBoxSetPermissions.Controls.Add(this.comboBoxAllowChanges);
			this.groupBoxSetPermissions.Controls.Add(this.checkBoxAllowChanges);
			this.groupBoxSetPermissions.Controls.Add(this.checkBoxCopyForAccess);
			this.groupBoxSetPermissions.Controls.Add(this.comboBoxPrintQuality);
			this.groupBoxSetPermissions.Controls.Add(this.checkBoxCopy);
			this.groupBoxSetPermissions.Controls.Add(this.checkBoxAllowPrinting);
			resources.ApplyResources(this.groupBoxSetPermissions, "groupBoxSetPermissions");
			this.groupBoxSetPermissions.Name = "groupBoxSetPermissions";
			this.groupBoxSetPermissions.TabStop = false;
			// 
			// comboBoxAllowChanges
			// 
			this.comboBoxAllowChanges.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxAllowChanges.FormattingEnabled = true;
			this.comboBoxAllowChanges.Items.AddRange(new object[] {
            "comboBoxAllowChanges.Items",
            "comboBoxAllowChanges.Items1",
            "comboBoxAllowChanges.Items2",
            "comboBoxAllowChanges.Items3"});
			resources.ApplyResources(this.comboBoxAllowChanges, "comboBoxAllowChanges");
			this.comboBoxAllowChanges.Name = "comboBoxAllowChanges";
			// 
			// checkBoxAllowChanges
			// 
			resources.ApplyResources(this.checkBoxAllowChanges, "checkBoxAllowChanges");
			this.checkBoxAllowChanges.Name = "checkBoxAllowChanges";
			this.checkBoxAllowChanges.UseVisualStyleBackColor = true;
			this.checkBoxAllowChanges.CheckedChanged += new System.EventHandler(this.checkBoxAllowChanges_CheckedChanged);
			// 
			// checkBoxCopyForAccess
			// 
			resources.ApplyResources(this.checkBoxCopyForAccess, "checkBoxCopyForAccess");
			this.checkBoxCopyForAccess.Name = "checkBoxCopyForAccess";
			this.checkBoxCopyForAccess.UseVisualStyleBackColor = true;
			this.checkBoxCopyForAccess.CheckedChanged += new System.EventHandler(this.checkBoxCopyForAccess_CheckedChanged);
			// 
			// comboBoxPrintQuality
			// 
			this.comboBoxPrintQuality.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPrintQuality.FormattingEnabled = true;
			this.comboBoxPrintQuality.Items.AddRange(new object[] {
            "comboBoxPrintQuality.Items",
            "comboBoxPrintQuality.Items1"});
			resources.ApplyResources(this.comboBoxPrintQuality, "comboBoxPrintQuality");
			this.comboBoxPrintQuality.Name = "comboBoxPrintQuality";
			// 
			// checkBoxCopy
			// 
			resources.ApplyResources(this.checkBoxCopy, "checkBoxCopy");
			this.checkBoxCopy.Name = "checkBoxCopy";
			this.checkBoxCopy.UseVisualStyleBackColor = true;
			this.checkBoxCopy.CheckedChanged += new System.EventHandler(this.checkBoxCopy_CheckedChanged);
			// 
			// checkBoxAllowPrinting
			// 
			resources.ApplyResources(this.checkBoxAllowPrinting, "checkBoxAllowPrinting");
			this.checkBoxAllowPrinting.Name = "checkBoxAllowPrinting";
			this.checkBoxAllowPrinting.UseVisualStyleBackColor = true;
			this.checkBoxAllowPrinting.CheckedChanged += new System.EventHandler(this.checkBoxAllowPrinting_CheckedChanged);
			// 
			// PDFSecurity2Tab
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.groupBoxPDFSecurity);
			this.Controls.Add(this.groupBoxSetPermissions);
			this.Name = "PDFSecurity2Tab";
			this.groupBoxPDFSecurity.ResumeLayout(false);
			this.groupBoxPDFSecurity.PerformLayout();
			this.groupBoxSetPermissions.ResumeLayout(false);
			this.groupBoxSetPermissions.PerformLayout();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// The required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBoxPDFSecurity;
		/// <summary>
		/// All four password boxes share the mouse handlers that select a cached mask with one
		/// click.
		/// </summary>
		private PasswordTextBox textBoxMasterPassword2;
		private PasswordTextBox textBoxMasterPassword1;
		private PasswordTextBox textBoxOpenPassword2;
		private PasswordTextBox textBoxOpenPassword1;
		private System.Windows.Forms.Label labelConfirm2;
		private System.Windows.Forms.Label labelMasterPassword;
		private System.Windows.Forms.CheckBox checkBoxRequireOpenPassword;
		private System.Windows.Forms.CheckBox checkBoxEnablePermissions;
		private System.Windows.Forms.Label labelOpenPassword;
		private System.Windows.Forms.Label labelConfirmOpen;
		private System.Windows.Forms.GroupBox groupBoxSetPermissions;
		/// <summary>
		/// Item order must match the CHANGE_INDEX constants 0 to 3, because SelectedIndex is read
		/// and set by those values.
		/// </summary>
		private System.Windows.Forms.ComboBox comboBoxAllowChanges;
		private System.Windows.Forms.CheckBox checkBoxAllowChanges;
		private System.Windows.Forms.CheckBox checkBoxCopyForAccess;
		private System.Windows.Forms.ComboBox comboBoxPrintQuality;
		private System.Windows.Forms.CheckBox checkBoxCopy;
		private System.Windows.Forms.CheckBox checkBoxAllowPrinting;
		private System.Windows.Forms.CheckBox checkBoxPromptAtCreation;

		#endregion

		#endregion
	}
}
