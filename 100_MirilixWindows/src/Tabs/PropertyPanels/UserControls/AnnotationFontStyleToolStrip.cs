/*
 * Provides a strip of six toggle buttons for bold, italic, underline, strikethrough, superscript
 * and subscript annotation text. A click flips its button's checked state. The new value then goes
 * to the edit text manager when a RichTextEditor is active, or otherwise to
 * FontControls.UpdateAnnotationRichText for the whole active annotation. The Refresh methods run
 * the other way: they read a queued style value, the active elements or the annotation's defaults
 * to set each button's checked and enabled state. Bold and italic combine into one FontStyleEnu
 * flag set, while the other four are separate booleans that can show an indeterminate state for
 * mixed text.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using DradeZa.Annotations;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Elements;
using DradeZa.Fonts.Type1.Standard14;
using Mirilix.Framework.Support.Annotations.RichText;
using Mirilix.Windows.UI;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.Tabs.PropertyPanels.UserControls;
using Mirilix.Windows.Support;
using Mirilix.Core.Localization;
using Mirilix.Core.Entitlement;

namespace Mirilix.Windows.Tabs.PropertyPanels.UserControls
{
    using IRichTextEditor = Mirilix.Windows.Support.TSF.ITextEditor;
    using AnnotationPropertyPanel = Mirilix.Redline.DockTabs.PropertyPanels.AnnotationPropertyPanel;

	/// <summary>
	/// FontControls, EditTextManager and PropertyPanel must be assigned before any button is
	/// clicked. EntitlementService may be null, which leaves the buttons enabled as far as
	/// entitlement goes.
	/// </summary>
	public class AnnotationFontStyleToolStrip : NorraReltrip
	{

		#region Data Members

		public IAnnotationPropertyPanel PropertyPanel { get; set; }

		public AnnotationFontPropertyControls FontControls { get; set; }

		public IEditTextManager EditTextManager { get; set; }

		public IEntitlementService EntitlementService { get; set; }

		/// <summary>
		/// Created and wired in the constructor. The separator sits between the four style buttons
		/// and the superscript and subscript pair, and is hidden with that pair.
		/// </summary>
		NorraReltripButton toolStripButtonFontBold;
		NorraReltripButton toolStripButtonFontItalic;
		NorraReltripButton toolStripButtonFontUnderline;
		NorraReltripButton toolStripButtonFontStrikeThrough;
		NorraReltripSeparator toolStripSeparatorFont;
		NorraReltripButton toolStripButtonFontSuperscript;
		NorraReltripButton toolStripButtonFontSubscript;
		#endregion

		#region Constructors

		/// <summary>
		/// Adds the items in display order, bold first and subscript last. It hooks each Click to
		/// its handler and gives every button image-only display, a localized Text and an
		/// ImageName.
		/// </summary>
		public AnnotationFontStyleToolStrip()
		{
			toolStripButtonFontBold = new NorraReltripButton(CoreLoc.Translated.StrBold, "", "");
			toolStripButtonFontItalic = new NorraReltripButton(CoreLoc.Translated.StrItalic, "", "");
			toolStripButtonFontUnderline = new NorraReltripButton(CoreLoc.Translated.StrUnderline, "", "");
			toolStripButtonFontStrikeThrough = new NorraReltripButton(CoreLoc.Translated.StrStrikethrough, "", "");
			toolStripSeparatorFont = new NorraReltripSeparator();
			toolStripButtonFontSuperscript = new NorraReltripButton(CoreLoc.Translated.StrSuperscript, "", "");
			toolStripButtonFontSubscript = new NorraReltripButton(CoreLoc.Translated.StrSubscript, "", "");
			this.GripStyle = ToolStripGripStyle.Hidden;
			this.Items.AddRange(new ToolStripItem[] {
            this.toolStripButtonFontBold,
            this.toolStripButtonFontItalic,
            this.toolStripButtonFontUnderline,
			this.toolStripButtonFontStrikeThrough,
			this.toolStripSeparatorFont,
            this.toolStripButtonFontSuperscript,
            this.toolStripButtonFontSubscript});
			this.toolStripButtonFontBold.Click += new System.EventHandler(this.toolStripButtonFontBold_Click);
			this.toolStripButtonFontItalic.Click += new System.EventHandler(this.toolStripButtonFontItalic_Click);
			this.toolStripButtonFontUnderline.Click += new System.EventHandler(this.toolStripButtonFontUnderline_Click);
			this.toolStripButtonFontStrikeThrough.Click += new System.EventHandler(this.toolStripButtonFontStrikeThrough_Click);
			this.toolStripButtonFontSuperscript.Click += new System.EventHandler(this.toolStripButtonFontSuperscript_Click);
			this.toolStripButtonFontSubscript.Click += new System.EventHandler(this.toolStripButtonFontSubscript_Click);
			// 
			// toolStripButtonFontBold
			// 
			this.toolStripButtonFontBold.DisplayStyle = ToolStripItemDisplayStyle.Image;
			// 
			// toolStripButtonFontItalic
			// 
			this.toolStripButtonFontItalic.DisplayStyle = ToolStripItemDisplayStyle.Image;
			// 
			// toolStripButtonFontUnderline
			// 
			this.toolStripButtonFontUnderline.DisplayStyle = ToolStripItemDisplayStyle.Image;
			// 
			// toolStripButtonFontStrikeThrough
			// 
			this.toolStripButtonFontStrikeThrough.DisplayStyle = ToolStripItemDisplayStyle.Image;
			// 
			// toolStripButtonFontSuperscript
			// 
			this.toolStripButtonFontSuperscript.DisplayStyle = ToolStripItemDisplayStyle.Image;
			// 
			// toolStripButtonFontSubscript
			// 
			this.toolStripButtonFontSubscript.DisplayStyle = ToolStripItemDisplayStyle.Image;
			// 
			// toolStripButtonFontBold
			// 
			this.toolStripButtonFontBold.Text = CoreLoc.Translated.StrBold;
			// 
			// toolStripButtonFontItalic
			// 
			this.toolStripButtonFontItalic.Text = CoreLoc.Translated.StrItalic;
			// 
			// toolStripButtonFontStrikeThrough
			// 
			this.toolStripButtonFontStrikeThrough.Text = CoreLoc.Translated.StrStrikethrough;
			// 
			// toolStripButtonFontSubscript
			// 
			this.toolStripButtonFontSubscript.Text = CoreLoc.Translated.StrSubscript;
			// 
			// toolStripButtonFontSuperscript
			// 
			this.toolStripButtonFontSuperscript.Text = CoreLoc.Translated.StrSuperscript;
			// 
			// toolStripButtonFontUnderline
			// 
			this.toolStripButtonFontUnderline.Text = CoreLoc.Translated.StrUnderline;


			this.toolStripButtonFontBold.ImageName = "Bold";
			this.toolStripButtonFontItalic.ImageName = "Italic";
			this.toolStripButtonFontUnderline.ImageName = "TextUnderline";
			this.toolStripButtonFontStrikeThrough.ImageName = "TextStrikeout";
			this.toolStripButtonFontSuperscript.ImageName = "TextSuperscript";
			this.toolStripButtonFontSubscript.ImageName = "TextSubscript";

		}

		#endregion

		#region Properties

		/// <summary>
		/// Built only from the bold and italic buttons. E.g. bold checked and italic unchecked
		/// gives Bold alone; neither checked gives the empty set.
		/// </summary>
		public Standard14.FontStyleEnu SelectedFontStyle
		{
			get
			{
				Standard14.FontStyleEnu fontStyle = new Standard14.FontStyleEnu();

				if (toolStripButtonFontBold.Checked)
					fontStyle |= Standard14.FontStyleEnu.Bold;

				if (toolStripButtonFontItalic.Checked)
					fontStyle |= Standard14.FontStyleEnu.Italic;

				return fontStyle;

			}
		}
		#endregion

		#region Methods
		#region Callbacks
		protected void toolStripButtonFontBold_Click(object sender, EventArgs e)
		{
			// Toggled before the style is read, so the flags sent include this click.
			this.toolStripButtonFontBold.Checked = !this.toolStripButtonFontBold.Checked;

			// FontControls reads its StyleToolStrip, which must be this strip for the toggle above
			// to show up in the value.
			var fontStyleEnu = FontControls.SelectedFontStyle;

			IRichTextEditor richTextEditor = EditTextManager.ActiveEditor;
			// Any active editor that isn't a RichTextEditor, including none, restyles the whole
			// annotation. In both branches the full bold/italic set is sent, not just the flipped
			// flag.
			if (!(richTextEditor is RichTextEditor))
			{
				FontControls.UpdateAnnotationRichText(PDFRichText.RichTextStyleSetEnu.FontStyle, fontStyleEnu);
			}
			else
			{
				EditTextManager.SetFontStyle(fontStyleEnu);
			}
		}

		protected void toolStripButtonFontItalic_Click(object sender, EventArgs e)
		{
			// Same flow as bold, with the italic flag toggled.
			this.toolStripButtonFontItalic.Checked = !this.toolStripButtonFontItalic.Checked;

			var fontStyleEnu = FontControls.SelectedFontStyle;
			IRichTextEditor richTextEditor = EditTextManager.ActiveEditor;
			if (!(richTextEditor is RichTextEditor))
			{
				FontControls.UpdateAnnotationRichText(PDFRichText.RichTextStyleSetEnu.FontStyle, fontStyleEnu);
			}
			else
			{
				EditTextManager.SetFontStyle(fontStyleEnu);
			}
		}

		private void toolStripButtonFontUnderline_Click(object sender, EventArgs e)
		{
			// Computed first, so the value sent matches what the button now shows.
			bool isChecked = !this.toolStripButtonFontUnderline.Checked;
			this.toolStripButtonFontUnderline.Checked = isChecked;

			IRichTextEditor richTextEditor = EditTextManager.ActiveEditor;
			if (!(richTextEditor is RichTextEditor))
			{
				// The bool is boxed as the style value for the Underline property.
				FontControls.UpdateAnnotationRichText(PDFRichText.RichTextStyleSetEnu.Underline, isChecked);
			}
			else
			{
				EditTextManager.SetFontUnderline(isChecked);
			}
		}

		private void toolStripButtonFontStrikeThrough_Click(object sender, EventArgs e)
		{
			bool isChecked = !this.toolStripButtonFontStrikeThrough.Checked;
			this.toolStripButtonFontStrikeThrough.Checked = isChecked;
			IRichTextEditor richTextEditor = EditTextManager.ActiveEditor;
			if (!(richTextEditor is RichTextEditor))
			{
				FontControls.UpdateAnnotationRichText(PDFRichText.RichTextStyleSetEnu.StrikeThrough, isChecked);
			}
			else
			{
				EditTextManager.SetFontStrikeThrough(isChecked);
			}
		}

		/// <summary>
		/// Same toggle-and-send flow as underline, but it ends with a full panel refresh.
		/// </summary>
		private void toolStripButtonFontSuperscript_Click(object sender, EventArgs e)
		{
			bool isChecked = !this.toolStripButtonFontSuperscript.Checked;
			this.toolStripButtonFontSuperscript.Checked = isChecked;

			IRichTextEditor richTextEditor = EditTextManager.ActiveEditor;
			if (!(richTextEditor is RichTextEditor))
			{
				FontControls.UpdateAnnotationRichText(PDFRichText.RichTextStyleSetEnu.Superscript, isChecked);
			}
			else
			{
				EditTextManager.SetSuperscript(isChecked);
			}

			// Make sure subscript is gone if superscript is checked
			this.PropertyPanel.RefreshDisplay();
		}

		/// <summary>
		/// Mirror of the superscript handler, sending the Subscript property and ending with the
		/// same panel refresh.
		/// </summary>
		private void toolStripButtonFontSubscript_Click(object sender, EventArgs e)
		{
			bool isChecked = !this.toolStripButtonFontSubscript.Checked;

			this.toolStripButtonFontSubscript.Checked = isChecked;

			IRichTextEditor richTextEditor = EditTextManager.ActiveEditor;
			if (!(richTextEditor is RichTextEditor))
			{
				FontControls.UpdateAnnotationRichText(PDFRichText.RichTextStyleSetEnu.Subscript, isChecked);
			}
			else
			{
				EditTextManager.SetSubscript(isChecked);
			}

			// Make sure superscript is gone if subscript is checked
			this.PropertyPanel.RefreshDisplay();
		}
		#endregion

		/// <summary>
		/// Sets the Bold and Italic checked states from the queued FontStyle, else the style shared
		/// by the active elements, else the annotation's default. Mixed styles collapse to 0 and
		/// clear both buttons; there is no indeterminate state here. pAnnMarkup must not be null
		/// when there is no editor.
		/// </summary>
		public void RefreshFontStyle(RichTextEditor pRichTextEditor, AnnotationMarkup pAnnMarkup, AnnotationPropertyPanel.RefreshEnabledStatusEnu pRefreshEnabled)
		{
			Standard14.FontStyleEnu fontStyle = new Standard14.FontStyleEnu();

			NorraReltripButton italics = toolStripButtonFontItalic;
			NorraReltripButton bold = toolStripButtonFontBold;
			// Enabled only when the markup-properties feature is on, or no service is set, and the
			// refresh status is None.
			bool enableBtns = (EntitlementService?.IsFeatureEnabled("Collaboration.MarkupProperties") ?? true) &&
				pRefreshEnabled == AnnotationPropertyPanel.RefreshEnabledStatusEnu.None;
			bold.Enabled = enableBtns;
			italics.Enabled = enableBtns;

			// Get the style of the editor, otherwise just get the default style of the Annotation.
			if (pRichTextEditor != null)
			{
				object fontStyleObj;

				// If there is an item in the queue then just use that one, else we need to find what is current
				// in the selected text
				if (pRichTextEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.FontStyle, out fontStyleObj))
				{
					// The queued object must be a boxed FontStyleEnu for this cast.
					fontStyle = (Standard14.FontStyleEnu)fontStyleObj;
				}
				else
				{
					bool loopInit = false;

					foreach (AElement element in pRichTextEditor.ActiveElements)
					{
						// Whole flag sets are compared. E.g. Bold then Bold|Italic differ, giving
						// 0, so even the shared Bold is shown unchecked. No active elements leaves
						// the empty set.
						Standard14.FontStyleEnu fStyle = element.FontStyle;
						if (!loopInit)
						{
							fontStyle = fStyle;
							loopInit = true;
						}
						else if (fStyle != fontStyle)
						{
							fontStyle = 0;
							break;
						}
					}
				}

				if (!pRichTextEditor.RichText.SupportRichText)
				{
					// Text without rich text support disables both buttons whatever the
					// entitlement, but their checked states are still set below.
					toolStripButtonFontItalic.Enabled = toolStripButtonFontBold.Enabled = false;
				}
			}
			else
			{
				fontStyle = pAnnMarkup.RichText.DefaultFontStyle;
			}

			toolStripButtonFontBold.Checked = (fontStyle & Standard14.FontStyleEnu.Bold) == Standard14.FontStyleEnu.Bold;
			toolStripButtonFontItalic.Checked = (fontStyle & Standard14.FontStyleEnu.Italic) == Standard14.FontStyleEnu.Italic;
		}

		/// <summary>
		/// Same three-source lookup as RefreshFontStyle, but for one bool. Differing element values
		/// give Indeterminate: e.g. underlined then plain. No active elements leaves the button
		/// unchecked.
		/// </summary>
		public void RefreshFontUnderline(RichTextEditor pRichTextEditor, AnnotationMarkup pAnnMarkup, AnnotationPropertyPanel.RefreshEnabledStatusEnu pRefreshEnabled)
		{
			bool checkValue = false;
			bool mixedState = false;
			toolStripButtonFontUnderline.Enabled = (EntitlementService?.IsFeatureEnabled("Collaboration.MarkupProperties") ?? true) &&
				pRefreshEnabled == AnnotationPropertyPanel.RefreshEnabledStatusEnu.None;

			// Get the value of the editor, otherwise just get the default value of the Annotation.
			if (pRichTextEditor != null)
			{
				object checkValueObj;

				// If there is an item in the queue then just use that one, else we need to find what is current
				// in the selected text
				if (pRichTextEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Underline, out checkValueObj))
				{
					// The queued object must be a boxed bool.
					checkValue = (bool)checkValueObj;
				}
				else
				{
					// Search all of the elements to see if they are all underlined or not
					bool loopInit = false;

					foreach (AElement element in pRichTextEditor.ActiveElements)
					{
						bool currCheckValue = element.Underline;
						if (!loopInit)
						{
							checkValue = currCheckValue;
							loopInit = true;
						}
						else
						{
							if (currCheckValue != checkValue)
							{
								mixedState = true;
								break;
							}
						}
					}
				}

				if (!pRichTextEditor.RichText.SupportRichText)
				{
					toolStripButtonFontUnderline.Enabled = false;
				}
			}
			else
			{
				checkValue = pAnnMarkup.RichText.DefaultUnderline;
			}

			if (mixedState)
			{
				// Set through CheckState, because Checked can only express checked or unchecked.
				toolStripButtonFontUnderline.CheckState = CheckState.Indeterminate;
			}
			else
			{
				toolStripButtonFontUnderline.Checked = checkValue;
			}
		}

		/// <summary>
		/// Same pattern as RefreshFontUnderline, using the StrikeThrough queue entry and default.
		/// </summary>
		public void RefreshFontStrikeThrough(RichTextEditor pRichTextEditor, AnnotationMarkup pAnnMarkup, AnnotationPropertyPanel.RefreshEnabledStatusEnu pRefreshEnabled)
		{
			bool checkValue = false;
			bool mixedState = false;
			toolStripButtonFontStrikeThrough.Enabled = (EntitlementService?.IsFeatureEnabled("Collaboration.MarkupProperties") ?? true) &&
				pRefreshEnabled == AnnotationPropertyPanel.RefreshEnabledStatusEnu.None;

			// Get the value of the editor, otherwise just get the default value of the Annotation.
			if (pRichTextEditor != null)
			{
				object checkValueObj;

				// If there is an item in the queue then just use that one, else we need to find what is current
				// in the selected text
				if (pRichTextEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.StrikeThrough, out checkValueObj))
				{
					checkValue = (bool)checkValueObj;
				}
				else
				{
					// Search all of the elements to see if they are all struck through or not
					bool loopInit = false;

					foreach (AElement element in pRichTextEditor.ActiveElements)
					{
						// Each element's LineThrough is the value this button reflects.
						bool currCheckValue = element.LineThrough;
						if (!loopInit)
						{
							checkValue = currCheckValue;
							loopInit = true;
						}
						else
						{
							if (currCheckValue != checkValue)
							{
								mixedState = true;
								break;
							}
						}
					}
				}

				if (!pRichTextEditor.RichText.SupportRichText)
				{
					toolStripButtonFontStrikeThrough.Enabled = false;
				}
			}
			else
			{
				checkValue = pAnnMarkup.RichText.DefaultStrikeThrough;
			}

			if (mixedState)
			{
				toolStripButtonFontStrikeThrough.CheckState = CheckState.Indeterminate;
			}
			else
			{
				toolStripButtonFontStrikeThrough.Checked = checkValue;
			}
		}

		/// <summary>
		/// Same pattern as RefreshFontUnderline, using each element's Subscript value, the
		/// Subscript queue entry and the annotation default.
		/// </summary>
		public void RefreshFontSubscript(RichTextEditor pRichTextEditor, AnnotationMarkup pAnnMarkup, AnnotationPropertyPanel.RefreshEnabledStatusEnu pRefreshEnabled)
		{
			bool checkValue = false;
			bool mixedState = false;
			toolStripButtonFontSubscript.Enabled = (EntitlementService?.IsFeatureEnabled("Collaboration.MarkupProperties") ?? true) &&
					pRefreshEnabled == AnnotationPropertyPanel.RefreshEnabledStatusEnu.None;

			// Get the value of the editor, otherwise just get the default value of the Annotation.
			if (pRichTextEditor != null)
			{
				object checkValueObj;

				// If there is an item in the queue then just use that one, else we need to find what is current
				// in the selected text
				if (pRichTextEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Subscript, out checkValueObj))
				{
					checkValue = (bool)checkValueObj;
				}
				else
				{
					// Search all of the elements to see if they are all subscript or not
					bool loopInit = false;

					foreach (AElement element in pRichTextEditor.ActiveElements)
					{
						bool currCheckValue = element.Subscript;
						if (!loopInit)
						{
							checkValue = currCheckValue;
							loopInit = true;
						}
						else
						{
							if (currCheckValue != checkValue)
							{
								mixedState = true;
								break;
							}
						}
					}
				}

				if (!pRichTextEditor.RichText.SupportRichText)
				{
					toolStripButtonFontSubscript.Enabled = false;
				}
			}
			else
			{
				checkValue = pAnnMarkup.RichText.DefaultSubscript;
			}

			if (mixedState)
			{
				toolStripButtonFontSubscript.CheckState = CheckState.Indeterminate;
			}
			else
			{
				toolStripButtonFontSubscript.Checked = checkValue;
			}
		}

		/// <summary>
		/// Same pattern as RefreshFontUnderline, using each element's Superscript value, the
		/// Superscript queue entry and the annotation default.
		/// </summary>
		public void RefreshFontSuperscript(RichTextEditor pRichTextEditor, AnnotationMarkup pAnnMarkup, AnnotationPropertyPanel.RefreshEnabledStatusEnu pRefreshEnabled)
		{
			bool checkValue = false;
			bool mixedState = false;
			toolStripButtonFontSuperscript.Enabled = (EntitlementService?.IsFeatureEnabled("Collaboration.MarkupProperties") ?? true) &&
					pRefreshEnabled == AnnotationPropertyPanel.RefreshEnabledStatusEnu.None;

			// Get the value of the editor, otherwise just get the default value of the Annotation.
			if (pRichTextEditor != null)
			{
				object checkValueObj;

				// If there is an item in the queue then just use that one, else we need to find what is current
				// in the selected text
				if (pRichTextEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Superscript, out checkValueObj))
				{
					checkValue = (bool)checkValueObj;
				}
				else
				{
					// Search all of the elements to see if they are all superscript or not
					bool loopInit = false;

					foreach (AElement element in pRichTextEditor.ActiveElements)
					{
						bool currCheckValue = element.Superscript;
						if (!loopInit)
						{
							checkValue = currCheckValue;
							loopInit = true;
						}
						else
						{
							if (currCheckValue != checkValue)
							{
								mixedState = true;
								break;
							}
						}
					}
				}

				if (!pRichTextEditor.RichText.SupportRichText)
				{
					toolStripButtonFontSuperscript.Enabled = false;
				}
			}
			else
			{
				checkValue = pAnnMarkup.RichText.DefaultSuperscript;
			}

			if (mixedState)
			{
				toolStripButtonFontSuperscript.CheckState = CheckState.Indeterminate;
			}
			else
			{
				toolStripButtonFontSuperscript.Checked = checkValue;
			}
		}

		#endregion

		/// <summary>
		/// Shows or hides the separator and both buttons together. The Refresh methods still set
		/// their checked and enabled states while hidden.
		/// </summary>
		internal void SetSubAndSuperVisibility(bool subAndSuperIsVisible)
		{
			toolStripSeparatorFont.Visible = subAndSuperIsVisible;
			toolStripButtonFontSubscript.Visible = subAndSuperIsVisible;
			toolStripButtonFontSuperscript.Visible = subAndSuperIsVisible;
		}
	}
}
