/*
 * Builds the web tab page of the preferences dialog and copies its check boxes and favorites path
 * to and from the shared APreferences.Keg settings. The dialog calls LoadSettings to fill the
 * controls and SaveSettings to write them back. Between those calls, the change handlers keep the
 * favorites path controls enabled only while "use standard favorites" is checked. Any edit to that
 * check box or path sets m_bLink, and SaveSettings then asks the application window to refresh its
 * favorites.
 */
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Dialogs.Preferences.Panels;
using DradeZa;
using DradeZa.Util;
using Mirilix.Windows.Properties;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Mirilix.Windows.Dialogs.Preferences
{
	public class PreferencePanelWebTab : APreferencePanel
	{
		/// <summary>
		/// Set by edits to the standard-favorites check box or path; only when it is true does
		/// SaveSettings refresh the application's favorites.
		/// </summary>
		private bool m_bLink;

		private IContainer components;

		private GroupBox groupBoxWebTab;

		private CheckBox checkBoxShowScriptErrors;

		private CheckBox checkBoxOpenWebPdfsSplitView;

		private Button buttonBrowseStandardFavorites;

		private TextBox textBoxStandardFavoritesPath;

		private CheckBox checkBoxUseStandardFavorites;

		private CheckBox checkBoxFocusOnNewTab;

		private Button buttonEditWebFavorites;

		private OpenFileDialog openFileDialogFav;

		private CheckBox checkBoxOpenActionURIInWebTab;

		public override string Category
		{
			get
			{
				return Resources.StrPreferencePanelWebTab;
			}
		}

		public override string Key
		{
			get
			{
				return "WebTab";
			}
		}

		public PreferencePanelWebTab()
		{
			this.InitializeComponent();
			this.m_bLink = false;
		}

		/// <summary>
		/// Setting Checked or Text here raises the change handlers whenever the value differs from
		/// the control's current one. So loading a non-empty path, or a changed favorites check
		/// box, already sets m_bLink.
		/// </summary>
		public override void LoadSettings()
		{
			this.checkBoxFocusOnNewTab.Checked = APreferences.Keg.WebFocusOnNewTab;
			this.checkBoxOpenActionURIInWebTab.Checked = APreferences.Keg.WebShowActionURIInTab;
			this.checkBoxOpenWebPdfsSplitView.Checked = APreferences.Keg.WebOpenPDFSplitView;
			this.checkBoxUseStandardFavorites.Checked = APreferences.Keg.WebUseStandardFavorites;
			// The path box and its browse button follow the loaded check box state, the same rule
			// the CheckedChanged handler keeps later.
			this.textBoxStandardFavoritesPath.Enabled = this.checkBoxUseStandardFavorites.Checked;
			this.buttonBrowseStandardFavorites.Enabled = this.checkBoxUseStandardFavorites.Checked;
			this.textBoxStandardFavoritesPath.Text = APreferences.Keg.WebStandardFavoritesPath;
			this.checkBoxShowScriptErrors.Checked = APreferences.Keg.WebShowScriptErrors;
		}

		public override void SaveSettings()
		{
			APreferences.Keg.WebFocusOnNewTab = this.checkBoxFocusOnNewTab.Checked;
			APreferences.Keg.WebShowActionURIInTab = this.checkBoxOpenActionURIInWebTab.Checked;
			APreferences.Keg.WebOpenPDFSplitView = this.checkBoxOpenWebPdfsSplitView.Checked;
			APreferences.Keg.WebUseStandardFavorites = this.checkBoxUseStandardFavorites.Checked;
			APreferences.Keg.WebStandardFavoritesPath = this.textBoxStandardFavoritesPath.Text;
			APreferences.Keg.WebShowScriptErrors = this.checkBoxShowScriptErrors.Checked;
			// The refresh is forced only after a favorites edit, so saving unrelated options
			// leaves the favorites alone.
			if (this.m_bLink)
			{
				Revu.Application.ApplicationWindow.RefreshFavorites(true);
			}
		}

		private void HandleCheckboxUseStandardFavoritesChanged(object sender, EventArgs e)
		{
			this.textBoxStandardFavoritesPath.Enabled = this.checkBoxUseStandardFavorites.Checked;
			this.buttonBrowseStandardFavorites.Enabled = this.checkBoxUseStandardFavorites.Checked;
			this.m_bLink = true;
		}

		/// <summary>
		/// Only unchecking shows the warning; choosing Cancel checks the box again, while OK
		/// leaves it unchecked.
		/// </summary>
		private void checkBoxShowScriptErrors_CheckedChanged(object sender, EventArgs e)
		{
			// Checking the box again from the Cancel branch re-enters this handler with Checked
			// true, so no second warning appears.
			if (!this.checkBoxShowScriptErrors.Checked)
			{
				// Turns literal backslash-n sequences in the resource text into Windows line
				// breaks for the message box.
				string text = Resources.WarnStrWebTabDebuggingMessages.Replace("\\n", "\r\n");
				DialogMessage dialogMessage = new DialogMessage(DialogMessage.DialogMessageEnum.WarningOkCancel, text);
				if (dialogMessage.ShowDialog(this) == DialogResult.Cancel)
				{
					this.checkBoxShowScriptErrors.Checked = true;
				}
				dialogMessage.Dispose();
			}
		}

		private void textBoxStandardFavoritesPath_TextChanged(object sender, EventArgs e)
		{
			this.m_bLink = true;
		}

		private void buttonBrowseStandardFavorites_Click(object sender, EventArgs e)
		{
			try
			{
				this.openFileDialogFav.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
				this.openFileDialogFav.Filter = Resources.StrFilterXML;
				if (this.openFileDialogFav.ShowDialog(this) == DialogResult.OK)
				{
					// Assigning the chosen file raises TextChanged, which sets m_bLink.
					this.textBoxStandardFavoritesPath.Text = this.openFileDialogFav.FileName;
				}
			}
			catch (Exception exception1)
			{
				// Errors from the file dialog are reported instead of being thrown out of the
				// click handler.
				PDFUtil.Report.Err(exception1);
			}
		}

		private void buttonEditWebFavorites_Click(object sender, EventArgs e)
		{
			// Opens the favorites editor at once, independent of the Save and Cancel of this
			// dialog.
			Revu.Application.ApplicationWindow.EditFavorites();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// All event handlers are wired here, so they are already live when LoadSettings assigns
		/// values.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(PreferencePanelWebTab));
			this.groupBoxWebTab = new GroupBox();
			this.checkBoxOpenActionURIInWebTab = new CheckBox();
			this.checkBoxShowScriptErrors = new CheckBox();
			this.checkBoxOpenWebPdfsSplitView = new CheckBox();
			this.buttonBrowseStandardFavorites = new Button();
			this.textBoxStandardFavoritesPath = new TextBox();
			this.checkBoxUseStandardFavorites = new CheckBox();
			this.checkBoxFocusOnNewTab = new CheckBox();
			this.buttonEditWebFavorites = new Button();
			this.openFileDialogFav = new OpenFileDialog();
			this.groupBoxWebTab.SuspendLayout();
			base.SuspendLayout();
			this.groupBoxWebTab.Controls.Add(this.checkBoxOpenActionURIInWebTab);
			this.groupBoxWebTab.Controls.Add(this.checkBoxShowScriptErrors);
			this.groupBoxWebTab.Controls.Add(this.checkBoxOpenWebPdfsSplitView);
			this.groupBoxWebTab.Controls.Add(this.buttonBrowseStandardFavorites);
			this.groupBoxWebTab.Controls.Add(this.textBoxStandardFavoritesPath);
			this.groupBoxWebTab.Controls.Add(this.checkBoxUseStandardFavorites);
			this.groupBoxWebTab.Controls.Add(this.checkBoxFocusOnNewTab);
			this.groupBoxWebTab.Controls.Add(this.buttonEditWebFavorites);
			componentResourceManager.ApplyResources(this.groupBoxWebTab, "groupBoxWebTab");
			this.groupBoxWebTab.Name = "groupBoxWebTab";
			this.groupBoxWebTab.TabStop = false;
			componentResourceManager.ApplyResources(this.checkBoxOpenActionURIInWebTab, "checkBoxOpenActionURIInWebTab");
			this.checkBoxOpenActionURIInWebTab.Name = "checkBoxOpenActionURIInWebTab";
			this.checkBoxOpenActionURIInWebTab.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(this.checkBoxShowScriptErrors, "checkBoxShowScriptErrors");
			this.checkBoxShowScriptErrors.Name = "checkBoxShowScriptErrors";
			this.checkBoxShowScriptErrors.UseVisualStyleBackColor = true;
			this.checkBoxShowScriptErrors.CheckedChanged += new EventHandler(this.checkBoxShowScriptErrors_CheckedChanged);
			componentResourceManager.ApplyResources(this.checkBoxOpenWebPdfsSplitView, "checkBoxOpenWebPdfsSplitView");
			this.checkBoxOpenWebPdfsSplitView.Name = "checkBoxOpenWebPdfsSplitView";
			this.checkBoxOpenWebPdfsSplitView.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(this.buttonBrowseStandardFavorites, "buttonBrowseStandardFavorites");
			this.buttonBrowseStandardFavorites.Name = "buttonBrowseStandardFavorites";
			this.buttonBrowseStandardFavorites.UseVisualStyleBackColor = true;
			this.buttonBrowseStandardFavorites.Click += new EventHandler(this.buttonBrowseStandardFavorites_Click);
			componentResourceManager.ApplyResources(this.textBoxStandardFavoritesPath, "textBoxStandardFavoritesPath");
			this.textBoxStandardFavoritesPath.Name = "textBoxStandardFavoritesPath";
			this.textBoxStandardFavoritesPath.TextChanged += new EventHandler(this.textBoxStandardFavoritesPath_TextChanged);
			componentResourceManager.ApplyResources(this.checkBoxUseStandardFavorites, "checkBoxUseStandardFavorites");
			this.checkBoxUseStandardFavorites.Name = "checkBoxUseStandardFavorites";
			this.checkBoxUseStandardFavorites.UseVisualStyleBackColor = true;
			this.checkBoxUseStandardFavorites.CheckedChanged += new EventHandler(this.HandleCheckboxUseStandardFavoritesChanged);
			componentResourceManager.ApplyResources(this.checkBoxFocusOnNewTab, "checkBoxFocusOnNewTab");
			this.checkBoxFocusOnNewTab.Name = "checkBoxFocusOnNewTab";
			this.checkBoxFocusOnNewTab.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(this.buttonEditWebFavorites, "buttonEditWebFavorites");
			this.buttonEditWebFavorites.Name = "buttonEditWebFavorites";
			this.buttonEditWebFavorites.UseVisualStyleBackColor = true;
			this.buttonEditWebFavorites.Click += new EventHandler(this.buttonEditWebFavorites_Click);
			this.openFileDialogFav.RestoreDirectory = true;
			this.openFileDialogFav.SupportMultiDottedExtensions = true;
			componentResourceManager.ApplyResources(this, "$this");
			base.Controls.Add(this.groupBoxWebTab);
			base.Name = "PreferencePanelWebTab";
			this.groupBoxWebTab.ResumeLayout(false);
			this.groupBoxWebTab.PerformLayout();
			base.ResumeLayout(false);
		}
	}
}
