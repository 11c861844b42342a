/*
 * A font family drop-down for annotation text. Its list mirrors the application's FontDisplayList
 * and is rebuilt whenever that collection changes. RefreshFont puts the font families found in the
 * current rich text at the top, above the PDF separator, and selects the family of the edited text
 * or annotation. Choosing an entry skips separators and then either raises SelectedFontChanged, if
 * anything subscribes, or applies the font to the active rich-text editor or the annotation.
 * Selection changes are ignored while the panel loads or the list is being rebuilt.
 */
using Mirilix.Core.Entitlement;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa.Annotations;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.RichText;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.Annotations.ComboBoxItems;
using Mirilix.Framework.Support.Annotations.RichText;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.Utilities.DropDown;

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.PropertyPanels.UserControls
{
    using Redline = Mirilix.Framework.Redline;
    using PDF = DradeZa;
    using AnnotationPropertyPanel = Mirilix.Redline.DockTabs.PropertyPanels.AnnotationPropertyPanel;

    public class AnnotationFontDropDown : BBDropDown
    {
        /// <summary>
        /// True only while the list is rebuilt, so the clearing and re-selection done there do not
        /// apply a font.
        /// </summary>
        private bool _reloading = false;

        public AnnotationFontPropertyControls FontControls { get; set; }
        public IAnnotationPropertyPanel PropertyPanel { get; set; }
        public IEditTextManager EditTextManager { get; set; }
        public IEntitlementService EntitlementService { get; set; }

        private bool IsLoading
        {
            get => PropertyPanel.IsLoading || _reloading;
        }

        public AnnotationFontDropDown()
        {
            Items.Clear();
            MaxDropDownItems = 16;
            DrawMode = DrawMode.OwnerDrawFixed;
            DropDownItemRenderer = new Support.Renderers.FontFamilyRenderer();
            SelectedIndexChanged += OnSelectedIndexChanged;

            // Without an application object the list stays empty and nothing is subscribed;
            // Dispose checks the same condition before it unsubscribes.
            if (Revu.Application != null)
            {
                Revu.Application.AnnotationPropertyManager.FontDisplayList.CollectionChanged += FontDisplayList_CollectionChanged;
                foreach (var item in Revu.Application.AnnotationPropertyManager.FontDisplayList)
                    Items.Add(item);

                Redline.Core.EditTextManager.RegisterFocusStealer(this);
            }
        }

        /// <summary>
        /// Unsubscribes from the application-wide list, whose event would otherwise keep a
        /// reference to this control after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && Revu.Application != null)
            {
                Revu.Application.AnnotationPropertyManager.FontDisplayList.CollectionChanged -= FontDisplayList_CollectionChanged;
            }
            base.Dispose(disposing);
        }

        private void FontDisplayList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                _reloading = true;
                // The selection is restored by family name, since the rebuilt list may hold
                // different item objects. If nothing was selected, name is null and nothing is
                // reselected. The rebuild also drops any PDF families that RefreshFont added until
                // RefreshFont runs again.
                string name = (SelectedItem as FontFamilyItem)?.FamilyName;
                FontFamilyItem newSelect = null;

                Items.Clear();
                foreach (var item in Revu.Application.AnnotationPropertyManager.FontDisplayList)
                {
                    if (item.FamilyName.Equals(name))
                        newSelect = item;
                    Items.Add(item);
                }
                if (newSelect != null)
                    SelectedItem = newSelect;
            }
            finally
            {
                _reloading = false;
            }
        }

        private void OnSelectedIndexChanged(object sender, EventArgs eventArgs)
        {
            if (IsLoading) return;

            if (!(SelectedItem is FontFamilyItem activeSelection)) return;

            // Separators cannot be chosen. The selection moves to the next entry, which raises
            // SelectedIndexChanged again for that entry.
            if (activeSelection == FontFamilyItem.SEPARATOR_ITEM_STANDARD || activeSelection == FontFamilyItem.SEPARATOR_ITEM_PDF)
            {
                SelectedIndex = SelectedIndex + 1;
                return;
            }

            DoSelectedFontChanged();
        }

        public event System.Action SelectedFontChanged;

        private void DoSelectedFontChanged()
        {
            // A subscriber takes over completely; the built-in handling below runs only when
            // nothing subscribes.
            if (SelectedFontChanged != null)
            {
                SelectedFontChanged();
            }
            else
            {
                AFontItem activeItem = FontControls.SelectedFont;

                // While a rich-text editor is active, the font goes to the editor (when the
                // controls report one) and focus jumps back into the text. Otherwise the
                // annotation's rich text is updated.
                if (EditTextManager.ActiveEditor is RichTextEditor editor)
                {
                    if (activeItem != null)
                    {
                        EditTextManager.SetFont(activeItem);
                    }

                    editor.RichTextContainer.FocusJump();
                }
                else
                {
                    FontControls.UpdateAnnotationRichText(PDFRichText.RichTextStyleSetEnu.Font, activeItem);
                }
            }
        }

        public void RefreshFont(RichTextEditor pRichTextEditor, AnnotationMarkup pAnnMarkup, AnnotationPropertyPanel.RefreshEnabledStatusEnu pEnabledStatus)
        {
            // Uses the editor's rich text while editing is in progress, otherwise the
            // annotation's, so pAnnMarkup must be non-null when no editor is passed.
            PDFRichText richText = (pRichTextEditor != null ? pRichTextEditor.RichText : pAnnMarkup.RichText);

            List<AFontItem> fontItems = richText.FontItems;
            List<FontFamilyItem> fontFamilyItems = Revu.Application.AnnotationPropertyManager.GetCurrentFontFamilies(fontItems);
            RefreshPDFontFamilyItems(fontFamilyItems);

            // Enabled only for the Entitled status and when the feature is on; a missing
            // entitlement service counts as on.
            Enabled = (pEnabledStatus == AnnotationPropertyPanel.RefreshEnabledStatusEnu.Entitled ? EntitlementService?.IsFeatureEnabled("Collaboration.MarkupProperties") ?? true : false);

            if (pRichTextEditor != null)
            {
                bool bSelectedFontSet = false;
                FontFamilyItem selectedFamilyItem = null;

                //First look to see if the style has something within the queue that isn't committed yet
                object pQueuedItem;
                // A font queued in the editor but not yet committed takes priority over the fonts
                // of the selected text. If the current family list lacks it, the full family
                // lookup is tried.
                if (pRichTextEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Font, out pQueuedItem))
                {
                    if (pQueuedItem is AFontItem queuedAFontItem)
                    {
                        selectedFamilyItem = Revu.Application.AnnotationPropertyManager.FindFamily(fontFamilyItems, queuedAFontItem);

                        if (selectedFamilyItem == null)
                        {
                            selectedFamilyItem = Revu.Application.AnnotationPropertyManager.FindFamily(queuedAFontItem);
                        }
                    }
                }
                else
                {
                    List<PDF.Fonts.RichText.Elements.AElement> availElements = pRichTextEditor.ActiveElements;
                    // Empty text has no active elements, so the body element is used to supply the
                    // font.
                    if (pRichTextEditor.RichText.Count == 0)
                    {
                        availElements.Add(pRichTextEditor.RichText.Body);
                    }

                    //Look for a type in the current active selection
                    foreach (PDF.Fonts.RichText.Elements.AElement element in availElements)
                    {
                        AFontItem cachedFontItem = element.FontItem;

                        FontFamilyItem itemFamily = Revu.Application.AnnotationPropertyManager.FindFamily(fontFamilyItems, cachedFontItem);

                        // The first element sets the family, and any later element with a
                        // different family clears it. For example, Arial, Arial, Times ends with
                        // null, so mixed fonts show no selection.
                        if (bSelectedFontSet == false)
                        {
                            selectedFamilyItem = itemFamily;
                            bSelectedFontSet = true;
                        }
                        else //Check if we change our mind
                        {
                            if (itemFamily != selectedFamilyItem)
                            {
                                selectedFamilyItem = null;
                                break;
                            }
                        }
                    }
                }

                SelectedItem = selectedFamilyItem;

                // Text that does not support rich formatting leaves the box disabled after the
                // selection is shown.
                if (richText.SupportRichText == false)
                {
                    Enabled = false;
                }
            }
            else
            {
                // Without an editor, the annotation's default font decides the selection.
                AFontItem annFont = pAnnMarkup.RichText.GetDefaultFontItem(true);
                FontFamilyItem selectedFamilyItem = Revu.Application.AnnotationPropertyManager.FindFamily(fontFamilyItems, annFont);

                SelectedItem = selectedFamilyItem;
            }
        }

        //This is used by the flatten panel, that only has knowledge of fontItems, not annotations or editors
        public void RefreshFont(AFontItem fontItem)
        {
            // Builds the PDF families from this single font, then falls back to the full family
            // lookup if that list does not contain it.
            List<AFontItem> tmpList = new List<AFontItem>() { fontItem };
            List<FontFamilyItem> fontFamilyItems = Revu.Application.AnnotationPropertyManager.GetCurrentFontFamilies(tmpList);
            RefreshPDFontFamilyItems(fontFamilyItems);

            FontFamilyItem selectedFamilyItem = Revu.Application.AnnotationPropertyManager.FindFamily(fontFamilyItems, fontItem);
            if (selectedFamilyItem == null)
            {
                selectedFamilyItem = Revu.Application.AnnotationPropertyManager.FindFamily(fontItem);
            }

            SelectedItem = selectedFamilyItem;
        }

        private void RefreshPDFontFamilyItems(List<FontFamilyItem> fontFamilyItems)
        {
            // Item order is the current PDF families, then SEPARATOR_ITEM_PDF, then the display
            // list. Everything above the separator is removed, and the separator is dropped when
            // there are no families or added when it is missing. The new families are then
            // inserted at index 0 in reverse, which keeps their order. Example: [A, B, SEP, X]
            // with new [C] becomes [SEP, X] and then [C, SEP, X]; with new [] it becomes [X].
            int pdfIndex = Items.IndexOf(FontFamilyItem.SEPARATOR_ITEM_PDF);

            if (pdfIndex < 0)
            {
                if (fontFamilyItems.Count > 0)
                {
                    Items.Insert(0, FontFamilyItem.SEPARATOR_ITEM_PDF);
                }
            }
            else
            {
                for (int i = 0; i < pdfIndex; i++)
                {
                    Items.RemoveAt(0);
                }

                if (fontFamilyItems.Count == 0)
                {
                    Items.RemoveAt(0);
                }
            }

            for (int i = fontFamilyItems.Count - 1; i >= 0; i--)
            {
                Items.Insert(0, fontFamilyItems[i]);
            }
        }
    }
}
