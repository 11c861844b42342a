using Mirilix.Admin.Reader.Properties;


namespace Mirilix.Admin.Reader
{
	partial class FormAdminReader
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAdminReader));
            this.mainMenu = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showLogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.commandLineOptionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.administratorHelpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutAdministratorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.groupBoxMirilixVu = new System.Windows.Forms.GroupBox();
            this.checkBoxQuickLaunch = new System.Windows.Forms.CheckBox();
            this.checkBoxRevuDefaultPDFViewer = new System.Windows.Forms.CheckBox();
            this.buttonResetVuSettings = new System.Windows.Forms.Button();
            this.radioButtonDefaultPDFViewer32 = new System.Windows.Forms.RadioButton();
            this.buttonBackupVuSettings = new System.Windows.Forms.Button();
            this.radioButtonDefaultPDFViewer64 = new System.Windows.Forms.RadioButton();
            this.buttonRestoreVuSettings = new System.Windows.Forms.Button();
            this.groupBoxPDFIconColor = new System.Windows.Forms.GroupBox();
            this.radioButtonRevuDocBlue = new System.Windows.Forms.RadioButton();
            this.radioButtonRevuDocRed = new System.Windows.Forms.RadioButton();
            this.groupBoxWebBrowser = new System.Windows.Forms.GroupBox();
            this.checkBoxDisplayPDFInBrowser = new System.Windows.Forms.CheckBox();
            this.groupBoxLanguage = new System.Windows.Forms.GroupBox();
            this.comboBoxLanguage = new System.Windows.Forms.ComboBox();
            this.groupBoxLogging = new System.Windows.Forms.GroupBox();
            this.linkLabelLogAdmin = new System.Windows.Forms.LinkLabel();
            this.linkLabelVu = new System.Windows.Forms.LinkLabel();
            this.buttonSendLogs = new System.Windows.Forms.Button();
            this.buttonLogExplore = new System.Windows.Forms.Button();
            this.textBoxLogFolder = new System.Windows.Forms.TextBox();
            this.labelLogFolder = new System.Windows.Forms.Label();
            this.buttonClearAll = new System.Windows.Forms.Button();
            this.buttonApply = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.saveFileDialogSettingsBackup = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialogSettingsRestore = new System.Windows.Forms.OpenFileDialog();
            this.mainMenu.SuspendLayout();
            this.groupBoxMirilixVu.SuspendLayout();
            this.groupBoxPDFIconColor.SuspendLayout();
            this.groupBoxWebBrowser.SuspendLayout();
            this.groupBoxLanguage.SuspendLayout();
            this.groupBoxLogging.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.helpToolStripMenuItem});
            resources.ApplyResources(this.mainMenu, "mainMenu");
            this.mainMenu.Name = "mainMenu";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showLogToolStripMenuItem,
            this.toolStripMenuItemSeparator2,
            this.saveToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
            // 
            // showLogToolStripMenuItem
            // 
            this.showLogToolStripMenuItem.Name = "showLogToolStripMenuItem";
            resources.ApplyResources(this.showLogToolStripMenuItem, "showLogToolStripMenuItem");
            this.showLogToolStripMenuItem.Click += new System.EventHandler(this.showLogToolStripMenuItem_Click);
            // 
            // toolStripMenuItemSeparator2
            // 
            this.toolStripMenuItemSeparator2.Name = "toolStripMenuItemSeparator2";
            resources.ApplyResources(this.toolStripMenuItemSeparator2, "toolStripMenuItemSeparator2");
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            resources.ApplyResources(this.saveToolStripMenuItem, "saveToolStripMenuItem");
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.commandLineOptionsToolStripMenuItem,
            this.toolStripMenuItemSeparator,
            this.administratorHelpToolStripMenuItem,
            this.aboutAdministratorToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
            // 
            // commandLineOptionsToolStripMenuItem
            // 
            this.commandLineOptionsToolStripMenuItem.Name = "commandLineOptionsToolStripMenuItem";
            resources.ApplyResources(this.commandLineOptionsToolStripMenuItem, "commandLineOptionsToolStripMenuItem");
            this.commandLineOptionsToolStripMenuItem.Click += new System.EventHandler(this.commandLineOptionsToolStripMenuItem_Click);
            // 
            // toolStripMenuItemSeparator
            // 
            this.toolStripMenuItemSeparator.Name = "toolStripMenuItemSeparator";
            resources.ApplyResources(this.toolStripMenuItemSeparator, "toolStripMenuItemSeparator");
            // 
            // administratorHelpToolStripMenuItem
            // 
            this.administratorHelpToolStripMenuItem.Name = "administratorHelpToolStripMenuItem";
            resources.ApplyResources(this.administratorHelpToolStripMenuItem, "administratorHelpToolStripMenuItem");
            this.administratorHelpToolStripMenuItem.Click += new System.EventHandler(this.administratorHelpToolStripMenuItem_Click);
            // 
            // aboutAdministratorToolStripMenuItem
            // 
            this.aboutAdministratorToolStripMenuItem.Name = "aboutAdministratorToolStripMenuItem";
            resources.ApplyResources(this.aboutAdministratorToolStripMenuItem, "aboutAdministratorToolStripMenuItem");
            this.aboutAdministratorToolStripMenuItem.Click += new System.EventHandler(this.aboutAdministratorToolStripMenuItem_Click);
            // 
            // groupBoxMirilixVu
            // 
            this.groupBoxMirilixVu.Controls.Add(this.checkBoxQuickLaunch);
            this.groupBoxMirilixVu.Controls.Add(this.checkBoxRevuDefaultPDFViewer);
            this.groupBoxMirilixVu.Controls.Add(this.buttonResetVuSettings);
            this.groupBoxMirilixVu.Controls.Add(this.radioButtonDefaultPDFViewer32);
            this.groupBoxMirilixVu.Controls.Add(this.buttonBackupVuSettings);
            this.groupBoxMirilixVu.Controls.Add(this.radioButtonDefaultPDFViewer64);
            this.groupBoxMirilixVu.Controls.Add(this.buttonRestoreVuSettings);
            resources.ApplyResources(this.groupBoxMirilixVu, "groupBoxMirilixVu");
            this.groupBoxMirilixVu.Name = "groupBoxMirilixVu";
            this.groupBoxMirilixVu.TabStop = false;
            // 
            // checkBoxQuickLaunch
            // 
            resources.ApplyResources(this.checkBoxQuickLaunch, "checkBoxQuickLaunch");
            this.checkBoxQuickLaunch.Name = "checkBoxQuickLaunch";
            this.checkBoxQuickLaunch.UseVisualStyleBackColor = true;
            this.checkBoxQuickLaunch.CheckedChanged += new System.EventHandler(this.checkBoxQuickLaunch_CheckedChanged);
            // 
            // checkBoxRevuDefaultPDFViewer
            // 
            resources.ApplyResources(this.checkBoxRevuDefaultPDFViewer, "checkBoxRevuDefaultPDFViewer");
            this.checkBoxRevuDefaultPDFViewer.Name = "checkBoxRevuDefaultPDFViewer";
            this.checkBoxRevuDefaultPDFViewer.UseVisualStyleBackColor = true;
            this.checkBoxRevuDefaultPDFViewer.CheckedChanged += new System.EventHandler(this.checkBoxRevuDefaultPDFViewer_CheckedChanged);
            // 
            // buttonResetVuSettings
            // 
            resources.ApplyResources(this.buttonResetVuSettings, "buttonResetVuSettings");
            this.buttonResetVuSettings.Name = "buttonResetVuSettings";
            this.buttonResetVuSettings.UseVisualStyleBackColor = true;
            this.buttonResetVuSettings.Click += new System.EventHandler(this.buttonResetVuSettings_Click);
            // 
            // radioButtonDefaultPDFViewer32
            // 
            resources.ApplyResources(this.radioButtonDefaultPDFViewer32, "radioButtonDefaultPDFViewer32");
            this.radioButtonDefaultPDFViewer32.Name = "radioButtonDefaultPDFViewer32";
            this.radioButtonDefaultPDFViewer32.TabStop = true;
            this.radioButtonDefaultPDFViewer32.UseVisualStyleBackColor = true;
            this.radioButtonDefaultPDFViewer32.CheckedChanged += new System.EventHandler(this.radioButtonDefaultPDFViewer32_CheckedChanged);
            // 
            // buttonBackupVuSettings
            // 
            resources.ApplyResources(this.buttonBackupVuSettings, "buttonBackupVuSettings");
            this.buttonBackupVuSettings.Name = "buttonBackupVuSettings";
            this.buttonBackupVuSettings.UseVisualStyleBackColor = true;
            this.buttonBackupVuSettings.Click += new System.EventHandler(this.buttonBackupVuSettings_Click);
            // 
            // radioButtonDefaultPDFViewer64
            // 
            resources.ApplyResources(this.radioButtonDefaultPDFViewer64, "radioButtonDefaultPDFViewer64");
            this.radioButtonDefaultPDFViewer64.Name = "radioButtonDefaultPDFViewer64";
            this.radioButtonDefaultPDFViewer64.TabStop = true;
            this.radioButtonDefaultPDFViewer64.UseVisualStyleBackColor = true;
            this.radioButtonDefaultPDFViewer64.CheckedChanged += new System.EventHandler(this.radioButtonDefaultPDFViewer64_CheckedChanged);
            // 
            // buttonRestoreVuSettings
            // 
            resources.ApplyResources(this.buttonRestoreVuSettings, "buttonRestoreVuSettings");
            this.buttonRestoreVuSettings.Name = "buttonRestoreVuSettings";
            this.buttonRestoreVuSettings.UseVisualStyleBackColor = true;
            this.buttonRestoreVuSettings.Click += new System.EventHandler(this.buttonRestoreVuSettings_Click);
            // 
            // groupBoxPDFIconColor
            // 
            resources.ApplyResources(this.groupBoxPDFIconColor, "groupBoxPDFIconColor");
            this.groupBoxPDFIconColor.Controls.Add(this.radioButtonRevuDocBlue);
            this.groupBoxPDFIconColor.Controls.Add(this.radioButtonRevuDocRed);
            this.groupBoxPDFIconColor.Name = "groupBoxPDFIconColor";
            this.groupBoxPDFIconColor.TabStop = false;
            // 
            // radioButtonRevuDocBlue
            // 
            this.radioButtonRevuDocBlue.Checked = true;
            resources.ApplyResources(this.radioButtonRevuDocBlue, "radioButtonRevuDocBlue");
            this.radioButtonRevuDocBlue.Name = "radioButtonRevuDocBlue";
            this.radioButtonRevuDocBlue.TabStop = true;
            this.radioButtonRevuDocBlue.UseVisualStyleBackColor = true;
            this.radioButtonRevuDocBlue.CheckedChanged += new System.EventHandler(this.radioButtonRevuDocBlue_CheckedChanged);
            // 
            // radioButtonRevuDocRed
            // 
            resources.ApplyResources(this.radioButtonRevuDocRed, "radioButtonRevuDocRed");
            this.radioButtonRevuDocRed.Name = "radioButtonRevuDocRed";
            this.radioButtonRevuDocRed.UseVisualStyleBackColor = true;
            this.radioButtonRevuDocRed.CheckedChanged += new System.EventHandler(this.radioButtonRevuDocRed_CheckedChanged);
            // 
            // groupBoxWebBrowser
            // 
            resources.ApplyResources(this.groupBoxWebBrowser, "groupBoxWebBrowser");
            this.groupBoxWebBrowser.Controls.Add(this.checkBoxDisplayPDFInBrowser);
            this.groupBoxWebBrowser.Name = "groupBoxWebBrowser";
            this.groupBoxWebBrowser.TabStop = false;
            // 
            // checkBoxDisplayPDFInBrowser
            // 
            resources.ApplyResources(this.checkBoxDisplayPDFInBrowser, "checkBoxDisplayPDFInBrowser");
            this.checkBoxDisplayPDFInBrowser.Name = "checkBoxDisplayPDFInBrowser";
            this.checkBoxDisplayPDFInBrowser.UseVisualStyleBackColor = true;
            this.checkBoxDisplayPDFInBrowser.CheckedChanged += new System.EventHandler(this.checkBoxDisplayPDFInBrowser_CheckedChanged);
            // 
            // groupBoxLanguage
            // 
            resources.ApplyResources(this.groupBoxLanguage, "groupBoxLanguage");
            this.groupBoxLanguage.Controls.Add(this.comboBoxLanguage);
            this.groupBoxLanguage.Name = "groupBoxLanguage";
            this.groupBoxLanguage.TabStop = false;
            // 
            // comboBoxLanguage
            // 
            this.comboBoxLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLanguage.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxLanguage, "comboBoxLanguage");
            this.comboBoxLanguage.Name = "comboBoxLanguage";
            this.comboBoxLanguage.SelectedIndexChanged += new System.EventHandler(this.comboBoxLanguage_SelectedIndexChanged);
            // 
            // groupBoxLogging
            // 
            resources.ApplyResources(this.groupBoxLogging, "groupBoxLogging");
            this.groupBoxLogging.Controls.Add(this.linkLabelLogAdmin);
            this.groupBoxLogging.Controls.Add(this.linkLabelVu);
            this.groupBoxLogging.Controls.Add(this.buttonSendLogs);
            this.groupBoxLogging.Controls.Add(this.buttonLogExplore);
            this.groupBoxLogging.Controls.Add(this.textBoxLogFolder);
            this.groupBoxLogging.Controls.Add(this.labelLogFolder);
            this.groupBoxLogging.Controls.Add(this.buttonClearAll);
            this.groupBoxLogging.Name = "groupBoxLogging";
            this.groupBoxLogging.TabStop = false;
            // 
            // linkLabelLogAdmin
            // 
            resources.ApplyResources(this.linkLabelLogAdmin, "linkLabelLogAdmin");
            this.linkLabelLogAdmin.Name = "linkLabelLogAdmin";
            this.linkLabelLogAdmin.TabStop = true;
            this.linkLabelLogAdmin.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelLogAdmin_LinkClicked);
            // 
            // linkLabelVu
            // 
            resources.ApplyResources(this.linkLabelVu, "linkLabelVu");
            this.linkLabelVu.Name = "linkLabelVu";
            this.linkLabelVu.TabStop = true;
            this.linkLabelVu.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelVu_LinkClicked);
            // 
            // buttonSendLogs
            // 
            resources.ApplyResources(this.buttonSendLogs, "buttonSendLogs");
            this.buttonSendLogs.Name = "buttonSendLogs";
            this.buttonSendLogs.UseVisualStyleBackColor = true;
            this.buttonSendLogs.Click += new System.EventHandler(this.buttonSendLogs_Click);
            // 
            // buttonLogExplore
            // 
            resources.ApplyResources(this.buttonLogExplore, "buttonLogExplore");
            this.buttonLogExplore.Name = "buttonLogExplore";
            this.buttonLogExplore.Click += new System.EventHandler(this.buttonLogExplore_Click);
            // 
            // textBoxLogFolder
            // 
            resources.ApplyResources(this.textBoxLogFolder, "textBoxLogFolder");
            this.textBoxLogFolder.Name = "textBoxLogFolder";
            this.textBoxLogFolder.ReadOnly = true;
            // 
            // labelLogFolder
            // 
            resources.ApplyResources(this.labelLogFolder, "labelLogFolder");
            this.labelLogFolder.Name = "labelLogFolder";
            // 
            // buttonClearAll
            // 
            resources.ApplyResources(this.buttonClearAll, "buttonClearAll");
            this.buttonClearAll.Name = "buttonClearAll";
            this.buttonClearAll.Click += new System.EventHandler(this.buttonClearAll_Click);
            // 
            // buttonApply
            // 
            resources.ApplyResources(this.buttonApply, "buttonApply");
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // saveFileDialogSettingsBackup
            // 
            resources.ApplyResources(this.saveFileDialogSettingsBackup, "saveFileDialogSettingsBackup");
            // 
            // openFileDialogSettingsRestore
            // 
            this.openFileDialogSettingsRestore.FileName = "Backup.zip";
            resources.ApplyResources(this.openFileDialogSettingsRestore, "openFileDialogSettingsRestore");
            // 
            // FormAdminReader
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxWebBrowser);
            this.Controls.Add(this.buttonApply);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.groupBoxLogging);
            this.Controls.Add(this.groupBoxLanguage);
            this.Controls.Add(this.groupBoxPDFIconColor);
            this.Controls.Add(this.groupBoxMirilixVu);
            this.Controls.Add(this.mainMenu);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MainMenuStrip = this.mainMenu;
            this.MaximizeBox = false;
            this.Name = "FormAdminReader";
            this.Load += new System.EventHandler(this.FormAdminReader_Load);
            this.mainMenu.ResumeLayout(false);
            this.mainMenu.PerformLayout();
            this.groupBoxMirilixVu.ResumeLayout(false);
            this.groupBoxMirilixVu.PerformLayout();
            this.groupBoxPDFIconColor.ResumeLayout(false);
            this.groupBoxWebBrowser.ResumeLayout(false);
            this.groupBoxLanguage.ResumeLayout(false);
            this.groupBoxLogging.ResumeLayout(false);
            this.groupBoxLogging.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.MenuStrip mainMenu;
		private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem showLogToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem commandLineOptionsToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItemSeparator;
		private System.Windows.Forms.ToolStripMenuItem administratorHelpToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem aboutAdministratorToolStripMenuItem;
		private System.Windows.Forms.GroupBox groupBoxMirilixVu;
		private System.Windows.Forms.CheckBox checkBoxQuickLaunch;
		private System.Windows.Forms.CheckBox checkBoxRevuDefaultPDFViewer;
		private System.Windows.Forms.Button buttonResetVuSettings;
		private System.Windows.Forms.RadioButton radioButtonDefaultPDFViewer32;
		private System.Windows.Forms.Button buttonBackupVuSettings;
		private System.Windows.Forms.RadioButton radioButtonDefaultPDFViewer64;
		private System.Windows.Forms.Button buttonRestoreVuSettings;
		private System.Windows.Forms.GroupBox groupBoxPDFIconColor;
		private System.Windows.Forms.RadioButton radioButtonRevuDocBlue;
		private System.Windows.Forms.RadioButton radioButtonRevuDocRed;
		private System.Windows.Forms.GroupBox groupBoxWebBrowser;
		private System.Windows.Forms.CheckBox checkBoxDisplayPDFInBrowser;
		private System.Windows.Forms.GroupBox groupBoxLanguage;
        private System.Windows.Forms.ComboBox comboBoxLanguage;
		private System.Windows.Forms.GroupBox groupBoxLogging;
		private System.Windows.Forms.Button buttonApply;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonSendLogs;
		private System.Windows.Forms.Button buttonLogExplore;
		private System.Windows.Forms.TextBox textBoxLogFolder;
		private System.Windows.Forms.Label labelLogFolder;
		private System.Windows.Forms.Button buttonClearAll;
		private System.Windows.Forms.LinkLabel linkLabelVu;
		private System.Windows.Forms.LinkLabel linkLabelLogAdmin;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItemSeparator2;
        private System.Windows.Forms.SaveFileDialog saveFileDialogSettingsBackup;
        private System.Windows.Forms.OpenFileDialog openFileDialogSettingsRestore;
    }
}
