/*
 * Edits 3D export settings: page size and orientation, standard views, rendering mode, lighting,
 * background colour, section box and property export. Init copies a settings object into the
 * controls, mapping enum values to combo indices and matching the stored size against the
 * printer's paper sizes. Page width and height are kept in inches in m_fWidth and m_fHeight, and
 * the text boxes show them in the current units. The change handlers check m_bDisableUpdates so
 * that changes made by code do not feed back into them. On OK a new settings object is built from
 * the controls, and SaveSettings persists it, so Init must run before the dialog is shown and
 * SaveSettings after it closes with OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Text;
using System.Windows.Forms;
using Mirilix.Core.Utilities;
using Mirilix.Utilities.GUI.DropDown;

namespace Mirilix.WelvoDor.Dialogs
{
	public class Dialog3DSettings : RevitAddinDialog
	{
		/// <summary>
		/// Holds the settings passed to Init until OK replaces them with a new object built from
		/// the controls; SaveSettings saves whichever is current.
		/// </summary>
		protected ThreeDSettings m_oThreeDSettings = new ThreeDSettings();

		/// <summary>
		/// Width and height, in inches, for the "&lt;Custom&gt;" entry: 8.26 x 11.69 in metric
		/// regions and 8.5 x 11 otherwise.
		/// </summary>
		private static readonly float DEFAULT_DEFAULT_PAGE_WIDTH = System.Globalization.RegionInfo.CurrentRegion.IsMetric ? 8.26f : 8.5f;
		private static readonly float DEFAULT_DEFAULT_PAGE_HEIGHT = System.Globalization.RegionInfo.CurrentRegion.IsMetric ? 11.69f : 11f;

		/// <summary>
		/// A paper name containing this text has its size rounded to whole millimetres when it is
		/// selected.
		/// </summary>
		private const string ISO_INDICATOR = "ISO";
		/// <summary>
		/// Units used for the text boxes; Init always sets inches, and centimetre values are
		/// divided or multiplied by 2.54.
		/// </summary>
		private UnitsEnu m_eCurrentUnits;
		/// <summary>
		/// The current culture's decimal separator, stripped from the end of typed text before it
		/// is parsed.
		/// </summary>
		private string m_sSeparator;
		/// <summary>
		/// Raised while code changes controls, so the Leave and selection handlers do nothing
		/// during those changes.
		/// </summary>
		private bool m_bDisableUpdates;
		/// <summary>
		/// Page size in inches, accepted only in the range 1 to 200 when typed in.
		/// </summary>
		private float m_fWidth, m_fHeight;
		/// <summary>
		/// The orientation last applied by the page-size handler; it tells that handler whether the
		/// width and height must be swapped.
		/// </summary>
		private bool m_bLandscape;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBoxAdd3DContent;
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
		private System.Windows.Forms.ComboBox comboBoxPageSize;
		private Mirilix.Utilities.GUI.TextBoxEnterKey textBoxHeight;
		private Mirilix.Utilities.GUI.TextBoxEnterKey textBoxWidth;
		private System.Windows.Forms.Label labelHeight;
		private System.Windows.Forms.Label labelWidth;
		private System.Windows.Forms.Label labelPageSize;
		private System.Windows.Forms.Label labelAddViews;
		private System.Windows.Forms.CheckBox checkBoxUseSectionBox;
		private System.Windows.Forms.CheckBox checkBoxExportProperties;

		public Dialog3DSettings()
		{
			this.InitializeComponent();

			// Opens a colour drop-down from the background button; the chosen colour is kept in
			// the button's BackColor, which OK reads.
			ColorDropDown.AttachButton(buttonBackgroundColor, false, true, false, OnButtonBackColor);
		}

		public bool Init(ThreeDSettings threeDSettings)
		{
			m_oThreeDSettings = threeDSettings;
			m_eCurrentUnits = UnitsEnu.Inches;

			// Taken from the application's culture so that "8," or "8." is trimmed in the same
			// locale that float.Parse uses.
			m_sSeparator = System.Windows.Forms.Application.CurrentCulture.NumberFormat.NumberDecimalSeparator;

			switch (m_eCurrentUnits)
			{
				case UnitsEnu.Centimeters:
					labelUnits.Text = Properties.Resources.StrCM;
					break;
				case UnitsEnu.Inches:
					labelUnits.Text = Properties.Resources.StrInches;
					break;
			}
            // a selector that evals 0-5 cases programatically 
		    // and default is: 0 if none of them are configured
			int iSelector = 0;
			// Maps the stored view type to the order of the standard-views items; LTFI_Orthoginal
			// uses index 0 when file views are added and index 1 otherwise. buttonOK_Click applies
			// the reverse mapping.
			switch( threeDSettings.View3DAddType)
			{
                // "Parallel View (LTFI), Perspective View"
				case View3DAddType.LTFI_Orthoginal:
                    iSelector = m_oThreeDSettings.AddFileViews ? 0 : 1;
					break;

				case View3DAddType.LTFI_Perspective:
					iSelector = 2; //"Perspective View (LTFI)"
					break;

				case View3DAddType.LTF_Orthoginal_I_Perspective: // Parallel view (LTF) and Perspective View (LTFI)"
					iSelector = 3;
					break;

				case View3DAddType.LTF_Perspective_I_Orthoginal: //Perspective View (LTF) and Parallel view (LTFI)"
					iSelector = 4;
					break;

				case View3DAddType.LTFRBB_Orthoginal: //Parallel View (LTFRBB)
					iSelector = 5;
					break;
				default:
					iSelector = 0;
					break;
			}
			comboBoxAddStandardViews.SelectedIndex = iSelector;

			buttonBackgroundColor.BackColor = threeDSettings.Background;
			// The lighting index is the enum's integer value, so the item order must match the
			// enum order.
			comboBoxDefaultLighting.SelectedIndex = (int)threeDSettings.Lighting;

			// set the rendering mode
			switch (threeDSettings.RenderMode)
			{
				case RenderModeEnum.Solid:
					iSelector = 0; // "Solid"
					break;
				case RenderModeEnum.Transparent:
					iSelector = 1; // "Transparent"
					break;
				case RenderModeEnum.SolidWireframe:
					iSelector = 2;//"Solid and Wireframe"
					break;
				case RenderModeEnum.SolidOutline:
					iSelector = 3; //Solid and outline"
					break;
				case RenderModeEnum.Illustration:
					iSelector = 4; //"Illustration"
					break;
				case RenderModeEnum.ShadedIllustration:
					iSelector = 5; //Shaded illustration"
					break;
				case RenderModeEnum.BoundingBox:
					iSelector = 6; //"Bounding Box";
					break;
				case RenderModeEnum.TransparentBoundingBox:
					iSelector = 7; // "Transparent Bounding Box"
					break;
				case RenderModeEnum.TransparentBoundingBoxOutline:
					iSelector = 8;//"Transparent Bounding Box Outline"
					break;
				case RenderModeEnum.Wireframe:
					iSelector = 9; //Wireframe
					break;
				case RenderModeEnum.ShadedWireframe:
					iSelector = 10; //Shaded wireframe
					break;
				case RenderModeEnum.TransparentWireframe:
					iSelector = 11; // "Transparent Wireframe"
					break;
				case RenderModeEnum.HiddenWireframe:
					iSelector = 12; // "Hidden Wireframe"
					break;
				case RenderModeEnum.Vertices:
					iSelector = 13; // "Vertices"
					break;
				case RenderModeEnum.ShadedVertices:
					iSelector = 14; // "Shaded Vertices"
					break;

				default:
					iSelector = 0; // "Solid"
					break;
			}
			comboBoxDefaultRenderingMode.SelectedIndex = iSelector;

			// Raised before the radio buttons change, because setting radioButtonPortrait raises
			// CheckedChanged, which would otherwise run the page-size handler and overwrite the
			// stored size.
			m_bDisableUpdates = true;

			m_bLandscape = threeDSettings.Landscape;
			radioButtonLandscape.Checked = threeDSettings.Landscape;
			radioButtonPortrait.Checked = !threeDSettings.Landscape;
			checkBoxUseSectionBox.Checked = threeDSettings.UseSectionBox;
			checkBoxExportProperties.Checked = threeDSettings.ExportProperties;

			m_fWidth = threeDSettings.Width;
			m_fHeight = threeDSettings.Height;
			this.textBoxWidth.Text = threeDSettings.Width.ToString();
			this.textBoxHeight.Text = threeDSettings.Height.ToString();

			// Fills the page-size list while updates are still disabled, so the selection of index
			// 0 made there runs no handler.
			this.RefreshComboBox();
			
			m_bDisableUpdates = false;

			// Selecting a matching item here runs the page-size handler, which disables the text
			// boxes and loads that item's size in the chosen orientation; with no match the list
			// stays on "<Custom>".
			iSelector = 0;
			foreach (var oItem in comboBoxPageSize.Items)
			{
				var pSize = oItem as PageSizeItem;
				if (pSize != null)
				{
					float fDiffWidth = Math.Abs(pSize.Width - threeDSettings.Width);
					float fDiffHeight = Math.Abs(pSize.Height - threeDSettings.Height);
					// The tolerance is 0.1 inch. For example, stored 11 x 8.5 does not match
					// Letter at 8.5 x 11 directly, but it matches on the rotated check.
					const double fSine = 0.1;
					if (fDiffWidth < fSine && fDiffHeight < fSine) // both width and height match within the tolerance
					{
						comboBoxPageSize.SelectedIndex = iSelector;
						break;
					}
					else
					{
						// check the rotated orientation
						fDiffWidth = Math.Abs(pSize.Width - threeDSettings.Height);
						fDiffHeight = Math.Abs(pSize.Height - threeDSettings.Width);
						if (fDiffWidth < fSine && fDiffHeight < fSine)
						{
							comboBoxPageSize.SelectedIndex = iSelector;
							break;
						}
					}
				}
				// Counts every item, so the index stays the same as the combo position.
				iSelector++;
			}
			return true;
		}

		/// <summary>
		/// Rebuilds the list as "&lt;Custom&gt;" at index 0, followed by the named printer's paper
		/// sizes sorted by name; index 0 is what the selection handler treats as custom.
		/// </summary>
		private void RefreshComboBox()
		{
			// Paper Sizes Category
			System.Drawing.Printing.PrinterSettings printer = new System.Drawing.Printing.PrinterSettings();
			printer.PrinterName = Utilities.Brand.BrandManager.PrinterName; // set the printer name

			string existingText = "";
			comboBoxPageSize.Items.Clear();
			comboBoxPageSize.Items.Add(new PageSizeItem("<" + Properties.Resources.StrCustom + ">", DEFAULT_DEFAULT_PAGE_WIDTH, DEFAULT_DEFAULT_PAGE_HEIGHT));

			System.Collections.Generic.List<PageSizeItem> list = new System.Collections.Generic.List<PageSizeItem>();
			foreach (System.Drawing.Printing.PaperSize size in printer.PaperSizes)
			{
				list.Add(new PageSizeItem(size));
			}
			// Sorts with PageSizeItem.CompareTo, that is, alphabetically by paper name.
			list.Sort();

			// add paper size items to the combobox
			for (int i=0;i<list.Count;i++)
			{
				PageSizeItem objItem = list[i];
				comboBoxPageSize.Items.Add(objItem);
			}
			// select the first custom paper size by default
			comboBoxPageSize.SelectedIndex = 0;
			// if file has a saved size then select that size
			if (!string.IsNullOrEmpty(existingText))
			{
				comboBoxPageSize.Text = existingText;
			}
		}

		private void textBoxWidth_Leave(object sender, EventArgs e)
		{
			if (!m_bDisableUpdates)
			{
				this.FormatWidthText();
			}
		}

		private void textBoxWidth_OnEnterKey(Mirilix.Utilities.GUI.TextBoxEnterKey pTextBox)
		{
			this.FormatWidthText();
		}

		/// <summary>
		/// Trims a trailing separator, parses the text, converts centimetres to inches and keeps
		/// the value only if it is between 1 and 200. Empty, unparsable or out-of-range input
		/// leaves m_fWidth unchanged, and SetWidthText then rewrites the box. For example, "250"
		/// reverts to the previous width, and "30" in centimetres becomes about 11.81 inches.
		/// </summary>
		private void FormatWidthText()
		{
			if (this.textBoxWidth.Text.EndsWith(m_sSeparator))
			{
				this.textBoxWidth.Text = this.textBoxWidth.Text.Substring(0, this.textBoxWidth.Text.Length - m_sSeparator.Length);
			}
			float fWidth = m_fWidth;
			try
			{
				if (this.textBoxWidth.Text.Length > 0)
				{
					fWidth = float.Parse(this.textBoxWidth.Text);

					switch (m_eCurrentUnits)
					{
						case UnitsEnu.Centimeters:
							fWidth /= 2.54f;
							break;
						case UnitsEnu.Inches:
							break;
					}

					if (fWidth <= 200f
						 && fWidth >= 1f)
					{
						m_fWidth = fWidth;
					}
				}
			}
			catch
			{
			}

			this.SetWidthText();
		}

		/// <summary>
		/// Writes m_fWidth in the current units with the update flag raised, so handlers that check
		/// it ignore the write.
		/// </summary>
		private void SetWidthText()
		{
			m_bDisableUpdates = true;

			switch (m_eCurrentUnits)
			{
				case UnitsEnu.Centimeters:
					this.textBoxWidth.Text = (m_fWidth * 2.54f).ToString();
					break;
				case UnitsEnu.Inches:
					this.textBoxWidth.Text = m_fWidth.ToString();
					break;
			}

			m_bDisableUpdates = false;
		}

		private void textBoxHeight_Leave(object sender, EventArgs e)
		{
			if (!m_bDisableUpdates)
			{
				this.FormatHeightText();
			}
		}

		private void textBoxHeight_OnEnterKey(Mirilix.Utilities.GUI.TextBoxEnterKey pTextBox)
		{
			this.FormatHeightText();
		}

		/// <summary>
		/// Works like FormatWidthText but for the height: range 1 to 200 inches, and invalid input
		/// reverts to m_fHeight.
		/// </summary>
		private void FormatHeightText()
		{
			if (this.textBoxHeight.Text.EndsWith(m_sSeparator))
			{
				this.textBoxHeight.Text = this.textBoxHeight.Text.Substring(0, this.textBoxHeight.Text.Length - m_sSeparator.Length);
			}
			float fHeight = m_fHeight;
			try
			{
				if (this.textBoxHeight.Text.Length > 0)
				{
					fHeight = float.Parse(this.textBoxHeight.Text);

					switch (m_eCurrentUnits)
					{
						case UnitsEnu.Centimeters:
							fHeight /= 2.54f;
							break;
						case UnitsEnu.Inches:
							break;
					}

					if (fHeight <= 200f
						 && fHeight >= 1f)
					{
						m_fHeight = fHeight;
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
			m_bDisableUpdates = true;

			switch (m_eCurrentUnits)
			{
				case UnitsEnu.Centimeters:
					this.textBoxHeight.Text = (m_fHeight * 2.54f).ToString();
					break;
				case UnitsEnu.Inches:
					this.textBoxHeight.Text = m_fHeight.ToString();
					break;
			}

			m_bDisableUpdates = false;
		}

		/// <summary>
		/// Enables the size boxes only for "&lt;Custom&gt;", then recomputes the stored size for
		/// the checked orientation. For custom text, the values are swapped when the orientation
		/// differs from m_bLandscape. For a named size, the item's dimensions are used as they are
		/// for portrait and swapped for landscape. Example: custom 11 x 8.5 in landscape, switched
		/// to portrait, becomes width 8.5 and height 11.
		/// </summary>
		private void comboBoxPageSize_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!m_bDisableUpdates)
			{
				m_bDisableUpdates = true;

				if (comboBoxPageSize.SelectedIndex == 0)
				{
					textBoxHeight.Enabled = true;
					textBoxWidth.Enabled = true;
				}
				else
				{
					textBoxHeight.Enabled = false;
					textBoxWidth.Enabled = false;
				}

				PageSizeItem item = comboBoxPageSize.SelectedItem as PageSizeItem;

				radioButtonLandscape.Enabled = true;
				radioButtonPortrait.Enabled = true;

				// With two radio buttons, portrait unchecked means landscape is checked.
				if (radioButtonPortrait.Checked)
				{
					if (textBoxWidth.Enabled && !string.IsNullOrEmpty(textBoxWidth.Text))
					{
						if (m_bLandscape)
						{
							float.TryParse(textBoxHeight.Text, out m_fWidth);
							float.TryParse(textBoxWidth.Text, out m_fHeight);
						}
						else
						{
							float.TryParse(textBoxHeight.Text, out m_fHeight);
							float.TryParse(textBoxWidth.Text, out m_fWidth);
						}
					}
					else
					{
						m_fHeight = item.Height;
						m_fWidth = item.Width;

						// Only named printer sizes reach here, because custom text takes the other
						// branch unless the width box is empty.
						ProcessRoundPageSize(item.ToString().Contains(ISO_INDICATOR));
					}
					m_bLandscape = false;
				}
				else
				{
					if (textBoxWidth.Enabled && !string.IsNullOrEmpty(textBoxWidth.Text))
					{
						if (!m_bLandscape)
						{
							float.TryParse(textBoxHeight.Text, out m_fWidth);
							float.TryParse(textBoxWidth.Text, out m_fHeight);
						}
						else
						{
							float.TryParse(textBoxHeight.Text, out m_fHeight);
							float.TryParse(textBoxWidth.Text, out m_fWidth);
						}
					}
					else
					{
						m_fHeight = item.Width;
						m_fWidth = item.Height;

						ProcessRoundPageSize(item.ToString().Contains(ISO_INDICATOR));
					}
					m_bLandscape = true;
				}

				// Shows the swapped or rounded values in both boxes.
				this.SetWidthText();
				this.SetHeightText();

				m_bDisableUpdates = false;
			}
		}

		/// <summary>
		/// Rounds both dimensions to whole millimetres at 25.4 mm per inch. Example: 8.27 inches is
		/// 210.058 mm, which rounds to 210 and gives 8.2677 inches; 11.69 inches is 296.926 mm,
		/// which rounds to 297 and gives 11.6929 inches.
		/// </summary>
		private void ProcessRoundPageSize(bool pIsIso)
		{
			if (pIsIso)
			{
				int iWidth = (int)Math.Round(m_fWidth * 25.4f);
				m_fWidth = iWidth / 25.4f;
				int iHeight = (int)Math.Round(m_fHeight * 25.4f);
				m_fHeight = iHeight / 25.4f;
			}
		}

		private void OnButtonBackColor(Color pColor)
		{
		}

		/// <summary>
		/// Only the portrait button is wired, but checking either button changes portrait's state,
		/// so this one handler covers both directions.
		/// </summary>
		private void radioButtonPortrait_CheckedChanged(object sender, EventArgs e)
		{
			this.comboBoxPageSize_SelectedIndexChanged(sender, e);
		}

		/// <summary>
		/// Builds a new settings object from the controls. Empty size text sets DialogResult to
		/// None, so the dialog does not close with a result. The sizes are parsed from the text
		/// boxes and converted from centimetres when needed. An exception inside the inner try sets
		/// the result to Cancel through the finally block. A parse exception before it is caught by
		/// the outer catch and leaves the result unchanged.
		/// </summary>
		private void buttonOK_Click(object sender, EventArgs e)
		{
			try
			{
				if (string.IsNullOrEmpty(textBoxWidth.Text) ||
					 string.IsNullOrEmpty(textBoxHeight.Text))
				{
					this.DialogResult = System.Windows.Forms.DialogResult.None;
					return;
				}

				float f = float.Parse(textBoxWidth.Text);
				float f2 = float.Parse(textBoxHeight.Text);

				switch (m_eCurrentUnits)
				{
					case UnitsEnu.Centimeters:
						f /= 2.54f;
						f2 /= 2.54f;
						break;
					case UnitsEnu.Inches:
						break;
				}

				bool bOK = false;

				try
				{
					RenderModeEnum eRenderModeEnum = RenderModeEnum.Solid;
					// Reverse of the mapping in Init; an index not listed keeps Solid.
					switch (comboBoxDefaultRenderingMode.SelectedIndex)
					{
						case 0: // "Solid"
							eRenderModeEnum = RenderModeEnum.Solid;
							break;
						case 1: // "Transparent"
							eRenderModeEnum = RenderModeEnum.Transparent;
							break;
						case 2:
							eRenderModeEnum = RenderModeEnum.SolidWireframe; //"Solid and Wireframe"
							break;
						case 3:
							eRenderModeEnum = RenderModeEnum.SolidOutline; //Solid and outline"
							break;
						case 4:
							eRenderModeEnum = RenderModeEnum.Illustration; //"Illustration"
							break;
						case 5:
							eRenderModeEnum = RenderModeEnum.ShadedIllustration; //Shaded illustration"
							break;
						case 6:
							eRenderModeEnum = RenderModeEnum.BoundingBox;
							break;
						case 7: // "Transparent Bounding Box"
							eRenderModeEnum = RenderModeEnum.TransparentBoundingBox;
							break;

						case 8://"Transparent Bounding Box Outline"
							eRenderModeEnum = RenderModeEnum.TransparentBoundingBoxOutline;
							break;

						case 9: // Wireframe
							eRenderModeEnum = RenderModeEnum.Wireframe;
							break;
						case 10: // Shaded wireframe
							eRenderModeEnum = RenderModeEnum.ShadedWireframe;
							break;
						case 11: // "Transparent Wireframe"
							eRenderModeEnum = RenderModeEnum.TransparentWireframe;
							break;
						case 12: // "Hidden Wireframe"
							eRenderModeEnum = RenderModeEnum.HiddenWireframe;
							break;
						case 13: // "Vertices"
							eRenderModeEnum = RenderModeEnum.Vertices;
							break;
						case 14: // "Shaded Vertices"
							eRenderModeEnum = RenderModeEnum.ShadedVertices;
							break;
					}

					View3DAddType eView3DAddType = View3DAddType.None;
					bool bAddFileViews = false;
					// Indices 0 and 1 both give LTFI_Orthoginal and differ only in AddFileViews,
					// matching the first switch in Init.
					switch (comboBoxAddStandardViews.SelectedIndex)
					{
						case 0: //"Parallel View (LTFI), Perspective View"
							eView3DAddType = View3DAddType.LTFI_Orthoginal;
							bAddFileViews = true;
							break;
						case 1: //"Parallel View (LTFI)"
							eView3DAddType = View3DAddType.LTFI_Orthoginal;
							break;
						case 2: //"Perspective View (LTFI)"
							eView3DAddType = View3DAddType.LTFI_Perspective;
							break;
						case 3: // "Parallel view (LTF) and Perspective View (LTFI)"
							eView3DAddType = View3DAddType.LTF_Orthoginal_I_Perspective;
							break;
						case 4: //"Perspective View (LTF) and Parallel view (LTFI)"
							eView3DAddType = View3DAddType.LTF_Perspective_I_Orthoginal;
							break;
						case 5: //"Parallel View (LTFRBB)"
							eView3DAddType = View3DAddType.LTFRBB_Orthoginal;
							break;
					}

					bOK = true;

					m_oThreeDSettings = new ThreeDSettings
					{
						Width = f,
						Height = f2,
						RenderMode = eRenderModeEnum,
						AddFileViews = bAddFileViews,
						View3DAddType = eView3DAddType,
						Background = buttonBackgroundColor.BackColor,
						Lighting = (Lighting3DEnum)comboBoxDefaultLighting.SelectedIndex,
						Landscape = radioButtonLandscape.Checked,
						UseSectionBox = checkBoxUseSectionBox.Checked,
						ExportProperties = checkBoxExportProperties.Checked
					};
				}
				finally
				{
					if (!bOK)
					{
						this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Saves the object built on OK, or the one given to Init if OK has not succeeded.
		/// </summary>
		public void SaveSettings()
		{
			m_oThreeDSettings.Save();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the controls and loads their text and layout from resources. The item order of
		/// the view, rendering and lighting combos must match the index mappings in Init and
		/// buttonOK_Click. Both check boxes start checked and the background starts black until
		/// Init overwrites them.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Dialog3DSettings));
			this.groupBoxAdd3DContent = new System.Windows.Forms.GroupBox();
			this.checkBoxExportProperties = new System.Windows.Forms.CheckBox();
			this.checkBoxUseSectionBox = new System.Windows.Forms.CheckBox();
			this.labelAddViews = new System.Windows.Forms.Label();
			this.labelUnits = new System.Windows.Forms.Label();
			this.radioButtonLandscape = new System.Windows.Forms.RadioButton();
			this.radioButtonPortrait = new System.Windows.Forms.RadioButton();
			this.comboBoxPageSize = new System.Windows.Forms.ComboBox();
			this.textBoxHeight = new Mirilix.Utilities.GUI.TextBoxEnterKey();
			this.textBoxWidth = new Mirilix.Utilities.GUI.TextBoxEnterKey();
			this.labelHeight = new System.Windows.Forms.Label();
			this.labelWidth = new System.Windows.Forms.Label();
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
			this.groupBoxAdd3DContent.Controls.Add(this.checkBoxExportProperties);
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
			// checkBoxExportProperties
			// 
			resources.ApplyResources(this.checkBoxExportProperties, "checkBoxExportProperties");
			this.checkBoxExportProperties.Checked = true;
			this.checkBoxExportProperties.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxExportProperties.Name = "checkBoxExportProperties";
			this.checkBoxExportProperties.UseVisualStyleBackColor = true;
			// 
			// checkBoxUseSectionBox
			// 
			resources.ApplyResources(this.checkBoxUseSectionBox, "checkBoxUseSectionBox");
			this.checkBoxUseSectionBox.Checked = true;
			this.checkBoxUseSectionBox.CheckState = System.Windows.Forms.CheckState.Checked;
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
			this.comboBoxPageSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPageSize.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxPageSize, "comboBoxPageSize");
			this.comboBoxPageSize.Name = "comboBoxPageSize";
			this.comboBoxPageSize.SelectedIndexChanged += new System.EventHandler(this.comboBoxPageSize_SelectedIndexChanged);
			// 
			// textBoxHeight
			// 
			resources.ApplyResources(this.textBoxHeight, "textBoxHeight");
			this.textBoxHeight.Name = "textBoxHeight";
			this.textBoxHeight.OnEnterKey += new Mirilix.Utilities.GUI.TextBoxEnterKey.EnterKeyHandler(this.textBoxHeight_OnEnterKey);
			this.textBoxHeight.Leave += new System.EventHandler(this.textBoxHeight_Leave);
			// 
			// textBoxWidth
			// 
			resources.ApplyResources(this.textBoxWidth, "textBoxWidth");
			this.textBoxWidth.Name = "textBoxWidth";
			this.textBoxWidth.OnEnterKey += new Mirilix.Utilities.GUI.TextBoxEnterKey.EnterKeyHandler(this.textBoxWidth_OnEnterKey);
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
			this.comboBoxAddStandardViews.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxAddStandardViews.FormattingEnabled = true;
			this.comboBoxAddStandardViews.Items.AddRange(new object[] {
				resources.GetString("comboBoxAddStandardViews.Items"),
				resources.GetString("comboBoxAddStandardViews.Items1"),
				resources.GetString("comboBoxAddStandardViews.Items2"),
				resources.GetString("comboBoxAddStandardViews.Items3"),
				resources.GetString("comboBoxAddStandardViews.Items4"),
				resources.GetString("comboBoxAddStandardViews.Items5")});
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
			this.comboBoxDefaultRenderingMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxDefaultRenderingMode.DropDownWidth = 220;
			this.comboBoxDefaultRenderingMode.FormattingEnabled = true;
			this.comboBoxDefaultRenderingMode.Items.AddRange(new object[] {
				resources.GetString("comboBoxDefaultRenderingMode.Items"),
				resources.GetString("comboBoxDefaultRenderingMode.Items1"),
				resources.GetString("comboBoxDefaultRenderingMode.Items2"),
				resources.GetString("comboBoxDefaultRenderingMode.Items3"),
				resources.GetString("comboBoxDefaultRenderingMode.Items4"),
				resources.GetString("comboBoxDefaultRenderingMode.Items5"),
				resources.GetString("comboBoxDefaultRenderingMode.Items6"),
				resources.GetString("comboBoxDefaultRenderingMode.Items7"),
				resources.GetString("comboBoxDefaultRenderingMode.Items8"),
				resources.GetString("comboBoxDefaultRenderingMode.Items9"),
				resources.GetString("comboBoxDefaultRenderingMode.Items10"),
				resources.GetString("comboBoxDefaultRenderingMode.Items11"),
				resources.GetString("comboBoxDefaultRenderingMode.Items12"),
				resources.GetString("comboBoxDefaultRenderingMode.Items13"),
				resources.GetString("comboBoxDefaultRenderingMode.Items14")});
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
			this.comboBoxDefaultLighting.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxDefaultLighting.FormattingEnabled = true;
			this.comboBoxDefaultLighting.Items.AddRange(new object[] {
				resources.GetString("comboBoxDefaultLighting.Items"),
				resources.GetString("comboBoxDefaultLighting.Items1"),
				resources.GetString("comboBoxDefaultLighting.Items2"),
				resources.GetString("comboBoxDefaultLighting.Items3"),
				resources.GetString("comboBoxDefaultLighting.Items4"),
				resources.GetString("comboBoxDefaultLighting.Items5"),
				resources.GetString("comboBoxDefaultLighting.Items6"),
				resources.GetString("comboBoxDefaultLighting.Items7"),
				resources.GetString("comboBoxDefaultLighting.Items8"),
				resources.GetString("comboBoxDefaultLighting.Items9"),
				resources.GetString("comboBoxDefaultLighting.Items10"),
				resources.GetString("comboBoxDefaultLighting.Items11")});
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
			this.buttonBackgroundColor.BackColor = System.Drawing.Color.Black;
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
	}

	/// <summary>
	/// Names a paper size and holds its width and height in inches. The printer constructor divides
	/// PaperSize values, which are in hundredths of an inch, by 100, so 850 x 1100 becomes 8.5 x
	/// 11.
	/// </summary>
	public class PageSizeItem: IComparable<PageSizeItem>
	{
		private string m_sText;
		private float m_fWidth;
		private float m_fHeight;

		public PageSizeItem(string pText, float pWidth, float pHeight)
		{
			m_fWidth = pWidth;
			m_fHeight = pHeight;
			m_sText = pText;
		}

		public PageSizeItem(System.Drawing.Printing.PaperSize paperSize)
		{
			m_fWidth = paperSize.Width / 100.0f;
			m_fHeight = paperSize.Height / 100.0f;
			m_sText = paperSize.PaperName;
		}

		public float Width
		{
			get
			{
				return m_fWidth;
			}
		}

		public float Height
		{
			get
			{
				return m_fHeight;
			}
		}

		public override string ToString()
		{
			return m_sText;
		}

		public void SetSize(float pWidth, float pHeight)
		{
			m_fWidth = pWidth;
			m_fHeight = pHeight;
		}

		#region IComparable<PageSizeItem> Members

		/// <summary>
		/// Orders items by their text with culture-sensitive string comparison; a null other
		/// returns -1, placing this item before it.
		/// </summary>
		public int CompareTo(PageSizeItem other)
		{
			if (other == null)
			{
				return -1;
			}

			return this.m_sText.CompareTo(other.m_sText);
		}

		#endregion
	}
}
