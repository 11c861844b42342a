/*
 * Shows a dialog for editing a ThreeDSettings value: page width and height, orientation, page
 * size, views to add, rendering mode, lighting, background colour and polyline export. Init copies
 * the incoming settings into the controls, converting stored inches to centimetres when the
 * application uses centimetres, then selects a printer paper size that matches the stored
 * dimensions. While the dialog is open, _width and _height hold the page size in inches, and the
 * page-size, orientation and text-box handlers keep them and the displayed text in step;
 * _disableUpdates stops those handlers from reacting to the dialog's own changes. The OK handler
 * builds a new settings object from the controls, and SaveSettings persists whichever object the
 * field holds at that point.
 */
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.UI;
using Mirilix.Core.Utilities.UI.DropDown;
using Mirilix.Windows.Utilities.UI.DropDown;
using DradeZa;
using Mirilix.Plugin.Localization;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using Mirilix.Types.Core.Enums;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa.PDFGraphics3D;

namespace Mirilix.AcadAddin.Dialogs
{
    /// <summary>
    /// Combo indexes link the controls to the enums, so the switches in Init and button_OK_Click
    /// must follow the item order built in InitializeComponent and renamed in LocalizeTextContent.
    /// </summary>
    public class Dialog3DSettings : Form
    {
        /// <summary>
        /// Substring looked for in a page size item's display text; a match makes
        /// ProcessRoundPageSize snap that item's dimensions to whole millimetres.
        /// </summary>
        private const string ISO_INDICATOR = @"ISO";
        /// <summary>
        /// Display unit, read once in Init from APreferences.Keg.ApplicationUnits. Only Inches and
        /// Centimeters affect the shown numbers; with any other value SetWidthText and
        /// SetHeightText leave the text untouched.
        /// </summary>
        private UnitsEnu _currentUnits;
        /// <summary>
        /// Decimal separator of the current culture. It is removed from the end of typed text
        /// before parsing, so a half-typed entry such as "8" followed by the separator parses as 8.
        /// </summary>
        private string _separator;
        /// <summary>
        /// Re-entrancy guard: while it is true, the page-size handler and the Leave handlers return
        /// at once, so text and selection changes made by the dialog itself are not treated as user
        /// input.
        /// </summary>
        private bool _disableUpdates;
        /// <summary>
        /// Page width in inches, whatever unit is displayed; in centimetre mode the text boxes show
        /// this value multiplied by 2.54.
        /// </summary>
        private float _width;
        private float _height;
        /// <summary>
        /// Orientation that _width and _height were last laid out for; the page-size handler
        /// compares it with the radio buttons to decide whether the typed width and height must be
        /// swapped.
        /// </summary>
        private bool _landscape;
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
        /// Settings being edited. A successful OK replaces it with a new object rather than
        /// changing it, and SaveSettings writes it out.
        /// </summary>
        protected ThreeDSettings _threeDSettings = new ThreeDSettings();
        
        /// <summary>
        /// LocalizeTextContent must run after InitializeComponent, because it overwrites combo
        /// items by index and those items are only created there. The controls hold no settings
        /// until Init is called.
        /// </summary>
        public Dialog3DSettings()
        {
            InitializeComponent();
            LocalizeTextContent();

            // The colour saved on OK is read back from this button's BackColor.
            ColorDropDown.AttachButton(buttonBackgroundColors, false, true, false,
                new ColorDropDownControl.ColorHandler(OnButtonBackColors));
        }

