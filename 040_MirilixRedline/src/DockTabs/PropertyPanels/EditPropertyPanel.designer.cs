using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Redline.Support;
using Mirilix.Redline.Support.Annotations;
using Mirilix.Redline.Support.Annotations.ComboBoxItems;
using Mirilix.Redline.Properties;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Redline.View.Input.Text;
using DradeZa.Fonts.TextData.TextCommand;

namespace Mirilix.Redline.DockTabs.PropertyPanels
{
    using PDF = DradeZa;
    using Redline = Mirilix.Framework.Redline;
    using FontFamilyItem = Mirilix.Windows.Support.Annotations.ComboBoxItems.FontFamilyItem;
    using EditText = Mirilix.Windows.View.Input.Text.EditText;
    using TextPropertyEnum = Mirilix.Windows.View.Input.Text.TextPropertyEnum;

    /// <summary>
    /// Property panel for editing the text properties of the selected text commands
    /// </summary>
    public class EditPropertyPanel : PropertyPanel
    {
        ///////////////////////////////////////////////////////////////////
        // Fields
        ///////////////////////////////////////////////////////////////////
        private EditText m_oEditText = null;
        private bool m_bIgnoreEvents;

        ///////////////////////////////////////////////////////////////////
        // Constructors
        ///////////////////////////////////////////////////////////////////
        /// <summary>
        /// Initializes a new instance of <see cref=EditPropertyPanel />
        /// </summary>
        public EditPropertyPanel()
        {
            InitializeComponent();

            m_oEditText = null;
            m_bIgnoreEvents = false;

            ((ToolStrip)toolStripFontStyle).Renderer = new FormsUtil.NorraReltripRenderer();
            ((ToolStrip)this.toolStripFontStyle).BackColor = SystemColors.Control;

            Mirilix.Core.Utilities.UI.DropDown.ColorDropDown.AttachButton(this.buttonTextColor, false, true, true, new Mirilix.Windows.Utilities.UI.DropDown.ColorDropDownControl.ColorHandler(this.OnTextColorChanged));
            Mirilix.Core.Utilities.UI.DropDown.ColorDropDown.AttachButton(this.buttonStrokeColor, true, true, true, new Mirilix.Windows.Utilities.UI.DropDown.ColorDropDownControl.ColorHandler(this.OnOutlineColorChanged));
            panelMain.BackColor = ColorUtil.BB_COLOR_TABLE.ControlDarkDark;
        }

        ///////////////////////////////////////////////////////////////////
        // Methods
        ///////////////////////////////////////////////////////////////////
        internal override void PostInit()
        {
            if (LocalizationOffset == 0) return;

            this.collapsePanelText.SuspendLayout();
            this.panelMain.SuspendLayout();
            this.SuspendLayout();

            base.PostInit();

            this.collapsePanelText.ResumeLayout(false);
            this.panelMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Builds the control layout of the properties on the left side of the panel
        /// </summary>
        /// <param name="pLeftControls">A list of Label controls to add to the left side</param>
        protected override void BuildLeftControls(System.Collections.Generic.List<Control> pLeftControls)
        {
            pLeftControls.Add(labelFont);
            pLeftControls.Add(labelFontStyle);
            pLeftControls.Add(labelFontSize);
            pLeftControls.Add(labelTextColor);
        }

        /// <summary>
        /// Builds the control layout of the properties on the right side of the panel
        /// </summary>
        /// <param name="pRightControls">A list of Control to add to the right side.</param>
        protected override void BuildRightControls(System.Collections.Generic.List<Control> pRightControls)
        {
            pRightControls.Add(comboBoxFont);
            pRightControls.Add(panelStyleHolder);
            pRightControls.Add(comboBoxFontSize);
            pRightControls.Add(buttonTextColor);
        }

        /// <summary>
        /// Assigns the redline, listens for color updates and fills the font lists
        /// </summary>
        /// <see cref="PropertyPanel.SetRedline(Redline pRedline)"/>
        public override void SetRedline(Redline pRedline)
        {
            base.SetRedline(pRedline);
            pRedline.OnColorUpdate += new PDF.Handler(On_ColorUpdate);
            OnRefreshLocalization();
        }

        private void On_ColorUpdate()
        {
            panelMain.BackColor = ColorUtil.BB_COLOR_TABLE.ControlDarkDark;
        }

        /// <summary>
        /// Gets the EditText object assigned to this panel
        /// </summary>
        public EditText EditText
        {
            get { return m_oEditText; }
        }

        /// <summary>
        /// Registers an EditText object, and attaches some event handlers
        /// </summary>
        /// <param name="pEditText">An EditText object to attach</param>
        public void RegisterEditText(EditText pEditText)
        {
            m_oEditText = pEditText;
            RefreshDisplay();
        }

        /// <summary>
        /// Detaches an EditText object if it is attached to this panel
        /// </summary>
        /// <param name="pEditText">An EditText object</param>
        public void UnRegisterEditText(EditText pEditText)
        {
            if (pEditText == m_oEditText) m_oEditText = null;
        }

        /// <summary>
        /// Fills the font size and font lists
        /// </summary>
        private void OnRefreshLocalization()
        {
            this.comboBoxFontSize.Items.Clear();
            this.comboBoxFontSize.Items.AddRange(Mirilix.Framework.Constants.SUPPORTED_FONT_SIZES);

            this.comboBoxFont.Items.Clear();
            this.comboBoxFont.MaxDropDownItems = 16;
            this.comboBoxFont.DrawMode = DrawMode.OwnerDrawFixed;
            this.comboBoxFont.DrawItem += new DrawItemEventHandler(On_comboBoxFont_DrawItem);

            System.Collections.Generic.List<FontFamilyItem> oStandardFontFamilies = Mirilix.Windows.Revu.Application.AnnotationPropertyManager.FontFamiliesStandard14;
            System.Collections.Generic.List<FontFamilyItem> oSystemFontFamilies = Mirilix.Windows.Revu.Application.AnnotationPropertyManager.FontFamiliesSystem;

            foreach (FontFamilyItem oStandardFont in oStandardFontFamilies)
            {
                comboBoxFont.Items.Add(oStandardFont);
            }

            comboBoxFont.Items.Add(FontFamilyItem.SEPARATOR_ITEM_STANDARD);

            foreach (FontFamilyItem oSystemFont in oSystemFontFamilies)
            {
                comboBoxFont.Items.Add(oSystemFont);
            }
        }

        void On_comboBoxFont_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index > -1)
            {
                FontFamilyItem item = this.comboBoxFont.Items[e.Index] as FontFamilyItem;
                if (item != null)
                {
                    item.DrawItem(e);
                    return;
                }
            }
            else
            {
                Brush oBackgroundBrush = (e.State & DrawItemState.Disabled) == DrawItemState.Disabled ? SystemBrushes.Control : SystemBrushes.Window;
                e.Graphics.FillRectangle(oBackgroundBrush, e.Bounds);
            }
        }

