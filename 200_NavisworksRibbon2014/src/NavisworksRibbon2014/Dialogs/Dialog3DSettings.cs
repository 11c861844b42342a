/*
 * A dialog for editing 3D export settings: page size and orientation, which standard views to add,
 * default rendering mode, lighting, background colour, and three option flags. Init copies a
 * ThreeDSettings into the controls, and buttonOK_Click builds a new ThreeDSettings from them,
 * which SaveSettings then writes out; the dialog never saves on its own, so callers run Init, show
 * the form, and call SaveSettings after OK. Page width and height are held in inches in m_fWidth
 * and m_fHeight and shown in the application units, where centimetres are inches × 2.54. The
 * m_bDisableUpdates flag stops the page size and text box handlers from reacting while code itself
 * is writing to those controls.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Collections.Generic;
using System.Drawing;
using Mirilix.Core.Utilities.UI;
using Mirilix.Core.Utilities.UI.Framework;
using Mirilix.Core.Utilities.Redline;
using Mirilix.Plugin.Localization;
using Mirilix.Types.Core.Enums;
using DradeZa;
using DradeZa.PDFGraphics3D;
using Mirilix.Core.Utilities.UI.DropDown;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Analytics;
using Mirilix.Core.Graphics;
using NavisworksRibbon2014.Settings;

namespace NavisworksRibbon2014.Dialogs
{
    /// <summary>
    /// 3D Settings dialog.
    /// </summary>
    public class Dialog3DSettings : DialogWinForms
    {
        /// <summary>
        /// The ISO string.
        /// </summary>
        private const string ISO_INDICATOR = "ISO";

        /// <summary>
        /// The current units.
        /// </summary>
        private UnitsEnu m_eCurrentUnits;

        /// <summary>
        /// Separator for converted values.
        /// </summary>
        private string m_sSeparator;

        /// <summary>
        /// Prevents updates if true.
        /// </summary>
        private bool m_bDisableUpdates;

        /// <summary>
        /// Width of page.
        /// </summary>
        private float m_fWidth;

        /// <summary>
        /// Height of page.
        /// </summary>
        private float m_fHeight;

        /// <summary>
        /// True if landscape, false if portrait.
        /// </summary>
        private bool m_bLandscape;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Group box for adding 3D content.
        /// </summary>
        private GroupBox groupBoxAdd3DContent;

        /// <summary>
        /// Group box for 3D views.
        /// </summary>
        private GroupBox groupBoxViews;

        /// <summary>
        /// Combo box for default rendering mode.
        /// </summary>
        private ComboBox comboBoxDefaultRenderingMode;

        /// <summary>
        /// Label for default rendering mode.
        /// </summary>
        private Label labelDefaultRenderingMode;

        /// <summary>
        /// Combo box for default lighting.
        /// </summary>
        private ComboBox comboBoxDefaultLighting;

        /// <summary>
        /// Label for default lighting.
        /// </summary>
        private Label labelDefaultLighting;

        /// <summary>
        /// The background color button.
        /// </summary>
        private Button buttonBackgroundColor;

        /// <summary>
        /// Label for default background color.
        /// </summary>
        private Label labelDefaultBackgroundColor;

        /// <summary>
        /// Combo box for add standard views.
        /// </summary>
        private ComboBox comboBoxAddStandardViews;

        /// <summary>
        /// Label for units.
        /// </summary>
        private Label labelUnits;

        /// <summary>
        /// The landscape radio button.
        /// </summary>
        private RadioButton radioButtonLandscape;

        /// <summary>
        /// The portrait radio button.
        /// </summary>
        private RadioButton radioButtonPortrait;

        /// <summary>
        /// The page size.
        /// </summary>
        private ComboBox comboBoxPageSize;

        /// <summary>
        /// The height text box.
        /// </summary>
        private TextBoxEnterKey textBoxHeight;

        /// <summary>
        /// The width text box.
        /// </summary>
        private TextBoxEnterKey textBoxWidth;

        /// <summary>
        /// The height label.
        /// </summary>
        private Label labelHeight;

        /// <summary>
        /// The width label.
        /// </summary>
        private Label labelWidth;

        /// <summary>
        /// The page size label.
        /// </summary>
        private Label labelPageSize;

        /// <summary>
        /// The add views label.
        /// </summary>
        private Label labelAddViews;

        /// <summary>
        /// The settings group box.
        /// </summary>
        private GroupBox groupBoxSettings;

        /// <summary>
        /// The open in viewer check box.
        /// </summary>
        private CheckBox checkBoxOpenInViewer;

        /// <summary>
        /// The export properties check box.
        /// </summary>
        private CheckBox checkBoxExportProperties;

        /// <summary>
        /// The exclude ATTDEF check box.
        /// </summary>
        private CheckBox checkBoxExcludeATTDEF;

        /// <summary>
        /// The settings object that Init replaces with the caller's instance and that
        /// buttonOK_Click replaces with a freshly built one; SaveSettings saves whichever instance
        /// is held at the time of the call.
        /// </summary>
        protected ThreeDSettings m_oThreeDSettings = new ThreeDSettings();

        public Dialog3DSettings()
        {
            PreferenceCan.Initialize();

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Must run after InitializeComponent, because it overwrites combo box items by index,
            // and those items only exist once the designer code has added them: 6 views, 12
            // lighting modes and 15 rendering modes.
            LocalizeTextContent();

            // The colour callback passed here has an empty body; buttonOK_Click takes the colour
            // from the button's BackColor instead.
            ColorDropDown.AttachButton(this.buttonBackgroundColor,
               false, true, false, this.OnButtonBackColor);
        }


        /// <summary>
        /// Fills every control from the given settings and always returns true. Units and the
        /// decimal separator are read first, because SetWidthText, SetHeightText and the Format
        /// methods depend on them.
        /// </summary>
        public bool Init(ThreeDSettings threeDSettings)
        {
            m_oThreeDSettings = threeDSettings;

            m_eCurrentUnits = APreferences.Keg.ApplicationUnits;

            this.m_sSeparator = Application.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            // Only inches and centimetres change the label; any other unit leaves the inches text
            // that LocalizeTextContent set.
            switch (this.m_eCurrentUnits)
            {
                case UnitsEnu.ubsInches:
                    this.labelUnits.Text = CoreLoc.Translated.StrInches;
                    break;

                case UnitsEnu.ubsCentimeters:
                    this.labelUnits.Text = CoreLoc.Translated.StrCM;
                    break;
            }

            // add standard views
            int index = 0;
            // Maps the stored enum to a combo index; the order must match the item order in
            // InitializeComponent and the reverse switch in buttonOK_Click. Any value not listed,
            // such as None, selects index 0.
            switch (threeDSettings.View3DAddType)
            {
                case View3DAddType.TopIsometric:
                    index = 1;
                    break;
                case View3DAddType.FourIsometric:
                    index = 2;
                    break;
                case View3DAddType.Orthogonal:
                    index = 3;
                    break;
                case View3DAddType.Perspective:
                    index = 4;
                    break;
                case View3DAddType.Raytraced:
                    index = 5;
                    break;
                default:
                    index = 0;
                    break;
            }
            this.comboBoxAddStandardViews.SelectedIndex = index;
            // Rebuilds a System.Drawing.Color from the stored colour's ARGB integer, so the button
            // shows the saved background.
            this.buttonBackgroundColor.BackColor = System.Drawing.Color.FromArgb(
                threeDSettings.Background.ToArgb());
            // The lighting index is the enum's numeric value, and buttonOK_Click casts it back
            // through byte; this relies on the enum values running 0 to 11 in the same order as
            // the combo items.
            this.comboBoxDefaultLighting.SelectedIndex = (int)threeDSettings.Lighting;

            //Default rendering mode
            index = 0;
            RenderMode3D.RenderModeEnum eRenderMode = threeDSettings.RenderMode;
            // Index 0 serves both as Shaded and as the fallback for any other value, matching the
            // default Shaded in buttonOK_Click.
            switch (eRenderMode)
            {
                case RenderMode3D.RenderModeEnum.Shaded:
                    index = 0;
                    break;
                case RenderMode3D.RenderModeEnum.ShadedAndHalfTone:
                    index = 1;
                    break;
                case RenderMode3D.RenderModeEnum.ShadedAndHidden:
                    index = 2;
                    break;
                case RenderMode3D.RenderModeEnum.ShadedAndHiddenAndHalfTone:
                    index = 3;
                    break;
                case RenderMode3D.RenderModeEnum.ShadedAndCrisp:
                    index = 4;
                    break;
                case RenderMode3D.RenderModeEnum.ShadedAndCrispAndHalfTone:
                    index = 5;
                    break;
                case RenderMode3D.RenderModeEnum.ShadedAndEdged:
                    index = 6;
                    break;
                case RenderMode3D.RenderModeEnum.ShadedAndEdgedAndHalfTone:
                    index = 7;
                    break;
                case RenderMode3D.RenderModeEnum.ShadedAndEdgedAndHidden:
                    index = 8;
                    break;
                case RenderMode3D.RenderModeEnum.ShadedAndEdgedAndHiddenAndHalfTone:
                    index = 9;
                    break;
                case RenderMode3D.RenderModeEnum.ShadedAndEdgedAndCrisp:
                    index = 10;
                    break;
                case RenderMode3D.RenderModeEnum.ShadedSoftEdged:
                    index = 11;
                    break;
                case RenderMode3D.RenderModeEnum.ShadedSoftEdgedAndHalfTone:
                    index = 12;
                    break;
                case RenderMode3D.RenderModeEnum.ShadedSoftEdgedAndHidden:
                    index = 13;
                    break;
                case RenderMode3D.RenderModeEnum.ShadedSoftEdgedAndHiddenAndHalfTone:
                    index = 14;
                    break;
                default:
                    index = 0;
                    break;
            }
            this.comboBoxDefaultRenderingMode.SelectedIndex = index;

            // From here on, setting the radio buttons raises radioButtonPortrait_CheckedChanged,
            // which forwards to comboBoxPageSize_SelectedIndexChanged; that handler returns at
            // once while the flag is true, so the stored size is not recalculated during loading.
            m_bDisableUpdates = true;


            // m_bLandscape records which orientation the current m_fWidth and m_fHeight describe;
            // the page size handler compares it with the radio buttons to decide whether to swap
            // the two values.
            this.m_bLandscape = threeDSettings.Landscape;
            this.radioButtonLandscape.Checked = threeDSettings.Landscape;
            this.radioButtonPortrait.Checked = !threeDSettings.Landscape;

            // The values are stored in inches and shown in the current units.
            this.m_fWidth = threeDSettings.Width;
            this.m_fHeight = threeDSettings.Height;
            // The raw inch values written here are replaced straight away by SetWidthText and
            // SetHeightText in display units. Those methods leave the flag false when they return,
            // which is why it is set to true again before RefreshComboBox.
            this.textBoxWidth.Text = threeDSettings.Width.ToString();
            this.textBoxHeight.Text = threeDSettings.Height.ToString();
            this.SetWidthText();
            this.SetHeightText();
            this.m_bDisableUpdates = true;

            // Rebuilding the list changes SelectedIndex. With the flag set, the handler ignores
            // this, so the custom entry's preference defaults do not overwrite the stored width
            // and height.
            RefreshComboBox();

            // Cleared so that the SelectedIndex assignment in the loop below runs the page size
            // handler, which enables or disables the text boxes to suit the chosen entry.
            m_bDisableUpdates = false;

            //Forces Custom option if values are different
            index = 0;
            // Selects the first listed entry within 0.1 of the stored size in either orientation.
            // For example, stored 11 × 8.5 matches an 8.5 × 11 entry through the swapped test. If
            // nothing matches, the selection left by RefreshComboBox stays. When a match changes
            // the index to a listed size, the handler reloads width and height from that entry.
            foreach (PageSizeItem item in this.comboBoxPageSize.Items)
            {
                float widthDiff = Math.Abs(item.Width - threeDSettings.Width);
                float heightDiff = Math.Abs(item.Height - threeDSettings.Height);

                if ((widthDiff < 0.1) && (heightDiff < 0.1))
                {
                    this.comboBoxPageSize.SelectedIndex = index;
                    break;
                }

                //Make sure a custom paper size and rotation is not simular to a standard paper size
                widthDiff = Math.Abs(item.Width - threeDSettings.Height);
                heightDiff = Math.Abs(item.Height - threeDSettings.Width);

                if ((widthDiff < 0.1) && (heightDiff < 0.1))
                {
                    this.comboBoxPageSize.SelectedIndex = index;
                    break;
                }

                index++;
            }

            this.checkBoxOpenInViewer.Checked = threeDSettings.ShowInViewer;
            this.checkBoxExportProperties.Checked = threeDSettings.ExportProperties;
            this.checkBoxExcludeATTDEF.Checked = threeDSettings.ExcludeATTDEF;

            return true;
        }

        /// <summary>
        /// Rebuilds the page size list. Index 0 is always the custom entry, built from the
        /// preference default page width and height, and the printer's paper sizes follow in sorted
        /// order. Other methods rely on index 0 being the custom entry; for example, the page size
        /// handler enables the text boxes only for that index.
        /// </summary>
        private void RefreshComboBox()
        {
            // PaperSizes on these settings lists the sizes offered by the printer named here, so
            // the list depends on that printer's driver.
            PrinterSettings ps = new PrinterSettings();
            ps.PrinterName = UtilitiesFactory.Worker.GetBrand().PrinterName;

            // Cache the default template name as it will be zero'ed when PageSizeItem's sort is called.
            string sDefaultTemplateName = APreferences.Keg.DefaultTemplateName;

            this.comboBoxPageSize.Items.Clear();

            //Add custom option
            this.comboBoxPageSize.Items.Add(new PageSizeItem("<" + CoreLoc.Translated.STR_CUSTOM + ">",
                APreferences.Keg.DefaultPageWidth, APreferences.Keg.DefaultPageHeight));

            //We have to copy items to a temporary list since there is a bug 
            //that causes the items in the control to be null if sorted

            List<PageSizeItem> items = new List<PageSizeItem>();

            foreach (PaperSize paperSize in ps.PaperSizes)
            {
                items.Add(new PageSizeItem(paperSize));
            }

            items.Sort();


            int count = items.Count;
            for (int iIndex = 0; iIndex < count; iIndex++)
            {
                PageSizeItem item = items[iIndex];
                this.comboBoxPageSize.Items.Add(item);
            }

            // The custom entry is selected first. In this DropDownList combo, setting Text then
            // selects the entry whose display text equals the cached template name.
            this.comboBoxPageSize.SelectedIndex = 0;
            if (!string.IsNullOrEmpty(sDefaultTemplateName))
            {
                this.comboBoxPageSize.Text = sDefaultTemplateName;
            }
        }


        /// <summary>
        /// Ignored while updates are suppressed. The Enter key path below does not check the flag.
        /// </summary>
        private void textBoxWidth_Leave(object sender, System.EventArgs e)
        {
            if (!m_bDisableUpdates)
            {
                this.FormatWidthText();
            }
        }

        private void textBoxWidth_OnEnterKey(TextBoxEnterKey pTextBox)
        {
            this.FormatWidthText();
        }

        /// <summary>
        /// Reads the width text in display units and converts centimetres to inches. The value is
        /// accepted only if it falls between 1 and 200 inches; otherwise the previous m_fWidth is
        /// kept. Either way the text is rewritten from m_fWidth. In centimetres, entering 50 gives
        /// about 19.69 in, which is kept and shown again as 50. Entering 600 gives about 236.2 in,
        /// which is rejected, so the old width reappears. Empty text keeps the old value, and text
        /// float.Parse cannot read throws into the catch with the same result.
        /// </summary>
        private void FormatWidthText()
        {
            // A trailing decimal separator, as in "12,", is removed before parsing and before the
            // text is rewritten.
            if (this.textBoxWidth.Text.EndsWith(this.m_sSeparator))
            {
                this.textBoxWidth.Text = this.textBoxWidth.Text.Substring(0,
                    this.textBoxWidth.Text.Length - this.m_sSeparator.Length);
            }

            float value = this.m_fWidth;
            try
            {
                if (this.textBoxWidth.Text.Length > 0)
                {
                    value = float.Parse(this.textBoxWidth.Text);

                    switch (this.m_eCurrentUnits)
                    {
                        case UnitsEnu.ubsInches:
                            break;

                        case UnitsEnu.ubsCentimeters:
                            value /= 2.54f;
                            break;
                    }

                    if (value <= 200.0f && value >= 1.0f)
                    {
                        this.m_fWidth = value;
                    }
                }
            }
            catch { }

            this.SetWidthText();
        }

        /// <summary>
        /// Writes m_fWidth in display units. It sets the flag to false on return regardless of its
        /// earlier value, so a caller that still needs suppression afterwards must set it again, as
        /// Init does.
        /// </summary>
        private void SetWidthText()
        {
            m_bDisableUpdates = true;

            switch (this.m_eCurrentUnits)
            {
                case UnitsEnu.ubsInches:
                    this.textBoxWidth.Text = this.m_fWidth.ToString();
                    break;

                case UnitsEnu.ubsCentimeters:
                    this.textBoxWidth.Text = ((float)(this.m_fWidth * 2.54f)).ToString();
                    break;
            }

            m_bDisableUpdates = false;
        }

        /// <summary>
        /// Same rule as the width Leave handler: skipped while updates are suppressed.
        /// </summary>
        private void textBoxHeight_Leave(object sender, System.EventArgs e)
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
        /// Same steps as FormatWidthText, applied to height: strip a trailing separator, parse,
        /// convert centimetres to inches, accept only 1 to 200 inches, then rewrite the text.
        /// </summary>
        private void FormatHeightText()
        {
            if (this.textBoxHeight.Text.EndsWith(this.m_sSeparator))
            {
                this.textBoxHeight.Text = this.textBoxHeight.Text.Substring(0,
                    this.textBoxHeight.Text.Length - this.m_sSeparator.Length);
            }

            float value = this.m_fHeight;
            try
            {
                if (this.textBoxHeight.Text.Length > 0)
                {
                    value = float.Parse(this.textBoxHeight.Text);

                    switch (this.m_eCurrentUnits)
                    {
                        case UnitsEnu.ubsInches:
                            break;

                        case UnitsEnu.ubsCentimeters:
                            value /= 2.54f;
                            break;
                    }

                    if (value <= 200.0f && value >= 1.0f)
                    {
                        this.m_fHeight = value;
                    }
                }
            }
            catch { }

            this.SetHeightText();
        }

        /// <summary>
        /// Writes m_fHeight in display units and leaves the flag false, like SetWidthText.
        /// </summary>
        private void SetHeightText()
        {
            m_bDisableUpdates = true;

            switch (this.m_eCurrentUnits)
            {
                case UnitsEnu.ubsInches:
                    this.textBoxHeight.Text = this.m_fHeight.ToString();
                    break;

                case UnitsEnu.ubsCentimeters:
                    this.textBoxHeight.Text = ((float)(this.m_fHeight * 2.54f)).ToString();
                    break;
            }

            m_bDisableUpdates = false;
        }

        /// <summary>
        /// Recomputes width and height after a page size or orientation change. Only the custom
        /// entry, index 0, enables the text boxes; template entries also lock the orientation
        /// buttons. For a custom size with text, both boxes are read back and swapped when the
        /// orientation differs from m_bLandscape. For a listed size, the entry's dimensions are
        /// used, and in landscape they are swapped. Example: custom 8.5 × 11 in portrait; clicking
        /// Landscape unchecks Portrait, the else branch sees m_bLandscape is false, and the result
        /// is width 11 and height 8.5.
        /// </summary>
        private void comboBoxPageSize_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (!this.m_bDisableUpdates)
            {
                // Suppresses nested runs of this handler while it changes controls; it is cleared
                // again at the end.
                m_bDisableUpdates = true;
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

                PageSizeItem item = this.comboBoxPageSize.SelectedItem as PageSizeItem;

                this.radioButtonLandscape.Enabled = !item.IsTemplate;
                this.radioButtonPortrait.Enabled = !item.IsTemplate;

                if (this.radioButtonPortrait.Checked)
                {
                    if (this.textBoxWidth.Enabled && !string.IsNullOrEmpty(this.textBoxWidth.Text))
                    {
                        if (m_bLandscape)
                        {
                            // The text box values are parsed in display units and converted from
                            // centimetres below; a failed TryParse leaves zero in the field.
                            float.TryParse(this.textBoxHeight.Text, out this.m_fWidth);
                            float.TryParse(this.textBoxWidth.Text, out this.m_fHeight);
                        }
                        else
                        {
                            float.TryParse(this.textBoxHeight.Text, out this.m_fHeight);
                            float.TryParse(this.textBoxWidth.Text, out this.m_fWidth);
                        }

                        // Both text boxes hold display units, so centimetre values are divided by
                        // 2.54 only after both have been parsed.
                        if (this.m_eCurrentUnits == UnitsEnu.ubsCentimeters)
                        {
                            this.m_fWidth = this.m_fWidth / 2.54f;
                            this.m_fHeight = this.m_fHeight / 2.54f;
                        }
                    }
                    else
                    {
                        this.m_fHeight = item.Height;
                        this.m_fWidth = item.Width;
                        // An entry counts as ISO when its display text contains "ISO"; only those
                        // sizes are snapped to whole millimetres.
                        ProcessRoundPageSize(((object)item).ToString().Contains(ISO_INDICATOR));
                    }

                    this.m_bLandscape = false;
                }
                else
                {
                    if (this.textBoxWidth.Enabled && !string.IsNullOrEmpty(this.textBoxWidth.Text))
                    {
                        if (!m_bLandscape)
                        {
                            float.TryParse(this.textBoxHeight.Text, out this.m_fWidth);
                            float.TryParse(this.textBoxWidth.Text, out this.m_fHeight);
                        }
                        else
                        {
                            float.TryParse(this.textBoxHeight.Text, out this.m_fHeight);
                            float.TryParse(this.textBoxWidth.Text, out this.m_fWidth);
                        }

                        if (this.m_eCurrentUnits == UnitsEnu.ubsCentimeters)
                        {
                            this.m_fWidth = this.m_fWidth / 2.54f;
                            this.m_fHeight = this.m_fHeight / 2.54f;
                        }
                    }
                    else
                    {
                        // Landscape takes the entry's width as the height and its height as the
                        // width; for example, an 8.27 × 11.69 entry becomes 11.69 wide by 8.27
                        // high.
                        this.m_fHeight = item.Width;
                        this.m_fWidth = item.Height;
                        ProcessRoundPageSize(((object)item).ToString().Contains(ISO_INDICATOR));
                    }

                    this.m_bLandscape = true;
                }

                this.SetWidthText();
                this.SetHeightText();
                this.m_bDisableUpdates = false;
            }
        }

        /// <summary>
        /// Snaps both inch values to the nearest whole millimetre. For example, 8.28 in × 25.4 =
        /// 210.31 mm, which rounds to 210 and becomes 210 / 25.4 ≈ 8.2677 in, so in centimetres it
        /// is shown as 21.
        /// </summary>
        private void ProcessRoundPageSize(bool pIsIso)
        {
            // if the paper size is ISO, we just want to report whole numbers for cm or fractions at 1 decimal point for inches
            // so it's a simple value for the user to read. If we don't do this the page size is calculated as 80.8080148315429
            // for example, instead of 80.8 as it would be calculated with this the resulting value would be rounded as 80.8 even
            // before it is saved for consumption with this program calling the measure command.
            if (pIsIso)
            {
                int roundingValue = (int)Math.Round(m_fWidth * 25.4f); //convert inches to mm.
                this.m_fWidth = roundingValue / 25.4f; //covert back to inches.
                roundingValue = (int)Math.Round(m_fHeight * 25.4f);
                this.m_fHeight = roundingValue / 25.4f;
            }
        }

        private void OnButtonBackColor(Color pColor)
        {
        }

        /// <summary>
        /// Only Portrait is wired to this handler. Both radio buttons sit in the same group box, so
        /// every orientation change checks or unchecks Portrait and raises this event.
        /// </summary>
        private void radioButtonPortrait_CheckedChanged(object sender, System.EventArgs e)
        {
            comboBoxPageSize_SelectedIndexChanged(sender, e);
        }

        /// <summary>
        /// Builds a new settings object from the controls. Empty width or height text sets
        /// DialogResult.None, which keeps the form open. Width and height come from the text boxes,
        /// converted from display units, and not from m_fWidth or m_fHeight; for example, 21 cm
        /// gives about 8.27 in. An exception from float.Parse goes to the outer catch and leaves
        /// DialogResult as it was.
        /// </summary>
        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.Toolset3D, "Save3DSettings"); 

            try
            {
                // validate entries
                if (string.IsNullOrEmpty(this.textBoxWidth.Text) || string.IsNullOrEmpty(this.textBoxHeight.Text))
                {
                    this.DialogResult = DialogResult.None;
                    return;
                }

                float width = float.Parse(this.textBoxWidth.Text);
                float height = float.Parse(this.textBoxHeight.Text);

                switch (m_eCurrentUnits)
                {
                    case UnitsEnu.ubsInches:
                        break;

                    case UnitsEnu.ubsCentimeters:
                        width /= 2.54f;
                        height /= 2.54f;
                        break;
                }

                // Holds the current page size selection in a local that nothing below reads.
                Object temp = this.comboBoxPageSize.SelectedItem;

                // Set to true before the new settings are built, so the finally block cancels the
                // dialog only if an exception is thrown while the two combo indexes are being
                // mapped.
                bool settingsValid = false;

                try
                {
                    RenderMode3D.RenderModeEnum renderMode = RenderMode3D.RenderModeEnum.Shaded;
                    // Reverses the index mapping used in Init; an index with no case, such as -1,
                    // keeps Shaded.
                    switch (this.comboBoxDefaultRenderingMode.SelectedIndex)
                    {
                        case 0:
                            renderMode = RenderMode3D.RenderModeEnum.Shaded;
                            break;
                        case 1:
                            renderMode = RenderMode3D.RenderModeEnum.ShadedAndHalfTone;
                            break;
                        case 2:
                            renderMode = RenderMode3D.RenderModeEnum.ShadedAndHidden;
                            break;
                        case 3:
                            renderMode = RenderMode3D.RenderModeEnum.ShadedAndHiddenAndHalfTone;
                            break;
                        case 4:
                            renderMode = RenderMode3D.RenderModeEnum.ShadedAndCrisp;
                            break;
                        case 5:
                            renderMode = RenderMode3D.RenderModeEnum.ShadedAndCrispAndHalfTone;
                            break;
                        case 6:
                            renderMode = RenderMode3D.RenderModeEnum.ShadedAndEdged;
                            break;
                        case 7:
                            renderMode = RenderMode3D.RenderModeEnum.ShadedAndEdgedAndHalfTone;
                            break;
                        case 8:
                            renderMode = RenderMode3D.RenderModeEnum.ShadedAndEdgedAndHidden;
                            break;
                        case 9:
                            renderMode = RenderMode3D.RenderModeEnum.ShadedAndEdgedAndHiddenAndHalfTone;
                            break;
                        case 10:
                            renderMode = RenderMode3D.RenderModeEnum.ShadedAndEdgedAndCrisp;
                            break;
                        case 11:
                            renderMode = RenderMode3D.RenderModeEnum.ShadedSoftEdged;
                            break;
                        case 12:
                            renderMode = RenderMode3D.RenderModeEnum.ShadedSoftEdgedAndHalfTone;
                            break;
                        case 13:
                            renderMode = RenderMode3D.RenderModeEnum.ShadedSoftEdgedAndHidden;
                            break;
                        case 14:
                            renderMode = RenderMode3D.RenderModeEnum.ShadedSoftEdgedAndHiddenAndHalfTone;
                            break;
                    }

                    View3DAddType eView3DAdd = View3DAddType.None;
                    // Reverses the view mapping used in Init; an index with no case keeps None.
                    switch (this.comboBoxAddStandardViews.SelectedIndex)
                    {
                        case 0:
                            eView3DAdd = View3DAddType.None;
                            break;
                        case 1:
                            eView3DAdd = View3DAddType.TopIsometric;
                            break;
                        case 2:
                            eView3DAdd = View3DAddType.FourIsometric;
                            break;
                        case 3:
                            eView3DAdd = View3DAddType.Orthogonal;
                            break;
                        case 4:
                            eView3DAdd = View3DAddType.Perspective;
                            break;
                        case 5:
                            eView3DAdd = View3DAddType.Raytraced;
                            break;
                    }

                    settingsValid = true;
                    
                    var settings = new ThreeDSettings();
                    // Load runs before the assignments, so any stored value this dialog does not
                    // set comes from Load rather than from a constructor default.
                    settings.Load();
                    settings.Width = width;
                    settings.Height = height;
                    settings.RenderMode = renderMode;
                    settings.View3DAddType = eView3DAdd;
                    settings.Background = BBColor.FromArgb(buttonBackgroundColor.BackColor.ToArgb());
                    settings.Lighting = (Lighting3D.Lighting3DEnum)(byte)comboBoxDefaultLighting.SelectedIndex;
                    settings.Landscape = radioButtonLandscape.Checked;
                    settings.ShowInViewer = checkBoxOpenInViewer.Checked;
                    settings.ExportProperties = checkBoxExportProperties.Checked;
                    settings.ExcludeATTDEF = checkBoxExcludeATTDEF.Checked;
                    // The instance passed to Init is left unchanged; the new object takes effect
                    // only once SaveSettings is called.
                    m_oThreeDSettings = settings;
                }
                finally
                {
                    if (!settingsValid)
                    {
                        this.DialogResult = DialogResult.Cancel;
                    }
                }
            }
            catch { }
        }

        public void SaveSettings()
        {
            m_oThreeDSettings.Save();
        }

        /// <summary>
        /// Enables or disables the page and view group boxes together; the settings check boxes
        /// stay as they are.
        /// </summary>
        protected void Enable3DContent(bool enable)
        {
            groupBoxAdd3DContent.Enabled = enable;
            groupBoxViews.Enabled = enable;
        }

        /// <summary>
        /// Replaces the designer's placeholder combo items by index and sets every caption. Each
        /// index used must exist in the item lists added in InitializeComponent. buttonOK and
        /// buttonCancel are inherited from DialogWinForms.
        /// </summary>
        private void LocalizeTextContent()
        {
            this.Text = CoreLoc.Translated.Text_Dialog3DSettings;
            this.checkBoxExcludeATTDEF.Text = CoreLoc.Translated.CheckBoxExcludeATTDEF;
            this.checkBoxExportProperties.Text = CoreLoc.Translated.CheckBoxExportProperties;
            this.checkBoxOpenInViewer.Text = CoreLoc.Translated.StrOpenFileInViewer;
            this.comboBoxAddStandardViews.Items[0] = CoreLoc.Translated.StrNone;
            this.comboBoxAddStandardViews.Items[1] = CoreLoc.Translated.ComboBoxAddViewsItems1;
            this.comboBoxAddStandardViews.Items[2] = CoreLoc.Translated.ComboBoxAddViewsItems2;
            this.comboBoxAddStandardViews.Items[3] = CoreLoc.Translated.ComboBoxAddViewsItems3;
            this.comboBoxAddStandardViews.Items[4] = CoreLoc.Translated.ComboBoxAddViewsItems4;
            this.comboBoxAddStandardViews.Items[5] = CoreLoc.Translated.ComboBoxAddViewsItems5;
            this.comboBoxDefaultLighting.Items[0] = CoreLoc.Translated.ComboBoxLightingItems;
            this.comboBoxDefaultLighting.Items[1] = CoreLoc.Translated.ComboBoxLightingItems1;
            this.comboBoxDefaultLighting.Items[10] = CoreLoc.Translated.ComboBoxLightingItems10;
            this.comboBoxDefaultLighting.Items[11] = CoreLoc.Translated.ComboBoxLightingItems11;
            this.comboBoxDefaultLighting.Items[2] = CoreLoc.Translated.ComboBoxLightingItems2;
            this.comboBoxDefaultLighting.Items[3] = CoreLoc.Translated.ToolBarButton6;
            this.comboBoxDefaultLighting.Items[4] = CoreLoc.Translated.ComboBoxLightingItems4;
            this.comboBoxDefaultLighting.Items[5] = CoreLoc.Translated.ComboBoxLightingItems5;
            this.comboBoxDefaultLighting.Items[6] = CoreLoc.Translated.ComboBoxLightingItems6;
            this.comboBoxDefaultLighting.Items[7] = CoreLoc.Translated.ComboBoxLightingItems7;
            this.comboBoxDefaultLighting.Items[8] = CoreLoc.Translated.ComboBoxLightingItems8;
            this.comboBoxDefaultLighting.Items[9] = CoreLoc.Translated.ComboBoxLightingItems9;
            this.comboBoxDefaultRenderingMode.Items[0] = CoreLoc.Translated.ComboBoxRenderingModeItems;
            this.comboBoxDefaultRenderingMode.Items[1] = CoreLoc.Translated.ComboBoxRenderingModeItems1;
            this.comboBoxDefaultRenderingMode.Items[10] = CoreLoc.Translated.ComboBoxRenderingModeItems10;
            this.comboBoxDefaultRenderingMode.Items[11] = CoreLoc.Translated.ComboBoxRenderingModeItems11;
            this.comboBoxDefaultRenderingMode.Items[12] = CoreLoc.Translated.ComboBoxRenderingModeItems12;
            this.comboBoxDefaultRenderingMode.Items[13] = CoreLoc.Translated.ComboBoxRenderingModeItems13;
            this.comboBoxDefaultRenderingMode.Items[14] = CoreLoc.Translated.ComboBoxRenderingModeItems14;
            this.comboBoxDefaultRenderingMode.Items[2] = CoreLoc.Translated.ComboBoxRenderingModeItems2;
            this.comboBoxDefaultRenderingMode.Items[3] = CoreLoc.Translated.ComboBoxRenderingModeItems3;
            this.comboBoxDefaultRenderingMode.Items[4] = CoreLoc.Translated.ComboBoxRenderingModeItems4;
            this.comboBoxDefaultRenderingMode.Items[5] = CoreLoc.Translated.ComboBoxRenderingModeItems5;
            this.comboBoxDefaultRenderingMode.Items[6] = CoreLoc.Translated.ComboBoxRenderingModeItems6;
            this.comboBoxDefaultRenderingMode.Items[7] = CoreLoc.Translated.ComboBoxRenderingModeItems7;
            this.comboBoxDefaultRenderingMode.Items[8] = CoreLoc.Translated.ComboBoxRenderingModeItems8;
            this.comboBoxDefaultRenderingMode.Items[9] = CoreLoc.Translated.ComboBoxRenderingModeItems9;
            this.groupBoxAdd3DContent.Text = CoreLoc.Translated.GroupBoxAdd3DContent;
            this.groupBoxSettings.Text = CoreLoc.Translated.StrSettings;
            this.groupBoxViews.Text = CoreLoc.Translated.GroupBoxViewsAcad;
            this.labelAddViews.Text = CoreLoc.Translated.LabelAddViewsAcad;
            this.labelDefaultBackgroundColor.Text = CoreLoc.Translated.LabelDefaultBackgroundColorsAcad;
            this.labelDefaultLighting.Text = CoreLoc.Translated.LabelDefaultLighting;
            this.labelDefaultRenderingMode.Text = CoreLoc.Translated.LabelDefaultRenderingModeAcad;
            this.labelHeight.Text = CoreLoc.Translated.LabelHeightAcad;
            this.labelPageSize.Text = CoreLoc.Translated.LabelPageSizeAcad;
            // Always sets inches here; Init changes the label when the units are centimetres.
            this.labelUnits.Text = CoreLoc.Translated.StrInches;
            this.labelWidth.Text = CoreLoc.Translated.LabelWidthAcad;
            this.radioButtonLandscape.Text = CoreLoc.Translated.RadioButtonLandscapeAcad;
            this.radioButtonPortrait.Text = CoreLoc.Translated.RadioButtonPortraitAcad;
            this.buttonOK.Text = CoreLoc.Translated.M_oButtonOK;
            this.buttonCancel.Text = CoreLoc.Translated.ButtonCancel;
        }


        /// <summary>
        /// Disposes the designer component container when disposing is true, then passes the call
        /// to the base dialog.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code
        /// <summary>
        /// Designer layout taken from resources, plus event wiring: OK click, the Portrait
        /// CheckedChanged event, the page size SelectedIndexChanged event, and Leave and Enter key
        /// handlers on both text boxes. The combo items added here are placeholders that
        /// LocalizeTextContent replaces. The three check boxes start checked until Init sets them
        /// from the settings.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(Dialog3DSettings));
            this.groupBoxAdd3DContent = new System.Windows.Forms.GroupBox();
            this.labelAddViews = new System.Windows.Forms.Label();
            this.labelUnits = new System.Windows.Forms.Label();
            this.radioButtonLandscape = new System.Windows.Forms.RadioButton();
            this.radioButtonPortrait = new System.Windows.Forms.RadioButton();
            this.comboBoxPageSize = new System.Windows.Forms.ComboBox();
            this.textBoxHeight = new Mirilix.Core.Utilities.UI.TextBoxEnterKey();
            this.textBoxWidth = new Mirilix.Core.Utilities.UI.TextBoxEnterKey();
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
            this.groupBoxSettings = new System.Windows.Forms.GroupBox();
            this.checkBoxExcludeATTDEF = new System.Windows.Forms.CheckBox();
            this.checkBoxExportProperties = new System.Windows.Forms.CheckBox();
            this.checkBoxOpenInViewer = new System.Windows.Forms.CheckBox();
            this.groupBoxAdd3DContent.SuspendLayout();
            this.groupBoxViews.SuspendLayout();
            this.groupBoxSettings.SuspendLayout();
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
            this.textBoxHeight.OnEnterKey += new Mirilix.Core.Utilities.UI.TextBoxEnterKey.EnterKeyHandler(this.textBoxHeight_OnEnterKey);
            this.textBoxHeight.Leave += new System.EventHandler(this.textBoxHeight_Leave);
            // 
            // textBoxWidth
            // 
            resources.ApplyResources(this.textBoxWidth, "textBoxWidth");
            this.textBoxWidth.Name = "textBoxWidth";
            this.textBoxWidth.OnEnterKey += new Mirilix.Core.Utilities.UI.TextBoxEnterKey.EnterKeyHandler(this.textBoxWidth_OnEnterKey);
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
            this.comboBoxDefaultRenderingMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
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
            this.comboBoxDefaultLighting.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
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
            // groupBoxSettings
            // 
            resources.ApplyResources(this.groupBoxSettings, "groupBoxSettings");
            this.groupBoxSettings.Controls.Add(this.checkBoxExcludeATTDEF);
            this.groupBoxSettings.Controls.Add(this.checkBoxExportProperties);
            this.groupBoxSettings.Controls.Add(this.checkBoxOpenInViewer);
            this.groupBoxSettings.Name = "groupBoxSettings";
            this.groupBoxSettings.TabStop = false;
            // 
            // checkBoxExcludeATTDEF
            // 
            resources.ApplyResources(this.checkBoxExcludeATTDEF, "checkBoxExcludeATTDEF");
            this.checkBoxExcludeATTDEF.Checked = true;
            this.checkBoxExcludeATTDEF.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxExcludeATTDEF.Name = "checkBoxExcludeATTDEF";
            this.checkBoxExcludeATTDEF.UseVisualStyleBackColor = true;
            // 
            // checkBoxExportProperties
            // 
            resources.ApplyResources(this.checkBoxExportProperties, "checkBoxExportProperties");
            this.checkBoxExportProperties.Checked = true;
            this.checkBoxExportProperties.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxExportProperties.Name = "checkBoxExportProperties";
            this.checkBoxExportProperties.UseVisualStyleBackColor = true;
            // 
            // checkBoxOpenInViewer
            // 
            resources.ApplyResources(this.checkBoxOpenInViewer, "checkBoxOpenInViewer");
            this.checkBoxOpenInViewer.Checked = true;
            this.checkBoxOpenInViewer.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxOpenInViewer.Name = "checkBoxOpenInViewer";
            this.checkBoxOpenInViewer.UseVisualStyleBackColor = true;
            // 
            // Dialog3DSettings
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxAdd3DContent);
            this.Controls.Add(this.groupBoxViews);
            this.Controls.Add(this.groupBoxSettings);
            this.Name = "Dialog3DSettings";
            this.Controls.SetChildIndex(this.groupBoxSettings, 0);
            this.Controls.SetChildIndex(this.groupBoxViews, 0);
            this.Controls.SetChildIndex(this.groupBoxAdd3DContent, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.groupBoxAdd3DContent.ResumeLayout(false);
            this.groupBoxAdd3DContent.PerformLayout();
            this.groupBoxViews.ResumeLayout(false);
            this.groupBoxSettings.ResumeLayout(false);
            this.groupBoxSettings.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