        /// <summary>
        /// Call before showing the dialog; it always returns true. Order matters here: the guard
        /// goes up before the orientation and text are set, the page-size list is rebuilt, and only
        /// after the guard is lowered is a matching paper size selected. That last selection runs
        /// the page-size handler, which replaces the typed dimensions with the paper's own.
        /// </summary>
        public bool Init(ThreeDSettings threeDSettings)
        {
            _threeDSettings = threeDSettings;
            _separator = Application.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            // Centimetres and inches get their own label; any other unit keeps the inches text set
            // by LocalizeTextContent.
            _currentUnits = APreferences.Keg.ApplicationUnits;
            switch (_currentUnits)
            {
                case UnitsEnu.Inches:
                    {
                        labelUnits.Text = CoreLoc.Translated.UtilMsgUnitsInches;
                        break;
                    }
                case UnitsEnu.Centimeters:
                    {
                        labelUnits.Text = CoreLoc.Translated.StrCM;
                        break;
                    }
            }

            int selectionIndex = 0;

            // Maps the stored view type to its combo position, Iso 0 through All 5. Any other
            // value, None included, falls back to Iso.
            switch (threeDSettings.View3DAddType)
            {
                case View3DAddType.Iso:
                    selectionIndex = 0;
                    break;
                case View3DAddType.Front:
                    selectionIndex = 1;
                    break;
                case View3DAddType.Back:
                    selectionIndex = 2;
                    break;
                case View3DAddType.Right:
                    selectionIndex = 3;
                    break;
                case View3DAddType.Left:
                    selectionIndex = 4;
                    break;
                case View3DAddType.All:
                    selectionIndex = 5;
                    break;
                default:
                    selectionIndex = 0;
                    break;
            }
            comboBoxAddViews.SelectedIndex = selectionIndex;

            buttonBackgroundColors.BackColor = threeDSettings.Background;
            // The lighting enum value is used directly as the combo index, so the enum's numeric
            // values must follow the item order 0 to 11.
            comboBoxLighting.SelectedIndex = (int)threeDSettings.Lighting;

            selectionIndex = 0;
            // Render modes map to positions 0 to 14 in the order of the combo items; unknown modes
            // select position 0.
            switch (threeDSettings.RenderMode)
            {
                case RenderMode3D.RenderModeEnum.None:
                    selectionIndex = 0;
                    break;
                case RenderMode3D.RenderModeEnum.Wireframe:
                    selectionIndex = 1;
                    break;
                case RenderMode3D.RenderModeEnum.Hidden:
                    selectionIndex = 2;
                    break;
                case RenderMode3D.RenderModeEnum.Optimized:
                    selectionIndex = 3;
                    break;
                case RenderMode3D.RenderModeEnum.FlatShaded:
                    selectionIndex = 4;
                    break;
                case RenderMode3D.RenderModeEnum.GouraudShaded:
                    selectionIndex = 5;
                    break;
                case RenderMode3D.RenderModeEnum.FlatShadedWithWireframe:
                    selectionIndex = 6;
                    break;
                case RenderMode3D.RenderModeEnum.GouraudShadedWithWireframe:
                    selectionIndex = 7;
                    break;
                case RenderMode3D.RenderModeEnum.DarkLines:
                    selectionIndex = 8;
                    break;
                case RenderMode3D.RenderModeEnum.Presentation:
                    selectionIndex = 9;
                    break;
                case RenderMode3D.RenderModeEnum.ConceptualHiddenLineFlatShading:
                    selectionIndex = 10;
                    break;
                case RenderMode3D.RenderModeEnum.LightPreviewHiddenLineGourandShading:
                    selectionIndex = 11;
                    break;
                case RenderMode3D.RenderModeEnum.Custom_HiddenLineVisible:
                    selectionIndex = 12;
                    break;
                case RenderMode3D.RenderModeEnum.Custom_ShadedInvisible:
                    selectionIndex = 13;
                    break;
                case RenderMode3D.RenderModeEnum.Custom_BinaryRendering:
                    selectionIndex = 14;
                    break;
                default:
                    selectionIndex = 0;
                    break;
            }

            comboBoxRenderingMode.SelectedIndex = selectionIndex;

            // Raise the guard before setting the radio buttons, because a change in Portrait's
            // state fires its CheckedChanged, and that would run the page-size handler against
            // half-filled controls.
            _disableUpdates = true;
            _width = threeDSettings.Width;
            _height = threeDSettings.Height;
            _landscape = threeDSettings.Landscape;
            radioButtonLandscapeAcad.Checked = threeDSettings.Landscape;
            radioButtonPortraitAcad.Checked = !threeDSettings.Landscape;
            checkboxExportPolyLines.Checked = threeDSettings.ExportPolyLines;

            // Stored values are inches; centimetre mode shows them times 2.54, so an 11 in width
            // is shown as about 27.94.
            textboxWidth.Text = (_currentUnits == UnitsEnu.Centimeters ? threeDSettings.Width * 2.54f : threeDSettings.Width).ToString();
            textboxHeight.Text = (_currentUnits == UnitsEnu.Centimeters ? threeDSettings.Height * 2.54f : threeDSettings.Height).ToString();

            // Runs while the guard is up, so the SelectedIndex = 0 inside it does not start the
            // page-size handler.
            RefreshComboBox();
            _disableUpdates = false;
            selectionIndex = 0;

            // Picks the first paper size whose sides are within 0.1 of the stored width and height
            // in either orientation. For example, stored 11.69 × 8.27 matches an 8.27 × 11.69 item
            // through the second, swapped test. Item sizes are compared with the stored values
            // directly, so they are taken to be in the same unit. With no match, the custom entry
            // at index 0 chosen by RefreshComboBox stays selected.
            foreach (PageSizeItem psi in comboBoxPageSizeAcad.Items)
            {
                float w = Math.Abs(psi.Width - threeDSettings.Width);
                float h = Math.Abs(psi.Height - threeDSettings.Height);

                if (w < 0.1 && h < 0.1)
                {
                    // The guard is down by now, so this runs
                    // comboBoxPageSize_SelectedIndexChanged. For a predefined size that handler
                    // disables the text boxes and rewrites _width, _height and the text from the
                    // item and the current orientation.
                    comboBoxPageSizeAcad.SelectedIndex = selectionIndex;
                    break;  
                }
                w = Math.Abs(psi.Width - threeDSettings.Height);
                h = Math.Abs(psi.Height - threeDSettings.Width);
                if (w < 0.1 && h < 0.1)
                {
                    comboBoxPageSizeAcad.SelectedIndex = selectionIndex;
                    break;  
                }
                selectionIndex++;
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the page size list. Index 0 is a custom entry of 11 × 8.5, the only entry the
        /// page-size handler leaves editable. It is followed by the paper sizes reported for the
        /// printer named by GetBrand(), sorted by PageSizeItem's own ordering.
        /// </summary>
        private void RefreshComboBox()
        {
            System.Drawing.Printing.PrinterSettings ps = new System.Drawing.Printing.PrinterSettings();
            ps.PrinterName = UtilitiesFactory.Worker.GetBrand().PrinterName;

            string comboSelection = "";

            float globalwidth = 11;
            float globalheight = 8.5f;

            comboBoxPageSizeAcad.Items.Clear();

            comboBoxPageSizeAcad.Items.Add(new PageSizeItem("<" + CoreLoc.Translated.STR_CUSTOM + ">", globalwidth, globalheight));

            List<PageSizeItem> psItems = new List<PageSizeItem>();
            foreach (System.Drawing.Printing.PaperSize paper in ps.PaperSizes)
            {
                psItems.Add(new PageSizeItem(paper));
            }

            psItems.Sort();

            for (int i = 0; i < psItems.Count; i++)
            {
                PageSizeItem psCurrentItem = psItems[i];
                comboBoxPageSizeAcad.Items.Add(psCurrentItem);
            }

            // Raises SelectedIndexChanged, so a caller must raise the guard first (as Init does)
            // or the handler runs against the fresh custom entry.
            comboBoxPageSizeAcad.SelectedIndex = 0;

            if (!string.IsNullOrEmpty(comboSelection))
            {
                comboBoxPageSizeAcad.Text = comboSelection;
            }
        }
        
        /// <summary>
        /// Persists the current settings object: after a successful OK this is the object built
        /// from the controls, otherwise the one passed to Init, or the field's initial instance if
        /// Init never ran.
        /// </summary>
        public void SaveSettings()
        {
            _threeDSettings.Save();
        }

        /// <summary>
        /// Ignored while the guard is up, so focus leaving during the dialog's own updates does not
        /// reparse the text.
        /// </summary>
        private void textBoxWidth_Leave(object sender, EventArgs e)
        {
            if (!_disableUpdates)
            {
                FormatWidthText();
            }
        }

        /// <summary>
        /// The Enter key reformats without checking the guard.
        /// </summary>
        private void textBoxWidth_OnEnterKey(TextBoxEnterKey pTextBox)
        {
            FormatWidthText();
        }

        /// <summary>
        /// Reads the typed width, converts centimetres to inches, and keeps it only if it lies
        /// between 1 and 200 inches (2.54 to 508 cm). Otherwise, or when the text is empty or not a
        /// number, the last accepted _width stays, and the text is then rewritten from _width in
        /// every case. In centimetre mode "30" becomes about 11.81 in and is kept, while "600" is
        /// about 236 in and is dropped.
        /// </summary>
        private void FormatWidthText()
        {
            if (textboxWidth.Text.EndsWith(_separator))
            {
                textboxWidth.Text = textboxWidth.Text.Substring(0, textboxWidth.Text.Length - _separator.Length);
            }

            float w = _width;
            try
            {
                if (textboxWidth.Text.Length > 0)
                {
                    // float.Parse uses the current culture, the same one _separator came from. A
                    // parse failure lands in the empty catch and leaves _width unchanged.
                    w = float.Parse(textboxWidth.Text);
                    switch (_currentUnits)
                    {
                        case UnitsEnu.Inches:
                            {
                                break;
                            }
                        case UnitsEnu.Centimeters:
                            {
                                w /= 2.54f;
                                break;
                            }
                    }

                    if (w <= 200 && w >= 1)
                    {
                        _width = w;
                    }
                }
            }
            catch
            {
            }

            SetWidthText();
        }

        /// <summary>
        /// Writes _width in the displayed unit with the guard raised. It always lowers the guard at
        /// the end, even when the caller had raised it earlier.
        /// </summary>
        private void SetWidthText()
        {
            _disableUpdates = true;

            switch (_currentUnits)
            {
                case UnitsEnu.Inches:
                    {
                        textboxWidth.Text = _width.ToString();
                        break;
                    }
                case UnitsEnu.Centimeters:
                    {
                        textboxWidth.Text = (_width * 2.54f).ToString();
                        break;
                    }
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
            {
                FormatHeightText();
            }
        }

        /// <summary>
        /// Same steps as FormatWidthText, applied to the height: strip a trailing separator, parse,
        /// convert centimetres to inches, accept only 1 to 200 inches, then rewrite the text from
        /// _height.
        /// </summary>
        private void FormatHeightText()
        {
            if (textboxHeight.Text.EndsWith(_separator))
            {
                textboxHeight.Text = textboxHeight.Text.Substring(0, textboxHeight.Text.Length - _separator.Length);
            }

            float h = _height;
            try
            {
                if (textboxHeight.Text.Length > 0)
                {
                    h = float.Parse(textboxHeight.Text);
                    switch (_currentUnits)
                    {
                        case UnitsEnu.Inches:
                            {
                                break;
                            }
                        case UnitsEnu.Centimeters:
                            {
                                h /= 2.54f;
                                break;
                            }
                    }

                    if (h <= 200 && h >= 1)
                    {
                        _height = h;
                    }
                }
            }
            catch
            {
            }

            SetHeightText();
        }

        /// <summary>
        /// Writes _height in the displayed unit and, like SetWidthText, leaves the guard lowered
        /// when it returns.
        /// </summary>
        private void SetHeightText()
        {
            _disableUpdates = true;

            switch (_currentUnits)
            {
                case UnitsEnu.Inches:
                    {
                        textboxHeight.Text = _height.ToString();
                        break;
                    }
                case UnitsEnu.Centimeters:
                    {
                        textboxHeight.Text = (_height * 2.54f).ToString();
                        break;
                    }
            }

            _disableUpdates = false;
        }

        /// <summary>
        /// Only Portrait has this handler wired. Both radio buttons sit in the same group box, so
        /// checking Landscape also unchecks Portrait, and this one handler sees every orientation
        /// change and reruns the page-size logic.
        /// </summary>
        private void radioButtonPortrait_CheckedChanged(object sender, EventArgs e)
        {
            comboBoxPageSize_SelectedIndexChanged(sender, e);
        }
        
        /// <summary>
        /// The OK button's own DialogResult already closes the dialog with OK; setting None keeps
        /// it open when either size box is empty. Width and height are parsed from the text as
        /// displayed and converted to inches in centimetre mode, with no range check here. If
        /// parsing throws, the outer catch swallows it and _threeDSettings keeps its earlier value.
        /// </summary>
        private void button_OK_Click(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(textboxWidth.Text) || string.IsNullOrEmpty(textboxHeight.Text))
                {
                    DialogResult = DialogResult.None;
                    return;
                }

                float width = float.Parse(textboxWidth.Text);
                float height = float.Parse(textboxHeight.Text);

                switch (_currentUnits)
                {
                    case UnitsEnu.Inches:
                        {
                            break;
                        }
                    case UnitsEnu.Centimeters:
                        {
                            width /= 2.54f;
                            height /= 2.54f;
                            break;
                        }
                }

                object selPage = comboBoxPageSizeAcad.SelectedItem;
                bool success = false;

                try
                {

                    RenderMode3D.RenderModeEnum renderMode = RenderMode3D.RenderModeEnum.None;

                    // Combo position to enum, the reverse of the mapping in Init. With no
                    // selection (index -1) the mode stays None.
                    switch (comboBoxRenderingMode.SelectedIndex)
                    {
                        case 0:
                            renderMode = RenderMode3D.RenderModeEnum.None;
                            break;
                        case 1:
                            renderMode = RenderMode3D.RenderModeEnum.Wireframe;
                            break;
                        case 2:
                            renderMode = RenderMode3D.RenderModeEnum.Hidden;
                            break;
                        case 3:
                            renderMode = RenderMode3D.RenderModeEnum.Optimized;
                            break;
                        case 4:
                            renderMode = RenderMode3D.RenderModeEnum.FlatShaded;
                            break;
                        case 5:
                            renderMode = RenderMode3D.RenderModeEnum.GouraudShaded;
                            break;
                        case 6:
                            renderMode = RenderMode3D.RenderModeEnum.FlatShadedWithWireframe;
                            break;
                        case 7:
                            renderMode = RenderMode3D.RenderModeEnum.GouraudShadedWithWireframe;
                            break;
                        case 8:
                            renderMode = RenderMode3D.RenderModeEnum.DarkLines;
                            break;
                        case 9:
                            renderMode = RenderMode3D.RenderModeEnum.Presentation;
                            break;
                        case 10:
                            renderMode = RenderMode3D.RenderModeEnum.ConceptualHiddenLineFlatShading;
                            break;
                        case 11:
                            renderMode = RenderMode3D.RenderModeEnum.LightPreviewHiddenLineGourandShading;
                            break;
                        case 12:
                            renderMode = RenderMode3D.RenderModeEnum.Custom_HiddenLineVisible;
                            break;
                        case 13:
                            renderMode = RenderMode3D.RenderModeEnum.Custom_ShadedInvisible;
                            break;
                        case 14:
                            renderMode = RenderMode3D.RenderModeEnum.Custom_BinaryRendering;
                            break;
                    }

                    // With no selection the view type stays None, whereas Init maps unknown types
                    // to Iso.
                    View3DAddType viewAddType = View3DAddType.None;

                    switch (comboBoxAddViews.SelectedIndex)
                    {
                        case 0:
                            viewAddType = View3DAddType.Iso;
                            break;
                        case 1:
                            viewAddType = View3DAddType.Front;
                            break;
                        case 2:
                            viewAddType = View3DAddType.Back;
                            break;
                        case 3:
                            viewAddType = View3DAddType.Right;
                            break;
                        case 4:
                            viewAddType = View3DAddType.Left;
                            break;
                        case 5:
                            viewAddType = View3DAddType.All;
                            break;
                    }

                    // Set before the object is built, so only a failure earlier in this block
                    // makes the finally switch the result to Cancel.
                    success = true;

                    // Lighting is cast straight from the combo index, relying on the same order as
                    // Init. Landscape comes from the radio state; width and height already match
                    // that orientation because the page-size handler swaps them whenever the
                    // orientation changes.
                    ThreeDSettings newThreeDSettings = new ThreeDSettings
                    {
                        Width = width,
                        Height = height,
                        RenderMode = renderMode,
                        View3DAddType = viewAddType,
                        Background = buttonBackgroundColors.BackColor,
                        Lighting = (Lighting3D.Lighting3DEnum)comboBoxLighting.SelectedIndex,
                        Landscape = radioButtonLandscapeAcad.Checked,
                        ExportPolyLines = checkboxExportPolyLines.Checked
                    };

                    // Replaces the field rather than updating the instance passed to Init, so that
                    // instance keeps its old values.
                    _threeDSettings = newThreeDSettings;
                }
                finally 
                {
                    if (!success)
                    {
                        DialogResult = DialogResult.Cancel;
                    }
                }

            }
            catch
            {
            }

        }
        
        private void OnButtonBackColors(System.Drawing.Color pColor)
        {
        }

        /// <summary>
        /// Keeps the size fields in line with the selected paper and orientation. Only the custom
        /// entry at index 0 leaves the text boxes editable, and template items lock the orientation
        /// buttons. An enabled, non-empty width box means the typed values are reused, swapped if
        /// the orientation differs from _landscape. Otherwise the paper item's size is used, as
        /// given for portrait and turned for landscape. _landscape is then updated and both texts
        /// are rewritten in the displayed unit.
        /// </summary>
        private void comboBoxPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_disableUpdates)
            {
                _disableUpdates = true;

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

                PageSizeItem psItem = comboBoxPageSizeAcad.SelectedItem as PageSizeItem;

                radioButtonLandscapeAcad.Enabled = !psItem.IsTemplate;
                radioButtonPortraitAcad.Enabled = !psItem.IsTemplate;

                if (radioButtonPortraitAcad.Checked)
                {
                    if (textboxWidth.Enabled && !string.IsNullOrEmpty(textboxWidth.Text))
                    {
                        // Going from landscape to portrait swaps the values: in centimetre mode, a
                        // width of 27.94 and a height of 21.59 give _width = 21.59 / 2.54 = 8.5
                        // and _height = 11 inches. TryParse writes 0 into the field when the text
                        // is not a number.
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
                        _width = ToInches(_width);
                        _height = ToInches(_height);
                    }
                    else
                    {
                        // Paper items give portrait width and height; they are used as is here and
                        // turned in the landscape branch.
                        _height = psItem.Height;
                        _width = psItem.Width;

                        // ISO sizes are recognised by "ISO" in the item's display text and snapped
                        // to whole millimetres.
                        ProcessRoundPageSize(psItem.ToString().Contains(ISO_INDICATOR));
                    }
                    _landscape = false;
                }
                else
                {
                    if (textboxWidth.Enabled && !string.IsNullOrEmpty(textboxWidth.Text))
                    {
                        // Mirror of the portrait branch: the typed values are swapped when the
                        // previous layout was portrait, and the paper item's sides are exchanged
                        // so the long side becomes the width.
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
                        _width = ToInches(_width);
                        _height = ToInches(_height);
                    }
                    else
                    {
                        _height = psItem.Width;
                        _width = psItem.Height;

                        ProcessRoundPageSize(psItem.ToString().Contains(ISO_INDICATOR));
                    }
                    _landscape = true;
                }

                // Each setter raises and lowers the guard itself, so the guard is already down
                // once SetWidthText returns; the closing assignment leaves it down either way.
                SetWidthText();
                SetHeightText();

                _disableUpdates = false;
            }
        }