        /// <summary>
        /// Updates all UI Components with the correct values
        /// </summary>
        /// <see cref="PropertyPanel.RefreshDisplay()"/>
        public override void RefreshDisplay()
        {
            try
            {
                m_bIgnoreEvents = true;
                if (m_oEditText != null)
                {
                    System.Collections.Generic.List<APDFTextCommand> aSelectedCommands = m_oEditText.GetSelectedCommands();
                    System.Collections.Generic.Dictionary<TextPropertyEnum, Object> propertyCache = m_oEditText.PropertyCache;

                    SetFontFromSelectedTextCommands(aSelectedCommands, propertyCache);
                    SetFontSizeFromSelectedTextCommands(aSelectedCommands, propertyCache);
                    SetHoriScaleFromSelectedTextCommands(aSelectedCommands, propertyCache);
                    SetCharSpaceFromSelectedTextCommands(aSelectedCommands, propertyCache);
                    SetWordSpaceFromSelectedTextCommands(aSelectedCommands, propertyCache);
                    SetRiseFromSelectedTextCommands(aSelectedCommands, propertyCache);
                    SetTextColorFromSelectedTextCommands(aSelectedCommands, propertyCache);
                    SetOutlineColorFromSelectedTextCommands(aSelectedCommands, propertyCache);
                    SetOutlineWidthFromSelectedTextCommands(aSelectedCommands, propertyCache);
                }

                // Reset layout
                panelMain.Location = new Point(0, 27);
                panelMain.Height = this.Height - 27;
            }
            finally
            {
                m_bIgnoreEvents = false;
            }
        }

        private void SetFontFromSelectedTextCommands(System.Collections.Generic.List<APDFTextCommand> sc, System.Collections.Generic.Dictionary<TextPropertyEnum, Object> propertyCache)
        {
            // The fonts for these commands must be found
            // This function will be called after redline does a selection change, so all the fonts should have been loaded
            System.Collections.Generic.List<DradeZa.Fonts.Cache.FontItem.AFontItem> oSelectedFonts = m_oEditText.EditPage.TextData.GetFontsForSelectedCommands(sc);
            System.Collections.Generic.List<FontFamilyItem> oCurrentFontFamilies = Mirilix.Windows.Revu.Application.AnnotationPropertyManager.GetCurrentFontFamilies(oSelectedFonts);

            int iSeparatorIndex = this.comboBoxFont.Items.IndexOf(FontFamilyItem.SEPARATOR_ITEM_PDF);

            if (iSeparatorIndex < 0)
            {
                if (oCurrentFontFamilies.Count > 0)
                {
                    this.comboBoxFont.Items.Insert(0, FontFamilyItem.SEPARATOR_ITEM_PDF);
                }
            }
            else
            {
                for (int ix = 0; ix < iSeparatorIndex; ix++)
                {
                    this.comboBoxFont.Items.RemoveAt(0);
                }

                if (oCurrentFontFamilies.Count == 0)
                {
                    this.comboBoxFont.Items.RemoveAt(0);
                }
            }

            for (int ix = oCurrentFontFamilies.Count - 1; ix >= 0; ix--)
            {
                this.comboBoxFont.Items.Insert(0, oCurrentFontFamilies[ix]);
            }

            PDF.Fonts.Cache.FontItem.AFontItem oFontItem = null;
            bool bFontsAreSame = false;

            Object oFontItemFromCache;
            if (propertyCache.TryGetValue(TextPropertyEnum.Font, out oFontItemFromCache))
            {
                oFontItem = oFontItemFromCache as PDF.Fonts.Cache.FontItem.AFontItem;
                bFontsAreSame = true;
            }
            else
            {
                foreach (APDFTextCommand oCommand in sc)
                {
                    PDFTextCommandEdit oEditCommand = oCommand as PDFTextCommandEdit;
                    if (oEditCommand != null)
                    {
                        PDF.Fonts.Cache.FontItem.AFontItem oCommandFont = oEditCommand.FontItem;
                        if (!bFontsAreSame)
                        {
                            oFontItem = oCommandFont;
                            bFontsAreSame = true;
                        }
                        else if (oFontItem != oCommandFont)
                        {
                            // Commands have different fonts
                            bFontsAreSame = false;
                            oFontItem = null;
                            break;
                        }
                    }
                }
            }

            FontFamilyItem oFont = null;

            if (bFontsAreSame)
            {
                oFont = Mirilix.Windows.Revu.Application.AnnotationPropertyManager.FindFamily(oCurrentFontFamilies, oFontItem);
                if (oFont == null) { oFont = Mirilix.Windows.Revu.Application.AnnotationPropertyManager.FindFamily(oFontItem); }

                bool bFontSupportsBold = false, bFontSupportsItalic = false, bFontHasStyle = false;
                if (oFont != null) { oFont.CheckSupportedStyles(out bFontSupportsBold, out bFontSupportsItalic, out bFontHasStyle); }

                bool bFontSupportsBoldStyle = bFontSupportsItalic && (!oFontItem.Italic || bFontHasStyle);
                bool bFontSupportsItalicStyle = bFontSupportsBold && (!oFontItem.Bold || bFontHasStyle);

                toolStripButtonBold.Enabled = bFontSupportsBoldStyle;
                toolStripButtonItalic.Enabled = bFontSupportsItalicStyle;

                if (!toolStripButtonBold.Enabled) { toolStripButtonBold.Checked = false; }
                else { toolStripButtonBold.Checked = oFontItem.Bold; }
                if (!toolStripButtonItalic.Enabled) { toolStripButtonItalic.Checked = false; }
                else { toolStripButtonItalic.Checked = oFontItem.Italic; }
            }
            else
            {
                toolStripButtonBold.Enabled = false;
                toolStripButtonItalic.Enabled = false;

                toolStripButtonBold.Checked = false;
                toolStripButtonItalic.Checked = false;
            }

            comboBoxFont.SelectedItem = oFont;
        }

        private void SetFontSizeFromSelectedTextCommands(System.Collections.Generic.List<APDFTextCommand> sc, System.Collections.Generic.Dictionary<TextPropertyEnum, Object> propertyCache)
        {
            float fFontSize = -1;
            bool bSizesAreSame = false;

            Object filteredProperty;
            if (propertyCache.TryGetValue(TextPropertyEnum.FontSize, out filteredProperty))
            {
                fFontSize = (float)filteredProperty;
                bSizesAreSame = true;
            }
            else
            {
                foreach (APDFTextCommand oCommand in sc)
                {
                    PDFTextCommandEdit oEditCommand = oCommand as PDFTextCommandEdit;
                    if (oEditCommand != null)
                    {
                        float fCommandFontSize = oEditCommand.FontSize;
                        if (!bSizesAreSame)
                        {
                            fFontSize = fCommandFontSize;
                            bSizesAreSame = true;
                        }
                        else if (!PDF.Util.GraphicUtil.CompareFloat(fCommandFontSize, fFontSize))
                        {
                            // Commands have different sizes
                            bSizesAreSame = false;
                            fFontSize = -1;
                            break;
                        }
                    }
                }
            }

            comboBoxFontSize.SelectedItem = null;
            if (!bSizesAreSame) { comboBoxFontSize.Text = ""; return; }

            string strFontSize;
            if (PDF.Util.GraphicUtil.CompareFloat(fFontSize - (float)Math.Round(fFontSize), 0))
            {
                strFontSize = fFontSize.ToString("0");
            }
            else
            {
                strFontSize = fFontSize.ToString("0.0");
            }
            comboBoxFontSize.Text = strFontSize;
        }

