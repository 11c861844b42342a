/*
 * Lets the user view and edit a ThreeDSettings object. Init copies its values into the controls,
 * and buttonOK_Click builds a new ThreeDSettings from the controls and replaces the one held;
 * SaveSettings then saves whichever object is held. Page width and height are kept in inches in
 * m_fWidth and m_fHeight. SetWidthText and SetHeightText show them in centimetres or inches, and
 * FormatWidthText and FormatHeightText parse typed values back into inches. The shared flag
 * m_bDisableUpdates stops the Leave and page-size handlers from reacting while the code itself
 * writes to controls. RefreshComboBox fills the page-size list, and changing that selection or the
 * portrait radio button recomputes width and height for the chosen orientation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

using DradeZa.APreferences;
using DradeZa.CommonPreferences;
using Mirilix.Framework;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Dialogs.PagesManagement;
using Mirilix.Framework.Preferences;
using DradeZa.PDFGraphics3D;

using Mirilix.Windows.PDF;
using Mirilix.Windows.Utilities;

using Mirilix.Core.Graphics;
using Mirilix.Core.Meta;
using Mirilix.Core.PluginEngine;
using Mirilix.Core.PDF;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Registration;
using Mirilix.Core.MathGeom.Shapes;

using Mirilix.Utilities;
using Mirilix.Utilities.Brand;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.DropDown;
using Mirilix.Utilities.Redline;

using NavisworksRibbon.Settings;
using NavisworksRibbon.Properties;

namespace NavisworksRibbon.Dialogs
{
    public partial class Dialog3DSettings : Dialog
    {
        #region Class Member Data

        /// <summary>
        /// Substring looked for in a page item's display text; when present, the page's dimensions
        /// are rounded to whole millimetres by ProcessRoundPageSize.
        /// </summary>
        const string ISO_INDICATOR = "ISO";

        /// <summary>
        /// Display units, read once in Init; only eCentimeters and eInches are handled, and for any
        /// other value SetWidthText and SetHeightText leave the text boxes as they are.
        /// </summary>
        private UnitsEnu m_eCurrentUnits;
        /// <summary>
        /// Culture decimal separator; a trailing one is stripped before parsing, so "21." (or "21,"
        /// in a comma culture) parses as 21.
        /// </summary>
        private string m_sSeparator;
        /// <summary>
        /// Raised while code writes to controls so that Leave and SelectedIndexChanged handlers
        /// ignore the events this raises; every writer sets it back to false when done.
        /// </summary>
        private bool m_bDisableUpdates;
        /// <summary>
        /// Stored in inches regardless of display units; typed input is accepted only between 1 and
        /// 200 inches.
        /// </summary>
        private float m_fWidth;
        private float m_fHeight;
        /// <summary>
        /// Orientation that m_fWidth and m_fHeight currently describe; the page-size handler
        /// compares it with the radio buttons to decide whether typed values must be swapped.
        /// </summary>
        private bool m_bLandscape;

        #endregion

        #region Protected Class Data

        /// <summary>
        /// Replaced by Init with the caller's object and by a successful OK with a newly built one;
        /// SaveSettings saves whatever is held at that moment.
        /// </summary>
        protected ThreeDSettings m_oThreeDSettings = new ThreeDSettings();

        #endregion
        
        #region Constructors

        public Dialog3DSettings()
        {
            PreferenceCan.Initialize(false);
            InitializeComponent();
            // The callback does nothing, so OK reads the chosen colour back from the button's
            // BackColor.
            ColorDropDown.AttachButton(buttonBackgroundColor, false, true, false, OnButtonBackColor);
        }

        #endregion

        #region Init

        /// <summary>
        /// Always returns true. The units and separator are set first because SetWidthText,
        /// SetHeightText and the page-size handler all depend on them.
        /// </summary>
        public bool Init(ThreeDSettings threeDSettings)
        {
            m_oThreeDSettings = threeDSettings;

            m_eCurrentUnits = Keg.ApplicationUnits;
            m_sSeparator = System.Windows.Forms.Application.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            switch (m_eCurrentUnits)
            {
                case UnitsEnu.eCentimeters:
                    labelUnits.Text = Properties.Resources.strCM;
                    break;

                case UnitsEnu.eInches:
                    labelUnits.Text = Properties.Resources.strInches;
                    break;
            }

            // Maps the view type to a combo index. This order must match the combo items and the
            // inverse switch in buttonOK_Click; NONE and any unlisted value fall to index 0.
            int rIndex = 0;
            switch (threeDSettings.View3DAddType)
            {
                case View3DAddType.FRONT:
                    rIndex = 1;
                    break;

                case View3DAddType.FRONT_PLUS_DEPTH:
                    rIndex = 2;
                    break;

                case View3DAddType.FRONT_BACK_LEFT_RIGHT_TOP_BOTTOM:
                    rIndex = 3;
                    break;

                case View3DAddType.FRONT_RIGHT_TOP:
                    rIndex = 4;
                    break;

                case View3DAddType.FRONT_RIGHT_TOP_RIGHTSIDE_SAN_DIEGO:
                    rIndex = 5;
                    break;

                default:
                    rIndex = 0;
                    break;
            }// Switch

            comboBoxAddStandardViews.SelectedIndex = rIndex;


            // The colour goes through its ARGB integer, the reverse of the conversion
            // buttonOK_Click uses.
            buttonBackgroundColor.BackColor = Color.FromArgb(threeDSettings.Background.ToArgb());
            
            // The lighting enum value is used directly as the index, so the combo items must
            // follow the enum order; buttonOK_Click casts the index back.
            comboBoxDefaultLighting.SelectedIndex = (int)threeDSettings.Lighting;
            rIndex = 0;

            // Mirrors the index switch in buttonOK_Click; any unlisted mode shows as index 0,
            // Solid.
            switch (threeDSettings.RenderMode)
            {
                case RenderMode3D.RenderModeEnum.Solid:
                    rIndex = 0;
                    break;

                case RenderMode3D.RenderModeEnum.SolidAndWireframe:
                    rIndex = 1;
                    break;

                case RenderMode3D.RenderModeEnum.Wireframe:
                    rIndex = 2;
                    break;

                case RenderMode3D.RenderModeEnum.Hidden:
                    rIndex = 3;
                    break;

                case RenderMode3D.RenderModeEnum.SolidWireframeShaded:
                    rIndex = 4;
                    break;

                case RenderMode3D.RenderModeEnum.SolidWireframeShadedEdged:
                    rIndex = 5;
                    break;

                case RenderMode3D.RenderModeEnum.FlatShaded:
                    rIndex = 6;
                    break;

                case RenderMode3D.RenderModeEnum.FlatShadedSmooth:
                    rIndex = 7;
                    break;

                case RenderMode3D.RenderModeEnum.FlatShadedoutline:
                    rIndex = 8;
                    break;

                case RenderMode3D.RenderModeEnum.FlatShadedoutlineEdged:
                    rIndex = 9;
                    break;

                case RenderMode3D.RenderModeEnum.FlatShadedIllustration:
                    rIndex = 10;
                    break;

                case RenderMode3D.RenderModeEnum.HiddenICol:
                    rIndex = 11;
                    break;

                case RenderMode3D.RenderModeEnum.FlatIlluIso:
                    rIndex = 12;
                    break;

                case RenderMode3D.RenderModeEnum.FlatIlluEdIso:
                    rIndex = 13;
                    break;

                case RenderMode3D.RenderModeEnum.SolidWireframeShadedIso:
                    rIndex = 14;
                    break;

                default:
                    rIndex = 0;
                    break;
            }// Switch

            comboBoxDefaultRenderingMode.SelectedIndex = rIndex;

            // Setting the radio buttons raises radioButtonPortrait_CheckedChanged, which runs the
            // page-size handler; the flag makes that handler skip, so the stored sizes are not
            // rewritten.
            m_bDisableUpdates = true;
            m_bLandscape = threeDSettings.Landscape;
            this.radioButtonLandscape.Checked = threeDSettings.Landscape;
            this.radioButtonPortrait.Checked = !threeDSettings.Landscape;

            m_fWidth = threeDSettings.Width;
            m_fHeight = threeDSettings.Height;
            // Raw inch values are written first, then rewritten in display units. SetWidthText and
            // SetHeightText clear the flag on exit, which is why it is raised again afterwards.
            this.textBoxWidth.Text = threeDSettings.Width.ToString();
            this.textBoxHeight.Text = threeDSettings.Height.ToString();
            this.SetWidthText();
            this.SetHeightText();
            m_bDisableUpdates = true;

            // RefreshComboBox changes the selection and raises SelectedIndexChanged; with the flag
            // raised, this cannot overwrite m_fWidth and m_fHeight.
            RefreshComboBox();
            // From here on, selecting a matching page runs the handler. It enables or disables the
            // size boxes and radios and may take the size from the page item.
            m_bDisableUpdates = false;
            rIndex = 0;
            // Selects the first item whose size is within 0.1 of the stored size in either
            // orientation; for example, a stored 11 x 8.5 matches an 8.5 x 11 item through the
            // swapped check. If nothing matches, the selection stays where RefreshComboBox left
            // it.
            foreach (PageSizeItem pageItem in comboBoxPageSize.Items)
            {
                float widthDif = Math.Abs(pageItem.Width - threeDSettings.Width);
                float heightDif = Math.Abs(pageItem.Height - threeDSettings.Height);

                if (widthDif < 0.1 && heightDif < 0.1)
                {
                    this.comboBoxPageSize.SelectedIndex = rIndex;
                    break;
                }
                else
                {
                    float widthSwap = Math.Abs(pageItem.Width - threeDSettings.Height);
                    float heightSwap = Math.Abs(pageItem.Height - threeDSettings.Width);

                    if (widthSwap < 0.1 && heightSwap < 0.1)
                    {
                        this.comboBoxPageSize.SelectedIndex = rIndex;
                        break;
                    }
                }
                rIndex++;
            }// foreach

            checkBoxOpenInViewer.Checked = threeDSettings.ShowInViewer;
            checkBoxExportProperties.Checked = threeDSettings.ExportProperties;

            return true;
        }

        /// <summary>
        /// Rebuilds the list with a custom entry at index 0 that uses Keg's default page size,
        /// followed by the paper sizes of the branded printer, ordered by PageSizeItem's own
        /// comparison.
        /// </summary>
        private void RefreshComboBox()
        {
            PrinterSettings aPrinterSettings = new PrinterSettings();

            aPrinterSettings.PrinterName = BrandManager.PrinterName;
            string strDefaultTemplateName = Keg.DefaultTemplateName;
            this.comboBoxPageSize.Items.Clear();
            this.comboBoxPageSize.Items.Add(new PageSizeItem("<" + Properties.Resources.strCustom + ">", Keg.DefaultPageWidth, Keg.DefaultPageHeight));

            List<PageSizeItem> pageSizeItems = new List<PageSizeItem>();
            foreach (PaperSize paperSize in aPrinterSettings.PaperSizes)
            {
                pageSizeItems.Add(new PageSizeItem(paperSize));
            }
            pageSizeItems.Sort();

            for (int i = 0; i < pageSizeItems.Count; i++)
            {
                PageSizeItem pageSizeItem = pageSizeItems[i];
                this.comboBoxPageSize.Items.Add(pageSizeItem);
            }

            // Index 0 is the custom entry; setting Text below can then move the selection to the
            // item named as the default template.
            this.comboBoxPageSize.SelectedIndex = 0;

            if (!string.IsNullOrEmpty(strDefaultTemplateName))
            {
                this.comboBoxPageSize.Text = strDefaultTemplateName;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Ignored while code is writing to the box, so programmatic text changes do not trigger a
        /// reparse.
        /// </summary>
        private void textBoxWidth_Leave(object sender, EventArgs e)
        {
            if (!m_bDisableUpdates)
            {
                FormatWidthText();
            }
        }

        /// <summary>
        /// Unlike Leave, pressing Enter formats the text whatever the state of the flag.
        /// </summary>
        private void textBoxWidth_OnEnterKey(TextBoxEnterKey pTextBox)
        {
            FormatWidthText();
        }

        /// <summary>
        /// Parses the text, converts it to inches, keeps it only if it lies between 1 and 200, then
        /// redisplays. For example, in centimetres "27.94" gives 27.94 / 2.54 = 11 in, which is
        /// stored and shown again as 27.94. In inches "500" is rejected and the text reverts to the
        /// previous width.
        /// </summary>
        private void FormatWidthText()
        {
            // Stripping the trailing separator lets a value typed as "21." parse as 21.
            if (this.textBoxWidth.Text.EndsWith(m_sSeparator))
            {
                this.textBoxWidth.Text = this.textBoxWidth.Text.Substring(0, this.textBoxWidth.Text.Length - m_sSeparator.Length);
            }

            // Starting from the stored value means empty text, text that fails to parse (the
            // exception is swallowed) or a value out of range leaves the width unchanged.
            float width = m_fWidth;
            try
            {
                if (this.textBoxWidth.Text.Length > 0)
                {
                    width = float.Parse(this.textBoxWidth.Text);

                    switch (m_eCurrentUnits)
                    {
                        case UnitsEnu.eCentimeters:
                            width = width / 2.54f;
                            break;

                        case UnitsEnu.eInches:
                            // nothing todo
                            break;
                    }

                    // The range is in inches, so in centimetres it allows 2.54 to 508.
                    if (width <= 200 && width >= 1)
                    {
                        m_fWidth = width;
                    }
                }

            }
            catch
            {
            }

            // Runs in every case, so rejected text is always replaced by the stored width.
            SetWidthText();
        }

        /// <summary>
        /// Leaves the flag false on exit even if it was raised before the call, so callers that
        /// need it raised must raise it again.
        /// </summary>
        private void SetWidthText()
        {
            m_bDisableUpdates = true;

            switch (m_eCurrentUnits)
            {
                case UnitsEnu.eCentimeters:
                    this.textBoxWidth.Text = (m_fWidth * 2.54f).ToString();
                    break;

                case UnitsEnu.eInches:
                    this.textBoxWidth.Text = m_fWidth.ToString();
                    break;
            }

            m_bDisableUpdates = false;
        }


        private void textBoxHeight_Leave(object sender, EventArgs e)
        {
            if (!m_bDisableUpdates)
            {
                FormatHeightText();
            }
        }

        private void textBoxHeight_OnEnterKey(TextBoxEnterKey pTextBox)
        {
            FormatHeightText();
        }

        /// <summary>
        /// Same steps as FormatWidthText, applied to the height box and m_fHeight.
        /// </summary>
        private void FormatHeightText()
        {
            if (this.textBoxHeight.Text.EndsWith(m_sSeparator))
            {
                this.textBoxHeight.Text = this.textBoxHeight.Text.Substring(0, this.textBoxHeight.Text.Length - m_sSeparator.Length);
            }

            float height = m_fHeight;
            try
            {
                if (this.textBoxHeight.Text.Length > 0)
                {
                    height = float.Parse(this.textBoxHeight.Text);

                    switch (m_eCurrentUnits)
                    {
                        case UnitsEnu.eCentimeters:
                            height = height / 2.54f;
                            break;

                        case UnitsEnu.eInches:
                            // nothing todo
                            break;
                    }

                    if (height <= 200 && height >= 1)
                    {
                        m_fHeight = height;
                    }
                }

            }
            catch
            {
            }

            SetHeightText();
        }

        /// <summary>
        /// Same as SetWidthText, applied to the height; it also always leaves the flag false.
        /// </summary>
        private void SetHeightText()
        {
            m_bDisableUpdates = true;

            switch (m_eCurrentUnits)
            {
                case UnitsEnu.eCentimeters:
                    this.textBoxHeight.Text = (m_fHeight * 2.54f).ToString();
                    break;

                case UnitsEnu.eInches:
                    this.textBoxHeight.Text = m_fHeight.ToString();
                    break;
            }

            m_bDisableUpdates = false;
        }

        /// <summary>
        /// The flag is raised on entry so that the text writes below do not re-enter through the
        /// Leave handlers. The size boxes stay editable only for the custom entry at index 0, and
        /// template items lock the orientation radios.
        /// </summary>
        private void comboBoxPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!m_bDisableUpdates)
            {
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

                PageSizeItem aPageSizeItem = this.comboBoxPageSize.SelectedItem as PageSizeItem;
                this.radioButtonLandscape.Enabled = !aPageSizeItem.IsTemplate;
                this.radioButtonPortrait.Enabled = !aPageSizeItem.IsTemplate;

                // Portrait case. With editable, non-empty custom boxes, the typed values are taken
                // as they are, or swapped if the stored orientation was landscape; for example,
                // boxes showing 11 by 8.5 become width 8.5 and height 11.
                if (this.radioButtonPortrait.Checked)
                {
                    if (this.textBoxWidth.Enabled && !string.IsNullOrEmpty(this.textBoxWidth.Text))
                    {
                        if (m_bLandscape)
                        {
                            float.TryParse(this.textBoxHeight.Text, out m_fWidth);
                            float.TryParse(this.textBoxWidth.Text, out m_fHeight);
                        }
                        else
                        {
                            float.TryParse(this.textBoxHeight.Text, out m_fHeight);
                            float.TryParse(this.textBoxWidth.Text, out m_fWidth);
                        }

                        // Box text is in display units, so centimetres are converted back to
                        // inches. TryParse leaves 0 for text that cannot be parsed.
                        if (m_eCurrentUnits == UnitsEnu.eCentimeters)
                        {
                            m_fWidth = m_fWidth / 2.54f;
                            m_fHeight = m_fHeight / 2.54f;
                        }
                    }
                    else
                    {
                        // For a non-custom page, or empty boxes, the page item's own size is used
                        // as portrait.
                        m_fHeight = aPageSizeItem.Height;
                        m_fWidth = aPageSizeItem.Width;
                        ProcessRoundPageSize(aPageSizeItem.ToString().Contains(ISO_INDICATOR));
                    }

                    m_bLandscape = false;
                }
                else
                {
                    // Landscape case: the same rules with the swap conditions reversed.
                    if (this.textBoxWidth.Enabled && !string.IsNullOrEmpty(this.textBoxWidth.Text))
                    {
                        if (!m_bLandscape)
                        {
                            float.TryParse(this.textBoxHeight.Text, out m_fWidth);
                            float.TryParse(this.textBoxWidth.Text, out m_fHeight);
                        }
                        else
                        {
                            float.TryParse(this.textBoxHeight.Text, out m_fHeight);
                            float.TryParse(this.textBoxWidth.Text, out m_fWidth);
                        }

                        if (m_eCurrentUnits == UnitsEnu.eCentimeters)
                        {
                            m_fWidth = m_fWidth / 2.54f;
                            m_fHeight = m_fHeight / 2.54f;
                        }
                    }
                    else
                    {
                        // Swapped, so an 8.5 x 11 page becomes width 11 and height 8.5.
                        m_fHeight = aPageSizeItem.Width;
                        m_fWidth = aPageSizeItem.Height;
                        ProcessRoundPageSize(aPageSizeItem.ToString().Contains(ISO_INDICATOR));
                    }

                    m_bLandscape = true;
                }

                // Redisplays in the current units; each call clears the flag, and it is cleared
                // again after them.
                SetWidthText();
                SetHeightText();

                m_bDisableUpdates = false;
            }
        }

        /// <summary>
        /// Rounds both sizes to whole millimetres for ISO pages only. For example, 8.27 in gives
        /// 8.27 × 25.4 = 210.058 mm, rounded to 210, stored as 210 / 25.4 ≈ 8.2677 in.
        /// </summary>
        private void ProcessRoundPageSize(bool pIsIso)
        {
            if (pIsIso)
            {
                // convert inches to MM for rounding
                int width = (int)Math.Round(m_fWidth * 25.4f);
                m_fWidth = width / 25.4f;

                int height = (int)Math.Round(m_fHeight * 25.4f);
                m_fHeight = height / 25.4f;
            }
        }
        private void OnButtonBackColor(Color pColor)
        {
        }

        /// <summary>
        /// Only the portrait button is wired. Since the two buttons share a group, toggling either
        /// one changes the portrait button's Checked, so this handler covers both.
        /// </summary>
        private void radioButtonPortrait_CheckedChanged(object sender, EventArgs e)
        {
            comboBoxPageSize_SelectedIndexChanged(sender, e);
        }

        /// <summary>
        /// Empty width or height keeps the dialog open by setting the result to None. A parse
        /// failure throws before any settings are built and is caught by the outer catch, so
        /// m_oThreeDSettings stays unchanged.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(textBoxWidth.Text) || string.IsNullOrEmpty(textBoxHeight.Text))
                {
                    DialogResult = DialogResult.None;
                    return;
                }

                float width = float.Parse(textBoxWidth.Text);
                float height = float.Parse(textBoxHeight.Text);
                switch (m_eCurrentUnits)
                {
                    case UnitsEnu.eCentimeters:
                        width /= 2.54f;
                        height /= 2.54f;
                        break;

                    case UnitsEnu.eInches:
                        // nothing todo
                        break;
                }

                PageSizeItem aPageSizeItem = comboBoxPageSize.SelectedItem as PageSizeItem;

                bool bSetResult = false;
                try
                {
                    // The inverse of Init's render-mode switch; an unlisted index keeps Solid.
                    RenderMode3D.RenderModeEnum rm = RenderMode3D.RenderModeEnum.Solid;
                    switch (comboBoxDefaultRenderingMode.SelectedIndex)
                    {
                        case 0: rm = RenderMode3D.RenderModeEnum.Solid;
                            break;
                        case 1: rm = RenderMode3D.RenderModeEnum.SolidAndWireframe;
                            break;
                        case 2: rm = RenderMode3D.RenderModeEnum.Wireframe;
                            break;
                        case 3: rm = RenderMode3D.RenderModeEnum.Hidden;
                            break;
                        case 4: rm = RenderMode3D.RenderModeEnum.SolidWireframeShaded;
                            break;
                        case 5: rm = RenderMode3D.RenderModeEnum.SolidWireframeShadedEdged;
                            break;
                        case 6: rm = RenderMode3D.RenderModeEnum.FlatShaded;
                            break;
                        case 7: rm = RenderMode3D.RenderModeEnum.FlatShadedSmooth;
                            break;
                        case 8: rm = RenderMode3D.RenderModeEnum.FlatShadedoutline;
                            break;
                        case 9: rm = RenderMode3D.RenderModeEnum.FlatShadedoutlineEdged;
                            break;
                        case 10: rm = RenderMode3D.RenderModeEnum.FlatShadedIllustration;
                            break;
                        case 11: rm = RenderMode3D.RenderModeEnum.HiddenICol;
                            break;
                        case 12: rm = RenderMode3D.RenderModeEnum.FlatIlluIso;
                            break;
                        case 13: rm = RenderMode3D.RenderModeEnum.FlatIlluEdIso;
                            break;
                        case 14: rm = RenderMode3D.RenderModeEnum.SolidWireframeShadedIso;
                            break;
                    }

                    // Index 0 or an unlisted index gives NONE, matching Init's default.
                    View3DAddType requestedStdViews = View3DAddType.NONE;
                    switch (comboBoxAddStandardViews.SelectedIndex)
                    {
                        case 1: requestedStdViews = View3DAddType.FRONT;
                            break;
                        case 2: requestedStdViews = View3DAddType.FRONT_PLUS_DEPTH;
                            break;
                        case 3: requestedStdViews = View3DAddType.FRONT_BACK_LEFT_RIGHT_TOP_BOTTOM;
                            break;
                        case 4: requestedStdViews = View3DAddType.FRONT_RIGHT_TOP;
                            break;
                        case 5: requestedStdViews = View3DAddType.FRONT_RIGHT_TOP_RIGHTSIDE_SAN_DIEGO;
                            break;
                    }

                    // Once this is set, the finally block no longer changes the result; it turns
                    // the result into Cancel only if one of the switches above throws.
                    bSetResult = true;

                    ThreeDSettings settings = new ThreeDSettings();
                    settings.Width = width;
                    settings.Height = height;
                    settings.RenderMode = rm;
                    settings.View3DAddType = requestedStdViews;
                    settings.Background = BBColor.FromArgb(buttonBackgroundColor.BackColor.ToArgb());
                    // The inverse of Init's direct cast from enum to index.
                    settings.Lighting = (Lighting3D.Lighting3DEnum)((byte)comboBoxDefaultLighting.SelectedIndex);
                    // Orientation comes from the radio button, not from m_bLandscape.
                    settings.Landscape = radioButtonLandscape.Checked;
                    settings.ShowInViewer = checkBoxOpenInViewer.Checked;
                    settings.ExportProperties = checkBoxExportProperties.Checked;

                    m_oThreeDSettings = settings;
                }
                finally
                {
                    if (!bSetResult)
                    {
                        DialogResult = System.Windows.Forms.DialogResult.Cancel;
                    }
                }
            }
            catch { }
        }
        
        #endregion

        #region Save

        /// <summary>
        /// Saves the object passed to Init unless OK built a new one.
        /// </summary>
        public void SaveSettings()
        {
            m_oThreeDSettings.Save();
        }
        #endregion

        /// <summary>
        /// Switches the page-size group and the views group together; the settings group is left as
        /// it is.
        /// </summary>
        protected void Enable3DContent(bool enable)
        {
            groupBoxAdd3DContent.Enabled = enable;
            groupBoxViews.Enabled = enable;
        }
    }
}
