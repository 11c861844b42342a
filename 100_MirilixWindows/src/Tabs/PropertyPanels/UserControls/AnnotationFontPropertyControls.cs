/*
 * Connects an annotation property panel's font controls to the annotation or text being edited.
 * Style changes take one of two routes. When a RichTextEditor is active, they go to the edit text
 * manager. Otherwise UpdateAnnotationRichText applies them to the panel's active annotation inside
 * a batch on its document, rebuilds it and refreshes the view. RefreshDisplay runs the other way,
 * asking each assigned control to reload its state from the same editor or the annotation. The
 * constructor subscribes to the edit text manager's refresh requests, so the panel redraws while
 * visible.
 */
using System;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Elements;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Support.Annotations.ComboBoxItems;
using Mirilix.Framework.Support.Annotations.RichText;
using Mirilix.Windows.UI.WinForms.Controls;
using DradeZa.Fonts.Type1.Standard14;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Graphics;

namespace Mirilix.Windows.Tabs.PropertyPanels.UserControls
{
    using Redline = Mirilix.Framework.Redline;
    using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
    using AnnotationPropertyPanel = Mirilix.Redline.DockTabs.PropertyPanels.AnnotationPropertyPanel;


	public class AnnotationFontPropertyControls
	{
		#region Data Members

		/// <summary>
		/// Supplies the active annotation, visibility, focus behaviour and display refresh; it must
		/// be assigned before any refresh request or style update arrives.
		/// </summary>
		public IAnnotationPropertyPanel PropertyPanel { get; set; }

		/// <summary>
		/// Each annotation restyle runs between Begin and End on the annotation's document, with a
		/// localized description.
		/// </summary>
		public BatchAnnotationManager BatchAnnotationManager { get; set; }

		public IRefreshView RefreshView { get; set; }

		public AnnotationFontDropDown FontDropDown { get; set; }

		public ComboBoxFontSize FontSizeComboBox { get; set; }

		/// <summary>
		/// Only handed on to the font size combo box during RefreshDisplay.
		/// </summary>
		public BBCheckBox FontAutoSize { get; set; }

		public AnnotationTextColorButton ColorButton { get; set; }

		/// <summary>
		/// Optional; when null, SelectedFontStyle is the empty flag set, so SelectedFont resolves
		/// to the regular face.
		/// </summary>
		public AnnotationFontStyleToolStrip StyleToolStrip { get; set; }

		public AnnotationTextAlignmentToolStrip AlignmentToolStrip { get; set; }

        #endregion

        #region Constructors
        public AnnotationFontPropertyControls()
        {
            // Without a core no subscription is made, so such an instance never reacts to refresh
            // requests.
            if (Redline.Core != null)
            {
                Redline.Core.EditTextManager.RefreshRequested += EditTextManager_RefreshRequested;
            }
        }

        private void EditTextManager_RefreshRequested()
        {
            // Skips the refresh while the panel is hidden.
            if (PropertyPanel.Visible)
            {
                PropertyPanel.RefreshDisplay();
            }
        }
        #endregion

        #region Properties

        public Standard14.FontStyleEnu SelectedFontStyle
		{
			// 0 is the empty flag set, meaning neither bold nor italic.
			get { return StyleToolStrip?.SelectedFontStyle ?? 0; }
		}