        private void SetHoriScaleFromSelectedTextCommands(System.Collections.Generic.List<APDFTextCommand> sc, System.Collections.Generic.Dictionary<TextPropertyEnum, Object> propertyCache)
        {
            float fHoriScale = -1;
            bool bFoundMatch = false;

            Object filteredProperty;
            if (propertyCache.TryGetValue(TextPropertyEnum.HoriScale, out filteredProperty))
            {
                fHoriScale = (float)filteredProperty;
                bFoundMatch = true;
            }
            else
            {
                foreach (APDFTextCommand oCommand in sc)
                {
                    PDFTextCommandEdit oEditCommand = oCommand as PDFTextCommandEdit;
                    if (oEditCommand != null)
                    {
                        float fCommandHoriScale = oEditCommand.HoriScale;
                        if (!bFoundMatch)
                        {
                            fHoriScale = fCommandHoriScale;
                            bFoundMatch = true;
                        }
                        else if (!PDF.Util.GraphicUtil.CompareFloat(fCommandHoriScale, fHoriScale))
                        {
                            // Commands have different scales
                            bFoundMatch = false;
                            fHoriScale = -1;
                            break;
                        }
                    }
                }
            }

            comboBoxHorizontalScaling.SelectedItem = null;
            if (!bFoundMatch) { comboBoxHorizontalScaling.Text = ""; return; }

            fHoriScale *= 100;
            string strHoriScale;
            if (PDF.Util.GraphicUtil.CompareFloat(fHoriScale - (float)Math.Round(fHoriScale), 0))
            {
                strHoriScale = fHoriScale.ToString("0") + "%";
            }
            else
            {
                strHoriScale = fHoriScale.ToString("0.0") + "%";
            }
            comboBoxHorizontalScaling.Text = strHoriScale;
        }

        private void SetCharSpaceFromSelectedTextCommands(System.Collections.Generic.List<APDFTextCommand> sc, System.Collections.Generic.Dictionary<TextPropertyEnum, Object> propertyCache)
        {
            float fCharSpace = 0;
            bool bFoundMatch = false;

            Object filteredProperty;
            if (propertyCache.TryGetValue(TextPropertyEnum.CharSpace, out filteredProperty))
            {
                fCharSpace = (float)filteredProperty;
                bFoundMatch = true;
            }
            else
            {
                foreach (APDFTextCommand oCommand in sc)
                {
                    PDFTextCommandEdit oEditCommand = oCommand as PDFTextCommandEdit;
                    if (oEditCommand != null)
                    {
                        float fCommandSpace = oEditCommand.CharSpace;
                        if (!bFoundMatch)
                        {
                            fCharSpace = fCommandSpace;
                            bFoundMatch = true;
                        }
                        else if (!PDF.Util.GraphicUtil.CompareFloat(fCommandSpace, fCharSpace))
                        {
                            // Commands have different spaces
                            bFoundMatch = false;
                            fCharSpace = -1;
                            break;
                        }
                    }
                }
            }

            comboBoxCharacterSpacing.SelectedItem = null;
            if (!bFoundMatch) { comboBoxCharacterSpacing.Text = ""; return; }

            string strCharSpace;
            if (PDF.Util.GraphicUtil.CompareFloat(fCharSpace - (float)Math.Round(fCharSpace), 0))
            {
                strCharSpace = fCharSpace.ToString("0");
            }
            else
            {
                strCharSpace = fCharSpace.ToString("0.00");
            }
            comboBoxCharacterSpacing.Text = strCharSpace;
        }

        private void SetWordSpaceFromSelectedTextCommands(System.Collections.Generic.List<APDFTextCommand> sc, System.Collections.Generic.Dictionary<TextPropertyEnum, Object> propertyCache)
        {
            float fWordSpace = 0;
            bool bFoundMatch = false;

            Object filteredProperty;
            if (propertyCache.TryGetValue(TextPropertyEnum.WordSpace, out filteredProperty))
            {
                fWordSpace = (float)filteredProperty;
                bFoundMatch = true;
            }
            else
            {
                foreach (APDFTextCommand oCommand in sc)
                {
                    PDFTextCommandEdit oEditCommand = oCommand as PDFTextCommandEdit;
                    if (oEditCommand != null)
                    {
                        float fCommandSpace = oEditCommand.WordSpace;
                        if (!bFoundMatch)
                        {
                            fWordSpace = fCommandSpace;
                            bFoundMatch = true;
                        }
                        else if (!PDF.Util.GraphicUtil.CompareFloat(fCommandSpace, fWordSpace))
                        {
                            // Commands have different spaces
                            bFoundMatch = false;
                            fWordSpace = -1;
                            break;
                        }
                    }
                }
            }

            comboBoxWordSpacing.SelectedItem = null;
            if (!bFoundMatch) { comboBoxWordSpacing.Text = ""; return; }

            string strWordSpace;
            if (PDF.Util.GraphicUtil.CompareFloat(fWordSpace - (float)Math.Round(fWordSpace), 0))
            {
                strWordSpace = fWordSpace.ToString("0");
            }
            else
            {
                strWordSpace = fWordSpace.ToString("0.00");
            }
            comboBoxWordSpacing.Text = strWordSpace;
        }

        private void SetRiseFromSelectedTextCommands(System.Collections.Generic.List<APDFTextCommand> sc, System.Collections.Generic.Dictionary<TextPropertyEnum, Object> propertyCache)
        {
            float fRise = 0;
            bool bFoundMatch = false;

            Object filteredProperty;
            if (propertyCache.TryGetValue(TextPropertyEnum.Rise, out filteredProperty))
            {
                fRise = (float)filteredProperty;
                bFoundMatch = true;
            }
            else
            {
                foreach (APDFTextCommand oCommand in sc)
                {
                    PDFTextCommandEdit oEditCommand = oCommand as PDFTextCommandEdit;
                    if (oEditCommand != null)
                    {
                        float fCommandRise = oEditCommand.Rise;
                        if (!bFoundMatch)
                        {
                            fRise = fCommandRise;
                            bFoundMatch = true;
                        }
                        else if (!PDF.Util.GraphicUtil.CompareFloat(fCommandRise, fRise))
                        {
                            // Commands have different rises
                            bFoundMatch = false;
                            fRise = -1;
                            break;
                        }
                    }
                }
            }

            comboBoxBaselineOffset.SelectedItem = null;
            if (!bFoundMatch) { comboBoxBaselineOffset.Text = ""; return; }

            string strRise;
            if (PDF.Util.GraphicUtil.CompareFloat(fRise - (float)Math.Round(fRise), 0))
            {
                strRise = fRise.ToString("0");
            }
            else
            {
                strRise = fRise.ToString("0.00");
            }
            comboBoxBaselineOffset.Text = strRise;
        }

