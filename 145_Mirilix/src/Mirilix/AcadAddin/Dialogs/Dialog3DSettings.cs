/*
 * Edits 3D export settings in a fixed dialog: page size and orientation, width and height, which
 * views to add, rendering mode, lighting, background colour and polyline export. Init copies a
 * ThreeDSettings object into the controls, turning enum values into combo-box indices, and fills
 * the page-size list from the brand printer's paper sizes. Width and height are kept in inches in
 * _width and _height, and the text boxes show them in centimetres when the application units are
 * CM. While code changes text or selections itself, _disableUpdates is set so the Leave,
 * CheckedChanged and SelectedIndexChanged handlers do nothing. The OK handler builds a new
 * ThreeDSettings from the controls, and SaveSettings saves whichever settings object is held at
 * that moment.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Plugin.Localization;
using Mirilix.Types.Core;
using Mirilix.Core.Utilities.UI.DropDown;
using DradeZa;
using DradeZa.PDFGraphics3D;
using System.Diagnostics.CodeAnalysis;
using Mirilix.Core.Utilities.UI;
using System.Drawing;
#endregion Using Statements

namespace Mirilix.AcadAddin.Dialogs
{
    /// <summary>
    /// A caller constructs the form, calls Init before showing it, and may call SaveSettings after
    /// it closes.
    /// </summary>
    public class Dialog3DSettings : Form
    {
        #region Instance Members

        /// <summary>
        /// Read from the application preferences in Init. Only INCH and CM are handled by the
        /// switches, and only CM converts values, so any other unit shows raw inch values.
        /// </summary>
        private Enums.UnitsEnu _currentUnits;
        /// <summary>
        /// Substring looked for in a page size's display text to decide whether its size is rounded
        /// to whole millimetres.
        /// </summary>
        private const string ISO_INDICATOR = "ISO";
        /// <summary>
        /// Decimal separator of the current culture, set in Init. The format routines strip it from
        /// the end of the text, so Init must run before any text box event, because EndsWith throws
        /// on a null argument.
        /// </summary>
        private string _separator;
        /// <summary>
        /// Re-entrancy guard: true while code sets text, radio states or the page-size selection,
        /// so the handlers those changes trigger return without recalculating.
        /// </summary>
        private bool _disableUpdates;       
        /// <summary>
        /// Stored width in inches. Parse failures and out-of-range input leave it unchanged.
        /// </summary>
        private float _width;
        /// <summary>
        /// Stored height in inches, kept under the same rules as _width.
        /// </summary>
        private float _height;
        /// <summary>
        /// Orientation last applied by the page-size handler. That handler compares it with the
        /// radio buttons to see whether width and height must be swapped.
        /// </summary>
        private bool _landscape;

        /// <summary>
        /// Designer component container, released in Dispose.
        /// </summary>
        private IContainer components;
        private GroupBox groupBoxAdd3DContentAcad;
        private CheckBox checkboxExportPolyLines;
        private Label labelAddViewsAcad;
        private Label labelUnits;
        private RadioButton radioButtonLandscapeAcad;
        private RadioButton radioButtonPortraitAcad;
        private ComboBox comboBoxPageSizeAcad;
        private TextBoxEnterKey textboxHeight;
        private TextBoxEnterKey textboxWidth;
        private Label labelHeightAcad;
        private Label labelWidthAcad;
        private ComboBox comboBoxAddViews;
        private Label labelPageSizeAcad;
        private GroupBox groupBoxViewsAcad;
        private ComboBox comboBoxRenderingMode;
        private Label labelDefaultRenderingModeAcad;
        private Label labelDefaultLightingAcad;
        private Button buttonBackgroundColors;
        private Label labelDefaultBackgroundColorsAcad;
        private Button button_OK;
        private Button button_CANCEL;
        private ComboBox comboBoxLighting;

        /// <summary>
        /// Replaced by the caller's object in Init and by a newly built object when OK succeeds.
        /// SaveSettings saves whichever of these is current.
        /// </summary>
        protected ThreeDSettings _threeDSettings = new ThreeDSettings();
        #endregion Instance Members

        #region Constructors

        /// <summary>
        /// LocalizeTextContent must follow InitializeComponent, because it writes into combo-box
        /// item slots that exist only after the designer's AddRange calls.
        /// </summary>
        public Dialog3DSettings()
        {
            InitializeComponent();
            LocalizeTextContent();

            ColorDropDown.AttachButton( buttonBackgroundColors, false, true, 
                false, OnButtonBackColors );
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Always returns true. Simple selections are set first. Orientation and text are then set
        /// with updates disabled, the page list is rebuilt, and finally updates are re-enabled so
        /// that picking a matching page size runs the page-size handler.
        /// </summary>
        public bool Init(ThreeDSettings threeDSettings)
        {
            _threeDSettings = threeDSettings;

            // Matches the culture that float.Parse uses later, so the trailing-separator check and
            // parsing agree.
            _separator = Application.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            _currentUnits = APreferences.Keg.ApplicationUnits;
            // For other units the label keeps the inches text set by LocalizeTextContent.
            switch (_currentUnits)
            {
                case Enums.UnitsEnu.INCH: labelUnits.Text = CoreLoc.Translated.UtilMsgUnitsInches; break;
                case Enums.UnitsEnu.CM: labelUnits.Text = CoreLoc.Translated.StrCM; break;
            }

            var nIndex = 0;

            // This mapping must stay the reverse of the switch in button_OK_Click and follow the
            // order of the localized items. Unknown values select the first entry.
            switch (threeDSettings.View3DAddType)
            {
                case DradeZa.PDFGraphics3D.View3DAddType.EAdd3DFront: nIndex = 0; break;
                case DradeZa.PDFGraphics3D.View3DAddType.EAdd3DIso: nIndex = 1; break;
                case DradeZa.PDFGraphics3D.View3DAddType.EAdd3DFrontIso: nIndex = 2; break;
                case DradeZa.PDFGraphics3D.View3DAddType.EAdd3DTear: nIndex = 3; break;
                case DradeZa.PDFGraphics3D.View3DAddType.EAdd3DFrontTear: nIndex = 4; break;
                case DradeZa.PDFGraphics3D.View3DAddType.EAdd3DIsoTear: nIndex = 5; break;
                default:nIndex = 0;break;
            }
            comboBoxAddViews.SelectedIndex = nIndex;
            buttonBackgroundColors.BackColor = threeDSettings.Background;

            // The lighting enum is cast straight to an index, so its values must line up with the
            // 12 localized items. A value outside 0 to 11 makes SelectedIndex throw
            // ArgumentOutOfRangeException.
            comboBoxLighting.SelectedIndex = (int)threeDSettings.Lighting;

            nIndex = 0;

            // Reverse of the rendering-mode switch in button_OK_Click. Any unlisted mode shows
            // index 0 (SHADED).
            switch (threeDSettings.RenderMode)
            {
                case RenderMode3D.RenderModeEnum.SHADED: nIndex = 0; break;
                case RenderMode3D.RenderModeEnum.SHADED_WIREFRAME: nIndex = 1; break;
                case RenderMode3D.RenderModeEnum.WIREFRAME: nIndex = 2; break;
                case RenderMode3D.RenderModeEnum.SHRINKED_SHADED: nIndex = 3; break;
                case RenderMode3D.RenderModeEnum.SHRINKED_WIREFRAME: nIndex = 4; break;
                case RenderMode3D.RenderModeEnum.SHRINKED_SHADED_WIREFRAME: nIndex = 5; break;
                case RenderMode3D.RenderModeEnum.OUTLINE_SHADED: nIndex = 6; break;
                case RenderMode3D.RenderModeEnum.OUTLINE_SHADED_WIREFRAME: nIndex = 7; break;
                case RenderMode3D.RenderModeEnum.OUTLINE_SHADED_DASHEDEDGE: nIndex =8;  break;
                case RenderMode3D.RenderModeEnum.OUTLINE_SHADED_WIREFRMAE_DASHEDEDGE: nIndex = 9; break;
                case RenderMode3D.RenderModeEnum.OUTLINE_SHADED_DASHEDEDGE_WITHOUTSILHOUETTE: nIndex = 10; break;
                case RenderMode3D.RenderModeEnum.SHADED_DASHEDEDGE: nIndex = 11; break;
                case RenderMode3D.RenderModeEnum.SHADED_WIREFRAME_DASHEDEDGE: nIndex = 12; break;
                case RenderMode3D.RenderModeEnum.SHADED_DASHEDEDGE_WITHOUTSILHOUETTE: nIndex = 13; break;
                case RenderMode3D.RenderModeEnum.SHADED_WIREFRMAE_DASHEDEDGE_WITHOUTSILHOUETTE: nIndex = 14; break;
                default:nIndex = 0;break;
            }
            comboBoxRenderingMode.SelectedIndex = nIndex;

            // Setting the radio buttons raises portrait's CheckedChanged, which calls the
            // page-size handler, and RefreshComboBox changes the selection. The guard makes both
            // calls return early here.
            _disableUpdates = true;

            _width = threeDSettings.Width;
            _height = threeDSettings.Height;
            _landscape = threeDSettings.Landscape;
            radioButtonLandscapeAcad.Checked = threeDSettings.Landscape;
            radioButtonPortraitAcad.Checked = !threeDSettings.Landscape;
            checkboxExportPolyLines.Checked = threeDSettings.ExportPolyLines;

            // Converts the stored inches for display. For example, a width of 8.5 in CM units
            // shows about 21.59.
            textboxWidth.Text = (_currentUnits == Enums.UnitsEnu.CM ? threeDSettings.Width * 2.54f : threeDSettings.Width).ToString();
            textboxHeight.Text = (_currentUnits == Enums.UnitsEnu.CM ? threeDSettings.Height * 2.54f : threeDSettings.Height).ToString();

            RefreshComboBox();
			// Re-enabled before the matching loop, so a selection change below runs the page-size
			// handler. For a preset, that handler disables the text boxes and reloads _width and
			// _height from the item.
			_disableUpdates = false;
            nIndex = 0;
            // Each item is compared with the stored size within 0.1 in both orientations, and the
            // first match wins. For example, an item of 8.27 by 11.69 matches stored 11.69 by 8.27
            // on the swapped test. nIndex counts from 0, including the custom entry. With no
            // match, the custom entry stays selected and the entered values remain.
            foreach (PageSizeItem item in comboBoxPageSizeAcad.Items)
            {
                float fWidthHeightDiff = Math.Abs(item.Width - threeDSettings.Width);
                float fHeightWidthDiff = Math.Abs(item.Height - threeDSettings.Height);
                if (fWidthHeightDiff < 0.1 && fHeightWidthDiff < 0.1)
                {
                    comboBoxPageSizeAcad.SelectedIndex = nIndex;

                    break;
                }
                fWidthHeightDiff = Math.Abs(item.Width - threeDSettings.Height);
                fHeightWidthDiff = Math.Abs(item.Height - threeDSettings.Width);
                if (fWidthHeightDiff < 0.1 && fHeightWidthDiff < 0.1)
                {
                    comboBoxPageSizeAcad.SelectedIndex = nIndex;

                    break;
                }

                nIndex++;
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the page-size list: the custom entry always first, then the printer's paper
        /// sizes in PageSizeItem's sort order. The page-size handler relies on index 0 being the
        /// custom entry that enables free entry of width and height.
        /// </summary>
        private void RefreshComboBox()
        {                    
            var ps = new System.Drawing.Printing.PrinterSettings();
            // The printer name determines which PaperSizes the loop below enumerates.
            ps.PrinterName = UtilitiesFactory.Worker.GetBrand().PrinterName;

            string pageSize = "";
            float devHeight = 11;
            float devWidth = 8.5f;
            comboBoxPageSizeAcad.Items.Clear();
            comboBoxPageSizeAcad.Items.Add(new PageSizeItem("<" + CoreLoc.Translated.STR_CUSTOM + ">", devHeight, devWidth));

            var sortedPageSize = new List<PageSizeItem>();
            foreach (System.Drawing.Printing.PaperSize pageSizeRawItem in ps.PaperSizes)
            {
                sortedPageSize.Add(new PageSizeItem(pageSizeRawItem));
            }
            // Uses PageSizeItem's default comparison. List.Sort throws InvalidOperationException
            // if the type defines none.
            sortedPageSize.Sort();

            for (int i = 0; i < sortedPageSize.Count; i++)
            {
                var psItem = sortedPageSize[i];
                comboBoxPageSizeAcad.Items.Add(psItem);
            }

            // Under Init's guard, this selection change does not run the page-size handler.
            comboBoxPageSizeAcad.SelectedIndex = 0;

            if (!string.IsNullOrEmpty(pageSize))
            {
                comboBoxPageSizeAcad.Text = pageSize;
            }

        }
        /// <summary>
        /// Saves the settings object held at this moment: the caller's object if OK never
        /// succeeded, otherwise the one built in button_OK_Click.
        /// </summary>
        public void SaveSettings()
        {
            _threeDSettings.Save();
        }
        #endregion Public Methods

        #region Event Handlers

        /// <summary>
        /// Skipped while code is changing values, so focus moving during an update does not
        /// reformat the text.
        /// </summary>
        private void textBoxWidth_Leave(object sender, EventArgs e)
        {
            if (!_disableUpdates)
                FormatWidthText();
        }

        /// <summary>
        /// Enter always reformats, with no guard.
        /// </summary>
        private void textBoxWidth_OnEnterKey(TextBoxEnterKey pTextBox)
        {
            FormatWidthText();
        }

        /// <summary>
        /// Formats the text that is in the Width text box
        /// </summary>
        private void FormatWidthText()
        {
            // Strip off the decimal point if it is on the end, this will cause a crash otherwise as it
            // can't be converted to a float folling the decimal point
            if (textboxWidth.Text.EndsWith(_separator))
                textboxWidth.Text = textboxWidth.Text.Substring(0, textboxWidth.Text.Length - _separator.Length);

            // Starts from the last valid width, so an empty, unparsable or out-of-range entry
            // falls back to it when SetWidthText rewrites the box.
            float newWidth = _width;

            try
            {
                if (textboxWidth.Text.Length > 0)
                {
                    newWidth = float.Parse(textboxWidth.Text);
                    switch (_currentUnits)
                    {
                        // Converts centimetres to inches so the range check and storage are always
                        // in inches.
                        case Enums.UnitsEnu.CM: newWidth /= 2.54f; break;
                    }

                    // Accepts 1 to 200 inches. For example, 30 cm becomes 11.81 and is kept, while
                    // 600 cm becomes 236.2 and is rejected, so the previous width is shown again.
                    if (newWidth <= 200f && newWidth >= 1f)
                        _width = newWidth;
                }
            }
            catch
            {
                // Ignore parse errors here, the previous value is restored below
            }

            // Always reset
            SetWidthText();
        }

        /// <summary>
        /// Sets the Width text box to the values stored in _width based on the units
        /// </summary>
        private void SetWidthText()
        {
            // Guarded so that rewriting the text cannot trigger another reformat. The value comes
            // from _width, so the box always shows the stored width, not the typed text.
            _disableUpdates = true;

            switch (_currentUnits)
            {
                case Enums.UnitsEnu.INCH: textboxWidth.Text = _width.ToString(); break;
                // Full float precision is printed, so centimetre values may show several decimals.
                case Enums.UnitsEnu.CM: textboxWidth.Text = (_width * 2.54f).ToString(); break;
            }

            _disableUpdates = false;
        }

        private void textBoxHeight_OnEnterKey(TextBoxEnterKey pTextBox)
        {
            FormatHeightText();
        }

        private void textBoxHeight_Leave(object sender, EventArgs e)
        {
            if (!_disableUpdates)
                FormatHeightText();
        }

        /// <summary>
        /// Formates the text that is in the Height text box
        /// </summary>
        private void FormatHeightText()
        {
            // Strip off the decimal point if it is on the end, this will cause a crash otherwise as it
            // can't be converted to a float folling the decimal point
            if (textboxHeight.Text.EndsWith(_separator))
                textboxHeight.Text = textboxHeight.Text.Substring(0, textboxHeight.Text.Length - _separator.Length);

            // Same rules as for the width: empty or bad input restores the last valid height, and
            // the range is 1 to 200 inches after CM conversion.
            float newHeight = _height;

            try
            {
                if (textboxHeight.Text.Length > 0)
                {
                    newHeight = float.Parse(textboxHeight.Text);
                    switch (_currentUnits)
                    {
                        case Enums.UnitsEnu.CM: newHeight /= 2.54f; break;
                    }

                    if (newHeight <= 200f && newHeight >= 1f)
                        _height = newHeight;
                }
            }
            catch
            {
                // Ignore parse errors here, the previous value is restored below
            }

            // Always reset
            SetHeightText();
        }

        /// <summary>
        /// Sets the height text box to the values stored in _height based on the units
        /// </summary>
        private void SetHeightText()
        {
            // Mirrors SetWidthText for the height box.
            _disableUpdates = true;

            switch (_currentUnits)
            {
                case Enums.UnitsEnu.INCH: textboxHeight.Text = _height.ToString(); break;
                case Enums.UnitsEnu.CM: textboxHeight.Text = (_height * 2.54f).ToString(); break;
            }

            _disableUpdates = false;
        }

        /// <summary>
        /// Only the portrait button is wired. Both buttons sit in the same group box with automatic
        /// checking, so choosing either one changes portrait's Checked state, and every orientation
        /// change reaches the page-size handler.
        /// </summary>
        private void radioButtonPortrait_CheckedChanged(object sender, EventArgs e)
        {
            comboBoxPageSize_SelectedIndexChanged(sender, e);
        }  

        /// <summary>
        /// The OK button's DialogResult is OK, so the form closes with OK unless this handler sets
        /// None (stay open) or Cancel.
        /// </summary>
        private void button_OK_Click(object sender, EventArgs e)
        {
            try
            {
                // An empty box keeps the dialog open by setting DialogResult to None.
                if (String.IsNullOrEmpty(textboxWidth.Text) || String.IsNullOrEmpty(textboxHeight.Text))
                {
                    DialogResult = DialogResult.None;

                    return;
                }

                // Values are parsed from the text boxes as shown and converted back to inches
                // below. For example, 21.59 cm becomes 8.5.
                float width = float.Parse(textboxWidth.Text);
                float height = float.Parse(textboxHeight.Text);

                switch (_currentUnits)
                {
                    case Enums.UnitsEnu.CM:
                        width /= 2.54f;
                        height /= 2.54f;
                        break;
                }

                var _ = comboBoxPageSizeAcad.SelectedItem;

                var bPass = false;

                try
                {
                    RenderMode3D.RenderModeEnum renderingMode = RenderMode3D.RenderModeEnum.SHADED;
                    // Reverse of the mapping in Init. If no index matches, SHADED is kept.
                    switch (comboBoxRenderingMode.SelectedIndex)
                    {
                        case (0):
                            renderingMode = RenderMode3D.RenderModeEnum.SHADED; break;
                        case (1):
                            renderingMode = RenderMode3D.RenderModeEnum.SHADED_WIREFRAME; break;
                        case (2):
                            renderingMode = RenderMode3D.RenderModeEnum.WIREFRAME; break;
                        case (3):
                            renderingMode = RenderMode3D.RenderModeEnum.SHRINKED_SHADED; break;
                        case (4):
                            renderingMode = RenderMode3D.RenderModeEnum.SHRINKED_WIREFRAME; break;
                        case (5):
                            renderingMode = RenderMode3D.RenderModeEnum.SHRINKED_SHADED_WIREFRAME; break;
                        case (6):
                            renderingMode = RenderMode3D.RenderModeEnum.OUTLINE_SHADED; break;
                        case (7):
                            renderingMode = RenderMode3D.RenderModeEnum.OUTLINE_SHADED_WIREFRAME; break;
                        case (8):
                            renderingMode = RenderMode3D.RenderModeEnum.OUTLINE_SHADED_DASHEDEDGE; break;
                        case (9):
                            renderingMode = RenderMode3D.RenderModeEnum.OUTLINE_SHADED_WIREFRMAE_DASHEDEDGE; break;
                        case (10):
                            renderingMode = RenderMode3D.RenderModeEnum.OUTLINE_SHADED_DASHEDEDGE_WITHOUTSILHOUETTE; break;
                        case (11):
                            renderingMode = RenderMode3D.RenderModeEnum.SHADED_DASHEDEDGE; break;
                        case (12):
                            renderingMode = RenderMode3D.RenderModeEnum.SHADED_WIREFRAME_DASHEDEDGE; break;
                        case (13):
                            renderingMode = RenderMode3D.RenderModeEnum.SHADED_DASHEDEDGE_WITHOUTSILHOUETTE; break;
                        case (14):
                            renderingMode = RenderMode3D.RenderModeEnum.SHADED_WIREFRMAE_DASHEDEDGE_WITHOUTSILHOUETTE; break;
                    }

					View3DAddType viewAmount = default(View3DAddType);
                    // An index with no case, such as -1 when nothing is selected, leaves the
                    // enum's default value.
                    switch (comboBoxAddViews.SelectedIndex)
                    {
                        case 0: viewAmount = View3DAddType.EAdd3DFront; break;
                        case 1: viewAmount = View3DAddType.EAdd3DIso; break;
                        case 2: viewAmount = View3DAddType.EAdd3DFrontIso; break;
                        case 3: viewAmount = View3DAddType.EAdd3DTear; break;
                        case 4: viewAmount = View3DAddType.EAdd3DFrontTear; break;
                        case 5: viewAmount = View3DAddType.EAdd3DIsoTear; break;
                    }  

                    // Set only after both mappings succeed. If anything before this throws, the
                    // finally block changes the result to Cancel.
                    bPass = true;

                    // A new object replaces the one passed to Init, so the caller's instance is
                    // not modified by OK.
                    _threeDSettings = new ThreeDSettings
                    {
                        Width = width,
                        Height = height,

                        RenderMode = renderingMode,
                        View3DAddType = viewAmount,
                        Background = buttonBackgroundColors.BackColor,
                        Lighting = (Lighting3D.Lighting3DEnum)((byte)comboBoxLighting.SelectedIndex),
                        Landscape = radioButtonLandscapeAcad.Checked,
                        ExportPolyLines = checkboxExportPolyLines.Checked
                    };

                }
                finally
                {
                    if (!bPass)
                        DialogResult = DialogResult.Cancel;
                }
            }
            catch
            {
            }
        }

        private void OnButtonBackColors(Color pColor)
        {
        }
      
     
        /// <summary>
        /// Recalculates width and height when the page size or orientation changes, then rewrites
        /// both boxes. The guard blocks the re-entry caused by the radio and text changes made
        /// here.
        /// </summary>
        private void comboBoxPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_disableUpdates)
            {
                _disableUpdates = true;

                // Only the custom entry at index 0 allows typing dimensions. Presets lock both
                // boxes.
                if (comboBoxPageSizeAcad.SelectedIndex == 0)
                {
                    textboxHeight.Enabled = true;
                    textboxWidth.Enabled = true;
                }
                else
                {
                    textboxHeight.Enabled = false;
                    textboxWidth.Enabled = false;
                }

                // Every item is a PageSizeItem, so the cast yields an object whenever an item is
                // selected. Template sizes lock the orientation buttons.
                var pageSizeSelected = comboBoxPageSizeAcad.SelectedItem as PageSizeItem;
                radioButtonLandscapeAcad.Enabled = !pageSizeSelected.IsTemplate;
                radioButtonPortraitAcad.Enabled = !pageSizeSelected.IsTemplate;

                if (radioButtonPortraitAcad.Checked)
                {
                    // Custom size: the typed values are read back. If the stored orientation was
                    // landscape, the boxes are read crosswise. For example, landscape width 11 and
                    // height 8.5 become portrait width 8.5 and height 11. A failed TryParse sets
                    // the field to 0.
                    if (textboxWidth.Enabled && (!string.IsNullOrEmpty(textboxWidth.Text)))
                    {
                        if (_landscape)
                        {
                            float.TryParse(textboxHeight.Text, out _width);
                            float.TryParse(textboxWidth.Text, out _height);
                        }
                        else
                        {
                            float.TryParse(textboxHeight.Text, out _height);
                            float.TryParse(textboxWidth.Text, out _width);
                        }
                        if (_currentUnits == Enums.UnitsEnu.CM)
                        {
                            _width /= 2.54f;
                            _height /= 2.54f;
                        }
                    }
                    else
                    {
                        // Preset in portrait: the item's width and height are used as they are.
                        _height = pageSizeSelected.Height;
                        _width = pageSizeSelected.Width;
                        ProcessRoundPageSize(
                            pageSizeSelected.ToString().Contains(ISO_INDICATOR));
                    }
                    _landscape = false;
                }
                else
                {
                    // Landscape branch: same as the portrait branch, with the swap applied when
                    // the previous orientation was portrait.
                    if (textboxWidth.Enabled && (!string.IsNullOrEmpty(textboxWidth.Text)))
                    {
                        if (!_landscape)
                        {
                            float.TryParse(textboxHeight.Text, out _width);
                            float.TryParse(textboxWidth.Text, out _height);
                        }
                        else
                        {
                            float.TryParse(textboxHeight.Text, out _height);
                            float.TryParse(textboxWidth.Text, out _width);
                        }
                        if (_currentUnits == Enums.UnitsEnu.CM)
                        {
                            _width /= 2.54f;
                            _height /= 2.54f;
                        }
                    }
                    else
                    {
                        // Preset in landscape: the item's dimensions are swapped so that width
                        // holds the longer side when the item is portrait.
                        _height = pageSizeSelected.Width;
                        _width = pageSizeSelected.Height;
                        ProcessRoundPageSize(
                            pageSizeSelected.ToString().Contains(ISO_INDICATOR));
                    }
                    _landscape = true;
                }

                // Both boxes are redrawn from the recomputed inch values, converted to centimetres
                // when the units are CM.
                SetWidthText();
                SetHeightText();
                _disableUpdates = false;
            }
        }

        /// <summary>
        /// Rounds width and height to whole millimetres.
        /// </summary>
        /// <param name="pIsIso">If size is ISO based then round both width and height
        /// to nearest millimetre.</param>
        private void ProcessRoundPageSize( bool pIsIso )
        {
            // Only sizes whose text contains "ISO" are rounded. For example, 8.27 inches becomes
            // 210.058 mm, which rounds to 210 and is stored as 8.2677 inches.
            if (pIsIso)
            {
                // round to nearest millimetre.
                var width = (int)Math.Round(_width * 25.4f);
                // back to Inches
                _width = width / 25.4f;

                // round to nearest millimetre.
                var height = (int)Math.Round(_height * 25.4f);
                // back to Inches
                _height = height / 25.4f;
            }
        }    
        
        #endregion Event Handlers

        #region Utility Methods

        /// <summary>
        /// Replaces the designer's placeholder item strings by index. The item order set here is
        /// the index order that Init and button_OK_Click map to enum values.
        /// </summary>
        private void LocalizeTextContent()
        {
            button_CANCEL.Text = CoreLoc.Translated.ButtonCancel;
            button_OK.Text = CoreLoc.Translated.M_oButtonOK;
            checkboxExportPolyLines.Text = CoreLoc.Translated.CheckBoxExportPolyLines;
            comboBoxAddViews.Items[0] = CoreLoc.Translated.ComboBoxAddViewsItems;
            comboBoxAddViews.Items[1] = CoreLoc.Translated.ComboBoxAddViewsItems1;
            comboBoxAddViews.Items[2] = CoreLoc.Translated.ComboBoxAddViewsItems2;
            comboBoxAddViews.Items[3] = CoreLoc.Translated.ComboBoxAddViewsItems3;
            comboBoxAddViews.Items[4] = CoreLoc.Translated.ComboBoxAddViewsItems4;
            comboBoxAddViews.Items[5] = CoreLoc.Translated.ComboBoxAddViewsItems5;
            comboBoxLighting.Items[0] = CoreLoc.Translated.ComboBoxLightingItems;
            comboBoxLighting.Items[1] = CoreLoc.Translated.ComboBoxLightingItems1;
            comboBoxLighting.Items[10] = CoreLoc.Translated.ComboBoxLightingItems10;
            comboBoxLighting.Items[11] = CoreLoc.Translated.ComboBoxLightingItems11;
            comboBoxLighting.Items[2] = CoreLoc.Translated.ComboBoxLightingItems2;
            comboBoxLighting.Items[3] = CoreLoc.Translated.ToolBarButton6;
            comboBoxLighting.Items[4] = CoreLoc.Translated.ComboBoxLightingItems4;
            comboBoxLighting.Items[5] = CoreLoc.Translated.ComboBoxLightingItems5;
            comboBoxLighting.Items[6] = CoreLoc.Translated.ComboBoxLightingItems6;
            comboBoxLighting.Items[7] = CoreLoc.Translated.ComboBoxLightingItems7;
            comboBoxLighting.Items[8] = CoreLoc.Translated.ComboBoxLightingItems8;
            comboBoxLighting.Items[9] = CoreLoc.Translated.ComboBoxLightingItems9;
            comboBoxRenderingMode.Items[0] = CoreLoc.Translated.ComboBoxRenderingModeItems;
            comboBoxRenderingMode.Items[1] = CoreLoc.Translated.ComboBoxRenderingModeItems1;
            comboBoxRenderingMode.Items[10] = CoreLoc.Translated.ComboBoxRenderingModeItems10;
            comboBoxRenderingMode.Items[11] = CoreLoc.Translated.ComboBoxRenderingModeItems11;
            comboBoxRenderingMode.Items[12] = CoreLoc.Translated.ComboBoxRenderingModeItems12;
            comboBoxRenderingMode.Items[13] = CoreLoc.Translated.ComboBoxRenderingModeItems13;
            comboBoxRenderingMode.Items[14] = CoreLoc.Translated.ComboBoxRenderingModeItems14;
            comboBoxRenderingMode.Items[2] = CoreLoc.Translated.ComboBoxRenderingModeItems2;
            comboBoxRenderingMode.Items[3] = CoreLoc.Translated.ComboBoxRenderingModeItems3;
            comboBoxRenderingMode.Items[4] = CoreLoc.Translated.ComboBoxRenderingModeItems4;
            comboBoxRenderingMode.Items[5] = CoreLoc.Translated.ComboBoxRenderingModeItems5;
            comboBoxRenderingMode.Items[6] = CoreLoc.Translated.ComboBoxRenderingModeItems6;
            comboBoxRenderingMode.Items[7] = CoreLoc.Translated.ComboBoxRenderingModeItems7;
            comboBoxRenderingMode.Items[8] = CoreLoc.Translated.ComboBoxRenderingModeItems8;
            comboBoxRenderingMode.Items[9] = CoreLoc.Translated.ComboBoxRenderingModeItems9;
            groupBoxAdd3DContentAcad.Text = CoreLoc.Translated.GroupBoxAdd3DContent;
            groupBoxViewsAcad.Text = CoreLoc.Translated.GroupBoxViewsAcad;
            labelAddViewsAcad.Text = CoreLoc.Translated.LabelAddViewsAcad;
            labelDefaultBackgroundColorsAcad.Text = CoreLoc.Translated.LabelDefaultBackgroundColorsAcad;
            labelDefaultLightingAcad.Text = CoreLoc.Translated.LabelDefaultLighting;
            labelDefaultRenderingModeAcad.Text = CoreLoc.Translated.LabelDefaultRenderingModeAcad;
            labelHeightAcad.Text = CoreLoc.Translated.LabelHeightAcad;
            labelPageSizeAcad.Text = CoreLoc.Translated.LabelPageSizeAcad;
            labelWidthAcad.Text = CoreLoc.Translated.LabelWidthAcad;
            radioButtonLandscapeAcad.Text = CoreLoc.Translated.RadioButtonLandscapeAcad;
            radioButtonPortraitAcad.Text = CoreLoc.Translated.RadioButtonPortraitAcad;
            // Inches is the default label. Init overwrites it for INCH and CM units.
            labelUnits.Text = CoreLoc.Translated.StrInches;
            this.Text = CoreLoc.Translated.Text_Dialog3DSettings;
            this.Text = CoreLoc.Translated.Text_Dialog3DSettings;
            labelUnits.Text = CoreLoc.Translated.StrInches;
        }
        #endregion Utility Methods

        #region Windows Form Designer generated code

        /// <summary>
        /// Disposes the designer container when disposing managed resources, then defers to the
        /// base form.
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
        /// Creates and lays out the controls from resources and wires the event handlers: Leave and
        /// Enter on both text boxes, selection change on the page-size list, CheckedChanged on
        /// portrait only, and Click on OK. Defaults include polyline export checked and a black
        /// background button.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(Dialog3DSettings));
            groupBoxAdd3DContentAcad = new GroupBox();
            checkboxExportPolyLines = new CheckBox();
            labelAddViewsAcad = new Label();
            labelUnits = new Label();
            radioButtonLandscapeAcad = new RadioButton();
            radioButtonPortraitAcad = new RadioButton();
            comboBoxPageSizeAcad = new ComboBox();
            textboxHeight = new TextBoxEnterKey();
            textboxWidth = new TextBoxEnterKey();
            labelHeightAcad = new Label();
            labelWidthAcad = new Label();
            comboBoxAddViews = new ComboBox();
            labelPageSizeAcad = new Label();
            groupBoxViewsAcad = new GroupBox();
            comboBoxLighting = new ComboBox();
            comboBoxRenderingMode = new ComboBox();
            labelDefaultRenderingModeAcad = new Label();
            labelDefaultLightingAcad = new Label();
            buttonBackgroundColors = new Button();
            labelDefaultBackgroundColorsAcad = new Label();
            button_OK = new Button();
            button_CANCEL = new Button();
            groupBoxAdd3DContentAcad.SuspendLayout();
            groupBoxViewsAcad.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxAdd3DContentAcad
            // 
            resources.ApplyResources(groupBoxAdd3DContentAcad, "groupBoxAdd3DContentAcad");
            groupBoxAdd3DContentAcad.Controls.Add(checkboxExportPolyLines);
            groupBoxAdd3DContentAcad.Controls.Add(labelAddViewsAcad);
            groupBoxAdd3DContentAcad.Controls.Add(labelUnits);
            groupBoxAdd3DContentAcad.Controls.Add(radioButtonLandscapeAcad);
            groupBoxAdd3DContentAcad.Controls.Add(radioButtonPortraitAcad);
            groupBoxAdd3DContentAcad.Controls.Add(comboBoxPageSizeAcad);
            groupBoxAdd3DContentAcad.Controls.Add(textboxHeight);
            groupBoxAdd3DContentAcad.Controls.Add(textboxWidth);
            groupBoxAdd3DContentAcad.Controls.Add(labelHeightAcad);
            groupBoxAdd3DContentAcad.Controls.Add(labelWidthAcad);
            groupBoxAdd3DContentAcad.Controls.Add(comboBoxAddViews);
            groupBoxAdd3DContentAcad.Controls.Add(labelPageSizeAcad);
            groupBoxAdd3DContentAcad.Name = "groupBoxAdd3DContentAcad";
            groupBoxAdd3DContentAcad.TabStop = false;
            // 
            // checkboxExportPolyLines
            // 
            resources.ApplyResources(checkboxExportPolyLines, "checkboxExportPolyLines");
            checkboxExportPolyLines.Checked = true;
            checkboxExportPolyLines.CheckState = CheckState.Checked;
            checkboxExportPolyLines.Name = "checkboxExportPolyLines";
            checkboxExportPolyLines.UseVisualStyleBackColor = true;
            // 
            // labelAddViewsAcad
            // 
            resources.ApplyResources(labelAddViewsAcad, "labelAddViewsAcad");
            labelAddViewsAcad.Name = "labelAddViewsAcad";
            // 
            // labelUnits
            // 
            resources.ApplyResources(labelUnits, "labelUnits");
            labelUnits.Name = "labelUnits";
            // 
            // radioButtonLandscapeAcad
            // 
            resources.ApplyResources(radioButtonLandscapeAcad, "radioButtonLandscapeAcad");
            radioButtonLandscapeAcad.Name = "radioButtonLandscapeAcad";
            radioButtonLandscapeAcad.TabStop = true;
            radioButtonLandscapeAcad.UseVisualStyleBackColor = true;
            // 
            // radioButtonPortraitAcad
            // 
            resources.ApplyResources(radioButtonPortraitAcad, "radioButtonPortraitAcad");
            radioButtonPortraitAcad.Name = "radioButtonPortraitAcad";
            radioButtonPortraitAcad.TabStop = true;
            radioButtonPortraitAcad.UseVisualStyleBackColor = true;
            radioButtonPortraitAcad.CheckedChanged += new EventHandler(radioButtonPortrait_CheckedChanged);
            // 
            // comboBoxPageSizeAcad
            // 
            comboBoxPageSizeAcad.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxPageSizeAcad.FormattingEnabled = true;
            resources.ApplyResources(comboBoxPageSizeAcad, "comboBoxPageSizeAcad");
            comboBoxPageSizeAcad.Name = "comboBoxPageSizeAcad";
            comboBoxPageSizeAcad.SelectedIndexChanged += new EventHandler(comboBoxPageSize_SelectedIndexChanged);
            // 
            // textboxHeight
            // 
            resources.ApplyResources(textboxHeight, "textboxHeight");
            textboxHeight.Name = "textboxHeight";
            textboxHeight.OnEnterKey += new TextBoxEnterKey.EnterKeyHandler(textBoxHeight_OnEnterKey);
            textboxHeight.Leave += new EventHandler(textBoxHeight_Leave);
            // 
            // textboxWidth
            // 
            resources.ApplyResources(textboxWidth, "textboxWidth");
            textboxWidth.Name = "textboxWidth";
            textboxWidth.OnEnterKey += new TextBoxEnterKey.EnterKeyHandler(textBoxWidth_OnEnterKey);
            textboxWidth.Leave += new EventHandler(textBoxWidth_Leave);
            // 
            // labelHeightAcad
            // 
            resources.ApplyResources(labelHeightAcad, "labelHeightAcad");
            labelHeightAcad.Name = "labelHeightAcad";
            // 
            // labelWidthAcad
            // 
            resources.ApplyResources(labelWidthAcad, "labelWidthAcad");
            labelWidthAcad.Name = "labelWidthAcad";
            // 
            // comboBoxAddViews
            // 
            comboBoxAddViews.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxAddViews.FormattingEnabled = true;
            comboBoxAddViews.Items.AddRange(new object[] {
                "comboBoxAddViews.Items",
                "comboBoxAddViews.Items1",
                "comboBoxAddViews.Items2",
                "comboBoxAddViews.Items3",
                "comboBoxAddViews.Items4",
                "comboBoxAddViews.Items5"});
            resources.ApplyResources(comboBoxAddViews, "comboBoxAddViews");
            comboBoxAddViews.Name = "comboBoxAddViews";
            // 
            // labelPageSizeAcad
            // 
            resources.ApplyResources(labelPageSizeAcad, "labelPageSizeAcad");
            labelPageSizeAcad.Name = "labelPageSizeAcad";
            // 
            // groupBoxViewsAcad
            // 
            resources.ApplyResources(groupBoxViewsAcad, "groupBoxViewsAcad");
            groupBoxViewsAcad.Controls.Add(comboBoxLighting);
            groupBoxViewsAcad.Controls.Add(comboBoxRenderingMode);
            groupBoxViewsAcad.Controls.Add(labelDefaultRenderingModeAcad);
            groupBoxViewsAcad.Controls.Add(labelDefaultLightingAcad);
            groupBoxViewsAcad.Controls.Add(buttonBackgroundColors);
            groupBoxViewsAcad.Controls.Add(labelDefaultBackgroundColorsAcad);
            groupBoxViewsAcad.Name = "groupBoxViewsAcad";
            groupBoxViewsAcad.TabStop = false;
            // 
            // comboBoxLighting
            // 
            comboBoxLighting.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxLighting.DropDownWidth = 189;
            comboBoxLighting.FormattingEnabled = true;
            comboBoxLighting.Items.AddRange(new object[] {
                "comboBoxLighting.Items",
                "comboBoxLighting.Items1",
                "comboBoxLighting.Items2",
                "comboBoxLighting.Items3",
                "comboBoxLighting.Items4",
                "comboBoxLighting.Items5",
                "comboBoxLighting.Items6",
                "comboBoxLighting.Items7",
                "comboBoxLighting.Items8",
                "comboBoxLighting.Items9",
                "comboBoxLighting.Items10",
                "comboBoxLighting.Items11"});
            resources.ApplyResources(comboBoxLighting, "comboBoxLighting");
            comboBoxLighting.Name = "comboBoxLighting";
            // 
            // comboBoxRenderingMode
            // 
            comboBoxRenderingMode.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxRenderingMode.DropDownWidth = 220;
            comboBoxRenderingMode.FormattingEnabled = true;
            comboBoxRenderingMode.Items.AddRange(new object[] {
                "comboBoxRenderingMode.Items",
                "comboBoxRenderingMode.Items1",
                "comboBoxRenderingMode.Items2",
                "comboBoxRenderingMode.Items3",
                "comboBoxRenderingMode.Items4",
                "comboBoxRenderingMode.Items5",
                "comboBoxRenderingMode.Items6",
                "comboBoxRenderingMode.Items7",
                "comboBoxRenderingMode.Items8",
                "comboBoxRenderingMode.Items9",
                "comboBoxRenderingMode.Items10",
                "comboBoxRenderingMode.Items11",
                "comboBoxRenderingMode.Items12",
                "comboBoxRenderingMode.Items13",
                "comboBoxRenderingMode.Items14"});
            resources.ApplyResources(comboBoxRenderingMode, "comboBoxRenderingMode");
            comboBoxRenderingMode.Name = "comboBoxRenderingMode";
            // 
            // labelDefaultRenderingModeAcad
            // 
            resources.ApplyResources(labelDefaultRenderingModeAcad, "labelDefaultRenderingModeAcad");
            labelDefaultRenderingModeAcad.Name = "labelDefaultRenderingModeAcad";
            // 
            // labelDefaultLightingAcad
            // 
            resources.ApplyResources(labelDefaultLightingAcad, "labelDefaultLightingAcad");
            labelDefaultLightingAcad.Name = "labelDefaultLightingAcad";
            // 
            // buttonBackgroundColors
            // 
            buttonBackgroundColors.BackColor = Color.Black;
            resources.ApplyResources(buttonBackgroundColors, "buttonBackgroundColors");
            buttonBackgroundColors.Name = "buttonBackgroundColors";
            buttonBackgroundColors.UseVisualStyleBackColor = false;
            // 
            // labelDefaultBackgroundColorsAcad
            // 
            resources.ApplyResources(labelDefaultBackgroundColorsAcad, "labelDefaultBackgroundColorsAcad");
            labelDefaultBackgroundColorsAcad.Name = "labelDefaultBackgroundColorsAcad";
            // 
            // button_OK
            // 
            button_OK.DialogResult = DialogResult.OK;
            resources.ApplyResources(button_OK, "button_OK");
            button_OK.Name = "button_OK";
            button_OK.UseVisualStyleBackColor = true;
            button_OK.Click += new EventHandler(button_OK_Click);
            // 
            // button_CANCEL
            // 
            button_CANCEL.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(button_CANCEL, "button_CANCEL");
            button_CANCEL.Name = "button_CANCEL";
            button_CANCEL.UseVisualStyleBackColor = true;
            // 
            // Dialog3DSettings
            // 
            AcceptButton = button_OK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            CancelButton = button_CANCEL;
            this.Controls.Add(button_CANCEL);
            this.Controls.Add(button_OK);
            this.Controls.Add(groupBoxViewsAcad);
            this.Controls.Add(groupBoxAdd3DContentAcad);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            this.Name = "Dialog3DSettings";
            ShowIcon = false;
            ShowInTaskbar = false;
            groupBoxAdd3DContentAcad.ResumeLayout(false);
            groupBoxAdd3DContentAcad.PerformLayout();
            groupBoxViewsAcad.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion Windows Form Designer generated code
    }
}
