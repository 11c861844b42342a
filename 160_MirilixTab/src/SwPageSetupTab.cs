/*
 * Edits one page-setup record in a Windows Forms tab. LoadSettings first picks which setup the
 * record comes from: none, local, or a named global setup. HandleSettings then copies margins,
 * drawing color, scales, paper size and eight line weights into the controls, and ProcessSettings
 * enables or disables them. SaveSettings checks the line weights and any custom paper size, then
 * writes the values back through PageSetup.Set and DataUpdater.UpdateEntry. The
 * m_bDisableCombBoxSelectEvent flag stops the setup combo's change handler from reloading
 * everything while code fills or selects items. Paper sizes are stored multiplied by 39.370079 and
 * shown divided by it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using SelviDex;
using SelviDex.GUI;

namespace Mirilix.Tab
{
	public partial class SwPageSetupTab : PageSetupBase
	{
		/// <summary>
		/// Keys under which each value is read from and written to PageSetup or DataUpdater; load
		/// and save must use the same key for a value to round-trip.
		/// </summary>
		public const string USE_PAGE_SETUP = "UsePageSetup";
		public const string PAPER_MARGIN_TOP = "PaperMarginTop";
		public const string PAPER_MARGIN_BOTTOM = "PaperMarginBottom";
		public const string PAPER_MARGIN_LEFT = "PaperMarginLeft";
		public const string PAPER_MARGIN_RIGHT = "PaperMarginRight";
		public const string USE_STANDARD_MARGINS = "UseStandardMargins";
		public const string USE_SCALE_TO_FIT = "UseScaleToFit";
		public const string DRAWING_SCALE = "DrawingScale";
		public const string USE_PRINT_WINDOW = "UsePrintWindow";
		public const string PRINT_WINDOW_SCALE = "PrintWindowScale";
		public const string PAGE_ORIENTATION = "PageOrientation";
		public const string DRAWING_COLOR = "DrawingColor";
		public const string PLOT_SIZE_TYPE = "PlotSizeType";
		public const string MEDIA_NAME = "MediaName";
		public const string PAPER_SIZE_ID = "PaperSizeId";
		public const string PAPER_WIDTH = "PaperWidth";
		public const string PAPER_HEIGHT = "PaperHeight";
		public const string THIN_WEIGHT = "ThinWeight";
		public const string NORMAL_WEIGHT = "NormalWeight";
		public const string THICK_WEIGHT = "ThickWeight";
		public const string THICK2_WEIGHT = "Thick2Weight";
		public const string THICK3_WEIGHT = "Thick3Weight";
		public const string THICK4_WEIGHT = "Thick4Weight";
		public const string THICK5_WEIGHT = "Thick5Weight";
		public const string THICK6_WEIGHT = "Thick6Weight";
		/// <summary>
		/// Key of the List&lt;Media&gt; that LoadSettings fetches and HandleSettings uses to fill
		/// the paper size combo.
		/// </summary>
		public const string MEDIAS = "Medias";

		/// <summary>
		/// Decimal places given to the line weight and paper size text boxes in the constructor.
		/// </summary>
		private const short DEFAULT_LINEWEIGHT_PRECISION = 8;
		private const short DEFAULT_PAPER_PRECISION = 2;
		/// <summary>
		/// Values the reset button puts back. Each lies inside the 5e-05 to 0.004 range
		/// SaveSettings accepts, so a reset is always saveable.
		/// </summary>
		private const double DEFAULT_THIN_WEIGHT = 0.00018;
		private const double DEFAULT_NORMAL_WEIGHT = 0.00025;
		private const double DEFAULT_THICK_WEIGHT = 0.00035;
		private const double DEFAULT_THICK2_WEIGHT = 0.0005;
		private const double DEFAULT_THICK3_WEIGHT = 0.0007;
		private const double DEFAULT_THICK4_WEIGHT = 0.001;
		private const double DEFAULT_THICK5_WEIGHT = 0.0014;
		private const double DEFAULT_THICK6_WEIGHT = 0.002;

		private ComboBox comboBoxPageSetup;
		private Label labelPageSetup;
		private GroupBox groupBoxPaperMargins;
		private GroupBox groupBoxDrawingColor;
		private GroupBox groupBoxPaperSize;
		private GroupBox groupBoxLineWeights;
		private GroupBox groupBoxScale;
		private GroupBox groupBoxDrawings;
		private GroupBox groupBoxPartsAssemblies;
		private Label labelTop;
		private Label labelBottom;
		private Label labelLeft;
		private Label labelRight;
		private PushbuttonTextBox textBoxTop;
		private PushbuttonTextBox textBoxBottom;
		private PushbuttonTextBox textBoxLeft;
		private PushbuttonTextBox textBoxRight;
		private CheckBox checkBoxUseStandardMargins;
		private RadioButton radioButtonAutomatic;
		private RadioButton radioButtonColorGrayScale;
		private RadioButton radioButtonBlackAndWhite;
		private ComboBox comboBoxPaperSize;
		private Label labelWidth;
		private Label labelHeight;
		private PushbuttonTextBox textBoxWidth;
		private PushbuttonTextBox textBoxHeight;
		private Label labelThin;
		private Label labelNormal;
		private Label labelThick;
		private Label labelThick2;
		private Label labelThick3;
		private Label labelThick4;
		private Label labelThick5;
		private Label labelThick6;
		private PushbuttonTextBox textBoxThin;
		private PushbuttonTextBox textBoxNormal;
		private PushbuttonTextBox textBoxThick;
		private PushbuttonTextBox textBoxThick2;
		private PushbuttonTextBox textBoxThick3;
		private PushbuttonTextBox textBoxThick4;
		private PushbuttonTextBox textBoxThick5;
		private PushbuttonTextBox textBoxThick6;
		private CheckBox checkBoxScaleToFit;
		private CheckBox checkBoxPrintWindow;
		private Label labelDrawingScale;
		private Label labelPartsAssembliesScale;
		private Label labelDrawingsPercentSign;
		private Label labelPartsAssembliesPercentSign;
		private RadioButton radioButtonPortrait;
		private RadioButton radioButtonLandscape;
		/// <summary>
		/// Filled only by LoadSettings. HandleSettings loops over it, so LoadSettings must run
		/// before any path that reaches HandleSettings.
		/// </summary>
		private List<Media> m_oMediaList;
		/// <summary>
		/// While true, comboBoxPageSetup_SelectedIndexChanged returns at once. It is set around
		/// code that repopulates or selects items in the setup combo, so those changes do not
		/// trigger a reload.
		/// </summary>
		private bool m_bDisableCombBoxSelectEvent;
		private NumericUpDown numericUpDownPartAssScale;
		private NumericUpDown numericUpDownDrawingScale;
		private Button buttonManage;
		private Button buttonResetLineWeights;
		private Button buttonSaveGlobal;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// InitializeComponent must run first, because the localization and precision lines that
		/// follow touch controls it creates.
		/// </summary>
		public SwPageSetupTab()
		{
			InitializeComponent();
			LocalizeTextContent();
			textBoxHeight.Precision = DEFAULT_PAPER_PRECISION;
			textBoxWidth.Precision = DEFAULT_PAPER_PRECISION;
			textBoxThin.Precision = DEFAULT_LINEWEIGHT_PRECISION;
			textBoxNormal.Precision = DEFAULT_LINEWEIGHT_PRECISION;
			textBoxThick.Precision = DEFAULT_LINEWEIGHT_PRECISION;
			textBoxThick2.Precision = DEFAULT_LINEWEIGHT_PRECISION;
			textBoxThick3.Precision = DEFAULT_LINEWEIGHT_PRECISION;
			textBoxThick4.Precision = DEFAULT_LINEWEIGHT_PRECISION;
			textBoxThick5.Precision = DEFAULT_LINEWEIGHT_PRECISION;
			textBoxThick6.Precision = DEFAULT_LINEWEIGHT_PRECISION;
			base.HelpContextID = 0x32;
			m_bDisableCombBoxSelectEvent = false;
			// Starts true. ProcessSettings uses it to decide whether a global setup (combo index 2
			// or higher) can be edited and whether the Manage button is enabled.
			base.GlobalIsWritable = true;
		}

		/// <summary>
		/// Replaces each control caption and the tab caption with its translated string. It runs
		/// once, in the constructor.
		/// </summary>
		private void LocalizeTextContent()
        {
            Caption = Mirilix.Plugin.Localization.CoreLoc.Translated.ToolBarButtonPageSetupToolTipText;
            buttonResetLineWeights.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ButtonResetLineWeights;
            buttonManage.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ButtonManage;
            buttonSaveGlobal.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ButtonSaveGlobal;
            checkBoxPrintWindow.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.CheckBoxPrintWindow;
            checkBoxScaleToFit.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.CheckBoxScaleToFit;
            checkBoxUseStandardMargins.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.CheckBoxUseStandardMargins;
            groupBoxPaperMargins.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.GroupBoxPaperMargins;
            groupBoxPaperSize.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.GroupBoxPaperSize;
            groupBoxDrawingColor.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.GroupBoxDrawingColor_SwPageSetupTab;
            groupBoxDrawings.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.GroupBoxDrawings;
            groupBoxLineWeights.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.GroupBoxLineWeights;
            groupBoxPartsAssemblies.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.GroupBoxPartsAssemblies;
            groupBoxScale.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.GroupBoxScale;
            labelDrawingScale.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelPlotScaleScale;
            labelDrawingsPercentSign.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelPartsAssembliesPercentSign;
            labelNormal.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelNormal;
            labelPartsAssembliesPercentSign.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelPartsAssembliesPercentSign;
            labelPartsAssembliesScale.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelPlotScaleScale;
            labelThick.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelThick;
            labelThick2.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelThick2;
            labelThick3.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelThick3;
            labelThick4.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelThick4;
            labelThick5.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelThick5;
            labelThick6.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelThick6;
            labelThin.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelThin;
            labelBottom.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelBottom;
            labelHeight.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.Height;
            labelLeft.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelLeft;
            labelPageSetup.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelPageSetupSelect;
            labelRight.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelRight;
            labelTop.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelTop;
            labelWidth.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.Width;
            radioButtonAutomatic.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.RadioButtonAutomatic;
            radioButtonBlackAndWhite.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.RadioButtonBlackAndWhite;
            radioButtonColorGrayScale.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.RadioButtonColorGrayScale;
            radioButtonLandscape.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.RadioButtonLandscapeAcad;
            radioButtonPortrait.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.RadioButtonPortraitAcad;
        }

		/// <summary>
		/// Standard designer disposal: releases components when disposing, then lets the base class
		/// clean up.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Fills the setup combo and selects the entry that matches the stored USE_PAGE_SETUP
		/// value. A neutral value clears the selection; 0 and 1 select the first two fixed entries;
		/// 2 looks up a named global setup. Any other value leaves whatever selection
		/// LoadPageSetups left.
		/// </summary>
		public override void LoadSettings()
		{
			m_oMediaList = (List<Media>)base.PageSetup.Get(MEDIAS);
			// Suppresses the combo handler so the selection changes below do not each reload the
			// controls.
			this.m_bDisableCombBoxSelectEvent = true;
			LoadPageSetups();
			if (base.PageSetup.IsNeutral(USE_PAGE_SETUP))
			{
				comboBoxPageSetup.SelectedIndex = -1;
			}
			else
			{
				switch (base.PageSetup.GetInt(USE_PAGE_SETUP))
				{
					case 0:
						comboBoxPageSetup.SelectedIndex = 0;
						break;
					case 1:
						comboBoxPageSetup.SelectedIndex = 1;
						break;
					case 2:
						bool foundPageSetup = false;
						string selectedPageSetup = base.PageSetup.GetString("GlobalPageSetupSelected");
						// Named setups begin at index 2, after the two fixed entries. The stored
						// name is compared with each item's Name, and the first match wins.
						for (int i = 2; i < comboBoxPageSetup.Items.Count; i++)
						{
							PageSetupListItem item = (PageSetupListItem)comboBoxPageSetup.Items[i];
							if (item.Name == selectedPageSetup)
							{
								comboBoxPageSetup.SelectedIndex = i;
								foundPageSetup = true;
								break;
							}
						}
						// If the saved global name no longer exists, the tab falls back to the
						// first entry, just as a stored value of 0 would.
						if (!foundPageSetup)
						{
							comboBoxPageSetup.SelectedIndex = 0;
						}
						break;
				}
			}
			this.m_bDisableCombBoxSelectEvent = false;
			// Index 0 goes through the base selection handler, with HandleSettings as its
			// callback. Every other index, including -1, fills the controls directly.
			if (comboBoxPageSetup.SelectedIndex == 0)
			{
				HandlePageSetupSelection(comboBoxPageSetup, delegate() { HandleSettings(); });
				return;
			}
			HandleSettings();
		}

		/// <summary>
		/// Exceptions from the base overload are logged and swallowed, so the combo may be left
		/// partly filled and loading continues.
		/// </summary>
		private void LoadPageSetups()
		{
			try
			{
				LoadPageSetups(comboBoxPageSetup, buttonManage);
			}
			catch (Exception err)
			{
				PushbuttonPub.log.Err("", "", err);
			}
		}

		/// <summary>
		/// Copies the current PageSetup values into every control, then calls ProcessSettings to
		/// set which ones are enabled. Each margin and line weight lambda turns the stored double
		/// into text with the plugin's default unit appended. OnTextFormat then reformats that text
		/// into the box's display form.
		/// </summary>
		private void HandleSettings()
		{
			ControlUtilities.UpdateTextbox<string>(textBoxTop, base.PageSetup, PAPER_MARGIN_TOP, () => base.PageSetup.GetDouble(PAPER_MARGIN_TOP).ToString() + base.m_oPlugin.DefaultUnit());
			m_oPlugin.OnTextFormat(textBoxTop);
			ControlUtilities.UpdateTextbox<string>(textBoxBottom, base.PageSetup, PAPER_MARGIN_BOTTOM, () => base.PageSetup.GetDouble(PAPER_MARGIN_BOTTOM).ToString() + base.m_oPlugin.DefaultUnit());
			m_oPlugin.OnTextFormat(textBoxBottom);
			ControlUtilities.UpdateTextbox<string>(textBoxLeft, base.PageSetup, PAPER_MARGIN_LEFT, () => base.PageSetup.GetDouble(PAPER_MARGIN_LEFT).ToString() + base.m_oPlugin.DefaultUnit());
			m_oPlugin.OnTextFormat(textBoxLeft);
			ControlUtilities.UpdateTextbox<string>(textBoxRight, base.PageSetup, PAPER_MARGIN_RIGHT, () => base.PageSetup.GetDouble(PAPER_MARGIN_RIGHT).ToString() + base.m_oPlugin.DefaultUnit());
			m_oPlugin.OnTextFormat(textBoxRight);
			ControlUtilities.UpdateCheckbox(checkBoxUseStandardMargins, base.PageSetup, USE_STANDARD_MARGINS);
			// A neutral color clears all three radios. Stored 1, 2 and 3 select Automatic,
			// Color/Gray and Black-and-White; any other number falls back to Automatic.
			if (base.PageSetup.IsNeutral(DRAWING_COLOR))
			{
				radioButtonAutomatic.Checked = false;
				radioButtonColorGrayScale.Checked = false;
				radioButtonBlackAndWhite.Checked = false;
			}
			else
			{
				switch (base.PageSetup.GetInt(DRAWING_COLOR))
				{
					case 1:
						radioButtonAutomatic.Checked = true;
						break;
					case 2:
						radioButtonColorGrayScale.Checked = true;
						break;
					case 3:
						radioButtonBlackAndWhite.Checked = true;
						break;
					default:
						radioButtonAutomatic.Checked = true;
						break;
				}
			}
			ControlUtilities.UpdateCheckbox(checkBoxScaleToFit, base.PageSetup, USE_SCALE_TO_FIT);
			// The scale is stored as a string and parsed with decimal.Parse, which throws
			// FormatException if the stored text is not a number.
			ControlUtilities.UpdateNumericUpDown(numericUpDownDrawingScale, base.PageSetup, DRAWING_SCALE, () => decimal.Parse(base.PageSetup.GetString(DRAWING_SCALE)));

			ControlUtilities.UpdateCheckbox(checkBoxPrintWindow, base.PageSetup, USE_PRINT_WINDOW);
			ControlUtilities.UpdateNumericUpDown(numericUpDownPartAssScale, base.PageSetup, PRINT_WINDOW_SCALE, () => decimal.Parse(base.PageSetup.GetString(PRINT_WINDOW_SCALE)));

			// The combo is cleared before refilling, so repeated calls do not pile up entries.
			// Index 0 is always Default and index 1 Custom. Each Media with Display set follows
			// from index 2, so hidden media can never be selected.
			comboBoxPaperSize.Items.Clear();
			comboBoxPaperSize.Items.Add(Mirilix.Plugin.Localization.Utilities.GetLocalizedKeyword("Default"));
			comboBoxPaperSize.Items.Add(Mirilix.Plugin.Localization.Utilities.GetLocalizedKeyword("Custom"));
			foreach (Media media in m_oMediaList)
			{
				if (media.Display)
				{
					comboBoxPaperSize.Items.Add(media);
				}
			}

			// If the size type or media name is neutral, nothing is selected. The orientation
			// radios are cleared only when orientation is also neutral.
			if (base.PageSetup.IsNeutral(PLOT_SIZE_TYPE) || base.PageSetup.IsNeutral(MEDIA_NAME))
			{
				comboBoxPaperSize.SelectedIndex = -1;
				if (base.PageSetup.IsNeutral(PAGE_ORIENTATION))
				{
					radioButtonLandscape.Checked = false;
					radioButtonPortrait.Checked = false;
				}
				ControlUtilities.UpdateTextbox(textBoxHeight, base.PageSetup, PAPER_HEIGHT);
				ControlUtilities.UpdateTextbox(textBoxWidth, base.PageSetup, PAPER_WIDTH);
			}
			else
			{
				// Stored PLOT_SIZE_TYPE 0 matches a media by ID, 1 by MediaName, and 2 means a
				// custom size. Orientation 2 shows landscape; any other number shows portrait.
				int plotSizeType = base.PageSetup.GetInt(PLOT_SIZE_TYPE), orientation = base.PageSetup.GetInt(PAGE_ORIENTATION);
				switch (plotSizeType)
				{
					case 0:
						int paperSizeID = base.PageSetup.GetInt(PAPER_SIZE_ID);
						for (int i = 2; i < this.comboBoxPaperSize.Items.Count; i++)
						{
							if (paperSizeID == ((Media)comboBoxPaperSize.Items[i]).ID)
							{
								this.comboBoxPaperSize.SelectedIndex = i;
								break;
							}
						}
						if (orientation == 2)
						{
							radioButtonLandscape.Checked = true;
						}
						else
						{
							radioButtonPortrait.Checked = true;
						}
						break;
					case 1:
						string mediaName = base.PageSetup.GetString(MEDIA_NAME);
						for (int i = 2; i < this.comboBoxPaperSize.Items.Count; i++)
						{
							if (mediaName == ((Media)comboBoxPaperSize.Items[i]).MediaName)
							{
								this.comboBoxPaperSize.SelectedIndex = i;
								break;
							}
						}
						if (orientation == 2)
						{
							radioButtonLandscape.Checked = true;
						}
						else
						{
							radioButtonPortrait.Checked = true;
						}
						break;
					case 2:
						comboBoxPaperSize.SelectedIndex = 1;
						// A custom size is shown divided by 39.370079. For example, a stored width
						// of 11 displays as about 0.2794 before the unit is appended.
						textBoxWidth.Text = (base.PageSetup.GetDouble(PAPER_WIDTH) / 39.370079).ToString() + base.m_oPlugin.DefaultUnit();
						m_oPlugin.OnTextFormat(textBoxWidth);
						textBoxHeight.Text = (base.PageSetup.GetDouble(PAPER_HEIGHT) / 39.370079).ToString() + base.m_oPlugin.DefaultUnit();
						m_oPlugin.OnTextFormat(textBoxHeight);
						break;
				}
			}

			// If no media matched the stored ID or name, or the size type was some other number,
			// the combo falls back to Default. This only happens when MEDIA_NAME is not neutral.
			if (comboBoxPaperSize.SelectedItem == null && !base.PageSetup.IsNeutral(MEDIA_NAME))
			{
				comboBoxPaperSize.SelectedItem = this.comboBoxPaperSize.Items[0];
			}

			ControlUtilities.UpdateTextbox<string>(textBoxThin, base.PageSetup, THIN_WEIGHT, () => base.PageSetup.GetDouble(THIN_WEIGHT).ToString() + base.m_oPlugin.DefaultUnit());
			m_oPlugin.OnTextFormat(textBoxThin);
			ControlUtilities.UpdateTextbox<string>(textBoxNormal, base.PageSetup, NORMAL_WEIGHT, () => base.PageSetup.GetDouble(NORMAL_WEIGHT).ToString() + base.m_oPlugin.DefaultUnit());
			m_oPlugin.OnTextFormat(textBoxNormal);
			ControlUtilities.UpdateTextbox<string>(textBoxThick, base.PageSetup, THICK_WEIGHT, () => base.PageSetup.GetDouble(THICK_WEIGHT).ToString() + base.m_oPlugin.DefaultUnit());
			m_oPlugin.OnTextFormat(textBoxThick);
			ControlUtilities.UpdateTextbox<string>(textBoxThick2, base.PageSetup, THICK2_WEIGHT, () => base.PageSetup.GetDouble(THICK2_WEIGHT).ToString() + base.m_oPlugin.DefaultUnit());
			m_oPlugin.OnTextFormat(textBoxThick2);
			ControlUtilities.UpdateTextbox<string>(textBoxThick3, base.PageSetup, THICK3_WEIGHT, () => base.PageSetup.GetDouble(THICK3_WEIGHT).ToString() + base.m_oPlugin.DefaultUnit());
			m_oPlugin.OnTextFormat(textBoxThick3);
			ControlUtilities.UpdateTextbox<string>(textBoxThick4, base.PageSetup, THICK4_WEIGHT, () => base.PageSetup.GetDouble(THICK4_WEIGHT).ToString() + base.m_oPlugin.DefaultUnit());
			m_oPlugin.OnTextFormat(textBoxThick4);
			ControlUtilities.UpdateTextbox<string>(textBoxThick5, base.PageSetup, THICK5_WEIGHT, () => base.PageSetup.GetDouble(THICK5_WEIGHT).ToString() + base.m_oPlugin.DefaultUnit());
			m_oPlugin.OnTextFormat(textBoxThick5);
			ControlUtilities.UpdateTextbox<string>(textBoxThick6, base.PageSetup, THICK6_WEIGHT, () => base.PageSetup.GetDouble(THICK6_WEIGHT).ToString() + base.m_oPlugin.DefaultUnit());
			m_oPlugin.OnTextFormat(textBoxThick6);
			ProcessSettings();
			// Save Global is available only when a named global setup (index 2 or higher) is
			// selected.
			buttonSaveGlobal.Enabled = this.comboBoxPageSetup.SelectedIndex >= 2;
		}

		/// <summary>
		/// Writes the control values back. Choosing no setup (index 0) stores only that choice and
		/// returns. Local (1) or global (2 and up) stores the choice and then all fields. With no
		/// selection (-1), the fields are saved without writing a source.
		/// </summary>
		public override void SaveSettings()
		{
			double paperWidth = 0.0, paperHeight = 0.0, thin, normal, thick, thick2, thick3, thick4, thick5, thick6;
			int paperSelection, drawingColor;
			switch (comboBoxPageSetup.SelectedIndex)
			{
				case 0:
					base.PageSetup.Set(USE_PAGE_SETUP, 0);
					return;
				case 1:
					base.PageSetup.Set(USE_PAGE_SETUP, 1);
					break;
				default:
					if (comboBoxPageSetup.SelectedIndex != -1)
					{
						base.PageSetup.Set(USE_PAGE_SETUP, 2);
						base.PageSetup.Set("GlobalPageSetupSelected", ((PageSetupListItem)comboBoxPageSetup.SelectedItem).Name);
					}
					break;
			}
			thin = (double)textBoxThin.Data;
			normal = (double)textBoxNormal.Data;
			thick = (double)textBoxThick.Data;
			thick2 = (double)textBoxThick2.Data;
			thick3 = (double)textBoxThick3.Data;
			thick4 = (double)textBoxThick4.Data;
			thick5 = (double)textBoxThick5.Data;
			thick6 = (double)textBoxThick6.Data;
			// Any of the eight weights outside 5e-05 to 0.004 stops the save. Setting DialogResult
			// to None keeps the dialog open. The USE_PAGE_SETUP value written above has already
			// been stored at this point.
			if (thin < 5e-05 || thin > 0.004 ||
				normal < 5e-05 || normal > 0.004 ||
				thick < 5e-05 || thick > 0.004 ||
				thick2 < 5e-05 || thick2 > 0.004 ||
				thick3 < 5e-05 || thick3 > 0.004 ||
				thick4 < 5e-05 || thick4 > 0.004 ||
				thick5 < 5e-05 || thick5 > 0.004 ||
				thick6 < 5e-05 || thick6 > 0.004)
			{
				PushbuttonPub.MsgBox(FindForm().Handle, Mirilix.Plugin.Localization.CoreLoc.Translated.SW_PAGE_SETUP_INVALID_LINEWEIGHTS);
				FindForm().DialogResult = DialogResult.None;
				return;
			}

			// The combo index maps to a stored type that differs from it. Index 0 (Default) gives
			// 0, index 1 (Custom) gives 2, a media entry gives 1, and no selection also gives 0.
			paperSelection = 0;
			if (comboBoxPaperSize.SelectedIndex != -1)
			{
				if (comboBoxPaperSize.SelectedIndex == 0)
				{
					paperSelection = 0;
				}
				else if (comboBoxPaperSize.SelectedIndex == 1)
				{
					paperSelection = 2;
				}
				else
				{
					paperSelection = 1;
				}
			}
			if (paperSelection == 2)
			{
				// Custom sizes are checked after converting back to stored units. Entering 0.5
				// gives about 19.69, which passes. Entering 4 gives about 157.48, which is above
				// 129 and rejected.
				paperWidth = (double)textBoxWidth.Data * 39.370079;
				paperHeight = (double)textBoxHeight.Data * 39.370079;
				if (paperWidth < 1 || paperWidth > 129 ||
					paperHeight < 1 || paperHeight > 129)
				{
					PushbuttonPub.MsgBox(FindForm().Handle, Mirilix.Plugin.Localization.CoreLoc.Translated.PAGE_SETUP_INVALID_CUSTOM_PAGE_SIZE);
					FindForm().DialogResult = DialogResult.None;
					return;
				}
			}

			// In the indeterminate state neither the flag nor the margins are written. Otherwise
			// the four margins are saved whatever the checked state.
			if (checkBoxUseStandardMargins.CheckState != CheckState.Indeterminate)
			{
				base.PageSetup.Set(USE_STANDARD_MARGINS, checkBoxUseStandardMargins.Checked);
				if (!checkBoxUseStandardMargins.Checked)
				{
					base.PageSetup.Set(PAPER_MARGIN_TOP, textBoxTop.Data);
					base.PageSetup.Set(PAPER_MARGIN_BOTTOM, textBoxBottom.Data);
					base.PageSetup.Set(PAPER_MARGIN_LEFT, textBoxLeft.Data);
					base.PageSetup.Set(PAPER_MARGIN_RIGHT, textBoxRight.Data);
				}
				else
				{
					base.PageSetup.Set(PAPER_MARGIN_TOP, textBoxTop.Data);
					base.PageSetup.Set(PAPER_MARGIN_BOTTOM, textBoxBottom.Data);
					base.PageSetup.Set(PAPER_MARGIN_LEFT, textBoxLeft.Data);
					base.PageSetup.Set(PAPER_MARGIN_RIGHT, textBoxRight.Data);
				}
			}

			// Stays -1 when no radio is checked. If several are checked, the later test wins.
			drawingColor = -1;
			if (radioButtonAutomatic.Checked)
			{
				drawingColor = 1;
			}
			if (radioButtonColorGrayScale.Checked)
			{
				drawingColor = 2;
			}
			if (radioButtonBlackAndWhite.Checked)
			{
				drawingColor = 3;
			}
			base.PageSetup.Set(DRAWING_COLOR, drawingColor);

			// The scale is written as a decimal string, matching the decimal.Parse in
			// HandleSettings, and only when scale-to-fit is off and the checkbox is not
			// indeterminate.
			if (checkBoxScaleToFit.CheckState != CheckState.Indeterminate)
			{
				base.PageSetup.Set(USE_SCALE_TO_FIT, checkBoxScaleToFit.Checked);
				if (!checkBoxScaleToFit.Checked)
				{
					base.PageSetup.Set(DRAWING_SCALE, numericUpDownDrawingScale.Value.ToString());
				}
			}

			if (checkBoxPrintWindow.CheckState != CheckState.Indeterminate)
			{
				base.PageSetup.Set(USE_PRINT_WINDOW, checkBoxPrintWindow.Checked);
				if (!checkBoxPrintWindow.Checked)
				{
					base.PageSetup.Set(PRINT_WINDOW_SCALE, numericUpDownPartAssScale.Value.ToString());
				}
			}

			// Custom (2) stores the converted width and height; a media entry (1) stores its name
			// and orientation (1 portrait, 2 landscape); Default (0) stores nothing more.
			base.DataUpdater.UpdateEntry(PLOT_SIZE_TYPE, paperSelection);
			switch (paperSelection)
			{
				case 0:
					break;
				case 1:
					Media selectedMedia = (Media)comboBoxPaperSize.SelectedItem;
					base.PageSetup.Set(MEDIA_NAME, selectedMedia.MediaName);
					int orientation;
					if (radioButtonPortrait.Checked)
					{
						orientation = 1;
					}
					else
					{
						orientation = 2;
					}
					base.PageSetup.Set(PAGE_ORIENTATION, orientation);
					break;
				case 2:
					paperWidth = (double)textBoxWidth.Data * 39.370079;
					paperHeight = (double)textBoxHeight.Data * 39.370079;
					base.PageSetup.Set(PAPER_WIDTH, paperWidth);
					base.PageSetup.Set(PAPER_HEIGHT, paperHeight);
					break;
			}
			// Line weights are saved through DataUpdater, as raw values from the text boxes.
			base.DataUpdater.UpdateEntry(THIN_WEIGHT, textBoxThin.Data);
			base.DataUpdater.UpdateEntry(NORMAL_WEIGHT, textBoxNormal.Data);
			base.DataUpdater.UpdateEntry(THICK_WEIGHT, textBoxThick.Data);
			base.DataUpdater.UpdateEntry(THICK2_WEIGHT, textBoxThick2.Data);
			base.DataUpdater.UpdateEntry(THICK3_WEIGHT, textBoxThick3.Data);
			base.DataUpdater.UpdateEntry(THICK4_WEIGHT, textBoxThick4.Data);
			base.DataUpdater.UpdateEntry(THICK5_WEIGHT, textBoxThick5.Data);
			base.DataUpdater.UpdateEntry(THICK6_WEIGHT, textBoxThick6.Data);
		}

		/// <summary>
		/// Turns every child control on or off together, based on the setup source. No selection or
		/// no setup disables them, local enables them, and a global setup follows GlobalIsWritable.
		/// </summary>
		private void ProcessSettings()
		{
			bool enabled = false;
			if (comboBoxPageSetup.SelectedIndex != -1)
			{
				switch (comboBoxPageSetup.SelectedIndex)
				{
					case 0:
						enabled = false;
						break;
					case 1:
						enabled = true;
						break;
					default:
						enabled = base.GlobalIsWritable;
						break;
				}
			}
			foreach (Control control in Controls)
			{
				control.Enabled = enabled;
			}
			// The setup combo is re-enabled after the loop so the user can always switch sources.
			comboBoxPageSetup.Enabled = true;
			buttonManage.Enabled = base.GlobalIsWritable;
			// The finer enabling steps run only when the tab is editable; otherwise they would
			// switch single controls back on.
			if (!enabled)
			{
				return;
			}
			ProcessPaperMargins();
			ProcessPaperSize();
			ProcessScale();
		}

		/// <summary>
		/// Margin boxes are editable only when standard margins is off. CheckBox.Checked is also
		/// true in the indeterminate state, so a mixed state disables them too.
		/// </summary>
		private void ProcessPaperMargins()
		{
			bool enabled = !checkBoxUseStandardMargins.Checked;
			textBoxTop.Enabled = enabled;
			textBoxBottom.Enabled = enabled;
			textBoxLeft.Enabled = enabled;
			textBoxRight.Enabled = enabled;
		}

		/// <summary>
		/// Sets orientation and size controls from the paper size combo. With no selection (-1),
		/// nothing changes.
		/// </summary>
		private void ProcessPaperSize()
		{
			// Default forces landscape, locks orientation, and blanks and disables the size boxes.
			if (comboBoxPaperSize.SelectedIndex == 0)
			{
				radioButtonPortrait.Checked = false;
				radioButtonLandscape.Checked = true;
				radioButtonPortrait.Enabled = false;
				radioButtonLandscape.Enabled = false;
				textBoxWidth.Text = "";
				textBoxHeight.Text = "";
				textBoxWidth.Enabled = false;
				textBoxHeight.Enabled = false;
				return;
			}
			// Custom also forces landscape, but unlocks the size boxes and refills them from the
			// stored width and height.
			if (comboBoxPaperSize.SelectedIndex == 1)
			{
				radioButtonPortrait.Checked = false;
				radioButtonLandscape.Checked = true;
				radioButtonPortrait.Enabled = false;
				radioButtonLandscape.Enabled = false;
				textBoxWidth.Enabled = true;
				textBoxHeight.Enabled = true;
				textBoxWidth.Text = (base.PageSetup.GetDouble(PAPER_WIDTH) / 39.370079).ToString() + base.m_oPlugin.DefaultUnit();
				m_oPlugin.OnTextFormat(textBoxWidth);
				textBoxHeight.Text = (base.PageSetup.GetDouble(PAPER_HEIGHT) / 39.370079).ToString() + base.m_oPlugin.DefaultUnit();
				m_oPlugin.OnTextFormat(textBoxHeight);
				return;
			}
			// A media entry unlocks orientation and reads it from the stored record, not from the
			// current radios. Its fixed Width and Height are shown read-only, divided by
			// 39.370079.
			if (comboBoxPaperSize.SelectedIndex > 1)
			{
				radioButtonPortrait.Enabled = true;
				radioButtonLandscape.Enabled = true;
				int orientation = base.PageSetup.GetInt(PAGE_ORIENTATION);
				if (orientation == 2)
				{
					radioButtonLandscape.Checked = true;
				}
				else
				{
					radioButtonPortrait.Checked = true;
				}
				textBoxWidth.Text = (((Media)comboBoxPaperSize.SelectedItem).Width / 39.370079).ToString() + base.m_oPlugin.DefaultUnit();
				m_oPlugin.OnTextFormat(textBoxWidth);
				textBoxHeight.Text = (((Media)comboBoxPaperSize.SelectedItem).Height / 39.370079).ToString() + base.m_oPlugin.DefaultUnit();
				m_oPlugin.OnTextFormat(textBoxHeight);
				textBoxWidth.Enabled = false;
				textBoxHeight.Enabled = false;
			}
		}

		private void ProcessScale()
		{
			numericUpDownDrawingScale.Enabled = !checkBoxScaleToFit.Checked;
			numericUpDownPartAssScale.Enabled = !checkBoxPrintWindow.Checked;
		}

		/// <summary>
		/// Saves through the base OK handling, which is given the setup combo and SaveSettings as
		/// the callback.
		/// </summary>
		public override void OnOk(object sender, EventArgs e)
		{
			HandleOnOk(comboBoxPageSetup, delegate() { SaveSettings(); });
		}

		public override void OnCancel(object sender, EventArgs e)
		{
			HandleOnCancel();
		}

		private void groupBoxDrawings_Enter(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Passes text formatting straight to the base class.
		/// </summary>
		public override void OnTextFormat(object sender, EventArgs e)
		{
			base.OnTextFormat(sender, e);
		}

		private void comboBoxPaperSize_SelectedIndexChanged(object sender, EventArgs e)
		{
			ProcessPaperSize();
		}

		private void checkBoxUseStandardMargins_CheckedChanged(object sender, EventArgs e)
		{
			ProcessPaperMargins();
		}

		private void checkBoxScaleToFit_CheckedChanged(object sender, EventArgs e)
		{
			ProcessScale();
		}

		private void checkBoxPrintWindow_CheckedChanged(object sender, EventArgs e)
		{
			ProcessScale();
		}

		/// <summary>
		/// Ignores changes made by code while the flag is set. A user's change reloads all controls
		/// through the base selection handler.
		/// </summary>
		private void comboBoxPageSetup_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (m_bDisableCombBoxSelectEvent)
				return;
			HandlePageSetupSelection(comboBoxPageSetup, delegate() { HandleSettings(); });
		}

		/// <summary>
		/// Pressing Enter (character 13) reformats the text box right away instead of waiting for
		/// it to lose focus.
		/// </summary>
		void OnKeyPress_Handler(Object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == 13)
			{
				m_oPlugin.OnTextFormat(sender);
			}
		}

		/// <summary>
		/// Opens the management dialog for the active document. After OK, it reloads the setup list
		/// and tries to keep the same selection, matching items by their ToString text.
		/// </summary>
		private void buttonManage_Click(object sender, EventArgs e)
		{
			try
			{
				using (PageSetupManagementForm pageSetupManagementForm = new PageSetupManagementForm(m_oPlugin.GetActiveDoc()))
				if (pageSetupManagementForm.ShowDialog(this) == DialogResult.OK)
				{
					// The flag is on while the list reloads, so restoring the old selection does
					// not trigger a reload.
					this.m_bDisableCombBoxSelectEvent = true;
					string savedSelection = this.comboBoxPageSetup.SelectedItem != null ? this.comboBoxPageSetup.SelectedItem.ToString() : null;
					string savedDefault = base.PageSetup.DefaultPageSetup;
					LoadPageSetups();
					bool foundSelection = false;
					PageSetupListItem defaultFound = null;
					// The loop stops at the first match for the old selection. The default setup
					// is noted only if it appears before that match, and it is used only when no
					// match is found.
					foreach (PageSetupListItem item in comboBoxPageSetup.Items)
					{
						string setupName = item.ToString();
						if (setupName == savedSelection)
						{
							comboBoxPageSetup.SelectedItem = item;
							foundSelection = true;
							break;
						}
						else if (setupName == savedDefault)
						{
							defaultFound = item;
						}
					}
					// The flag is cleared before the fallback, so selecting the default or index 0
					// fires the combo handler and reloads the controls.
					this.m_bDisableCombBoxSelectEvent = false;
					if (!foundSelection)
					{
						if (defaultFound != null)
						{
							comboBoxPageSetup.SelectedItem = defaultFound;
						}
						else
						{
							comboBoxPageSetup.SelectedIndex = 0;
						}
					}
				}
			}
			catch (Exception err)
			{
				PushbuttonPub.log.Err("", "", err);
			}
		}

		/// <summary>
		/// Puts the default weights into the boxes only. Nothing is stored until the tab is saved.
		/// </summary>
		private void buttonResetLineWeights_Click(object sender, EventArgs e)
		{
			textBoxThin.Text = DEFAULT_THIN_WEIGHT.ToString() + base.m_oPlugin.DefaultUnit();
			m_oPlugin.OnTextFormat(textBoxThin);
			textBoxNormal.Text = DEFAULT_NORMAL_WEIGHT.ToString() + base.m_oPlugin.DefaultUnit();
			m_oPlugin.OnTextFormat(textBoxNormal);
			textBoxThick.Text = DEFAULT_THICK_WEIGHT.ToString() + base.m_oPlugin.DefaultUnit();
			m_oPlugin.OnTextFormat(textBoxThick);
			textBoxThick2.Text = DEFAULT_THICK2_WEIGHT.ToString() + base.m_oPlugin.DefaultUnit();
			m_oPlugin.OnTextFormat(textBoxThick2);
			textBoxThick3.Text = DEFAULT_THICK3_WEIGHT.ToString() + base.m_oPlugin.DefaultUnit();
			m_oPlugin.OnTextFormat(textBoxThick3);
			textBoxThick4.Text = DEFAULT_THICK4_WEIGHT.ToString() + base.m_oPlugin.DefaultUnit();
			m_oPlugin.OnTextFormat(textBoxThick4);
			textBoxThick5.Text = DEFAULT_THICK5_WEIGHT.ToString() + base.m_oPlugin.DefaultUnit();
			m_oPlugin.OnTextFormat(textBoxThick5);
			textBoxThick6.Text = DEFAULT_THICK6_WEIGHT.ToString() + base.m_oPlugin.DefaultUnit();
			m_oPlugin.OnTextFormat(textBoxThick6);
		}

		/// <summary>
		/// Runs the same save path as the OK button, with null sender and arguments.
		/// </summary>
		private void buttonSaveGlobal_Click(object sender, EventArgs e)
		{
			OnOk(null, null);
		}
	}
}