        private void SetTextColorFromSelectedTextCommands(System.Collections.Generic.List<APDFTextCommand> sc, System.Collections.Generic.Dictionary<TextPropertyEnum, Object> propertyCache)
        {
            int iColor = 0;
            bool bFoundMatch = false;

            Object filteredProperty;
            if (propertyCache.TryGetValue(TextPropertyEnum.TextColor, out filteredProperty))
            {
                iColor = ((Color)filteredProperty).ToArgb();
                bFoundMatch = true;
            }
            else
            {
                foreach (APDFTextCommand oCommand in sc)
                {
                    PDFTextCommandEdit oEditCommand = oCommand as PDFTextCommandEdit;
                    if (oEditCommand != null)
                    {
                        int iCommandColor = oEditCommand.TextColor;
                        if (!bFoundMatch) { iColor = iCommandColor; bFoundMatch = true; }
                        else if (iColor != iCommandColor)
                        {
                            // Commands have different colors
                            bFoundMatch = false;
                            iColor = 0;
                            break;
                        }
                    }
                }
            }

            if (!bFoundMatch) { buttonTextColor.BackColor = SystemColors.Control; return; }
            buttonTextColor.BackColor = Color.FromArgb(iColor);
        }

        private void SetOutlineColorFromSelectedTextCommands(System.Collections.Generic.List<APDFTextCommand> sc, System.Collections.Generic.Dictionary<TextPropertyEnum, Object> propertyCache)
        {
            int iColor = 0;
            bool bFoundMatch = false;
            bool disableToolbar = false;

            Object filteredProperty;
            if (propertyCache.TryGetValue(TextPropertyEnum.OutlineColor, out filteredProperty))
            {
                Color c = (Color)filteredProperty;
                iColor = c.ToArgb();
                bFoundMatch = true;
            }
            else
            {
                foreach (APDFTextCommand oCommand in sc)
                {
                    PDFTextCommandEdit oEditCommand = oCommand as PDFTextCommandEdit;
                    if (oEditCommand != null)
                    {
                        if (oEditCommand.RenderMode != 2)
                        {
                            disableToolbar = true;
                            break;
                        }

                        int iCommandColor = oEditCommand.OutlineColor;
                        if (!bFoundMatch) { iColor = iCommandColor; bFoundMatch = true; }
                        else if (iColor != iCommandColor)
                        {
                            // Commands have different colors
                            bFoundMatch = false;
                            iColor = 0;
                            break;
                        }
                    }
                }
            }

            if (!bFoundMatch || disableToolbar || iColor == Color.Transparent.ToArgb()) { buttonStrokeColor.BackColor = SystemColors.Control; return; }

            buttonStrokeColor.BackColor = Color.FromArgb(iColor);
        }

        private void SetOutlineWidthFromSelectedTextCommands(System.Collections.Generic.List<APDFTextCommand> sc, System.Collections.Generic.Dictionary<TextPropertyEnum, Object> propertyCache)
        {
            float fOutlineWidth = 0;
            bool bFoundMatch = false;

            Object filteredProperty;
            if (propertyCache.TryGetValue(TextPropertyEnum.OutlineWidth, out filteredProperty))
            {
                fOutlineWidth = (float)filteredProperty;
                bFoundMatch = true;
            }
            else
            {
                foreach (APDFTextCommand oCommand in sc)
                {
                    PDFTextCommandEdit oEditCommand = oCommand as PDFTextCommandEdit;
                    if (oEditCommand != null)
                    {
                        float fCommandOutlineWidth = oEditCommand.OutlineWidth;
                        if (!bFoundMatch)
                        {
                            fOutlineWidth = fCommandOutlineWidth;
                            bFoundMatch = true;
                        }
                        else if (!PDF.Util.GraphicUtil.CompareFloat(fCommandOutlineWidth, fOutlineWidth))
                        {
                            // Commands have different widths
                            bFoundMatch = false;
                            fOutlineWidth = -1;
                            break;
                        }
                    }
                }
            }

            comboBoxOutlineWidth.SelectedItem = null;
            if (!bFoundMatch) { comboBoxOutlineWidth.Text = ""; return; }

            string strOutlineWidth;
            if (PDF.Util.GraphicUtil.CompareFloat(fOutlineWidth - (float)Math.Round(fOutlineWidth), 0))
            {
                strOutlineWidth = fOutlineWidth.ToString("0");
            }
            else
            {
                strOutlineWidth = fOutlineWidth.ToString("0.00");
            }
            comboBoxOutlineWidth.Text = strOutlineWidth;
        }

        private PDF.Fonts.Cache.FontItem.AFontItem BuildFontItem()
        {
            FontFamilyItem oFont = comboBoxFont.SelectedItem as FontFamilyItem;

            if (oFont == null)
            {
                return null;
            }

            bool italic = toolStripButtonItalic.Checked;
            bool bold = toolStripButtonBold.Checked;

            PDF.Fonts.Cache.FontItem.AFontItem oFontItem = oFont.Lookup(italic, bold);

            return oFontItem;
        }

        /// <summary>
        /// Updates the selected text command with the desired font (if any selected)
        /// </summary>
        private void OnFontChanged(object sender, EventArgs e)
        {
            if (m_bIgnoreEvents) { return; }

            FontFamilyItem oFont = comboBoxFont.SelectedItem as FontFamilyItem;
            if (oFont == null) return;

            if (
                oFont == FontFamilyItem.SEPARATOR_ITEM_STANDARD ||
                oFont == FontFamilyItem.SEPARATOR_ITEM_PDF
                )
            {
                comboBoxFont.SelectedIndex += 1;
                return;
            }

            m_oEditText.SetFontItem(BuildFontItem());
        }

        /// <summary>
        /// Handles the click event for the "Bold" style button
        /// </summary>
        private void On_toolStripButtonBold_Click(object sender, EventArgs e)
        {
            toolStripButtonBold.Checked = !toolStripButtonBold.Checked;
            m_oEditText.SetFontItem(BuildFontItem());
        }

        /// <summary>
        /// Handles the click event for the "Italic" style button
        /// </summary>
        private void OnItalicButtonClicked(object sender, EventArgs e)
        {
            toolStripButtonItalic.Checked = !toolStripButtonItalic.Checked;
            m_oEditText.SetFontItem(BuildFontItem());
        }

        private void On_Paint(object sender, PaintEventArgs e)
        {
            DrawingUtil.DrawHeader(e.Graphics, this.Font, Resources.EditTextTitle, this.Width, ColorUtil.BB_COLOR_TABLE.ForeColor);
        }

        /// <summary>
        /// Updates the selected text command with the desired font size (if any selected)
        /// </summary>
        private void OnFontSizeChanged(object sender, EventArgs e)
        {
            if (m_bIgnoreEvents) { return; }
            float fSize = float.Parse(comboBoxFontSize.Text);

            if (m_oEditText != null)
            {
                m_oEditText.SetFontSize(fSize);
            }
        }

        private void OnComboBoxFontSize_KeyPress(object sender, KeyPressEventArgs e)
        {
            Mirilix.Windows.Revu.Application.ProcessComboBoxNumberEntryKeyPress(comboBoxFontSize.Text, e);
        }