        /// <summary>
        /// Snaps ISO sizes to whole millimetres: each inch value is multiplied by 25.4, rounded to
        /// an integer and divided back. For example, 11.69 in is 296.93 mm, which rounds to 297 and
        /// gives about 11.693 in. Sizes that are not ISO are left unchanged.
        /// </summary>
        private void ProcessRoundPageSize(bool pIsIso)
        {
            if (pIsIso)
            {
                int w = (int)Math.Round(_width * 25.4f);
                _width = w / 25.4f;
                int h = (int)Math.Round(_height * 25.4f);
                _height = h / 25.4f;
            }
        }

        /// <summary>
        /// Converts a value typed in the displayed unit to inches. Only centimetre mode divides by
        /// 2.54; any other unit passes the value through.
        /// </summary>
        private float ToInches(float pValue)
        {
            return _currentUnits == UnitsEnu.Centimeters ? pValue / 2.54f : pValue;
        }

        // Get the text content onto all controls to support language localizaion
        private void LocalizeTextContent()
        {
            // Replaces, by index, the resource-key placeholders that InitializeComponent put into
            // the combos, so the item counts built there (6 views, 12 lighting entries, 15
            // rendering modes) must stay in place. The units label is set to inches here, and only
            // Init changes it for centimetres.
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
            labelUnits.Text = CoreLoc.Translated.StrInches;
            Text = CoreLoc.Translated.Text_Dialog3DSettings;
            Text = CoreLoc.Translated.Text_Dialog3DSettings;
            labelUnits.Text = CoreLoc.Translated.StrInches;
        }
        
