/*
 * Edits the document preferences: save mode, single and continuous display, page layout, rotating
 * all pages by default, saving to the temp folder and prompting on locked files. LoadSettings
 * copies each stored PreferenceKeg value into its control, and SaveSettings writes the controls
 * back in the same pairs. The combo boxes hold stored values as plain item indices, so each stored
 * value depends on its list's item order. Category supplies the localized section name for the
 * preferences dialog.
 */
using System.Windows.Forms;
using System.ComponentModel;
using DradeZa;
using Mirilix.Redline.Properties;

namespace Mirilix.Redline.Dialogs.Preferences.Panels
{
	public class PreferencePanelDocument : APreferencePanel
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.GroupBox groupBoxDocument;
		private System.Windows.Forms.Label labelSaveMode;
		private System.Windows.Forms.ComboBox comboBoxSaveMode;
		private System.Windows.Forms.Label labelPageLayout;
		private System.Windows.Forms.ComboBox comboBoxPageLayout;
		private System.Windows.Forms.ComboBox comboBoxSingleDisplay;
		private System.Windows.Forms.Label labelSingleDisplay;
		private System.Windows.Forms.CheckBox checkBoxRotateAllPagesByDefault;
		private System.Windows.Forms.CheckBox checkBoxDocumentAllowSavingToTemp;
		private System.Windows.Forms.ComboBox comboBoxContinuousDisplay;
		private System.Windows.Forms.Label labelContinuousDisplay;
		private System.Windows.Forms.CheckBox checkBoxPromptUserIfFileIsLocked;

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePanelDocument));
			this.groupBoxDocument = new System.Windows.Forms.GroupBox();
			this.checkBoxPromptUserIfFileIsLocked = new System.Windows.Forms.CheckBox();
			this.comboBoxContinuousDisplay = new System.Windows.Forms.ComboBox();
			this.labelContinuousDisplay = new System.Windows.Forms.Label();
			this.checkBoxDocumentAllowSavingToTemp = new System.Windows.Forms.CheckBox();
			this.checkBoxRotateAllPagesByDefault = new System.Windows.Forms.CheckBox();
			this.labelSaveMode = new System.Windows.Forms.Label();
			this.comboBoxSaveMode = new System.Windows.Forms.ComboBox();
			this.labelPageLayout = new System.Windows.Forms.Label();
			this.comboBoxPageLayout = new System.Windows.Forms.ComboBox();
			this.comboBoxSingleDisplay = new System.Windows.Forms.ComboBox();
			this.labelSingleDisplay = new System.Windows.Forms.Label();
			this.groupBoxDocument.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxDocument
			// 
			this.groupBoxDocument.Controls.Add(this.checkBoxPromptUserIfFileIsLocked);
			this.groupBoxDocument.Controls.Add(this.comboBoxContinuousDisplay);
			this.groupBoxDocument.Controls.Add(this.labelContinuousDisplay);
			this.groupBoxDocument.Controls.Add(this.checkBoxDocumentAllowSavingToTemp);
			this.groupBoxDocument.Controls.Add(this.checkBoxRotateAllPagesByDefault);
			this.groupBoxDocument.Controls.Add(this.labelSaveMode);
			this.groupBoxDocument.Controls.Add(this.comboBoxSaveMode);
			this.groupBoxDocument.Controls.Add(this.labelPageLayout);
			this.groupBoxDocument.Controls.Add(this.comboBoxPageLayout);
			this.groupBoxDocument.Controls.Add(this.comboBoxSingleDisplay);
			this.groupBoxDocument.Controls.Add(this.labelSingleDisplay);
            resources.ApplyResources(this.groupBoxDocument, "groupBoxDocument");
			this.groupBoxDocument.Name = "groupBoxDocument";
			this.groupBoxDocument.TabStop = false;
			// 
			// checkBoxPromptUserIfFileIsLocked
			// 
			this.checkBoxPromptUserIfFileIsLocked.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.checkBoxPromptUserIfFileIsLocked, "checkBoxPromptUserIfFileIsLocked");
			this.checkBoxPromptUserIfFileIsLocked.Name = "checkBoxPromptUserIfFileIsLocked";
			// 
			// comboBoxContinuousDisplay
			// 
			this.comboBoxContinuousDisplay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxContinuousDisplay.FormattingEnabled = true;
            this.comboBoxContinuousDisplay.Items.AddRange(new object[] {
                resources.GetString("comboBoxContinuousDisplay.Items"),
                resources.GetString("comboBoxContinuousDisplay.Items1"),
                resources.GetString("comboBoxContinuousDisplay.Items2")});
            resources.ApplyResources(this.comboBoxContinuousDisplay, "comboBoxContinuousDisplay");
			this.comboBoxContinuousDisplay.Name = "comboBoxContinuousDisplay";
			// 
			// labelContinuousDisplay
			// 
            resources.ApplyResources(this.labelContinuousDisplay, "labelContinuousDisplay");
			this.labelContinuousDisplay.Name = "labelContinuousDisplay";
			// 
			// checkBoxDocumentAllowSavingToTemp
			// 
			this.checkBoxDocumentAllowSavingToTemp.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.checkBoxDocumentAllowSavingToTemp, "checkBoxDocumentAllowSavingToTemp");
			this.checkBoxDocumentAllowSavingToTemp.Name = "checkBoxDocumentAllowSavingToTemp";
			// 
			// checkBoxRotateAllPagesByDefault
			// 
			this.checkBoxRotateAllPagesByDefault.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.checkBoxRotateAllPagesByDefault, "checkBoxRotateAllPagesByDefault");
			this.checkBoxRotateAllPagesByDefault.Name = "checkBoxRotateAllPagesByDefault";
			// 
			// labelSaveMode
			// 
            resources.ApplyResources(this.labelSaveMode, "labelSaveMode");
			this.labelSaveMode.Name = "labelSaveMode";
			// 
			// comboBoxSaveMode
			// 
			this.comboBoxSaveMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSaveMode.FormattingEnabled = true;
            this.comboBoxSaveMode.Items.AddRange(new object[] {
                resources.GetString("comboBoxSaveMode.Items"),
                resources.GetString("comboBoxSaveMode.Items1"),
                resources.GetString("comboBoxSaveMode.Items2")});
            resources.ApplyResources(this.comboBoxSaveMode, "comboBoxSaveMode");
			this.comboBoxSaveMode.Name = "comboBoxSaveMode";
			// 
			// labelPageLayout
			// 
            resources.ApplyResources(this.labelPageLayout, "labelPageLayout");
			this.labelPageLayout.Name = "labelPageLayout";
			// 
			// comboBoxPageLayout
			// 
			this.comboBoxPageLayout.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPageLayout.FormattingEnabled = true;
            this.comboBoxPageLayout.Items.AddRange(new object[] {
                resources.GetString("comboBoxPageLayout.Items"),
                resources.GetString("comboBoxPageLayout.Items1"),
                resources.GetString("comboBoxPageLayout.Items2"),
                resources.GetString("comboBoxPageLayout.Items3"),
                resources.GetString("comboBoxPageLayout.Items4"),
                resources.GetString("comboBoxPageLayout.Items5")});
            resources.ApplyResources(this.comboBoxPageLayout, "comboBoxPageLayout");
			this.comboBoxPageLayout.Name = "comboBoxPageLayout";
			// 
			// comboBoxSingleDisplay
			// 
			this.comboBoxSingleDisplay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSingleDisplay.FormattingEnabled = true;
            this.comboBoxSingleDisplay.Items.AddRange(new object[] {
                resources.GetString("comboBoxSingleDisplay.Items"),
                resources.GetString("comboBoxSingleDisplay.Items1"),
                resources.GetString("comboBoxSingleDisplay.Items2")});
            resources.ApplyResources(this.comboBoxSingleDisplay, "comboBoxSingleDisplay");
			this.comboBoxSingleDisplay.Name = "comboBoxSingleDisplay";
			// 
			// labelSingleDisplay
			// 
            resources.ApplyResources(this.labelSingleDisplay, "labelSingleDisplay");
			this.labelSingleDisplay.Name = "labelSingleDisplay";
			// 
			// PreferencePanelDocument
			// 
            resources.ApplyResources(this, "$this");
			this.Controls.Add(this.groupBoxDocument);
			this.Name = "PreferencePanelDocument";
			this.groupBoxDocument.ResumeLayout(false);
			this.groupBoxDocument.PerformLayout();
			this.ResumeLayout(false);

		}

		public PreferencePanelDocument()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The localized section name under which this panel is listed.
		/// </summary>
		public override string Category
		{
			get
			{
				return Resources.PreferencesSectionDocument;
			}
		}

		internal override void LoadSettings()
		{
			// The save mode enum is stored as its integer value, so its members must line up with
			// the comboBoxSaveMode items, and a stored value outside 0 to 2 would throw here.
			comboBoxSaveMode.SelectedIndex = (int)PreferenceKeg.DocumentSaveMode;
			comboBoxSingleDisplay.SelectedIndex = PreferenceKeg.DocumentSingleDisplay;
			comboBoxContinuousDisplay.SelectedIndex = PreferenceKeg.DocumentContinuousDisplay;
			comboBoxPageLayout.SelectedIndex = PreferenceKeg.DocumentPageLayout;
			checkBoxRotateAllPagesByDefault.Checked = PreferenceKeg.DocumentRotateAllPagesByDefault;
			checkBoxDocumentAllowSavingToTemp.Checked = PreferenceKeg.DocumentAllowSaveToTempFolder;
			checkBoxPromptUserIfFileIsLocked.Checked = PreferenceKeg.DocumentPromptLockedFiles;
		}

		internal override void SaveSettings()
		{
			// This reverses the cast in LoadSettings, so the index of the chosen item becomes the
			// enum value with the same number.
			PreferenceKeg.DocumentSaveMode = (PDF.Document.SaveTypeEnum)comboBoxSaveMode.SelectedIndex;
			PreferenceKeg.DocumentSingleDisplay = comboBoxSingleDisplay.SelectedIndex;
			PreferenceKeg.DocumentContinuousDisplay = comboBoxContinuousDisplay.SelectedIndex;
			PreferenceKeg.DocumentPageLayout = comboBoxPageLayout.SelectedIndex;
			PreferenceKeg.DocumentRotateAllPagesByDefault = checkBoxRotateAllPagesByDefault.Checked;
			PreferenceKeg.DocumentAllowSaveToTempFolder = checkBoxDocumentAllowSavingToTemp.Checked;
			PreferenceKeg.DocumentPromptLockedFiles = checkBoxPromptUserIfFileIsLocked.Checked;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
