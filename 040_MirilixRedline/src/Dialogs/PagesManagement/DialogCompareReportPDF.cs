/*
 * Shows a modal dialog for the options of a PDF compare report: page size, orientation,
 * hyperlinks, time and date stamps, batch auto-save, overwrite and title. The constructor fills
 * the controls from the values passed in, and the OK handler checks the title before it copies
 * every control back into APreferences.Keg. Callers can also read each choice through the internal
 * getters once the dialog closes. The static GetPageSizeValues turns a stored page-size index and
 * orientation into a page width and height.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using Mirilix.Redline.Properties;
using DradeZa;

namespace Mirilix.Redline.Dialogs.PagesManagement
{
	using Redline = Mirilix.Framework.Redline;
	using Mirilix.Framework.Dialogs;

	public class DialogCompareReportPDF : Dialog
	{
		/// <summary>
		/// These values match the item order of comboBoxPageSize, because its SelectedIndex is what
		/// gets stored and later passed to GetPageSizeValues.
		/// </summary>
		protected const int PAGE_SIZE_LETTER = 0;
		protected const int PAGE_SIZE_TABLOID = 1;
		protected const int PAGE_SIZE_LEGAL = 2;
		protected const int PAGE_SIZE_EXECUTIVE = 3;
		protected const int PAGE_SIZE_A4 = 4;
		protected const int PAGE_SIZE_A3 = 5;

		private void button_OK_Click(object sender, EventArgs e)
		{
			// Setting DialogResult to None cancels the close that the OK button would trigger, so
			// the user stays in the dialog to correct the title.
			if (this.textBoxTitle.Text == "")
			{
				DialogMessage dialog = new DialogMessage(DialogMessage.DialogMessageEnum.Warn, Resources.CompareReportEmptyTitleError);
				dialog.ShowDialog(this);
				DialogResult = DialogResult.None;
				return;
			}

			// The title only has to be a valid file name when reports are auto-saved, so a title
			// containing a character such as '/' passes while auto-save is off.
			if (this.checkBoxSaveBatchCompareReport.Checked)
			{
				char[] invalidChars = Path.GetInvalidFileNameChars();
				bool invalidCharFound = false;
				foreach( char c in invalidChars )
				{
					string s = c.ToString();
					if( this.textBoxTitle.Text.Contains( s ) )
					{
						invalidCharFound = true;
						break;
					}
				}

				if (invalidCharFound)
				{
					DialogMessage dialog = new DialogMessage(DialogMessage.DialogMessageEnum.Warn, Resources.CompareReportInvalidTitleError);
					dialog.ShowDialog(this);
					DialogResult = DialogResult.None;
					return;
				}
			}

			// This runs only after both checks pass, so preferences are never written with an
			// empty title or with a title that is invalid for an auto-saved report.
			APreferences.Keg.CompareReportPageSize = this.comboBoxPageSize.SelectedIndex;
			APreferences.Keg.CompareReportOrientation = this.radioButtonLandscape.Checked;
			APreferences.Keg.CompareReportCreateHyperlinks = this.checkBoxCreateHyperlinks.Checked;
			APreferences.Keg.CompareReportCreateTimestamps = this.checkBoxTimeStamp.Checked;
			APreferences.Keg.CompareReportCreateDatestamps = this.checkBoxDateStamp.Checked;
			APreferences.Keg.CompareReportAutoSave = this.checkBoxSaveBatchCompareReport.Checked;
			APreferences.Keg.CompareReportOverwrite = this.checkBoxOverwriteOldBatchReport.Checked;
			APreferences.Keg.CompareReportTitle = this.textBoxTitle.Text;
		}

		/// <summary>
		/// The overwrite option means something only when auto-save is on, so it is greyed out
		/// otherwise.
		/// </summary>
		private void checkBoxSaveBatchCompareReport_CheckedChanged(object sender, EventArgs e)
		{
			this.checkBoxOverwriteOldBatchReport.Enabled = this.checkBoxSaveBatchCompareReport.Checked;
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogCompareReportPDF));
			this.groupBoxPDFOptions = new System.Windows.Forms.GroupBox();
			this.checkBoxOverwriteOldBatchReport = new System.Windows.Forms.CheckBox();
			this.checkBoxSaveBatchCompareReport = new System.Windows.Forms.CheckBox();
			this.checkBoxDateStamp = new System.Windows.Forms.CheckBox();
			this.checkBoxTimeStamp = new System.Windows.Forms.CheckBox();
			this.comboBoxPageSize = new System.Windows.Forms.ComboBox();
			this.labelPageSize = new System.Windows.Forms.Label();
			this.radioButtonLandscape = new System.Windows.Forms.RadioButton();
			this.radioButtonPortrait = new System.Windows.Forms.RadioButton();
			this.textBoxTitle = new System.Windows.Forms.TextBox();
			this.labelTitle = new System.Windows.Forms.Label();
			this.checkBoxCreateHyperlinks = new System.Windows.Forms.CheckBox();
			this.groupBoxPDFOptions.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
            resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Click += new System.EventHandler(this.button_OK_Click);
			// 
			// buttonCancel
			// 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
			// 
			// groupBoxPDFOptions
			// 
			this.groupBoxPDFOptions.Controls.Add(this.checkBoxOverwriteOldBatchReport);
			this.groupBoxPDFOptions.Controls.Add(this.checkBoxSaveBatchCompareReport);
			this.groupBoxPDFOptions.Controls.Add(this.checkBoxDateStamp);
			this.groupBoxPDFOptions.Controls.Add(this.checkBoxTimeStamp);
			this.groupBoxPDFOptions.Controls.Add(this.comboBoxPageSize);
			this.groupBoxPDFOptions.Controls.Add(this.labelPageSize);
			this.groupBoxPDFOptions.Controls.Add(this.radioButtonLandscape);
			this.groupBoxPDFOptions.Controls.Add(this.radioButtonPortrait);
			this.groupBoxPDFOptions.Controls.Add(this.textBoxTitle);
			this.groupBoxPDFOptions.Controls.Add(this.labelTitle);
			this.groupBoxPDFOptions.Controls.Add(this.checkBoxCreateHyperlinks);
            resources.ApplyResources(this.groupBoxPDFOptions, "groupBoxPDFOptions");
			this.groupBoxPDFOptions.Name = "groupBoxPDFOptions";
			this.groupBoxPDFOptions.TabStop = false;
			// 
			// checkBoxOverwriteOldBatchReport
			// 
            resources.ApplyResources(this.checkBoxOverwriteOldBatchReport, "checkBoxOverwriteOldBatchReport");
			this.checkBoxOverwriteOldBatchReport.Name = "checkBoxOverwriteOldBatchReport";
			this.checkBoxOverwriteOldBatchReport.UseVisualStyleBackColor = true;
			// 
			// checkBoxSaveBatchCompareReport
			// 
            resources.ApplyResources(this.checkBoxSaveBatchCompareReport, "checkBoxSaveBatchCompareReport");
			this.checkBoxSaveBatchCompareReport.Name = "checkBoxSaveBatchCompareReport";
			this.checkBoxSaveBatchCompareReport.UseVisualStyleBackColor = true;
			this.checkBoxSaveBatchCompareReport.CheckedChanged += new System.EventHandler(this.checkBoxSaveBatchCompareReport_CheckedChanged);
			// 
			// checkBoxDateStamp
			// 
            resources.ApplyResources(this.checkBoxDateStamp, "checkBoxDateStamp");
			this.checkBoxDateStamp.Name = "checkBoxDateStamp";
			this.checkBoxDateStamp.UseVisualStyleBackColor = true;
			// 
			// checkBoxTimeStamp
			// 
            resources.ApplyResources(this.checkBoxTimeStamp, "checkBoxTimeStamp");
			this.checkBoxTimeStamp.Name = "checkBoxTimeStamp";
			this.checkBoxTimeStamp.UseVisualStyleBackColor = true;
			// 
			// comboBoxPageSize
			// 
			this.comboBoxPageSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxPageSize, "comboBoxPageSize");
			this.comboBoxPageSize.FormattingEnabled = true;
            this.comboBoxPageSize.Items.AddRange(new object[] {
                resources.GetString("comboBoxPageSize.Items"),
                resources.GetString("comboBoxPageSize.Items1"),
                resources.GetString("comboBoxPageSize.Items2"),
                resources.GetString("comboBoxPageSize.Items3"),
                resources.GetString("comboBoxPageSize.Items4"),
                resources.GetString("comboBoxPageSize.Items5")});
			this.comboBoxPageSize.Name = "comboBoxPageSize";
			// 
			// labelPageSize
			// 
            resources.ApplyResources(this.labelPageSize, "labelPageSize");
			this.labelPageSize.Name = "labelPageSize";
			// 
			// radioButtonLandscape
			// 
            resources.ApplyResources(this.radioButtonLandscape, "radioButtonLandscape");
			this.radioButtonLandscape.Name = "radioButtonLandscape";
			this.radioButtonLandscape.TabStop = true;
			this.radioButtonLandscape.UseVisualStyleBackColor = true;
			// 
			// radioButtonPortrait
			// 
            resources.ApplyResources(this.radioButtonPortrait, "radioButtonPortrait");
			this.radioButtonPortrait.Checked = true;
			this.radioButtonPortrait.Name = "radioButtonPortrait";
			this.radioButtonPortrait.TabStop = true;
			this.radioButtonPortrait.UseVisualStyleBackColor = true;
			// 
			// textBoxTitle
			// 
            resources.ApplyResources(this.textBoxTitle, "textBoxTitle");
			this.textBoxTitle.Name = "textBoxTitle";
			// 
			// labelTitle
			// 
            resources.ApplyResources(this.labelTitle, "labelTitle");
			this.labelTitle.Name = "labelTitle";
			// 
			// checkBoxCreateHyperlinks
			// 
            resources.ApplyResources(this.checkBoxCreateHyperlinks, "checkBoxCreateHyperlinks");
			this.checkBoxCreateHyperlinks.Name = "checkBoxCreateHyperlinks";
			this.checkBoxCreateHyperlinks.UseVisualStyleBackColor = true;
			// 
			// DialogCompareReportPDF
			// 
            resources.ApplyResources(this, "$this");
			this.Controls.Add(this.groupBoxPDFOptions);
			this.Name = "DialogCompareReportPDF";
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.Controls.SetChildIndex(this.groupBoxPDFOptions, 0);
			this.groupBoxPDFOptions.ResumeLayout(false);
			this.groupBoxPDFOptions.PerformLayout();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// pPageSize must be -1 or a valid item index, because setting SelectedIndex to any other
		/// value throws.
		/// </summary>
		public DialogCompareReportPDF(Redline pRedline,
			int pPageSize,
			bool pOrientation,
			bool pHyperlinks,
			bool pTimestamps,
			bool pDateStamps,
			bool pAutoSave,
			bool pOverwrite,
			string pTitle)
		{
			InitializeComponent();

			comboBoxPageSize.SelectedIndex = pPageSize;
			radioButtonLandscape.Checked = pOrientation;
			checkBoxCreateHyperlinks.Checked = pHyperlinks;
			checkBoxTimeStamp.Checked = pTimestamps;
			checkBoxDateStamp.Checked = pDateStamps;
			// This fires CheckedChanged only when the value differs from the default unchecked
			// state.
			checkBoxSaveBatchCompareReport.Checked = pAutoSave;
			// This is needed for pAutoSave false: no event fires then, and the overwrite box would
			// otherwise stay enabled.
			checkBoxOverwriteOldBatchReport.Enabled = pAutoSave;
			checkBoxOverwriteOldBatchReport.Checked = pOverwrite;
			textBoxTitle.Text = pTitle;		
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Internal Methods

		internal int GetSelectedPageSize()
		{
			return comboBoxPageSize.SelectedIndex;
		}

		internal bool GetOrientationState()
		{
			return radioButtonLandscape.Checked;
		}

		internal bool GetHyperlinkState()
		{
			return checkBoxCreateHyperlinks.Checked;
		}

		internal bool GetTimestampState()
		{
			return checkBoxTimeStamp.Checked;
		}

		internal bool GetDatestampState()
		{
			return checkBoxDateStamp.Checked;
		}

		internal bool GetReportSaveState()
		{
			return checkBoxSaveBatchCompareReport.Checked;
		}

		internal bool GetReportOverwriteState()
		{
			return checkBoxOverwriteOldBatchReport.Checked;
		}

		internal string GetTitle()
		{
			return textBoxTitle.Text;
		}

		#endregion Internal Methods

		#region Instance Variables

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.CheckBox checkBoxTimeStamp;
		private System.Windows.Forms.GroupBox groupBoxPDFOptions;
		private System.Windows.Forms.ComboBox comboBoxPageSize;
		private System.Windows.Forms.Label labelPageSize;
		private System.Windows.Forms.RadioButton radioButtonLandscape;
		private System.Windows.Forms.RadioButton radioButtonPortrait;
		private System.Windows.Forms.TextBox textBoxTitle;
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.CheckBox checkBoxCreateHyperlinks;
		private System.Windows.Forms.CheckBox checkBoxDateStamp;
		private System.Windows.Forms.CheckBox checkBoxOverwriteOldBatchReport;
		private System.Windows.Forms.CheckBox checkBoxSaveBatchCompareReport;

		#endregion Instance Variables

		#region Static Methods

		/// <summary>
		/// The sizes are in points, with Letter at 612 x 792, and an unknown index, including -1,
		/// falls back to Letter.
		/// </summary>
		internal static void GetPageSizeValues( int pageSize, bool landscape, out float width, out float height )
		{
			float temp = 0f;
			switch( pageSize )
			{
				case PAGE_SIZE_LETTER:
				default:
					width = 612.0f;
					height = 792.0f;
					break;
				case PAGE_SIZE_TABLOID:
					width = 792.0f;
					height = 1224.0f;
					break;
				case PAGE_SIZE_LEGAL:
					width = 612.0f;
					height = 1008.0f;
					break;
				case PAGE_SIZE_EXECUTIVE:
					width = 522.0f;
					height = 756.0f;
					break;
				case PAGE_SIZE_A4:
					width = 595.0f;
					height = 842.0f;
					break;
				case PAGE_SIZE_A3:
					width = 842.0f;
					height = 1191.0f;
					break;
			}

			// Landscape swaps the two sides, so Letter becomes 792 x 612 and A4 becomes 842 x 595.
			if( landscape )
			{
				temp = width;
				width = height;
				height = temp;
			}
		}

		#endregion Static Methods
	}
}
