/*
 * Lets the user view and edit a ThreeDSettings object in a WinForms dialog. Init copies the
 * settings into the controls, the width, height, orientation and page-size handlers keep the page
 * size in inch-valued fields while showing it in the user's units, and buttonOK_Click builds a new
 * ThreeDSettings from the controls. The text boxes show inches, or centimetres (inches times 2.54)
 * when the application units are centimetres. The m_bDisableUpdates flag is raised while code
 * itself writes the text boxes or the page-size list, so the Leave and page-size handlers ignore
 * those changes. Init has to run before the dialog is shown, and SaveSettings persists whichever
 * settings object the dialog holds last.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Text;
using System.Windows.Forms;

using DradeZa;
using Mirilix.Core.Analytics;
using AnalyticsCategory = Mirilix.Core.Analytics.AnalyticsCategory;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.UI.Framework;
using Mirilix.Core.Utilities.UI;
using Mirilix.Core.Utilities.UI.DropDown;
using Mirilix.Types.Core.Enums;

using Mirilix.WelvoDor.Properties;

namespace Mirilix.WelvoDor.Dialogs
{
    /// <summary>
    /// Derives from DialogWinForms, which supplies buttonOK and buttonCancel; Init resizes and
    /// moves them, and InitializeComponent wires OK to buttonOK_Click.
    /// </summary>
    public class Dialog3DSettings : DialogWinForms
    {
        /// <summary>
        /// Text searched for in a page-size entry's display text; a match makes
        /// ProcessRoundPageSize snap the size to whole millimetres.
        /// </summary>
        private const string ISO_INDICATOR = "ISO";
        /// <summary>
        /// Init replaces this with the caller's object, and a completed OK replaces it with a newly
        /// built one; SaveSettings saves whichever is current.
        /// </summary>
        protected ThreeDSettings m_oThreeDSettings = new ThreeDSettings();
        /// <summary>
        /// Captured once in Init; every parse and display step converts through it, dividing or
        /// multiplying by 2.54 only for Centimeters.
        /// </summary>
        private UnitsEnu m_eCurrentUnits;
        /// <summary>
        /// Decimal separator of the current culture; the Format methods strip it when it ends the
        /// text, so "8." is parsed as "8".
        /// </summary>
        private string m_sSeparator;
        /// <summary>
        /// Guard raised around code-driven control changes; the Leave handlers and
        /// comboBoxPageSize_SelectedIndexChanged do nothing while it is true.
        /// </summary>
        private bool m_bDisableUpdates = false;
        /// <summary>
        /// Page width in inches; the Format methods only accept values from 1 to 200 into it.
        /// </summary>
        private float m_fWidth;
        /// <summary>
        /// Page height in inches, kept the same way as m_fWidth.
        /// </summary>
        private float m_fHeight;
        /// <summary>
        /// Orientation that m_fWidth and m_fHeight currently describe; the page-size handler
        /// compares it with the radio buttons to decide whether to swap width and height.
        /// </summary>
        private bool m_bLandscape;

        #region UI Members

        /// <summary>
        /// Designer container, disposed in Dispose when not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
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
        private TextBoxEnterKey textBoxHeight;
        private TextBoxEnterKey textBoxWidth;
        private System.Windows.Forms.Label labelHeight;
        private System.Windows.Forms.Label labelWidth;
        private System.Windows.Forms.Label labelPageSize;
        private System.Windows.Forms.Label labelAddViews;
        private System.Windows.Forms.CheckBox checkBoxUseSectionBox;
        private System.Windows.Forms.CheckBox checkBoxExportPolyLines;
        private System.Windows.Forms.CheckBox checkBoxExportProperties;
        private System.Windows.Forms.CheckBox checkBoxExportLinkedModels;
        private System.Windows.Forms.CheckBox checkBoxExportAdv3DViews;

        #endregion

        public Dialog3DSettings()
        {
            InitializeComponent();
            // Connects the colour drop-down to the background button; buttonOK_Click later reads
            // the chosen colour back from the button's BackColor.
            ColorDropDown.AttachButton(buttonBackgroundColor, false, true, false, OnButtonBackColor);
        }

        /// <summary>
        /// Loads the controls from the given settings and adjusts the button layout; returns true
        /// on every path that completes.
        /// </summary>
        public bool Init(ThreeDSettings threeDSettings)
        {
            m_oThreeDSettings = threeDSettings;

            m_eCurrentUnits = DradeZa.APreferences.Keg.ApplicationUnits;
            m_sSeparator = System.Windows.Forms.Application.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            // Only Inches and Centimeters change the units label; any other unit keeps the label
            // text from the designer resources.
            switch (m_eCurrentUnits)
            {
                case UnitsEnu.Inches:
                    labelUnits.Text = Mirilix.WelvoDor.Properties.Resources.StrInches;
                    break;
                case UnitsEnu.Centimeters:
                    labelUnits.Text = Mirilix.WelvoDor.Properties.Resources.StrCM;
                    break;
            }

            int nIndex = 0;

            // Maps the view type to its position in the six-item list; this order has to match the
            // reverse switch in buttonOK_Click, and an unknown value falls back to the first item.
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

            comboBoxAddStandardViews.SelectedIndex = nIndex;
            buttonBackgroundColor.BackColor = threeDSettings.Background;
            // The lighting enum value is used directly as the list index, so its values must
            // follow the order of the twelve lighting items; buttonOK_Click casts the index back
            // the same way.
            comboBoxDefaultLighting.SelectedIndex = (byte)threeDSettings.Lighting;

            nIndex = 0;

            // Maps the render mode to one of the fifteen list items, mirroring the index switch in
            // buttonOK_Click; an unknown mode selects item 0 (Solid).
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
                default:
                    nIndex = 0;
                    break;
            }

            comboBoxDefaultRenderingMode.SelectedIndex = nIndex;

            // Raised before the radio buttons change, because radioButtonPortrait's CheckedChanged
            // calls the page-size handler, which must not run yet.
            m_bDisableUpdates = true;

            m_bLandscape = threeDSettings.Landscape;
            radioButtonLandscape.Checked = threeDSettings.Landscape;
            radioButtonPortrait.Checked = !threeDSettings.Landscape;
            checkBoxUseSectionBox.Checked = threeDSettings.UseSectionBox;
            checkBoxExportPolyLines.Checked = threeDSettings.ExportPolyLines;
            checkBoxExportProperties.Checked = threeDSettings.ExportProperties;
            checkBoxExportAdv3DViews.Checked = threeDSettings.AddAdvanced3DViews;
            checkBoxExportLinkedModels.Checked = threeDSettings.ExportLinkedModels;

            // The fields take the stored inch values first, because SetWidthText and SetHeightText
            // rewrite the boxes from them; for example, a width of 8.5 shows as 21.59 in
            // centimetre mode.
            m_fWidth = threeDSettings.Width;
            m_fHeight = threeDSettings.Height;
            textBoxWidth.Text = threeDSettings.Width.ToString();
            textBoxHeight.Text = threeDSettings.Height.ToString();
            SetWidthText();
            SetHeightText();
            // SetHeightText leaves the flag false, so it is raised again, which stops
            // RefreshComboBox's Clear and SelectedIndex changes from running the page-size
            // handler.
            m_bDisableUpdates = true;

            RefreshComboBox();

            // Cleared before the search below, so selecting a matching entry does run the
            // page-size handler, which enables or disables the boxes and loads that entry's size.
            m_bDisableUpdates = false;

            nIndex = 0;

            // Picks the first entry whose size matches the stored one to within 0.1 in either
            // orientation. For example, stored 11 by 8.5 matches an 8.5 by 11 entry through the
            // swapped test. Entry 0, the custom size built from the default page dimensions, is
            // tested first. Because RefreshComboBox already selected index 0, a match there raises
            // no change event.
            foreach (DradeZa.PageSizeItem item in comboBoxPageSize.Items)
            {
                float fDiffW = Math.Abs(item.Width - threeDSettings.Width);
                float fDiffH = Math.Abs(item.Height - threeDSettings.Height);

                if (fDiffW < 0.1 && fDiffH < 0.1)
                {
                    comboBoxPageSize.SelectedIndex = nIndex;
                    break;
                }

                fDiffW = Math.Abs(item.Width - threeDSettings.Height);
                fDiffH = Math.Abs(item.Height - threeDSettings.Width);
                if (fDiffW < 0.1 && fDiffH < 0.1)
                {
                    comboBoxPageSize.SelectedIndex = nIndex;
                    break;
                }

                nIndex++;
            }

            // Korean Localization
            if (LocalizationUtil.CurrentLanguage.CultureInfo.TwoLetterISOLanguageName == "ko")
            {
                // Corrects layout of dialog depending on particular location depending on Korean localization.
                int iHeight = 35;
                // Korean layout: OK and Cancel sit 4 pixels below groupBoxViews and are 35 pixels
                // tall.
                int iTop = this.groupBoxViews.Bottom + 4;

                this.buttonOK.Height = iHeight;
                this.buttonOK.Top = iTop;

                this.buttonCancel.Height = iHeight;
                this.buttonCancel.Top = iTop;
            }

            // Widens both buttons by 20 pixels while keeping Cancel's right edge and the gap
            // between the buttons. For example, with both 75 wide, Cancel becomes 95 and moves 20
            // left, iOffset is 20 + 95 - 75 = 40, and OK becomes 95 and moves 40 left, so OK's
            // right edge moves 20 left like Cancel's left edge.
            int iExtraWidth = 20;

            // change the GUI a bit
            buttonCancel.Width += iExtraWidth;
            int iOffset = (iExtraWidth + buttonCancel.Width - buttonOK.Width);
            buttonOK.Width = buttonCancel.Width;

            buttonCancel.Location = new Point(buttonCancel.Location.X - iExtraWidth, buttonCancel.Location.Y);
            buttonOK.Location = new Point(buttonOK.Location.X - iOffset, buttonOK.Location.Y);
            return true;
        }

        /// <summary>
        /// Rebuilds the page-size list. Entry 0 is always the custom size, and
        /// comboBoxPageSize_SelectedIndexChanged relies on that to enable the text boxes. After it
        /// come the paper sizes of the brand's printer, sorted by PageSizeItem's own ordering.
        /// </summary>
        private void RefreshComboBox()
        {
            // A new PrinterSettings pointed at the brand's printer name supplies the PaperSizes
            // collection read below.
            PrinterSettings settings = new PrinterSettings();
            settings.PrinterName = UtilitiesFactory.Worker.GetBrand().PrinterName;

            string defaultTemplate = APreferences.Keg.DefaultTemplateName;
            comboBoxPageSize.Items.Clear();

            comboBoxPageSize.Items.Add(new PageSizeItem("<" + Resources.StrCustom + ">",
                APreferences.Keg.DefaultPageWidth, APreferences.Keg.DefaultPageHeight));

            List<PageSizeItem> pageSizes = new List<PageSizeItem>();

            foreach (System.Drawing.Printing.PaperSize ps in settings.PaperSizes)
            {
                pageSizes.Add(new PageSizeItem(ps));
            }

            pageSizes.Sort();

            for (int i = 0; i < pageSizes.Count; ++i)
            {
                PageSizeItem item = pageSizes[i];
                comboBoxPageSize.Items.Add(item);
            }

            // Selects the custom entry first, so the list has a selection even when no entry
            // matches the default template name below.
            comboBoxPageSize.SelectedIndex = 0;

            if (!string.IsNullOrEmpty(defaultTemplate))
            {
                // In a drop-down list, assigning Text selects the entry whose display text equals
                // the default template name, when such an entry exists.
                comboBoxPageSize.Text = defaultTemplate;
            }
        }

        #region UI Event Handlers

        /// <summary>
        /// Skipped while the flag is raised, because code-driven rewrites of the box would
        /// otherwise be parsed again.
        /// </summary>
        private void textBoxWidth_Leave(object sender, EventArgs e)
        {
            if (!m_bDisableUpdates)
            {
                FormatWidthText();
            }
        }

        /// <summary>
        /// Enter always formats, with no flag check, since only the user presses Enter.
        /// </summary>
        private void textBoxWidth_OnEnterKey(TextBoxEnterKey pTextBox)
        {
            FormatWidthText();
        }

        /// <summary>
        /// Parses the width box in the current culture and converts centimetres to inches. The
        /// result is stored only if it lies from 1 to 200 inches. SetWidthText then rewrites the
        /// box from the field, so rejected or unparsable text reverts to the last accepted width.
        /// For example, in centimetre mode "50" gives about 19.69 inches and is kept, while "600"
        /// gives about 236 inches and reverts.
        /// </summary>
        private void FormatWidthText()
        {
            if (textBoxWidth.Text.EndsWith(m_sSeparator))
            {
                textBoxWidth.Text = textBoxWidth.Text.Substring(0, textBoxWidth.Text.Length - m_sSeparator.Length);
            }

            float fValue = m_fWidth;

            // float.Parse exceptions are absorbed here, so bad text simply falls through to
            // SetWidthText and is replaced.
            try
            {
                if (textBoxWidth.Text.Length > 0)
                {
                    fValue = float.Parse(textBoxWidth.Text);

                    switch (m_eCurrentUnits)
                    {
                        case UnitsEnu.Inches:
                            break;
                        case UnitsEnu.Centimeters:
                            fValue = fValue / 2.54f;
                            break;
                    }

                    // The range is checked in inches in both unit modes, so centimetre input may
                    // run from 2.54 to 508.
                    if (fValue <= 200 && fValue >= 1)
                    {
                        m_fWidth = fValue;
                    }
                }
            }
            catch
            {
            }

            SetWidthText();
        }

        /// <summary>
        /// Writes the inch field into the box in display units with the flag raised, then always
        /// clears the flag. Callers that need it held afterwards, such as Init, raise it again.
        /// </summary>
        private void SetWidthText()
        {
            m_bDisableUpdates = true;

            switch (m_eCurrentUnits)
            {
                case UnitsEnu.Inches:
                    textBoxWidth.Text = m_fWidth.ToString();
                    break;
                case UnitsEnu.Centimeters:
                    textBoxWidth.Text = (m_fWidth * 2.54f).ToString();
                    break;
            }

            m_bDisableUpdates = false;
        }

        /// <summary>
        /// Height counterpart of textBoxWidth_Leave, with the same flag guard.
        /// </summary>
        private void textBoxHeight_Leave(object sender, EventArgs e)
        {
            if (!m_bDisableUpdates)
            {
                FormatHeightText();
            }
        }

        /// <summary>
        /// Height counterpart of the width Enter key handler.
        /// </summary>
        private void textBoxHeight_OnEnterKey(TextBoxEnterKey pTextBox)
        {
            FormatHeightText();
        }

        /// <summary>
        /// Same parse, convert, 1-to-200-inch range check and revert steps as FormatWidthText,
        /// applied to the height box and m_fHeight.
        /// </summary>
        private void FormatHeightText()
        {
            if (textBoxHeight.Text.EndsWith(m_sSeparator))
            {
                textBoxHeight.Text = textBoxHeight.Text.Substring(0, textBoxHeight.Text.Length - m_sSeparator.Length);
            }

            float fValue = m_fHeight;

            try
            {
                if (textBoxHeight.Text.Length > 0)
                {
                    fValue = float.Parse(textBoxHeight.Text);

                    switch (m_eCurrentUnits)
                    {
                        case UnitsEnu.Inches:
                            break;
                        case UnitsEnu.Centimeters:
                            fValue = fValue / 2.54f;
                            break;
                    }

                    if (fValue <= 200 && fValue >= 1)
                    {
                        m_fHeight = fValue;
                    }
                }
            }
            catch
            {
            }

            SetHeightText();
        }

        /// <summary>
        /// Height counterpart of SetWidthText, and it clears the flag on exit in the same way.
        /// </summary>
        private void SetHeightText()
        {
            m_bDisableUpdates = true;

            switch (m_eCurrentUnits)
            {
                case UnitsEnu.Inches:
                    textBoxHeight.Text = m_fHeight.ToString();
                    break;
                case UnitsEnu.Centimeters:
                    textBoxHeight.Text = (m_fHeight * 2.54f).ToString();
                    break;
            }

            m_bDisableUpdates = false;
        }

        /// <summary>
        /// Runs for page-size changes and for orientation changes. Only the portrait button is
        /// wired, but its CheckedChanged fires both when it gains the check and when landscape
        /// takes it. The flag is held for the whole body because SetWidthText and SetHeightText
        /// write the boxes.
        /// </summary>
        private void comboBoxPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!m_bDisableUpdates)
            {
                m_bDisableUpdates = true;

                // enable custom dims if custom size
                if (comboBoxPageSize.SelectedIndex == 0)
                {
                    // Only the custom entry, index 0, lets the user type dimensions.
                    textBoxHeight.Enabled = true;
                    textBoxWidth.Enabled = true;
                }
                else
                {
                    textBoxHeight.Enabled = false;
                    textBoxWidth.Enabled = false;
                }

                // Every list entry is added as a PageSizeItem by RefreshComboBox, so this cast
                // yields the selected entry.
                PageSizeItem item = comboBoxPageSize.SelectedItem as PageSizeItem;

                // can't set orientation on template pages
                radioButtonLandscape.Enabled = !item.IsTemplate;
                radioButtonPortrait.Enabled = !item.IsTemplate;

                // save off the current settings
                if (radioButtonPortrait.Checked)
                {
                    // then save the custom sizes if any were set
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

                        // The boxes hold display units, so centimetre values are divided by 2.54
                        // to return the fields to inches.
                        if (m_eCurrentUnits == UnitsEnu.Centimeters)
                        {
                            m_fWidth = m_fWidth / 2.54f;
                            m_fHeight = m_fHeight / 2.54f;
                        }
                    }
                    else
                    {
                        // A listed size is taken as it is for portrait, then ISO sizes are snapped
                        // to whole millimetres.
                        m_fHeight = item.Height;
                        m_fWidth = item.Width;
                        ProcessRoundPageSize(item.ToString().Contains(ISO_INDICATOR));
                    }

                    m_bLandscape = false;
                }
                else
                {
                    // then save the custom sizes if any were set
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

                        if (m_eCurrentUnits == UnitsEnu.Centimeters)
                        {
                            m_fWidth = m_fWidth / 2.54f;
                            m_fHeight = m_fHeight / 2.54f;
                        }
                    }
                    else
                    {
                        // For landscape, a listed size is used with its width and height
                        // exchanged.
                        m_fHeight = item.Width;
                        m_fWidth = item.Height;
                        ProcessRoundPageSize(item.ToString().Contains(ISO_INDICATOR));
                    }

                    // Records the orientation the fields now describe, so the next call knows
                    // whether a swap is due.
                    m_bLandscape = true;
                }

                SetWidthText();
                SetHeightText();
                m_bDisableUpdates = false;
            }
        }

        /// <summary>
        /// For ISO sizes, rounds each dimension to the nearest whole millimetre and converts back
        /// to inches. For example, 8.27 inches is 210.058 mm, which rounds to 210 mm, about 8.2677
        /// inches.
        /// </summary>
        private void ProcessRoundPageSize(bool pIsIso)
        {
            if (pIsIso)
            {
                int a = (int)Math.Round(m_fWidth * 25.4f);
                m_fWidth = ((float)a) / 25.4f;                

                int b = (int)Math.Round(m_fHeight * 25.4f);
                m_fHeight = ((float)b) / 25.4f;                
            }
        }

        private void OnButtonBackColor(System.Drawing.Color pColor)
        {
        }

        /// <summary>
        /// Forwards to the page-size handler, which rebuilds width and height for the new
        /// orientation.
        /// </summary>
        private void radioButtonPortrait_CheckedChanged(object sender, EventArgs e)
        {
            comboBoxPageSize_SelectedIndexChanged(sender, e);
        }

        /// <summary>
        /// Builds the new settings from the controls. Width and height come from the text boxes,
        /// not from the fields, converted to inches in centimetre mode.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.Revit, "Save3DSettings");

            try
            {
                // Setting DialogResult to None keeps the dialog open when either dimension box is
                // empty.
                if (string.IsNullOrEmpty(textBoxWidth.Text) || string.IsNullOrEmpty(textBoxHeight.Text))
                {
                    DialogResult = DialogResult.None;
                    return;
                }

                float fNewWidth = float.Parse(textBoxWidth.Text);
                float fNewHeight = float.Parse(textBoxHeight.Text);

                switch (m_eCurrentUnits)
                {
                    case UnitsEnu.Inches:
                        break;
                    case UnitsEnu.Centimeters:
                        fNewWidth = fNewWidth / 2.54f;
                        fNewHeight = fNewHeight / 2.54f;
                        break;
                }

                PageSizeItem item = comboBoxPageSize.SelectedItem as PageSizeItem;

                bool bOK = false;

                // bOK turns true only after both list indices are mapped; if anything throws
                // before that, the finally block sets DialogResult to Cancel.
                try
                {
                    RenderModeEnum eRenderMode = RenderModeEnum.Solid;

                    // Reverse of Init's render-mode switch; an index outside 0 to 14, such as -1
                    // when nothing is selected, leaves Solid.
                    switch (comboBoxDefaultRenderingMode.SelectedIndex)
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

                    View3DAddType eCreate3DViews = View3DAddType.None;
                    bool bCreateFrontViews = true;
                    // Reverse of Init's view switch; an unmatched index leaves None.
                    switch (comboBoxAddStandardViews.SelectedIndex)
                    {
                        case 0:
                            eCreate3DViews = View3DAddType.Front_Orthoginal;
                            break;
                        case 1:
                            eCreate3DViews = View3DAddType.LTFI_Orthoginal;
                            break;
                        case 2:
                            eCreate3DViews = View3DAddType.LTFI_Perspective;
                            break;
                        case 3:
                            eCreate3DViews = View3DAddType.LTF_Orthoginal_I_Perspective;
                            break;
                        case 4:
                            eCreate3DViews = View3DAddType.LTF_Perspective_I_Orthoginal;
                            break;
                        case 5:
                            eCreate3DViews = View3DAddType.LTFRBB_Orthoginal;
                            break;
                    }

                    bOK = true;

                    // A fresh object is built, so the object passed to Init is not modified;
                    // SaveSettings saves this new one.
                    m_oThreeDSettings = new ThreeDSettings();
                    m_oThreeDSettings.Width = fNewWidth;
                    m_oThreeDSettings.Height = fNewHeight;
                    m_oThreeDSettings.RenderMode = eRenderMode;
                    m_oThreeDSettings.AddFileViews = bCreateFrontViews;
                    m_oThreeDSettings.View3DAddType = eCreate3DViews;
                    m_oThreeDSettings.Background = buttonBackgroundColor.BackColor;
                    // The selected index is cast straight back to Lighting3DEnum, matching the
                    // byte cast in Init.
                    m_oThreeDSettings.Lighting = (Lighting3DEnum)comboBoxDefaultLighting.SelectedIndex;
                    m_oThreeDSettings.Landscape = radioButtonLandscape.Checked;

                    m_oThreeDSettings.UseSectionBox = checkBoxUseSectionBox.Checked;
                    m_oThreeDSettings.ExportPolyLines = checkBoxExportPolyLines.Checked;
                    m_oThreeDSettings.ExportProperties = checkBoxExportProperties.Checked;
                    m_oThreeDSettings.AddAdvanced3DViews = checkBoxExportAdv3DViews.Checked;
                    m_oThreeDSettings.ExportLinkedModels = checkBoxExportLinkedModels.Checked;
                }
                finally
                {
                    if (!bOK)
                    {
                        DialogResult = DialogResult.Cancel;
                    }
                }
            }
            catch
            { }
        }

        #endregion

        /// <summary>
        /// Calls Save on the current settings object, which is the one built by OK if OK completed,
        /// otherwise the one given to Init.
        /// </summary>
        public void SaveSettings()
        {
            m_oThreeDSettings.Save();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only on an explicit dispose, then lets the base
            // class release the form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Dialog3DSettings));
            this.groupBoxAdd3DContent = new System.Windows.Forms.GroupBox();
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
            this.checkBoxExportLinkedModels.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxExportLinkedModels.Name = "checkBoxExportLinkedModels";
            this.checkBoxExportLinkedModels.UseVisualStyleBackColor = true;
            // 
            // checkBoxExportProperties
            // 
            resources.ApplyResources(this.checkBoxExportProperties, "checkBoxExportProperties");
            this.checkBoxExportProperties.Checked = true;
            this.checkBoxExportProperties.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxExportProperties.Name = "checkBoxExportProperties";
            this.checkBoxExportProperties.UseVisualStyleBackColor = true;
            // 
            // checkBoxExportAdv3DViews
            // 
            resources.ApplyResources(this.checkBoxExportAdv3DViews, "checkBoxExportAdv3DViews");
            this.checkBoxExportAdv3DViews.Checked = false;
            this.checkBoxExportAdv3DViews.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxExportAdv3DViews.Name = "checkBoxExportAdv3DViews";
            this.checkBoxExportAdv3DViews.UseVisualStyleBackColor = true;
            // 
            // checkBoxExportPolyLines
            // 
            resources.ApplyResources(this.checkBoxExportPolyLines, "checkBoxExportPolyLines");
            this.checkBoxExportPolyLines.Checked = true;
            this.checkBoxExportPolyLines.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxExportPolyLines.Name = "checkBoxExportPolyLines";
            this.checkBoxExportPolyLines.UseVisualStyleBackColor = true;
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

        #endregion
    }
}
