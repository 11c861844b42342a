/*
 * Extends the shared annotation property panel with font family and font size combo boxes, plus
 * protected Refresh helpers that derived panels call to load text styling into their own controls.
 * Edits take one of two routes: when Redline.Core.EditTextManager has an active RichTextEditor,
 * font changes go through the manager and focus jumps back to the editor; otherwise
 * UpdateAnnotationRichText writes the style straight into the active markup annotation and redraws
 * it. Each Refresh helper reads its value from the editor's pending style queue first, then from
 * the editor's active elements, and with no editor from the annotation's default rich text
 * settings. When active elements disagree, the helpers show a blank, cleared or indeterminate
 * state rather than picking one value. The font list is built once in SetupFont, and RefreshFont
 * then puts the document's own families above it on every refresh.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DradeZa.Annotations;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.Fonts.Cache.FontItem;
using Mirilix.Core.Graphics;
using Mirilix.Windows.Support.Annotations.ComboBoxItems;
using Mirilix.Framework;
using DradeZa;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Elements;
using Mirilix.Framework.Support.Annotations.RichText;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Windows.Tabs.PropertyPanels
{
    using Redline = Mirilix.Framework.Redline;
    using AnnotationPropertyPanel = Mirilix.Redline.DockTabs.PropertyPanels.AnnotationPropertyPanel;

    public partial class AnnotationBaseTextPropertyPanel : AnnotationPropertyPanel
    {
        #region Member Data

        /// <summary>
        /// True only while comboBoxFontSize_KeyUp is running, so a Leave event raised during that
        /// handler's SetFontSize call returns early instead of applying the size a second time.
        /// </summary>
        private bool _isOpen = false;

        #endregion

        #region Constructors

        /// <summary>
        /// InitializeComponent has to run first because SetupFont fills the combo boxes it creates.
        /// When Redline.Core is null the refresh subscription is skipped, and this panel then never
        /// reacts to EditTextManager refresh requests.
        /// </summary>
        public AnnotationBaseTextPropertyPanel()
        {
            InitializeComponent();

            SetupFont();

            if (Redline.Core != null)
            {
                Redline.Core.EditTextManager.RefreshRequested += RefreshTextFont;
            }
        }              

        #endregion

        #region Public Methods

        /// <summary>
        /// The font label and the font size label are appended after whatever the base panel adds,
        /// in the same font-then-size order that BuildRightControls uses for the two combo boxes.
        /// </summary>
        protected override void BuildLeftControls(List<System.Windows.Forms.Control> pLeftControls)
        {
            base.BuildLeftControls(pLeftControls);

            pLeftControls.Add(labelFont);
            pLeftControls.Add(labelFontSize);
        }

        /// <summary>
        /// Both combo boxes go after the base panel's right-hand controls, with font first and size
        /// second to match BuildLeftControls.
        /// </summary>
        protected override void BuildRightControls(List<System.Windows.Forms.Control> pRightControls)
        {
            base.BuildRightControls(pRightControls);

            pRightControls.Add(comboBoxFont);
            pRightControls.Add(comboBoxFontSize);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Sets up the font controls.
        /// </summary>
        private void SetupFont()
        {
            //Sets up the font size combobox
            comboBoxFontSize.Items.Clear();
            // Replaces the size list that the designer loaded from resources with
            // SUPPORTED_FONT_SIZES. The Clear call before it keeps the two lists from being shown
            // together.
            comboBoxFontSize.Items.AddRange(Mirilix.Framework.Constants.SUPPORTED_FONT_SIZES);

            //Sets up the font box
            comboBoxFont.Items.Clear();
            comboBoxFont.MaxDropDownItems = 16;
            // OwnerDrawFixed makes the combo box raise DrawItem for each entry, and the handler
            // subscribed below passes that work to each FontFamilyItem. Without that handler the
            // entries would be painted blank.
            comboBoxFont.DrawMode = DrawMode.OwnerDrawFixed;
            comboBoxFont.DrawItem += new DrawItemEventHandler(comboBoxFont_DrawItem);

            //We only load the application font families once since we share the same cache
            if (Revu.Application != null)
            {
                // The resulting order is the standard 14 families, then SEPARATOR_ITEM_STANDARD,
                // then the system families; RefreshFont later inserts document families and
                // SEPARATOR_ITEM_PDF above all of these. When Revu.Application is null the font
                // list stays empty.
                List<FontFamilyItem> standard14 = Revu.Application.AnnotationPropertyManager.FontFamiliesStandard14;
                List<FontFamilyItem> system = Revu.Application.AnnotationPropertyManager.FontFamiliesSystem;

                //Adds the standard 14 fonts to the font combobox items
                foreach (FontFamilyItem item in standard14)
                    comboBoxFont.Items.Add(item);

                comboBoxFont.Items.Add(FontFamilyItem.SEPARATOR_ITEM_STANDARD);

                //Adds the system fonts to the font combobox items
                foreach (FontFamilyItem item in system)
                    comboBoxFont.Items.Add(item);

                //Register the combobox with the font editor so we don't focus jump after it is done
                Redline.Core.EditTextManager.RegisterFocusStealer(comboBoxFont);
                Redline.Core.EditTextManager.RegisterFocusStealer(comboBoxFontSize);
            }
        }

        /// <summary>
        /// This function will allow us to draw items in the combo box
        /// </summary>
        /// <param name="pSender">The combo box</param>
        /// <param name="pEventArgs">The event arguments</param>
        private void comboBoxFont_DrawItem(object pSender, DrawItemEventArgs pEventArgs)
        {
            // Make sure our index is valid
            if (pEventArgs.Index > -1)
            {
                // The as-cast gives null for any entry that is not a FontFamilyItem, and such an
                // entry is left unpainted.
                FontFamilyItem fontItem = comboBoxFont.Items[pEventArgs.Index] as FontFamilyItem;

                if (fontItem != null)
                    fontItem.DrawItem(pEventArgs);
            }
            else
            {
                // An Index of -1 arrives when there is no item to draw, for example while nothing
                // is selected. The bounds are cleared with the Control colour when the box is
                // disabled and with the Window colour otherwise.
                Brush brush = (pEventArgs.State & DrawItemState.Disabled) == DrawItemState.Disabled ? System.Drawing.SystemBrushes.Control : System.Drawing.SystemBrushes.Window;
                pEventArgs.Graphics.FillRectangle(brush, pEventArgs.Bounds);
            }
        }

        /// <summary>
        /// Handles EditTextManager.RefreshRequested. A hidden panel skips RefreshDisplay, so it
        /// keeps its old values until it refreshes again.
        /// </summary>
        private void RefreshTextFont()
        {
            if (Visible)
                RefreshDisplay();
        }

        /// <summary>
        /// Applies one rich text style to the active annotation when no text editor is active. The
        /// order is Edit, optional free text autosizing, SetStyle, Rebuild, and then a view refresh
        /// of the annotation's document. It does nothing when the active annotation is not an
        /// AnnotationMarkup. pStyle is passed as a value that matches pStyleEnu: this panel's
        /// handlers pass an AFontItem for Font and a float for FontSize.
        /// </summary>
        protected void UpdateAnnotationRichText(PDFRichText.RichTextStyleSetEnu pStyleEnu, object pStyle)
        {
            // this will reconfigure the text
            AnnotationMarkup annMarkup = this.ActiveAnnotation as AnnotationMarkup;

            if (annMarkup != null)
            {
                // Edit comes before any change to the rich text, and Rebuild comes after SetStyle,
                // so the style change sits between the two calls.
                annMarkup.Edit();

                // code to check freetext for autosizing text and sizing box accordingly
                if (APreferences.Keg.AutoSizeFreeText && !annMarkup.IsGrouped && annMarkup is AnnotationFreeText && pStyleEnu == PDFRichText.RichTextStyleSetEnu.FontSize)
                {
                    // Autosizing is tried only for an ungrouped AnnotationFreeText, only for
                    // FontSize changes, and only while the AutoSizeFreeText preference is on. It
                    // runs before SetStyle applies the new size.
                    var freeTextAnn = annMarkup as AnnotationFreeText;

                    freeTextAnn.AutosizeTextBox();
                }

                annMarkup.RichText.SetStyle(pStyleEnu, pStyle);

                annMarkup.Rebuild();

                Redline.Core.DoViewRefresh(annMarkup.Document);

                if (!m_bPreventFocusStealing)
                {
                    FocusDocumentCanvas();
                }
            }
        }

        /// <summary>
        /// Returns the font item that is currently in the dropdown
        /// </summary>
        protected AFontItem SelectedFont
        {
            // Returns null when nothing is selected or when the selection is not a FontFamilyItem.
            // Otherwise it resolves the family to a concrete AFontItem using the bold and italic
            // bits of SelectedFontStyle. With the base style of None this becomes Lookup(false,
            // false).
            get
            {    
                FontFamilyItem selectedItem = comboBoxFont.SelectedItem as FontFamilyItem;

                if (selectedItem == null)
                    return null;

                Standard14.FontStyleEnu fontStyle = SelectedFontStyle;
                bool isItalic = (fontStyle & Standard14.FontStyleEnu.Italic) == Standard14.FontStyleEnu.Italic;
                bool isBold = (fontStyle & Standard14.FontStyleEnu.Bold) == Standard14.FontStyleEnu.Bold;
                AFontItem fontItem = selectedItem.Lookup(isItalic, isBold);

                return fontItem;
            }
        }

        /// <summary>
        /// Returns the font styling to be applied to the font
        /// Default case is no styling
        /// </summary>
        protected virtual Standard14.FontStyleEnu SelectedFontStyle
        {
            // Derived panels override this to supply bold and italic state. The base version
            // always returns None, so SelectedFont resolves to the plain face.
            get
            {  
                Standard14.FontStyleEnu newFontStyle = Standard14.FontStyleEnu.None;

                return newFontStyle;
            }
        }

        private void comboBoxFont_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Selection changes made while the inherited m_bLoading flag is set are ignored, so
            // nothing from them is written back to the annotation or the editor.
            if (m_bLoading)
                return;

            FontFamilyItem familyItem = comboBoxFont.SelectedItem as FontFamilyItem;

            if (familyItem == null)
                return;

            //Set the item to beyond the separators (if we are in a separator)
            if (familyItem == FontFamilyItem.SEPARATOR_ITEM_STANDARD || familyItem == FontFamilyItem.SEPARATOR_ITEM_PDF)
            {
                // Choosing a separator moves the selection to the entry right after it. Assigning
                // SelectedIndex raises SelectedIndexChanged again, and that second call applies
                // the real font. For example, if SEPARATOR_ITEM_PDF is at index 3, choosing it
                // selects index 4, which is the first standard 14 family when that list is not
                // empty.
                comboBoxFont.SelectedIndex = comboBoxFont.SelectedIndex + 1;
                return;
            }

            AFontItem fontItem = this.SelectedFont;

            // With an active RichTextEditor the font goes to EditTextManager and focus jumps back
            // to the editor's container; otherwise the annotation itself is restyled. A null
            // fontItem is not sent to the manager, but the focus jump still happens.
            RichTextEditor richTextEditor = Redline.Core.EditTextManager.ActiveEditor as RichTextEditor;

            if (richTextEditor != null)
            {
                if (fontItem != null)
                    Redline.Core.EditTextManager.SetFont(fontItem);

                richTextEditor.RichTextContainer.FocusJump();
            }
            else
            {
                UpdateAnnotationRichText(PDFRichText.RichTextStyleSetEnu.Font, fontItem);
            }    
        }

        private void comboBoxFontSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bLoading)
                return;

            // The size is parsed from the combo box Text, which holds the chosen entry after a
            // list selection. Unlike SetFontSize, this handler applies no range limit.
            float fontSize = float.Parse(comboBoxFontSize.Text);

            RichTextEditor richTextEditor = Redline.Core.EditTextManager.ActiveEditor as RichTextEditor;

            if (richTextEditor != null)
            {
                Redline.Core.EditTextManager.SetFontSize(fontSize);
                richTextEditor.RichTextContainer.FocusJump();
            }
            else
            {
                UpdateAnnotationRichText(PDFRichText.RichTextStyleSetEnu.FontSize, fontSize);
            }                      
        }

        private void comboBoxFontSize_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Keystrokes are only passed on here. Typed text takes effect when Enter is released
            // (KeyUp) or when the box loses focus (Leave), and both paths go through SetFontSize.
            Redline.Core.ProcessComboBoxNumberEntryKeyPress(comboBoxFontSize.Text, e);
        }

        private void comboBoxFontSize_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // The finally block resets _isOpen even if SetFontSize throws, and
                // comboBoxFontSize_Leave returns at once while the flag is set.
                _isOpen = true;

                switch (e.KeyCode)
                {
                    // Only Enter applies the typed size; every other key falls through and changes
                    // nothing.
                    case Keys.Enter:
                        SetFontSize();
                        break;

                    default:
                        break;
                }
            }
            finally
            {
                _isOpen = false;
            }
        }

        private void comboBoxFontSize_Leave(object sender, EventArgs e)
        {
            // A Leave that arrives while comboBoxFontSize_KeyUp is running is skipped, because
            // that handler is already applying the size.
            if (_isOpen)
                return;

            SetFontSize();
        }

        private void SetFontSize()
        {
            float fontSize;
            // Text that does not parse as a float is ignored, and no size is applied.
            if (!float.TryParse(comboBoxFontSize.Text, out fontSize))
                return;

            // Sizes below 1 become 8 and sizes above 144 are capped at 144. For example, typing
            // 0.5 applies 8, typing 200 applies 144, and 10.5 is applied unchanged. The combo box
            // text itself is not rewritten here.
            if (fontSize < 1)
                fontSize = 8;

            if (fontSize > 144)
                fontSize = 144;

            // This uses the same two routes as the list handlers: through EditTextManager with a
            // focus jump when an editor is active, otherwise to the annotation through
            // UpdateAnnotationRichText.
            RichTextEditor richTextEditor = Redline.Core.EditTextManager.ActiveEditor as RichTextEditor;

            if (richTextEditor != null)
            {
                Redline.Core.EditTextManager.SetFontSize(fontSize);
                richTextEditor.RichTextContainer.FocusJump();
            }
            else
            {
                UpdateAnnotationRichText(PDFRichText.RichTextStyleSetEnu.FontSize, fontSize);
            }
        }

        /// <summary>
        /// Refreshes the compbo box of font items. Updates the controls to show the annotation properties.
        /// </summary>
        protected void RefreshFont(RichTextEditor pRichTextEditor, AnnotationMarkup pAnnMarkup, RefreshEnabledStatusEnu pEnabledStatus)
        {
            // Document fonts are read from the editor's rich text when an editor is active,
            // otherwise from the annotation's. pAnnMarkup is only dereferenced when
            // pRichTextEditor is null.
            PDFRichText searchRichText = pRichTextEditor != null ? pRichTextEditor.RichText : pAnnMarkup.RichText;

            //Get the list of all font items in the rich text
            List<AFontItem> docFontItems = searchRichText.FontItems;
            
            //Convert each font item to the apploicaiton font item (basically get the familyname (without bold) and corresponding style)
            List<FontFamilyItem> docFontItemFamilies = Revu.Application.AnnotationPropertyManager.GetCurrentFontFamilies(docFontItems);
            // Document families sit at the top of the list and end with SEPARATOR_ITEM_PDF, above
            // the fixed list from SetupFont. The separator's index therefore equals the number of
            // document entries left by the previous refresh. With A, B and then the separator, the
            // index is 2, so the removal loop takes index 0 twice and leaves the separator first.
            int seperatorIdx = comboBoxFont.Items.IndexOf(FontFamilyItem.SEPARATOR_ITEM_PDF);
            
            // With no separator yet, one is inserted only when there are document families to
            // show. Otherwise the old document entries are removed, and the separator goes too
            // when the new list is empty, so an empty document list leaves only the SetupFont
            // items. The new families are then inserted at index 0 from last to first, so they
            // appear in their original order above the separator.
            if (seperatorIdx < 0)
            {
                //Add the document separator
                if (docFontItemFamilies.Count > 0)
                    comboBoxFont.Items.Insert(0, FontFamilyItem.SEPARATOR_ITEM_PDF);
            }
            else
            {
                //Remove the old document items
                for (int idx = 0; idx < seperatorIdx; ++idx)
                    comboBoxFont.Items.RemoveAt(0);

                //Remove the old separator that is no longer needed
                if (docFontItemFamilies.Count == 0)
                    comboBoxFont.Items.RemoveAt(0);
            }

            //Add the variable items to the combo box
            for (int idx = docFontItemFamilies.Count - 1; idx >= 0; --idx)
                comboBoxFont.Items.Insert(0, docFontItemFamilies[idx]);

            // The font box is enabled only when pEnabledStatus is None. The editor branch below
            // can disable it again when the rich text does not support rich text styling.
            comboBoxFont.Enabled = pEnabledStatus == RefreshEnabledStatusEnu.None;

            //Handle the richtext case and the regular getting of the current font family in the combo box
            if (pRichTextEditor != null)
            {
                // In the editor case the family comes first from the pending style queue.
                // Otherwise it is the family shared by all active elements, and it is null when
                // two elements differ, which clears the selection. For example, elements in
                // families F, F and G give null, while F, F gives F.
                bool active = false;
                FontFamilyItem selectedFontFamily = null;

                object val;

                if (pRichTextEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Font, out val))
                {
                    AFontItem fontItem = val as AFontItem;

                    if (fontItem != null)
                    {
                        // A queued font is looked up among the document families first and then
                        // among all application families.
                        selectedFontFamily = Revu.Application.AnnotationPropertyManager.FindFamily(docFontItemFamilies, fontItem);

                        if (selectedFontFamily == null)
                            selectedFontFamily = Revu.Application.AnnotationPropertyManager.FindFamily(fontItem);
                    }
                }
                else
                {
                    // Empty rich text has no elements to inspect, so the body element is added to
                    // the list and its font decides the selection.
                    List<AElement> activeElements = pRichTextEditor.ActiveElements;

                    //This is the default case
                    if (pRichTextEditor.RichText.Count == 0)
                        activeElements.Add(pRichTextEditor.RichText.Body);

                    foreach (AElement element in activeElements)
                    {

                        AFontItem elementFontItem = element.FontItem;
                        FontFamilyItem itemFamily = Revu.Application.AnnotationPropertyManager.FindFamily(docFontItemFamilies, elementFontItem);

                        if (!active)
                        {
                            selectedFontFamily = itemFamily;
                            active = true;
                        }
                        else if (itemFamily != selectedFontFamily)
                        {
                            selectedFontFamily = null;
                            break;
                        }
                    }
                }
                
                // Assigning null leaves the font box with no selection, which is how mixed fonts
                // are shown.
                comboBoxFont.SelectedItem = selectedFontFamily;

                //Disable new font selection in this case
                if (pRichTextEditor.RichText.SupportRichText == false)
                {
                    comboBoxFont.Enabled = false;
                }
            }
            else
            {
                // Without an editor, the annotation's default font decides the selection, and it
                // is looked up only among the document families.
                AFontItem fontItem = pAnnMarkup.RichText.GetDefaultFontItem(true);
                FontFamilyItem fontFamily = Revu.Application.AnnotationPropertyManager.FindFamily(docFontItemFamilies, fontItem);

                comboBoxFont.SelectedItem = fontFamily;
            }            
        }

        /// <summary>
        /// Refreshes the combo box of font sizes. Updates the controls to show the annotation properties.
        /// </summary>
        protected void RefreshFontSize(RichTextEditor pRichTextEditor, AnnotationMarkup pAnnMarkup, RefreshEnabledStatusEnu pRefreshEnabled)
        {
            // Overload for panels that have no autosize check box. It passes null, so every check
            // box update is skipped.
            RefreshFontSize(pRichTextEditor, pAnnMarkup, null, pRefreshEnabled);
        }

        /// <summary>
        /// Refreshes the combo box of font sizes. Updates the controls to show the annotation properties.
        /// </summary>
        protected void RefreshFontSize(RichTextEditor pRichTextEditor, AnnotationMarkup pAnnMarkup, CheckBox pCheckBoxAutoSize, RefreshEnabledStatusEnu pRefreshEnabled)
        {
            bool active = false;
            // A selectedFontSize of 0 means there is no single size to show. Any value below 1
            // ends up as empty text at the end of the method.
            float selectedFontSize = 0;

            var autoSize = false;

            // Check if freetext and ask for autosize
            if (pAnnMarkup.SupportedProperties.HasFlag(AnnotationPropertyEnu.AutoFontSize))
            {
                if (pCheckBoxAutoSize != null)
                {
                    // The autosize check box is usable only for annotations that report
                    // AutoFontSize, with a status of None and no active editor; for other
                    // annotations it is disabled.
                    pCheckBoxAutoSize.Enabled = pRefreshEnabled == RefreshEnabledStatusEnu.None && pRichTextEditor == null;  
                }

                var freeText = pAnnMarkup as AnnotationFreeText;
                // An annotation that reports AutoFontSize is read as an AnnotationFreeText, and
                // autoSize takes that annotation's AutosizeText flag.
                autoSize = (freeText).AutosizeText;
            }

            else if (pCheckBoxAutoSize != null)
            {
                pCheckBoxAutoSize.Enabled = false;
            }

            if ((pAnnMarkup.SupportedProperties & AnnotationPropertyEnu.FontSize) == AnnotationPropertyEnu.FontSize)
            {   
                // While autosize is on, the size box is disabled. With no editor, its text is also
                // blanked through a size of 0.
                comboBoxFontSize.Enabled = pRefreshEnabled == 0 && !autoSize;

                if (pRichTextEditor != null)
                {
                    object val;

                    if (pRichTextEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.FontSize, out val))
                    {
                        // A queued size is taken as it is. Otherwise every active element must
                        // share one size, and any difference resets the value to 0. For example,
                        // sizes 12, 12, 14 give 0 and an empty box, and 12, 12 gives 12. With no
                        // active elements the value stays 0.
                        selectedFontSize = (float)val;
                    }
                    else
                    {
                        IList<AElement> activeElements = pRichTextEditor.ActiveElements;

                        foreach (AElement element in activeElements)
                        {
                            float fontSize = element.FontSize;

                            if (!active)
                            {
                                selectedFontSize = fontSize;
                                active = true;
                            }
                            else if (fontSize != selectedFontSize)
                            {
                                selectedFontSize = 0;
                                break;
                            }
                        }
                    }

                    //Disable new font selection in this case
                    if (pRichTextEditor.RichText.SupportRichText == false)
                    {
                        comboBoxFontSize.Enabled = false;
                    }
                }
                else
                {
                    if (autoSize)
                    {
                        selectedFontSize = 0;
                    }
                    else
                    {
                        selectedFontSize = pAnnMarkup.RichText.DefaultFontSize;
                    }
                }

                if (pCheckBoxAutoSize != null)
                {
                    pCheckBoxAutoSize.Checked = autoSize; 
                }
            } 

            else
            {
                if (pCheckBoxAutoSize != null)
                {
                    pCheckBoxAutoSize.Checked = false;
                }
                comboBoxFontSize.Enabled = false;
                // When FontSize is not supported, the box is disabled and shows a fixed 12 while
                // the autosize check box is cleared.
                selectedFontSize = 12;
            }

            // Sizes under 1, including the 0 used for mixed sizes or autosize, leave the text
            // empty. Whole values are shown without decimals and other values with one: 12.0 shows
            // as 12, and 10.5 shows as 10.5.
            if (selectedFontSize < 1)
                comboBoxFontSize.Text = "";
            else
            {
                string newText;
                // A value counts as whole when BBMath.IsZero accepts its difference from the
                // rounded value.
                if (BBMath.IsZero(selectedFontSize - (float)Math.Round(selectedFontSize)))
                    newText = selectedFontSize.ToString("0");    //Don't show decimals
                else
                    newText = selectedFontSize.ToString("0.0");      //Show 1 decimal at most

                comboBoxFontSize.Text = newText;
            }
        }

        /// <summary>
        /// Both buttons share one enabled state. The style comes from the style queue, else from
        /// the style shared by the active elements, else, with no editor, from the annotation's
        /// default. Mixed element styles reset to the enum's default value, and that default is
        /// also kept when there are no active elements.
        /// </summary>
        protected void RefreshFontStyle(RichTextEditor pRichTextEditor, AnnotationMarkup pAnnMarkup, ToolStripButton pItalicButton, ToolStripButton pBoldButton, RefreshEnabledStatusEnu pRefreshEnabled)
        {  
            //Current ann values for font
            Standard14.FontStyleEnu fontStyle = new Standard14.FontStyleEnu();

            pItalicButton.Enabled = pBoldButton.Enabled = pRefreshEnabled == RefreshEnabledStatusEnu.None;

            if (pRichTextEditor != null)
            {
                object val;

                if (pRichTextEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.FontStyle, out val))
                {
                    fontStyle = (Standard14.FontStyleEnu)val;
                }
                else
                {
                    bool selected = false;
                    IList<AElement> activeElements = pRichTextEditor.ActiveElements;

                    foreach (AElement element in activeElements)
                    {
                        Standard14.FontStyleEnu eFontStyle = element.FontStyle;

                        if (!selected)
                        {
                            fontStyle = eFontStyle;
                            selected = true;
                        }
                        else if (eFontStyle != fontStyle)
                        {
                            fontStyle = new Standard14.FontStyleEnu();
                            break;
                        }
                    }
                }

                //Disable new italic and bold selection in this case
                if (pRichTextEditor.RichText.SupportRichText == false)
                {
                    pItalicButton.Enabled = pBoldButton.Enabled = false;
                }
            }
            else
            {
                fontStyle = pAnnMarkup.RichText.DefaultFontStyle;
            }

            // Bold and italic are read as separate flags of the same style value, so a bold italic
            // style checks both buttons.
            pBoldButton.Checked = (fontStyle & Standard14.FontStyleEnu.Bold) == Standard14.FontStyleEnu.Bold;
            pItalicButton.Checked = (fontStyle & Standard14.FontStyleEnu.Italic) == Standard14.FontStyleEnu.Italic;            
        }

        /// <summary>
        /// The button shows the text colour through its BackColor. BBColor.Transparent marks that
        /// there is no single colour: it is used when the annotation lacks ColorFont, when the
        /// active elements disagree, or when there are no active elements.
        /// </summary>
        protected void RefreshTextColor(RichTextEditor pRichTextEditor, AnnotationMarkup pAnnMarkup, Button pTextColorButton, RefreshEnabledStatusEnu pRefreshEnabled)
        {   
            //Current ann values for font
            BBColor fontColor = BBColor.Transparent;

            if ((pAnnMarkup.SupportedProperties & AnnotationPropertyEnu.ColorFont) == AnnotationPropertyEnu.ColorFont)
            {    
                pTextColorButton.Enabled = pRefreshEnabled == RefreshEnabledStatusEnu.None;

                if (pRichTextEditor != null)
                {
                    //See if it's in the style queue
                    object val;

                    if (pRichTextEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.TextColor, out val))
                    {
                        // Queued colours are held as an Int32 ARGB value and turned back into a
                        // colour with FromArgb.
                        fontColor = BBColor.FromArgb((Int32)val);
                    }
                    else
                    {
                        bool selected = false;
                        IList<AElement> activeElements = pRichTextEditor.ActiveElements;
                        
                        foreach (AElement element in activeElements)
                        {
                            BBColor elementFontColor = element.Color;

                            if (!selected)
                            {
                                fontColor = elementFontColor;
                                selected = true;
                            }
                            else if (elementFontColor != fontColor)
                            {
                                fontColor = BBColor.Transparent;
                                break;
                            }
                        }
                    }

                    //Disable new fontcolor selection in this case
                    if (pRichTextEditor.RichText.SupportRichText == false)
                    {
                        pTextColorButton.Enabled = false;
                    }
                }
                else
                {
                    fontColor = pAnnMarkup.RichText.DefaultColor;
                }
            }
            else
            {
                pTextColorButton.Enabled = false;
            }

            pTextColorButton.BackColor = fontColor.ToGDIColor();
        }

        /// <summary>
        /// A mixed justification is tracked by a separate flag rather than a reserved enum value,
        /// and a mixed result unchecks all three buttons. With no active elements, Left stays
        /// checked.
        /// </summary>
        protected void RefreshFontJustification(RichTextEditor pRichTextEditor, AnnotationMarkup pAnnMarkup, ToolStripButton pLeftButton, ToolStripButton pCenterButton, ToolStripButton pRightButton, RefreshEnabledStatusEnu pRefreshEnabled)
        {
            HorizontalAlignmentEnum justification = HorizontalAlignmentEnum.Left;
            bool multipleJustifications = false;

            pRightButton.Enabled = pCenterButton.Enabled = pLeftButton.Enabled = pRefreshEnabled == RefreshEnabledStatusEnu.None;

            if (pRichTextEditor != null)
            {   
                object val;

                if (pRichTextEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Justification, out val))
                {
                    justification = (HorizontalAlignmentEnum)val;
                }
                else
                {
                    bool selected = false;
                    IList<AElement> activeElements = pRichTextEditor.ActiveElements;

                    foreach (AElement element in activeElements)
                    {
                        HorizontalAlignmentEnum eJustification = element.Justification;

                        if (!selected)
                        {
                            justification = eJustification;
                            selected = true;
                        }
                        else if (eJustification != justification)
                        {
                            multipleJustifications = true;
                            break;
                        }
                    }
                }

                //Disable new justification selection in this case
                if (pRichTextEditor.RichText.SupportRichText == false)
                {
                    pRightButton.Enabled = pCenterButton.Enabled = pLeftButton.Enabled = false;
                }
            }
            else
            {
                // Without an editor, the annotation's default justification decides which single
                // button is checked.
                justification = pAnnMarkup.RichText.DefaultJustification;
            }

            if (multipleJustifications)
            {
                pLeftButton.Checked = false;
                pCenterButton.Checked = false;
                pRightButton.Checked = false;
            }
            else
            {
                //Set value
                pLeftButton.Checked = justification == HorizontalAlignmentEnum.Left;
                pCenterButton.Checked = justification == HorizontalAlignmentEnum.Center;
                pRightButton.Checked = justification == HorizontalAlignmentEnum.Right;
            }
        }

        /// <summary>
        /// Refreshes the toolstrip buttons for vertical justification. Updates the controls to show the annotation properties.
        /// </summary>
        protected void RefreshFontVJustification(RichTextEditor pRichTextEditor, AnnotationMarkup pAnnMarkup, ToolStripButton pTopButton, ToolStripButton pMiddleButton, ToolStripButton pBottomButton, RefreshEnabledStatusEnu pRefreshEnabled)
        {             
            bool supportRTVJustification = pAnnMarkup.SupportedProperties.HasFlag(AnnotationPropertyEnu.FontVAlignment);
            // The three buttons are enabled only when the status is None, no editor is active and
            // the annotation supports FontVAlignment.
            bool antiEnabled = pRefreshEnabled != RefreshEnabledStatusEnu.None || pRichTextEditor != null ? false : supportRTVJustification;

            pTopButton.Enabled = pMiddleButton.Enabled = pBottomButton.Enabled = antiEnabled;

            if (supportRTVJustification)
            {
                // The checked state always comes from the annotation body's VJustification, even
                // while an editor is active, because there is no editor branch here.
                VerticalAlignmentEnum justification =  pAnnMarkup.RichText.Body.VJustification;

                pTopButton.Checked = justification == VerticalAlignmentEnum.Top;
                pMiddleButton.Checked = justification == VerticalAlignmentEnum.Middle;
                pBottomButton.Checked = justification == VerticalAlignmentEnum.Bottom;
            }
            else
            {
                pTopButton.Checked = false;
                pMiddleButton.Checked = false;
                pBottomButton.Checked = false;
            }
        }

        protected void RefreshLineHeight(RichTextEditor pRichTextEditor, AnnotationMarkup pAnnMarkup, NumericUpDown pLineHeightUpDown, RefreshEnabledStatusEnu pRefreshEnabled)
        {
            bool selectedLine = false;
            // Line height starts at 1. In the editor case, active elements that differ reset it to
            // 0, and the comparison uses BBMath.Equals rather than ==.
            float lineHeight = 1;

            if ((pAnnMarkup.SupportedProperties & AnnotationPropertyEnu.LineHeight) == AnnotationPropertyEnu.LineHeight)
            {    
                pLineHeightUpDown.Enabled = pRefreshEnabled == RefreshEnabledStatusEnu.None;

                if (pRichTextEditor != null)
                {
                    //See if it's in the style queue
                    object val;

                    if (pRichTextEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.LineHeight, out val))
                    {
                        lineHeight = (float)val;
                    }
                    else
                    {
                        IList<AElement> activeElements = pRichTextEditor.ActiveElements;

                        foreach (AElement element in activeElements)
                        {
                            float aLineHeight = element.LineHeight;

                            if (!selectedLine)
                            {
                                lineHeight = aLineHeight;
                                selectedLine = true;
                            }
                            else if (!BBMath.Equals(aLineHeight, lineHeight))
                            {
                                lineHeight = 0;
                                break;
                            }
                        }
                    }

                    //Disable new lineheight selection in this case
                    if (pRichTextEditor.RichText.SupportRichText == false)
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

            // Values outside the control's Minimum to Maximum range blank it with ResetText
            // instead of setting Value, which would throw for an out-of-range number. A mixed
            // result of 0 is therefore blanked whenever Minimum is above 0.
            if (lineHeight < Decimal.ToSingle(pLineHeightUpDown.Minimum) || lineHeight > Decimal.ToSingle(pLineHeightUpDown.Maximum))
                pLineHeightUpDown.ResetText();
            else
                pLineHeightUpDown.Value = (decimal)lineHeight;
        }

        /// <summary>
        /// Two active elements that differ leave the button Indeterminate. Otherwise Checked
        /// follows the queued value, the shared element value, or, with no editor, the annotation
        /// default. With no active elements the button stays unchecked.
        /// </summary>
        protected void RefreshFontUnderline(RichTextEditor pRichTextEditor, AnnotationMarkup pAnnMarkup, ToolStripButton pUnderlineButton, RefreshEnabledStatusEnu pRefreshEnabled)
        {
            bool underLine = false;
            bool multipleUnderlines = false;

            pUnderlineButton.Enabled = pRefreshEnabled == RefreshEnabledStatusEnu.None;

            //Get value
            if (pRichTextEditor != null)
            {
                object val;

                if (pRichTextEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Underline, out val))
                {
                    underLine = (bool)val;
                }
                else
                {
                    bool selected = false;
                    IList<AElement> activeElements = pRichTextEditor.ActiveElements;

                    foreach (AElement element in activeElements)
                    {
                        bool eUnderline = element.Underline;

                        if (!selected)
                        {
                            underLine = eUnderline;
                            selected = true;
                        }
                        else if (eUnderline != underLine)
                        {
                            multipleUnderlines = true;
                            break;
                        }
                    }
                }

                //Disable new underline selection in this case
                if (pRichTextEditor.RichText.SupportRichText == false)
                {
                    pUnderlineButton.Enabled = false;
                }
            }
            else
            {
                underLine = pAnnMarkup.RichText.DefaultUnderline;
            }

            if (multipleUnderlines)
            {
                // Indeterminate is used only when at least two active elements disagree. A later
                // refresh that sets Checked replaces it.
                pUnderlineButton.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            }
            else
            {
                //Set value
                pUnderlineButton.Checked = underLine;
            }
        }

        /// <summary>
        /// This follows the same steps as RefreshFontUnderline but reads each element's LineThrough
        /// and the StrikeThrough style queue entry. Mixed values make the button Indeterminate.
        /// </summary>
        protected void RefreshFontStrikeThrough(RichTextEditor pRichTextEditor, AnnotationMarkup pAnnMarkup, ToolStripButton pStrikeThrough, RefreshEnabledStatusEnu pRefreshEnabled)
        {
            bool strikeThrough = false;
            bool multipleStrikeThroughs = false;
            
            pStrikeThrough.Enabled = pRefreshEnabled == RefreshEnabledStatusEnu.None;

            //Get value
            if (pRichTextEditor != null)
            {
                object val;

                if (pRichTextEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.StrikeThrough, out val))
                {
                    // The queued value is cast straight to bool, so the StrikeThrough entry is
                    // taken to hold a bool.
                    strikeThrough = (bool)val;
                }
                else
                {
                    bool selected = false;
                    IList<AElement> activeElements = pRichTextEditor.ActiveElements;

                    foreach (AElement element in activeElements)
                    {
                        bool eLineThrough = element.LineThrough;

                        if (!selected)
                        {
                            strikeThrough = eLineThrough;
                            selected = true;
                        }
                        else if (eLineThrough != strikeThrough)
                        {
                            multipleStrikeThroughs = true;
                            break;
                        }
                    }
                }

                //Disable new lineThrough setting in this case
                if (pRichTextEditor.RichText.SupportRichText == false)
                {
                    pStrikeThrough.Enabled = false;
                }
            }
            else
            {
                strikeThrough = pAnnMarkup.RichText.DefaultStrikeThrough;
            }

            if (multipleStrikeThroughs)
            {
                pStrikeThrough.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            }
            else
            {
                pStrikeThrough.Checked = strikeThrough;
            }
        }

        /// <summary>
        /// This follows the same steps as RefreshFontUnderline for subscript. Differing active
        /// elements give Indeterminate, and with no editor the annotation's DefaultSubscript
        /// decides the state.
        /// </summary>
        protected void RefreshFontSubscript(RichTextEditor pRichTextEditor, AnnotationMarkup pAnnMarkup, ToolStripButton pSubscriptButton, RefreshEnabledStatusEnu pRefreshEnabled)
        {
            bool subscript = false;
            bool multipleSubscripts = false;
            
            pSubscriptButton.Enabled = pRefreshEnabled == RefreshEnabledStatusEnu.None;

            //Get value
            if (pRichTextEditor != null)
            {
                object val;

                if (pRichTextEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Subscript, out val))
                {
                    subscript = (bool)val;
                }
                else
                {
                    bool selected = false;
                    IList<AElement> activeElements = pRichTextEditor.ActiveElements;

                    foreach (AElement element in activeElements)
                    {
                        bool eSubscript = element.Subscript;

                        if (!selected)
                        {
                            subscript = eSubscript;
                            selected = true;
                        }
                        else if (eSubscript != subscript)
                        {
                            multipleSubscripts = true;
                            break;
                        }
                    }
                }

                //Disable new subscript setting in this case
                if (pRichTextEditor.RichText.SupportRichText == false)
                {
                    pSubscriptButton.Enabled = false;
                }
            }
            else
            {
                subscript = pAnnMarkup.RichText.DefaultSubscript;
            }

            if (multipleSubscripts)
            {
                pSubscriptButton.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            }
            else
            {
                pSubscriptButton.Checked = subscript;
            }
        }

        /// <summary>
        /// This follows the same steps as RefreshFontUnderline for superscript. It is independent
        /// of RefreshFontSubscript, so both buttons can appear checked if both flags are set.
        /// </summary>
        protected void RefreshFontSuperscript(RichTextEditor pRichTextEditor, AnnotationMarkup pAnnMarkup, ToolStripButton pSuperscriptButton, RefreshEnabledStatusEnu pRefreshEnabled)
        {
            bool superscript = false;
            bool multipleSuperscripts = false;
            
            pSuperscriptButton.Enabled = pRefreshEnabled == RefreshEnabledStatusEnu.None;

            //Get value
            if (pRichTextEditor != null)
            {
                object val;

                if (pRichTextEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Superscript, out val))
                {
                    superscript = (bool)val;
                }
                else
                {
                    bool selected = false;
                    IList<AElement> activeElements = pRichTextEditor.ActiveElements;

                    foreach (AElement element in activeElements)
                    {
                        bool eSuperscript = element.Superscript;

                        if (!selected)
                        {
                            superscript = eSuperscript;
                            selected = true;
                        }
                        else if (eSuperscript != superscript)
                        {
                            multipleSuperscripts = true;
                            break;
                        }
                    }
                }

                //Disable new superscript setting in this case
                if (pRichTextEditor.RichText.SupportRichText == false)
                {
                    pSuperscriptButton.Enabled = false;
                }
            }
            else
            {
                superscript = pAnnMarkup.RichText.DefaultSuperscript;
            }

            if (multipleSuperscripts)
            {
                pSuperscriptButton.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            }
            else
            {
                // This branch also handles an empty active element list, which leaves superscript
                // false and the button unchecked.
                pSuperscriptButton.Checked = superscript;
            }
        }

        #endregion

    } //End of class
} //End of namespace
