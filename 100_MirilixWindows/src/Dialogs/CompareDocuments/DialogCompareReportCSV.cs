/*
 * Shows report options as check boxes, loaded from shared preferences on Load and written back
 * when OK is clicked; callers read the choices through the read-only properties. In XML mode the
 * column-header box is hidden and its preference is neither read nor written.
 */
using Mirilix.Framework.Dialogs;
using DradeZa;
using Mirilix.Utilities;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Mirilix.Windows.Dialogs.CompareDocuments
{
	public class DialogCompareReportCSV : Dialog
	{
		/// <summary>
		/// Set once in the constructor; true skips the header preference in both Load and OK.
		/// </summary>
		private bool xmlMode;

		private IContainer components;

		private GroupBox groupBoxCSVOptions;

		private CheckBox checkBoxOpenFileAfterCreation;

		private CheckBox checkBoxIncludeColumnHeaders;

		private OpenFileDialog openFileDialogCSVReport;

		private CheckBox checkBoxIncludeHyperlinks;

		private CheckBox checkBoxOverwriteFile;

		public bool ColumnHeaders
		{
			get
			{
				return checkBoxIncludeColumnHeaders.Checked;
			}
		}

		public bool IncludeHyperlinks
		{
			get
			{
				return checkBoxIncludeHyperlinks.Checked;
			}
		}

		public bool OverwriteExisting
		{
			get
			{
				return checkBoxOverwriteFile.Checked;
			}
		}

		public bool OpenAfter
		{
			get
			{
				return checkBoxOpenFileAfterCreation.Checked;
			}
		}

		public DialogCompareReportCSV(bool pXmlMode)
		{
			InitializeComponent();
			xmlMode = pXmlMode;
			if (pXmlMode)
			{
				// The box keeps its designer default of checked and Load never touches it in XML
				// mode, so ColumnHeaders then returns true.
				checkBoxIncludeColumnHeaders.Visible = false;
			}
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			// Preferences change only here, so closing the dialog another way leaves the stored
			// values as they were.
			APreferences.Keg.CompareReportOpenFile = checkBoxOpenFileAfterCreation.Checked;
			APreferences.Keg.CompareReportOverwrite = checkBoxOverwriteFile.Checked;
			APreferences.Keg.CompareReportCreateHyperlinks = checkBoxIncludeHyperlinks.Checked;
			if (!xmlMode)
			{
				APreferences.Keg.CompareReportUseHeaders = checkBoxIncludeColumnHeaders.Checked;
			}
		}

		private void DialogCompareReportCSV_Load(object sender, EventArgs e)
		{
			// Overrides the designer check states each time the form loads.
			checkBoxOpenFileAfterCreation.Checked = APreferences.Keg.CompareReportOpenFile;
			checkBoxOverwriteFile.Checked = APreferences.Keg.CompareReportOverwrite;
			checkBoxIncludeHyperlinks.Checked = APreferences.Keg.CompareReportCreateHyperlinks;
			if (!xmlMode)
			{
				checkBoxIncludeColumnHeaders.Checked = APreferences.Keg.CompareReportUseHeaders;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(DialogCompareReportCSV));
			groupBoxCSVOptions = new GroupBox();
			checkBoxOverwriteFile = new CheckBox();
			checkBoxIncludeHyperlinks = new CheckBox();
			checkBoxOpenFileAfterCreation = new CheckBox();
			checkBoxIncludeColumnHeaders = new CheckBox();
			openFileDialogCSVReport = new OpenFileDialog();
			groupBoxCSVOptions.SuspendLayout();
			SuspendLayout();
			componentResourceManager.ApplyResources(buttonOK, "buttonOK");
			buttonOK.Click += new EventHandler(buttonOK_Click);
			componentResourceManager.ApplyResources(buttonCancel, "buttonCancel");
			componentResourceManager.ApplyResources(groupBoxCSVOptions, "groupBoxCSVOptions");
			groupBoxCSVOptions.Controls.Add(checkBoxOverwriteFile);
			groupBoxCSVOptions.Controls.Add(checkBoxIncludeHyperlinks);
			groupBoxCSVOptions.Controls.Add(checkBoxOpenFileAfterCreation);
			groupBoxCSVOptions.Controls.Add(checkBoxIncludeColumnHeaders);
			groupBoxCSVOptions.Name = "groupBoxCSVOptions";
			groupBoxCSVOptions.TabStop = false;
			componentResourceManager.ApplyResources(checkBoxOverwriteFile, "checkBoxOverwriteFile");
			checkBoxOverwriteFile.Name = "checkBoxOverwriteFile";
			checkBoxOverwriteFile.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(checkBoxIncludeHyperlinks, "checkBoxIncludeHyperlinks");
			checkBoxIncludeHyperlinks.Name = "checkBoxIncludeHyperlinks";
			checkBoxIncludeHyperlinks.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(checkBoxOpenFileAfterCreation, "checkBoxOpenFileAfterCreation");
			checkBoxOpenFileAfterCreation.Name = "checkBoxOpenFileAfterCreation";
			checkBoxOpenFileAfterCreation.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(checkBoxIncludeColumnHeaders, "checkBoxIncludeColumnHeaders");
			checkBoxIncludeColumnHeaders.Checked = true;
			checkBoxIncludeColumnHeaders.CheckState = CheckState.Checked;
			checkBoxIncludeColumnHeaders.Name = "checkBoxIncludeColumnHeaders";
			checkBoxIncludeColumnHeaders.UseVisualStyleBackColor = true;
			openFileDialogCSVReport.CheckFileExists = false;
			openFileDialogCSVReport.DefaultExt = "csv";
			componentResourceManager.ApplyResources(openFileDialogCSVReport, "openFileDialogCSVReport");
			componentResourceManager.ApplyResources(this, "$this");
			base.Controls.Add(groupBoxCSVOptions);
			base.Name = "DialogCompareReportCSV";
			base.Load += new EventHandler(DialogCompareReportCSV_Load);
			base.Controls.SetChildIndex(buttonOK, 0);
			base.Controls.SetChildIndex(buttonCancel, 0);
			base.Controls.SetChildIndex(groupBoxCSVOptions, 0);
			groupBoxCSVOptions.ResumeLayout(false);
			groupBoxCSVOptions.PerformLayout();
			ResumeLayout(false);
		}
	}
}
