/*
 * Edits AutoCAD plot settings held in a PageSetup key/value store through a WinForms tab.
 * LoadSettings fills the page-setup selector and the scale list, picks the selector entry from the
 * stored UsePageSetup value, then calls HandleSettings. HandleSettings copies stored values into
 * the controls, runs ProcessDisplay to set which controls are enabled, and finally takes a
 * DataUpdater snapshot. Control events call the Process* methods, which keep dependent controls
 * consistent: offset against centering, custom scale against the numerator and denominator boxes,
 * plot styles against lineweights, and fit-to-page against the scale. SaveSettings writes control
 * state back through PageSetup.Set and DataUpdater.UpdateEntry. The m_bDisableCombBoxSelectEvent
 * flag mutes selection handlers during bulk refills, and m_bHandleSettings stops a paper-size
 * change from overriding the units loaded from storage.
 */
namespace Mirilix.Tab
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Linq;
	using System.Runtime.InteropServices;
	using System.Text;
	using System.Windows.Forms;

	using Mirilix.Plugin.Localization;
	using SelviDex;
	using SelviDex.GUI;
	using Mirilix.Interop.acad17;
	using static SelviDex.Units;

	/// <summary>
	/// Autocad PageSetup Tab
	/// </summary>
	public class AcadPageSetupTab : PageSetupBase
	{
		/// <summary>
		/// Keys passed to PageSetup.Get/Set/IsNeutral and DataUpdater.UpdateEntry; each string
		/// selects the stored entry that a control is loaded from and saved to, so changing one
		/// redirects that setting to a different entry.
		/// </summary>
		private const string CONFIG_NAME = "ConfigName";
		private const string CANONICAL_MEDIA_NAME = "CanonicalMediaName";
		private const string LOCALE_MEDIA_NAME = "LocaleMediaName";
		private const string PLOT_ROTATION = "PlotRotation";
		private const string PLOT_TYPE = "PlotType";
		private const string VIEW_TO_PLOT = "ViewToPlot";
		private const string WIN_LOWER_LEFT_X = "WinLowerLeftX";
		private const string WIN_LOWER_LEFT_Y = "WinLowerLeftY";
		private const string WIN_UPPER_RIGHT_X = "WinUpperRightX";
		private const string WIN_UPPER_RIGHT_Y = "WinUpperRightY";
		private const string CENTER_PLOT = "CenterPlot";
		private const string PLOT_ORIGIN_X = "PlotOriginX";
		private const string PLOT_ORIGIN_Y = "PlotOriginY";
		private const string PLOT_HIDDEN = "PlotHidden";
		private const string USE_STANDARD_SCALE = "UseStandardScale";
		private const string PLOT_WITH_LINE_WEIGHTS = "PlotWithLineWeights";
		private const string PLOT_TRANSPARENCY = "PlotTransparency";
		private const string PLOT_WITH_PLOTSTYLES = "PlotWithPlotStyles";
		private const string SCALE_LINE_WEIGHTS = "ScaleLineWeights";
		private const string SHOW_PLOT_STYLE = "ShowPlotStyle";
		private const string PLOT_VIEWPORTS_FIRST = "PlotViewportsFirst";
		private const string PLOT_VIEWPORT_BORDERS = "PlotViewportBorder";
		private const string STANDARD_SCALE = "StandardScale";
		private const string PAPER_UNITS = "PaperUnits";
		private const string SCALE_NUMER = "ScaleNumer";
		private const string SCALE_DENOM = "ScaleDenom";
		private const string STYLE_SHEET = "StyleSheet";
		private const string PAPER_WIDTH = "PaperWidth";
		private const string PAPER_HEIGHT = "PaperHeight";
		private const string USE_PAGE_SETUP = "UsePageSetup";
		private const string PAGE_SETUP_FILENAME = "PageSetupFileName";
		private const string PAGE_SETUP_NAME = "PageSetupName";
		private const string MEDIAS = "Medias";
		private const string VIEWS = "Views";
		private const string PLOT_STYLES = "PlotStyles";
		private const string VERSION = "Version";
		/// <summary>
		/// Fallback returned by AutocadVersion when the reflected Version property cannot be read.
		/// </summary>
		private const string VERSION_18 = "18";
		/// <summary>
		/// Returned by the ImportedTag override.
		/// </summary>
		private const string IMPORTED = "Imported";
		/// <summary>
		/// Returned by the ApplicationName override.
		/// </summary>
		private const string AUTOCAD = "AutoCAD";

		#region -- Quote Provided Variables --

		private System.Windows.Forms.GroupBox groupBoxPaperSizeAndOrientation;
		private System.Windows.Forms.ComboBox comboBoxPaperSize;
		private System.Windows.Forms.RadioButton radioButtonPortrait;
		private System.Windows.Forms.RadioButton radioButtonLandscape;
		private System.Windows.Forms.Label labelPaperSize;
		private System.Windows.Forms.GroupBox groupBoxPlotStyleTable;
		private System.Windows.Forms.GroupBox groupBoxPlotArea;
		private System.Windows.Forms.Button buttonWindow;
		private System.Windows.Forms.GroupBox groupBoxPlotScale;
		private System.Windows.Forms.CheckBox checkBoxScaleLineweights;
		private System.Windows.Forms.Label labelDrawingUnits;
		private System.Windows.Forms.Label labelPlotScaleScale;
		private System.Windows.Forms.GroupBox groupBoxPlotOffset;
		private System.Windows.Forms.TextBox textBoxCenterThePlotY;
		private System.Windows.Forms.TextBox textBoxCenterThePlotX;
		private System.Windows.Forms.Label labelCenterThePlotY;
		private System.Windows.Forms.Label labelCenterThePlotX;
		private System.Windows.Forms.CheckBox checkBoxCenterThePlot;
		private System.Windows.Forms.GroupBox groupBoxPlotOptions;
		private System.Windows.Forms.CheckBox checkBoxHideObjects;
		private System.Windows.Forms.CheckBox checkBoxPlotPaperspaceLast;
		private System.Windows.Forms.CheckBox checkBoxPlotWithPlotStyles;
		private System.Windows.Forms.CheckBox checkBoxPlotObjectLineweights;
		private System.Windows.Forms.CheckBox checkBoxPlotTransparency;
		private System.Windows.Forms.ComboBox comboBoxUnits;
		private System.Windows.Forms.ComboBox comboBoxPenAssignments;
		private System.Windows.Forms.ComboBox comboBoxView;
		private System.Windows.Forms.ComboBox comboBoxPlotScale;
		private System.Windows.Forms.TextBox textBoxScaleDenom;
		private System.Windows.Forms.Label labelCenterThePlotUnitsX;
		private System.Windows.Forms.Label labelCenterThePlotUnitsY;
		private System.Windows.Forms.TextBox textBoxScaleNumer;

		#endregion

		// -- Variables --
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Full media list read from the "Medias" entry in LoadSettings; HandleSettings lists only
		/// the items with Display set, while HasOppositeMedia searches every item, including hidden
		/// ones.
		/// </summary>
		private List<Media> m_oMediaList;
		/// <summary>
		/// Drawing/page-setup pairs already added by the Import button; it uses
		/// PageSetupItemComparer for equality and is cleared on every LoadSettings, so the same
		/// pairs can be imported again after a reload.
		/// </summary>
		private HashSet<PageSetupItem> m_oImportedPageSetups;

		/// <summary>
		/// Plot window corners: loaded from storage in HandleSettings or set by OnGetRectangle, and
		/// written back in SaveSettings whatever plot type is chosen.
		/// </summary>
		private double WinX1 = 0;
		private double WinY1 = 0;
		private double WinX2 = 0;
		private double WinY2 = 0;

		/// <summary>
		/// The m_b handle settings.
		/// </summary>
		private bool m_bHandleSettings = false;
		/// <summary>
		/// Selector whose first two entries are fixed (index 0 global, index 1 custom); named page
		/// setups follow from index 2, and ProcessDisplay, LoadSettings and SaveSettings all branch
		/// on these indices.
		/// </summary>
		private ComboBox comboBoxPageSetupSelect;
		private Label labelPageSetupSelect;
		private ToolTip toolTip;
		/// <summary>
		/// While true, comboBoxPageSetupSelect_SelectedIndexChanged returns at once and a view
		/// selection does not switch What-to-plot to View; set around the bulk refills in
		/// LoadSettings, HandleSettings and buttonManage_Click.
		/// </summary>
		private bool m_bDisableCombBoxSelectEvent = false;
		private Button buttonManage;
		/// <summary>
		/// Unit that HandleSettings, SaveSettings and FormatTextBoxes use when converting the
		/// offset boxes to and from stored values; this class does not reassign it after the
		/// initializer.
		/// </summary>
		private BbUnits m_eUnitBase = BbUnits.Millimeters;
		private ComboBox comboBoxWhatToPlot;
		private CheckBox checkBoxFitToPage;
		private Label labelEquals;
		private GroupBox groupBoxShaded;
		private TextBox textBox1;
		private ComboBox comboBoxShadeQuality;
		private ComboBox comboBoxShadePlot;
		private Label labelShadeDPI;
		private Label labelQuality;
		private Label labelShadePlot;
		private Label labelWhatToPlot;
		private Button buttonImport;
		private OpenFileDialog pageSetupImport;
		private Button buttonSaveGlobal;

		/// <summary>
		/// Initializes a new instance of the <see cref="AcadPageSetupTab"/> class.
		/// </summary>
		public AcadPageSetupTab()
		{
			// Set before the controls are built; ProcessDisplay reads it to enable global entries
			// and the Manage button.
			this.GlobalIsWritable = true;
			this.InitializeComponent();
			this.LocalizeTextContent();

			this.HelpContextID = 50;

			this.WinX1 = 0;
			this.WinY1 = 0;
			this.WinX2 = 0;
			this.WinY2 = 0;

			// The comparer decides whether two PageSetupItem instances are duplicates in the set,
			// which buttonImport_Click relies on to skip repeated imports.
			this.m_oImportedPageSetups = new HashSet<PageSetupItem>(new PageSetupItemComparer());
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing"> True if disposing. </param>
		protected override void Dispose(bool disposing)
		{
			// components holds the tooltip created in InitializeComponent, so disposing the
			// container releases it.
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <inheritdoc />
		public override void OnOk(object sender, EventArgs e)
		{
			// Hands the selector and a SaveSettings callback to the base OK handling; the Save
			// Global button reaches this same path with null arguments.
			this.HandleOnOk(this.comboBoxPageSetupSelect, () => { SaveSettings(); });
		}

		/// <inheritdoc />
		public override void OnCancel(object sender, EventArgs e)
		{
			this.HandleOnCancel();
		}

		/// <inheritdoc />
		public override void OnGetRectangle(double x1, double y1, double x2, double y2)
		{
			// The corners are stored even for a degenerate pick, but What-to-plot switches to
			// Window only when the rectangle has both width and height; e.g. (0,0)-(10,0) keeps
			// the current choice.
			this.WinX1 = x1;
			this.WinY1 = y1;
			this.WinX2 = x2;
			this.WinY2 = y2;

			// Compares X with X and Y with Y, so a zero-width or zero-height rectangle is rejected
			// regardless of corner order.
			if (this.WinX1 != this.WinX2 && this.WinY1 != this.WinY2)
			{
				this.comboBoxWhatToPlot.Text = CoreLoc.Translated.MsgWindow;
			}
		}

		/// <inheritdoc />
		public override void OnUnitsChanged(BbUnits pNewUnit)
		{
			// Relabels the offset units and converts the two offset values and the scale numerator
			// into the new unit; the denominator text is left as typed.
			this.labelCenterThePlotUnitsX.Text = ATabin.m_oUnits.UnitText(pNewUnit);
			this.labelCenterThePlotUnitsY.Text = ATabin.m_oUnits.UnitText(pNewUnit);
			this.textBoxCenterThePlotX.Text = ATabin.m_oUnits.ConvertFromBaseUnit(this.textBoxCenterThePlotX.Text, pNewUnit);
			this.textBoxCenterThePlotY.Text = ATabin.m_oUnits.ConvertFromBaseUnit(this.textBoxCenterThePlotY.Text, pNewUnit);
			this.textBoxScaleNumer.Text = ATabin.m_oUnits.ConvertFromBaseUnit(this.textBoxScaleNumer.Text, pNewUnit);

			// Reformats the converted text for the new unit and writes the parsed values back into
			// PageSetup.
			this.FormatTextBoxes(pNewUnit);
		}

		/// <summary>
		/// The process display.
		/// </summary>
		private void ProcessDisplay()
		{
			// Nothing to display before a PageSetup is attached.
			if (this.PageSetup == null)
			{
				return;
			}

			// Stays false when UsePageSetup is neutral, so every control except those re-enabled
			// below is disabled.
			bool bEnabled = false;

			if (!this.PageSetup.IsNeutral(USE_PAGE_SETUP))
			{
				// Index 0 (global) is read-only, index 1 (custom) is editable, and any named entry
				// is editable only when globals are writable; e.g. a named global with
				// GlobalIsWritable false stays disabled.
				switch (this.comboBoxPageSetupSelect.SelectedIndex)
				{
					case 0: bEnabled = false; break;
					case 1: bEnabled = true; break;
					default: bEnabled = this.GlobalIsWritable; break;
				}

				var pageSetupListItem = this.comboBoxPageSetupSelect.SelectedItem as PageSetupListItem;
				// Application page setups, including imported ones, are never editable here.
				if (pageSetupListItem != null && pageSetupListItem.PageSetupType == pbPageSetupTypeEnu.pbApplicationCustomPageSetup)
				{
					bEnabled = false;
				}
			}

			// Only the top-level children are set; in WinForms a disabled group box also disables
			// the controls inside it.
			foreach (Control control in this.Controls)
			{
				control.Enabled = bEnabled;
			}

			// Re-enabled after the loop so the user can always switch to another page setup;
			// Window picking is blocked while batch mode is enabled.
			this.comboBoxPageSetupSelect.Enabled = true;
			this.buttonManage.Enabled = this.GlobalIsWritable;
			this.buttonWindow.Enabled = !this.m_oPlugin.IsBatchEnabled;

			// Disable items based on plot options
			//     Disable items based on plot type
			this.ProcessPlotType(false);

			//     Disable items based on offset setting
			this.ProcessCenterPlot();

			//     Disable items based on plot scale
			this.ProcessScale();

			//     Disable items based on plot styles
			this.ProcessPlotWithPlotStyles();

			//     Disable items based on whether fit to page is checked
			this.ProcessFitToPage();

			// The view list is disabled when the drawing has no named views, whatever bEnabled
			// was.
			bool hasView = (this.comboBoxView.Items.Count != 0);
			this.comboBoxView.Enabled = hasView;

			// Besides formatting, this parses the offset and numerator boxes and writes them into
			// PageSetup.
			this.FormatTextBoxes();
		}

		/// <summary>
		/// The process plot type.
		/// </summary>
		/// <param name="pLoading">
		/// The p loading.
		/// </param>
		private void ProcessPlotType(bool pLoading)
		{
			// Resets the defaults first, because each branch below only restricts; the comparisons
			// use the same translated strings that HandleSettings adds to the list, so the two
			// must stay in step.
			this.checkBoxCenterThePlot.Enabled = true;
			this.checkBoxFitToPage.Enabled = true;
			this.comboBoxView.Visible = false;
			this.buttonWindow.Visible = false;

			// Use layout turns off both centering and fit-to-page; unchecking fit-to-page fires
			// checkBoxFitToPage_CheckedChanged, which re-enables the scale controls.
			if (this.comboBoxWhatToPlot.Text == CoreLoc.Translated.RadioButtonUseLayout)
			{
				// "Use layout"
				this.checkBoxCenterThePlot.Checked = false;
				this.checkBoxCenterThePlot.Enabled = false;
				this.checkBoxFitToPage.Enabled = false;
				this.checkBoxFitToPage.Checked = false;
			}

			// Limits forbids centering but still allows fit-to-page.
			if (this.comboBoxWhatToPlot.Text == CoreLoc.Translated.StrLimits)
			{
				// "Limits"
				this.checkBoxCenterThePlot.Checked = false;
				this.checkBoxCenterThePlot.Enabled = false;
			}

			if (this.comboBoxWhatToPlot.Text == CoreLoc.Translated.MsgView)
			{
				// "View"
				this.comboBoxView.Visible = true;
			}

			if (this.comboBoxWhatToPlot.Text == CoreLoc.Translated.MsgWindow)
			{
				// "Window"
				this.buttonWindow.Visible = true;
			}

			// An empty box, or any call from the What-to-plot handler (pLoading true), reloads the
			// stored origin; ProcessDisplay passes false, so a value the user typed is kept.
			if (this.textBoxCenterThePlotX.Text.Length == 0 || pLoading)
			{
				if (this.PageSetup.IsNeutral(PLOT_ORIGIN_X))
				{
					this.textBoxCenterThePlotX.Text = string.Empty;
				}
				else
				{
					// PlotOriginX
					this.textBoxCenterThePlotX.Text = ATabin.m_oUnits.ConvertToBaseUnit(
						this.PageSetup.GetDouble(PLOT_ORIGIN_X).ToString(),
						BbUnits.Millimeters);
				}
			}

			// Same reload rule as X, applied to the Y offset.
			if (this.textBoxCenterThePlotY.Text.Length == 0 || pLoading)
			{
				if (this.PageSetup.IsNeutral(PLOT_ORIGIN_Y))
				{
					this.textBoxCenterThePlotY.Text = string.Empty;
				}
				else
				{
					// PlotOriginY
					this.textBoxCenterThePlotY.Text = ATabin.m_oUnits.ConvertToBaseUnit(
						this.PageSetup.GetDouble(PLOT_ORIGIN_Y).ToString(),
						BbUnits.Millimeters);
				}
			}
			
			// Centering and a manual offset are exclusive: a checked box blanks the offsets,
			// otherwise the remaining text is reformatted and stored.
			if (this.checkBoxCenterThePlot.Checked)
			{
				this.textBoxCenterThePlotX.Text = string.Empty;
				this.textBoxCenterThePlotY.Text = string.Empty;
			}
			else
			{
				this.FormatTextBoxes();
			}

			// In gripps they call it "Center the plot"
			// On the help interface it is called "offset"
			this.textBoxCenterThePlotX.Enabled = !this.checkBoxCenterThePlot.Checked;
			// The X and Y boxes stay editable exactly when centering is off.
			this.textBoxCenterThePlotY.Enabled = !this.checkBoxCenterThePlot.Checked;
		}

		/// <summary>
		/// The process plot offset.
		/// </summary>
		private void ProcessCenterPlot()
		{
			// Before blanking the boxes, the typed offsets are converted from the displayed unit
			// and saved, so unchecking later restores them from PageSetup in the else branch.
			if (this.checkBoxCenterThePlot.Checked)
			{
				if (this.textBoxCenterThePlotX.Text.Length > 0)
				{
					// PlotOriginX
					this.PageSetup.Set(PLOT_ORIGIN_X,
						ATabin.m_oUnits.ConvertFromBaseUnit(
							double.Parse(this.textBoxCenterThePlotX.Text),
							BbUnits.Millimeters));
				}

				// Y follows the same save-then-clear rule as X; an empty box leaves the stored
				// value untouched.
				if (this.textBoxCenterThePlotY.Text.Length > 0)
				{
					// PlotOriginY
					this.PageSetup.Set(PLOT_ORIGIN_Y,
						ATabin.m_oUnits.ConvertFromBaseUnit(
							double.Parse(this.textBoxCenterThePlotY.Text),
							BbUnits.Millimeters));
				}

				this.textBoxCenterThePlotX.Text = "";
				this.textBoxCenterThePlotY.Text = "";
				this.textBoxCenterThePlotX.Enabled = false;
				this.textBoxCenterThePlotY.Enabled = false;
			}
			else
			{
				// A neutral origin shows as an empty box; otherwise the stored millimetre value is
				// converted to the display unit.
				if (this.PageSetup.IsNeutral(PLOT_ORIGIN_X))
				{
					this.textBoxCenterThePlotX.Text = string.Empty;
				}
				else
				{
					// PlotOriginX
					this.textBoxCenterThePlotX.Text = ATabin.m_oUnits.ConvertToBaseUnit(
						this.PageSetup.GetDouble(PLOT_ORIGIN_X).ToString(),
						BbUnits.Millimeters);
				}

				if (this.PageSetup.IsNeutral(PLOT_ORIGIN_Y))
				{
					this.textBoxCenterThePlotY.Text = string.Empty;
				}
				else
				{
					// PlotOriginY
					this.textBoxCenterThePlotY.Text = ATabin.m_oUnits.ConvertToBaseUnit(
						this.PageSetup.GetDouble(PLOT_ORIGIN_Y).ToString(),
						BbUnits.Millimeters);
				}

				// Reformats the restored text and writes it back, then unlocks the offset boxes.
				this.FormatTextBoxes();

				this.textBoxCenterThePlotX.Enabled = true;
				this.textBoxCenterThePlotY.Enabled = true;
			}
		}

		/// <summary>
		/// The process scale.
		/// </summary>
		private void ProcessScale()
		{
			// Index 0 is treated as Custom throughout the tab (see SaveSettings and
			// HandleSettings); Custom unlocks the ratio boxes and refills them from the stored
			// numerator and denominator.
			if (this.comboBoxPlotScale.SelectedIndex == 0)
			{
				// custom
				this.textBoxScaleNumer.Enabled = true;
				this.textBoxScaleDenom.Enabled = true;

				ControlUtilities.UpdateTextbox(this.textBoxScaleNumer, this.PageSetup, SCALE_NUMER);
				ControlUtilities.UpdateTextbox(this.textBoxScaleDenom, this.PageSetup, SCALE_DENOM);
			}
			else
			{
				// Leaving Custom first saves the typed ratio so returning to Custom restores it; a
				// parse failure is swallowed, and if only the denominator fails, the numerator has
				// already been stored.
				try
				{
					if (this.textBoxScaleNumer.Text.Length > 0)
					{
						this.PageSetup.Set(SCALE_NUMER, double.Parse(this.textBoxScaleNumer.Text));
						this.PageSetup.Set(SCALE_DENOM, double.Parse(this.textBoxScaleDenom.Text));
					}
				}
				catch (Exception)
				{
				}

				// With a standard scale the ratio boxes are blank and locked.
				this.textBoxScaleNumer.Enabled = false;
				this.textBoxScaleDenom.Enabled = false;
				this.textBoxScaleNumer.Text = "";
				this.textBoxScaleDenom.Text = "";
			}
		}

		/// <summary>
		/// The process plot styles.
		/// </summary>
		private void ProcessPlotStyles()
		{
			// Pen-assignment item 0 means no plot style table; choosing any other table turns plot
			// styles on.
			if (this.comboBoxPenAssignments.SelectedIndex == 0)
			{ 
				// none
				this.checkBoxPlotWithPlotStyles.Checked = false;
			}
			else
			{
				this.checkBoxPlotWithPlotStyles.Checked = true;
			}

			// Propagates the new plot-style state to the lineweight option.
			this.ProcessPlotWithPlotStyles();
		}

		/// <summary>
		/// The process plot with plot styles.
		/// </summary>
		private void ProcessPlotWithPlotStyles()
		{
			// Plot styles force object lineweights on and lock the box; unchecking only unlocks it
			// and leaves it checked.
			if (this.checkBoxPlotWithPlotStyles.Checked)
			{
				this.checkBoxPlotObjectLineweights.Checked = true;
				this.checkBoxPlotObjectLineweights.Enabled = false;
			}
			else
			{
				this.checkBoxPlotObjectLineweights.Enabled = true;
			}
		}

		/// <summary>
		/// The process paper size.
		/// </summary>
		private void ProcessPaperSize()
		{
			// Only display orientation when you have both portrait and landscape options
			Media selectedMedia = (Media)this.comboBoxPaperSize.Items[this.comboBoxPaperSize.SelectedIndex];
			// When the rotated twin of the media exists, orientation follows the media's own
			// shape; e.g. 297x210 sets Landscape and 210x297 sets Portrait.
			if (HasOppositeMedia(selectedMedia))
			{
				if (selectedMedia.Width > selectedMedia.Height)
				{
					this.radioButtonLandscape.Checked = true;
				}
				else
				{
					this.radioButtonPortrait.Checked = true;
				}
			}

			// Outside HandleSettings, choosing a paper size switches the units combo to the
			// media's units; during loading, the stored PaperUnits value wins.
			if (!this.m_bHandleSettings)
			{
				switch (selectedMedia.Units)
				{
					case SelviDex.MediaUnits.Inches:
						this.comboBoxUnits.Text = CoreLoc.Translated.UtilMsgUnitsInches;
						break;
					case SelviDex.MediaUnits.Millimeters:
						this.comboBoxUnits.Text = CoreLoc.Translated.UtilMsgUnitsMM;
						break;
				}
			}
		}

		/// <summary>
		/// The process orientation.
		/// </summary>
		/// <param name="bLandscape">
		/// The b landscape.
		/// </param>
		private void ProcessOrientation(bool bLandscape)
		{
			// Reads SelectedItem, which is null when nothing is selected; HasOppositeMedia then
			// returns false and nothing happens.
			Media selectedMedia = (Media)this.comboBoxPaperSize.SelectedItem;
			if (HasOppositeMedia(selectedMedia))
			{
				// Acts only when the clicked orientation disagrees with the current shape; e.g.
				// with 210x297 selected, Landscape looks for 297x210.
				if ((bLandscape && selectedMedia.Height > selectedMedia.Width)
					|| (!bLandscape && selectedMedia.Width > selectedMedia.Height))
				{
					// Searches the combo items, which hold only displayed media, so a hidden twin
					// found by HasOppositeMedia is not selected; selecting a twin fires
					// ProcessPaperSize, which re-syncs the radios.
					foreach (Media media in this.comboBoxPaperSize.Items)
					{
						if (media.Width == selectedMedia.Height && media.Height == selectedMedia.Width)
						{
							this.comboBoxPaperSize.SelectedItem = media;
							return;
						}
					}
				}
			}
		}

		/// <summary>
		/// The has opposite media.
		/// </summary>
		/// <param name="pSelMedia">
		/// The p sel media.
		/// </param>
		/// <returns>
		/// The has opposite media.
		/// </returns>
		private bool HasOppositeMedia(Media pSelMedia)
		{
			// Null yields false; dimensions are compared with exact equality against the full
			// list, and a square media such as 200x200 counts as its own opposite.
			if (pSelMedia != null)
			{
				foreach (Media item in this.m_oMediaList)
				{
					if (item.Width == pSelMedia.Height && item.Height == pSelMedia.Width)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <inheritdoc />
		public override void LoadSettings()
		{
			// Clears the import record so entries inserted during a previous load can be imported
			// again.
			this.m_oImportedPageSetups.Clear();

			// Must be loaded before HandleSettings, which lists these media and tests opposites
			// against them.
			this.m_oMediaList = (List<Media>)this.PageSetup.Get(MEDIAS);

			// Disable the index change event or veiwport value will be changed
			this.m_bDisableCombBoxSelectEvent = true;

			// Hides Import for version 16 and the transparency option before version 19, before
			// any values are shown.
			this.UpdateDisplayForAutoCAD16();
			this.UpdateDisplayForACADPre19();

			// Load page setups
			this.LoadPageSetups();

			// Replaces the scale list with the plugin's scales; index 0 of that list is what the
			// tab treats as Custom.
			this.LoadPageScales();

			// Neutral leaves no entry selected, which makes ProcessDisplay disable editing.
			if (this.PageSetup.IsNeutral(USE_PAGE_SETUP))
			{
				this.comboBoxPageSetupSelect.SelectedIndex = -1;
			}
			else
			{
				// Stored codes: 0 global, 1 custom, 2 a named global looked up by name alone, 3 an
				// application page setup looked up by name and drawing file; other values keep
				// whatever LoadPageSetups selected.
				int usePageSetup = this.PageSetup.GetInt(USE_PAGE_SETUP);
				switch (usePageSetup)
				{
					case 0:
						this.comboBoxPageSetupSelect.SelectedIndex = 0;
						break;

					case 1:
						this.comboBoxPageSetupSelect.SelectedIndex = 1;
						break;

					case 2:
						string global = this.PageSetup.GetString("GlobalPageSetupSelected");
						this.FindSelectedPageSetup(global, string.Empty);
						break;
					
					case 3:
						string name = this.PageSetup.GetString(PAGE_SETUP_NAME);
						string fileName = this.PageSetup.GetString(PAGE_SETUP_FILENAME);
						this.FindSelectedPageSetup(name, fileName);
						break;

					default:
						break;
				}
			}

			// Re-enabled before HandleSettings, which manages the flag itself around its own view
			// refill.
			this.m_bDisableCombBoxSelectEvent = false;

			// now handle the page settings
			this.HandleSettings();
		}

		/// <summary>
		/// Gets the available scales from the ScaleConverter
		/// </summary>
		private void LoadPageScales()
		{
			// Items.Clear also discards the localized design-time scale texts set in
			// LocalizeTextContent.
			var scales = this.m_oPlugin.AvailablePageScales;
			this.comboBoxPlotScale.Items.Clear();
			this.comboBoxPlotScale.Items.AddRange(scales.ToArray());
		}

		/// <summary>
		/// The is version 16.
		/// </summary>
		private bool IsVersion16
		{
			get
			{
				// Plain substring test: "16.2" matches, and so would any version string containing
				// "16." elsewhere.
				return this.m_oPlugin.PluginVersion.Contains("16.");
			}
		}
		
		/// <summary>
		/// Disables some settings for autocad 16
		/// </summary>
		private void UpdateDisplayForAutoCAD16()
		{
			// HandleSettings re-enables Import only for non-16 versions, so the button stays off
			// here.
			if (this.IsVersion16)
			{
				this.buttonImport.Visible = false;
				this.buttonImport.Enabled = false;
			}
		}

		/// <summary>
		/// Disables some settings for ACAD Version below 19.
		/// </summary>
		private void UpdateDisplayForACADPre19()
		{
			// The first dotted component decides; e.g. "18.1.0" gives 18, below 19, so
			// transparency is hidden. An unparsable or empty version throws into the empty catch
			// and leaves the layout as it is.
			try
			{
				// Get major.minor.build.revision from ACAD version string              
				string[] versions = this.m_oPlugin.PluginVersion.Split(new char[] { '.' });
				if (Convert.ToInt32(versions[0]) < 19)
				{
					// After the first pass the box is neither enabled nor visible, so later loads
					// skip the 30-pixel upward shift of the three checkboxes below it instead of
					// moving them again.
					if (this.checkBoxPlotTransparency.Enabled || this.checkBoxPlotTransparency.Visible)
					{
						this.checkBoxPlotTransparency.Enabled = false;
						this.checkBoxPlotTransparency.Visible = false;

						this.checkBoxPlotWithPlotStyles.Location = new Point(this.checkBoxPlotWithPlotStyles.Location.X, this.checkBoxPlotWithPlotStyles.Location.Y - 30);
						this.checkBoxPlotPaperspaceLast.Location = new Point(this.checkBoxPlotPaperspaceLast.Location.X, this.checkBoxPlotPaperspaceLast.Location.Y - 30);
						this.checkBoxHideObjects.Location = new Point(this.checkBoxHideObjects.Location.X, this.checkBoxHideObjects.Location.Y - 30);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// The find selected page setup.
		/// </summary>
		/// <param name="pName">
		/// The p name.
		/// </param>
		/// <param name="pFileName">
		/// The p file name.
		/// </param>
		private void FindSelectedPageSetup(string pName, string pFileName)
		{
			// Starts at index 2 to skip the fixed global and custom entries.
			bool bFound = false;
			for (int i = 2; i < this.comboBoxPageSetupSelect.Items.Count; i++)
			{
				PageSetupListItem item = (PageSetupListItem)this.comboBoxPageSetupSelect.Items[i];

				if (item.Name == pName)
				{
					// With a file name, both name and file must match, the file case-insensitively
					// (e.g. "a.dwg" matches "A.DWG"); with no file name, the first entry with that
					// name wins.
					if (!string.IsNullOrEmpty(pFileName) && string.Compare(pFileName, item.FileName, true) == 0)
					{
						this.comboBoxPageSetupSelect.SelectedIndex = i;
						bFound = true;
						break;
					}
					else if (string.IsNullOrEmpty(pFileName))
					{
						this.comboBoxPageSetupSelect.SelectedIndex = i;
						bFound = true;
						break;
					}
				}
			}

			// A missing entry falls back to index 0 (global).
			if (!bFound)
			{
				this.comboBoxPageSetupSelect.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// This is useful for scripting
		/// </summary>
		private void LoadPageSetups()
		{
			// The base overload fills the selector and uses the Manage button.
			this.LoadPageSetups(this.comboBoxPageSetupSelect, this.buttonManage);
		}

		/// <summary>
		/// The handle settings.
		/// </summary>
		public void HandleSettings()
		{
			// m_bHandleSettings stays true while loading and is reset in finally even on failure;
			// an exception is logged and leaves the controls partly filled.
			try
			{
				this.m_bHandleSettings = true;

				PushbuttonPub.log.Log("Tab.AcadPageSetupTab.HeandleSettings()", "Handling Settings.");

				{
					// A neutral unit becomes (BbUnits)(-1), which matches neither case below, so
					// the units combo keeps its current text.
					if (this.PageSetup.IsNeutral(PAPER_UNITS))
					{
						m_oUnits.Unit = (BbUnits)(-1);
					}
					else
					{
						m_oUnits.Unit = (BbUnits)this.PageSetup.GetInt(PAPER_UNITS);
					}

					switch (m_oUnits.Unit)
					{
						case BbUnits.Inches:
							this.comboBoxUnits.Text = CoreLoc.Translated.UtilMsgUnitsInches;
							break;
						case BbUnits.Millimeters:
							this.comboBoxUnits.Text = CoreLoc.Translated.UtilMsgUnitsMM;
							break;
					}

					this.WinX1 = this.PageSetup.GetDouble(WIN_LOWER_LEFT_X);
					this.WinY1 = this.PageSetup.GetDouble(WIN_LOWER_LEFT_Y);
					this.WinX2 = this.PageSetup.GetDouble(WIN_UPPER_RIGHT_X);
					this.WinY2 = this.PageSetup.GetDouble(WIN_UPPER_RIGHT_Y);

					this.m_bDisableCombBoxSelectEvent = true; // Disable the SelectedIndexChanged event or viewport value will be changed

					// A null list simply leaves the view combo empty.
					var views = (List<string>)this.PageSetup.Get(VIEWS);
					this.comboBoxView.Items.Clear();

					if (views != null)
					{
						foreach (string _view in views)
						{
							this.comboBoxView.Items.Add(_view);
						}
					}

					ControlUtilities.UpdateComboBoxText(this.comboBoxView, this.PageSetup, VIEW_TO_PLOT);
					// If the stored view is not in the list, the first view is shown instead.
					if (this.comboBoxView.Text == string.Empty && this.comboBoxView.Items.Count > 0)
					{
						this.comboBoxView.Text = (string)this.comboBoxView.Items[0];
					}

					// Rebuilt on every load: Display and Extents, then Limits for model space or
					// Use layout for paper space, View only when views exist, and Window last;
					// positions vary, so selection is always by text.
					this.comboBoxWhatToPlot.Items.Clear();

					this.comboBoxWhatToPlot.Items.Add(CoreLoc.Translated.MsgDisplay);
					this.comboBoxWhatToPlot.Items.Add(CoreLoc.Translated.StrExtents);

					// If CurrentPageType is model then don't add the 'Use Layout' option
					var currentTabType = this.PageSetup.CurrentPageType;
					switch (currentTabType)
					{
						case "MODEL":
							this.comboBoxWhatToPlot.Items.Add(CoreLoc.Translated.StrLimits);
							this.checkBoxScaleLineweights.Enabled = false;
							break;

						case "PAPER":
							this.comboBoxWhatToPlot.Items.Add(CoreLoc.Translated.RadioButtonUseLayout);
							this.checkBoxScaleLineweights.Enabled = true;
							break;

						// For any other page type neither Limits nor Use layout is offered.
						default:
							this.comboBoxWhatToPlot.SelectedIndex = -1;
							break;
					}

					if (this.comboBoxView.Items.Count > 0)
					{
						this.comboBoxWhatToPlot.Items.Add(CoreLoc.Translated.MsgView);
					}

					this.comboBoxWhatToPlot.Items.Add(CoreLoc.Translated.MsgWindow);

					// A neutral plot type shows no selection; setting Text below fires
					// comboBoxWhatToPlot_SelectedIndexChanged, which reloads the offsets from
					// storage.
					if (this.PageSetup.IsNeutral(PLOT_TYPE))
					{
						this.comboBoxWhatToPlot.Text = string.Empty;
						this.comboBoxWhatToPlot.SelectedIndex = -1;
					}
					else
					{
						var plotType = (AcPlotType)this.PageSetup.GetInt(PLOT_TYPE);
						switch (plotType)
						{
							case AcPlotType.acLayout:
								this.comboBoxWhatToPlot.Text = CoreLoc.Translated.RadioButtonUseLayout;
								break;

							case AcPlotType.acLimits:
								this.comboBoxWhatToPlot.Text = CoreLoc.Translated.StrLimits;
								break;

							case AcPlotType.acWindow:
								this.comboBoxWhatToPlot.Text = CoreLoc.Translated.MsgWindow;
								break;

							case AcPlotType.acExtents:
								this.comboBoxWhatToPlot.Text = CoreLoc.Translated.StrExtents;
								break;

							case AcPlotType.acDisplay:
								this.comboBoxWhatToPlot.Text = CoreLoc.Translated.MsgDisplay;
								break;

							case AcPlotType.acView:
								this.comboBoxWhatToPlot.Text = CoreLoc.Translated.MsgView;
								break;
						}
					}

					// Re-enabled only after the view list and plot type are set, so filling the
					// views cannot switch the plot type to View.
					this.m_bDisableCombBoxSelectEvent = false;

					var plotStyles = (List<string>)this.PageSetup.Get(PLOT_STYLES);
					this.comboBoxPenAssignments.Items.Clear();
					foreach (string item in plotStyles)
					{
						this.comboBoxPenAssignments.Items.Add(item);
					}

					ControlUtilities.UpdateComboBoxText(this.comboBoxPenAssignments, this.PageSetup, STYLE_SHEET);

					// A stored style sheet missing from the list falls back to the first item; a
					// neutral one stays blank.
					if (!this.PageSetup.IsNeutral(STYLE_SHEET) && this.comboBoxPenAssignments.Text == string.Empty
						&& this.comboBoxPenAssignments.Items.Count > 0)
					{
						this.comboBoxPenAssignments.Text = (string)this.comboBoxPenAssignments.Items[0];
					}

					this.comboBoxPaperSize.Items.Clear();
					string medianame = null;

					if (!this.PageSetup.IsNeutral(CANONICAL_MEDIA_NAME))
					{
						medianame = this.PageSetup.GetString(CANONICAL_MEDIA_NAME);
					}

					// Only displayed media are listed, and the stored canonical name picks the
					// selection, not the localized display text.
					foreach (Media item in this.m_oMediaList)
					{
						if (item.Display)
						{
							this.comboBoxPaperSize.Items.Add(item);

							// Don't compare to the combobox text because it could be wrong.
							// Compare to the CanonicalMediaName
							if (medianame == item.MediaName)
							{
								this.comboBoxPaperSize.SelectedItem = item;
							}
						}
					}

					// A stored name that matches nothing selects the first item; a neutral name
					// leaves no selection.
					if (!this.PageSetup.IsNeutral(CANONICAL_MEDIA_NAME))
					{
						if (this.comboBoxPaperSize.SelectedItem == null)
						{
							this.comboBoxPaperSize.SelectedItem = this.comboBoxPaperSize.Items[0];
						}
					}
					else
					{
						this.comboBoxPaperSize.SelectedItem = null;
					}

					ControlUtilities.UpdateComboBoxText(this.comboBoxPaperSize, this.PageSetup, CANONICAL_MEDIA_NAME);

					// Stored rotation sets the radios only when the media has no rotated twin;
					// otherwise ProcessPaperSize already set them from the media shape. Rotation 0
					// or 2 means Portrait and 1 or 3 means Landscape; e.g. 3 gives Landscape.
					if (!this.HasOppositeMedia((Media)this.comboBoxPaperSize.SelectedItem))
					{
						if (this.PageSetup.IsNeutral(PLOT_ROTATION))
						{
							this.radioButtonPortrait.Checked = false;
							this.radioButtonLandscape.Checked = false;
						}
						else
						{
							int orientation = this.PageSetup.GetInt(PLOT_ROTATION);
							this.radioButtonPortrait.Checked = (orientation == 0 || orientation == 2);
							this.radioButtonLandscape.Checked = (orientation == 1 || orientation == 3);
						}
					}

					// Neutral shows fit-to-page as indeterminate with a blank scale; a standard
					// scale of 0 means fit to page; a non-standard scale shows item 0, Custom.
					if (this.PageSetup.IsNeutral(USE_STANDARD_SCALE))
					{
						this.checkBoxFitToPage.CheckState = CheckState.Indeterminate;
						this.comboBoxPlotScale.Text = string.Empty;
					}
					else if (this.PageSetup.GetBool(USE_STANDARD_SCALE))// UseStandardScale
					{
						int standardScale = this.PageSetup.GetInt(STANDARD_SCALE);
						this.checkBoxFitToPage.Checked = (standardScale == 0);
						string scale = this.m_oPlugin.ScaleConverter.GetScale(standardScale);
						this.comboBoxPlotScale.Text = scale;
					}
					else
					{
						this.checkBoxFitToPage.Checked = false;
						this.comboBoxPlotScale.Text = (string)this.comboBoxPlotScale.Items[0];
					}

					ControlUtilities.UpdateTextbox(this.textBoxScaleNumer, this.PageSetup, SCALE_NUMER);
					ControlUtilities.UpdateTextbox(this.textBoxScaleDenom, this.PageSetup, SCALE_DENOM);

					ControlUtilities.UpdateCheckbox(this.checkBoxCenterThePlot, this.PageSetup, CENTER_PLOT);

					// Offsets are converted from the stored value using m_eUnitBase; a neutral
					// origin shows an empty box.
					if (this.PageSetup.IsNeutral(PLOT_ORIGIN_X))
					{
						this.textBoxCenterThePlotX.Text = string.Empty;
					}
					else
					{
						this.textBoxCenterThePlotX.Text = ATabin.m_oUnits.ConvertToBaseUnit(
							this.PageSetup.GetDouble(PLOT_ORIGIN_X), this.m_eUnitBase).ToString();
					}

					if (this.PageSetup.IsNeutral(PLOT_ORIGIN_Y))
					{
						this.textBoxCenterThePlotY.Text = string.Empty;
					}
					else
					{
						this.textBoxCenterThePlotY.Text = ATabin.m_oUnits.ConvertToBaseUnit(
							this.PageSetup.GetDouble(PLOT_ORIGIN_Y), this.m_eUnitBase).ToString();
					}

					ControlUtilities.UpdateCheckbox(this.checkBoxHideObjects, this.PageSetup, PLOT_HIDDEN);
					ControlUtilities.UpdateCheckbox(this.checkBoxPlotObjectLineweights, this.PageSetup, PLOT_WITH_LINE_WEIGHTS);
					ControlUtilities.UpdateCheckbox(this.checkBoxPlotTransparency, this.PageSetup, PLOT_TRANSPARENCY);
					ControlUtilities.UpdateCheckbox(this.checkBoxPlotWithPlotStyles, this.PageSetup, PLOT_WITH_PLOTSTYLES);
					ControlUtilities.UpdateCheckbox(this.checkBoxScaleLineweights, this.PageSetup, SCALE_LINE_WEIGHTS);
					ControlUtilities.UpdateCheckbox(this.checkBoxPlotPaperspaceLast, this.PageSetup, PLOT_VIEWPORTS_FIRST);

					// Now process the changes
					this.ProcessDisplay();

					if (!this.IsVersion16)
					{
						this.buttonImport.Enabled = true;
					}

					// Save Global is offered only for entries at or after the imported-entry
					// position.
					if (this.comboBoxPageSetupSelect.SelectedIndex >= this.ImportPageSetupIndex)
					{
						this.buttonSaveGlobal.Enabled = true;
					}
					else
					{
						this.buttonSaveGlobal.Enabled = false;
					}

					// take a snapshot now that we are all updated on the screen
					// From now on, script controls will update the snapshot on
					// the fly while the SaveSettings() function is called to turn
					// the snapshot into data values that model the plugin's state
					// for statechanged or runplugin formats. 
					this.DataUpdater.TakeSnapshot();
				}
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("Mirilix.Tab.AcadPageSetupTab.HandleSettings", null, ex);
			}
			finally
			{
				this.m_bHandleSettings = false;
			}
		}

		/// <inheritdoc />
		public override void SaveSettings()
		{
			PushbuttonPub.log.Log("Tab.AcadPageSetupTab.SaveSettings()", "Saving...");

			{
				// Index 0 records only UsePageSetup = 0 and returns, so no other field is written
				// for a global choice; index -1 writes no selector code but saves the rest.
				switch (this.comboBoxPageSetupSelect.SelectedIndex)
				{
					case 0:
						// Use global page setup
						this.PageSetup.Set(USE_PAGE_SETUP, 0 /*pbPageSetupTypeEnu.GLOBAL*/);
						return;

					case 1:
						// Use system page setup
						this.PageSetup.Set(USE_PAGE_SETUP, 1/*pbPageSetupTypeEnu.DEFAULT*/);
						break;

					default:
						if (this.comboBoxPageSetupSelect.SelectedIndex != -1)
						{
							// A global entry stores code 2 and its name; any other named entry
							// stores code 3 with its name and drawing file.
							PageSetupListItem item = this.comboBoxPageSetupSelect.SelectedItem as PageSetupListItem;

							// Select a specific page setup
							if (item != null && item.PageSetupType == pbPageSetupTypeEnu.pbGlobalPageSetup) 
							{
								// A Global PageSetup has been selected
								this.PageSetup.Set(USE_PAGE_SETUP, 2/*pbPageSetupTypeEnu.pbGlobalPageSetup*/);
								this.PageSetup.Set("GlobalPageSetupSelected",
									((PageSetupListItem)this.comboBoxPageSetupSelect.SelectedItem).Name);
							}
							else
							{								
								// Select one from Autocad
								this.PageSetup.Set(USE_PAGE_SETUP, 3/*pbPageSetupTypeEnu.pbApplicationCustomPageSetup*/);
								this.PageSetup.Set(PAGE_SETUP_NAME, item.Name);
								this.PageSetup.Set(PAGE_SETUP_FILENAME, item.FileName);
							}
						}

						break;
				}

				// Written as the enum's integer, including the -1 left by a neutral load.
				this.DataUpdater.UpdateEntry(PAPER_UNITS, (int)m_oUnits.Unit);

				// Offsets are converted from the display unit to m_eUnitBase; a parse failure is
				// swallowed so the remaining fields are still saved.
				try // Sometimes causes exception.
				{
					if (this.textBoxCenterThePlotX.Text.Length > 0)
					{
						this.DataUpdater.UpdateEntry(PLOT_ORIGIN_X, double.Parse(ATabin.m_oUnits.ConvertFromBaseUnit(this.textBoxCenterThePlotX.Text, this.m_eUnitBase)));
					}

					if (this.textBoxCenterThePlotY.Text.Length > 0)
					{
						this.DataUpdater.UpdateEntry(PLOT_ORIGIN_Y, double.Parse(ATabin.m_oUnits.ConvertFromBaseUnit(this.textBoxCenterThePlotY.Text, this.m_eUnitBase)));
					}
				}
				catch (Exception)
				{
				}

				// The plot type is chosen by matching the combo text; blank text leaves the stored
				// PlotType unchanged.
				if (this.comboBoxWhatToPlot.Text == CoreLoc.Translated.MsgDisplay)
				{
					this.PageSetup.Set(PLOT_TYPE, (int)AcPlotType.acDisplay);
				}

				if (this.comboBoxWhatToPlot.Text == CoreLoc.Translated.StrExtents)
				{
					this.PageSetup.Set(PLOT_TYPE, (int)AcPlotType.acExtents);
				}

				if (this.comboBoxWhatToPlot.Text == CoreLoc.Translated.RadioButtonUseLayout)
				{
					this.PageSetup.Set(PLOT_TYPE, (int)AcPlotType.acLayout);
				}

				if (this.comboBoxWhatToPlot.Text == CoreLoc.Translated.StrLimits)
				{
					this.PageSetup.Set(PLOT_TYPE, (int)AcPlotType.acLimits);
				}

				if (this.comboBoxWhatToPlot.Text == CoreLoc.Translated.MsgView)
				{
					this.PageSetup.Set(PLOT_TYPE, (int)AcPlotType.acView);
				}

				if (this.comboBoxWhatToPlot.Text == CoreLoc.Translated.MsgWindow)
				{
					this.PageSetup.Set(PLOT_TYPE, (int)AcPlotType.acWindow);
				}

				// Window corners and view name are saved whatever plot type is chosen.
				this.DataUpdater.UpdateEntry(WIN_LOWER_LEFT_X, this.WinX1);
				this.DataUpdater.UpdateEntry(WIN_LOWER_LEFT_Y, this.WinY1);
				this.DataUpdater.UpdateEntry(WIN_UPPER_RIGHT_X, this.WinX2);
				this.DataUpdater.UpdateEntry(WIN_UPPER_RIGHT_Y, this.WinY2);
				this.DataUpdater.UpdateEntry(VIEW_TO_PLOT, this.comboBoxView.Text);

				// Blank text leaves the style sheet as it is; the localized None entry is stored
				// as an empty string.
				if (this.comboBoxPenAssignments.Text.Length > 0)
				{
					if (this.comboBoxPenAssignments.Text == CoreLoc.Translated.StrNone)
					{
						this.PageSetup.SetString(STYLE_SHEET, string.Empty);
					}
					else
					{
						this.PageSetup.SetString(STYLE_SHEET, this.comboBoxPenAssignments.Text);
					}
				}

				Media medSelect = null;
				// With no paper text, medSelect stays null, HasOppositeMedia returns false, and
				// the rotation is taken from the radios.
				if (this.comboBoxPaperSize.Text != string.Empty && this.comboBoxPaperSize.Items.Count > 0)
				{
					medSelect = (Media)this.comboBoxPaperSize.SelectedItem;
					this.PageSetup.SetMedia(medSelect);
				}

				// Without a rotated twin, rotation stores 0 for Portrait and 1 for Landscape; with
				// a twin it stores 0, since ProcessOrientation expresses orientation by switching
				// to the twin media.
				if (!this.HasOppositeMedia(medSelect))
				{
					// PlotRotation
					this.PageSetup.Set(PLOT_ROTATION, this.radioButtonPortrait.Checked ? 0 : 1);
				}
				else
				{
					this.PageSetup.Set(PLOT_ROTATION, 0);
				}

				// UseStandardScale is false only when fit-to-page is off and the Custom item
				// (index 0) is shown.
				if (this.comboBoxPlotScale.Items.Count > 0)
				{
					if (!this.checkBoxFitToPage.Checked && this.comboBoxPlotScale.Text == (string)this.comboBoxPlotScale.Items[0]) // Custom
					{
						this.PageSetup.Set(USE_STANDARD_SCALE, false);
					}
					else
					{
						this.PageSetup.Set(USE_STANDARD_SCALE, true);
					}
				}

				// The converter lookup replaces the combo index; fit-to-page forces 0, and a
				// Custom or blank result (0) becomes -1. E.g. a custom ratio stores -1, and
				// fit-to-page stores 0.
				int standardScale = this.comboBoxPlotScale.SelectedIndex;
				standardScale = this.GetScaleIndex();

				if (this.checkBoxFitToPage.Checked == true)
				{
					standardScale = 0;
				}
				else if (standardScale == 0)
				{
					standardScale = -1;
				}

				this.DataUpdater.UpdateEntry(STANDARD_SCALE, standardScale);
				// The custom ratio is stored from whatever text remains; a parse failure is
				// swallowed.
				try // Sometimes causes exception.
				{
					if (this.textBoxScaleNumer.Text != null && this.textBoxScaleNumer.Text.Length > 0)
					{
						this.PageSetup.Set(SCALE_NUMER, double.Parse(this.textBoxScaleNumer.Text));
					}

					if (this.textBoxScaleDenom.Text != null && this.textBoxScaleDenom.Text.Length > 0)
					{
						this.PageSetup.Set(SCALE_DENOM, double.Parse(this.textBoxScaleDenom.Text));
					}
				}
				catch (Exception)
				{
				}

				// Checkbox states are saved directly; Plot paperspace last is stored under
				// PlotViewportsFirst.
				this.DataUpdater.UpdateEntry(CENTER_PLOT, this.checkBoxCenterThePlot.Checked);
				this.DataUpdater.UpdateEntry(PLOT_HIDDEN, this.checkBoxHideObjects.Checked);
				this.DataUpdater.UpdateEntry(PLOT_WITH_LINE_WEIGHTS, this.checkBoxPlotObjectLineweights.Checked);
				this.DataUpdater.UpdateEntry(PLOT_TRANSPARENCY, this.checkBoxPlotTransparency.Checked);
				this.DataUpdater.UpdateEntry(PLOT_WITH_PLOTSTYLES, this.checkBoxPlotWithPlotStyles.Checked);
				this.DataUpdater.UpdateEntry(SCALE_LINE_WEIGHTS, this.checkBoxScaleLineweights.Checked);
				this.DataUpdater.UpdateEntry(PLOT_VIEWPORTS_FIRST, this.checkBoxPlotPaperspaceLast.Checked);
			}
		}
		
		/// <summary>
		/// Returns the standard scale index from the selected scale.
		/// </summary>
		/// <returns>An integer representing the standard scale index. Returns 0 if scale is "Custom"</returns>
		private int GetScaleIndex()
		{
			// Get the selection index of the plot scale description and update the selected index
			// for the standard scale accordingly depending on what is selected
			int standardScaleIndex = 0;

			// Return "Custom" if plot scale found is blank
			string plotScale = (string)this.comboBoxPlotScale.SelectedItem;
			// A blank selection counts as Custom (0).
			if (string.IsNullOrEmpty(plotScale))
			{
				return standardScaleIndex;
			}

			// Return otherwise
			standardScaleIndex = this.m_oPlugin.ScaleConverter.GetScaleIndex(plotScale);
			return standardScaleIndex;
		}

		/// <summary>
		/// Gets the AutocadVersion.
		/// </summary>
		private string AutocadVersion
		{
			get
			{
				try
				{
					// Reads the Version property of the native application object by late binding;
					// any failure returns VERSION_18.
					return (string)((object)this.m_oPlugin.NativeApp).GetType().InvokeMember(VERSION,
							System.Reflection.BindingFlags.GetProperty, null, this.m_oPlugin.NativeApp, null);
				}
				catch (Exception)
				{
					return VERSION_18;
				}
			}
		}


		/// <summary>
		/// Each non-empty box is formatted for pUnit, then parsed and stored; offsets are converted
		/// back with m_eUnitBase, while the numerator is stored as shown; empty boxes leave the
		/// stored values untouched.
		/// </summary>
		private void FormatTextBoxes(BbUnits pUnit)
		{
			if (this.textBoxCenterThePlotX.Text.Length > 0)
			{
				ATabin.m_oUnits.FormatTextBox(ref this.textBoxCenterThePlotX, pUnit);
				// PlotOriginX
				this.PageSetup.Set(PLOT_ORIGIN_X, double.Parse(ATabin.m_oUnits.ConvertFromBaseUnit(this.textBoxCenterThePlotX.Text, this.m_eUnitBase)));
			}

			if (this.textBoxCenterThePlotY.Text.Length > 0)
			{
				ATabin.m_oUnits.FormatTextBox(ref this.textBoxCenterThePlotY, pUnit);
				// PlotOriginY
				this.PageSetup.Set(PLOT_ORIGIN_Y, double.Parse(ATabin.m_oUnits.ConvertFromBaseUnit(this.textBoxCenterThePlotY.Text, this.m_eUnitBase)));
			}

			if (this.textBoxScaleNumer.Text.Length > 0)
			{
				ATabin.m_oUnits.FormatTextBox(ref this.textBoxScaleNumer, pUnit);
				this.PageSetup.Set(SCALE_NUMER, double.Parse(this.textBoxScaleNumer.Text));
			}
		}

		/// <summary>
		/// Same as the overload above, but formats in the current unit.
		/// </summary>
		private void FormatTextBoxes()
		{
			if (this.textBoxCenterThePlotX.Text.Length > 0)
			{
				ATabin.m_oUnits.FormatTextBox(ref this.textBoxCenterThePlotX);
				this.PageSetup.Set(PLOT_ORIGIN_X, double.Parse(ATabin.m_oUnits.ConvertFromBaseUnit(this.textBoxCenterThePlotX.Text, this.m_eUnitBase)));
			}

			if (this.textBoxCenterThePlotY.Text.Length > 0)
			{
				ATabin.m_oUnits.FormatTextBox(ref this.textBoxCenterThePlotY);
				this.PageSetup.Set(PLOT_ORIGIN_Y, double.Parse(ATabin.m_oUnits.ConvertFromBaseUnit(this.textBoxCenterThePlotY.Text, this.m_eUnitBase)));
			}

			if (this.textBoxScaleNumer.Text.Length > 0)
			{
				ATabin.m_oUnits.FormatTextBox(ref this.textBoxScaleNumer);
				this.PageSetup.Set(SCALE_NUMER, double.Parse(this.textBoxScaleNumer.Text));
			}
		}

		/// <summary>
		/// The initialize component.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AcadPageSetupTab));
			this.comboBoxUnits = new System.Windows.Forms.ComboBox();
			this.groupBoxPaperSizeAndOrientation = new System.Windows.Forms.GroupBox();
			this.comboBoxPaperSize = new System.Windows.Forms.ComboBox();
			this.radioButtonPortrait = new System.Windows.Forms.RadioButton();
			this.radioButtonLandscape = new System.Windows.Forms.RadioButton();
			this.labelPaperSize = new System.Windows.Forms.Label();
			this.groupBoxPlotStyleTable = new System.Windows.Forms.GroupBox();
			this.comboBoxPenAssignments = new System.Windows.Forms.ComboBox();
			this.groupBoxPlotArea = new System.Windows.Forms.GroupBox();
			this.labelWhatToPlot = new System.Windows.Forms.Label();
			this.buttonWindow = new System.Windows.Forms.Button();
			this.comboBoxWhatToPlot = new System.Windows.Forms.ComboBox();
			this.comboBoxView = new System.Windows.Forms.ComboBox();
			this.groupBoxPlotScale = new System.Windows.Forms.GroupBox();
			this.checkBoxFitToPage = new System.Windows.Forms.CheckBox();
			this.checkBoxScaleLineweights = new System.Windows.Forms.CheckBox();
			this.labelDrawingUnits = new System.Windows.Forms.Label();
			this.textBoxScaleDenom = new System.Windows.Forms.TextBox();
			this.textBoxScaleNumer = new System.Windows.Forms.TextBox();
			this.comboBoxPlotScale = new System.Windows.Forms.ComboBox();
			this.labelPlotScaleScale = new System.Windows.Forms.Label();
			this.labelEquals = new System.Windows.Forms.Label();
			this.groupBoxPlotOffset = new System.Windows.Forms.GroupBox();
			this.labelCenterThePlotUnitsX = new System.Windows.Forms.Label();
			this.labelCenterThePlotUnitsY = new System.Windows.Forms.Label();
			this.textBoxCenterThePlotY = new System.Windows.Forms.TextBox();
			this.textBoxCenterThePlotX = new System.Windows.Forms.TextBox();
			this.labelCenterThePlotY = new System.Windows.Forms.Label();
			this.labelCenterThePlotX = new System.Windows.Forms.Label();
			this.checkBoxCenterThePlot = new System.Windows.Forms.CheckBox();
			this.groupBoxPlotOptions = new System.Windows.Forms.GroupBox();
			this.checkBoxPlotTransparency = new System.Windows.Forms.CheckBox();
			this.checkBoxHideObjects = new System.Windows.Forms.CheckBox();
			this.checkBoxPlotPaperspaceLast = new System.Windows.Forms.CheckBox();
			this.checkBoxPlotWithPlotStyles = new System.Windows.Forms.CheckBox();
			this.checkBoxPlotObjectLineweights = new System.Windows.Forms.CheckBox();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.comboBoxPageSetupSelect = new System.Windows.Forms.ComboBox();
			this.labelPageSetupSelect = new System.Windows.Forms.Label();
			this.buttonManage = new System.Windows.Forms.Button();
			this.groupBoxShaded = new System.Windows.Forms.GroupBox();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.comboBoxShadeQuality = new System.Windows.Forms.ComboBox();
			this.comboBoxShadePlot = new System.Windows.Forms.ComboBox();
			this.labelShadeDPI = new System.Windows.Forms.Label();
			this.labelQuality = new System.Windows.Forms.Label();
			this.labelShadePlot = new System.Windows.Forms.Label();
			this.buttonSaveGlobal = new System.Windows.Forms.Button();
			this.buttonImport = new System.Windows.Forms.Button();
			this.pageSetupImport = new System.Windows.Forms.OpenFileDialog();
			this.groupBoxPaperSizeAndOrientation.SuspendLayout();
			this.groupBoxPlotStyleTable.SuspendLayout();
			this.groupBoxPlotArea.SuspendLayout();
			this.groupBoxPlotScale.SuspendLayout();
			this.groupBoxPlotOffset.SuspendLayout();
			this.groupBoxPlotOptions.SuspendLayout();
			this.groupBoxShaded.SuspendLayout();
			this.SuspendLayout();
			// 
			// comboBoxUnits
			// 
			this.comboBoxUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.comboBoxUnits, "comboBoxUnits");
			this.comboBoxUnits.Items.AddRange(new object[] {
            "comboBoxUnits.Items",
            "comboBoxUnits.Items1"});
			this.comboBoxUnits.Name = "comboBoxUnits";
			this.comboBoxUnits.SelectedIndexChanged += new System.EventHandler(this.comboBoxUnits_SelectedIndexChanged);
			// 
			// groupBoxPaperSizeAndOrientation
			// 
			this.groupBoxPaperSizeAndOrientation.Controls.Add(this.comboBoxPaperSize);
			this.groupBoxPaperSizeAndOrientation.Controls.Add(this.radioButtonPortrait);
			this.groupBoxPaperSizeAndOrientation.Controls.Add(this.radioButtonLandscape);
			this.groupBoxPaperSizeAndOrientation.Controls.Add(this.labelPaperSize);
			resources.ApplyResources(this.groupBoxPaperSizeAndOrientation, "groupBoxPaperSizeAndOrientation");
			this.groupBoxPaperSizeAndOrientation.Name = "groupBoxPaperSizeAndOrientation";
			this.groupBoxPaperSizeAndOrientation.TabStop = false;
			// 
			// comboBoxPaperSize
			// 
			this.comboBoxPaperSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.comboBoxPaperSize, "comboBoxPaperSize");
			this.comboBoxPaperSize.Name = "comboBoxPaperSize";
			this.comboBoxPaperSize.SelectedIndexChanged += new System.EventHandler(this.comboBoxPaperSize_SelectedIndexChanged);
			// 
			// radioButtonPortrait
			// 
			resources.ApplyResources(this.radioButtonPortrait, "radioButtonPortrait");
			this.radioButtonPortrait.Name = "radioButtonPortrait";
			this.radioButtonPortrait.Click += new System.EventHandler(this.radioButtonPortrait_Click);
			// 
			// radioButtonLandscape
			// 
			resources.ApplyResources(this.radioButtonLandscape, "radioButtonLandscape");
			this.radioButtonLandscape.Name = "radioButtonLandscape";
			this.radioButtonLandscape.Click += new System.EventHandler(this.radioButtonLandscape_Click);
			// 
			// labelPaperSize
			// 
			resources.ApplyResources(this.labelPaperSize, "labelPaperSize");
			this.labelPaperSize.Name = "labelPaperSize";
			// 
			// groupBoxPlotStyleTable
			// 
			this.groupBoxPlotStyleTable.Controls.Add(this.comboBoxPenAssignments);
			resources.ApplyResources(this.groupBoxPlotStyleTable, "groupBoxPlotStyleTable");
			this.groupBoxPlotStyleTable.Name = "groupBoxPlotStyleTable";
			this.groupBoxPlotStyleTable.TabStop = false;
			// 
			// comboBoxPenAssignments
			// 
			this.comboBoxPenAssignments.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.comboBoxPenAssignments, "comboBoxPenAssignments");
			this.comboBoxPenAssignments.Name = "comboBoxPenAssignments";
			this.comboBoxPenAssignments.SelectedIndexChanged += new System.EventHandler(this.comboBoxPenAssignments_SelectedIndexChanged);
			// 
			// groupBoxPlotArea
			// 
			this.groupBoxPlotArea.Controls.Add(this.labelWhatToPlot);
			this.groupBoxPlotArea.Controls.Add(this.buttonWindow);
			this.groupBoxPlotArea.Controls.Add(this.comboBoxWhatToPlot);
			this.groupBoxPlotArea.Controls.Add(this.comboBoxView);
			resources.ApplyResources(this.groupBoxPlotArea, "groupBoxPlotArea");
			this.groupBoxPlotArea.Name = "groupBoxPlotArea";
			this.groupBoxPlotArea.TabStop = false;
			// 
			// labelWhatToPlot
			// 
			resources.ApplyResources(this.labelWhatToPlot, "labelWhatToPlot");
			this.labelWhatToPlot.Name = "labelWhatToPlot";
			// 
			// buttonWindow
			// 
			resources.ApplyResources(this.buttonWindow, "buttonWindow");
			this.buttonWindow.Name = "buttonWindow";
			this.buttonWindow.Click += new System.EventHandler(this.buttonWindow_Click);
			// 
			// comboBoxWhatToPlot
			// 
			this.comboBoxWhatToPlot.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxWhatToPlot.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxWhatToPlot, "comboBoxWhatToPlot");
			this.comboBoxWhatToPlot.Name = "comboBoxWhatToPlot";
			this.comboBoxWhatToPlot.SelectedIndexChanged += new System.EventHandler(this.comboBoxWhatToPlot_SelectedIndexChanged);
			// 
			// comboBoxView
			// 
			this.comboBoxView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.comboBoxView, "comboBoxView");
			this.comboBoxView.Name = "comboBoxView";
			this.comboBoxView.SelectedIndexChanged += new System.EventHandler(this.comboBoxView_SelectedIndexChanged);
			// 
			// groupBoxPlotScale
			// 
			this.groupBoxPlotScale.Controls.Add(this.checkBoxFitToPage);
			this.groupBoxPlotScale.Controls.Add(this.checkBoxScaleLineweights);
			this.groupBoxPlotScale.Controls.Add(this.labelDrawingUnits);
			this.groupBoxPlotScale.Controls.Add(this.textBoxScaleDenom);
			this.groupBoxPlotScale.Controls.Add(this.textBoxScaleNumer);
			this.groupBoxPlotScale.Controls.Add(this.comboBoxPlotScale);
			this.groupBoxPlotScale.Controls.Add(this.labelPlotScaleScale);
			this.groupBoxPlotScale.Controls.Add(this.comboBoxUnits);
			this.groupBoxPlotScale.Controls.Add(this.labelEquals);
			resources.ApplyResources(this.groupBoxPlotScale, "groupBoxPlotScale");
			this.groupBoxPlotScale.Name = "groupBoxPlotScale";
			this.groupBoxPlotScale.TabStop = false;
			// 
			// checkBoxFitToPage
			// 
			resources.ApplyResources(this.checkBoxFitToPage, "checkBoxFitToPage");
			this.checkBoxFitToPage.Name = "checkBoxFitToPage";
			this.checkBoxFitToPage.UseVisualStyleBackColor = true;
			this.checkBoxFitToPage.CheckedChanged += new System.EventHandler(this.checkBoxFitToPage_CheckedChanged);
			// 
			// checkBoxScaleLineweights
			// 
			resources.ApplyResources(this.checkBoxScaleLineweights, "checkBoxScaleLineweights");
			this.checkBoxScaleLineweights.Name = "checkBoxScaleLineweights";
			// 
			// labelDrawingUnits
			// 
			resources.ApplyResources(this.labelDrawingUnits, "labelDrawingUnits");
			this.labelDrawingUnits.Name = "labelDrawingUnits";
			// 
			// textBoxScaleDenom
			// 
			resources.ApplyResources(this.textBoxScaleDenom, "textBoxScaleDenom");
			this.textBoxScaleDenom.Name = "textBoxScaleDenom";
			this.textBoxScaleDenom.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxKeyPressHandler);
			this.textBoxScaleDenom.Leave += new System.EventHandler(this.textBoxValidator);
			// 
			// textBoxScaleNumer
			// 
			resources.ApplyResources(this.textBoxScaleNumer, "textBoxScaleNumer");
			this.textBoxScaleNumer.Name = "textBoxScaleNumer";
			this.textBoxScaleNumer.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxKeyPressHandler);
			this.textBoxScaleNumer.Leave += new System.EventHandler(this.textBoxValidator);
			// 
			// comboBoxPlotScale
			// 
			this.comboBoxPlotScale.DropDownHeight = 212;
			this.comboBoxPlotScale.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.comboBoxPlotScale, "comboBoxPlotScale");
			this.comboBoxPlotScale.Items.AddRange(new object[] {
            "comboBoxPlotScale.Items",
            "comboBoxPlotScale.Items1",
            "comboBoxPlotScale.Items2",
            "comboBoxPlotScale.Items3",
            "comboBoxPlotScale.Items4",
            "comboBoxPlotScale.Items5",
            "comboBoxPlotScale.Items6",
            "comboBoxPlotScale.Items7",
            "comboBoxPlotScale.Items8",
            "comboBoxPlotScale.Items9",
            "comboBoxPlotScale.Items10",
            "comboBoxPlotScale.Items11",
            "comboBoxPlotScale.Items12",
            "comboBoxPlotScale.Items13",
            "comboBoxPlotScale.Items14",
            "comboBoxPlotScale.Items15",
            "comboBoxPlotScale.Items16",
            "comboBoxPlotScale.Items17",
            "comboBoxPlotScale.Items18",
            "comboBoxPlotScale.Items19",
            "comboBoxPlotScale.Items20",
            "comboBoxPlotScale.Items21",
            "comboBoxPlotScale.Items22",
            "comboBoxPlotScale.Items23",
            "comboBoxPlotScale.Items24",
            "comboBoxPlotScale.Items25",
            "comboBoxPlotScale.Items26",
            "comboBoxPlotScale.Items27",
            "comboBoxPlotScale.Items28",
            "comboBoxPlotScale.Items29",
            "comboBoxPlotScale.Items30",
            "comboBoxPlotScale.Items31",
            "comboBoxPlotScale.Items32"});
			this.comboBoxPlotScale.Name = "comboBoxPlotScale";
			this.comboBoxPlotScale.SelectedIndexChanged += new System.EventHandler(this.comboBoxPlotScale_SelectedIndexChanged);
			// 
			// labelPlotScaleScale
			// 
			resources.ApplyResources(this.labelPlotScaleScale, "labelPlotScaleScale");
			this.labelPlotScaleScale.Name = "labelPlotScaleScale";
			// 
			// labelEquals
			// 
			resources.ApplyResources(this.labelEquals, "labelEquals");
			this.labelEquals.Name = "labelEquals";
			// 
			// groupBoxPlotOffset
			// 
			this.groupBoxPlotOffset.Controls.Add(this.labelCenterThePlotUnitsX);
			this.groupBoxPlotOffset.Controls.Add(this.labelCenterThePlotUnitsY);
			this.groupBoxPlotOffset.Controls.Add(this.textBoxCenterThePlotY);
			this.groupBoxPlotOffset.Controls.Add(this.textBoxCenterThePlotX);
			this.groupBoxPlotOffset.Controls.Add(this.labelCenterThePlotY);
			this.groupBoxPlotOffset.Controls.Add(this.labelCenterThePlotX);
			this.groupBoxPlotOffset.Controls.Add(this.checkBoxCenterThePlot);
			resources.ApplyResources(this.groupBoxPlotOffset, "groupBoxPlotOffset");
			this.groupBoxPlotOffset.Name = "groupBoxPlotOffset";
			this.groupBoxPlotOffset.TabStop = false;
			// 
			// labelCenterThePlotUnitsX
			// 
			resources.ApplyResources(this.labelCenterThePlotUnitsX, "labelCenterThePlotUnitsX");
			this.labelCenterThePlotUnitsX.Name = "labelCenterThePlotUnitsX";
			// 
			// labelCenterThePlotUnitsY
			// 
			resources.ApplyResources(this.labelCenterThePlotUnitsY, "labelCenterThePlotUnitsY");
			this.labelCenterThePlotUnitsY.Name = "labelCenterThePlotUnitsY";
			// 
			// textBoxCenterThePlotY
			// 
			resources.ApplyResources(this.textBoxCenterThePlotY, "textBoxCenterThePlotY");
			this.textBoxCenterThePlotY.Name = "textBoxCenterThePlotY";
			this.textBoxCenterThePlotY.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxKeyPressHandler);
			this.textBoxCenterThePlotY.Leave += new System.EventHandler(this.textBoxValidator);
			// 
			// textBoxCenterThePlotX
			// 
			resources.ApplyResources(this.textBoxCenterThePlotX, "textBoxCenterThePlotX");
			this.textBoxCenterThePlotX.Name = "textBoxCenterThePlotX";
			this.textBoxCenterThePlotX.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxKeyPressHandler);
			this.textBoxCenterThePlotX.Leave += new System.EventHandler(this.textBoxValidator);
			// 
			// labelCenterThePlotY
			// 
			resources.ApplyResources(this.labelCenterThePlotY, "labelCenterThePlotY");
			this.labelCenterThePlotY.Name = "labelCenterThePlotY";
			// 
			// labelCenterThePlotX
			// 
			resources.ApplyResources(this.labelCenterThePlotX, "labelCenterThePlotX");
			this.labelCenterThePlotX.Name = "labelCenterThePlotX";
			// 
			// checkBoxCenterThePlot
			// 
			resources.ApplyResources(this.checkBoxCenterThePlot, "checkBoxCenterThePlot");
			this.checkBoxCenterThePlot.Name = "checkBoxCenterThePlot";
			this.checkBoxCenterThePlot.Click += new System.EventHandler(this.checkBoxCenterThePlot_Click);
			// 
			// groupBoxPlotOptions
			// 
			this.groupBoxPlotOptions.Controls.Add(this.checkBoxPlotTransparency);
			this.groupBoxPlotOptions.Controls.Add(this.checkBoxHideObjects);
			this.groupBoxPlotOptions.Controls.Add(this.checkBoxPlotPaperspaceLast);
			this.groupBoxPlotOptions.Controls.Add(this.checkBoxPlotWithPlotStyles);
			this.groupBoxPlotOptions.Controls.Add(this.checkBoxPlotObjectLineweights);
			resources.ApplyResources(this.groupBoxPlotOptions, "groupBoxPlotOptions");
			this.groupBoxPlotOptions.Name = "groupBoxPlotOptions";
			this.groupBoxPlotOptions.TabStop = false;
			// 
			// checkBoxPlotTransparency
			// 
			resources.ApplyResources(this.checkBoxPlotTransparency, "checkBoxPlotTransparency");
			this.checkBoxPlotTransparency.Name = "checkBoxPlotTransparency";
			// 
			// checkBoxHideObjects
			// 
			resources.ApplyResources(this.checkBoxHideObjects, "checkBoxHideObjects");
			this.checkBoxHideObjects.Name = "checkBoxHideObjects";
			// 
			// checkBoxPlotPaperspaceLast
			// 
			resources.ApplyResources(this.checkBoxPlotPaperspaceLast, "checkBoxPlotPaperspaceLast");
			this.checkBoxPlotPaperspaceLast.Name = "checkBoxPlotPaperspaceLast";
			// 
			// checkBoxPlotWithPlotStyles
			// 
			resources.ApplyResources(this.checkBoxPlotWithPlotStyles, "checkBoxPlotWithPlotStyles");
			this.checkBoxPlotWithPlotStyles.Name = "checkBoxPlotWithPlotStyles";
			this.checkBoxPlotWithPlotStyles.Click += new System.EventHandler(this.checkBoxPlotWithPlotStyles_Click);
			// 
			// checkBoxPlotObjectLineweights
			// 
			resources.ApplyResources(this.checkBoxPlotObjectLineweights, "checkBoxPlotObjectLineweights");
			this.checkBoxPlotObjectLineweights.Name = "checkBoxPlotObjectLineweights";
			// 
			// comboBoxPageSetupSelect
			// 
			this.comboBoxPageSetupSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPageSetupSelect.DropDownWidth = 350;
			this.comboBoxPageSetupSelect.Items.AddRange(new object[] {
            "comboBoxPageSetupSelect.Items",
            "comboBoxPageSetupSelect.Items1",
            "comboBoxPageSetupSelect.Items2"});
			resources.ApplyResources(this.comboBoxPageSetupSelect, "comboBoxPageSetupSelect");
			this.comboBoxPageSetupSelect.Name = "comboBoxPageSetupSelect";
			this.comboBoxPageSetupSelect.SelectedIndexChanged += new System.EventHandler(this.comboBoxPageSetupSelect_SelectedIndexChanged);
			// 
			// labelPageSetupSelect
			// 
			resources.ApplyResources(this.labelPageSetupSelect, "labelPageSetupSelect");
			this.labelPageSetupSelect.Name = "labelPageSetupSelect";
			// 
			// buttonManage
			// 
			resources.ApplyResources(this.buttonManage, "buttonManage");
			this.buttonManage.Name = "buttonManage";
			this.buttonManage.Click += new System.EventHandler(this.buttonManage_Click);
			// 
			// groupBoxShaded
			// 
			this.groupBoxShaded.Controls.Add(this.textBox1);
			this.groupBoxShaded.Controls.Add(this.comboBoxShadeQuality);
			this.groupBoxShaded.Controls.Add(this.comboBoxShadePlot);
			this.groupBoxShaded.Controls.Add(this.labelShadeDPI);
			this.groupBoxShaded.Controls.Add(this.labelQuality);
			this.groupBoxShaded.Controls.Add(this.labelShadePlot);
			resources.ApplyResources(this.groupBoxShaded, "groupBoxShaded");
			this.groupBoxShaded.Name = "groupBoxShaded";
			this.groupBoxShaded.TabStop = false;
			// 
			// textBox1
			// 
			resources.ApplyResources(this.textBox1, "textBox1");
			this.textBox1.Name = "textBox1";
			// 
			// comboBoxShadeQuality
			// 
			this.comboBoxShadeQuality.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxShadeQuality.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxShadeQuality, "comboBoxShadeQuality");
			this.comboBoxShadeQuality.Name = "comboBoxShadeQuality";
			// 
			// comboBoxShadePlot
			// 
			this.comboBoxShadePlot.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxShadePlot.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxShadePlot, "comboBoxShadePlot");
			this.comboBoxShadePlot.Name = "comboBoxShadePlot";
			// 
			// labelShadeDPI
			// 
			resources.ApplyResources(this.labelShadeDPI, "labelShadeDPI");
			this.labelShadeDPI.Name = "labelShadeDPI";
			// 
			// labelQuality
			// 
			resources.ApplyResources(this.labelQuality, "labelQuality");
			this.labelQuality.Name = "labelQuality";
			// 
			// labelShadePlot
			// 
			resources.ApplyResources(this.labelShadePlot, "labelShadePlot");
			this.labelShadePlot.Name = "labelShadePlot";
			// 
			// buttonSaveGlobal
			// 
			resources.ApplyResources(this.buttonSaveGlobal, "buttonSaveGlobal");
			this.buttonSaveGlobal.Name = "buttonSaveGlobal";
			this.buttonSaveGlobal.UseVisualStyleBackColor = true;
			this.buttonSaveGlobal.Click += new System.EventHandler(this.buttonSaveGlobal_Click);
			// 
			// buttonImport
			// 
			resources.ApplyResources(this.buttonImport, "buttonImport");
			this.buttonImport.Name = "buttonImport";
			this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
			// 
			// pageSetupImport
			// 
			this.pageSetupImport.DefaultExt = "dwg";
			resources.ApplyResources(this.pageSetupImport, "pageSetupImport");
			this.pageSetupImport.Multiselect = true;
			// 
			// AcadPageSetupTab
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.buttonImport);
			this.Controls.Add(this.buttonSaveGlobal);
			this.Controls.Add(this.buttonManage);
			this.Controls.Add(this.comboBoxPageSetupSelect);
			this.Controls.Add(this.labelPageSetupSelect);
			this.Controls.Add(this.groupBoxPlotOptions);
			this.Controls.Add(this.groupBoxPlotOffset);
			this.Controls.Add(this.groupBoxPlotScale);
			this.Controls.Add(this.groupBoxPlotArea);
			this.Controls.Add(this.groupBoxPlotStyleTable);
			this.Controls.Add(this.groupBoxPaperSizeAndOrientation);
			this.Controls.Add(this.groupBoxShaded);
			this.Name = "AcadPageSetupTab";
			this.groupBoxPaperSizeAndOrientation.ResumeLayout(false);
			this.groupBoxPaperSizeAndOrientation.PerformLayout();
			this.groupBoxPlotStyleTable.ResumeLayout(false);
			this.groupBoxPlotArea.ResumeLayout(false);
			this.groupBoxPlotArea.PerformLayout();
			this.groupBoxPlotScale.ResumeLayout(false);
			this.groupBoxPlotScale.PerformLayout();
			this.groupBoxPlotOffset.ResumeLayout(false);
			this.groupBoxPlotOffset.PerformLayout();
			this.groupBoxPlotOptions.ResumeLayout(false);
			this.groupBoxShaded.ResumeLayout(false);
			this.groupBoxShaded.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// The check box center the plot_ click.
		/// </summary>
		/// <param name="sender">
		/// The sender.
		/// </param>
		/// <param name="e">
		/// The e.
		/// </param>
		private void checkBoxCenterThePlot_Click(object sender, EventArgs e)
		{
			// Clicking centering runs the save-or-restore offset logic.
			this.ProcessCenterPlot();
		}

		/// <summary>
		/// The check box plot with plot styles_ click.
		/// </summary>
		/// <param name="sender">
		/// The sender.
		/// </param>
		/// <param name="e">
		/// The e.
		/// </param>
		private void checkBoxPlotWithPlotStyles_Click(object sender, EventArgs e)
		{
			// Keeps the lineweight option locked whenever plot styles are on.
			this.ProcessPlotWithPlotStyles();
		}

		/// <summary>
		/// The combo box pen assignments_ selected index changed.
		/// </summary>
		/// <param name="sender">
		/// The sender.
		/// </param>
		/// <param name="e">
		/// The e.
		/// </param>
		private void comboBoxPenAssignments_SelectedIndexChanged(object sender, EventArgs e)
		{
			// A pen-table change sets the plot-style checkbox, which then sets the lineweight
			// lock.
			this.ProcessPlotStyles();
		}

		/// <summary>
		/// The combo box what to plot_ selected index changed.
		/// </summary>
		/// <param name="sender">
		/// The sender.
		/// </param>
		/// <param name="e">
		/// The e.
		/// </param>
		private void comboBoxWhatToPlot_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Passes true so a plot-type change reloads the offsets from storage.
			this.ProcessPlotType(true);
		}

		/// <summary>
		/// The combo box plot scale_ selected index changed.
		/// </summary>
		/// <param name="sender">
		/// The sender.
		/// </param>
		/// <param name="e">
		/// The e.
		/// </param>
		private void comboBoxPlotScale_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Locks or unlocks the ratio boxes and saves or restores the ratio for the new scale.
			this.ProcessScale();
		}

		/// <summary>
		/// The combo box paper size_ selected index changed.
		/// </summary>
		/// <param name="sender">
		/// The sender.
		/// </param>
		/// <param name="e">
		/// The e.
		/// </param>
		private void comboBoxPaperSize_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Syncs the radios and, outside loading, the units to the chosen media.
			this.ProcessPaperSize();
		}

		/// <summary>
		/// The radio button landscape_ click.
		/// </summary>
		/// <param name="sender">
		/// The sender.
		/// </param>
		/// <param name="e">
		/// The e.
		/// </param>
		private void radioButtonLandscape_Click(object sender, EventArgs e)
		{
			// Swaps to the landscape twin of the current media when there is one.
			this.ProcessOrientation(true);
		}

		/// <summary>
		/// The radio button portrait_ click.
		/// </summary>
		/// <param name="sender">
		/// The sender.
		/// </param>
		/// <param name="e">
		/// The e.
		/// </param>
		private void radioButtonPortrait_Click(object sender, EventArgs e)
		{
			// Swaps to the portrait twin of the current media when there is one.
			this.ProcessOrientation(false);
		}

		/// <summary>
		/// Will change the unit system.
		/// </summary>
		/// <param name="sender">
		/// Sender.
		/// </param>
		/// <param name="e">
		/// The e.
		/// </param>
		private void comboBoxUnits_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Text matching neither unit string leaves the unit unchanged.
			if (this.comboBoxUnits.Text == CoreLoc.Translated.UtilMsgUnitsInches)
			{
				m_oUnits.Unit = BbUnits.Inches;
			}

			if (this.comboBoxUnits.Text == CoreLoc.Translated.UtilMsgUnitsMM)
			{
				m_oUnits.Unit = BbUnits.Millimeters;
			}
		}

		/// <summary>
		/// The textBox key press handler.
		/// </summary>
		/// <param name="sender">
		/// The sender.
		/// </param>
		/// <param name="e">
		/// The e.
		/// </param>
		private void textBoxKeyPressHandler(object sender, KeyPressEventArgs e)
		{
			// Enter is marked handled so it is not processed as a typed character, and the box is
			// formatted at once.
			TextBox textBox = (TextBox)sender;

			// Check if user presses enter
			if (e.KeyChar == '\r')
			{
				e.Handled = true;

				m_oUnits.FormatTextBox(ref textBox);
			}
		}

		/// <summary>
		/// The text box validator.
		/// </summary>
		/// <param name="sender">
		/// The sender.
		/// </param>
		/// <param name="e">
		/// The e.
		/// </param>
		private void textBoxValidator(object sender, EventArgs e)
		{
			TextBox textBox = (TextBox)sender;

			// Replace string in textbox if not a float
			try
			{
				// On leaving a box, numeric text is normalized (e.g. "2.50" becomes "2.5") and
				// anything unparsable becomes "0" before formatting.
				double dValue = double.Parse(textBox.Text);
				textBox.Text = dValue.ToString();
			}
			catch (Exception)
			{
				textBox.Text = "0";
			}

			m_oUnits.FormatTextBox(ref textBox);
		}

		/// <summary>
		/// The button window_ click.
		/// </summary>
		/// <param name="sender">
		/// The sender.
		/// </param>
		/// <param name="e">
		/// The e.
		/// </param>
		private void buttonWindow_Click(object sender, EventArgs e)
		{
			// Starts a rectangle pick through the base class; OnGetRectangle is the override that
			// stores the picked corners.
			this.GetRectangle();
		}

		/// <summary>
		/// The combo box view_ selected index changed.
		/// </summary>
		/// <param name="sender">
		/// The sender.
		/// </param>
		/// <param name="e">
		/// The e.
		/// </param>
		private void comboBoxView_SelectedIndexChanged(object sender, EventArgs e)
		{
			// comboBoxView is DropDownList, the text in the edit field is always the item selected
			// in the drop-down list.
			// We use a tooltip to display the whole text on large pages setup names.
			this.toolTip.SetToolTip(this.comboBoxView, this.comboBoxView.Text);

			// Add disable event flag
			if (!this.m_bDisableCombBoxSelectEvent)
			{
				// A user-chosen view switches the plot type to View; refills run with the flag set
				// to avoid this.
				this.comboBoxWhatToPlot.Text = CoreLoc.Translated.MsgView;
			}
		}

		/// <summary>
		/// The combo box page setup select_ selected index changed.
		/// </summary>
		/// <param name="sender">
		/// The sender.
		/// </param>
		/// <param name="e">
		/// The e.
		/// </param>
		private void comboBoxPageSetupSelect_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Programmatic selections made during refills must not reload settings.
			if (this.m_bDisableCombBoxSelectEvent)
			{
				return;
			}

			// The base class handles the new selection and calls back into HandleSettings to
			// reload the controls.
			this.HandlePageSetupSelection(this.comboBoxPageSetupSelect, () => { this.HandleSettings(); });
		}

		/// <summary>
		/// The button manage_ click.
		/// </summary>
		/// <param name="sender">
		/// The sender.
		/// </param>
		/// <param name="e">
		/// The e.
		/// </param>
		private void buttonManage_Click(object sender, EventArgs e)
		{
			try
			{
				// After the management dialog closes with OK, the selector is rebuilt with events
				// muted and the previous entry is found again by its display text.
				using (PageSetupManagementForm psmForm = new PageSetupManagementForm(this.m_oPlugin.GetActiveDoc()))
				if (psmForm.ShowDialog(this) == DialogResult.OK)
				{
					this.m_bDisableCombBoxSelectEvent = true;

					// Retain select item after refresh combobox item
					string sText = this.comboBoxPageSetupSelect.SelectedItem != null ? this.comboBoxPageSetupSelect.SelectedItem.ToString() : null;

					// Retain the default item because after load page setup
					// the default item will be select than change to the select item
					string defaultText = this.PageSetup.DefaultPageSetup;

					this.LoadPageSetups();

					bool bGlobalPrevItemExist = false;
					PageSetupListItem defaultItem = null;
					foreach (PageSetupListItem item in this.comboBoxPageSetupSelect.Items)
					{
						string sItem = item.ToString();

						if (sItem == sText)
						{
							this.comboBoxPageSetupSelect.SelectedItem = item;
							bGlobalPrevItemExist = true;
							break;
						}

						// Remembered only as a fallback; the loop stops at the first entry
						// matching the previous selection.
						if (sItem == defaultText)
						{
							defaultItem = item;
						}
					}

					// Cleared before the fallback selections below, so those fire the handler and
					// reload the settings.
					this.m_bDisableCombBoxSelectEvent = false;

					if (!bGlobalPrevItemExist)
					{
						if (defaultItem != null)
						{
							this.comboBoxPageSetupSelect.SelectedItem = defaultItem;
						}
						else
						{
							this.comboBoxPageSetupSelect.SelectedIndex = 0;
						}
					}
				}
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("Tab.AcadPageSetupTab.buttonManage_Click()", null, ex);
			}
		}

		/// <summary>
		/// Determines enabled status of scale controls after a change 
		/// to checkBoxFitToPage control. Checked sets all to disabled.
		/// </summary>
		private void ProcessFitToPage()
		{
			// Fit-to-page locks the scale combo and both ratio boxes; unchecking runs
			// ProcessScale, which unlocks the ratio boxes only for Custom.
			bool enable = !this.checkBoxFitToPage.Checked;

			this.comboBoxPlotScale.Enabled = enable;
			this.labelPlotScaleScale.Enabled = enable;

			if (enable)
			{
				this.ProcessScale();
			}
			else
			{
				this.textBoxScaleNumer.Enabled = enable;
				this.textBoxScaleDenom.Enabled = enable;
			}

			this.labelDrawingUnits.Enabled = enable;
			this.labelEquals.Enabled = enable;
		}

		/// <summary>
		/// The check box fit to page_ checked changed.
		/// </summary>
		/// <param name="sender">
		/// The sender.
		/// </param>
		/// <param name="e">
		/// The e.
		/// </param>
		private void checkBoxFitToPage_CheckedChanged(object sender, EventArgs e)
		{
			// Fires on programmatic changes too, such as ProcessPlotType unchecking the box for
			// Use layout.
			this.ProcessFitToPage();
		}

		/// <summary>
		/// The button save global_ click.
		/// </summary>
		/// <param name="sender">
		/// The sender.
		/// </param>
		/// <param name="e">
		/// The e.
		/// </param>
		private void buttonSaveGlobal_Click(object sender, EventArgs e)
		{
			// Save Global goes through the same save path as OK.
			this.OnOk(null, null);
		}

		private bool ContainsPageSetup(PageSetupItem pItem)
		{
			// An entry counts as present when name and drawing file both match,
			// case-insensitively.
			return this.comboBoxPageSetupSelect.Items.Cast<PageSetupListItem>().Any(psli => 
				string.Compare(psli.Name, pItem.PageSetup, true) == 0 &&
				string.Compare(psli.FileName, pItem.PageSetupFileName, true) == 0);
		}

		private void buttonImport_Click(object sender, EventArgs e)
		{
			try
			{
				// For each chosen drawing, its page setups are read, entries already imported or
				// already listed are skipped, and new ones are inserted at ImportPageSetupIndex,
				// which is then increased; e.g. two imports at index 5 land at 5 and 6 and leave
				// the index at 7.
				DialogResult result = this.pageSetupImport.ShowDialog(this);
				if (result == DialogResult.OK)
				{
					string[] files = this.pageSetupImport.FileNames;
					if (files != null)
					{
						// for each drawing
						foreach (string file in files)
						{
							// get all the page setups
							List<string> pagesetups = this.m_oPlugin.GetApplicationPageSetups(file);

							foreach (string aPageSetup in pagesetups)
							{
								PageSetupItem psi = new PageSetupItem();
								psi.PageSetup = aPageSetup;
								psi.PageSetupFileName = file;

								if (!this.m_oImportedPageSetups.Contains(psi) && !this.ContainsPageSetup(psi))
								{
									this.comboBoxPageSetupSelect.Items.Insert(
										this.ImportPageSetupIndex,
										new PageSetupListItem(pbPageSetupTypeEnu.pbApplicationCustomPageSetup, 
											aPageSetup, aPageSetup + " (Imported)", file, this.ImportPageSetupIndex, true));
									this.m_oImportedPageSetups.Add(psi);
									this.ImportPageSetupIndex++;
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// An exception is logged and ends the import, so later files in the same selection
				// are not read.
				PushbuttonPub.log.Err("buttonImport_Click()", null, ex);
			}
		}

		#region -- ATabin Overrides --
		/// <inheritdoc />
		public override string ApplicationName { get { return AUTOCAD; } }

		/// <inheritdoc />
		public override string ImportedTag { get { return IMPORTED; } }
		#endregion

		#region -- Localization --
		/// <summary>
		/// Overwrites the design-time resource texts by fixed item index, which assumes the
		/// designer lists: 3 selector items, 33 scale items and 2 unit items. The offset unit
		/// labels start as inches until OnUnitsChanged relabels them.
		/// </summary>
		private void LocalizeTextContent()
		{
			this.Caption = CoreLoc.Translated.ToolBarButtonPageSetupToolTipText;
			this.buttonImport.Text = CoreLoc.Translated.ButtonImport_AcadPageSetupTab;
			this.buttonManage.Text = CoreLoc.Translated.ButtonManage;
			this.buttonSaveGlobal.Text = CoreLoc.Translated.ButtonSaveGlobal;
			this.buttonWindow.Text = CoreLoc.Translated.ButtonWindow;
			this.checkBoxCenterThePlot.Text = CoreLoc.Translated.CheckBoxCenterThePlot;
			this.checkBoxFitToPage.Text = CoreLoc.Translated.CheckBoxFitToPage;
			this.checkBoxHideObjects.Text = CoreLoc.Translated.CheckBoxHideObjects;
			this.checkBoxPlotObjectLineweights.Text = CoreLoc.Translated.CheckBoxPlotObjectLineweights;
			this.checkBoxPlotPaperspaceLast.Text = CoreLoc.Translated.CheckBoxPlotPaperspaceLast;
			this.checkBoxPlotTransparency.Text = CoreLoc.Translated.CheckBoxPlotTransparency;
			this.checkBoxPlotWithPlotStyles.Text = CoreLoc.Translated.CheckBoxPlotWithPlotStyles;
			this.checkBoxScaleLineweights.Text = CoreLoc.Translated.CheckBoxScaleLineweights;
			this.comboBoxPageSetupSelect.Items[0] = CoreLoc.Translated.ComboBoxPageSetupSelectItems;
			this.comboBoxPageSetupSelect.Items[1] = CoreLoc.Translated.STR_CUSTOM;
			this.comboBoxPageSetupSelect.Items[2] = CoreLoc.Translated.STR_MATERIALTYPE_GLOBAL;
			this.comboBoxPlotScale.Items[0] = CoreLoc.Translated.STR_CUSTOM;
			this.comboBoxPlotScale.Items[1] = CoreLoc.Translated.ComboBoxPlotScaleItems1;
			this.comboBoxPlotScale.Items[10] = CoreLoc.Translated.ComboBoxPlotScaleItems10;
			this.comboBoxPlotScale.Items[11] = CoreLoc.Translated.ComboBoxPlotScaleItems11;
			this.comboBoxPlotScale.Items[12] = CoreLoc.Translated.ComboBoxPlotScaleItems12;
			this.comboBoxPlotScale.Items[13] = CoreLoc.Translated.ComboBoxPlotScaleItems13;
			this.comboBoxPlotScale.Items[14] = CoreLoc.Translated.ComboBoxPlotScaleItems14;
			this.comboBoxPlotScale.Items[15] = CoreLoc.Translated.ComboBoxPlotScaleItems15;
			this.comboBoxPlotScale.Items[16] = CoreLoc.Translated.ComboBoxPlotScaleItems16;
			this.comboBoxPlotScale.Items[17] = CoreLoc.Translated.ComboBoxPlotScaleItems17;
			this.comboBoxPlotScale.Items[18] = CoreLoc.Translated.ComboBoxPlotScaleItems18;
			this.comboBoxPlotScale.Items[19] = CoreLoc.Translated.ComboBoxPlotScaleItems19;
			this.comboBoxPlotScale.Items[2] = CoreLoc.Translated.ComboBoxPlotScaleItems2;
			this.comboBoxPlotScale.Items[20] = CoreLoc.Translated.ComboBoxPlotScaleItems20;
			this.comboBoxPlotScale.Items[21] = CoreLoc.Translated.ComboBoxPlotScaleItems21;
			this.comboBoxPlotScale.Items[22] = CoreLoc.Translated.ComboBoxPlotScaleItems22;
			this.comboBoxPlotScale.Items[23] = CoreLoc.Translated.ComboBoxPlotScaleItems23;
			this.comboBoxPlotScale.Items[24] = CoreLoc.Translated.ComboBoxPlotScaleItems24;
			this.comboBoxPlotScale.Items[25] = CoreLoc.Translated.ComboBoxPlotScaleItems25;
			this.comboBoxPlotScale.Items[26] = CoreLoc.Translated.ComboBoxPlotScaleItems26;
			this.comboBoxPlotScale.Items[27] = CoreLoc.Translated.ComboBoxPlotScaleItems27;
			this.comboBoxPlotScale.Items[28] = CoreLoc.Translated.ComboBoxPlotScaleItems28;
			this.comboBoxPlotScale.Items[29] = CoreLoc.Translated.ComboBoxPlotScaleItems29;
			this.comboBoxPlotScale.Items[3] = CoreLoc.Translated.ComboBoxPlotScaleItems3;
			this.comboBoxPlotScale.Items[30] = CoreLoc.Translated.ComboBoxPlotScaleItems30;
			this.comboBoxPlotScale.Items[31] = CoreLoc.Translated.ComboBoxPlotScaleItems31;
			this.comboBoxPlotScale.Items[32] = CoreLoc.Translated.ComboBoxPlotScaleItems32;
			this.comboBoxPlotScale.Items[4] = CoreLoc.Translated.ComboBoxPlotScaleItems4;
			this.comboBoxPlotScale.Items[5] = CoreLoc.Translated.ComboBoxPlotScaleItems5;
			this.comboBoxPlotScale.Items[6] = CoreLoc.Translated.ComboBoxPlotScaleItems6;
			this.comboBoxPlotScale.Items[7] = CoreLoc.Translated.ComboBoxPlotScaleItems7;
			this.comboBoxPlotScale.Items[8] = CoreLoc.Translated.ComboBoxPlotScaleItems8;
			this.comboBoxPlotScale.Items[9] = CoreLoc.Translated.ComboBoxPlotScaleItems9;
			this.comboBoxUnits.Items[0] = CoreLoc.Translated.UtilMsgUnitsInches;
			this.comboBoxUnits.Items[1] = CoreLoc.Translated.ComboBoxUnitsItems1;
			this.groupBoxPaperSizeAndOrientation.Text = CoreLoc.Translated.GroupBoxPaperSizeAndOrientation_AcadPageSetupTab;
			this.groupBoxPlotArea.Text = CoreLoc.Translated.GroupBoxPlotArea;
			this.groupBoxPlotOffset.Text = CoreLoc.Translated.GroupBoxPlotOffset;
			this.groupBoxPlotOptions.Text = CoreLoc.Translated.GroupBoxPlotOptions;
			this.groupBoxPlotScale.Text = CoreLoc.Translated.GroupBoxPlotScale;
			this.groupBoxPlotStyleTable.Text = CoreLoc.Translated.GroupBoxPlotStyleTable;
			this.groupBoxShaded.Text = CoreLoc.Translated.GroupBoxShaded;
			this.labelCenterThePlotUnitsX.Text = CoreLoc.Translated.UtilMsgUnitsInches;
			this.labelCenterThePlotUnitsY.Text = CoreLoc.Translated.UtilMsgUnitsInches;
			this.labelCenterThePlotX.Text = CoreLoc.Translated.LabelCenterThePlotX;
			this.labelCenterThePlotY.Text = CoreLoc.Translated.LabelCenterThePlotY;
			this.labelDrawingUnits.Text = CoreLoc.Translated.LabelDrawingUnits;
			this.labelEquals.Text = CoreLoc.Translated.LabelEquals;
			this.labelPageSetupSelect.Text = CoreLoc.Translated.LabelPageSetupSelect;
			this.labelPaperSize.Text = CoreLoc.Translated.PaperSizeCaption;
			this.labelPlotScaleScale.Text = CoreLoc.Translated.LabelPlotScaleScale;
			this.labelQuality.Text = CoreLoc.Translated.LabelQuality;
			this.labelShadeDPI.Text = CoreLoc.Translated.LabelShadeDPI;
			this.labelShadePlot.Text = CoreLoc.Translated.LabelShadePlot;
			this.labelWhatToPlot.Text = CoreLoc.Translated.LabelWhatToPlot;
			this.pageSetupImport.Filter = CoreLoc.Translated.PageSetupImportFilter;
			this.radioButtonLandscape.Text = CoreLoc.Translated.RadioButtonLandscapeAcad;
			this.radioButtonPortrait.Text = CoreLoc.Translated.RadioButtonPortraitAcad;
		}
		#endregion
	}
}
