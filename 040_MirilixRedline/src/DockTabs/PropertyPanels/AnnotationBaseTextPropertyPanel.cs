/*
 * Adds font family and font size combo boxes to the annotation property panel, plus helpers that
 * show and apply the rich-text styling of the active annotation. SetRedline fills both combo boxes
 * and subscribes to the rich text manager, so later element changes refresh the display while the
 * panel is visible. A font or size choice goes to the RichTextManager when a rich text editor is
 * active; otherwise UpdateAnnotationRichText applies it to the active markup annotation. Each
 * Refresh method reads its value in the same order: a pending entry in the editor's style queue,
 * then the value shared by all active elements, then the annotation's default. Each one also sets
 * the control's enabled state from RefreshEnabledStatusEnu and from whether the text supports rich
 * text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Elements;
using DradeZa.Fonts.Type1.Standard14;
using Mirilix.Redline.Support.Annotations;
using Mirilix.Redline.Support.Annotations.ComboBoxItems;
using Mirilix.Redline.Support.Annotations.RichText;
using DradeZa.Util;

namespace Mirilix.Redline.DockTabs.PropertyPanels
{
    public class AnnotationBaseTextPropertyPanel : AnnotationPropertyPanel
    {
        /// <summary>
        /// Font family and font size labels and combo boxes, created in InitializeComponent and
        /// placed in collapsePanelAppearance; they are protected so derived panels can reach them.
        /// </summary>
        protected System.Windows.Forms.Label labelFont;
        protected System.Windows.Forms.Label labelFontSize;
        protected System.Windows.Forms.ComboBox comboBoxFont;
        protected System.Windows.Forms.ComboBox comboBoxFontSize;


        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is only disposed when the designer has created it; InitializeComponent in
            // this class never assigns it, so it stays null here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base panel still disposes its own inherited controls, so this call must run even
            // when components is null.
            base.Dispose(disposing);
        }


        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnnotationBaseTextPropertyPanel));
            this.labelFont = new System.Windows.Forms.Label();
            this.comboBoxFont = new System.Windows.Forms.ComboBox();
            this.comboBoxFontSize = new System.Windows.Forms.ComboBox();
            this.labelFontSize = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownThickness)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).BeginInit();
            this.panelMain.SuspendLayout();
            this.collapsePanelGeneral.SuspendLayout();
            this.collapsePanelAppearance.SuspendLayout();
            this.collapsePanelOptions.SuspendLayout();
            this.collapsePanelLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).BeginInit();
            this.panelGeneralLower.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelColor
            // 
            resources.ApplyResources(this.labelColor, "labelColor");
            // 
            // labelOpacity
            // 
            resources.ApplyResources(this.labelOpacity, "labelOpacity");
            // 
            // labelFillColor
            // 
            resources.ApplyResources(this.labelFillColor, "labelFillColor");
            // 
            // labelStyle
            // 
            resources.ApplyResources(this.labelStyle, "labelStyle");
            // 
            // panelMain
            // 
            resources.ApplyResources(this.panelMain, "panelMain");
            // 
            // collapsePanelAppearance
            // 
            this.collapsePanelAppearance.Controls.Add(this.labelFont);
            this.collapsePanelAppearance.Controls.Add(this.comboBoxFont);
            this.collapsePanelAppearance.Controls.Add(this.comboBoxFontSize);
            this.collapsePanelAppearance.Controls.Add(this.labelFontSize);
            resources.ApplyResources(this.collapsePanelAppearance, "collapsePanelAppearance");
            this.collapsePanelAppearance.Controls.SetChildIndex(this.buttonColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelThickness, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.numericUpDownThickness, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelOpacity, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.numericUpDownOpacity, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelFillColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.buttonFillColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelStyle, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.comboBoxStyle, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelFontSize, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.comboBoxFontSize, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.comboBoxFont, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelFont, 0);
            // 
            // collapsePanelOptions
            // 
            resources.ApplyResources(this.collapsePanelOptions, "collapsePanelOptions");
            // 
            // collapsePanelLayout
            // 
            resources.ApplyResources(this.collapsePanelLayout, "collapsePanelLayout");
            // 
            // labelY
            // 
            resources.ApplyResources(this.labelY, "labelY");
            // 
            // labelX
            // 
            resources.ApplyResources(this.labelX, "labelX");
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
            this.comboBoxFont.Items.AddRange(new object[] {
            resources.GetString("comboBoxFont.Items"),
            resources.GetString("comboBoxFont.Items1"),
            resources.GetString("comboBoxFont.Items2"),
            resources.GetString("comboBoxFont.Items3"),
            resources.GetString("comboBoxFont.Items4")});
            this.comboBoxFont.Name = "comboBoxFont";
            this.comboBoxFont.SelectedIndexChanged += new System.EventHandler(this.comboBoxFont_SelectedIndexChanged);
            // 
            // comboBoxFontSize
            // 
            resources.ApplyResources(this.comboBoxFontSize, "comboBoxFontSize");
            this.comboBoxFontSize.FormattingEnabled = true;
            this.comboBoxFontSize.Items.AddRange(new object[] {
            resources.GetString("comboBoxFontSize.Items"),
            resources.GetString("comboBoxFontSize.Items1"),
            resources.GetString("comboBoxFontSize.Items2"),
            resources.GetString("comboBoxFontSize.Items3"),
            resources.GetString("comboBoxFontSize.Items4"),
            resources.GetString("comboBoxFontSize.Items5"),
            resources.GetString("comboBoxFontSize.Items6"),
            resources.GetString("comboBoxFontSize.Items7"),
            resources.GetString("comboBoxFontSize.Items8"),
            resources.GetString("comboBoxFontSize.Items9"),
            resources.GetString("comboBoxFontSize.Items10"),
            resources.GetString("comboBoxFontSize.Items11"),
            resources.GetString("comboBoxFontSize.Items12"),
            resources.GetString("comboBoxFontSize.Items13"),
            resources.GetString("comboBoxFontSize.Items14"),
            resources.GetString("comboBoxFontSize.Items15")});
            this.comboBoxFontSize.Name = "comboBoxFontSize";
            this.comboBoxFontSize.SelectedIndexChanged += new System.EventHandler(this.comboBoxFontSize_SelectedIndexChanged);
            this.comboBoxFontSize.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.comboBoxFontSize_KeyPress);
            this.comboBoxFontSize.KeyUp += new System.Windows.Forms.KeyEventHandler(this.comboBoxFontSize_KeyUp);
            // 
            // labelFontSize
            // 
            resources.ApplyResources(this.labelFontSize, "labelFontSize");
            this.labelFontSize.Name = "labelFontSize";
            // 
            // AnnotationBaseTextPropertyPanel
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "AnnotationBaseTextPropertyPanel";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownThickness)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).EndInit();
            this.panelMain.ResumeLayout(false);
            this.collapsePanelGeneral.ResumeLayout(false);
            this.collapsePanelGeneral.PerformLayout();
            this.collapsePanelAppearance.ResumeLayout(false);
            this.collapsePanelOptions.ResumeLayout(false);
            this.collapsePanelLayout.ResumeLayout(false);
            this.collapsePanelLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).EndInit();
            this.panelGeneralLower.ResumeLayout(false);
            this.panelGeneralLower.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion



        /// <summary>
        /// InitializeComponent uses inherited controls such as panelMain, collapsePanelAppearance
        /// and numericUpDownThickness, so it must run after the base constructor has built them.
        /// </summary>
        public AnnotationBaseTextPropertyPanel()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The two labels are added after the base labels and in the same order as their combo
        /// boxes in BuildRightControls, so each label and its control sit at the same position in
        /// the two lists.
        /// </summary>
        protected override void BuildLeftControls(List<Control> pLeftControls)
        {
            base.BuildLeftControls(pLeftControls);
            pLeftControls.Add(labelFont);
            pLeftControls.Add(labelFontSize);
        }
        /// <summary>
        /// Mirrors BuildLeftControls: comboBoxFont first, then comboBoxFontSize, after the base
        /// controls.
        /// </summary>
        protected override void BuildRightControls(List<Control> pRightControls)
        {
            base.BuildRightControls(pRightControls);
            pRightControls.Add(comboBoxFont);
            pRightControls.Add(comboBoxFontSize);
        }



        /// <summary>
        /// base.SetRedline runs first because FillComboBoxes reads m_oRedline.DocumentManager and
        /// needs the redline in place.
        /// </summary>
        public override void SetRedline(Redline pRedline)
        {
            base.SetRedline(pRedline);

            FillComboBoxes();

            // Keeps the controls in step with later changes to the editor's active elements; the
            // FillComboBoxes overload bound here is the one whose signature matches the event's
            // delegate.
            m_oRedline.DocumentManager.RichTextManager.OnActiveElementsChange += FillComboBoxes;
        }

        #region Combo Box Fill/Search/Draw

        /// <summary>
        /// This method is used to populate the cross platform (standard) and system fonts 
        /// and restrict the permissions on the drop down menu
        /// </summary>
        private void FillComboBoxes()
        {
            #region Clear Fonts and fontSizes
            // Replaces the size list loaded from resources in InitializeComponent with
            // AnnotationToolbarManager.k_fontsizes, so the list comes from the toolbar manager.
            comboBoxFontSize.Items.Clear();
            comboBoxFontSize.Items.AddRange(AnnotationToolbarManager.k_fontsizes);
            // The font list is rebuilt from scratch; RefreshFont later inserts the document's own
            // font families at the top.
            comboBoxFont.Items.Clear();
            #endregion Clear Fonts and fontSizes

            #region Combo Box Font
            // OwnerDrawFixed hands painting of every entry to comboBoxFont_DrawItem, which lets
            // each FontFamilyItem draw itself.
            comboBoxFont.MaxDropDownItems = 16;
            comboBoxFont.DrawMode = DrawMode.OwnerDrawFixed;
            comboBoxFont.DrawItem += this.comboBoxFont_DrawItem;
            // The list order is: Standard 14 families, then SEPARATOR_ITEM_STANDARD, then system
            // families. After RefreshFont it becomes: document families, SEPARATOR_ITEM_PDF,
            // Standard 14, the standard separator, system families.
            List<FontFamilyItem> standardFonts = m_oRedline.DocumentManager.FontFamiliesStandard14;
            List<FontFamilyItem> systemFonts = m_oRedline.DocumentManager.FontFamiliesSystem;
            foreach (FontFamilyItem fontItem in standardFonts)
            {
                comboBoxFont.Items.Add(fontItem);
            }

            // This separator is a real item that can be selected;
            // comboBoxFont_SelectedIndexChanged moves the selection past it.
            comboBoxFont.Items.Add(FontFamilyItem.SEPARATOR_ITEM_STANDARD);

            foreach (FontFamilyItem fontItem in systemFonts)
            {
                comboBoxFont.Items.Add(fontItem);
            }
            // Both combo boxes are registered with the rich text manager so it knows about them
            // when focus moves from an open editor to these controls.
            m_oRedline.DocumentManager.RichTextManager.RegisterFocusStealer(comboBoxFont);
            m_oRedline.DocumentManager.RichTextManager.RegisterFocusStealer(comboBoxFontSize);

            #endregion Combo Box Fonts
        }

        /// <summary>
        /// Tells the combo box on how we want the type of Font/FontFamilyItem to draw itself in the ComboBox
        /// particularly regarding the complex reference to the underlying font.
        /// </summary>
        private void comboBoxFont_DrawItem(object pSender, DrawItemEventArgs e)
        {
            // WinForms passes an index of -1 when it draws the edit portion with no item selected;
            // that case is painted blank below.
            if (e.Index > -1)
            {
                // Only handle our items, leave .NET items up to .NET
                if (comboBoxFont.Items[e.Index] is FontFamilyItem)
                {
                    // FontFamilyItem.Draw gets the whole DrawItemEventArgs, so it handles bounds,
                    // selection highlight and text itself.
                    FontFamilyItem fontItem = comboBoxFont.Items[e.Index] as FontFamilyItem;
                    fontItem.Draw(e);
                }
            }
            else
            {
                // looks like we don't have anything in the editbox, so just put out a blank
                Brush brush = (e.State & DrawItemState.Disabled) == DrawItemState.Disabled ? SystemBrushes.Control : SystemBrushes.Window;
                // The blank uses SystemBrushes.Control when the combo box is disabled and
                // SystemBrushes.Window otherwise, matching the normal look of an empty box in
                // either state.
                e.Graphics.FillRectangle(brush, e.Bounds);
            }
        }
        #endregion Combo Box Fill/Search/Draw

        /// <summary>
        /// Event-shaped overload: the element list is ignored, and RefreshDisplay is called only
        /// while the panel is visible.
        /// </summary>
        private void FillComboBoxes(List<AElement> pElements)
        {
            if (Visible)
            {
                RefreshDisplay();
            }
        }

        /// <summary>
        /// Applies one style change to the active annotation when no editor is open. It does
        /// nothing unless the annotation is an AnnotationMarkup. It calls Edit, then SetStyle and
        /// Rebuild, then tells the redline about the change so other tabs on the same document
        /// update.
        /// </summary>
        protected void UpdateAnnotationRichText(PDFRichText.RichTextStyleSetEnu pStyleEnu, object pStyle)
        {
            if (ActiveAnnotation is AnnotationMarkup)
            {
                AnnotationMarkup annMarkup = ActiveAnnotation as AnnotationMarkup;
                annMarkup.Edit();
                // Auto fit the rect when font size changes.
                if (PreferenceKeg.AutoSizeFreeText && annMarkup is AnnotationFreeText)
                {
                    switch (pStyleEnu)
                    {
                        case PDFRichText.RichTextStyleSetEnu.FontSize:
                            AnnotationFreeText annFreeText = annMarkup as AnnotationFreeText;
                            annFreeText.Autosize();
                            break;
                        default:
                            break;
                    }
                }

                annMarkup.RichText.SetStyle(pStyleEnu, pStyle);
                annMarkup.Rebuild();
                m_oRedline.UpdateForAnnotationRichTextForCrossTabChange(annMarkup.Doc);
                // m_bPreventFocusStealing lets callers apply a style without pulling keyboard
                // focus away from this panel into the document view.
                if (!m_bPreventFocusStealing)
                {
                    FocusDocumentView();
                }
            }
        }

        /// <summary>
        /// Returns null when nothing is selected or the selection is not a FontFamilyItem.
        /// Otherwise it looks up the face that matches the bold and italic flags of
        /// SelectedFontStyle. Note the argument order, italic first: Bold|Italic gives Lookup(true,
        /// true), and Bold alone gives Lookup(false, true).
        /// </summary>
        protected AFontItem SelectedFont
        {
            get
            {
                FontFamilyItem family = comboBoxFont.SelectedItem as FontFamilyItem;
                if (family == null)
                {
                    return null;
                }
                Standard14.FontStyleEnu style = SelectedFontStyle;
                bool bold = (style & Standard14.FontStyleEnu.Bold) == Standard14.FontStyleEnu.Bold;
                bool italic = (style & Standard14.FontStyleEnu.Italic) == Standard14.FontStyleEnu.Italic;
                AFontItem retVal = family.Lookup(italic, bold);
                return retVal;
            }
        }

        /// <summary>
        /// Here the default is no flags, so SelectedFont resolves to the regular face; derived
        /// panels can override this to report their bold and italic state.
        /// </summary>
        protected virtual Standard14.FontStyleEnu SelectedFontStyle
        {
            get
            {
                return 0;
            }
        }

        private void comboBoxFont_SelectedIndexChanged(object sender, EventArgs e)
        {
            // While m_bLoading is set, selection changes are not written back. This matters
            // because RefreshFont sets SelectedItem, which raises this event.
            if (m_bLoading)
            {
                return;
            }

            FontFamilyItem family = comboBoxFont.SelectedItem as FontFamilyItem;

            if (family == null)
            {
                return;
            }

            // Both separators are placeholders, not fonts. Incrementing SelectedIndex moves to the
            // next entry, which raises this handler again, and that second call applies the font.
            // For example, with 14 standard fonts the standard separator is at index 14, so the
            // selection moves to the first system font at 15.
            if (family == FontFamilyItem.SEPARATOR_ITEM_STANDARD || family == FontFamilyItem.SEPARATOR_ITEM_PDF)
            {
                // Select directly after the Separator
                comboBoxFont.SelectedIndex++;
                return;
            }

            AFontItem fontItem = SelectedFont;
            RichTextEditor editor = m_oRedline.DocumentManager.RichTextManager.ActiveEditor;
            if (editor != null)
            {
                // With an editor open, the font goes to the editor's selection through the
                // RichTextManager. FocusJump returns focus to the editor so the user can keep
                // typing.
                if (fontItem != null)
                {
                    m_oRedline.DocumentManager.RichTextManager.SetFont(fontItem);
                }

                editor.RichTextContainer.FocusJump();
            }
            else
            {
                // With no editor open, the change applies to the whole annotation through
                // UpdateAnnotationRichText.
                UpdateAnnotationRichText(PDFRichText.RichTextStyleSetEnu.Font, fontItem);
            }
        }

        private void comboBoxFontSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bLoading)
            {
                return;
            }

            // float.Parse uses the current culture and reads the combo box text, not the selected
            // item object.
            float fontSize = float.Parse(comboBoxFontSize.Text);
            // Same routing as the font handler: the editor selection if an editor is open,
            // otherwise the whole annotation. Values from this path are not clamped, unlike the
            // Return key path.
            RichTextEditor editor = m_oRedline.DocumentManager.RichTextManager.ActiveEditor;
            if (editor != null)
            {
                m_oRedline.DocumentManager.RichTextManager.SetFontSize(fontSize);
                editor.RichTextContainer.FocusJump();
            }
            else
            {
                UpdateAnnotationRichText(PDFRichText.RichTextStyleSetEnu.FontSize, fontSize);
            }
        }

        /// <summary>
        /// Event handler for keypress on the combox for FontSize
        /// </summary>
        private void comboBoxFontSize_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Passes the current text and the key event to the toolbar manager, which inspects the
            // keystroke.
            m_oRedline.ToolbarManager.TestPreviewState(comboBoxFontSize.Text, e);
        }

        /// <summary>
        /// Event handler for keyup on the combox for FontSize
        /// </summary>
        private void comboBoxFontSize_KeyUp(object sender, KeyEventArgs e)
        {

            // Only Return commits a typed size; every other key is ignored here.
            switch (e.KeyCode)
            {
                case Keys.Return:
                    float pFontSize;
                    // Text that is not a number is dropped without any change or message.
                    if (!float.TryParse(comboBoxFontSize.Text, out pFontSize))
                    {
                        break;
                    }
                    // The size is clamped before use: below 1 becomes 8, and above 144 becomes
                    // 144. For example, "0.5" gives 8, "200" gives 144, and "10.5" is kept.
                    if (pFontSize < 1.0f) pFontSize = 8.0f;
                    if (pFontSize > 144.0f) pFontSize = 144.0f;

                    // Routed like a list selection: the editor if one is active, otherwise the
                    // annotation.
                    RichTextEditor editor = m_oRedline.DocumentManager.RichTextManager.ActiveEditor;
                    if (editor != null)
                    {
                        m_oRedline.DocumentManager.RichTextManager.SetFontSize(pFontSize);
                        editor.RichTextContainer.FocusJump();
                    }
                    else
                    {
                        UpdateAnnotationRichText(PDFRichText.RichTextStyleSetEnu.FontSize, pFontSize);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the top of the font list from the fonts used in the current rich text, then
        /// selects the family that describes the editor selection or the annotation default. The
        /// rich text comes from the editor when one is open, otherwise from the annotation, so
        /// pAnnMarkup must be set when pRichTextEditor is null.
        /// </summary>
        protected void RefreshFont(RichTextEditor pRichTextEditor, AnnotationMarkup pAnnMarkup, RefreshEnabledStatusEnu pEnabledStatus)
        {
            PDFRichText richText = pRichTextEditor != null ? pRichTextEditor.RichText : pAnnMarkup.RichText;
            List<AFontItem> presentFontItems = richText.FontItems;
            List<FontFamilyItem> fontFamilies = m_oRedline.DocumentManager.GetCurrentFontFamilies(presentFontItems);
            // Everything above SEPARATOR_ITEM_PDF is the document family list added by an earlier
            // call. When the separator is absent, that list is empty.
            int preIndex = comboBoxFont.Items.IndexOf(FontFamilyItem.SEPARATOR_ITEM_PDF);
            if (preIndex < 0)
            {
                if (fontFamilies.Count > 0)
                {
                    // The PDF separator is only added when there are document families to put
                    // above it.
                    comboBoxFont.Items.Insert(0, FontFamilyItem.SEPARATOR_ITEM_PDF);
                }
            }
            else
            {
                for (int i = 0; i < preIndex; i++)
                {
                    // Removes the old document families one by one from the top. For example, [A,
                    // B, PDF separator, ...] has preIndex 2, so two removals leave the separator
                    // at index 0.
                    comboBoxFont.Items.RemoveAt(0);
                }
                if (fontFamilies.Count == 0)
                {
                    // With no document families now, the separator at index 0 is removed too, so
                    // the list starts directly with the Standard 14 fonts.
                    comboBoxFont.Items.RemoveAt(0);
                }
            }
            // Inserting at 0 in reverse order keeps the families in their original order. For [C,
            // D], D goes in first, then C, which gives [C, D, separator, ...].
            for (int i = fontFamilies.Count - 1; i >= 0; i--)
            {
                comboBoxFont.Items.Insert(0, fontFamilies[i]);
            }

            // The control is enabled only when the status is None; any other status disables it.
            comboBoxFont.Enabled = (pEnabledStatus == RefreshEnabledStatusEnu.None) ? true : false;
            if (pRichTextEditor != null)
            {
                bool foundFirst = false;
                FontFamilyItem family = null;
                object styleItem;

                // A font queued in the editor's style queue takes precedence over the fonts of the
                // existing text.
                if (pRichTextEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Font, out styleItem))
                {
                    AFontItem font = styleItem as AFontItem;
                    if (font != null)
                    {
                        // The family is looked up first among the document families. If none
                        // matches, the second FindFamily overload searches without that list.
                        family = m_oRedline.DocumentManager.FindFamily(fontFamilies, font);
                        if (family == null)
                        {
                            // This will return any FontItem that could not otherwise be found.
                            family = m_oRedline.DocumentManager.FindFamily(font);
                        }
                    }
                }
                else
                {
                    List<AElement> elements = pRichTextEditor.ActiveElements;
                    // For empty rich text, the Body element is added so its font still decides the
                    // selection.
                    if (pRichTextEditor.RichText.Count == 0)
                    {
                        // If we don't have any items, use the RichText Body.
                        elements.Add(pRichTextEditor.RichText.Body);
                    }
                    // The first element's family becomes the candidate. Any element with a
                    // different family sets the result to null and stops the loop, so mixed fonts
                    // show no selection.
                    foreach (AElement elem in elements)
                    {
                        AFontItem font = elem.FontItem;
                        FontFamilyItem fam = m_oRedline.DocumentManager.FindFamily(fontFamilies, font);
                        if (!foundFirst)
                        {
                            family = fam;
                            foundFirst = true;
                        }
                        else
                        {
                            if (fam != family) /* if any other family disagrees, break 'cause it's not set */
                            {
                                family = null;
                                break;
                            }
                        }
                    }
                }
                // A null family clears the selection. A changed selection raises
                // SelectedIndexChanged, which m_bLoading is expected to guard.
                comboBoxFont.SelectedItem = family;
                // Plain-text content keeps the font choice disabled even when the status would
                // allow it.
                if (!richText.SupportRichText)
                {
                    comboBoxFont.Enabled = false;
                }
            }
            else
            {
                // With no editor, the selection shows the family of the annotation's default font
                // item.
                AFontItem fontItem = pAnnMarkup.RichText.GetDefaultFontItem(true);
                FontFamilyItem pFontFamily = m_oRedline.DocumentManager.FindFamily(fontFamilies, fontItem);
                comboBoxFont.SelectedItem = pFontFamily;
            }
        }

        /// <summary>
        /// Shows the font size as text. Zero stands for "no single size", and the box shows blank
        /// for any value below 1.
        /// </summary>
        protected void RefreshFontSize(RichTextEditor pRichTextEditor, AnnotationMarkup pAnnMarkup, RefreshEnabledStatusEnu pRefreshEnabled)
        {
            bool found = false;
            float fontSize = 0;

            // Annotations that do not support FontSize get a disabled box showing 12.
            if ((pAnnMarkup.SupportedProperties & Annotation.AnnotationProperty.FontSize) == Annotation.AnnotationProperty.FontSize)
            {
                comboBoxFontSize.Enabled = (pRefreshEnabled == RefreshEnabledStatusEnu.None) ? true : false;

                if (pRichTextEditor != null)
                {
                    object fs;
                    if (pRichTextEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.FontSize, out fs))
                    {
                        // A size queued in the editor's style queue wins. The queued object is
                        // unboxed as float, so it must have been stored as a float.
                        fontSize = (float)fs;
                    }
                    else
                    {
                        List<AElement> elements = pRichTextEditor.ActiveElements;
                        // Sizes across the active elements are compared exactly. The first
                        // mismatch resets the size to 0 and stops the loop, and with no active
                        // elements the size also stays 0.
                        foreach (AElement elem in elements)
                        {
                            float elemFontSize = elem.FontSize;
                            if (!found)
                            {
                                fontSize = elemFontSize;
                                found = true;
                            }
                            else //if any other fontSizes disagree, break
                            {
                                if (elemFontSize != fontSize)
                                {
                                    fontSize = 0;
                                    break;
                                }
                            }
                        }
                    }
                    // Plain-text content disables the size box.
                    if (!pRichTextEditor.RichText.SupportRichText)
                    {
                        comboBoxFontSize.Enabled = false;
                    }
                }
                else
                {
                    fontSize = pAnnMarkup.RichText.DefaultFontSize;
                }
            }
            else
            {
                comboBoxFontSize.Enabled = false;
                fontSize = 12;
            }

            // Values below 1, including the 0 for mixed or missing sizes, leave the text empty.
            if (fontSize < 1)
            {
                comboBoxFontSize.Text = "";
            }
            else
            {
                // Whole sizes are shown without decimals and others with one decimal. For example,
                // 12 shows as "12" and 10.5 as "10.5".
                if (PDFUtil.CompareFloat(fontSize - (float)Math.Round(fontSize), 0.0f))
                {
                    comboBoxFontSize.Text = fontSize.ToString("0");
                }
                else
                {
                    comboBoxFontSize.Text = fontSize.ToString("0.0");
                }
            }
        }

        /// <summary>
        /// Sets the bold and italic toggle buttons from a style value with bit flags. The value
        /// comes from the style queue, the shared style of the active elements, or the annotation
        /// default. There is no SupportedProperties check here.
        /// </summary>
        protected void RefreshFontStyle(RichTextEditor pRichTextEditor, AnnotationMarkup pAnnMarkup, ToolStripButton pItalicButton, ToolStripButton pBoldButton, RefreshEnabledStatusEnu pRefreshEnabled)
        {
            Standard14.FontStyleEnu style = 0;

            pItalicButton.Enabled = pBoldButton.Enabled = (pRefreshEnabled == RefreshEnabledStatusEnu.None) ? true : false;

            if (pRichTextEditor != null)
            {
                object o;
                if (pRichTextEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.FontStyle, out o))
                {
                    style = (Standard14.FontStyleEnu)o;
                }
                else
                {
                    bool found = false;
                    List<AElement> elements = pRichTextEditor.ActiveElements;
                    foreach (AElement elem in elements)
                    {
                        // Elements are compared on the whole flag value, so Bold and Bold|Italic
                        // count as different. The style then drops to 0 and both buttons end up
                        // unchecked.
                        Standard14.FontStyleEnu s = elem.FontStyle;
                        if (!found)
                        {
                            style = s;
                            found = true;
                        }
                        else if (s != style) /* if any other styles disagree, break 'cause it's not set */
                        {
                            style = 0;
                            break;
                        }
                    }
                }
                // Plain-text content disables both buttons but still shows their checked state.
                if (!pRichTextEditor.RichText.SupportRichText)
                {
                    pItalicButton.Enabled = pBoldButton.Enabled = false;
                }
            }
            else
            {
                style = pAnnMarkup.RichText.DefaultFontStyle;
            }
            // Each button is tested on its own flag, so Bold|Italic checks both buttons.
            pBoldButton.Checked = (style & Standard14.FontStyleEnu.Bold) == Standard14.FontStyleEnu.Bold;
            pItalicButton.Checked = (style & Standard14.FontStyleEnu.Italic) == Standard14.FontStyleEnu.Italic;
        }

        /// <summary>
        /// Sets the text color button's background. Color.Transparent means unsupported, mixed, or
        /// no active elements.
        /// </summary>
        protected void RefreshTextColor(RichTextEditor pRichTextEditor, AnnotationMarkup pAnnMarkup, Button pTextColorButton, RefreshEnabledStatusEnu pRefreshEnabled)
        {
            Color color = Color.Transparent;

            if ((pAnnMarkup.SupportedProperties & Annotation.AnnotationProperty.TextColor) == Annotation.AnnotationProperty.TextColor)
            {
                pTextColorButton.Enabled = (pRefreshEnabled == RefreshEnabledStatusEnu.None) ? true : false;
                if (pRichTextEditor != null)
                {
                    object o;
                    if (pRichTextEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Color, out o))
                    {
                        // The style queue holds color as an ARGB int, so it is converted back
                        // through Color.FromArgb.
                        color = Color.FromArgb((int)o);
                    }
                    else
                    {
                        bool found = false;
                        List<AElement> elements = pRichTextEditor.ActiveElements;
                        foreach (AElement elem in elements)
                        {
                            // Colors are compared with Color equality. The first mismatch shows
                            // Transparent and stops the loop.
                            Color c = elem.Color;
                            if (!found)
                            {
                                color = c;
                                found = true;
                            }
                            else if (c != color) /* if any other colors disagree, break 'cause it's not set */
                            {
                                color = Color.Transparent;
                                break;
                            }
                        }
                    }
                    if (!pRichTextEditor.RichText.SupportRichText)
                    {
                        pTextColorButton.Enabled = false;
                    }
                }
                else
                {
                    // With no editor, the annotation's default text color is shown.
                    color = pAnnMarkup.RichText.DefaultColor;
                }
            }
            else
            {
                // When TextColor is unsupported, the button is disabled and keeps the Transparent
                // background.
                pTextColorButton.Enabled = false;
            }

            // BackColor is assigned on every path, so an earlier color never stays on the button.
            pTextColorButton.BackColor = color;
        }

        /// <summary>
        /// Sets the left, center and right buttons. Mixed alignment is tracked with a separate flag
        /// instead of a sentinel value, because 0 is already the initial enum value.
        /// </summary>
        protected void RefreshFontJustification(RichTextEditor pRichTextEditor, AnnotationMarkup pAnnMarkup, ToolStripButton pLeftButton, ToolStripButton pCenterButton, ToolStripButton pRightButton, RefreshEnabledStatusEnu pRefreshEnabled)
        {
            Annotation.JustificationEnu just = 0;
            bool disagreeOnJustification = false;

            pRightButton.Enabled = pCenterButton.Enabled = pLeftButton.Enabled = (pRefreshEnabled == RefreshEnabledStatusEnu.None) ? true : false;

            if (pRichTextEditor != null)
            {
                object o;
                if (pRichTextEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Justification, out o))
                {
                    just = (Annotation.JustificationEnu)o;
                }
                else
                {
                    bool found = false;
                    List<AElement> elements = pRichTextEditor.ActiveElements;
                    foreach (AElement elem in elements)
                    {
                        Annotation.JustificationEnu j = elem.Justification;
                        if (!found)
                        {
                            just = j;
                            found = true;
                        }
                        else if (j != just) /* if any other justification disagree, mark it */
                        {
                            // On a mismatch, just keeps the first element's value, but the flag
                            // overrides it below.
                            disagreeOnJustification = true;
                            break;
                        }
                    }
                }
                if (!pRichTextEditor.RichText.SupportRichText)
                {
                    pRightButton.Enabled = pCenterButton.Enabled = pLeftButton.Enabled = false;
                }
            }
            else
            {
                just = pAnnMarkup.RichText.DefaultJustification;
            }

            // Mixed alignment unchecks all three buttons. Otherwise exactly the matching button is
            // checked, and a value that matches none of the three leaves all three unchecked.
            if (disagreeOnJustification)
            {
                pLeftButton.Checked = false;
                pCenterButton.Checked = false;
                pRightButton.Checked = false;
            }
            else
            {
                pLeftButton.Checked = just == Annotation.JustificationEnu.JUSTIFY_LEFT;
                pCenterButton.Checked = just == Annotation.JustificationEnu.JUSTIFY_CENTER;
                pRightButton.Checked = just == Annotation.JustificationEnu.JUSTIFY_RIGHT;
            }
        }

        /// <summary>
        /// Shows the line height in a NumericUpDown. It starts at 1, falls back to 1 when
        /// LineHeight is unsupported, and uses 0 when the active elements disagree.
        /// </summary>
        protected void RefreshLineHeight(RichTextEditor pRichTextEditor, AnnotationMarkup pAnnMarkup, NumericUpDown pLineHeightUpDown, RefreshEnabledStatusEnu pRefreshEnabled)
        {
            bool found = false;
            float lineHeight = 1;

            if ((pAnnMarkup.SupportedProperties & Annotation.AnnotationProperty.LineHeight) == Annotation.AnnotationProperty.LineHeight)
            {
                pLineHeightUpDown.Enabled = (pRefreshEnabled == RefreshEnabledStatusEnu.None) ? true : false;

                if (pRichTextEditor != null)
                {
                    object lh;
                    if (pRichTextEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.LineHeight, out lh))
                    {
                        // A line height from the style queue is unboxed as float.
                        lineHeight = (float)lh;
                    }
                    else
                    {
                        List<AElement> elements = pRichTextEditor.ActiveElements;
                        foreach (AElement elem in elements)
                        {
                            float elemLineHeight = elem.LineHeight;
                            if (!found)
                            {
                                lineHeight = elemLineHeight;
                                found = true;
                            }
                            else if (!PDFUtil.CompareFloat(elemLineHeight, lineHeight)) /* if any other line heights disagree, break 'cause it's not set */
                            {
                                lineHeight = 0;
                                break;
                            }
                        }
                    }
                    if (!pRichTextEditor.RichText.SupportRichText)
                    {
                        pLineHeightUpDown.Enabled = false;
                    }
                }
                else
                {
                    lineHeight = pAnnMarkup.RichText.DefaultLineHeight;
                }
            }
            else
            {
                lineHeight = 1;
                pLineHeightUpDown.Enabled = false;
            }


            // Assigning a Value outside Minimum..Maximum throws ArgumentOutOfRangeException, so
            // out-of-range values clear the shown text instead. For example, a mixed result of 0
            // with a Minimum above 0 shows blank.
            if (lineHeight < Decimal.ToSingle(pLineHeightUpDown.Minimum) || lineHeight > Decimal.ToSingle(pLineHeightUpDown.Maximum))
            {
                pLineHeightUpDown.ResetText();
            }
            else
            {
                pLineHeightUpDown.Value = (Decimal)lineHeight;
            }
        }

        /// <summary>
        /// Sets the underline toggle. When the active elements disagree, the button shows
        /// Indeterminate rather than picking one value.
        /// </summary>
        protected void RefreshFontUnderline(RichTextEditor pRichTextEditor, AnnotationMarkup pAnnMarkup, ToolStripButton pUnderlineButton, RefreshEnabledStatusEnu pRefreshEnabled)
        {
            bool underline = false;
            bool disagreeOnUnderline = false;

            pUnderlineButton.Enabled = (pRefreshEnabled == RefreshEnabledStatusEnu.None) ? true : false;

            if (pRichTextEditor != null)
            {
                object o;
                if (pRichTextEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Underline, out o))
                {
                    // A queued underline value is unboxed as bool.
                    underline = (bool)o;
                }
                else
                {
                    bool found = false;
                    List<AElement> elements = pRichTextEditor.ActiveElements;
                    foreach (AElement elem in elements)
                    {
                        bool u = elem.Underline;
                        if (!found)
                        {
                            underline = u;
                            found = true;
                        }
                        else if (u != underline) /* if any other underline value differ, break and display as indeterminate */
                        {
                            disagreeOnUnderline = true;
                            break;
                        }
                    }
                }
                if (!pRichTextEditor.RichText.SupportRichText)
                {
                    pUnderlineButton.Enabled = false;
                }
            }
            else
            {
                underline = pAnnMarkup.RichText.DefaultUnderline;
            }

            if (disagreeOnUnderline)
            {
                // Indeterminate is only set for mixed selections. The Checked assignment below
                // resets CheckState on the next refresh, so this state does not persist.
                pUnderlineButton.CheckState = CheckState.Indeterminate;
            }
            else
            {
                pUnderlineButton.Checked = underline;
            }
        }

        /// <summary>
        /// Same pattern as underline, for strike-through: a queued value, then the shared
        /// LineThrough value of the active elements, then the annotation default. Disagreement
        /// shows Indeterminate.
        /// </summary>
        protected void RefreshFontStrikeThrough(RichTextEditor pRichTextEditor, AnnotationMarkup pAnnMarkup, ToolStripButton pStrikeThrough, RefreshEnabledStatusEnu pRefreshEnabled)
        {
            bool lineThrough = false;
            bool disagree = false;

            pStrikeThrough.Enabled = (pRefreshEnabled == RefreshEnabledStatusEnu.None) ? true : false;

            if (pRichTextEditor != null)
            {
                object o;
                if (pRichTextEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.StrikeThrough, out o))
                {
                    // A queued strike-through value is unboxed as bool.
                    lineThrough = (bool)o;
                }
                else
                {
                    bool found = false;
                    List<AElement> elements = pRichTextEditor.ActiveElements;
                    foreach (AElement elem in elements)
                    {
                        bool u = elem.LineThrough;
                        if (!found)
                        {
                            lineThrough = u;
                            found = true;
                        }
                        else if (u != lineThrough) /* if any other value differ, break and display as indeterminate */
                        {
                            disagree = true;
                            break;
                        }
                    }
                }
                // Plain-text content disables the strike-through button but still reflects its
                // state.
                if (!pRichTextEditor.RichText.SupportRichText)
                {
                    pStrikeThrough.Enabled = false;
                }
            }
            else
            {
                lineThrough = pAnnMarkup.RichText.DefaultStrikeThrough;
            }

            if (disagree)
            {
                pStrikeThrough.CheckState = CheckState.Indeterminate;
            }
            else
            {
                pStrikeThrough.Checked = lineThrough;
            }
        }

        /// <summary>
        /// Same pattern for subscript, reading each element's Subscript flag. It works
        /// independently of RefreshFontSuperscript, so the two buttons can both be checked if the
        /// data says so.
        /// </summary>
        protected void RefreshFontSubscript(RichTextEditor pRichTextEditor, AnnotationMarkup pAnnMarkup, ToolStripButton pSubscriptButton, RefreshEnabledStatusEnu pRefreshEnabled)
        {
            bool subscript = false;
            bool disagree = false;

            pSubscriptButton.Enabled = (pRefreshEnabled == RefreshEnabledStatusEnu.None) ? true : false;

            if (pRichTextEditor != null)
            {
                object o;
                if (pRichTextEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Subscript, out o))
                {
                    // A queued subscript value is unboxed as bool.
                    subscript = (bool)o;
                }
                else
                {
                    bool found = false;
                    List<AElement> elements = pRichTextEditor.ActiveElements;
                    foreach (AElement elem in elements)
                    {
                        bool u = elem.Subscript;
                        if (!found)
                        {
                            subscript = u;
                            found = true;
                        }
                        else if (u != subscript) /* if any other value differ, break and display as indeterminate */
                        {
                            disagree = true;
                            break;
                        }
                    }
                }
                if (!pRichTextEditor.RichText.SupportRichText)
                {
                    pSubscriptButton.Enabled = false;
                }
            }
            else
            {
                subscript = pAnnMarkup.RichText.DefaultSubscript;
            }

            if (disagree)
            {
                // Mixed subscript values across the active elements show Indeterminate.
                pSubscriptButton.CheckState = CheckState.Indeterminate;
            }
            else
            {
                pSubscriptButton.Checked = subscript;
            }
        }

        /// <summary>
        /// Same pattern for superscript, reading each element's Superscript flag. With no editor it
        /// falls back to the annotation's DefaultSuperscript.
        /// </summary>
        protected void RefreshFontSuperscript(RichTextEditor pRichTextEditor, AnnotationMarkup pAnnMarkup, ToolStripButton pSuperscriptButton, RefreshEnabledStatusEnu pRefreshEnabled)
        {
            bool superscript = false;
            bool disagree = false;

            pSuperscriptButton.Enabled = (pRefreshEnabled == RefreshEnabledStatusEnu.None) ? true : false;

            if (pRichTextEditor != null)
            {
                object o;
                if (pRichTextEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Superscript, out o))
                {
                    // A queued superscript value is unboxed as bool.
                    superscript = (bool)o;
                }
                else
                {
                    bool found = false;
                    List<AElement> elements = pRichTextEditor.ActiveElements;
                    foreach (AElement elem in elements)
                    {
                        bool u = elem.Superscript;
                        if (!found)
                        {
                            superscript = u;
                            found = true;
                        }
                        else if (u != superscript) /* if any other value differ, break and display as indeterminate */
                        {
                            disagree = true;
                            break;
                        }
                    }
                }
                if (!pRichTextEditor.RichText.SupportRichText)
                {
                    pSuperscriptButton.Enabled = false;
                }
            }
            else
            {
                superscript = pAnnMarkup.RichText.DefaultSuperscript;
            }

            if (disagree)
            {
                // Mixed superscript values show Indeterminate. A later refresh with agreeing
                // elements resets the state through Checked.
                pSuperscriptButton.CheckState = CheckState.Indeterminate;
            }
            else
            {
                pSuperscriptButton.Checked = superscript;
            }
        }



    }
}
