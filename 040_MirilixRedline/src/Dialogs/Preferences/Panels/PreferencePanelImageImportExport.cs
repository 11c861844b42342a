/*
 * Maps the image import and export preferences held in static PreferenceKeg properties onto this
 * panel's combo boxes, check boxes and text box. LoadSettings copies each preference into its
 * control and SaveSettings writes the controls back. Colorspace enums and DPI numbers are turned
 * into list positions and back by switch statements and threshold chains. The list items come from
 * resources, so their order there must match the indices these methods use.
 */
using System.ComponentModel;
using System.Windows.Forms;

using DradeZa;

namespace Mirilix.Redline.Dialogs.Preferences.Panels
{
	public class PreferencePanelImageImportExport : APreferencePanel
	{
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.GroupBox groupBoxConvertFromImage;
		private System.Windows.Forms.GroupBox groupBoxConvertFromPDF;
		/// <summary>
		/// Indices 0 to 10 stand for -1, 72, 96, 100, 120, 150, 300, 450, 600, 1200 and 2400 DPI,
		/// as written by SaveSettings; comboBoxExportResolution uses the same scale.
		/// </summary>
		private System.Windows.Forms.ComboBox comboBoxImportResolution;
		/// <summary>
		/// Indices 0 to 3 stand for Automatic, RGB, Grayscale and CMYK; comboBoxExportColorspace
		/// uses the same order.
		/// </summary>
		private System.Windows.Forms.ComboBox comboBoxImportColorspace;
		private System.Windows.Forms.Label labelImportResolution;
		private System.Windows.Forms.Label labelImportColorspace;
		private System.Windows.Forms.TextBox textBoxExportPageNumberingFormat;
		private System.Windows.Forms.ComboBox comboBoxExportResolution;
		private System.Windows.Forms.ComboBox comboBoxExportColorspace;
		private System.Windows.Forms.Label labelExportPageNumbering;
		private System.Windows.Forms.Label labelExportResolution;
		private System.Windows.Forms.Label labelExportColorspace;
		/// <summary>
		/// Its selected index is stored as the preference value itself, with no conversion.
		/// </summary>
		private System.Windows.Forms.ComboBox comboBoxMonochromeTiffCompression;
		private System.Windows.Forms.CheckBox checkBoxExportOpenInViewer;
		private System.Windows.Forms.Label labelExportTiffCompression;
		private System.Windows.Forms.CheckBox checkBoxScanColorImagesAsJPEG;

		#region Windows Form Designer generated code