		public AFontItem SelectedFont
		{
			get
			{
				FontFamilyItem fontFamilyItem = FontDropDown.SelectedItem as FontFamilyItem;
				// Null when nothing, or something other than a font family item, is selected.
				if (fontFamilyItem == null)
					return null;

				Standard14.FontStyleEnu fontStyle = SelectedFontStyle;

				// Bold and italic are tested as separate flags, so Bold|Italic looks up the
				// family's bold-italic face and neither flag the regular face.
				bool bold = (fontStyle & Standard14.FontStyleEnu.Bold) == Standard14.FontStyleEnu.Bold;
				bool italic = (fontStyle & Standard14.FontStyleEnu.Italic) == Standard14.FontStyleEnu.Italic;

				return fontFamilyItem.Lookup(italic, bold);
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// pStyleEnu names the rich-text property and pStyle carries its boxed value. Nothing
		/// happens unless the active annotation is an AnnotationMarkup. A count measurement
		/// restyles its whole group in one batch; any other markup is restyled alone.
		/// </summary>
		public void UpdateAnnotationRichText(PDFRichText.RichTextStyleSetEnu pStyleEnu, object pStyle)
		{
			AnnotationMarkup pAnnMarkup = this.PropertyPanel.ActiveAnnotation as AnnotationMarkup;

			if (pAnnMarkup != null)
			{
				pAnnMarkup.Edit();

                // Auto-sizing applies only to ungrouped free-text annotations, with the preference
                // on, when the font size is what changes.
                if(APreferences.Keg.AutoSizeFreeText
					&& !pAnnMarkup.IsGrouped
					&& pAnnMarkup is AnnotationFreeText
					&& pStyleEnu == PDFRichText.RichTextStyleSetEnu.FontSize)
                {
					(pAnnMarkup as AnnotationFreeText).AutosizeTextBox();
				}

				// Styling a single count in the group should style the entire group
				AnnotationMeasureCount measureCount = pAnnMarkup as AnnotationMeasureCount;
				if (measureCount != null)
				{
					Document pdfDocument = pAnnMarkup.Document;
					// The whole group's restyle shares one Begin/End, so it forms a single batch
					// on the document.
					BatchAnnotationManager.Begin(pdfDocument, CoreLoc.Translated.StrCountMeasurementProperties, true);

					pAnnMarkup.RichText.SetStyle(pStyleEnu, pStyle);
					pAnnMarkup.Rebuild();

					if (measureCount.IsGroupedChild)
					{
						// A child switches pAnnMarkup to its group parent so the parent's children
						// can be enumerated; the view refresh below then uses the parent's
						// document.
						pAnnMarkup = measureCount.GroupParent as AnnotationMarkup;
					}

					// If the annotation is a child of a group, then the parent will have them all.
					foreach (AnnotationMeasureCount measureCounter in pAnnMarkup.GetGroupChildren())
					{
						// foreach casts each child to AnnotationMeasureCount, so every group child
						// must be one. The selected count may be styled and rebuilt twice,
						// directly above and again here.
						measureCounter.Edit();
						measureCounter.RichText.SetStyle(pStyleEnu, pStyle);
						measureCounter.Rebuild();
					}

					BatchAnnotationManager.End(pdfDocument);
				}
				else  // Only style a single annotation
				{
					Document pdfDocument = pAnnMarkup.Document;
					// The batch label is the translated edit word followed by the annotation's
					// display text.
					BatchAnnotationManager.Begin(pdfDocument, $"{CoreLoc.Translated.StrEdit} {pAnnMarkup.DisplayText}", true);

					pAnnMarkup.RichText.SetStyle(pStyleEnu, pStyle);

					if (pAnnMarkup.Document.IsTemp)
					{
						AnnotationFreeText annotationFreeText = pAnnMarkup as AnnotationFreeText;
						// Only on temporary documents: a free-text annotation with a Cloud9Friend
						// rebuilds it and calls UpdateCloud9Start before its own rebuild.
						if (annotationFreeText != null && annotationFreeText.Cloud9Friend != null)
						{
							annotationFreeText.Cloud9Friend.Rebuild();
							(pAnnMarkup as AnnotationFreeText).UpdateCloud9Start();
						}
					}
					pAnnMarkup.Rebuild();

					BatchAnnotationManager.End(pdfDocument);
				}

				// Runs after the batch ends. Focus returns to the document canvas unless the panel
				// prevents focus stealing.
				RefreshView.DoViewRefresh(pAnnMarkup.Document, GraphicsUtil.RefreshFlags.Invalidate);
				if (!PropertyPanel.PreventFocusStealing)
				{
					PropertyPanel.FocusDocumentCanvas();
				}
			}
		}

		public void UpdateFontSize(float fontSize)
		{
			RichTextEditor activeEditor = Redline.Core.EditTextManager.ActiveEditor as RichTextEditor;

			// With a rich text editor open, the size applies to the edited text and focus jumps
			// back to its container. Otherwise the whole active annotation gets the size.
			if (activeEditor != null)
			{
				Redline.Core.EditTextManager.SetFontSize(fontSize);
				activeEditor.RichTextContainer.FocusJump();
			}
			else
			{
				UpdateAnnotationRichText(PDFRichText.RichTextStyleSetEnu.FontSize, fontSize);
			}
		}

		public void RefreshDisplay(AnnotationMarkup annotation, AnnotationPropertyPanel.RefreshEnabledStatusEnu textEnabledStatus)
		{
			// Looked up once, so every control refreshes from the same editor; null controls are
			// skipped.
			RichTextEditor activeEditor = Redline.Core.EditTextManager.ActiveEditor as RichTextEditor;

			FontDropDown?.RefreshFont(activeEditor, annotation, textEnabledStatus);
			FontSizeComboBox?.RefreshFontSize(activeEditor, annotation, FontAutoSize, textEnabledStatus);
			ColorButton?.RefreshTextColor(activeEditor, annotation, textEnabledStatus);

			StyleToolStrip?.RefreshFontStyle(activeEditor, annotation, textEnabledStatus);
			StyleToolStrip?.RefreshFontUnderline(activeEditor, annotation, textEnabledStatus);
			StyleToolStrip?.RefreshFontStrikeThrough(activeEditor, annotation, textEnabledStatus);
			StyleToolStrip?.RefreshFontSubscript(activeEditor, annotation, textEnabledStatus);
			StyleToolStrip?.RefreshFontSuperscript(activeEditor, annotation, textEnabledStatus);

			AlignmentToolStrip?.RefreshFontJustification(activeEditor, annotation, textEnabledStatus);
			AlignmentToolStrip?.RefreshFontVJustification(activeEditor, annotation, textEnabledStatus);
		}

		/// <summary>
		/// Source order: a queued style value first, then the value shared by the active elements,
		/// then, with no editor, the annotation's default. Unsupported annotations show 1.0 with
		/// the control disabled. pAnnMarkup must not be null.
		/// </summary>
		public void RefreshLineHeight(RichTextEditor pRichTextEditor, AnnotationMarkup pAnnMarkup, BBNumericUpDown pLineHeightUpDown, AnnotationPropertyPanel.RefreshEnabledStatusEnu pRefreshEnabled)
		{
			bool loopInit = false;
			float lineHeight = 1.0f;

			// Check to see if the Annotation supports the line height property.
			if ((pAnnMarkup.SupportedProperties & AnnotationPropertyEnu.LineHeight) == AnnotationPropertyEnu.LineHeight)
			{
				// May be disabled again below for an editor whose rich text doesn't support rich
				// text.
				pLineHeightUpDown.Enabled = (pRefreshEnabled == AnnotationPropertyPanel.RefreshEnabledStatusEnu.None);

				// Get the line height of the editor, otherwise just get the default line height of the Annotation.
				if (pRichTextEditor != null)
				{
					object lineHeightObj;

					// If there is an item in the queue then just use that one, else we need to find what is current
					// in the selected text
					if (pRichTextEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.LineHeight, out lineHeightObj))
					{
						// The queued object is unboxed as float, so it must hold a boxed float.
						lineHeight = (float)lineHeightObj;
					}
					else
					{
						// The first element sets the value; any later one differing under
						// BBMath.Equals sets 0 and stops. E.g. 1.0, 1.0, 1.5 gives 0. With no
						// active elements the value stays 1.0.
						foreach (AElement element in pRichTextEditor.ActiveElements)
						{
							float currLineHeight = element.LineHeight;
							if (!loopInit)
							{
								lineHeight = currLineHeight;
								loopInit = true;
							}
							else
							{
								if (!BBMath.Equals(currLineHeight, lineHeight))
								{
									lineHeight = 0f;
									break;
								}
							}
						}
					}

					if(!pRichTextEditor.RichText.SupportRichText)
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
				// If the Annotation does not support the line height, it defaults to 100% or 1.0f
				// and the slider for the value should be disabled.
				lineHeight = 1.0f;
				pLineHeightUpDown.Enabled = false;
			}

			// Check for values that are out of range.
			if (lineHeight < (float)pLineHeightUpDown.Minimum || lineHeight > (float)pLineHeightUpDown.Maximum)
				pLineHeightUpDown.ResetText();
			else
				pLineHeightUpDown.Value = (decimal)lineHeight;
		}
        #endregion
    }
}
