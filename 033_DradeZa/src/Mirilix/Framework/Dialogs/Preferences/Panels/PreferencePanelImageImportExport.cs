/*
 * Moves the image import and export preferences stored on PreferenceKeg into this panel's controls
 * and back again, translating between stored values and combo-box positions. LoadSettings reads
 * each stored setting and selects the matching list entry or check state; SaveSettings reads the
 * controls and writes the stored values. The indices used here must line up with the item order
 * InitializeComponent loads from resources: four colorspace entries, fifteen resolution entries
 * and two monochrome TIFF compression entries. InitializeComponent has to run first, as the
 * constructor does, because both methods assume the combo boxes already hold their items.
 */
using DradeZa;
using Mirilix.Properties;
using System.ComponentModel;
using System.Windows.Forms;

namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
	public partial class PreferencePanelImageImportExport : APreferencePanel
	{
		public PreferencePanelImageImportExport()
        {
			// Fills the combo boxes before LoadSettings sets any SelectedIndex, which would
			// otherwise be out of range on an empty list.
			InitializeComponent();
		}

		
		/// <summary>
		/// The category label is read from the localized resources, so it follows the UI language.
		/// </summary>
		public override string Category {
			get {
				return Resources.StrPreferencePanelImportExport;
			}
		}

		
		/// <summary>
		/// Unlike Category, the key is a fixed string that does not change with the UI language.
		/// </summary>
		public override string Key {
			get {
				return "Images";
			}
		}

		
		/// <summary>
		/// Each setting is read from PreferenceKeg and shown as an index or check state; no value
		/// is written back here.
		/// </summary>
		public override void LoadSettings()
		{

			// Index 0 is shared by DetermineAutomatically, Color8bit and any value not listed, so
			// all of them show as the first entry.
			PreferenceKeg.ImageColorspace importImageColorspace = PreferenceKeg.ImportImageColorspace;
			switch (importImageColorspace)
			{
				case PreferenceKeg.ImageColorspace.TrueColor:
					comboBoxImportColorspace.SelectedIndex = 1;
					break;
				case PreferenceKeg.ImageColorspace.Grayscale8bit:
					comboBoxImportColorspace.SelectedIndex = 2;
					break;
				case PreferenceKeg.ImageColorspace.Monochrome:
					comboBoxImportColorspace.SelectedIndex = 3;
					break;
				case PreferenceKeg.ImageColorspace.DetermineAutomatically:
				case PreferenceKeg.ImageColorspace.Color8bit:
				default:
					comboBoxImportColorspace.SelectedIndex = 0;
					break;
			}
			// The stored DPI is rounded up to the next listed resolution. For example, 110 is not
			// at most 100 but is at most 120, so it selects index 4 and saves back as 120; 0
			// selects index 1 (72); a negative value selects index 0; anything above 1200 selects
			// index 14, which saves as 2400.
			int importImageDPI = PreferenceKeg.ImportImageDPI;
			if (importImageDPI < 0)
			{
				this.comboBoxImportResolution.SelectedIndex = 0;
			}
			else if (importImageDPI <= 72)
			{
				this.comboBoxImportResolution.SelectedIndex = 1;
			}
			else if (importImageDPI <= 96)
			{
				this.comboBoxImportResolution.SelectedIndex = 2;
			}
			else if (importImageDPI <= 100)
			{
				this.comboBoxImportResolution.SelectedIndex = 3;
			}
			else if (importImageDPI <= 120)
			{
				this.comboBoxImportResolution.SelectedIndex = 4;
			}
			else if (importImageDPI <= 150)
			{
				this.comboBoxImportResolution.SelectedIndex = 5;
			}
			else if (importImageDPI <= 200)
			{
				this.comboBoxImportResolution.SelectedIndex = 6;
			}
			else if (importImageDPI <= 250)
			{
				this.comboBoxImportResolution.SelectedIndex = 7;
			}
			else if (importImageDPI <= 300)
			{
				this.comboBoxImportResolution.SelectedIndex = 8;
			}
			else if (importImageDPI <= 350)
			{
				this.comboBoxImportResolution.SelectedIndex = 9;
			}
			else if (importImageDPI <= 400)
			{
				this.comboBoxImportResolution.SelectedIndex = 10;
			}
			else if (importImageDPI <= 450)
			{
				this.comboBoxImportResolution.SelectedIndex = 11;
			}
			else if (importImageDPI <= 600)
			{
				this.comboBoxImportResolution.SelectedIndex = 12;
			}
			else if (importImageDPI <= 1200)
			{
				this.comboBoxImportResolution.SelectedIndex = 13;
			}
			else
			{
				this.comboBoxImportResolution.SelectedIndex = 14;
			}
			
			this.checkBoxScanColorImagesAsJPEG.Checked = PreferenceKeg.ImportScanImageAsJPEG;
			// Uses the same colorspace-to-index table as the import side, so both combo boxes must
			// keep the same item order.
			switch (PreferenceKeg.ExportImageColorspace)
			{
				case PreferenceKeg.ImageColorspace.TrueColor:
					comboBoxExportColorspace.SelectedIndex = 1;
					break;
				case PreferenceKeg.ImageColorspace.Grayscale8bit:
					comboBoxExportColorspace.SelectedIndex = 2;
					break;
				case PreferenceKeg.ImageColorspace.Monochrome:
					comboBoxExportColorspace.SelectedIndex = 3;
					break;
				case PreferenceKeg.ImageColorspace.DetermineAutomatically:
				case PreferenceKeg.ImageColorspace.Color8bit:
				default:
					comboBoxExportColorspace.SelectedIndex = 0;
					break;
			}
			// Same thresholds as the import resolution, tied to the identical fifteen-item list in
			// the export combo box.
			int exportImageDPI = PreferenceKeg.ExportImageDPI;
			if (exportImageDPI < 0)
			{
				this.comboBoxExportResolution.SelectedIndex = 0;
			}
			else if (exportImageDPI <= 72)
			{
				this.comboBoxExportResolution.SelectedIndex = 1;
			}
			else if (exportImageDPI <= 96)
			{
				this.comboBoxExportResolution.SelectedIndex = 2;
			}
			else if (exportImageDPI <= 100)
			{
				this.comboBoxExportResolution.SelectedIndex = 3;
			}
			else if (exportImageDPI <= 120)
			{
				this.comboBoxExportResolution.SelectedIndex = 4;
			}
			else if (exportImageDPI <= 150)
			{
				this.comboBoxExportResolution.SelectedIndex = 5;
			}
			else if (exportImageDPI <= 200)
			{
				this.comboBoxExportResolution.SelectedIndex = 6;
			}
			else if (exportImageDPI <= 250)
			{
				this.comboBoxExportResolution.SelectedIndex = 7;
			}
			else if (exportImageDPI <= 300)
			{
				this.comboBoxExportResolution.SelectedIndex = 8;
			}
			else if (exportImageDPI <= 350)
			{
				this.comboBoxExportResolution.SelectedIndex = 9;
			}
			else if (exportImageDPI <= 400)
			{
				this.comboBoxExportResolution.SelectedIndex = 10;
			}
			else if (exportImageDPI <= 450)
			{
				this.comboBoxExportResolution.SelectedIndex = 11;
			}
			else if (exportImageDPI <= 600)
			{
				this.comboBoxExportResolution.SelectedIndex = 12;
			}
			else if (exportImageDPI <= 1200)
			{
				this.comboBoxExportResolution.SelectedIndex = 13;
			}
			else
			{
				this.comboBoxExportResolution.SelectedIndex = 14;
			}
			
			textBoxExportPageNumberingFormat.Text = PreferenceKeg.ExportImagePageNumbering;
			// The stored integer is used directly as the index, so it must be -1, 0 or 1 for this
			// two-item list; any other value makes the ComboBox throw ArgumentOutOfRangeException.
			comboBoxMonochromeTiffCompression.SelectedIndex = PreferenceKeg.ExportImageMonochromeTiffCompression;
			checkBoxCreateMultiPageTIFFs.Checked = PreferenceKeg.ExportCreateMultiPageTIFFs;
			checkBoxExportOpenInViewer.Checked = PreferenceKeg.ExportImageOpenInViewer;
		}

		/// <summary>
		/// Reverses LoadSettings by turning each control's state back into the value PreferenceKeg
		/// stores.
		/// </summary>
		public override void SaveSettings()
		{
			int selectedIndex = this.comboBoxImportColorspace.SelectedIndex;
			switch (selectedIndex)
			{
				// The default branch also catches SelectedIndex -1, when no entry is selected, and
				// stores DetermineAutomatically.
				case 0:
				default:
					PreferenceKeg.ImportImageColorspace = PreferenceKeg.ImageColorspace.DetermineAutomatically;
					break;
				case 1:
					PreferenceKeg.ImportImageColorspace = PreferenceKeg.ImageColorspace.TrueColor;
					break;
				case 2:
					PreferenceKeg.ImportImageColorspace = PreferenceKeg.ImageColorspace.Grayscale8bit;
					break;
				case 3:
					PreferenceKeg.ImportImageColorspace = PreferenceKeg.ImageColorspace.Monochrome;
					break;
			}
			int selectedIndex2 = this.comboBoxImportResolution.SelectedIndex;
			// These DPI values must match the LoadSettings thresholds so a saved value selects the
			// same entry when loaded again; for example, 300 passes the at-most-300 test and
			// returns to index 8. Index 0 and no selection both store -1.
			switch (selectedIndex2)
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
					PreferenceKeg.ImportImageDPI = 200;
					break;
				case 7:
					PreferenceKeg.ImportImageDPI = 250;
					break;
				case 8:
					PreferenceKeg.ImportImageDPI = 300;
					break;
				case 9:
					PreferenceKeg.ImportImageDPI = 350;
					break;
				case 10:
					PreferenceKeg.ImportImageDPI = 400;
					break;
				case 11:
					PreferenceKeg.ImportImageDPI = 450;
					break;
				case 12:
					PreferenceKeg.ImportImageDPI = 600;
					break;
				case 13:
					PreferenceKeg.ImportImageDPI = 1200;
					break;
				case 14:
					PreferenceKeg.ImportImageDPI = 2400;
					break;
			}
			PreferenceKeg.ImportScanImageAsJPEG = this.checkBoxScanColorImagesAsJPEG.Checked;
			// Mirrors the import colorspace switch, so index 3 is Monochrome for both import and
			// export.
			int selectedIndex3 = this.comboBoxExportColorspace.SelectedIndex;
			switch (selectedIndex3)
			{
				case 0:
				default:
					PreferenceKeg.ExportImageColorspace = PreferenceKeg.ImageColorspace.DetermineAutomatically;
					break;
				case 1:
					PreferenceKeg.ExportImageColorspace = PreferenceKeg.ImageColorspace.TrueColor;
					break;
				case 2:
					PreferenceKeg.ExportImageColorspace = PreferenceKeg.ImageColorspace.Grayscale8bit;
					break;
				case 3:
					PreferenceKeg.ExportImageColorspace = PreferenceKeg.ImageColorspace.Monochrome;
					break;
			}
			// Same index-to-DPI table as the import resolution, with -1 for index 0 or no
			// selection.
			switch (this.comboBoxExportResolution.SelectedIndex)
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
					PreferenceKeg.ExportImageDPI = 200;
					break;
				case 7:
					PreferenceKeg.ExportImageDPI = 250;
					break;
				case 8:
					PreferenceKeg.ExportImageDPI = 300;
					break;
				case 9:
					PreferenceKeg.ExportImageDPI = 350;
					break;
				case 10:
					PreferenceKeg.ExportImageDPI = 400;
					break;
				case 11:
					PreferenceKeg.ExportImageDPI = 450;
					break;
				case 12:
					PreferenceKeg.ExportImageDPI = 600;
					break;
				case 13:
					PreferenceKeg.ExportImageDPI = 1200;
					break;
				case 14:
					PreferenceKeg.ExportImageDPI = 2400;
					break;
			}
			// The numbering format text is stored exactly as typed, with no check at this point.
			PreferenceKeg.ExportImagePageNumbering = this.textBoxExportPageNumberingFormat.Text;
			// The compression choice is stored as its raw list position, so reordering the two
			// items would change what every stored value means.
			PreferenceKeg.ExportImageMonochromeTiffCompression = this.comboBoxMonochromeTiffCompression.SelectedIndex;
			PreferenceKeg.ExportImageOpenInViewer = this.checkBoxExportOpenInViewer.Checked;
            PreferenceKeg.ExportCreateMultiPageTIFFs = this.checkBoxCreateMultiPageTIFFs.Checked;
		}
	}
}
