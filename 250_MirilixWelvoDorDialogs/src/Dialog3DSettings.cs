/*
 * Edits a ThreeDSettings object through a WinForms dialog. Init copies its values into the
 * controls, buttonOK_Click builds a fresh ThreeDSettings from the controls, and SaveSettings
 * persists whichever object the dialog holds, so the expected order is Init, show the dialog, OK,
 * then SaveSettings. Page width and height are held in inches in m_fWidth and m_fHeight and shown
 * in inches or centimetres (factor 2.54) according to the application units. The page-size list,
 * the orientation radios and the two size boxes are kept in step by
 * comboBoxPageSize_SelectedIndexChanged, and m_bDisableUpdates silences the handlers while the
 * code itself rewrites controls. Combo-box indices map to enums through switch tables that Init
 * and the OK handler mirror.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.UI;
using Mirilix.Core.Utilities.UI.Framework;
using DradeZa;
using Mirilix.Plugin.Localization;
using Mirilix.Types.Core.Enums;

namespace Mirilix.WelvoDor.Dialogs 
{
	/// <summary>
	/// 3D Settings dialog.
	/// </summary>
	public class Dialog3DSettings : DialogWinForms
	{
		/// <summary>
		/// A page-size entry counts as ISO when its display text contains this marker, which turns
		/// on millimetre rounding in ProcessRoundPageSize.
		/// </summary>
		private const string ISO_INDICATOR = "ISO";

		#region Constructor/Destructor

		public Dialog3DSettings()
		{
			// InitializeComponent must run first because it creates the controls and fills the
			// combo boxes with placeholder items, which LocalizeTextContent then overwrites by
			// index.
			InitializeComponent();
			LocalizeTextContent();
			// The OK handler takes the background colour from the button's BackColor, not from
			// this callback.
			Mirilix.Core.Utilities.UI.DropDown.ColorDropDown.AttachButton(this.buttonBackgroundColor, false, true, false, OnButtonBackColor);
		}

		#region LocalizeTextContent

		private void LocalizeTextContent()
		{
			this.checkBoxExportAdv3DViews.Text = CoreLoc.Translated.CheckBoxExportAdv3DViews;
			this.checkBoxExportLinkedModels.Text = CoreLoc.Translated.CheckBoxExportLinkedModels;
			this.checkBoxExportPolyLines.Text = CoreLoc.Translated.CheckBoxExportPolyLines;
			this.checkBoxUseSectionBox.Text = CoreLoc.Translated.CheckBoxUseSectionBox;
			this.Text = CoreLoc.Translated.Text_Dialog3DSettings;
			this.checkBoxExportProperties.Text = CoreLoc.Translated.CheckBoxExportProperties;

			// Items are replaced by position, so each combo must already hold as many items as are
			// assigned here: six for views, twelve for lighting and fifteen for rendering modes.
			// An index past the end throws.
			this.comboBoxAddStandardViews.Items[0] = CoreLoc.Translated.StrNone;
			this.comboBoxAddStandardViews.Items[1] = CoreLoc.Translated.ComboBoxAddViewsItems1;
			this.comboBoxAddStandardViews.Items[2] = CoreLoc.Translated.ComboBoxAddViewsItems2;
			this.comboBoxAddStandardViews.Items[3] = CoreLoc.Translated.ComboBoxAddViewsItems3;
			this.comboBoxAddStandardViews.Items[4] = CoreLoc.Translated.ComboBoxAddViewsItems4;
			this.comboBoxAddStandardViews.Items[5] = CoreLoc.Translated.ComboBoxAddViewsItems5;

			// Item positions must match Lighting3DEnum's numeric values, because Init and
			// buttonOK_Click convert between index and enum by a direct cast.
			this.comboBoxDefaultLighting.Items[0] = CoreLoc.Translated.ComboBoxLightingItems;
			this.comboBoxDefaultLighting.Items[1] = CoreLoc.Translated.ComboBoxLightingItems1;
			this.comboBoxDefaultLighting.Items[2] = CoreLoc.Translated.ComboBoxLightingItems2;
			this.comboBoxDefaultLighting.Items[3] = CoreLoc.Translated.ToolBarButton6;
			this.comboBoxDefaultLighting.Items[4] = CoreLoc.Translated.ComboBoxLightingItems4;
			this.comboBoxDefaultLighting.Items[5] = CoreLoc.Translated.ComboBoxLightingItems5;
			this.comboBoxDefaultLighting.Items[6] = CoreLoc.Translated.ComboBoxLightingItems6;
			this.comboBoxDefaultLighting.Items[7] = CoreLoc.Translated.ComboBoxLightingItems7;
			this.comboBoxDefaultLighting.Items[8] = CoreLoc.Translated.ComboBoxLightingItems8;
			this.comboBoxDefaultLighting.Items[9] = CoreLoc.Translated.ComboBoxLightingItems9;
			this.comboBoxDefaultLighting.Items[10] = CoreLoc.Translated.ComboBoxLightingItems10;
			this.comboBoxDefaultLighting.Items[11] = CoreLoc.Translated.ComboBoxLightingItems11;

			// Item positions correspond to the RenderModeEnum switch tables in Init and
			// buttonOK_Click, so reordering items means changing both switches.
			this.comboBoxDefaultRenderingMode.Items[0] = CoreLoc.Translated.ComboBoxRenderingModeItems;
			this.comboBoxDefaultRenderingMode.Items[1] = CoreLoc.Translated.ComboBoxRenderingModeItems1;
			this.comboBoxDefaultRenderingMode.Items[2] = CoreLoc.Translated.ComboBoxRenderingModeItems2;
			this.comboBoxDefaultRenderingMode.Items[3] = CoreLoc.Translated.ComboBoxRenderingModeItems3;
			this.comboBoxDefaultRenderingMode.Items[4] = CoreLoc.Translated.ComboBoxRenderingModeItems4;
			this.comboBoxDefaultRenderingMode.Items[5] = CoreLoc.Translated.ComboBoxRenderingModeItems5;
			this.comboBoxDefaultRenderingMode.Items[6] = CoreLoc.Translated.ComboBoxRenderingModeItems6;
			this.comboBoxDefaultRenderingMode.Items[7] = CoreLoc.Translated.ComboBoxRenderingModeItems7;
			this.comboBoxDefaultRenderingMode.Items[8] = CoreLoc.Translated.ComboBoxRenderingModeItems8;
			this.comboBoxDefaultRenderingMode.Items[9] = CoreLoc.Translated.ComboBoxRenderingModeItems9;
			this.comboBoxDefaultRenderingMode.Items[10] = CoreLoc.Translated.ComboBoxRenderingModeItems10;
			this.comboBoxDefaultRenderingMode.Items[11] = CoreLoc.Translated.ComboBoxRenderingModeItems11;
			this.comboBoxDefaultRenderingMode.Items[12] = CoreLoc.Translated.ComboBoxRenderingModeItems12;
			this.comboBoxDefaultRenderingMode.Items[13] = CoreLoc.Translated.ComboBoxRenderingModeItems13;
			this.comboBoxDefaultRenderingMode.Items[14] = CoreLoc.Translated.ComboBoxRenderingModeItems14;

			this.groupBoxAdd3DContent.Text = CoreLoc.Translated.GroupBoxAdd3DContent;
			this.groupBoxViews.Text = CoreLoc.Translated.GroupBoxViewsAcad;
			this.labelAddViews.Text = CoreLoc.Translated.LabelAddViewsAcad;
			this.labelDefaultBackgroundColor.Text = CoreLoc.Translated.LabelDefaultBackgroundColorsAcad;
			this.labelDefaultLighting.Text = CoreLoc.Translated.LabelDefaultLighting;
			this.labelDefaultRenderingMode.Text = CoreLoc.Translated.LabelDefaultRenderingModeAcad;
			this.labelHeight.Text = CoreLoc.Translated.Height;
			this.labelPageSize.Text = CoreLoc.Translated.LabelPageSizeAcad;
			// This is a provisional unit label. Init replaces it with inches or centimetres
			// according to the application units.
			this.labelUnits.Text = CoreLoc.Translated.StrInches;
			this.labelWidth.Text = CoreLoc.Translated.Width;
			this.radioButtonLandscape.Text = CoreLoc.Translated.RadioButtonLandscapeAcad;
			this.radioButtonPortrait.Text = CoreLoc.Translated.RadioButtonPortraitAcad;
			this.buttonOK.Text = CoreLoc.Translated.StrOK;
			this.buttonCancel.Text = CoreLoc.Translated.StrCancelAmp;
		}

		#endregion

		#endregion

		#region Data Members

		#region Protected

		/// <summary>
		/// Holds the settings the dialog edits. Init replaces it with the caller's object, a
		/// successful OK replaces it with a newly built one, and SaveSettings persists it.
		/// </summary>
		protected ThreeDSettings m_oThreeDSettings = new ThreeDSettings();

		#endregion

		#region Private

		/// <summary>
		/// Application units read in Init, which decide whether the size boxes show inches or
		/// centimetres. Values other than English and Metric leave the box text and the unit label
		/// untouched.
		/// </summary>
		private Mirilix.Types.Core.Enums.UnitsEnu m_eCurrentUnits;

		/// <summary>
		/// The current culture's decimal separator. It is stripped from the end of a typed size
		/// before parsing, so "8." is read as "8".
		/// </summary>
		private string m_sSeparator;

		/// <summary>
		/// Re-entrancy guard: while it is true, the Leave handlers and the page-size handler do
		/// nothing. SetWidthText and SetHeightText always clear it on exit, so a caller that needs
		/// it set afterwards must set it again.
		/// </summary>
		private bool m_bDisableUpdates;

		/// <summary>
		/// Page width in inches, whatever units are shown. FormatWidthText only accepts typed
		/// values from 1 to 200 inches.
		/// </summary>
		private float m_fWidth;

		private float m_fHeight;

		/// <summary>
		/// The orientation that m_fWidth and m_fHeight currently describe. It is compared with the
		/// radio buttons to detect an orientation change and swap the two values.
		/// </summary>
		private bool m_bLandscape;

		private System.ComponentModel.IContainer components;

		#endregion

		#endregion

		#region Methods

		#region Public

		/// <summary>
		/// Init
		/// </summary>
		/// <param name="threeDSettings"></param>
		/// <returns></returns>
		public bool Init(ThreeDSettings threeDSettings)
		{
			// Holds the caller's object by reference, so if OK never succeeds, SaveSettings saves
			// this same object.
			m_oThreeDSettings = threeDSettings;

			this.m_eCurrentUnits = APreferences.Keg.ApplicationUnits;
			this.m_sSeparator = System.Windows.Forms.Application.CurrentCulture.NumberFormat.NumberDecimalSeparator;

			switch (this.m_eCurrentUnits)
			{
				case UnitsEnu.English:
					this.labelUnits.Text = CoreLoc.Translated.StrInches;
					break;

				case UnitsEnu.Metric:
					this.labelUnits.Text = CoreLoc.Translated.StrCM;
					break;
			}

			int nIndex = 0;
			// Unknown view types fall back to index 0, the same position as Front_Orthoginal.
			switch (threeDSettings.View3DAddType)
			{
				case View3DAddType.Front_Orthoginal:
					nIndex = 0;
					break;
				case View3DAddType.LTFI_Orthoginal:
					nIndex = 1;
					break;
				case View3DAddType.LTFI_Perspective:
					nIndex = 2;
					break;
				case View3DAddType.LTF_Orthoginal_I_Perspective:
					nIndex = 3;
					break;
				case View3DAddType.LTF_Perspective_I_Orthoginal:
					nIndex = 4;
					break;
				case View3DAddType.LTFRBB_Orthoginal:
					nIndex = 5;
					break;
				default:
					nIndex = 0;
					break;
			}
			this.comboBoxAddStandardViews.SelectedIndex = nIndex;
			this.buttonBackgroundColor.BackColor = threeDSettings.Background;
			// The lighting enum value is used directly as the list index; for example, value 3
			// selects the fourth item.
			this.comboBoxDefaultLighting.SelectedIndex = (Byte)threeDSettings.Lighting;

			nIndex = 0;
			switch (threeDSettings.RenderMode)
			{
				case RenderModeEnum.Solid:
					nIndex = 0;
					break;
				case RenderModeEnum.Transparent:
					nIndex = 1;
					break;
				case RenderModeEnum.SolidWireframe:
					nIndex = 2;
					break;
				case RenderModeEnum.SolidOutline:
					nIndex = 3;
					break;
				case RenderModeEnum.Illustration:
					nIndex = 4;
					break;
				case RenderModeEnum.ShadedIllustration:
					nIndex = 5;
					break;
				case RenderModeEnum.BoundingBox:
					nIndex = 6;
					break;
				case RenderModeEnum.TransparentBoundingBox:
					nIndex = 7;
					break;
				case RenderModeEnum.TransparentBoundingBoxOutline:
					nIndex = 8;
					break;
				case RenderModeEnum.Wireframe:
					nIndex = 9;
					break;
				case RenderModeEnum.ShadedWireframe:
					nIndex = 10;
					break;
				case RenderModeEnum.TransparentWireframe:
					nIndex = 11;
					break;
				case RenderModeEnum.HiddenWireframe:
					nIndex = 12;
					break;
				case RenderModeEnum.Vertices:
					nIndex = 13;
					break;
				case RenderModeEnum.ShadedVertices:
					nIndex = 14;
					break;
				// Unrecognised render modes show as the first item, Solid.
				default:
					nIndex = 0;
					break;
			}

			this.comboBoxDefaultRenderingMode.SelectedIndex = nIndex;

			// Suppresses the page-size and Leave handlers while the controls are loaded. Setting
			// the radios here would otherwise run the page-size handler through
			// radioButtonPortrait_CheckedChanged.
			this.m_bDisableUpdates = true;
			this.m_bLandscape = threeDSettings.Landscape;
			this.radioButtonLandscape.Checked = threeDSettings.Landscape;
			this.radioButtonPortrait.Checked = !threeDSettings.Landscape;
			this.checkBoxUseSectionBox.Checked = threeDSettings.UseSectionBox;
			this.checkBoxExportPolyLines.Checked = threeDSettings.ExportPolyLines;
			this.checkBoxExportProperties.Checked = threeDSettings.ExportProperties;
			this.checkBoxExportAdv3DViews.Checked = threeDSettings.AddAdvanced3DViews;
			this.checkBoxExportLinkedModels.Checked = threeDSettings.ExportLinkedModels;

			this.m_fWidth = threeDSettings.Width;
			this.m_fHeight = threeDSettings.Height;
			// Raw values are written first and then rewritten in display units by SetWidthText and
			// SetHeightText; for example, a stored width of 10 shows as 25.4 under Metric.
			this.textBoxWidth.Text = threeDSettings.Width.ToString();
			this.textBoxHeight.Text = threeDSettings.Height.ToString();
			this.SetWidthText();
			this.SetHeightText();
			// SetHeightText has just cleared the guard, so it is set again to stop
			// RefreshComboBox's list rebuild from running the page-size handler.
			this.m_bDisableUpdates = true;

			this.RefreshComboBox();

			// Cleared before the matching page size is selected, so that selection runs the
			// page-size handler whenever it changes the index, updating box states and sizes.
			this.m_bDisableUpdates = false;

			int nItemIdx = 0;
			// Finds the first list entry within 0.1 inch of the stored size in either orientation;
			// for example, a stored 11 x 8.5 matches an 8.5 x 11 entry on the swapped test. With
			// no match, the selection left by RefreshComboBox stays.
			foreach (PageSizeItem ps in this.comboBoxPageSize.Items)
			{
				float wd = Math.Abs(ps.Width - threeDSettings.Width);
				float ht = Math.Abs(ps.Height - threeDSettings.Height);

				if (wd < 0.1 && ht < 0.1)
				{
					this.comboBoxPageSize.SelectedIndex = nItemIdx;
					break;
				}
				
				wd = Math.Abs(ps.Width - threeDSettings.Height);
				ht = Math.Abs(ps.Height - threeDSettings.Width);
				if (wd < 0.1 && ht < 0.1)
				{
					this.comboBoxPageSize.SelectedIndex = nItemIdx;
					break;
				}

				nItemIdx++;
			}

			return true;
		}

		/// <summary>
		/// Refresh the Page-Size combobox
		/// </summary>
		private void RefreshComboBox()
		{
			PrinterSettings prnSettings = new PrinterSettings();
			// Paper sizes are read from the printer whose name the brand supplies.
			prnSettings.PrinterName = UtilitiesFactory.Worker.GetBrand().PrinterName;

			// Load Default Template, x by x and angle
			string sTemplateName = APreferences.Keg.DefaultTemplateName;

			// Add a Custom field
			this.comboBoxPageSize.Items.Clear();
			// Index 0 is always the custom entry, sized from the default page preferences. The
			// page-size handler treats index 0 as the only entry whose size can be typed.
			this.comboBoxPageSize.Items.Add(new PageSizeItem("<" + CoreLoc.Translated.STR_CUSTOM + ">", APreferences.Keg.DefaultPageWidth, APreferences.Keg.DefaultPageHeight));

			System.Collections.Generic.List<PageSizeItem> al = new System.Collections.Generic.List<PageSizeItem>();
			foreach (System.Drawing.Printing.PaperSize pz in prnSettings.PaperSizes)
			{
				al.Add(new PageSizeItem(pz));
			}

			// Sorts only the printer sizes with PageSizeItem's default comparison, so the custom
			// entry stays first.
			al.Sort();

			for (int i = 0; i < al.Count; i++)
			{
				PageSizeItem item = al[i];
				this.comboBoxPageSize.Items.Add(item);
			}

			// Starts on the custom entry. When a default template name is set, assigning Text to
			// the drop-down list picks the entry whose text equals it.
			this.comboBoxPageSize.SelectedIndex = 0;

			if (!string.IsNullOrEmpty(sTemplateName))
			{
				// Default Template
				this.comboBoxPageSize.Text = sTemplateName;
			}
		}

		#endregion

		#region Protected
		/// <summary>
		/// When the width box loses focus, validate the entry and lock it into place. Pressing 
		/// enter will move the focus from the height box.
		/// </summary>
		/// <param name="sender">Unused</param>
		/// <param name="e">Unused</param>
		private void textBoxWidth_Leave(object sender, EventArgs e)
		{
			// Ignored while the code itself is rewriting controls.
			if (!this.m_bDisableUpdates)
			{
				FormatWidthText();
			}
		}

		/// <summary>
		/// When enter is typed in the box.
		/// </summary>
		/// <param name="pTextBox">Unused</param>
		private void textBoxWidth_OnEnterKey(TextBoxEnterKey pTextBox)
		{
			// Pressing Enter validates at once, without waiting for the box to lose focus, and
			// unlike Leave it ignores the guard.
			FormatWidthText();
		}

		/// <summary>
		/// Parses the width box in the current culture, converts centimetres to inches, and keeps
		/// the result only if it lies between 1 and 200 inches. When the box is empty, parsing
		/// throws or the value is out of range, m_fWidth is unchanged, and SetWidthText rewrites
		/// the box so the entry reverts. For example, Metric "30" becomes 11.81 in and is kept,
		/// while "600" (236 in) is rejected.
		/// </summary>
		private void FormatWidthText()
		{
			if (this.textBoxWidth.Text.EndsWith(m_sSeparator))
				this.textBoxWidth.Text = this.textBoxWidth.Text.Substring(0, this.textBoxWidth.Text.Length - m_sSeparator.Length);

			float fWidth = m_fWidth;

			try
			{
				if (this.textBoxWidth.Text.Length > 0)
				{
					fWidth = float.Parse(this.textBoxWidth.Text);

					if (this.m_eCurrentUnits == UnitsEnu.Metric)
						fWidth = fWidth / 2.54f; // convert to inches

					// The bound is in inches in both unit systems, so Metric accepts 2.54 to 508
					// cm.
					if (fWidth <= 200.0F && fWidth >= 1)
						m_fWidth = fWidth;
				}
			}
			catch
			{
			}

			this.SetWidthText();
		}

		/// <summary>
		/// Writes m_fWidth to the box in display units while holding the guard; for example, 8.5 in
		/// shows as 21.59 under Metric.
		/// </summary>
		private void SetWidthText()
		{
			this.m_bDisableUpdates = true;

			switch (this.m_eCurrentUnits)
			{
				case UnitsEnu.English:
					this.textBoxWidth.Text = m_fWidth.ToString();
					break;

				case UnitsEnu.Metric:
					this.textBoxWidth.Text = (m_fWidth * 2.54f).ToString();
					break;
			}

			this.m_bDisableUpdates = false;
		}

		/// <summary>
		/// Follows the same flow as the width box: validate on leaving unless the guard is set.
		/// </summary>
		private void textBoxHeight_Leave(object sender, EventArgs e)
		{
			if (!this.m_bDisableUpdates)
			{
				FormatHeightText();
			}
		}

		private void textBoxHeight_OnEnterKey(TextBoxEnterKey pTextBox)
		{
			FormatHeightText();
		}

		/// <summary>
		/// Height counterpart of FormatWidthText, with the same 1 to 200 inch range, separator
		/// stripping and revert on invalid input.
		/// </summary>
		private void FormatHeightText()
		{
			if (this.textBoxHeight.Text.EndsWith(m_sSeparator))
				this.textBoxHeight.Text = this.textBoxHeight.Text.Substring(0, this.textBoxHeight.Text.Length - m_sSeparator.Length);

			float fHeight = this.m_fHeight;

			try
			{
				if (this.textBoxHeight.Text.Length > 0)
				{
					fHeight = float.Parse(this.textBoxHeight.Text);

					if (this.m_eCurrentUnits == UnitsEnu.Metric)
						fHeight = fHeight / 2.54f; // convert to inches

					if (fHeight <= 200.0F && fHeight >= 1)
						m_fHeight = fHeight;
				}
			}
			catch
			{
			}

			this.SetHeightText();
		}

		/// <summary>
		/// Height counterpart of SetWidthText, which also clears the guard on exit.
		/// </summary>
		private void SetHeightText()
		{
			this.m_bDisableUpdates = true;

			switch (this.m_eCurrentUnits)
			{
				case UnitsEnu.English:
					this.textBoxHeight.Text = m_fHeight.ToString();
					break;

				case UnitsEnu.Metric:
					this.textBoxHeight.Text = (m_fHeight * 2.54f).ToString();
					break;
			}

			this.m_bDisableUpdates = false;
		}

		/// <summary>
		/// Runs both for a new page-size selection and, through radioButtonPortrait_CheckedChanged,
		/// for an orientation change. It recomputes m_fWidth and m_fHeight in inches from either
		/// the typed custom size or the selected list entry.
		/// </summary>
		private void comboBoxPageSize_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!this.m_bDisableUpdates)
			{
				this.m_bDisableUpdates = true;

				// Only the custom entry lets the user type a size. The enabled state set here also
				// decides below whether the typed values or the entry's own size are used.
				if (this.comboBoxPageSize.SelectedIndex == 0) // Custom
				{
					this.textBoxHeight.Enabled = true;
					this.textBoxWidth.Enabled = true;
				}
				else
				{
					this.textBoxHeight.Enabled = false;
					this.textBoxWidth.Enabled = false;
				}

				PageSizeItem item = this.comboBoxPageSize.SelectedItem as PageSizeItem;

				// LT-12814: Don't allow Landscape/Portrait changes for Template page-sizes
				this.radioButtonLandscape.Enabled = !item.IsTemplate;
				this.radioButtonPortrait.Enabled = !item.IsTemplate;

				// ISO is detected from the entry's display text, not from its dimensions.
				bool bIso = item.ToString().Contains(ISO_INDICATOR);

				if (this.radioButtonPortrait.Checked)
				{
					if (this.textBoxWidth.Enabled && !string.IsNullOrEmpty(this.textBoxWidth.Text))
					{
						// The boxes still show the previous orientation. When that was landscape
						// the values swap; for example, boxes showing 11 wide and 8.5 high give
						// width 8.5 and height 11 for portrait. A box that fails to parse gives 0.
						if (this.m_bLandscape)
						{
							float.TryParse(this.textBoxHeight.Text, out this.m_fWidth);
							float.TryParse(this.textBoxWidth.Text, out this.m_fHeight);
						}
						else
						{
							float.TryParse(this.textBoxHeight.Text, out this.m_fHeight);
							float.TryParse(this.textBoxWidth.Text, out this.m_fWidth);
						}

						// Typed values are in display units, so Metric input is converted back to
						// inches before SetWidthText shows it again.
						if (this.m_eCurrentUnits == UnitsEnu.Metric)
						{
							this.m_fWidth = this.m_fWidth / 2.54f;
							this.m_fHeight = this.m_fHeight / 2.54f;
						}
					}
					else
					{
						// Portrait uses the entry's size as stored.
						this.m_fHeight = item.Height;
						this.m_fWidth = item.Width;
						 
						this.ProcessRoundPageSize(bIso);
					}

					this.m_bLandscape = false;
				}
				else
				{
					if (this.textBoxWidth.Enabled && !string.IsNullOrEmpty(this.textBoxWidth.Text))
					{
						// Swaps when the previous orientation was portrait, mirroring the portrait
						// branch.
						if (!this.m_bLandscape)
						{
							float.TryParse(this.textBoxHeight.Text, out this.m_fWidth);
							float.TryParse(this.textBoxWidth.Text, out this.m_fHeight);
						}
						else
						{
							float.TryParse(this.textBoxHeight.Text, out this.m_fHeight);
							float.TryParse(this.textBoxWidth.Text, out this.m_fWidth);
						}

						if (this.m_eCurrentUnits == UnitsEnu.Metric)
						{
							this.m_fWidth = this.m_fWidth / 2.54f;
							this.m_fHeight = this.m_fHeight / 2.54f;
						}
					}
					else
					{
						// Landscape swaps the entry's width and height; for example, an 8.5 x 11
						// entry becomes 11 wide and 8.5 high.
						this.m_fHeight = item.Width;
						this.m_fWidth = item.Height;

						this.ProcessRoundPageSize(bIso);
					}

					this.m_bLandscape = true;
				}

				// Both boxes are rewritten from the new inch values in display units.
				this.SetWidthText();
				this.SetHeightText();

				this.m_bDisableUpdates = false;
			}
		}

		/// <summary>
		/// Sets the width and height to metric fixed point get the right metric sizes
		/// </summary>
		/// <param name="pIsIso"></param>
		private void ProcessRoundPageSize(bool pIsIso)
		{
			// Round it off?
			if (pIsIso)
			{
				// Rounds each dimension to a whole number of millimetres so ISO sizes show exact
				// metric values. For example, 8.27 in x 25.4 = 210.06 mm rounds to 210, giving 210
				// / 25.4 = 8.2677 in. Non-ISO sizes are left as they are.
				int nScaledValue = (int)System.Math.Round(m_fWidth * 25.4f);
				m_fWidth = nScaledValue / 25.4f;

				nScaledValue = (int)System.Math.Round(m_fHeight * 25.4f);
				m_fHeight = nScaledValue / 25.4f;
			}
		}

		/// <summary>
		/// The OK handler reads buttonBackgroundColor.BackColor, so this callback stores nothing.
		/// </summary>
		private void OnButtonBackColor(System.Drawing.Color pColor)
		{
			//updated through modeless dlg
		}

		private void radioButtonPortrait_CheckedChanged(object sender, EventArgs e)
		{
			// Both radios share one container, so checking either one also changes the portrait
			// button's state, and this single handler covers both directions.
			this.comboBoxPageSize_SelectedIndexChanged(sender, e);
		}
		
		/// <summary>
		/// On press OK
		/// </summary>
		/// <param name="sender">Unused</param>
		/// <param name="e">Unused</param>
		private void buttonOK_Click(object sender, EventArgs e)
		{
			// The event is tracked before validation, so it is recorded even when the dialog stays
			// open.
			UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.WelvoDor, "Save3DSettings");

			try
			{
				//please enter a value within limits
				if (string.IsNullOrEmpty(textBoxWidth.Text) || string.IsNullOrEmpty(textBoxHeight.Text))
				{
					// Resetting the result to None keeps the dialog open so the user can fill in
					// the missing size.
					this.DialogResult = DialogResult.None;
					return;
				}

				// Sizes come from the box text, not from m_fWidth and m_fHeight, and are parsed in
				// the current culture. Text that does not parse throws, and the outer catch
				// swallows it without building new settings.
				float fWidth = float.Parse(this.textBoxWidth.Text);
				float fHeight = float.Parse(this.textBoxHeight.Text);

				if (this.m_eCurrentUnits == UnitsEnu.Metric)
				{
					fWidth = fWidth / 2.54f;
					fHeight = fHeight / 2.54f;
				}

				object selectItem = this.comboBoxPageSize.SelectedItem;

				bool bValidSettings = false;
			   
				try
				{
					// Unmatched indices, including -1 when nothing is selected, leave Solid. The
					// cases mirror Init's render-mode switch.
					RenderModeEnum eRenderMode = RenderModeEnum.Solid;
					switch (this.comboBoxDefaultRenderingMode.SelectedIndex)
					{
						case 0:
							eRenderMode = RenderModeEnum.Solid;
							break;
						case 1:
							eRenderMode = RenderModeEnum.Transparent;
							break;
						case 2:
							eRenderMode = RenderModeEnum.SolidWireframe;
							break;
						case 3:
							eRenderMode = RenderModeEnum.SolidOutline;
							break;
						case 4:
							eRenderMode = RenderModeEnum.Illustration;
							break;
						case 5:
							eRenderMode = RenderModeEnum.ShadedIllustration;
							break;
						case 6:
							eRenderMode = RenderModeEnum.BoundingBox;
							break;
						case 7:
							eRenderMode = RenderModeEnum.TransparentBoundingBox;
							break;
						case 8:
							eRenderMode = RenderModeEnum.TransparentBoundingBoxOutline;
							break;
						case 9:
							eRenderMode = RenderModeEnum.Wireframe;
							break;
						case 10:
							eRenderMode = RenderModeEnum.ShadedWireframe;
							break;
						case 11:
							eRenderMode = RenderModeEnum.TransparentWireframe;
							break;
						case 12:
							eRenderMode = RenderModeEnum.HiddenWireframe;
							break;
						case 13:
							eRenderMode = RenderModeEnum.Vertices;
							break;
						case 14:
							eRenderMode = RenderModeEnum.ShadedVertices;
							break;
					}

					// Index 0 gives Front_Orthoginal, matching Init's reverse mapping. None
					// remains only when no case matches.
					View3DAddType eAddType = View3DAddType.None;
					// AddFileViews is set to true for every result of this dialog.
					bool bAddFileViews = true;
					switch (this.comboBoxAddStandardViews.SelectedIndex)
					{
						case 0:
							{
								eAddType = View3DAddType.Front_Orthoginal;
								break;
							}
						case 1:
							{
								eAddType = View3DAddType.LTFI_Orthoginal;
								break;
							}
						case 2:
							{
								eAddType = View3DAddType.LTFI_Perspective;
								break;
							}
						case 3:
							{
								eAddType = View3DAddType.LTF_Orthoginal_I_Perspective;
								break;
							}
						case 4:
							{
								eAddType = View3DAddType.LTF_Perspective_I_Orthoginal;
								break;
							}
						case 5:
							{
								eAddType = View3DAddType.LTFRBB_Orthoginal;
								break;
							}
					}

					// Set just before the new settings are built. The finally block below turns
					// the result into Cancel only when an exception escapes before this line.
					bValidSettings = true;
					// Builds a new object, so the object passed to Init is not modified.
					this.m_oThreeDSettings = new ThreeDSettings()
					{
						Width = fWidth,
						Height = fHeight,
						RenderMode = eRenderMode,
						AddFileViews = bAddFileViews,
						View3DAddType = eAddType,
						Background = this.buttonBackgroundColor.BackColor,
						Lighting = (Lighting3DEnum)(byte)this.comboBoxDefaultLighting.SelectedIndex,
						Landscape = this.radioButtonLandscape.Checked,
						UseSectionBox = this.checkBoxUseSectionBox.Checked,
						ExportPolyLines = this.checkBoxExportPolyLines.Checked,
						ExportProperties = this.checkBoxExportProperties.Checked,
						AddAdvanced3DViews = this.checkBoxExportAdv3DViews.Checked,
						ExportLinkedModels = this.checkBoxExportLinkedModels.Checked,
					};
				}
				finally
				{
					// Make sure this is always reset!
					if (!bValidSettings)
						this.DialogResult = DialogResult.Cancel;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Save the settings in the system
		/// </summary>
		public void SaveSettings()
		{
			// Persists whichever object the dialog holds: the one built by OK, or the one given to
			// Init if OK never succeeded.
			this.m_oThreeDSettings.Save();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// Designer components are released only on explicit disposal, after which the base
			// class is called.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region InitializeComponent

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(Dialog3DSettings));
			this.groupBoxAdd3DContent = new GroupBox();
			this.checkBoxExportLinkedModels = new System.Windows.Forms.CheckBox();
			this.checkBoxExportProperties = new System.Windows.Forms.CheckBox();
			this.checkBoxExportAdv3DViews = new System.Windows.Forms.CheckBox();
			this.checkBoxExportPolyLines = new System.Windows.Forms.CheckBox();
			this.checkBoxUseSectionBox = new System.Windows.Forms.CheckBox();
			this.labelAddViews = new System.Windows.Forms.Label();
			this.labelUnits = new System.Windows.Forms.Label();
			this.radioButtonLandscape = new System.Windows.Forms.RadioButton();
			this.radioButtonPortrait = new System.Windows.Forms.RadioButton();
			this.comboBoxPageSize = new System.Windows.Forms.ComboBox();
			this.textBoxHeight = new TextBoxEnterKey();
			this.textBoxWidth = new TextBoxEnterKey();
			this.labelHeight = new Label();
			this.labelWidth = new Label();
			this.comboBoxAddStandardViews = new System.Windows.Forms.ComboBox();
			this.labelPageSize = new System.Windows.Forms.Label();
			this.groupBoxViews = new System.Windows.Forms.GroupBox();
			this.comboBoxDefaultRenderingMode = new System.Windows.Forms.ComboBox();
			this.labelDefaultRenderingMode = new System.Windows.Forms.Label();
			this.comboBoxDefaultLighting = new System.Windows.Forms.ComboBox();
			this.labelDefaultLighting = new System.Windows.Forms.Label();
			this.buttonBackgroundColor = new System.Windows.Forms.Button();
			this.labelDefaultBackgroundColor = new System.Windows.Forms.Label();
			this.groupBoxAdd3DContent.SuspendLayout();
			this.groupBoxViews.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			// 
			// groupBoxAdd3DContent
			// 
			resources.ApplyResources(this.groupBoxAdd3DContent, "groupBoxAdd3DContent");
			this.groupBoxAdd3DContent.Controls.Add(this.checkBoxExportLinkedModels);
			this.groupBoxAdd3DContent.Controls.Add(this.checkBoxExportProperties);
			this.groupBoxAdd3DContent.Controls.Add(this.checkBoxExportAdv3DViews);
			this.groupBoxAdd3DContent.Controls.Add(this.checkBoxExportPolyLines);
			this.groupBoxAdd3DContent.Controls.Add(this.checkBoxUseSectionBox);
			this.groupBoxAdd3DContent.Controls.Add(this.labelAddViews);
			this.groupBoxAdd3DContent.Controls.Add(this.labelUnits);
			this.groupBoxAdd3DContent.Controls.Add(this.radioButtonLandscape);
			this.groupBoxAdd3DContent.Controls.Add(this.radioButtonPortrait);
			this.groupBoxAdd3DContent.Controls.Add(this.comboBoxPageSize);
			this.groupBoxAdd3DContent.Controls.Add(this.textBoxHeight);
			this.groupBoxAdd3DContent.Controls.Add(this.textBoxWidth);
			this.groupBoxAdd3DContent.Controls.Add(this.labelHeight);
			this.groupBoxAdd3DContent.Controls.Add(this.labelWidth);
			this.groupBoxAdd3DContent.Controls.Add(this.comboBoxAddStandardViews);
			this.groupBoxAdd3DContent.Controls.Add(this.labelPageSize);
			this.groupBoxAdd3DContent.Name = "groupBoxAdd3DContent";
			this.groupBoxAdd3DContent.TabStop = false;
			// 
			// checkBoxExportLinkedModels
			// 
			resources.ApplyResources(this.checkBoxExportLinkedModels, "checkBoxExportLinkedModels");
			this.checkBoxExportLinkedModels.Checked = true;
			this.checkBoxExportLinkedModels.CheckState = CheckState.Checked;
			this.checkBoxExportLinkedModels.Name = "checkBoxExportLinkedModels";
			this.checkBoxExportLinkedModels.UseVisualStyleBackColor = true;
			// 
			// checkBoxExportProperties
			// 
			resources.ApplyResources(this.checkBoxExportProperties, "checkBoxExportProperties");
			this.checkBoxExportProperties.Checked = true;
			this.checkBoxExportProperties.CheckState = CheckState.Checked;
			this.checkBoxExportProperties.Name = "checkBoxExportProperties";
			this.checkBoxExportProperties.UseVisualStyleBackColor = true;
			// 
			// checkBoxExportAdv3DViews
			// 
			resources.ApplyResources(this.checkBoxExportAdv3DViews, "checkBoxExportAdv3DViews");
			this.checkBoxExportAdv3DViews.Checked = false;
			this.checkBoxExportAdv3DViews.CheckState = CheckState.Checked;
			this.checkBoxExportAdv3DViews.Name = "checkBoxExportAdv3DViews";
			this.checkBoxExportAdv3DViews.UseVisualStyleBackColor = true;
			// 
			// checkBoxExportPolyLines
			// 
			resources.ApplyResources(this.checkBoxExportPolyLines, "checkBoxExportPolyLines");
			this.checkBoxExportPolyLines.Checked = true;
			this.checkBoxExportPolyLines.CheckState = CheckState.Checked;
			this.checkBoxExportPolyLines.Name = "checkBoxExportPolyLines";
			this.checkBoxExportPolyLines.UseVisualStyleBackColor = true;
			// 
			// checkBoxUseSectionBox
			// 
			resources.ApplyResources(this.checkBoxUseSectionBox, "checkBoxUseSectionBox");
			this.checkBoxUseSectionBox.Checked = true;
			this.checkBoxUseSectionBox.CheckState = CheckState.Checked;
			this.checkBoxUseSectionBox.Name = "checkBoxUseSectionBox";
			this.checkBoxUseSectionBox.UseVisualStyleBackColor = true;
			// 
			// labelAddViews
			// 
			resources.ApplyResources(this.labelAddViews, "labelAddViews");
			this.labelAddViews.Name = "labelAddViews";
			// 
			// labelUnits
			// 
			resources.ApplyResources(this.labelUnits, "labelUnits");
			this.labelUnits.Name = "labelUnits";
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
			this.radioButtonPortrait.Name = "radioButtonPortrait";
			this.radioButtonPortrait.TabStop = true;
			this.radioButtonPortrait.UseVisualStyleBackColor = true;
			this.radioButtonPortrait.CheckedChanged += new System.EventHandler(this.radioButtonPortrait_CheckedChanged);
			// 
			// comboBoxPageSize
			// 
			this.comboBoxPageSize.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxPageSize.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxPageSize, "comboBoxPageSize");
			this.comboBoxPageSize.Name = "comboBoxPageSize";
			this.comboBoxPageSize.SelectedIndexChanged += new System.EventHandler(this.comboBoxPageSize_SelectedIndexChanged);
			// 
			// textBoxHeight
			// 
			resources.ApplyResources(this.textBoxHeight, "textBoxHeight");
			this.textBoxHeight.Name = "textBoxHeight";
			this.textBoxHeight.OnEnterKey += new TextBoxEnterKey.EnterKeyHandler(this.textBoxHeight_OnEnterKey);
			this.textBoxHeight.Leave += new System.EventHandler(this.textBoxHeight_Leave);
			// 
			// textBoxWidth
			// 
			resources.ApplyResources(this.textBoxWidth, "textBoxWidth");
			this.textBoxWidth.Name = "textBoxWidth";
			this.textBoxWidth.OnEnterKey += new TextBoxEnterKey.EnterKeyHandler(this.textBoxWidth_OnEnterKey);
			this.textBoxWidth.Leave += new System.EventHandler(this.textBoxWidth_Leave);
			// 
			// labelHeight
			// 
			resources.ApplyResources(this.labelHeight, "labelHeight");
			this.labelHeight.Name = "labelHeight";
			// 
			// labelWidth
			// 
			resources.ApplyResources(this.labelWidth, "labelWidth");
			this.labelWidth.Name = "labelWidth";
			// 
			// comboBoxAddStandardViews
			// 
			this.comboBoxAddStandardViews.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxAddStandardViews.FormattingEnabled = true;
			this.comboBoxAddStandardViews.Items.AddRange(new object[] {
            "comboBoxAddStandardViews.Items",
            "comboBoxAddStandardViews.Items1",
            "comboBoxAddStandardViews.Items2",
            "comboBoxAddStandardViews.Items3",
            "comboBoxAddStandardViews.Items4",
            "comboBoxAddStandardViews.Items5"});
			resources.ApplyResources(this.comboBoxAddStandardViews, "comboBoxAddStandardViews");
			this.comboBoxAddStandardViews.Name = "comboBoxAddStandardViews";
			// 
			// labelPageSize
			// 
			resources.ApplyResources(this.labelPageSize, "labelPageSize");
			this.labelPageSize.Name = "labelPageSize";
			// 
			// groupBoxViews
			// 
			resources.ApplyResources(this.groupBoxViews, "groupBoxViews");
			this.groupBoxViews.Controls.Add(this.comboBoxDefaultRenderingMode);
			this.groupBoxViews.Controls.Add(this.labelDefaultRenderingMode);
			this.groupBoxViews.Controls.Add(this.comboBoxDefaultLighting);
			this.groupBoxViews.Controls.Add(this.labelDefaultLighting);
			this.groupBoxViews.Controls.Add(this.buttonBackgroundColor);
			this.groupBoxViews.Controls.Add(this.labelDefaultBackgroundColor);
			this.groupBoxViews.Name = "groupBoxViews";
			this.groupBoxViews.TabStop = false;
			// 
			// comboBoxDefaultRenderingMode
			// 
			this.comboBoxDefaultRenderingMode.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxDefaultRenderingMode.DropDownWidth = 220;
			this.comboBoxDefaultRenderingMode.FormattingEnabled = true;
			this.comboBoxDefaultRenderingMode.Items.AddRange(new object[] {
            "comboBoxDefaultRenderingMode.Items",
            "comboBoxDefaultRenderingMode.Items1",
            "comboBoxDefaultRenderingMode.Items2",
            "comboBoxDefaultRenderingMode.Items3",
            "comboBoxDefaultRenderingMode.Items4",
            "comboBoxDefaultRenderingMode.Items5",
            "comboBoxDefaultRenderingMode.Items6",
            "comboBoxDefaultRenderingMode.Items7",
            "comboBoxDefaultRenderingMode.Items8",
            "comboBoxDefaultRenderingMode.Items9",
            "comboBoxDefaultRenderingMode.Items10",
            "comboBoxDefaultRenderingMode.Items11",
            "comboBoxDefaultRenderingMode.Items12",
            "comboBoxDefaultRenderingMode.Items13",
            "comboBoxDefaultRenderingMode.Items14"});
			resources.ApplyResources(this.comboBoxDefaultRenderingMode, "comboBoxDefaultRenderingMode");
			this.comboBoxDefaultRenderingMode.Name = "comboBoxDefaultRenderingMode";
			// 
			// labelDefaultRenderingMode
			// 
			resources.ApplyResources(this.labelDefaultRenderingMode, "labelDefaultRenderingMode");
			this.labelDefaultRenderingMode.Name = "labelDefaultRenderingMode";
			// 
			// comboBoxDefaultLighting
			// 
			this.comboBoxDefaultLighting.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxDefaultLighting.FormattingEnabled = true;
			this.comboBoxDefaultLighting.Items.AddRange(new object[] {
            "comboBoxDefaultLighting.Items",
            "comboBoxDefaultLighting.Items1",
            "comboBoxDefaultLighting.Items2",
            "comboBoxDefaultLighting.Items3",
            "comboBoxDefaultLighting.Items4",
            "comboBoxDefaultLighting.Items5",
            "comboBoxDefaultLighting.Items6",
            "comboBoxDefaultLighting.Items7",
            "comboBoxDefaultLighting.Items8",
            "comboBoxDefaultLighting.Items9",
            "comboBoxDefaultLighting.Items10",
            "comboBoxDefaultLighting.Items11"});
			resources.ApplyResources(this.comboBoxDefaultLighting, "comboBoxDefaultLighting");
			this.comboBoxDefaultLighting.Name = "comboBoxDefaultLighting";
			// 
			// labelDefaultLighting
			// 
			resources.ApplyResources(this.labelDefaultLighting, "labelDefaultLighting");
			this.labelDefaultLighting.Name = "labelDefaultLighting";
			// 
			// buttonBackgroundColor
			// 
			this.buttonBackgroundColor.BackColor = Color.Black;
			resources.ApplyResources(this.buttonBackgroundColor, "buttonBackgroundColor");
			this.buttonBackgroundColor.Name = "buttonBackgroundColor";
			this.buttonBackgroundColor.UseVisualStyleBackColor = false;
			// 
			// labelDefaultBackgroundColor
			// 
			resources.ApplyResources(this.labelDefaultBackgroundColor, "labelDefaultBackgroundColor");
			this.labelDefaultBackgroundColor.Name = "labelDefaultBackgroundColor";
			// 
			// Dialog3DSettings
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.groupBoxAdd3DContent);
			this.Controls.Add(this.groupBoxViews);
			this.Name = "Dialog3DSettings";
			this.Controls.SetChildIndex(this.groupBoxViews, 0);
			this.Controls.SetChildIndex(this.groupBoxAdd3DContent, 0);
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.groupBoxAdd3DContent.ResumeLayout(false);
			this.groupBoxAdd3DContent.PerformLayout();
			this.groupBoxViews.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		#endregion
		#endregion

		private GroupBox groupBoxAdd3DContent;
		private System.Windows.Forms.GroupBox groupBoxViews;
		private System.Windows.Forms.ComboBox comboBoxDefaultRenderingMode;
		private System.Windows.Forms.Label labelDefaultRenderingMode;
		private System.Windows.Forms.ComboBox comboBoxDefaultLighting;
		private System.Windows.Forms.Label labelDefaultLighting;
		private System.Windows.Forms.Button buttonBackgroundColor;
		private System.Windows.Forms.Label labelDefaultBackgroundColor;
		private System.Windows.Forms.ComboBox comboBoxAddStandardViews;
		private System.Windows.Forms.Label labelUnits;
		private System.Windows.Forms.RadioButton radioButtonLandscape;
		private System.Windows.Forms.RadioButton radioButtonPortrait;
		/// <summary>
		/// Holds PageSizeItem objects after RefreshComboBox, with the custom entry at index 0.
		/// </summary>
		private System.Windows.Forms.ComboBox comboBoxPageSize;
		/// <summary>
		/// TextBoxEnterKey raises OnEnterKey, which the dialog wires to immediate validation of the
		/// typed size.
		/// </summary>
		private TextBoxEnterKey textBoxHeight;
		private TextBoxEnterKey textBoxWidth;
		private Label labelHeight;
		private Label labelWidth;
		private System.Windows.Forms.Label labelPageSize;
		private System.Windows.Forms.Label labelAddViews;
		private System.Windows.Forms.CheckBox checkBoxUseSectionBox;
		private System.Windows.Forms.CheckBox checkBoxExportPolyLines;
		private System.Windows.Forms.CheckBox checkBoxExportProperties;
		private System.Windows.Forms.CheckBox checkBoxExportLinkedModels;
		private System.Windows.Forms.CheckBox checkBoxExportAdv3DViews;
	}
}
