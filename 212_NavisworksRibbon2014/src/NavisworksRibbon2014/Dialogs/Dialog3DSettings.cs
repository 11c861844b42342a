/*
 * Edits the 3D export settings: standard views, rendering mode, lighting, background colour, page
 * size and orientation, and the viewer and properties options. Init copies a ThreeDSettings object
 * into the controls, buttonOK_Click builds a new one from them, and SaveSettings persists that
 * result. Page width and height are held in inches in m_fWidth and m_fHeight; in metric mode they
 * are shown in centimetres, multiplied or divided by 2.54 at each crossing between field and text
 * box. The text-box, page-size and orientation handlers share the m_bDisableUpdates flag so that
 * the changes they make to other controls do not run those same handlers again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Mirilix.Windows.Utilities;
using Mirilix.Windows.Utilities.Brand;
using Mirilix.Windows.PDF.Pages;
using Mirilix.Windows.Utilities.UI;
using Mirilix.Windows.Utilities.UI.DropDown;
using Mirilix.Windows.Utilities.UI.Framework.Dialogs;
using Mirilix.Types.Core.Enums;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Registration;
using Mirilix.Windows.Utilities.Redline;
using DradeZa;
using NavisworksRibbon2014.Settings;
using NavisworksRibbon2016.Properties;
using DradeZa.PDFGraphics3D;
using Mirilix.Core.NORTEVEX;

namespace NavisworksRibbon2014.Dialogs
{
	public partial class Dialog3DSettings : DialogWinForms
	{
		/// <summary>
		/// A page-size entry whose display text contains this marker has its size rounded to whole
		/// millimetres by ProcessRoundPageSize.
		/// </summary>
		private const string ISO_INDICATOR = "ISO";

		/// <summary>
		/// Replaced by Init with the caller's object and by buttonOK_Click with a freshly built
		/// one; SaveSettings saves whichever is current.
		/// </summary>
		protected ThreeDSettings m_oThreeDSettings = new ThreeDSettings();

		/// <summary>
		/// Read from the application preferences in Init; only US and METRIC change the unit label,
		/// the conversions or the text formatting.
		/// </summary>
		private UnitsEnu m_eCurrentUnits;

		/// <summary>
		/// The culture's decimal separator, trimmed from the end of a typed value such as "12."
		/// before it is parsed.
		/// </summary>
		private string m_sSeparator;

		/// <summary>
		/// Set while code fills controls, so the Leave and SelectedIndexChanged handlers do nothing
		/// for those programmatic changes.
		/// </summary>
		private bool m_bDisableUpdates;

		/// <summary>
		/// Page width in inches, whatever unit the text box shows.
		/// </summary>
		private float m_fWidth;

		private float m_fHeight;

		/// <summary>
		/// Orientation of the current m_fWidth and m_fHeight; the page-size handler compares it
		/// with the radio buttons to decide whether the typed values must be swapped.
		/// </summary>
		private bool m_bLandscape;

		public Dialog3DSettings()
		{
			PreferenceCan.Initialize();
			this.InitializeComponent();
			// The colour chosen through this button is later read back from its BackColor by
			// buttonOK_Click.
			ColorDropDown.AttachButton(this.buttonBackgroundColor, false, true, false, new ColorDropDownControl.ColorHandler(this.OnButtonBackColor));
		}

		/// <summary>
		/// Loads the controls from the given settings and always returns true; the enum-to-index
		/// tables here must match the index-to-enum tables in buttonOK_Click.
		/// </summary>
		public bool Init(ThreeDSettings threeDSettings)
		{
			this.m_oThreeDSettings = threeDSettings;
			this.m_eCurrentUnits = APreferences.Keg.ApplicationUnits;
			this.m_sSeparator = Application.CurrentCulture.NumberFormat.NumberDecimalSeparator;
			// US shows inches and METRIC shows centimetres; any other unit leaves the label text
			// set by the designer.
			if (this.m_eCurrentUnits != UnitsEnu.US)
			{
				if (this.m_eCurrentUnits == UnitsEnu.METRIC)
				{
					this.labelUnits.Text = Resources.strCM;
				}
			}
			else
			{
				this.labelUnits.Text = Resources.strInches;
			}
			int selectedIndex = 0;
			// NONE and any unlisted value map to index 0, the first entry of the standard-views
			// list.
			switch (threeDSettings.View3DAddType)
			{
			case PDFGraphics3D.View3DAddType.XY:
				selectedIndex = 1;
				break;
			case PDFGraphics3D.View3DAddType.XZ:
				selectedIndex = 2;
				break;
			case PDFGraphics3D.View3DAddType.YZ:
				selectedIndex = 3;
				break;
			case PDFGraphics3D.View3DAddType.WRONG_WAY:
				selectedIndex = 4;
				break;
			case PDFGraphics3D.View3DAddType.ALL:
				selectedIndex = 5;
				break;
			default:
				selectedIndex = 0;
				break;
			}
			this.comboBoxAddStandardViews.SelectedIndex = selectedIndex;
			this.buttonBackgroundColor.BackColor = Color.FromArgb(threeDSettings.Background.ToArgb());
			// The lighting enum value is used directly as the list index, so the list order must
			// follow the enum order.
			this.comboBoxDefaultLighting.SelectedIndex = (int)threeDSettings.Lighting;
			selectedIndex = 0;
			switch (threeDSettings.RenderMode)
			{
			case RenderMode3D.RenderModeEnum.Wireframe:
				selectedIndex = 0;
				break;
			case RenderMode3D.RenderModeEnum.HLR:
				selectedIndex = 1;
				break;
			case RenderMode3D.RenderModeEnum.HiddenWire:
				selectedIndex = 2;
				break;
			case RenderMode3D.RenderModeEnum.SHDHLR:
				selectedIndex = 3;
				break;
			case RenderMode3D.RenderModeEnum.SHDHLR_GlassHLR:
				selectedIndex = 4;
				break;
			case RenderMode3D.RenderModeEnum.SHDHLR_GlassWire:
				selectedIndex = 5;
				break;
			case RenderMode3D.RenderModeEnum.Solid:
				selectedIndex = 6;
				break;
			case RenderMode3D.RenderModeEnum.FlatShaded:
				selectedIndex = 7;
				break;
			case RenderMode3D.RenderModeEnum.FlatShraderdWf:
				selectedIndex = 8;
				break;
			case RenderMode3D.RenderModeEnum.FlatShadedWhidden:
				selectedIndex = 9;
				break;
			case RenderMode3D.RenderModeEnum.SmoothShaded:
				selectedIndex = 10;
				break;
			case RenderMode3D.RenderModeEnum.SmoothShadedHidden:
				selectedIndex = 11;
				break;
			case RenderMode3D.RenderModeEnum.SmoothShadedFill:
				selectedIndex = 12;
				break;
			case RenderMode3D.RenderModeEnum.SmoothShadedWireOnShaded:
				selectedIndex = 13;
				break;
			case RenderMode3D.RenderModeEnum.SmoothShadedWireOnly:
				selectedIndex = 14;
				break;
			default:
				selectedIndex = 0;
				break;
			}
			this.comboBoxDefaultRenderingMode.SelectedIndex = selectedIndex;
			this.m_bDisableUpdates = true;
			this.m_bLandscape = threeDSettings.Landscape;
			this.radioButtonLandscape.Checked = threeDSettings.Landscape;
			this.radioButtonPortrait.Checked = !threeDSettings.Landscape;
			this.m_fWidth = threeDSettings.Width;
			this.m_fHeight = threeDSettings.Height;
			this.textBoxWidth.Text = threeDSettings.Width.ToString();
			this.textBoxHeight.Text = threeDSettings.Height.ToString();
			// Rewrites the boxes from the stored inch values, so in metric mode 8.5 inches shows
			// as 21.59.
			this.SetWidthText();
			this.SetHeightText();
			this.m_bDisableUpdates = true;
			// Rebuilding the list under the flag keeps its own selection changes from running the
			// page-size handler.
			this.RefreshComboBox();
			this.m_bDisableUpdates = false;
			selectedIndex = 0;
			// Picks the first entry within 0.1 inch of the stored size in either orientation; with
			// no match the selection left by RefreshComboBox stays. Updates are enabled again
			// here, so a changed index runs comboBoxPageSize_SelectedIndexChanged.
			foreach (PageSizeItem item in this.comboBoxPageSize.Items)
			{
				float num = Math.Abs(item.Width - threeDSettings.Width);
				float num2 = Math.Abs(item.Height - threeDSettings.Height);
				if (num < 0.1 && num2 < 0.1)
				{
					this.comboBoxPageSize.SelectedIndex = selectedIndex;
					break;
				}
				num = Math.Abs(item.Width - threeDSettings.Height);
				num2 = Math.Abs(item.Height - threeDSettings.Width);
				if (num < 0.1 && num2 < 0.1)
				{
                    this.comboBoxPageSize.SelectedIndex = selectedIndex;
					break;
				}
				selectedIndex++;
			}
			this.checkBoxOpenInViewer.Checked = threeDSettings.ShowInViewer;
			this.checkBoxExportProperties.Checked = threeDSettings.ExportProperties;
			return true;
		}

		/// <summary>
		/// Fills the page-size list: entry 0 is the custom entry sized from the preference
		/// defaults, followed by the paper sizes of the brand printer, sorted. Index 0 is what the
		/// page-size handler treats as custom.
		/// </summary>
		private void RefreshComboBox()
		{
			PrinterSettings printerSettings = new PrinterSettings();
			printerSettings.PrinterName = BrandManager.PrinterName;
			string defaultTemplateName = APreferences.Keg.DefaultTemplateName;
            this.comboBoxPageSize.Items.Clear();
            this.comboBoxPageSize.Items.Add(new PageSizeItem("<" + Resources.strCustom + ">", APreferences.Keg.DefaultPageWidth, APreferences.Keg.DefaultPageHeight));
			List<PageSizeItem> list = new List<PageSizeItem>();
			foreach (PaperSize paperSize in printerSettings.PaperSizes)
			{
				list.Add(new PageSizeItem(paperSize));
			}
            list.Sort();

			for (int i = 0; i < list.Count; i++)
			{
				PageSizeItem item = list[i];
                this.comboBoxPageSize.Items.Add(item);
			}
            this.comboBoxPageSize.SelectedIndex = 0;
			// Setting Text on the drop-down list selects the entry whose text matches the default
			// template name, if there is one.
			if (!string.IsNullOrEmpty(defaultTemplateName))
			{
                this.comboBoxPageSize.Text = defaultTemplateName;
			}
		}

		private void textBoxWidth_Leave(object sender, EventArgs e)
		{
			if (!this.m_bDisableUpdates)
			{
				this.FormatWidthText();
			}
		}

		/// <summary>
		/// Enter formats the value even while the flag is set, unlike the Leave handler.
		/// </summary>
		private void textBoxWidth_OnEnterKey(TextBoxEnterKey pTextBox)
		{
			this.FormatWidthText();
		}

		/// <summary>
		/// Parses the typed width, converts centimetres to inches in metric mode and stores it only
		/// if it lies between 1 and 200 inches. An empty, unparsable or out-of-range entry keeps
		/// the previous width, which SetWidthText then writes back. Example: 29.7 cm becomes 11.69
		/// inches and is kept; 600 cm, about 236 inches, is rejected.
		/// </summary>
		private void FormatWidthText()
		{
			if (this.textBoxWidth.Text.EndsWith(this.m_sSeparator))
			{
				this.textBoxWidth.Text = this.textBoxWidth.Text.Substring(0, this.textBoxWidth.Text.Length - this.m_sSeparator.Length);
			}
			float num = this.m_fWidth;
			try
			{
				if (this.textBoxWidth.Text.Length > 0)
				{
					num = float.Parse(this.textBoxWidth.Text);
					if (this.m_eCurrentUnits != UnitsEnu.US && this.m_eCurrentUnits == UnitsEnu.METRIC)
					{
						num /= 2.54f;
					}
					if (num <= 200f && num >= 1f)
					{
						this.m_fWidth = num;
					}
				}
			}
			catch
			{
			}
			this.SetWidthText();
		}

		/// <summary>
		/// Raises the flag while writing so the text change is not taken as user input.
		/// </summary>
		private void SetWidthText()
		{
			this.m_bDisableUpdates = true;
			UnitsEnu eCurrentUnits = this.m_eCurrentUnits;
			if (eCurrentUnits != UnitsEnu.US)
			{
				if (eCurrentUnits == UnitsEnu.METRIC)
				{
					this.textBoxWidth.Text = (this.m_fWidth * 2.54f).ToString();
				}
			}
			else
			{
				this.textBoxWidth.Text = this.m_fWidth.ToString();
			}
			this.m_bDisableUpdates = false;
		}

		private void textBoxHeight_Leave(object sender, EventArgs e)
		{
			if (!this.m_bDisableUpdates)
			{
				this.FormatHeightText();
			}
		}

		private void textBoxHeight_OnEnterKey(TextBoxEnterKey pTextBox)
		{
			this.FormatHeightText();
		}

		/// <summary>
		/// Same rules as FormatWidthText: 1 to 200 inches, previous value kept on bad or empty
		/// input.
		/// </summary>
		private void FormatHeightText()
		{
			if (this.textBoxHeight.Text.EndsWith(this.m_sSeparator))
			{
				this.textBoxHeight.Text = this.textBoxHeight.Text.Substring(0, this.textBoxHeight.Text.Length - this.m_sSeparator.Length);
			}
			float num = this.m_fHeight;
			try
			{
				if (this.textBoxHeight.Text.Length > 0)
				{
					num = float.Parse(this.textBoxHeight.Text);
					if (this.m_eCurrentUnits != UnitsEnu.US && this.m_eCurrentUnits == UnitsEnu.METRIC)
					{
						num /= 2.54f;
					}
					if (num <= 200f && num >= 1f)
					{
						this.m_fHeight = num;
					}
				}
			}
			catch
			{
			}
			this.SetHeightText();
		}

		private void SetHeightText()
		{
			this.m_bDisableUpdates = true;
			UnitsEnu eCurrentUnits = this.m_eCurrentUnits;
			if (eCurrentUnits != UnitsEnu.US)
			{
				if (eCurrentUnits == UnitsEnu.METRIC)
				{
					this.textBoxHeight.Text = (this.m_fHeight * 2.54f).ToString();
				}
			}
			else
			{
				this.textBoxHeight.Text = this.m_fHeight.ToString();
			}
			this.m_bDisableUpdates = false;
		}

		/// <summary>
		/// Recomputes width, height and orientation when the page size or the orientation changes.
		/// Index 0 enables the size boxes for custom input and any other entry disables them;
		/// template entries also lock the orientation buttons. With custom input the boxes are read
		/// back, swapped if the stored orientation differs from the chosen one, and converted from
		/// centimetres. Otherwise the entry's size is taken, swapped for landscape and rounded for
		/// ISO names.
		/// </summary>
		private void comboBoxPageSize_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!this.m_bDisableUpdates)
			{
				this.m_bDisableUpdates = true;
                if (this.comboBoxPageSize.SelectedIndex == 0)
				{
					this.textBoxHeight.Enabled = true;
					this.textBoxWidth.Enabled = true;
				}
				else
				{
					this.textBoxHeight.Enabled = false;
					this.textBoxWidth.Enabled = false;
				}
                PageSizeItem pageSizeItem = this.comboBoxPageSize.SelectedItem as PageSizeItem;
				this.radioButtonLandscape.Enabled = !pageSizeItem.IsTemplate;
				this.radioButtonPortrait.Enabled = !pageSizeItem.IsTemplate;
				// m_bLandscape still holds the previous orientation here, so a change from
				// landscape to portrait swaps the two typed values.
				if (this.radioButtonPortrait.Checked)
				{
					if (this.textBoxWidth.Enabled && !string.IsNullOrEmpty(this.textBoxWidth.Text))
					{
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

						if (this.m_eCurrentUnits == UnitsEnu.METRIC)
						{
							this.m_fWidth = this.m_fWidth / 2.54f;
							this.m_fHeight = this.m_fHeight / 2.54f;
						}
					}
					else
					{
						this.m_fHeight = pageSizeItem.Height;
						this.m_fWidth = pageSizeItem.Width;
						this.ProcessRoundPageSize(pageSizeItem.ToString().Contains(ISO_INDICATOR));
					}
					this.m_bLandscape = false;
				}
				else
				{
					if (this.textBoxWidth.Enabled && !string.IsNullOrEmpty(this.textBoxWidth.Text))
					{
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

						if (this.m_eCurrentUnits == UnitsEnu.METRIC)
						{
							this.m_fWidth = this.m_fWidth / 2.54f;
							this.m_fHeight = this.m_fHeight / 2.54f;
						}
					}
					else
					{
						// Landscape takes the entry's portrait size with the sides swapped, e.g.
						// 8.5 by 11 becomes 11 by 8.5.
						this.m_fHeight = pageSizeItem.Width;
						this.m_fWidth = pageSizeItem.Height;
						this.ProcessRoundPageSize(pageSizeItem.ToString().Contains(ISO_INDICATOR));
					}
					this.m_bLandscape = true;
				}
				this.SetWidthText();
				this.SetHeightText();
				this.m_bDisableUpdates = false;
			}
		}

		/// <summary>
		/// Snaps ISO sizes to whole millimetres. Example: 8.27 inches times 25.4 is 210.058,
		/// rounded to 210, stored as 210 / 25.4 = 8.2677 inches.
		/// </summary>
		private void ProcessRoundPageSize(bool pIsIso)
		{
			if (pIsIso)
			{
				int num = (int)Math.Round((double)(this.m_fWidth * 25.4f));
				this.m_fWidth = num / 25.4f;
				int num2 = (int)Math.Round((double)(this.m_fHeight * 25.4f));
				this.m_fHeight = num2 / 25.4f;
			}
		}

		private void OnButtonBackColor(Color pColor)
		{
		}

		/// <summary>
		/// Only the portrait button is wired, but the two buttons share a group box, so checking
		/// landscape unchecks portrait and this handler runs for either change.
		/// </summary>
		private void radioButtonPortrait_CheckedChanged(object sender, EventArgs e)
		{
			this.comboBoxPageSize_SelectedIndexChanged(sender, e);
		}

        /// <summary>
        /// Builds the result from the controls when OK is clicked; an empty width or height resets
        /// DialogResult to None, which keeps the modal form open.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(this.textBoxWidth.Text) || string.IsNullOrEmpty(this.textBoxHeight.Text))
			    {
				    base.DialogResult = DialogResult.None;
				    return;
			    }
			
			    // The final size is parsed from the boxes rather than taken from m_fWidth and
			    // m_fHeight, so text still uncommitted by Leave or Enter is used.
			    float num = float.Parse(this.textBoxWidth.Text);
			    float num2 = float.Parse(this.textBoxHeight.Text);
			    if (this.m_eCurrentUnits != UnitsEnu.US && this.m_eCurrentUnits == UnitsEnu.METRIC)
			    {
				    num /= 2.54f;
				    num2 /= 2.54f;
			    }
			    bool flag = false;
			    try
			    {
				    // An index outside 0 to 14 keeps Wireframe.
				    PDFGraphics3D.RenderMode3D.RenderModeEnum renderMode3DEnum = PDFGraphics3D.RenderMode3D.RenderModeEnum.Wireframe;
				    switch (this.comboBoxDefaultRenderingMode.SelectedIndex)
				    {
				    case 0:
					    renderMode3DEnum = PDFGraphics3D.RenderMode3D.RenderModeEnum.Wireframe;
					    break;
				    case 1:
					    renderMode3DEnum = PDFGraphics3D.RenderMode3D.RenderModeEnum.HLR;
					    break;
				    case 2:
					    renderMode3DEnum = PDFGraphics3D.RenderMode3D.RenderModeEnum.HiddenWire;
					    break;
				    case 3:
					    renderMode3DEnum = PDFGraphics3D.RenderMode3D.RenderModeEnum.SHDHLR;
					    break;
				    case 4:
					    renderMode3DEnum = PDFGraphics3D.RenderMode3D.RenderModeEnum.SHDHLR_GlassHLR;
					    break;
				    case 5:
					    renderMode3DEnum = PDFGraphics3D.RenderMode3D.RenderModeEnum.SHDHLR_GlassWire;
					    break;
				    case 6:
					    renderMode3DEnum = PDFGraphics3D.RenderMode3D.RenderModeEnum.Solid;
					    break;
				    case 7:
					    renderMode3DEnum = PDFGraphics3D.RenderMode3D.RenderModeEnum.FlatShaded;
					    break;
				    case 8:
					    renderMode3DEnum = PDFGraphics3D.RenderMode3D.RenderModeEnum.FlatShraderdWf;
					    break;
				    case 9:
					    renderMode3DEnum = PDFGraphics3D.RenderMode3D.RenderModeEnum.FlatShadedWhidden;
					    break;
				    case 10:
					    renderMode3DEnum = PDFGraphics3D.RenderMode3D.RenderModeEnum.SmoothShaded;
					    break;
				    case 11:
					    renderMode3DEnum = PDFGraphics3D.RenderMode3D.RenderModeEnum.SmoothShadedHidden;
					    break;
				    case 12:
					    renderMode3DEnum = PDFGraphics3D.RenderMode3D.RenderModeEnum.SmoothShadedFill;
					    break;
				    case 13:
					    renderMode3DEnum = PDFGraphics3D.RenderMode3D.RenderModeEnum.SmoothShadedWireOnShaded;
					    break;
				    case 14:
					    renderMode3DEnum = PDFGraphics3D.RenderMode3D.RenderModeEnum.SmoothShadedWireOnly;
					    break;
				    }
				    PDFGraphics3D.View3DAddType view3DAddType = PDFGraphics3D.View3DAddType.NONE;
				    // Index 0 or any unlisted index keeps NONE.
				    switch (this.comboBoxAddStandardViews.SelectedIndex)
				    {
				    case 1:
					    view3DAddType = PDFGraphics3D.View3DAddType.XY;
					    break;
				    case 2:
					    view3DAddType = PDFGraphics3D.View3DAddType.XZ;
					    break;
				    case 3:
					    view3DAddType = PDFGraphics3D.View3DAddType.YZ;
					    break;
				    case 4:
					    view3DAddType = PDFGraphics3D.View3DAddType.WRONG_WAY;
					    break;
				    case 5:
					    view3DAddType = PDFGraphics3D.View3DAddType.ALL;
					    break;
				    }
				    // Set only after both mappings finish; if they throw, the finally block
				    // cancels the dialog.
				    flag = true;
				    ThreeDSettings threeDSettings = new ThreeDSettings();
				    // Loading first keeps any stored values that this dialog does not edit.
				    threeDSettings.Load();
				    threeDSettings.Width = num;
				    threeDSettings.Height = num2;
				    threeDSettings.RenderMode = renderMode3DEnum;
				    threeDSettings.View3DAddType = view3DAddType;
				    threeDSettings.Background = BBColor.FromArgb(this.buttonBackgroundColor.BackColor.ToArgb());
				    // The list index is cast through byte to the lighting enum, mirroring the
				    // direct index assignment in Init.
				    threeDSettings.Lighting = ((global::DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum)(byte)this.comboBoxDefaultLighting.SelectedIndex);
				    threeDSettings.Landscape = this.radioButtonLandscape.Checked;
				    threeDSettings.ShowInViewer = this.checkBoxOpenInViewer.Checked;
				    threeDSettings.ExportProperties = this.checkBoxExportProperties.Checked;
				    this.m_oThreeDSettings = threeDSettings;
			    }
			    finally
			    {
				    if (!flag)
				    {
					    base.DialogResult = DialogResult.Cancel;
				    }
			    }			
            }
            catch
            {
            }
		}

		/// <summary>
		/// Persists the object from the last OK click; without one it saves the object passed to
		/// Init.
		/// </summary>
		public void SaveSettings()
		{
			this.m_oThreeDSettings.Save();
		}

		/// <summary>
		/// Turns only the page and views groups on or off; the viewer and properties check boxes
		/// stay usable.
		/// </summary>
		protected void Enable3DContent(bool enable)
		{
			this.groupBoxAdd3DContent.Enabled = enable;
			this.groupBoxViews.Enabled = enable;
		}
	}
}
