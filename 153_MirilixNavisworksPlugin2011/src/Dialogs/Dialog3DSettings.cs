/*
 * Edits the settings for a 3D export in a WinForms dialog: page size and orientation, render mode,
 * lighting, background colour, standard views, output target and file name. Init copies a
 * ThreeDSettings object into the controls by mapping enum values to combo-box indices, and the OK
 * handler maps the indices back into a freshly loaded ThreeDSettings, which replaces the held one.
 * SaveSettings then persists that object. Width and height are kept in inches in m_fWidth and
 * m_fHeight, and the text boxes are rewritten from them. While code changes controls, the
 * m_bDisableUpdates flag keeps the change handlers from reacting.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using Mirilix.Windows.Utilities.Windows;
using Mirilix.Utilities.GUI.DropDown;

using Mirilix.Utilities.Brand;
using Autodesk.Navisworks.Api;
using Mirilix.Utilities;
using Mirilix.Core.NORTEVEX;
using Autodesk.Navisworks.Api.Interop.ComApi;

namespace Mirilix.NavisworksPlugin2011.Dialogs
{
    /// <summary>
    /// The expected order of calls is Init, then showing the dialog, then SaveSettings and
    /// GetFileName after OK; nothing here reads the settings object back apart from SaveSettings.
    /// </summary>
    public class Dialog3DSettings : NavisworksAddinDialog
    {
        const string ISO_INDICATOR = "ISO";
        /// <summary>
        /// Default size of the custom page entry, in inches, picked from whether the current region
        /// is metric; the height constant below follows the same choice.
        /// </summary>
        private static readonly float DEFAULT_DEFAULT_PAGE_WIDTH = System.Globalization.RegionInfo.CurrentRegion.IsMetric ? 8.26f : 8.5f;
        private static readonly float DEFAULT_DEFAULT_PAGE_HEIGHT = System.Globalization.RegionInfo.CurrentRegion.IsMetric ? 11.69f : 11f;

        /// <summary>
        /// The settings held by the dialog: Init replaces it with the caller's object, a successful
        /// OK replaces it with a new one, and SaveSettings saves whichever is current.
        /// </summary>
        protected ThreeDSettings m_oThreeDSettings = new ThreeDSettings();

        /// <summary>
        /// Init always sets this to Inches, so the centimetre branches below only run if that
        /// assignment changes; all stored sizes stay in inches either way.
        /// </summary>
        private UnitsEnu m_eCurrentUnits;
        /// <summary>
        /// The current culture's decimal separator, stripped from the end of typed sizes so that
        /// input such as "8," still parses.
        /// </summary>
        private string m_sSeparator;
        /// <summary>
        /// Set while code is writing to controls; the Leave handlers and the page-size handler
        /// return early while it is true, so programmatic changes do not recompute the size.
        /// </summary>
        private bool m_bDisableUpdates = false;

        /// <summary>
        /// Current page width in inches as displayed, already swapped for the chosen orientation;
        /// valid typed values lie between 1 and 200.
        /// </summary>
        private float m_fWidth;
        private float m_fHeight;
        /// <summary>
        /// The orientation that m_fWidth and m_fHeight were last laid out for, compared with the
        /// radio buttons to detect a flip that needs the two values swapped.
        /// </summary>
        private bool m_bLandscape;

        public Dialog3DSettings()
        {
            InitializeComponent();

            // The colour drop-down is attached to the background button with OnButtonBackColor as
            // its callback; the OK handler reads the chosen colour from the button's BackColor.
            ColorDropDown.AttachButton(buttonBackgroundColor, false, true, false, OnButtonBackColor);
        }

        /// <summary>
        /// Loads every control from the given settings and keeps a reference to them; every path
        /// returns true.
        /// </summary>
        public bool Init(ThreeDSettings threeDSettings)
        {
            m_oThreeDSettings = threeDSettings;

            m_eCurrentUnits = UnitsEnu.Inches;
            m_sSeparator = System.Windows.Forms.Application.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            int nIndex;
            float fX, fY;

            switch (m_eCurrentUnits)
            {
                case UnitsEnu.Centimeters:
                    labelUnits.Text = global::Mirilix.NavisworksPlugin2011.Properties.Resources.strCM;
                    break;
                case UnitsEnu.Inches:
                    labelUnits.Text = global::Mirilix.NavisworksPlugin2011.Properties.Resources.strInches;
                    break;
            }

            nIndex = 0;

            // This mapping from view type to combo index must stay the inverse of the switch in
            // buttonOK_Click; None and any unlisted value select index 0.
            switch (threeDSettings.View3DAddType)
            {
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
            // The lighting combo index is the enum's byte value, and buttonOK_Click casts it back
            // the same way, so the list order must follow the enum.
            comboBoxDefaultLighting.SelectedIndex = (byte)threeDSettings.Lighting;

            nIndex = 0;

            // This mapping must stay the inverse of the render-mode switch in buttonOK_Click; an
            // unlisted mode falls back to index 0 (Solid).
            switch( threeDSettings.RenderMode )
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

            // The guard is raised because setting the radio buttons and rebuilding the page list
            // would otherwise fire the page-size handler, which would recompute the stored size
            // from half-set controls.
            m_bDisableUpdates = true;
            m_bLandscape = threeDSettings.Landscape;
            radioButtonLandscape.Checked = threeDSettings.Landscape;
            radioButtonPortrait.Checked = !threeDSettings.Landscape;
            m_fWidth = threeDSettings.Width;
            m_fHeight = threeDSettings.Height;
            textBoxWidth.Text = threeDSettings.Width.ToString();
            textBoxHeight.Text = threeDSettings.Height.ToString();
            RefreshComboBox();
            m_bDisableUpdates = false;

            nIndex = 0;

            // Selects the first list entry whose size matches the stored size within 0.1 inch in
            // either orientation; if none matches, the selection stays at index 0 from
            // RefreshComboBox. Because the guard is already lowered, a change of selection here
            // runs the page-size handler.
            foreach (PageSizeItem pPageSize in comboBoxPageSize.Items)
            {
                fX = Math.Abs(pPageSize.Width - threeDSettings.Width);
                fY = Math.Abs(pPageSize.Height - threeDSettings.Height);

                if (fX < 0.1 &&
                    fY < 0.1)
                {
                    comboBoxPageSize.SelectedIndex = nIndex;
                    break;
                }
                
                // Second test with width and height crossed, so a stored landscape size of 11 by
                // 8.5 still matches an entry listed as 8.5 by 11.
                fX = Math.Abs(pPageSize.Width - threeDSettings.Height);
                fY = Math.Abs(pPageSize.Height - threeDSettings.Width);

                if (fX < 0.1 &&
                    fY < 0.1)
                {
                    comboBoxPageSize.SelectedIndex = nIndex;
                    break;
                }

                nIndex++;
            }

            // The save-to index is stored as a plain integer; changing the selection runs
            // comboBoxSaveTo_SelectedIndexChanged, which fills in the default file name.
            comboBoxSaveTo.SelectedIndex = threeDSettings.SaveTo;
            checkBoxOpenInViewer.Checked = threeDSettings.ShowInViewer;
            checkBoxExportProperties.Checked = threeDSettings.ExportProperties;

            return true;
        }

        /// <summary>
        /// Rebuilds the page-size list from the paper sizes of the printer named by BrandManager.
        /// Index 0 is always the custom entry built from the default size, and the printer's sizes
        /// follow in the order given by PageSizeItem's own sort.
        /// </summary>
        private void RefreshComboBox()
        {
            PrinterSettings pPrinterSettings = new PrinterSettings();

            pPrinterSettings.PrinterName = BrandManager.PrinterName;

            string sCurrentText = "";

            comboBoxPageSize.Items.Clear();
            comboBoxPageSize.Items.Add(new PageSizeItem("<" + global::Mirilix.NavisworksPlugin2011.Properties.Resources.strCustom + ">", DEFAULT_DEFAULT_PAGE_WIDTH, DEFAULT_DEFAULT_PAGE_HEIGHT));

            List<PageSizeItem> pList = new List<PageSizeItem>();

            foreach (PaperSize pPagesize in pPrinterSettings.PaperSizes)
            {
                pList.Add(new PageSizeItem(pPagesize));
            }

            pList.Sort();

            for (int i = 0; i < pList.Count; i++)
            {
                PageSizeItem pItem = pList[i];

                comboBoxPageSize.Items.Add(pItem);
            }

            // Selecting the custom entry here fires the page-size handler, which skips its work
            // when called from Init because the guard is raised there.
            comboBoxPageSize.SelectedIndex = 0;

            if (string.IsNullOrEmpty(sCurrentText) != true)
            {
                comboBoxPageSize.Text = sCurrentText;
            }

            return;
        }


        /// <summary>
        /// Leaving the box only reformats when the change did not come from code.
        /// </summary>
        private void textBoxWidth_Leave(object sender, EventArgs e)
        {
            if (m_bDisableUpdates == false)
            {
                FormatWidthText();
            }
        }

        /// <summary>
        /// Enter reformats without checking the guard, because it only comes from a key press.
        /// </summary>
        private void textBoxWidth_OnEnterKey(Mirilix.Utilities.GUI.TextBoxEnterKey pTextBox)
        {
            FormatWidthText();

            return;
        }

        /// <summary>
        /// Parses the width box into m_fWidth and rewrites the box from it. Empty text, text that
        /// will not parse, or a value outside 1 to 200 inches keeps the previous width, so bad
        /// input snaps back to the last good value; for example "250" is replaced by the old width.
        /// </summary>
        private void FormatWidthText()
        {
            if (textBoxWidth.Text.EndsWith(m_sSeparator) == true)
            {
                textBoxWidth.Text = textBoxWidth.Text.Substring(0, textBoxWidth.Text.Length - m_sSeparator.Length);                
            }

            float fWidth = m_fWidth;

            try
            {
                if (textBoxWidth.Text.Length > 0)
                {
                    // float.Parse uses the current culture, which matches the separator stripped
                    // above.
                    fWidth = float.Parse(textBoxWidth.Text);

                    switch (m_eCurrentUnits)
                    {
                        case UnitsEnu.Centimeters:
                            // Centimetres are converted to inches before the range test, so "25.4"
                            // becomes 10 inches.
                            fWidth /= 2.54f;
                            break;
                        case UnitsEnu.Inches:
                            break;
                    }

                    if ((fWidth <= 200) &&
                        (fWidth >= 1))
                    {
                        m_fWidth = fWidth;
                    }
                }
            }
            catch
            {
            }

            SetWidthText();

            return;
        }

        /// <summary>
        /// Writes m_fWidth to the box in the current units, with the guard raised around the write.
        /// </summary>
        private void SetWidthText()
        {
            m_bDisableUpdates = true;

            switch (m_eCurrentUnits)
            {
                case UnitsEnu.Centimeters:
                    textBoxWidth.Text = (m_fWidth * 2.54f).ToString();
                    break;
                case UnitsEnu.Inches:
                    textBoxWidth.Text = m_fWidth.ToString();
                    break;
            }

            m_bDisableUpdates = false;

            return;
        }


        private void textBoxHeight_Leave(object sender, EventArgs e)
        {
            if (m_bDisableUpdates == false)
            {
                FormatHeightText();
            }
        }

        private void textBoxHeight_OnEnterKey(Mirilix.Utilities.GUI.TextBoxEnterKey pTextBox)
        {
            FormatHeightText();

            return;
        }

        /// <summary>
        /// Same parse, range check and revert as FormatWidthText, applied to the height box and
        /// m_fHeight.
        /// </summary>
        private void FormatHeightText()
        {
            if (textBoxHeight.Text.EndsWith(m_sSeparator) == true)
            {
                textBoxHeight.Text = textBoxHeight.Text.Substring(0, textBoxHeight.Text.Length - m_sSeparator.Length);
            }

            float fHeight = m_fHeight;

            try
            {
                if (textBoxHeight.Text.Length > 0)
                {
                    fHeight = float.Parse(textBoxHeight.Text);

                    switch (m_eCurrentUnits)
                    {
                        case UnitsEnu.Centimeters:
                            fHeight /= 2.54f;
                            break;
                        case UnitsEnu.Inches:
                            break;
                    }

                    if ((fHeight <= 200) &&
                        (fHeight >= 1))
                    {
                        m_fHeight = fHeight;
                    }
                }
            }
            catch
            {
            }

            SetHeightText();

            return;
        }

        /// <summary>
        /// Writes m_fHeight to the box in the current units, with the guard raised around the
        /// write.
        /// </summary>
        private void SetHeightText()
        {
            m_bDisableUpdates = true;

            switch (m_eCurrentUnits)
            {
                case UnitsEnu.Centimeters:
                    textBoxHeight.Text = (m_fHeight * 2.54f).ToString();
                    break;
                case UnitsEnu.Inches:
                    textBoxHeight.Text = m_fHeight.ToString();
                    break;
            }

            m_bDisableUpdates = false;

            return;
        }


        /// <summary>
        /// Recomputes the stored size when the page entry or the orientation changes. The custom
        /// entry (index 0) enables the size boxes and takes the size from them. Any printer entry
        /// disables the boxes and takes its size from the entry, swapped for landscape.
        /// </summary>
        private void comboBoxPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bDisableUpdates == false)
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

                // Only the else branches below use this item; they run only for a printer entry,
                // because the custom entry enables the width box.
                PageSizeItem pPageSize = comboBoxPageSize.SelectedItem as PageSizeItem;

                radioButtonLandscape.Enabled = true;
                radioButtonPortrait.Enabled = true;

                if (radioButtonPortrait.Checked == true)
                {
                    // Custom size with text present: the boxes are read directly, without unit
                    // conversion. TryParse leaves 0 in the field when the text does not parse.
                    if (textBoxWidth.Enabled == true &&
                        string.IsNullOrEmpty(textBoxWidth.Text) == false)
                    {
                        // The radio buttons now show portrait but the stored values were laid out
                        // for landscape, so height text becomes the width and width text becomes
                        // the height.
                        if (m_bLandscape == true)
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
                        // Printer entry in portrait: its width and height are used as listed.
                        m_fHeight = pPageSize.Height;
                        m_fWidth = pPageSize.Width;

                        // Entries whose display text contains "ISO" are snapped to whole
                        // millimetres; others keep their printer values.
                        ProcessRoundPageSize(pPageSize.ToString().Contains(ISO_INDICATOR));
                    }

                    m_bLandscape = false;
                }
                else
                {
                    if (textBoxWidth.Enabled == true &&
                        string.IsNullOrEmpty(textBoxWidth.Text) == false)
                    {
                        // Mirror of the portrait case: the values are swapped when the previous
                        // layout was portrait.
                        if (m_bLandscape == false)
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
                        // Printer entry in landscape: its width and height are crossed. For
                        // example, an entry of 8.27 by 11.69 gives a width of 11.69 and a height
                        // of 8.27.
                        m_fHeight = pPageSize.Width;
                        m_fWidth = pPageSize.Height;

                        ProcessRoundPageSize(pPageSize.ToString().Contains(ISO_INDICATOR));
                    }

                    m_bLandscape = true;
                }

                // Both boxes are rewritten from the recomputed fields so the display matches the
                // stored size.
                SetWidthText();
                SetHeightText();

                m_bDisableUpdates = false;
            }

            return;
        }


        /// <summary>
        /// Rounds both sizes to the nearest whole millimetre and converts back to inches. For
        /// example, 11.69 inches is 296.926 mm, which rounds to 297 and gives 297 / 25.4 = 11.6929
        /// inches.
        /// </summary>
        private void ProcessRoundPageSize(bool pIsIso)
        {
            if (pIsIso == true)
            {
                int nNearest = (int)Math.Round(m_fWidth * 25.4f);
                m_fWidth = nNearest / 25.4f;

                nNearest = (int)Math.Round(m_fHeight * 25.4f);
                m_fHeight = nNearest / 25.4f;
            }
        }


        void OnButtonBackColor(System.Drawing.Color pColor)
        {

        }

        /// <summary>
        /// Both radio buttons sit in the same group box, so switching either one unchecks portrait
        /// or checks it; this single handler therefore sees every orientation change.
        /// </summary>
        private void radioButtonPortrait_CheckedChanged(object sender, EventArgs e)
        {
            comboBoxPageSize_SelectedIndexChanged(sender, e);
        }

        /// <summary>
        /// Builds the accepted settings from the controls. With either size box empty, DialogResult
        /// is set to None so the dialog is not closed with OK. A parse error in the sizes is
        /// swallowed by the outer catch.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(textBoxWidth.Text) ||
                    string.IsNullOrEmpty(textBoxHeight.Text))
                {
                    DialogResult = DialogResult.None;
                    return;
                }
                
                // The boxes are read again here rather than from m_fWidth and m_fHeight, so the
                // saved size is whatever text is shown, converted to inches if centimetres are in
                // use.
                float fWidth = float.Parse(textBoxWidth.Text);
                float fHeight = float.Parse(textBoxHeight.Text);
                
                switch (m_eCurrentUnits)
                {
                    case UnitsEnu.Centimeters:
                        fWidth /= 2.54f;
                        fHeight /= 2.54f;
                        break;
                    case UnitsEnu.Inches:
                        break;
                }

                object pSelectedObject = comboBoxPageSize.SelectedItem;
                bool bSettingsAccepted = false;

                try
                {                    
                    RenderModeEnum eRenderMode = RenderModeEnum.Solid;

                    // Inverse of the render-mode switch in Init; an index outside 0 to 14 leaves
                    // Solid.
                    switch( comboBoxDefaultRenderingMode.SelectedIndex )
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

                    View3DAddType eView3DAddType = View3DAddType.None;
                                    
                    // Inverse of the view-type switch in Init; index 0 or any other unlisted index
                    // leaves None.
                    switch (comboBoxAddStandardViews.SelectedIndex)
                    {
                        case 1:
                            eView3DAddType = View3DAddType.LTFI_Orthoginal;
                            break;

                        case 2:
                            eView3DAddType = View3DAddType.LTFI_Perspective;
                            break;

                        case 3:
                            eView3DAddType = View3DAddType.LTF_Orthoginal_I_Perspective;
                            break;

                        case 4:
                            eView3DAddType = View3DAddType.LTF_Perspective_I_Orthoginal;
                            break;

                        case 5:
                            eView3DAddType = View3DAddType.LTFRBB_Orthoginal;
                            break;
                    }

                    bSettingsAccepted = true;

                    // The new object is loaded first so that any stored values this dialog does
                    // not edit keep their saved values; the fields below then overwrite the edited
                    // ones.
                    ThreeDSettings pThreeDSettings = new ThreeDSettings();

                    pThreeDSettings.Load();

                    pThreeDSettings.Width = fWidth;
                    pThreeDSettings.Height = fHeight;
                    pThreeDSettings.RenderMode = eRenderMode;
                    pThreeDSettings.View3DAddType = eView3DAddType;
                    pThreeDSettings.Background = buttonBackgroundColor.BackColor;
                    pThreeDSettings.Lighting = (Lighting3DEnum)(byte)comboBoxDefaultLighting.SelectedIndex;
                    pThreeDSettings.Landscape = radioButtonLandscape.Checked;
                    pThreeDSettings.ShowInViewer = checkBoxOpenInViewer.Checked;
                    pThreeDSettings.ExportProperties = checkBoxExportProperties.Checked;
                    pThreeDSettings.SaveTo = comboBoxSaveTo.SelectedIndex;

                    // Only from here on does SaveSettings save the new values; the object passed
                    // to Init is no longer held.
                    m_oThreeDSettings = pThreeDSettings;
                }
                finally
                {
                    // Cancel is set only when the inner block is left by an exception before
                    // bSettingsAccepted became true.
                    if (bSettingsAccepted == false)
                    {
                        DialogResult = DialogResult.Cancel;
                    }
                }
            }
            catch
            {
            }
        }

        public void SaveSettings()
        {
            m_oThreeDSettings.Save();

            return;
        }

        /// <summary>
        /// The box is read-only, so its text comes only from the save-to handler or the browse
        /// dialog, and it is empty when the third save-to option is chosen.
        /// </summary>
        public string GetFileName()
        {
            return textBox3DFile.Text;
        }

        private void buttonBrowse3DFile_Click(object sender, EventArgs e)
        {
            using ( SaveFileDialog pSaveFileDialog = new SaveFileDialog() )
            {                
                pSaveFileDialog.FileName = textBox3DFile.Text;

                // The starting folder is taken from the current path only when that file already
                // exists.
                if (string.IsNullOrEmpty(textBox3DFile.Text) != true && File.Exists(textBox3DFile.Text) == true)
                {
                    pSaveFileDialog.InitialDirectory = Path.GetDirectoryName(textBox3DFile.Text);
                }

                // Index 0 is the PDF target and every other index gets the U3D filter, matching
                // the extensions used in comboBoxSaveTo_SelectedIndexChanged.
                if (comboBoxSaveTo.SelectedIndex == 0)
                {
                    pSaveFileDialog.Filter = global::Mirilix.NavisworksPlugin2011.Properties.Resources.strPDFFilter;
                }
                else
                {
                    pSaveFileDialog.Filter = global::Mirilix.NavisworksPlugin2011.Properties.Resources.strU3DFilter;
                }
                
                
                pSaveFileDialog.FilterIndex = 0;
                if (pSaveFileDialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    textBox3DFile.Text = pSaveFileDialog.FileName;
                }
            }
        }

        /// <summary>
        /// Sets which controls are enabled and the default output path for the chosen target. A
        /// change of target replaces any path chosen with the browse button.
        /// </summary>
        private void comboBoxSaveTo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxSaveTo.SelectedIndex == 0)
            {
                buttonBrowse3DFile.Enabled = true;
                Enable3DContent(true);

                // The default name is the active document's title without extension plus ".pdf",
                // or the resource default name when the title yields nothing.
                string sDocTitle = Autodesk.Navisworks.Api.Application.ActiveDocument.Title;
                sDocTitle = System.IO.Path.GetFileNameWithoutExtension(sDocTitle);

                if (string.IsNullOrEmpty(sDocTitle) == false)
                {
                    sDocTitle += ".pdf";
                }
                else
                {
                    sDocTitle += Properties.Resources.strDefaultPDFFile;
                }

                // The default file is placed in the user's desktop folder.
                textBox3DFile.Text = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + @"\" + sDocTitle;                
                checkBoxOpenInViewer.Enabled = true;
            }
            else
            {
                // Every target other than PDF disables the page and view groups and the
                // open-in-viewer option.
                Enable3DContent(false);
                checkBoxOpenInViewer.Enabled = false;

                if (comboBoxSaveTo.SelectedIndex == 1)
                {
                    string sDocTitle = Autodesk.Navisworks.Api.Application.ActiveDocument.Title;
                    sDocTitle = System.IO.Path.GetFileNameWithoutExtension(sDocTitle);

                    if (string.IsNullOrEmpty(sDocTitle) == false)
                    {
                        sDocTitle += ".u3d";
                    }
                    else
                    {
                        sDocTitle += Properties.Resources.strDefaultU3DFile;
                    }

                    textBox3DFile.Text = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + @"\" + sDocTitle;
                    buttonBrowse3DFile.Enabled = true;
                }
                else
                {
                    // The third target writes no file, so browsing is disabled and the file name
                    // is cleared.
                    buttonBrowse3DFile.Enabled = false;
                    textBox3DFile.Text = string.Empty;
                }
            }

            return;
        }

        /// <summary>
        /// Enables or disables the page-size group and the view-settings group together.
        /// </summary>
        protected void Enable3DContent(bool enable)
        {
            groupBoxAdd3DContent.Enabled = enable;
            groupBoxViews.Enabled = enable;
        }

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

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
        private Mirilix.Utilities.GUI.TextBoxEnterKey textBoxHeight;
        private Mirilix.Utilities.GUI.TextBoxEnterKey textBoxWidth;
        private System.Windows.Forms.Label labelHeight;
        private System.Windows.Forms.Label labelWidth;
        private System.Windows.Forms.Label labelPageSize;
        private System.Windows.Forms.Label labelAddViews;
        private System.Windows.Forms.GroupBox groupBoxSettings;
        private System.Windows.Forms.ComboBox comboBoxSaveTo;
        private System.Windows.Forms.Label labelSaveTo;
        private System.Windows.Forms.Label labelFileName;
        private System.Windows.Forms.Button buttonBrowse3DFile;
        private System.Windows.Forms.TextBox textBox3DFile;
        private System.Windows.Forms.CheckBox checkBoxOpenInViewer;
        private System.Windows.Forms.CheckBox checkBoxExportProperties;

        /// <summary>
        /// Builds the controls and wires the handlers. The item counts fix the index ranges used
        /// above: 6 standard-view entries, 15 render modes, 12 lighting entries and 3 save-to
        /// targets. Each order must match the switches in Init and buttonOK_Click. The OK and
        /// Cancel buttons are inherited and only get their resources and, for OK, the click handler
        /// here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Dialog3DSettings));
            this.groupBoxAdd3DContent = new System.Windows.Forms.GroupBox();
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
            this.groupBoxSettings = new System.Windows.Forms.GroupBox();
            this.checkBoxExportProperties = new System.Windows.Forms.CheckBox();
            this.checkBoxOpenInViewer = new System.Windows.Forms.CheckBox();
            this.buttonBrowse3DFile = new System.Windows.Forms.Button();
            this.textBox3DFile = new System.Windows.Forms.TextBox();
            this.labelFileName = new System.Windows.Forms.Label();
            this.comboBoxSaveTo = new System.Windows.Forms.ComboBox();
            this.labelSaveTo = new System.Windows.Forms.Label();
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
            // groupBoxSettings
            // 
            resources.ApplyResources(this.groupBoxSettings, "groupBoxSettings");
            this.groupBoxSettings.Controls.Add(this.checkBoxExportProperties);
            this.groupBoxSettings.Controls.Add(this.checkBoxOpenInViewer);
            this.groupBoxSettings.Controls.Add(this.buttonBrowse3DFile);
            this.groupBoxSettings.Controls.Add(this.textBox3DFile);
            this.groupBoxSettings.Controls.Add(this.labelFileName);
            this.groupBoxSettings.Controls.Add(this.comboBoxSaveTo);
            this.groupBoxSettings.Controls.Add(this.labelSaveTo);
            this.groupBoxSettings.Name = "groupBoxSettings";
            this.groupBoxSettings.TabStop = false;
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
            // buttonBrowse3DFile
            // 
            resources.ApplyResources(this.buttonBrowse3DFile, "buttonBrowse3DFile");
            this.buttonBrowse3DFile.Name = "buttonBrowse3DFile";
            this.buttonBrowse3DFile.UseVisualStyleBackColor = true;
            this.buttonBrowse3DFile.Click += new System.EventHandler(this.buttonBrowse3DFile_Click);
            // 
            // textBox3DFile
            // 
            resources.ApplyResources(this.textBox3DFile, "textBox3DFile");
            this.textBox3DFile.Name = "textBox3DFile";
            this.textBox3DFile.ReadOnly = true;
            // 
            // labelFileName
            // 
            resources.ApplyResources(this.labelFileName, "labelFileName");
            this.labelFileName.Name = "labelFileName";
            // 
            // comboBoxSaveTo
            // 
            this.comboBoxSaveTo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSaveTo.FormattingEnabled = true;
            this.comboBoxSaveTo.Items.AddRange(new object[] {
            resources.GetString("comboBoxSaveTo.Items"),
            resources.GetString("comboBoxSaveTo.Items1"),
            resources.GetString("comboBoxSaveTo.Items2")});
            resources.ApplyResources(this.comboBoxSaveTo, "comboBoxSaveTo");
            this.comboBoxSaveTo.Name = "comboBoxSaveTo";
            this.comboBoxSaveTo.SelectedIndexChanged += new System.EventHandler(this.comboBoxSaveTo_SelectedIndexChanged);
            // 
            // labelSaveTo
            // 
            resources.ApplyResources(this.labelSaveTo, "labelSaveTo");
            this.labelSaveTo.Name = "labelSaveTo";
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
