/*
 * Handles in-place editing of a PDF combo box form field: the base class edits the field's text as
 * rich text, and this class draws, scrolls and hit-tests a drop-down list of the field's options
 * next to the widget. Init binds to the current input widget and remembers its selected index, so
 * Reset can restore that index unless CommitText or a commit-on-change click marked the value as
 * committed. Mouse, key and paint overrides share the open and flipped flags, the active item and
 * two scroll offsets that are kept in PDF units. The layout helpers read the widget, so Init must
 * bind one before they run. The list's placement follows page rotation and moves to the other side
 * of the field when it would extend past the bottom of the canvas.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Fonts;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Forms;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Controls;
using DradeZa.Fonts.RichText;
using Mirilix.Windows.View.Input;
using DradeZa.Security;
using Mirilix.Windows.Support.Units;
using Mirilix.Windows.Support.Annotations;
using DradeZa.JavaScript;
using Mirilix.Core.XFA.Input;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.RichText.Renderers;

namespace Mirilix.Windows.View.Input.Edit
{
	/// <summary>
	/// Combo box editor built on AEditRichText; the drop-down list is painted and hit-tested here
	/// instead of using a Windows control.
	/// </summary>
	public class EditFormComboBoxFieldContent : AEditRichText
	{
		#region private member variables

		private const float							DROP_DOWN_BORDER = 2.0f;
		private	AnnotationWidget					m_oWidget = null;
		/// <summary>
		/// One scroll bar is created in the constructor and reused by every Init; Init only
		/// recolours and resets it.
		/// </summary>
		private DocumentViewVScrollBar				m_oScrollBar = null;
		/// <summary>
		/// Vertical list scroll offset in PDF units; DropDownScrollOffset converts it to pixels at
		/// the current zoom.
		/// </summary>
		private float								m_fDropDownScrollOffset = 0.0f;
		/// <summary>
		/// Horizontal text scroll offset, also in PDF units; HScrollOffset gives it in pixels.
		/// </summary>
		private float								m_fHScrollOffset = 0.0f;
		/// <summary>
		/// True while the option list is open; opened by a click on the drop-down button and closed
		/// by picking an item.
		/// </summary>
		private	bool								m_bDropped = false;
		/// <summary>
		/// Set when the list would run past the bottom of the canvas; it moves the list and its
		/// item rectangles to the opposite side of the field and stays set until the next Init.
		/// </summary>
		private	bool								m_bFlipPopup = false;
		/// <summary>
		/// Tells Reset not to restore m_iEntryItem because a value was committed in this session.
		/// </summary>
		private	bool								m_bCommittedValue = false;
		/// <summary>
		/// Set when a click lands inside the open list, so the matching mouse-up is swallowed
		/// rather than handed to the text editor.
		/// </summary>
		private	bool								m_bSkipMouseUp = false;
		/// <summary>
		/// Option index that is highlighted and shown as text; it can differ from the field's
		/// SelectedIndex until a commit.
		/// </summary>
		private	int									m_iActiveItem;
		/// <summary>
		/// SelectedIndex at Init time, used to restore the field and as the old value passed to
		/// keystroke processing.
		/// </summary>
		private	int									m_iEntryItem;
		private Cursor								m_oCursor = Cursors.Default;

		#endregion

		#region construction / initialization / cleanup

		public EditFormComboBoxFieldContent(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey) : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
		{
			m_oScrollBar = new DocumentViewVScrollBar();
			// Scroll bar movement arrives in pixels and is stored back into
			// m_fDropDownScrollOffset by the handler.
			m_oScrollBar.OnScroll += new DocumentViewVScrollBar.ScrollHandler(m_oDropDownScrollBar_OnScroll);
		}

		public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
		{
			// Editing is allowed only when the document permits filling form fields.
			return pDocSecurityFlags.CanFillFormFields;
		}

		public override bool AllowAnnotationSelection
		{
			get
			{
				return false;
			}
		}

		public override bool AllowAnnotationTriggers
		{
			get
			{
				return true;
			}
		}

		public override Cursor Cursor
		{
			get
			{
				return m_oCursor;
			}
		}

		/// <summary>
		/// Commits pending edits before leaving; a rejected commit keeps the editor active and
		/// selects all text for re-entry.
		/// </summary>
		protected override bool LeaveMode(string pNewInterractionMode)
		{
			if (m_oRichTextEditor.Dirty)
			{
				try
				{
					// CommitText returns false when the field rejects the text; Init then reloads
					// the field's content and false stops the mode change.
					if (!CommitText())
					{
						Init();

						m_oRichTextEditor.SelectAll();

						return false;
					}
				}
				finally
				{
					// In the finally block, so the dirty flag is cleared whether the commit
					// succeeded, failed or threw.
					m_oRichTextEditor.ClearDirty();
				}
			}

			return base.LeaveMode(pNewInterractionMode);
		}

        public override void Init()
		{
			// Without a loaded document nothing is bound, and m_oWidget keeps its previous value.
			DocumentCanvas oDocumentCanvas = ActiveDocumentCanvas;
			if (oDocumentCanvas.DocumentContext == null)
			{
				return;
			}

			// Anything other than a combo box widget sends the input manager back to default
			// interaction instead of editing.
			m_oWidget = this.InputManager.CurrentInputAnnotation as AnnotationWidget;
			if (m_oWidget == null)
			{
				this.InputManager.SetDefaultInteraction(false);

				return;
			}

			AcroFormFieldChoiceComboBox oComboBoxField = m_oWidget.FormField as AcroFormFieldChoiceComboBox;
			if (oComboBoxField == null)
			{
				this.InputManager.SetDefaultInteraction(false);

				return;
			}

			// Entry and active item both start at the field's current selection, which is -1 when
			// nothing is selected.
			m_iActiveItem			= oComboBoxField.SelectedIndex;
			m_iEntryItem			= m_iActiveItem;
			m_bDropped				= false;
			m_bFlipPopup			= false;
			m_bCommittedValue		= false;
			m_oCursor				= Cursors.Default;

			// Called before base.Init and needs m_oWidget, so the widget checks above must come
			// first.
			UpdateDropDownScrollBarPosition();

			base.Init();

			// A transparent border colour falls back to black; the scroll bar colour is also used
			// as the list outline in Paint.
			BBColor c = m_oWidget.BorderColor;
			if (Annotation.IsColorTransparent(c))
				c = BBColor.Black;

			m_oScrollBar.Color = c.ToGDIColor();

			// The list always reopens scrolled to the top; UpdateDropDownScrollBar then sets range
			// and visibility for the new field.
			SetDropDownScrollOffset(0);
			m_oScrollBar.Value = 0;
			UpdateDropDownScrollBar();

			oDocumentCanvas.Invalidate();
		}

		public override void Reset()
		{
			// The base reset runs first; the selection is then restored and the widget released,
			// so later layout calls need another Init.
			base.Reset();

			if (m_oWidget != null)
			{
				AcroFormFieldChoiceComboBox oComboBoxField = m_oWidget.FormField as AcroFormFieldChoiceComboBox;
				if (oComboBoxField != null)
				{
					// Unless a value was committed, the field's selection goes back to the one at
					// entry. When both are -1 nothing is written.
					if (!m_bCommittedValue)
					{
						if ((oComboBoxField.SelectedIndex != -1) || (m_iEntryItem != -1))
						{
							oComboBoxField.SelectedIndex = m_iEntryItem;
						}
					}
				}

				m_oWidget = null;
			}

			ActiveDocumentCanvas.Invalidate();
		}

		#endregion

		#region drop down drawing

		/// <summary>
		/// Converts the stored PDF offset to pixels; for example, with Scale 2 and BaseScaleY 1, a
		/// stored 20 gives 40 pixels, so the screen offset follows zoom changes.
		/// </summary>
		private int DropDownScrollOffset
		{
			get
			{
                DocumentContext oDocumentContext = ActiveDocumentCanvas.DocumentContext;
                // Without a document there is no scale to apply, so the offset reads as 0.
                if (oDocumentContext == null)
                    return 0;

                float fScale = oDocumentContext.Scale * Redline.BaseScaleY;

				return (int)(m_fDropDownScrollOffset * fScale);
			}
		}

		/// <summary>
		/// Inverse of DropDownScrollOffset: the pixel offset is divided by the same scale before it
		/// is stored.
		/// </summary>
		private void SetDropDownScrollOffset(float pOffset)
		{
			DocumentContext oDocumentContext = ActiveDocumentCanvas.DocumentContext;
			if (oDocumentContext == null)
				return;
			float fScale = oDocumentContext.Scale * Redline.BaseScaleY;
			m_fDropDownScrollOffset = pOffset / fScale;
		}

		private void m_oDropDownScrollBar_OnScroll(float pValue)
		{
			// Scroll bar values are truncated to whole pixels before conversion, and only the list
			// area is repainted.
			SetDropDownScrollOffset((int)pValue);

			InvalidateDropDown();
		}

		/// <summary>
		/// Same pixel conversion as DropDownScrollOffset, using the horizontal base scale.
		/// </summary>
		public override int HScrollOffset
		{
			get
			{
                DocumentContext oDocumentContext = ActiveDocumentCanvas.DocumentContext;
                if (oDocumentContext == null)
                    return 0;

                float fScale = oDocumentContext.Scale * Redline.BaseScaleX;

				return (int)(m_fHScrollOffset * fScale);
			}
		}

		private void SetHScrollOffset(int pOffset)
		{
			DocumentContext oDocumentContext = ActiveDocumentCanvas.DocumentContext;
			if (oDocumentContext == null)
				return;
			float fScale = oDocumentContext.Scale * Redline.BaseScaleX;
			m_fHScrollOffset = pOffset / fScale;
		}

		/// <summary>
		/// Repaints only the list's screen rectangle plus 8 pixels on each side, so the outline
		/// stroked on its edge is repainted as well.
		/// </summary>
		private void InvalidateDropDown()
		{
			DocumentCanvas oDocumentCanvas = ActiveDocumentCanvas;

			BBRectangleF oRect = oDocumentCanvas.PDFToScreen(DropDownRect);
			oRect.Inflate(8.0f, 8.0f);

			using (Region oRegion = new Region(oRect.ToGDI()))
			{
				oDocumentCanvas.Invalidate(oRegion);
			}
		}

		#endregion

		#region drawing

		/// <summary>
		/// Re-syncs the list scroll bar's range and visibility before a light refresh, because zoom
		/// changes alter the pixel sizes.
		/// </summary>
		internal override void OnBeforeLightRefresh()
		{
			UpdateDropDownScrollBar();

			return;
		}

		/// <summary>
		/// Sets the scroll bar's range from the full list height versus the visible list height,
		/// both in pixels.
		/// </summary>
		private void UpdateDropDownScrollBar()
		{
			DocumentCanvas oDocumentCanvas = ActiveDocumentCanvas;

            DocumentContext oDocumentContext = oDocumentCanvas.DocumentContext;
            if (oDocumentContext == null)
                return;

            float fScale = oDocumentContext.Scale * Redline.BaseScaleY;

			BBRectangleF oDropDownRectPDF = DropDownRect;

			int iDropDownHeight = (int)oDocumentCanvas.PDFToScreen(oDropDownRectPDF).Height;
			// Height of all options at current zoom; compared with the visible list, which shows
			// at most 8 rows.
			int iHeight = (int)(PreferredHeight * fScale);

			m_oScrollBar.SuspendRefresh();

			// The scroll bar appears only when the options do not fit; otherwise the range equals
			// the visible height and nothing can scroll.
			if (iDropDownHeight < iHeight)
			{
				m_oScrollBar.Visible = true;
			}
			else
			{
				iHeight = iDropDownHeight;
				m_oScrollBar.Visible = false;
			}

			// Skipped when the list has no height, for example zero options with a zero font size,
			// so no empty range is set.
			if (iHeight > 0)
			{
                float fFontSize = m_oWidget.FontSize; 

                m_oScrollBar.Maximum = iHeight;
				m_oScrollBar.LargeChange = iDropDownHeight;
                // One arrow step moves one row pitch (1.15 font sizes) in pixels.
                m_oScrollBar.SmallChange = fFontSize * 1.15f * fScale;

				// Clamps the offset so the last page still fills the list; for example, content
				// 400 and visible 160 allow at most 240.
				if (DropDownScrollOffset > (iHeight - m_oScrollBar.LargeChange))
				{
					SetDropDownScrollOffset((int)(iHeight - m_oScrollBar.LargeChange));
				}
			}

			m_oScrollBar.Value = DropDownScrollOffset;

			// Refresh was suspended so the changes to range, visibility and value redraw only
			// once.
			m_oScrollBar.ResumeRefresh(true);
		}

		/// <summary>
		/// Places the scroll bar along the right edge of the list in screen pixels; Paint calls
		/// this again because zoom and scrolling move that edge.
		/// </summary>
		private void UpdateDropDownScrollBarPosition()
		{
			DocumentCanvas oDocumentCanvas = ActiveDocumentCanvas;

			BBRectangleF oDropDownRectPDF = DropDownRect;

			// Widening by half the border width lets the bar cover the border on that side.
			oDropDownRectPDF.Width += m_oWidget.BorderWidth * 0.5f;

			BBRectangleF oDropDownRect = oDocumentCanvas.PDFToScreen(oDropDownRectPDF);

			float fWidth = DocumentViewVScrollBar.DEFAULT_SCROLLBAR_WIDTH;
			// In a short list the bar narrows to a quarter of the list height; for example, a
			// 40-pixel list gets a 10-pixel bar. Only if the height is large enough is a narrow
			// list checked, and the bar there takes half the width.
			if (oDropDownRect.Height < (fWidth * 4))
			{
				fWidth = oDropDownRect.Height / 4;
			}
			else if (oDropDownRect.Width < (fWidth * 2))
			{
				fWidth = oDropDownRect.Width / 2;
			}

			BBRectangleF oScrollBarRect = new BBRectangleF(oDropDownRect.X + oDropDownRect.Width - fWidth, oDropDownRect.Y, fWidth, oDropDownRect.Height);
			m_oScrollBar.Bounds = oScrollBarRect;
		}

		#endregion

		#region layout

		/// <summary>
		/// Total list height for a number of rows: a 1.15 font-size pitch per row plus a 0.15
		/// margin. With font size 10 and 3 rows this gives 34.5 + 1.5 = 36.
		/// </summary>
		private float GetHeight(int pCount)
		{
            float fLineHeight = m_oWidget.FontSize;
            return fLineHeight * 1.15f * pCount + fLineHeight * (1.15f - 1.0f);
		}

		/// <summary>
		/// Rectangle of one option row in PDF space, following the same rotation and flip cases as
		/// DropDownRect and shifted by the scroll offset.
		/// </summary>
		private BBRectangleF GetItemRectangle(int pIndex)
		{
            float fLineHeight = m_oWidget.FontSize;
            float fLineSpace = 1.15f - 1.0f;
			// Distance from the field edge to the far side of row pIndex. With font size 10, row 0
			// is at 13 and row 1 at 24.5, and each row is 12.25 high, so neighbouring rows overlap
			// by 0.75.
			float fOffset = (pIndex + 1) * fLineHeight * 1.15f + fLineSpace * fLineHeight;
			float fHeight = fLineHeight * (fLineSpace * 1.5f + 1);

			BBRectangleF oTextAreaRect = m_oWidget.RectangleF;

			// Rotation picks the axis along which rows stack: vertical for 0 and 180, horizontal
			// for 90 and 270.
			int iRotation = m_oWidget.Page.Rotate % 360;
			switch (iRotation)
			{
				case 90:
				{
					if (m_bFlipPopup)
						return new BBRectangleF(oTextAreaRect.X + fOffset - m_fDropDownScrollOffset - fHeight - DropDownRect.Width, oTextAreaRect.Y, fHeight, oTextAreaRect.Height);
					else
						return new BBRectangleF(oTextAreaRect.X + fOffset - m_fDropDownScrollOffset + oTextAreaRect.Width - fHeight, oTextAreaRect.Y, fHeight, oTextAreaRect.Height);
				}

				case 180:
				{
					if (m_bFlipPopup)
						return new BBRectangleF(oTextAreaRect.X, oTextAreaRect.Y + fOffset - m_fDropDownScrollOffset - DropDownRect.Height - fHeight, oTextAreaRect.Width, fHeight);
					else
						return new BBRectangleF(oTextAreaRect.X, oTextAreaRect.Y + fOffset - m_fDropDownScrollOffset + oTextAreaRect.Height - fHeight, oTextAreaRect.Width, fHeight);
				}

				case 270:
				{
					if (m_bFlipPopup)
						return new BBRectangleF(oTextAreaRect.X - fOffset + m_fDropDownScrollOffset + DropDownRect.Width + oTextAreaRect.Width, oTextAreaRect.Y, fHeight, oTextAreaRect.Height);
					else
						return new BBRectangleF(oTextAreaRect.X - fOffset + m_fDropDownScrollOffset, oTextAreaRect.Y, fHeight, oTextAreaRect.Height);
				}

				default:
				{ 
					if (m_bFlipPopup)
						return new BBRectangleF(oTextAreaRect.X, oTextAreaRect.Y + oTextAreaRect.Height + DropDownRect.Height - fOffset + m_fDropDownScrollOffset, oTextAreaRect.Width, fHeight);
					else
						return new BBRectangleF(oTextAreaRect.X, oTextAreaRect.Y - fOffset + m_fDropDownScrollOffset, oTextAreaRect.Width, fHeight);
				}
			}
		}

		/// <summary>
		/// Returns the option under a PDF point, or -1 when the point is outside the list or on no
		/// row; where rows overlap, the lower index wins.
		/// </summary>
		private int FindItem(BBPointF pPoint)
		{
			AcroFormFieldChoiceComboBox oComboBoxField = m_oWidget.FormField as AcroFormFieldChoiceComboBox;

			BBRectangleF oDropDownRect = DropDownRect;
			if (oDropDownRect.Contains(pPoint))
			{
				for (int i=0; i<oComboBoxField.Options.Count; ++i)
				{
					BBRectangleF oItemRect = GetItemRectangle(i);
					if (oItemRect.Contains(pPoint))
					{
						return i;
					}
				}
			}

			return -1;
		}

		/// <summary>
		/// Height needed to show every option without scrolling, in PDF units.
		/// </summary>
		private float PreferredHeight
		{
			get
			{
				AcroFormFieldChoiceComboBox oComboBoxField = m_oWidget.FormField as AcroFormFieldChoiceComboBox;

				return GetHeight(oComboBoxField.Options.Count);
			}
		}

		/// <summary>
		/// Visible list rectangle in PDF space, at most 8 rows tall and placed against the field
		/// side chosen by rotation and m_bFlipPopup.
		/// </summary>
		private BBRectangleF DropDownRect
		{
			get
			{
				AcroFormFieldChoiceComboBox oComboBoxField = m_oWidget.FormField as AcroFormFieldChoiceComboBox;

				float fLineHeight = m_oWidget.FontSize;

                // The visible area is capped at 8 rows; longer lists scroll.
                int iHeight = (int)Math.Min(oComboBoxField.Options.Count, 8);

                float fHeight = GetHeight(iHeight);
				// Half the border width is inset on the two sides that run alongside the field, so
				// the list fits inside the field's border line.
				float fBorder = m_oWidget.BorderWidth * 0.5f;

				BBRectangleF oTextAreaRect = m_oWidget.RectangleF;

				int iRotation = m_oWidget.Page.Rotate % 360;
				switch (iRotation)
				{
					case 90:
					{
						if (m_bFlipPopup)
							return new BBRectangleF(oTextAreaRect.X - fHeight, oTextAreaRect.Y + fBorder, fHeight, oTextAreaRect.Height - fBorder * 2);
						else
							return new BBRectangleF(oTextAreaRect.X + oTextAreaRect.Width, oTextAreaRect.Y + fBorder, fHeight, oTextAreaRect.Height - fBorder * 2);
					}
					case 180:
					{
						if (m_bFlipPopup)
							return new BBRectangleF(oTextAreaRect.X + fBorder, oTextAreaRect.Y - fHeight, oTextAreaRect.Width - fBorder * 2, fHeight);
						else
							return new BBRectangleF(oTextAreaRect.X + fBorder, oTextAreaRect.Y + oTextAreaRect.Height, oTextAreaRect.Width - fBorder * 2, fHeight);
					}
					case 270:
					{
						if (m_bFlipPopup)
							return new BBRectangleF(oTextAreaRect.X + oTextAreaRect.Width, oTextAreaRect.Y + fBorder, fHeight, oTextAreaRect.Height - fBorder * 2);
						else
							return new BBRectangleF(oTextAreaRect.X - fHeight, oTextAreaRect.Y + fBorder, fHeight, oTextAreaRect.Height - fBorder * 2);
					}
					default:
					{ 
						// With no rotation, PDF y grows upward, so the unflipped list sits below
						// the field (Y - height) and the flipped list sits above it.
						if (m_bFlipPopup)
							return new BBRectangleF(oTextAreaRect.X + fBorder, oTextAreaRect.Y + oTextAreaRect.Height, oTextAreaRect.Width - fBorder * 2, fHeight);
						else
							return new BBRectangleF(oTextAreaRect.X + fBorder, oTextAreaRect.Y - fHeight, oTextAreaRect.Width - fBorder * 2, fHeight); 
					}
				}
			}
		}

		#endregion

		#region mouse interaction

		/// <summary>
		/// Left-click dispatcher, checked in this order: drop-down button, scroll bar, text area,
		/// list items, and finally anywhere else.
		/// </summary>
		public override void MouseDownLeft(System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
		{
			DocumentCanvas oDocumentCanvas = ActiveDocumentCanvas;

			BBRectangleF oTextArea = TextArea;
			BBRectangleF oDropDownRectPDF = DropDownRect;

			float fScale = oDocumentCanvas.DocumentContext.Scale * Redline.BaseScaleX;
			
			BBPointF oPointPDF = oDocumentCanvas.ScreenToPDF(e.Location.ToBB());

			AcroFormFieldChoiceComboBox oComboBoxField = m_oWidget.FormField as AcroFormFieldChoiceComboBox;

			// Button rectangle is supplied by the field for the current zoom and tested in PDF
			// coordinates.
			BBRectangleF oDropDownRect = oComboBoxField.GetDropDownButtonRect(fScale);
			if (oDropDownRect.Contains(oPointPDF))
			{
				m_oCursor = Cursors.Default;
				this.InputManager.SetDocumentViewCursor(Cursor);

				// A button click only opens the list; clicking it again while open does not close
				// it.
				if (!m_bDropped)
				{
					m_bDropped = true;

					// Flips when the unflipped list's screen bottom would exceed the canvas
					// height.
					if (oDocumentCanvas.PDFToScreen(DropDownRect).Bottom > oDocumentCanvas.Height)
					{
						m_bFlipPopup = true;
					}

					// Scrolls so that an active item past the first 8 is the last visible row; for
					// example, item 10 gives GetHeight(3), about 3.6 font sizes.
					if (m_iActiveItem > 7)
					{
						m_fDropDownScrollOffset = GetHeight(m_iActiveItem - 7);
						m_oScrollBar.Value = DropDownScrollOffset;
					}

					oDocumentCanvas.Invalidate();
				}
			}
			else
			{
				if (m_bDropped)
				{
					oDropDownRect = m_oScrollBar.Bounds;
					// Scroll bar bounds are in screen pixels, so the raw mouse location is used
					// here instead of the PDF point.
					if (m_oScrollBar.Visible && oDropDownRect.Contains(e.Location.ToBB()))
					{
						m_oScrollBar.MouseDownLeft(e);

						return;
					}
				}

				if (oTextArea.Contains(oPointPDF))
				{
					m_oCursor = CursorManager.SelectText;
					this.InputManager.SetDocumentViewCursor(Cursor);

					base.MouseDownLeft(e, pAnnotation);
				}
				else
				{
					if (m_bDropped && oDropDownRectPDF.Contains(oPointPDF))
					{
						// The click is handled here, so the following mouse-up is dropped even
						// when no row is hit.
						m_bSkipMouseUp = true; 

						int iIndex = FindItem(oDocumentCanvas.ScreenToPDF(e.Location.ToBB()));
						if (iIndex >= 0)
						{
							bool bShift = this.SHIFTDown;
							bool bCTRL = this.CTRLDown;
							String sOldValue = "";
							// With no entry selection the old value stays empty.
							if (m_iEntryItem >= 0)
								sOldValue = oComboBoxField.Options[m_iEntryItem].Value;
							String sOption = oComboBoxField.Options[iIndex].Option;
							String sValue = oComboBoxField.Options[iIndex].Value;
							int iSelStart = -1;
							int iSelEnd = -1;
							IRichTextCopyItem oRichTextCopyItem = null;
							// Runs the field's keystroke processing on the picked item; a false
							// result cancels the pick and leaves the list open.
							if (!oComboBoxField.ProcessKeystroke(sOldValue, null, CommitKeyEnu.Initial, bShift, bCTRL, ref sOption, ref sValue, ref oRichTextCopyItem, ref iSelStart, ref iSelEnd))
								return;
							// When processing changed the display text, the first option with that
							// text becomes the index; if none matches, the clicked index is kept.
							if (sOption != oComboBoxField.Options[iIndex].Option)
							{
								for (int k = 0; k < oComboBoxField.Options.Count; k++)
								{
									if (oComboBoxField.Options[k].Option == sOption)
									{
										iIndex = k;
										break;
									}
								}
							}
							// With commit-on-change, the pick is written to the field at once and
							// editing ends; otherwise only the editor text changes and the list
							// closes until a later commit.
							if (oComboBoxField.CommitOnSelChange)
							{
								// Set before the write, so Reset keeps the new selection instead
								// of restoring the entry item.
								m_bCommittedValue = true;

								oComboBoxField.SelectedIndex = iIndex;

								String sTemp = sOption;

								// The cursor moves to the start before the option text replaces
								// the editor content.
								m_oRichTextEditor.UpdateCursor(0, -1, true);

								RichText.LoadFlatText(sTemp);

								InputManager.SetDefaultInteraction(false);
							}
							else
							{
								m_iActiveItem = iIndex;
								String sTemp = sOption;

								m_oRichTextEditor.UpdateCursor(0, -1, true);

								RichText.LoadFlatText(sTemp);
								
								m_bDropped = false;

								oDocumentCanvas.Invalidate();
							}
						}
					}
					else
					{
						// A click outside both the field and the list returns to the default mode
						// when the base class leaves this one.
						m_sReturnInterractionMode = InputManager.DefaultInterractionMode;

						base.MouseDownLeft(e, pAnnotation);
					}
				}
			}
		}

		/// <summary>
		/// A click on any widget of the active page is sent to the input manager so that widget
		/// gets the click; other clicks go to the base handler.
		/// </summary>
		protected override void CallRootMouseDown(System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
		{
			DocumentCanvas oDocumentCanvas = ActiveDocumentCanvas;
			DocumentContext oDocumentContext = oDocumentCanvas.DocumentContext;
			Page oPage = oDocumentContext.ActivePage;

			bool bSkip = false;
			foreach (Annotation oAnnotation in oPage.Annotations)
			{
				AnnotationWidget oWidget = oAnnotation as AnnotationWidget;
				if (oWidget != null)
				{
					if (oDocumentCanvas.PDFToScreen(oDocumentContext.GetAnnotationRect(oWidget)).Contains(e.Location.ToBB()))
					{
						bSkip = true;

						break;
					}
				}
			}

			// Focus is cleared in both cases, before the click is dispatched again.
			oDocumentContext.ClearFocusedAnnotation();

			if (bSkip)
			{
				this.InputManager.MouseDown(e);
			}
			else
			{
				base.CallRootMouseDown(e, pAnnotation);
			}
		}

		public override void MouseMove(DocumentCanvas pDocumentCanvas, System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
		{
			BBPoint oPoint = e.Location.ToBB();
			BBRectangleF oScrollBarRect = m_oScrollBar.Bounds;
			
			// While the list is open, moves over its visible scroll bar go to the bar only.
			if (m_bDropped && m_oScrollBar.Visible && oScrollBarRect.Contains(oPoint))
			{
				m_oScrollBar.MouseMove(e, this.InputManager);
			}
			else
			{
				BBPointF oPointPDF = pDocumentCanvas.ScreenToPDF(oPoint);

				if (m_bDropped)
				{
					BBRectangleF oDropDownRectPDF = DropDownRect;
					if (oDropDownRectPDF.Contains(oPointPDF))
					{
						m_oCursor = Cursors.Default;
						this.InputManager.SetDocumentViewCursor(Cursor);

						// Hovering moves the highlight, and only a changed index repaints the
						// list; moves inside the list never reach the base handler.
						int iIndex = FindItem(pDocumentCanvas.ScreenToPDF(oPoint));
						if (iIndex >= 0)
						{
							if (iIndex != m_iActiveItem)
							{
								m_iActiveItem = iIndex;

								InvalidateDropDown();
							}
						}

						return;
					}
				}

				bool bInWidget = false;

				AnnotationWidget oWidget = null;
				DocumentContext oDocumentContext = pDocumentCanvas.DocumentContext;
				foreach (Annotation oAnnotation in oDocumentContext.ActivePage.Annotations)
				{
					oWidget = oAnnotation as AnnotationWidget;
					if (oWidget != null)
					{
						if (pDocumentCanvas.PDFToScreen(oDocumentContext.GetAnnotationRect(oWidget)).Contains(oPoint))
						{
							bInWidget = true;

							break;
						}
					}
				}

				// Over another widget, hover handling is passed to ProcessMouseMoveWidget with the
				// widget that was hit.
				if (bInWidget)
				{
					ProcessMouseMoveWidget(pDocumentCanvas, e, oWidget);
				}
				else
				{
					// The text area is widened by SelectionBuffer so the text cursor shows
					// slightly beyond its edge.
					BBRectangleF oScreenTextArea = pDocumentCanvas.ScreenToPDF(ScreenTextArea);
					oScreenTextArea.Inflate(SelectionBuffer, SelectionBuffer);

					if (oScreenTextArea.Contains(oPointPDF))
					{
						m_oCursor = CursorManager.SelectText;
					}
					else
					{
						m_oCursor = DefaultCursor;
					}

					base.MouseMove(pDocumentCanvas, e, pAnnotation);
				}
			}
		}

		public override void MouseMoveLeft(System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
		{
			// A drag that began on the scroll bar keeps scrolling even after the pointer leaves
			// the bar.
			if (m_oScrollBar.IsMouseDownLeft)
			{
				m_oScrollBar.MouseMoveLeft(e);
			}
			else
			{
				base.MouseMoveLeft(e, pAnnotation);

				// After a drag selection the view is scrolled horizontally to keep the cursor
				// visible.
				ForceCursorVisible(false);
			}
		}

		public override void MouseUpLeft(System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
		{
			// Only the one mouse-up after an item click is dropped; the flag then clears.
			if (m_bSkipMouseUp)
			{
				m_bSkipMouseUp = false;
			}
			else
			{
				if (m_oScrollBar.IsMouseDownLeft)
				{
					m_oScrollBar.MouseUpLeft(e);
				}
				else
				{
					base.MouseUpLeft(e, pAnnotation);
				}
			}
		}

		#endregion

		#region key processing

		/// <summary>
		/// Up and Down move the active item inside 0 to Count - 1 and show its text, without
		/// changing SelectedIndex. They return true even at the ends, so the base never sees them.
		/// </summary>
		public override bool KeyDown(System.Windows.Forms.KeyEventArgs e)
		{
			AcroFormFieldChoiceComboBox oComboBoxField = m_oWidget.FormField as AcroFormFieldChoiceComboBox;

			switch(e.KeyData)
			{
				case System.Windows.Forms.Keys.Up:
				{
					if (m_iActiveItem > 0)
					{
						--m_iActiveItem;

						String sTemp = oComboBoxField.Options[m_iActiveItem].Option;

						m_oRichTextEditor.UpdateCursor(0, -1, true);

						RichText.LoadFlatText(sTemp);

						ActiveDocumentCanvas.Invalidate();
					}

					return true;
				}

				case System.Windows.Forms.Keys.Down:
				{
					if (m_iActiveItem < (oComboBoxField.Options.Count - 1))
					{
						++m_iActiveItem;

						String sTemp = oComboBoxField.Options[m_iActiveItem].Option;

						m_oRichTextEditor.UpdateCursor(0, -1, true);

						RichText.LoadFlatText(sTemp);

						ActiveDocumentCanvas.Invalidate();
					}

					return true;
				}
			}

			bool bResult = base.KeyDown(e);

            // The base may have ended editing, so the cursor is kept in view only when this
            // interaction is still current and the key was not Escape or Tab.
            if (e.KeyCode != Keys.Escape
                && e.KeyCode != Keys.Tab
                && this.InputManager.CurrentInteraction.Key == "EditComboBoxContent")
            {
				ForceCursorVisible(e.KeyCode == System.Windows.Forms.Keys.Delete || e.KeyCode == System.Windows.Forms.Keys.Back);
			}

			return bResult;
		}

		public override void KeyPress(System.Windows.Forms.KeyPressEventArgs e)
		{
			base.KeyPress(e);

			if (this.InputManager.CurrentInteraction.Key == "EditComboBoxContent")
			{
				// Character codes 8 (backspace) and 127 (delete) count as deletions, which lets
				// ForceCursorVisible scroll back toward the text end.
				ForceCursorVisible(e.KeyChar == 8 || e.KeyChar == 127);
			}
		}

		/// <summary>
		/// Adjusts the horizontal text scroll so the cursor stays inside the text area, keeping a
		/// buffer of at least 2 PDF units from the edges.
		/// </summary>
		public void ForceCursorVisible(bool pDidDelete)
		{
			DocumentCanvas oDocumentCanvas = ActiveDocumentCanvas;

			// GetCursor gives the cursor's top and bottom points; only the top X is used to decide
			// the scroll.
			BBPointF[] aBBPointF = m_oRichTextEditor.GetCursor();

			BBPointF oBBPointFTop = ConvertRichTextToDocumentView(aBBPointF[0].X, aBBPointF[0].Y);
			BBPointF oBBPointFBottom = ConvertRichTextToDocumentView(aBBPointF[1].X, aBBPointF[1].Y);

			BBRectangleF oTextArea = oDocumentCanvas.PDFToScreen(TextArea);

			int iWidth = (int)oTextArea.Width;

            DocumentContext oDocumentContext = oDocumentCanvas.DocumentContext;

            float fBuffer = Math.Max(2.0f, BorderWidth * 2.0f) * oDocumentContext.Scale * Redline.BaseScaleX;

			float fDelta = 0;

			// A cursor left of the area scrolls back by the gap plus the buffer. For example, with
			// area X 100, width 200 and buffer 4, a cursor at 310 gives a delta of 310 - 300 + 4 =
			// 14.
			if (oBBPointFTop.X < oTextArea.X)
			{
				fDelta = oBBPointFTop.X - oTextArea.X - fBuffer;
			}
			else if (oBBPointFTop.X > (oTextArea.X + iWidth - fBuffer))
			{
				fDelta = oBBPointFTop.X - (oTextArea.X + iWidth) + fBuffer;
			}
			else if ((m_fHScrollOffset != 0) && pDidDelete)
			{
				BBPointF oBBPointFTemp = m_oRichTextEditor.GetEndCursorPosition();
				oBBPointFTemp = ConvertRichTextToDocumentView(oBBPointFTemp.X, oBBPointFTemp.Y);

				if (oBBPointFTemp.X < (oTextArea.X + iWidth - fBuffer))
				{
					fDelta = oBBPointFTemp.X - (oTextArea.X + iWidth) + fBuffer;
				}
			}

			if (fDelta != 0)
			{
				int iOffset = HScrollOffset;
				iOffset += (int)fDelta;
				// The offset never goes below 0, so text is never shifted right of its start.
				if (iOffset < 0)
				{
					iOffset = 0;
				}

				SetHScrollOffset(iOffset);

				InvalidateRichText(false);
			}
		}

		#endregion

		#region painting

		public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
		{
			base.Paint(pDocumentCanvas, pGraphics);

			// The list is painted after the base content, so it covers whatever lies beneath it.
			if (m_bDropped)
			{
				float fScale = pDocumentCanvas.DocumentContext.Scale * Redline.BaseScaleX;

				BBRectangleF oDropDownRect = pDocumentCanvas.PDFToScreen(DropDownRect);
				BBColor oColor = m_oWidget.BackgroundColor;
				if (Annotation.IsColorTransparent(oColor))
					oColor = BBColor.White;

				IPDFBrush oBrush = pGraphics.CreateBrush(oColor);
				pGraphics.FillRectangle(oBrush, oDropDownRect);
				oBrush.Dispose();

				// The highlight is clipped to the list, so a partly scrolled-out active row does
				// not paint outside it.
				if (m_iActiveItem >= 0)
				{
					const GSCloneEnum enumGSClone = GSCloneEnum.Clip | GSCloneEnum.Transforms;
					pGraphics.PushGS(enumGSClone);
                    pGraphics.IntersectClip(oDropDownRect);

					BBRectangleF oRect = pDocumentCanvas.PDFToScreen(GetItemRectangle(m_iActiveItem));

					IPDFBrush oSelectedBackgroundBrush = pGraphics.CreateBrush(BBColor.BB_LIGHTBLUE);
					pGraphics.FillRectangle(oSelectedBackgroundBrush, oRect);
					oSelectedBackgroundBrush.Dispose();
					
					pGraphics.PopGS();
				}

				// Outline width is the widget border width, at least 1, scaled to pixels.
				IPDFPen oPen = pGraphics.CreatePen(m_oScrollBar.Color.ToBBColor(), fScale * Math.Max(1, m_oWidget.BorderWidth));
				pGraphics.DrawRectangle(oPen, oDropDownRect);
				oPen.Dispose();

				{
					const GSCloneEnum enumGSClone = GSCloneEnum.Clip | GSCloneEnum.Transforms;
					pGraphics.PushGS(enumGSClone);
                    pGraphics.IntersectClip(oDropDownRect);

					AcroFormFieldChoiceComboBox oComboBoxField = m_oWidget.FormField as AcroFormFieldChoiceComboBox;

					AFontItem oFontItem = m_oWidget.FontItem;
					AFont oAFont = oFontItem.Font;

					float fFontSize = m_oWidget.FontSize;
					float fDisplaySize = fFontSize * fScale;
					float fOffset = DropDownScrollOffset;

					// The origin is set 2 PDF units in from the list's left edge and moved up by
					// the scroll offset. It is then scaled by the font display size so text is
					// laid out in font-size units, and moved down 1 unit to the first baseline.
					pGraphics.TranslateTransform(oDropDownRect.Location.X + (2 * fScale), oDropDownRect.Location.Y - fOffset);
					pGraphics.ScaleTransform(fDisplaySize, fDisplaySize);
					pGraphics.TranslateTransform(0, 1.0f);
					
					IPDFBrush oForeBrush = pGraphics.CreateBrush(m_oWidget.TextColor);

					IPDFBrush oHighlightTextBrush = pGraphics.CreateBrush(PDFColors.Black);

					for (int i=0; i<oComboBoxField.Options.Count; i++)
					{
						// Screen baseline of row i, repeating the transform arithmetic so rows
						// outside the list can be skipped without drawing.
						float fDim = oDropDownRect.Location.Y - fOffset + fDisplaySize + (i * fDisplaySize * 1.15f);
						// Font ascent and descent are in thousandths of the font size; subtracting
						// both puts fTop above the baseline and, for a negative descent, fBottom
						// below it.
						float fTop = fDim - (fDisplaySize * (oFontItem.Ascent / 1000.0f));
						float fBottom = fDim - (fDisplaySize * (oFontItem.Descent / 1000.0f));

						if (fBottom >= oDropDownRect.Top && fTop <= oDropDownRect.Bottom)
						{
							AcroFormFieldChoice.ChoiceOptionItem oChoice = oComboBoxField.Options[i];
							// The active row is drawn in black over the light blue highlight;
							// other rows use the widget text colour.
							IPDFBrush oBrush2 = (i == m_iActiveItem)? oHighlightTextBrush : oForeBrush;

							String sText = oChoice.Option;
							if (sText != null)
							{
                                FontRenderer.DrawString(pGraphics, oAFont, oBrush2, sText, (int)fFontSize);
							}
						}

						// Each row moves the origin down one 1.15 pitch, whether or not it was
						// drawn, so later rows stay aligned.
						pGraphics.TranslateTransform(0, 1.15f);
					}

					oForeBrush.Dispose();
					oHighlightTextBrush.Dispose();

					pGraphics.PopGS();
				}

				UpdateDropDownScrollBarPosition();

				m_oScrollBar.Paint(pGraphics);
			}
		}

		#endregion

		#region edit rich text property overrides

		protected override bool FlipPenInputLauncherPosition
		{
			get
			{
				// The pen input launcher is placed on the side opposite the list.
				return !m_bFlipPopup;
			}
		}

		protected override Annotation Annotation
		{
			get
			{
				return m_oWidget;
			}
		}

		/// <summary>
		/// Field rectangle minus a strip as wide as DEFAULT_SCROLLBAR_WIDTH pixels at the current
		/// zoom; rotation picks the side that loses the strip.
		/// </summary>
		public override BBRectangleF TextArea
		{
			get
			{
				DocumentContext oDocumentContext = ActiveDocumentCanvas.DocumentContext;
				if (oDocumentContext == null)
					return BBRectangleF.Empty;

                float fScale = oDocumentContext.Scale * Redline.BaseScaleX;

				BBRectangleF oTextAreaRect = m_oWidget.RectangleF;

				float fScrollBarWidth = DocumentViewVScrollBar.DEFAULT_SCROLLBAR_WIDTH / fScale;

				int iRotation = m_oWidget.Page.Rotate % 360;
				switch (iRotation)
				{
					case 90:
					{
						return new BBRectangleF(oTextAreaRect.X, oTextAreaRect.Y, oTextAreaRect.Width, oTextAreaRect.Height - fScrollBarWidth);
					}

					case 180:
					{
						return new BBRectangleF(oTextAreaRect.X + fScrollBarWidth, oTextAreaRect.Y, oTextAreaRect.Width - fScrollBarWidth, oTextAreaRect.Height);
					}

					case 270:
					{
						return new BBRectangleF(oTextAreaRect.X, oTextAreaRect.Y + fScrollBarWidth, oTextAreaRect.Width, oTextAreaRect.Height - fScrollBarWidth);
					}

					default:
					{ 
						return new BBRectangleF(oTextAreaRect.X, oTextAreaRect.Y, oTextAreaRect.Width - fScrollBarWidth, oTextAreaRect.Height);
					}
				}
			}
		}

		public override PDFRichText RichText
		{
			get
			{
				// Text edited by the base class belongs to the field itself, so CommitText reads
				// it back from the same object.
				return (m_oWidget.FormField as AcroFormFieldChoiceComboBox).RichText;
			}
		}

		public override BBColor InteriorColor
		{
			get
			{
				BBColor oColor = m_oWidget.BackgroundColor;
				if (Annotation.IsColorTransparent(oColor))
					oColor = BBColor.White;
				return oColor;
			}
		}

		protected override bool ClipInsideBorder
		{
			get
			{
				return true;
			}
		}

		protected override bool DrawBorder
		{
			get
			{
				return true;
			}
		}

		protected override BBColor BorderColor
		{
			get
			{
				return m_oWidget.BorderColor;
			}
		}

		protected override float BorderWidth
		{
			get
			{
				return m_oWidget.BorderWidth;
			}
		}

		#endregion

		#region edit rich text override methods

        /// <summary>
        /// Sends the flat editor text to the field with the key that ended editing; the field's
        /// result decides whether LeaveMode may proceed.
        /// </summary>
        public override bool CommitText()
		{
			// Marked committed even when the field rejects the text, so Reset will not restore the
			// entry selection afterwards.
			m_bCommittedValue = true;
            
			CommitKeyEnu eCommitKey = CommitKeyEnu.Mouse;
			// Any commit mode without its own case is reported as a mouse commit.
			switch (m_eCommitMode)
			{
				case CommitModeEnu.Mouse:
				{
	                eCommitKey = CommitKeyEnu.Mouse;
					break;
				}
				case CommitModeEnu.Enter:
				{
					eCommitKey = CommitKeyEnu.Enter;
					break;
				}
				case CommitModeEnu.Tab:
				{
					eCommitKey = CommitKeyEnu.Tab;
					break;
				}
			}

            bool bValid = (m_oWidget.FormField as AcroFormFieldChoiceComboBox).SetCustomText(eCommitKey, RichText.GetFlatText());

            return bValid;
		}

		#endregion

		#region dictatorial display

		public override ARTRenderer.DisplayModeEnu DisplayMode
		{
			get
			{
				return ARTRenderer.DisplayModeEnu.MULTI_LINE;
			}
		}

		public override ARTRenderer.WordWrapModeEnu WordWrapMode
		{
			get
			{
				return ARTRenderer.WordWrapModeEnu.Character;
			}
		}

		#endregion

		#region transformation

		/// <summary>
		/// Runs the field's keystroke processing on typed text; pText and the selection may be
		/// rewritten, and false rejects the input.
		/// </summary>
		public override bool TransformText(bool pShift, bool pCtrl, ref string pText, ref PDF.Fonts.RichText.IRichTextCopyItem pRichText, ref int pSelStart, ref int pSelEnd)
		{
			AcroFormFieldChoiceComboBox oComboBoxField = m_oWidget.FormField as AcroFormFieldChoiceComboBox;

			String sOldValue = RichText.GetFlatText();
			String sValue = "";

			// Focus changes requested during processing are held back; PostTransformText performs
			// the last one requested and clears both flags.
			JSField.DELAY_FOCUS = true;

            bool bProcessed = oComboBoxField.ProcessKeystroke(sOldValue, null, CommitKeyEnu.Initial, pShift, pCtrl, ref pText, ref sValue, ref pRichText, ref pSelStart, ref pSelEnd);

			return bProcessed;
		}

		public override void PostTransformText()
		{
			if (JSField.DELAY_FOCUS_FIELD != null)
			{
				m_oWidget.Document.Documents.DoFormFieldDoFocus(JSField.DELAY_FOCUS_FIELD);
			}

			JSField.DELAY_FOCUS = false;
			JSField.DELAY_FOCUS_FIELD = null;
		}

		#endregion

		#region field properties

		public override bool Locked
		{
			get
			{
				// The field is locked when its edit flag is off, so only list picks can change it.
				return !(m_oWidget.FormField as AcroFormFieldChoiceComboBox).EditFlag;
			}
		}

		#endregion

		#region tab handling

		/// <summary>
		/// Tab commits and moves focus, Shift+Tab moving backward; Ctrl+Tab is ignored.
		/// </summary>
		protected override void OnTabKey(bool pShift, bool pCTRL)
		{
			if (pCTRL)
				return;

			DocumentContext oDocumentContext = ActiveDocumentCanvas.DocumentContext;
			if (oDocumentContext == null)
				return;

			// Tells CommitText to report Tab as the commit key.
			m_eCommitMode = CommitModeEnu.Tab;

			// Focus moves only when leaving succeeds, so rejected text keeps the editor on this
			// field.
			if (LeaveMode("PanZoom"))
			{
				if (pShift)
				{
					oDocumentContext.PreviousAnnotation();
				}
				else
				{
					oDocumentContext.NextAnnotation();
				}
			}
		}

		#endregion

		public override bool ShowContextMenuProperties
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Draws an open outline of the top, left and bottom sides only, leaving the right side
		/// undrawn. The top and bottom lines run half a pen width past the right edge.
		/// </summary>
		protected override void ProcessDrawBorder(APDFGraphics pGraphics, BBRectangleF pBorderRect, IPDFPen pPen, float pBorderWidth)
		{
            float fOffset = pBorderWidth * 0.5f;

            BBPointF[] aBBPointF = 
                new BBPointF[]
                    {
                        new BBPointF(pBorderRect.X + pBorderRect.Width + fOffset, pBorderRect.Y),
                        new BBPointF(pBorderRect.X, pBorderRect.Y),
                        new BBPointF(pBorderRect.X, pBorderRect.Y + pBorderRect.Height),
                        new BBPointF(pBorderRect.X + pBorderRect.Width + fOffset, pBorderRect.Y + pBorderRect.Height)
                    };

            IPDFGraphicsPath oGraphicsPath = pGraphics.CreateGraphicsPath();
            oGraphicsPath.AddLines(aBBPointF);

            pGraphics.DrawPath(pPen, oGraphicsPath);
			oGraphicsPath.Dispose();
		}
	}
}