		protected override void Dispose( bool disposing )
		{
			if (disposing && (components != null))
				components.Dispose();
			
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePanelImageImportExport));
            this.groupBoxConvertFromImage = new System.Windows.Forms.GroupBox();
            this.checkBoxScanColorImagesAsJPEG = new System.Windows.Forms.CheckBox();
            this.comboBoxImportResolution = new System.Windows.Forms.ComboBox();
            this.comboBoxImportColorspace = new System.Windows.Forms.ComboBox();
            this.labelImportResolution = new System.Windows.Forms.Label();
            this.labelImportColorspace = new System.Windows.Forms.Label();
            this.groupBoxConvertFromPDF = new System.Windows.Forms.GroupBox();
            this.labelExportTiffCompression = new System.Windows.Forms.Label();
            this.comboBoxMonochromeTiffCompression = new System.Windows.Forms.ComboBox();
            this.checkBoxExportOpenInViewer = new System.Windows.Forms.CheckBox();
            this.textBoxExportPageNumberingFormat = new System.Windows.Forms.TextBox();
            this.comboBoxExportResolution = new System.Windows.Forms.ComboBox();
            this.comboBoxExportColorspace = new System.Windows.Forms.ComboBox();
            this.labelExportPageNumbering = new System.Windows.Forms.Label();
            this.labelExportResolution = new System.Windows.Forms.Label();
            this.labelExportColorspace = new System.Windows.Forms.Label();
            this.groupBoxConvertFromImage.SuspendLayout();
            this.groupBoxConvertFromPDF.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxConvertFromImage
            // 
            this.groupBoxConvertFromImage.Controls.Add(this.checkBoxScanColorImagesAsJPEG);
            this.groupBoxConvertFromImage.Controls.Add(this.comboBoxImportResolution);
            this.groupBoxConvertFromImage.Controls.Add(this.comboBoxImportColorspace);
            this.groupBoxConvertFromImage.Controls.Add(this.labelImportResolution);
            this.groupBoxConvertFromImage.Controls.Add(this.labelImportColorspace);
            resources.ApplyResources(this.groupBoxConvertFromImage, "groupBoxConvertFromImage");
            this.groupBoxConvertFromImage.Name = "groupBoxConvertFromImage";
            this.groupBoxConvertFromImage.TabStop = false;
            // 
            // checkBoxScanColorImagesAsJPEG
            // 
            resources.ApplyResources(this.checkBoxScanColorImagesAsJPEG, "checkBoxScanColorImagesAsJPEG");
            this.checkBoxScanColorImagesAsJPEG.Name = "checkBoxScanColorImagesAsJPEG";
            this.checkBoxScanColorImagesAsJPEG.UseVisualStyleBackColor = true;
            // 
            // comboBoxImportResolution
            // 
            this.comboBoxImportResolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxImportResolution.FormattingEnabled = true;
            this.comboBoxImportResolution.Items.AddRange(new object[] {
            resources.GetString("comboBoxImportResolution.Items"),
            resources.GetString("comboBoxImportResolution.Items1"),
            resources.GetString("comboBoxImportResolution.Items2"),
            resources.GetString("comboBoxImportResolution.Items3"),
            resources.GetString("comboBoxImportResolution.Items4"),
            resources.GetString("comboBoxImportResolution.Items5"),
            resources.GetString("comboBoxImportResolution.Items6"),
            resources.GetString("comboBoxImportResolution.Items7"),
            resources.GetString("comboBoxImportResolution.Items8"),
            resources.GetString("comboBoxImportResolution.Items9"),
            resources.GetString("comboBoxImportResolution.Items10")});
            resources.ApplyResources(this.comboBoxImportResolution, "comboBoxImportResolution");
            this.comboBoxImportResolution.Name = "comboBoxImportResolution";
            // 
            // comboBoxImportColorspace
            // 
            this.comboBoxImportColorspace.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxImportColorspace.FormattingEnabled = true;
            this.comboBoxImportColorspace.Items.AddRange(new object[] {
            resources.GetString("comboBoxImportColorspace.Items"),
            resources.GetString("comboBoxImportColorspace.Items1"),
            resources.GetString("comboBoxImportColorspace.Items2"),
            resources.GetString("comboBoxImportColorspace.Items3")});
            resources.ApplyResources(this.comboBoxImportColorspace, "comboBoxImportColorspace");
            this.comboBoxImportColorspace.Name = "comboBoxImportColorspace";
            // 
            // labelImportResolution
            // 
            resources.ApplyResources(this.labelImportResolution, "labelImportResolution");
            this.labelImportResolution.Name = "labelImportResolution";
            // 
            // labelImportColorspace
            // 
            resources.ApplyResources(this.labelImportColorspace, "labelImportColorspace");
            this.labelImportColorspace.Name = "labelImportColorspace";
            // 
            // groupBoxConvertFromPDF
            // 
            this.groupBoxConvertFromPDF.Controls.Add(this.labelExportTiffCompression);
            this.groupBoxConvertFromPDF.Controls.Add(this.comboBoxMonochromeTiffCompression);
            this.groupBoxConvertFromPDF.Controls.Add(this.checkBoxExportOpenInViewer);
            this.groupBoxConvertFromPDF.Controls.Add(this.textBoxExportPageNumberingFormat);
            this.groupBoxConvertFromPDF.Controls.Add(this.comboBoxExportResolution);
            this.groupBoxConvertFromPDF.Controls.Add(this.comboBoxExportColorspace);
            this.groupBoxConvertFromPDF.Controls.Add(this.labelExportPageNumbering);
            this.groupBoxConvertFromPDF.Controls.Add(this.labelExportResolution);
            this.groupBoxConvertFromPDF.Controls.Add(this.labelExportColorspace);
            resources.ApplyResources(this.groupBoxConvertFromPDF, "groupBoxConvertFromPDF");
            this.groupBoxConvertFromPDF.Name = "groupBoxConvertFromPDF";
            this.groupBoxConvertFromPDF.TabStop = false;
            // 
            // labelExportTiffCompression
            // 
            resources.ApplyResources(this.labelExportTiffCompression, "labelExportTiffCompression");
            this.labelExportTiffCompression.Name = "labelExportTiffCompression";
            // 
            // comboBoxMonochromeTiffCompression
            // 
            this.comboBoxMonochromeTiffCompression.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMonochromeTiffCompression.FormattingEnabled = true;
            this.comboBoxMonochromeTiffCompression.Items.AddRange(new object[] {
            resources.GetString("comboBoxMonochromeTiffCompression.Items"),
            resources.GetString("comboBoxMonochromeTiffCompression.Items1")});
            resources.ApplyResources(this.comboBoxMonochromeTiffCompression, "comboBoxMonochromeTiffCompression");
            this.comboBoxMonochromeTiffCompression.Name = "comboBoxMonochromeTiffCompression";
            // 
            // checkBoxExportOpenInViewer
            // 
            resources.ApplyResources(this.checkBoxExportOpenInViewer, "checkBoxExportOpenInViewer");
            this.checkBoxExportOpenInViewer.Name = "checkBoxExportOpenInViewer";
            this.checkBoxExportOpenInViewer.UseVisualStyleBackColor = true;
            // 
            // textBoxExportPageNumberingFormat
            // 
            resources.ApplyResources(this.textBoxExportPageNumberingFormat, "textBoxExportPageNumberingFormat");
            this.textBoxExportPageNumberingFormat.Name = "textBoxExportPageNumberingFormat";
            // 
            // comboBoxExportResolution
            // 
            this.comboBoxExportResolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxExportResolution.FormattingEnabled = true;
            this.comboBoxExportResolution.Items.AddRange(new object[] {
            resources.GetString("comboBoxExportResolution.Items"),
            resources.GetString("comboBoxExportResolution.Items1"),
            resources.GetString("comboBoxExportResolution.Items2"),
            resources.GetString("comboBoxExportResolution.Items3"),
            resources.GetString("comboBoxExportResolution.Items4"),
            resources.GetString("comboBoxExportResolution.Items5"),
            resources.GetString("comboBoxExportResolution.Items6"),
            resources.GetString("comboBoxExportResolution.Items7"),
            resources.GetString("comboBoxExportResolution.Items8"),
            resources.GetString("comboBoxExportResolution.Items9"),
            resources.GetString("comboBoxExportResolution.Items10")});
            resources.ApplyResources(this.comboBoxExportResolution, "comboBoxExportResolution");
            this.comboBoxExportResolution.Name = "comboBoxExportResolution";
            // 
            // comboBoxExportColorspace
            // 
            this.comboBoxExportColorspace.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxExportColorspace.FormattingEnabled = true;
            this.comboBoxExportColorspace.Items.AddRange(new object[] {
            resources.GetString("comboBoxExportColorspace.Items"),
            resources.GetString("comboBoxExportColorspace.Items1"),
            resources.GetString("comboBoxExportColorspace.Items2"),
            resources.GetString("comboBoxExportColorspace.Items3")});
            resources.ApplyResources(this.comboBoxExportColorspace, "comboBoxExportColorspace");
            this.comboBoxExportColorspace.Name = "comboBoxExportColorspace";
            // 
            // labelExportPageNumbering
            // 
            resources.ApplyResources(this.labelExportPageNumbering, "labelExportPageNumbering");
            this.labelExportPageNumbering.Name = "labelExportPageNumbering";
            // 
            // labelExportResolution
            // 
            resources.ApplyResources(this.labelExportResolution, "labelExportResolution");
            this.labelExportResolution.Name = "labelExportResolution";
            // 
            // labelExportColorspace
            // 
            resources.ApplyResources(this.labelExportColorspace, "labelExportColorspace");
            this.labelExportColorspace.Name = "labelExportColorspace";
            // 
            // PreferencePanelImageImportExport
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxConvertFromPDF);
            this.Controls.Add(this.groupBoxConvertFromImage);
            this.Name = "PreferencePanelImageImportExport";
            this.groupBoxConvertFromImage.ResumeLayout(false);
            this.groupBoxConvertFromImage.PerformLayout();
            this.groupBoxConvertFromPDF.ResumeLayout(false);
            this.groupBoxConvertFromPDF.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion

		public PreferencePanelImageImportExport()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}

        public override string Category
        {
            get
            {
                return Properties.Resources.PreferenceCategoryImageImportExport;
            }
        }

		/// <summary>
		/// Every list control gets a selected index from its preference, so SaveSettings can read a
		/// defined position after a load.
		/// </summary>
		internal override void LoadSettings()
		{
			int dpi;
			// Monochrome, like any unlisted value, selects index 0, the same entry as Automatic.
			switch(PreferenceKeg.ImportImageColorspace)
			{
				case PreferenceKeg.ImageColorspace.Automatic:
					this.comboBoxImportColorspace.SelectedIndex = 0;
					break;
				case PreferenceKeg.ImageColorspace.RGB:
					this.comboBoxImportColorspace.SelectedIndex = 1;
					break;
				case PreferenceKeg.ImageColorspace.Grayscale:
					this.comboBoxImportColorspace.SelectedIndex = 2;
					break;
				case PreferenceKeg.ImageColorspace.Monochrome:
					this.comboBoxImportColorspace.SelectedIndex = 0;
					break;
				case PreferenceKeg.ImageColorspace.CMYK:
					this.comboBoxImportColorspace.SelectedIndex = 3;
					break;
				default:
					this.comboBoxImportColorspace.SelectedIndex = 0;
					break;
			}

			dpi = PreferenceKeg.ImportImageDPI;
			// Each DPI rounds up to the next listed entry: a negative value selects 0, 0 selects 1
			// (72), 200 selects 6 (300), and anything above 1200 selects 10 (2400).
			if (dpi < 0)
				this.comboBoxImportResolution.SelectedIndex = 0;
			else if (dpi <= 72)
				this.comboBoxImportResolution.SelectedIndex = 1;
			else if (dpi <= 96)
				this.comboBoxImportResolution.SelectedIndex = 2;
			else if (dpi <= 100)
				this.comboBoxImportResolution.SelectedIndex = 3;
			else if (dpi <= 120)
				this.comboBoxImportResolution.SelectedIndex = 4;
			else if (dpi <= 150)
				this.comboBoxImportResolution.SelectedIndex = 5;
			else if (dpi <= 300)
				this.comboBoxImportResolution.SelectedIndex = 6;
			else if (dpi <= 450)
				this.comboBoxImportResolution.SelectedIndex = 7;
			else if (dpi <= 600)
				this.comboBoxImportResolution.SelectedIndex = 8;
			else if (dpi <= 1200)
				this.comboBoxImportResolution.SelectedIndex = 9;
			else
				this.comboBoxImportResolution.SelectedIndex = 10;

			// The JPEG scan option is a plain boolean and is copied straight to the check box.
			this.checkBoxScanColorImagesAsJPEG.Checked = PreferenceKeg.ImportScanImageAsJPEG;

			switch(PreferenceKeg.ExportImageColorspace)
			{
				case PreferenceKeg.ImageColorspace.Automatic:
					this.comboBoxExportColorspace.SelectedIndex = 0;
					break;
				case PreferenceKeg.ImageColorspace.RGB:
					this.comboBoxExportColorspace.SelectedIndex = 1;
					break;
				case PreferenceKeg.ImageColorspace.Grayscale:
					this.comboBoxExportColorspace.SelectedIndex = 2;
					break;
				case PreferenceKeg.ImageColorspace.Monochrome:
					this.comboBoxExportColorspace.SelectedIndex = 0;
					break;
				case PreferenceKeg.ImageColorspace.CMYK:
					this.comboBoxExportColorspace.SelectedIndex = 3;
					break;
				default:
					this.comboBoxExportColorspace.SelectedIndex = 0;
					break;
			}

			// The same thresholds as for import, applied to the export DPI.
			dpi = PreferenceKeg.ExportImageDPI;
			if (dpi < 0)
				this.comboBoxExportResolution.SelectedIndex = 0;
			else if (dpi <= 72)
				this.comboBoxExportResolution.SelectedIndex = 1;
			else if (dpi <= 96)
				this.comboBoxExportResolution.SelectedIndex = 2;
			else if (dpi <= 100)
				this.comboBoxExportResolution.SelectedIndex = 3;
			else if (dpi <= 120)
				this.comboBoxExportResolution.SelectedIndex = 4;
			else if (dpi <= 150)
				this.comboBoxExportResolution.SelectedIndex = 5;
			else if (dpi <= 300)
				this.comboBoxExportResolution.SelectedIndex = 6;
			else if (dpi <= 450)
				this.comboBoxExportResolution.SelectedIndex = 7;
			else if (dpi <= 600)
				this.comboBoxExportResolution.SelectedIndex = 8;
			else if (dpi <= 1200)
				this.comboBoxExportResolution.SelectedIndex = 9;
			else
				this.comboBoxExportResolution.SelectedIndex = 10;

			// The page numbering format is shown verbatim, with no parsing or checking.
			this.textBoxExportPageNumberingFormat.Text = PreferenceKeg.ExportImagePageNumbering;

			// ComboBox.SelectedIndex throws ArgumentOutOfRangeException for a value below -1 or at
			// or above the item count, here 2.
			this.comboBoxMonochromeTiffCompression.SelectedIndex = PreferenceKeg.ExportImageMonochromeTiffCompression;

			this.checkBoxExportOpenInViewer.Checked = PreferenceKeg.ExportImageOpenInViewer;

		}

		/// <summary>
		/// Reverses the mappings in LoadSettings by reading each control's current position and
		/// writing the matching preference value.
		/// </summary>
		internal override void SaveSettings()
		{

			// Default shares case 0, so an index of -1 (nothing selected) saves Automatic; no
			// index maps to Monochrome.
			switch(this.comboBoxImportColorspace.SelectedIndex)
			{
				case 0:
				default:
					PreferenceKeg.ImportImageColorspace = DradeZa.PreferenceKeg.ImageColorspace.Automatic;
					break;
				case 1:
					PreferenceKeg.ImportImageColorspace = DradeZa.PreferenceKeg.ImageColorspace.RGB;
					break;
				case 2:
					PreferenceKeg.ImportImageColorspace = DradeZa.PreferenceKeg.ImageColorspace.Grayscale;
					break;
				case 3:
					PreferenceKeg.ImportImageColorspace = DradeZa.PreferenceKeg.ImageColorspace.CMYK;
					break;
			}

			// Only the listed DPI values can be written back, so a stored 200 that loaded as index
			// 6 is saved as 300 even when the user changed nothing; index 0 saves -1.
			switch(this.comboBoxImportResolution.SelectedIndex)
			{
				case 0:
				default:
					PreferenceKeg.ImportImageDPI = -1;
					break;
				case 1:
					PreferenceKeg.ImportImageDPI = 72;
					break;
				case 2:
					PreferenceKeg.ImportImageDPI = 96;
					break;
				case 3:
					PreferenceKeg.ImportImageDPI = 100;
					break;
				case 4:
					PreferenceKeg.ImportImageDPI = 120;
					break;
				case 5:
					PreferenceKeg.ImportImageDPI = 150;
					break;
				case 6:
					PreferenceKeg.ImportImageDPI = 300;
					break;
				case 7:
					PreferenceKeg.ImportImageDPI = 450;
					break;
				case 8:
					PreferenceKeg.ImportImageDPI = 600;
					break;
				case 9:
					PreferenceKeg.ImportImageDPI = 1200;
					break;
				case 10:
					PreferenceKeg.ImportImageDPI = 2400;
					break;
			}

			// The JPEG scan option is written back from the check box as a plain boolean.
			PreferenceKeg.ImportScanImageAsJPEG = this.checkBoxScanColorImagesAsJPEG.Checked;



			// Same mapping as for import colorspace, with unknown indices saving Automatic.
			switch(this.comboBoxExportColorspace.SelectedIndex)
			{
				case 0:
				default:
					PreferenceKeg.ExportImageColorspace = DradeZa.PreferenceKeg.ImageColorspace.Automatic;
					break;
				case 1:
					PreferenceKeg.ExportImageColorspace = DradeZa.PreferenceKeg.ImageColorspace.RGB;
					break;
				case 2:
					PreferenceKeg.ExportImageColorspace = DradeZa.PreferenceKeg.ImageColorspace.Grayscale;
					break;
				case 3:
					PreferenceKeg.ExportImageColorspace = DradeZa.PreferenceKeg.ImageColorspace.CMYK;
					break;
			}

			// Same index-to-DPI table as for import resolution.
			switch(this.comboBoxExportResolution.SelectedIndex)
			{
				case 0:
				default:
					PreferenceKeg.ExportImageDPI = -1;
					break;
				case 1:
					PreferenceKeg.ExportImageDPI = 72;
					break;
				case 2:
					PreferenceKeg.ExportImageDPI = 96;
					break;
				case 3:
					PreferenceKeg.ExportImageDPI = 100;
					break;
				case 4:
					PreferenceKeg.ExportImageDPI = 120;
					break;
				case 5:
					PreferenceKeg.ExportImageDPI = 150;
					break;
				case 6:
					PreferenceKeg.ExportImageDPI = 300;
					break;
				case 7:
					PreferenceKeg.ExportImageDPI = 450;
					break;
				case 8:
					PreferenceKeg.ExportImageDPI = 600;
					break;
				case 9:
					PreferenceKeg.ExportImageDPI = 1200;
					break;
				case 10:
					PreferenceKeg.ExportImageDPI = 2400;
					break;
			}

			// The text is saved verbatim, and an empty box saves an empty string.
			PreferenceKeg.ExportImagePageNumbering = this.textBoxExportPageNumberingFormat.Text;

			// The index is saved as is, so nothing selected saves -1.
			PreferenceKeg.ExportImageMonochromeTiffCompression = this.comboBoxMonochromeTiffCompression.SelectedIndex;

			PreferenceKeg.ExportImageOpenInViewer = this.checkBoxExportOpenInViewer.Checked;
		}
	}
}