        /// <summary>
        /// When disposing explicitly, releases the component container if there is one, then lets
        /// the base form release its controls.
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
        /// Creates and lays out the controls, taking texts, positions and sizes from the form's
        /// resources. Combo items start as resource key strings that LocalizeTextContent
        /// overwrites. It wires the Leave and Enter-key handlers of both size boxes, the page-size
        /// selection handler and Portrait's CheckedChanged, and makes OK and Cancel the form's
        /// accept and cancel buttons with matching dialog results.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Dialog3DSettings));
            groupBoxAdd3DContentAcad = new System.Windows.Forms.GroupBox();
            checkboxExportPolyLines = new System.Windows.Forms.CheckBox();
            labelAddViewsAcad = new System.Windows.Forms.Label();
            labelUnits = new System.Windows.Forms.Label();
            radioButtonLandscapeAcad = new System.Windows.Forms.RadioButton();
            radioButtonPortraitAcad = new System.Windows.Forms.RadioButton();
            comboBoxPageSizeAcad = new System.Windows.Forms.ComboBox();
            textboxHeight = new Mirilix.Core.Utilities.UI.TextBoxEnterKey();
            textboxWidth = new Mirilix.Core.Utilities.UI.TextBoxEnterKey();
            labelHeightAcad = new System.Windows.Forms.Label();
            labelWidthAcad = new System.Windows.Forms.Label();
            comboBoxAddViews = new System.Windows.Forms.ComboBox();
            labelPageSizeAcad = new System.Windows.Forms.Label();
            groupBoxViewsAcad = new System.Windows.Forms.GroupBox();
            comboBoxLighting = new System.Windows.Forms.ComboBox();
            comboBoxRenderingMode = new System.Windows.Forms.ComboBox();
            labelDefaultRenderingModeAcad = new System.Windows.Forms.Label();
            labelDefaultLightingAcad = new System.Windows.Forms.Label();
            buttonBackgroundColors = new System.Windows.Forms.Button();
            labelDefaultBackgroundColorsAcad = new System.Windows.Forms.Label();
            button_OK = new System.Windows.Forms.Button();
            button_CANCEL = new System.Windows.Forms.Button();
            groupBoxAdd3DContentAcad.SuspendLayout();
            groupBoxViewsAcad.SuspendLayout();
            SuspendLayout();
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
            checkboxExportPolyLines.CheckState = System.Windows.Forms.CheckState.Checked;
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
            radioButtonPortraitAcad.CheckedChanged += new System.EventHandler(radioButtonPortrait_CheckedChanged);
            // 
            // comboBoxPageSizeAcad
            // 
            comboBoxPageSizeAcad.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBoxPageSizeAcad.FormattingEnabled = true;
            resources.ApplyResources(comboBoxPageSizeAcad, "comboBoxPageSizeAcad");
            comboBoxPageSizeAcad.Name = "comboBoxPageSizeAcad";
            comboBoxPageSizeAcad.SelectedIndexChanged += new System.EventHandler(comboBoxPageSize_SelectedIndexChanged);
            // 
            // textboxHeight
            // 
            resources.ApplyResources(textboxHeight, "textboxHeight");
            textboxHeight.Name = "textboxHeight";
            textboxHeight.OnEnterKey += new Mirilix.Core.Utilities.UI.TextBoxEnterKey.EnterKeyHandler(textBoxHeight_OnEnterKey);
            textboxHeight.Leave += new System.EventHandler(textBoxHeight_Leave);
            // 
            // textboxWidth
            // 
            resources.ApplyResources(textboxWidth, "textboxWidth");
            textboxWidth.Name = "textboxWidth";
            textboxWidth.OnEnterKey += new Mirilix.Core.Utilities.UI.TextBoxEnterKey.EnterKeyHandler(textBoxWidth_OnEnterKey);
            textboxWidth.Leave += new System.EventHandler(textBoxWidth_Leave);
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
            comboBoxAddViews.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBoxAddViews.FormattingEnabled = true;
            comboBoxAddViews.Items.AddRange(new object[] { "comboBoxAddViews.Items", "comboBoxAddViews.Items1", "comboBoxAddViews.Items2", "comboBoxAddViews.Items3", "comboBoxAddViews.Items4", "comboBoxAddViews.Items5" });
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
            comboBoxLighting.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBoxLighting.DropDownWidth = 189;
            comboBoxLighting.FormattingEnabled = true;
            comboBoxLighting.Items.AddRange(new object[] { "comboBoxLighting.Items", "comboBoxLighting.Items1", "comboBoxLighting.Items2", "comboBoxLighting.Items3", "comboBoxLighting.Items4", "comboBoxLighting.Items5", "comboBoxLighting.Items6", "comboBoxLighting.Items7", "comboBoxLighting.Items8", "comboBoxLighting.Items9", "comboBoxLighting.Items10", "comboBoxLighting.Items11" });
            resources.ApplyResources(comboBoxLighting, "comboBoxLighting");
            comboBoxLighting.Name = "comboBoxLighting";
            // 
            // comboBoxRenderingMode
            // 
            comboBoxRenderingMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBoxRenderingMode.DropDownWidth = 220;
            comboBoxRenderingMode.FormattingEnabled = true;
            comboBoxRenderingMode.Items.AddRange(new object[] { "comboBoxRenderingMode.Items", "comboBoxRenderingMode.Items1", "comboBoxRenderingMode.Items2", "comboBoxRenderingMode.Items3", "comboBoxRenderingMode.Items4", "comboBoxRenderingMode.Items5", "comboBoxRenderingMode.Items6", "comboBoxRenderingMode.Items7", "comboBoxRenderingMode.Items8", "comboBoxRenderingMode.Items9", "comboBoxRenderingMode.Items10", "comboBoxRenderingMode.Items11", "comboBoxRenderingMode.Items12", "comboBoxRenderingMode.Items13", "comboBoxRenderingMode.Items14" });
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
            buttonBackgroundColors.BackColor = System.Drawing.Color.Black;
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
            button_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(button_OK, "button_OK");
            button_OK.Name = "button_OK";
            button_OK.UseVisualStyleBackColor = true;
            button_OK.Click += new System.EventHandler(button_OK_Click);
            // 
            // button_CANCEL
            // 
            button_CANCEL.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(button_CANCEL, "button_CANCEL");
            button_CANCEL.Name = "button_CANCEL";
            button_CANCEL.UseVisualStyleBackColor = true;
            // 
            // Dialog3DSettings
            // 
            AcceptButton = button_OK;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = button_CANCEL;
            Controls.Add(button_CANCEL);
            Controls.Add(button_OK);
            Controls.Add(groupBoxViewsAcad);
            Controls.Add(groupBoxAdd3DContentAcad);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Dialog3DSettings";
            ShowIcon = false;
            ShowInTaskbar = false;
            groupBoxAdd3DContentAcad.ResumeLayout(false);
            groupBoxAdd3DContentAcad.PerformLayout();
            groupBoxViewsAcad.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