        private void OnComboBoxFontSize_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) { return; }
            float fSize;
            if (!float.TryParse(comboBoxFontSize.Text, out fSize)) { return; }
            if (fSize < 1f) { fSize = 8; }
            if (fSize > 144f) { fSize = 144f; }

            if (m_oEditText != null)
            {
                m_oEditText.SetFontSize(fSize);
            }
        }

        /// <summary>
        /// Updates the selected text command with the desired horizontal scale (if any selected)
        /// </summary>
        private void OnComboBoxHorizontalScaling_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bIgnoreEvents) { return; }
            float fScale = float.Parse(comboBoxHorizontalScaling.Text.Replace("%", "")) / 100f;

            if (m_oEditText != null)
            {
                m_oEditText.SetHoriScale(fScale);
            }
        }

        private void OnComboBoxHorizontalScaling_KeyPress(object sender, KeyPressEventArgs e)
        {
            Mirilix.Windows.Revu.Application.ProcessComboBoxNumberEntryKeyPress(comboBoxHorizontalScaling.Text, e);
        }

        private void OnComboBoxHorizontalScaling_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) { return; }
            float fScale;
            if (!float.TryParse(comboBoxHorizontalScaling.Text.Replace("%", ""), out fScale)) { return; }
            if (fScale < 10) { fScale = 10f; }
            if (fScale > 1000f) { fScale = 1000f; }
            try { m_bIgnoreEvents = true; comboBoxHorizontalScaling.Text = fScale.ToString() + "%"; }
            finally { m_bIgnoreEvents = false; }

            if (m_oEditText != null)
            {
                m_oEditText.SetHoriScale(fScale / 100f);
            }
        }

        /// <summary>
        /// Updates the selected text command with the desired character space (if any selected)
        /// </summary>
        private void OnComboBoxCharacterSpacing_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bIgnoreEvents) { return; }
            float fSpace = float.Parse(comboBoxCharacterSpacing.Text);

            if (m_oEditText != null)
            {
                m_oEditText.SetCharSpace(fSpace);
            }
        }

        private void OnComboBoxCharacterSpacing_KeyPress(object sender, KeyPressEventArgs e)
        {
            Mirilix.Windows.Revu.Application.ProcessComboBoxNumberEntryKeyPress(comboBoxCharacterSpacing.Text, true, e);
        }

        private void OnComboBoxCharacterSpacing_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) { return; }
            float fSpace;
            if (!float.TryParse(comboBoxCharacterSpacing.Text, out fSpace)) { return; }
            if (fSpace < -10f) { fSpace = -10f; }
            if (fSpace > 10f) { fSpace = 10f; }
            try { m_bIgnoreEvents = true; comboBoxCharacterSpacing.Text = fSpace.ToString(); }
            finally { m_bIgnoreEvents = false; }

            if (m_oEditText != null)
            {
                m_oEditText.SetCharSpace(fSpace);
            }
        }

        /// <summary>
        /// Updates the selected text command with the desired word space (if any selected)
        /// </summary>
        private void OnComboBoxWordSpacing_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bIgnoreEvents) { return; }
            float fSpace = float.Parse(comboBoxWordSpacing.Text);

            if (m_oEditText != null)
            {
                m_oEditText.SetWordSpace(fSpace);
            }
        }

        private void OnComboBoxWordSpacing_KeyPress(object sender, KeyPressEventArgs e)
        {
            Mirilix.Windows.Revu.Application.ProcessComboBoxNumberEntryKeyPress(comboBoxWordSpacing.Text, true, e);
        }

        private void OnComboBoxWordSpacing_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) { return; }
            float fSpace;
            if (!float.TryParse(comboBoxWordSpacing.Text, out fSpace)) { return; }
            if (fSpace < -10f) { fSpace = -10f; }
            if (fSpace > 10f) { fSpace = 10f; }
            try { m_bIgnoreEvents = true; comboBoxWordSpacing.Text = fSpace.ToString(); }
            finally { m_bIgnoreEvents = false; }

            if (m_oEditText != null)
            {
                m_oEditText.SetWordSpace(fSpace);
            }
        }

        /// <summary>
        /// Updates the selected text command with the desired rise (if any selected)
        /// </summary>
        private void OnComboBoxBaselineOffset_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bIgnoreEvents) { return; }
            float fSpace = float.Parse(comboBoxBaselineOffset.Text);

            if (m_oEditText != null)
            {
                m_oEditText.SetRise(fSpace);
            }
        }

        private void OnComboBoxBaselineOffset_KeyPress(object sender, KeyPressEventArgs e)
        {
            Mirilix.Windows.Revu.Application.ProcessComboBoxNumberEntryKeyPress(comboBoxBaselineOffset.Text, true, e);
        }

        private void OnComboBoxBaselineOffset_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) { return; }
            float fSpace;
            if (!float.TryParse(comboBoxBaselineOffset.Text, out fSpace)) { return; }
            if (fSpace < -144f) { fSpace = -144f; }
            if (fSpace > 144f) { fSpace = 144f; }
            try { m_bIgnoreEvents = true; comboBoxBaselineOffset.Text = fSpace.ToString(); }
            finally { m_bIgnoreEvents = false; }

            if (m_oEditText != null)
            {
                m_oEditText.SetRise(fSpace);
            }
        }

        /// <summary>
        /// Updates the selected text command(s) with the desired color (if any selected)
        /// </summary>
        private void OnTextColorChanged(Color pNewColor)
        {
            m_oEditText.SetTextColor(pNewColor);
        }

        /// <summary>
        /// Updates the selected text command(s) with the desired color (if any selected)
        /// </summary>
        private void OnOutlineColorChanged(Color pNewColor)
        {
            m_oEditText.SetOutlineColor(pNewColor);
        }

        /// <summary>
        /// Updates the selected text command with the desired outline width (if any selected)
        /// </summary>
        private void OnComboBoxOutlineWidth_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bIgnoreEvents) { return; }
            float fWidth = float.Parse(comboBoxOutlineWidth.Text);

            if (m_oEditText != null)
            {
                m_oEditText.SetOutlineWidth(fWidth);
            }
        }

        private void OnComboBoxOutlineWidth_KeyPress(object sender, KeyPressEventArgs e)
        {
            Mirilix.Windows.Revu.Application.ProcessComboBoxNumberEntryKeyPress(comboBoxOutlineWidth.Text, false, e);
        }

        private void OnComboBoxOutlineWidth_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) { return; }
            float fWidth;
            if (!float.TryParse(comboBoxOutlineWidth.Text, out fWidth)) { return; }
            if (fWidth < 0.1f) { fWidth = 0.1f; }
            if (fWidth > 10f) { fWidth = 10f; }
            try { m_bIgnoreEvents = true; comboBoxOutlineWidth.Text = fWidth.ToString(); }
            finally { m_bIgnoreEvents = false; }

            if (m_oEditText != null)
            {
                m_oEditText.SetOutlineWidth(fWidth);
            }
        }

        ///////////////////////////////////////////////////////////////////
        // Designer functions                                            //
        ///////////////////////////////////////////////////////////////////
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditPropertyPanel));
            this.collapsePanelText = new Mirilix.Redline.DockTabs.PropertyPanels.CollapsePanel();
            this.labelFontStyle = new System.Windows.Forms.Label();
            this.panelStyleHolder = new System.Windows.Forms.Panel();
            this.toolStripFontStyle = new Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStrip();
            this.toolStripButtonBold = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonItalic = new System.Windows.Forms.ToolStripButton();
            this.labelBaselineOffset = new System.Windows.Forms.Label();
            this.labelHorizontalScaling = new System.Windows.Forms.Label();
            this.labelWordSpacing = new System.Windows.Forms.Label();
            this.labelCharSpacing = new System.Windows.Forms.Label();
            this.comboBoxBaselineOffset = new System.Windows.Forms.ComboBox();
            this.comboBoxHorizontalScaling = new System.Windows.Forms.ComboBox();
            this.comboBoxWordSpacing = new System.Windows.Forms.ComboBox();
            this.comboBoxCharacterSpacing = new System.Windows.Forms.ComboBox();
            this.labelOutlineWidth = new System.Windows.Forms.Label();
            this.comboBoxOutlineWidth = new System.Windows.Forms.ComboBox();
            this.labelOutlineColor = new System.Windows.Forms.Label();
            this.buttonStrokeColor = new System.Windows.Forms.Button();
            this.labelTextColor = new System.Windows.Forms.Label();
            this.buttonTextColor = new System.Windows.Forms.Button();
            this.labelFontSize = new System.Windows.Forms.Label();
            this.comboBoxFontSize = new System.Windows.Forms.ComboBox();
            this.labelFontPermissionsValue = new System.Windows.Forms.Label();
            this.labelFontEditingValue = new System.Windows.Forms.Label();
            this.labelFontOriginalValue = new System.Windows.Forms.Label();
            this.checkBoxFontSubset = new System.Windows.Forms.CheckBox();
            this.checkBoxFontEmbed = new System.Windows.Forms.CheckBox();
            this.labelFontPermissions = new System.Windows.Forms.Label();
            this.labelFontEditing = new System.Windows.Forms.Label();
            this.labelFontOriginal = new System.Windows.Forms.Label();
            this.labelFont = new System.Windows.Forms.Label();
            this.comboBoxFont = new System.Windows.Forms.ComboBox();
            this.panelMain = new System.Windows.Forms.Panel();
            this.collapsePanelText.SuspendLayout();
            this.panelStyleHolder.SuspendLayout();
            this.toolStripFontStyle.SuspendLayout();
            this.panelMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // collapsePanelText
            // 
            this.collapsePanelText.BackColor = System.Drawing.SystemColors.Control;
            this.collapsePanelText.Collapsed = false;
            this.collapsePanelText.Controls.Add(this.labelFontStyle);
            this.collapsePanelText.Controls.Add(this.panelStyleHolder);
            this.collapsePanelText.Controls.Add(this.labelBaselineOffset);
            this.collapsePanelText.Controls.Add(this.labelHorizontalScaling);
            this.collapsePanelText.Controls.Add(this.labelWordSpacing);
            this.collapsePanelText.Controls.Add(this.labelCharSpacing);
            this.collapsePanelText.Controls.Add(this.comboBoxBaselineOffset);
            this.collapsePanelText.Controls.Add(this.comboBoxHorizontalScaling);
            this.collapsePanelText.Controls.Add(this.comboBoxWordSpacing);
            this.collapsePanelText.Controls.Add(this.comboBoxCharacterSpacing);
            this.collapsePanelText.Controls.Add(this.labelOutlineWidth);
            this.collapsePanelText.Controls.Add(this.comboBoxOutlineWidth);
            this.collapsePanelText.Controls.Add(this.labelOutlineColor);
            this.collapsePanelText.Controls.Add(this.buttonStrokeColor);
            this.collapsePanelText.Controls.Add(this.labelTextColor);
            this.collapsePanelText.Controls.Add(this.buttonTextColor);
            this.collapsePanelText.Controls.Add(this.labelFontSize);
            this.collapsePanelText.Controls.Add(this.comboBoxFontSize);
            this.collapsePanelText.Controls.Add(this.labelFontPermissionsValue);
            this.collapsePanelText.Controls.Add(this.labelFontEditingValue);
            this.collapsePanelText.Controls.Add(this.labelFontOriginalValue);
            this.collapsePanelText.Controls.Add(this.checkBoxFontSubset);
            this.collapsePanelText.Controls.Add(this.checkBoxFontEmbed);
            this.collapsePanelText.Controls.Add(this.labelFontPermissions);
            this.collapsePanelText.Controls.Add(this.labelFontEditing);
            this.collapsePanelText.Controls.Add(this.labelFontOriginal);
            this.collapsePanelText.Controls.Add(this.labelFont);
            this.collapsePanelText.Controls.Add(this.comboBoxFont);
            resources.ApplyResources(this.collapsePanelText, "collapsePanelText");
            this.collapsePanelText.ExpandedHeight = 100;
            this.collapsePanelText.HeaderPaddingOffset = 8;
            this.collapsePanelText.Name = "collapsePanelText";
            // 
            // labelFontStyle
            // 
            resources.ApplyResources(this.labelFontStyle, "labelFontStyle");
            this.labelFontStyle.Name = "labelFontStyle";
            // 
            // panelStyleHolder
            // 
            this.panelStyleHolder.Controls.Add(this.toolStripFontStyle);
            resources.ApplyResources(this.panelStyleHolder, "panelStyleHolder");
            this.panelStyleHolder.Name = "panelStyleHolder";
            // 
            // toolStripFontStyle
            // 
            resources.ApplyResources(this.toolStripFontStyle, "toolStripFontStyle");
            this.toolStripFontStyle.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripFontStyle.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.toolStripFontStyle.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonBold,
            this.toolStripButtonItalic});
            this.toolStripFontStyle.Name = "toolStripFontStyle";
            this.toolStripFontStyle.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // toolStripButtonBold
            // 
            this.toolStripButtonBold.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonBold.Image = global::Mirilix.Redline.Properties.Resources.fb_note_tool_bold;
            resources.ApplyResources(this.toolStripButtonBold, "toolStripButtonBold");
            this.toolStripButtonBold.Name = "toolStripButtonBold";
            this.toolStripButtonBold.Click += new System.EventHandler(this.On_toolStripButtonBold_Click);
            // 
            // toolStripButtonItalic
            // 
            this.toolStripButtonItalic.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonItalic.Image = global::Mirilix.Redline.Properties.Resources.fb_note_tool_italic;
            resources.ApplyResources(this.toolStripButtonItalic, "toolStripButtonItalic");
            this.toolStripButtonItalic.Name = "toolStripButtonItalic";
            this.toolStripButtonItalic.Click += new System.EventHandler(this.OnItalicButtonClicked);
            // 
            // labelBaselineOffset
            // 
            resources.ApplyResources(this.labelBaselineOffset, "labelBaselineOffset");
            this.labelBaselineOffset.Name = "labelBaselineOffset";
            // 
            // labelHorizontalScaling
            // 
            resources.ApplyResources(this.labelHorizontalScaling, "labelHorizontalScaling");
            this.labelHorizontalScaling.Name = "labelHorizontalScaling";
            // 
            // labelWordSpacing
            // 
            resources.ApplyResources(this.labelWordSpacing, "labelWordSpacing");
            this.labelWordSpacing.Name = "labelWordSpacing";
            // 
            // labelCharSpacing
            // 
            resources.ApplyResources(this.labelCharSpacing, "labelCharSpacing");
            this.labelCharSpacing.Name = "labelCharSpacing";
            // 
            // comboBoxBaselineOffset
            // 
            resources.ApplyResources(this.comboBoxBaselineOffset, "comboBoxBaselineOffset");
            this.comboBoxBaselineOffset.FormattingEnabled = true;
            this.comboBoxBaselineOffset.Items.AddRange(new object[] {
            resources.GetString("comboBoxBaselineOffset.Items"),
            resources.GetString("comboBoxBaselineOffset.Items1"),
            resources.GetString("comboBoxBaselineOffset.Items2"),
            resources.GetString("comboBoxBaselineOffset.Items3"),
            resources.GetString("comboBoxBaselineOffset.Items4"),
            resources.GetString("comboBoxBaselineOffset.Items5"),
            resources.GetString("comboBoxBaselineOffset.Items6"),
            resources.GetString("comboBoxBaselineOffset.Items7"),
            resources.GetString("comboBoxBaselineOffset.Items8"),
            resources.GetString("comboBoxBaselineOffset.Items9"),
            resources.GetString("comboBoxBaselineOffset.Items10"),
            resources.GetString("comboBoxBaselineOffset.Items11")});
            this.comboBoxBaselineOffset.Name = "comboBoxBaselineOffset";
            this.comboBoxBaselineOffset.SelectedIndexChanged += new System.EventHandler(this.OnComboBoxBaselineOffset_SelectedIndexChanged);
            this.comboBoxBaselineOffset.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnComboBoxBaselineOffset_KeyPress);
            this.comboBoxBaselineOffset.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnComboBoxBaselineOffset_KeyUp);
            // 
            // comboBoxHorizontalScaling
            // 
            resources.ApplyResources(this.comboBoxHorizontalScaling, "comboBoxHorizontalScaling");
            this.comboBoxHorizontalScaling.FormattingEnabled = true;
            this.comboBoxHorizontalScaling.Items.AddRange(new object[] {
            resources.GetString("comboBoxHorizontalScaling.Items"),
            resources.GetString("comboBoxHorizontalScaling.Items1"),
            resources.GetString("comboBoxHorizontalScaling.Items2"),
            resources.GetString("comboBoxHorizontalScaling.Items3"),
            resources.GetString("comboBoxHorizontalScaling.Items4"),
            resources.GetString("comboBoxHorizontalScaling.Items5"),
            resources.GetString("comboBoxHorizontalScaling.Items6"),
            resources.GetString("comboBoxHorizontalScaling.Items7"),
            resources.GetString("comboBoxHorizontalScaling.Items8"),
            resources.GetString("comboBoxHorizontalScaling.Items9"),
            resources.GetString("comboBoxHorizontalScaling.Items10")});
            this.comboBoxHorizontalScaling.Name = "comboBoxHorizontalScaling";
            this.comboBoxHorizontalScaling.SelectedIndexChanged += new System.EventHandler(this.OnComboBoxHorizontalScaling_SelectedIndexChanged);
            this.comboBoxHorizontalScaling.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnComboBoxHorizontalScaling_KeyPress);
            this.comboBoxHorizontalScaling.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnComboBoxHorizontalScaling_KeyUp);
            // 
            // comboBoxWordSpacing
            // 
            resources.ApplyResources(this.comboBoxWordSpacing, "comboBoxWordSpacing");
            this.comboBoxWordSpacing.FormattingEnabled = true;
            this.comboBoxWordSpacing.Items.AddRange(new object[] {
            resources.GetString("comboBoxWordSpacing.Items"),
            resources.GetString("comboBoxWordSpacing.Items1"),
            resources.GetString("comboBoxWordSpacing.Items2"),
            resources.GetString("comboBoxWordSpacing.Items3"),
            resources.GetString("comboBoxWordSpacing.Items4"),
            resources.GetString("comboBoxWordSpacing.Items5"),
            resources.GetString("comboBoxWordSpacing.Items6"),
            resources.GetString("comboBoxWordSpacing.Items7"),
            resources.GetString("comboBoxWordSpacing.Items8"),
            resources.GetString("comboBoxWordSpacing.Items9"),
            resources.GetString("comboBoxWordSpacing.Items10"),
            resources.GetString("comboBoxWordSpacing.Items11")});
            this.comboBoxWordSpacing.Name = "comboBoxWordSpacing";
            this.comboBoxWordSpacing.SelectedIndexChanged += new System.EventHandler(this.OnComboBoxWordSpacing_SelectedIndexChanged);
            this.comboBoxWordSpacing.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnComboBoxWordSpacing_KeyPress);
            this.comboBoxWordSpacing.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnComboBoxWordSpacing_KeyUp);
            // 
            // comboBoxCharacterSpacing
            // 
            resources.ApplyResources(this.comboBoxCharacterSpacing, "comboBoxCharacterSpacing");
            this.comboBoxCharacterSpacing.FormattingEnabled = true;
            this.comboBoxCharacterSpacing.Items.AddRange(new object[] {
            resources.GetString("comboBoxCharacterSpacing.Items"),
            resources.GetString("comboBoxCharacterSpacing.Items1"),
            resources.GetString("comboBoxCharacterSpacing.Items2"),
            resources.GetString("comboBoxCharacterSpacing.Items3"),
            resources.GetString("comboBoxCharacterSpacing.Items4"),
            resources.GetString("comboBoxCharacterSpacing.Items5"),
            resources.GetString("comboBoxCharacterSpacing.Items6"),
            resources.GetString("comboBoxCharacterSpacing.Items7"),
            resources.GetString("comboBoxCharacterSpacing.Items8"),
            resources.GetString("comboBoxCharacterSpacing.Items9"),
            resources.GetString("comboBoxCharacterSpacing.Items10"),
            resources.GetString("comboBoxCharacterSpacing.Items11")});
            this.comboBoxCharacterSpacing.Name = "comboBoxCharacterSpacing";
            this.comboBoxCharacterSpacing.SelectedIndexChanged += new System.EventHandler(this.OnComboBoxCharacterSpacing_SelectedIndexChanged);
            this.comboBoxCharacterSpacing.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnComboBoxCharacterSpacing_KeyPress);
            this.comboBoxCharacterSpacing.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnComboBoxCharacterSpacing_KeyUp);
            // 
            // labelOutlineWidth
            // 
            resources.ApplyResources(this.labelOutlineWidth, "labelOutlineWidth");
            this.labelOutlineWidth.Name = "labelOutlineWidth";
            // 
            // comboBoxOutlineWidth
            // 
            resources.ApplyResources(this.comboBoxOutlineWidth, "comboBoxOutlineWidth");
            this.comboBoxOutlineWidth.FormattingEnabled = true;
            this.comboBoxOutlineWidth.Items.AddRange(new object[] {
            resources.GetString("comboBoxOutlineWidth.Items"),
            resources.GetString("comboBoxOutlineWidth.Items1"),
            resources.GetString("comboBoxOutlineWidth.Items2"),
            resources.GetString("comboBoxOutlineWidth.Items3"),
            resources.GetString("comboBoxOutlineWidth.Items4"),
            resources.GetString("comboBoxOutlineWidth.Items5"),
            resources.GetString("comboBoxOutlineWidth.Items6"),
            resources.GetString("comboBoxOutlineWidth.Items7")});
            this.comboBoxOutlineWidth.Name = "comboBoxOutlineWidth";
            this.comboBoxOutlineWidth.SelectedIndexChanged += new System.EventHandler(this.OnComboBoxOutlineWidth_SelectedIndexChanged);
            this.comboBoxOutlineWidth.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnComboBoxOutlineWidth_KeyPress);
            this.comboBoxOutlineWidth.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnComboBoxOutlineWidth_KeyUp);
            // 
            // labelOutlineColor
            // 
            resources.ApplyResources(this.labelOutlineColor, "labelOutlineColor");
            this.labelOutlineColor.Name = "labelOutlineColor";
            // 
            // buttonStrokeColor
            // 
            resources.ApplyResources(this.buttonStrokeColor, "buttonStrokeColor");
            this.buttonStrokeColor.Name = "buttonStrokeColor";
            this.buttonStrokeColor.UseVisualStyleBackColor = true;
            // 
            // labelTextColor
            // 
            resources.ApplyResources(this.labelTextColor, "labelTextColor");
            this.labelTextColor.Name = "labelTextColor";
            // 
            // buttonTextColor
            // 
            resources.ApplyResources(this.buttonTextColor, "buttonTextColor");
            this.buttonTextColor.Name = "buttonTextColor";
            this.buttonTextColor.UseVisualStyleBackColor = true;
            // 
            // labelFontSize
            // 
            resources.ApplyResources(this.labelFontSize, "labelFontSize");
            this.labelFontSize.Name = "labelFontSize";
            // 
            // comboBoxFontSize
            // 
            resources.ApplyResources(this.comboBoxFontSize, "comboBoxFontSize");
            this.comboBoxFontSize.FormattingEnabled = true;
            this.comboBoxFontSize.Name = "comboBoxFontSize";
            this.comboBoxFontSize.SelectedIndexChanged += new System.EventHandler(this.OnFontSizeChanged);
            this.comboBoxFontSize.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnComboBoxFontSize_KeyPress);
            this.comboBoxFontSize.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnComboBoxFontSize_KeyUp);
            // 
            // labelFontPermissionsValue
            // 
            this.labelFontPermissionsValue.AutoEllipsis = true;
            resources.ApplyResources(this.labelFontPermissionsValue, "labelFontPermissionsValue");
            this.labelFontPermissionsValue.Name = "labelFontPermissionsValue";
            // 
            // labelFontEditingValue
            // 
            this.labelFontEditingValue.AutoEllipsis = true;
            resources.ApplyResources(this.labelFontEditingValue, "labelFontEditingValue");
            this.labelFontEditingValue.Name = "labelFontEditingValue";
            // 
            // labelFontOriginalValue
            // 
            this.labelFontOriginalValue.AutoEllipsis = true;
            resources.ApplyResources(this.labelFontOriginalValue, "labelFontOriginalValue");
            this.labelFontOriginalValue.Name = "labelFontOriginalValue";
            // 
            // checkBoxFontSubset
            // 
            resources.ApplyResources(this.checkBoxFontSubset, "checkBoxFontSubset");
            this.checkBoxFontSubset.Name = "checkBoxFontSubset";
            this.checkBoxFontSubset.UseVisualStyleBackColor = true;
            // 
            // checkBoxFontEmbed
            // 
            resources.ApplyResources(this.checkBoxFontEmbed, "checkBoxFontEmbed");
            this.checkBoxFontEmbed.Name = "checkBoxFontEmbed";
            this.checkBoxFontEmbed.UseVisualStyleBackColor = true;
            // 
            // labelFontPermissions
            // 
            resources.ApplyResources(this.labelFontPermissions, "labelFontPermissions");
            this.labelFontPermissions.Name = "labelFontPermissions";
            // 
            // labelFontEditing
            // 
            resources.ApplyResources(this.labelFontEditing, "labelFontEditing");
            this.labelFontEditing.Name = "labelFontEditing";
            // 
            // labelFontOriginal
            // 
            resources.ApplyResources(this.labelFontOriginal, "labelFontOriginal");
            this.labelFontOriginal.Name = "labelFontOriginal";
            // 
            // labelFont
            // 
            resources.ApplyResources(this.labelFont, "labelFont");
            this.labelFont.Name = "labelFont";
            // 
            // comboBoxFont
            // 
            resources.ApplyResources(this.comboBoxFont, "comboBoxFont");
            this.comboBoxFont.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFont.FormattingEnabled = true;
            this.comboBoxFont.Name = "comboBoxFont";
            this.comboBoxFont.SelectedIndexChanged += new System.EventHandler(this.OnFontChanged);
            // 
            // panelMain
            // 
            resources.ApplyResources(this.panelMain, "panelMain");
            this.panelMain.BackColor = System.Drawing.Color.Gray;
            this.panelMain.Controls.Add(this.collapsePanelText);
            this.panelMain.Name = "panelMain";
            // 
            // EditPropertyPanel
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panelMain);
            this.DoubleBuffered = true;
            this.Name = "EditPropertyPanel";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.On_Paint);
            this.collapsePanelText.ResumeLayout(false);
            this.collapsePanelText.PerformLayout();
            this.panelStyleHolder.ResumeLayout(false);
            this.panelStyleHolder.PerformLayout();
            this.toolStripFontStyle.ResumeLayout(false);
            this.toolStripFontStyle.PerformLayout();
            this.panelMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components = null;
        private CollapsePanel collapsePanelText;
        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.ComboBox comboBoxFont;
        private System.Windows.Forms.Label labelFontSize;
        private System.Windows.Forms.Label labelOutlineWidth;
        private System.Windows.Forms.ComboBox comboBoxOutlineWidth;
        private System.Windows.Forms.Label labelOutlineColor;
        private System.Windows.Forms.Button buttonStrokeColor;
        private System.Windows.Forms.Label labelTextColor;
        private System.Windows.Forms.Button buttonTextColor;
        private System.Windows.Forms.ComboBox comboBoxFontSize;
        private System.Windows.Forms.Label labelFontPermissionsValue;
        private System.Windows.Forms.Label labelFontEditingValue;
        private System.Windows.Forms.Label labelFontOriginalValue;
        private System.Windows.Forms.CheckBox checkBoxFontSubset;
        private System.Windows.Forms.CheckBox checkBoxFontEmbed;
        private System.Windows.Forms.Label labelFontPermissions;
        private System.Windows.Forms.Label labelFontEditing;
        private System.Windows.Forms.Label labelFontOriginal;
        private System.Windows.Forms.Label labelFont;
        private System.Windows.Forms.Label labelFontStyle;
        private System.Windows.Forms.ComboBox comboBoxBaselineOffset;
        private System.Windows.Forms.ComboBox comboBoxCharacterSpacing;
        private System.Windows.Forms.Label labelBaselineOffset;
        private System.Windows.Forms.Label labelHorizontalScaling;
        private System.Windows.Forms.Label labelWordSpacing;
        private System.Windows.Forms.Label labelCharSpacing;
        private ComboBox comboBoxHorizontalScaling;
        private ComboBox comboBoxWordSpacing;
        private System.Windows.Forms.Panel panelStyleHolder;
        private Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStrip toolStripFontStyle;
        private System.Windows.Forms.ToolStripButton toolStripButtonBold;
        private System.Windows.Forms.ToolStripButton toolStripButtonItalic;
    }
}
