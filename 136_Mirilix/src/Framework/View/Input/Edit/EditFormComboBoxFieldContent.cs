/*
 * Runs the in-place editing of a combo-box form field: an editable text area inside the widget,
 * plus a drop-down list of the field's options that is painted over the page with its own vertical
 * scroll bar. Init binds to the current input annotation and records the field's selection, and
 * Reset puts that selection back unless a commit happened. Mouse and key handlers move a
 * highlighted option index, load that option's text into the field's rich text, and either commit
 * at once or close the list. Scroll offsets are stored in PDF units and turned into screen pixels
 * through the current zoom, so the list keeps its place when the scale changes. Geometry for the
 * list, its rows and the text area is worked out for each page rotation.
 */
using System;
using System.Windows.Forms;

using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Forms;
using DradeZa.Fonts.Cache;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.JavaScript;

using AcroChoice = DradeZa.Forms.AcroFormFieldChoice;
using AcroComboBox = DradeZa.Forms.AcroFormFieldChoiceComboBox;

using Mirilix.Framework.View.Controls;

using PDFColors = DradeZa.PDFGraphics.Rendering.PDFColors;
using IPDFBrush = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBrush;
using IPDFPen = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFPen;
using FontRenderer = DradeZa.PDFGraphics.Rendering.FontRenderer;

using BBColor = Mirilix.Core.Graphics.BBColor;
using BBMatrix = Mirilix.Core.Graphics.BBMatrix;
using BBRectangleF = Mirilix.Core.Graphics.BBRectangleF;

namespace Mirilix.Framework.View.Input.Edit
{
	public class EditFormComboBoxFieldContent : AEditRichText
	{
		/// <summary>
		/// Widget being edited; it is set by Init and cleared by Reset, and nearly every member
		/// reads its FormField as the combo box.
		/// </summary>
		private AnnotationWidget m_oWidget;
		/// <summary>
		/// Scroll bar for the drop-down list; it works in screen pixels while the offsets below are
		/// in PDF units.
		/// </summary>
		private DocumentViewVScrollBar m_oScrollBar;
		/// <summary>
		/// Vertical list offset in PDF units; VScrollOffset and SetVScrollOffset convert it to and
		/// from pixels.
		/// </summary>
		private float m_fVScrollOffset;
		/// <summary>
		/// Horizontal text offset in PDF units, exposed in pixels through HScrollOffset.
		/// </summary>
		private float m_fHScrollOffset;
		private bool m_bDropDownOpen;
		/// <summary>
		/// When true the list is placed on the other side of the widget; it becomes true when the
		/// list would run past the bottom of the canvas, and only Init turns it back to false.
		/// </summary>
		private bool m_bDropUp;
		/// <summary>
		/// Set once the field has been committed, so Reset does not restore the entry selection
		/// over a committed value.
		/// </summary>
		private bool m_bCommitted;
		/// <summary>
		/// Swallows the mouse-up that follows a click on a list option, so the base class does not
		/// treat it as the end of a text selection.
		/// </summary>
		private bool m_bIgnoreMouseUp;
		/// <summary>
		/// Option that is highlighted in the list and moved by arrow keys and hover; it is not
		/// written to the field unless CommitOnSelChange applies.
		/// </summary>
		private int m_iSelectedIndex;
		/// <summary>
		/// Field selection at the time Init ran, written back to the field by Reset.
		/// </summary>
		private int m_iEntryIndex;
		private Cursor m_oCursor;

		/// <summary>
		/// The scroll bar is created and subscribed once here; Init only recolours it and resets
		/// its position for each widget.
		/// </summary>
		public EditFormComboBoxFieldContent(string pKey)
			: base(pKey)
		{
			this.m_oScrollBar = new DocumentViewVScrollBar();
			this.m_oScrollBar.OnScroll += this.OnScrollBarScroll;
			this.m_bDropDownOpen = false;
			this.m_bDropUp = false;
			this.m_bCommitted = false;
			this.m_bIgnoreMouseUp = false;
			this.m_fHScrollOffset = 0f;
			this.m_oCursor = Cursors.Default;
		}

		/// <summary>
		/// Editing is allowed only when the document's security flags allow form fields to be
		/// filled.
		/// </summary>
		public override bool ValidateSecurity(DradeZa.Security.DocSecurityFlags pDocSecurityFlags)
		{
			return pDocSecurityFlags.CanFillFormFields;
		}

		/// <summary>
		/// Clicks go to the field content, not to annotation selection.
		/// </summary>
		public override bool AllowAnnotationSelection
		{
			get { return false; }
		}

		public override bool AllowAnnotationTriggers
		{
			get { return true; }
		}

		public override Cursor Cursor
		{
			get
			{
				return (this.m_oCursor);
			}
		}

		/// <summary>
		/// A dirty edit is committed before the mode may change. If the commit is refused, the
		/// editor reloads the field, selects all text and returns false so the user stays in the
		/// field. ClearDirty sits in finally, so the dirty flag is cleared on success, on refusal
		/// and when CommitText throws.
		/// </summary>
		protected override bool LeaveMode(string pNewInterractionMode)
		{
			if (this.m_oRichTextEditor.Dirty)
			{
				try
				{
					if (!this.CommitText())
					{
						this.Init();
						this.m_oRichTextEditor.SelectAll();
						return (false);
					}
				}
				finally
				{
					this.m_oRichTextEditor.ClearDirty();
				}
			}

			return (base.LeaveMode(pNewInterractionMode));
		}

		/// <summary>
		/// Binds to the annotation that InputManager marks as current. If that is not a widget
		/// whose form field is a combo box, control falls back to the default interaction. If the
		/// canvas has no document context, the method returns before any state changes.
		/// </summary>
		public override void Init()
		{
			DocumentCanvas dc = this.ActiveDocumentCanvas;
			DocumentContext dcontext = dc.DocumentContext;

			if (dcontext == null)
			{
				return;
			}

			this.m_oWidget = Redline.Core.InputManager.CurrentInputAnnotation as AnnotationWidget;

			if (this.m_oWidget == null)
			{
				Redline.Core.InputManager.SetDefaultInteraction(false);
				return;
			}

			AcroComboBox acb = this.m_oWidget.FormField as AcroComboBox;

			if (acb == null)
			{
				Redline.Core.InputManager.SetDefaultInteraction(false);
				return;
			}

			// Both indices start from the field's selection; m_iEntryIndex keeps the value Reset
			// needs for a rollback.
			this.m_iSelectedIndex = acb.SelectedIndex;
			this.m_iEntryIndex = this.m_iSelectedIndex;
			this.m_bDropDownOpen = false;
			this.m_bDropUp = false;
			this.m_bCommitted = false;
			this.m_oCursor = Cursors.Default;

			// This needs m_oWidget, so it must run after the widget checks and not before.
			this.UpdateScrollBarBounds();

			base.Init();

			BBColor bd = this.m_oWidget.BorderColor;

			// A transparent border would leave the list outline and the scroll bar invisible, so
			// black is used instead.
			if (Annotation.IsColorTransparent(bd))
			{
				bd = BBColor.Black;
			}

			this.m_oScrollBar.Color = bd.ToGDIColor();

			this.SetVScrollOffset(0f);
			this.m_oScrollBar.Value = 0;
			this.UpdateScrollBar();

			dc.Invalidate();
		}

		/// <summary>
		/// Rolls back a selection that was never committed, then releases the widget. The write is
		/// skipped when both the field and the entry index are -1, since there is nothing to
		/// restore.
		/// </summary>
		public override void Reset()
		{
			base.Reset();

			if (this.m_oWidget != null)
			{
				AcroComboBox acb = this.m_oWidget.FormField as AcroComboBox;

				if (acb != null && !this.m_bCommitted)
				{
					if (acb.SelectedIndex != -1 || this.m_iEntryIndex != -1)
					{
						acb.SelectedIndex = this.m_iEntryIndex;
					}
				}

				this.m_oWidget = null;
			}

			this.ActiveDocumentCanvas.Invalidate();
		}

		/// <summary>
		/// Pixel form of m_fVScrollOffset, truncated to int. At a total Y scale of 1.5 a stored
		/// offset of 20 gives 30 pixels. It returns 0 when no document is open.
		/// </summary>
		private int VScrollOffset
		{
			get
			{
				DocumentContext dcontext = this.ActiveDocumentCanvas.DocumentContext;

				if (dcontext == null)
				{
					return (0);
				}

				float yscale = dcontext.Scale * Redline.BaseScaleY;

				return ((int)(this.m_fVScrollOffset * yscale));
			}
		}

		/// <summary>
		/// Takes a pixel value and stores it in PDF units by dividing by the Y scale, so 30 pixels
		/// at scale 1.5 is stored as 20. It does nothing when no document context exists.
		/// </summary>
		private void SetVScrollOffset(float value)
		{
			DocumentContext dcontext = this.ActiveDocumentCanvas.DocumentContext;

			if (dcontext == null)
			{
				return;
			}

			float yscale = dcontext.Scale * Redline.BaseScaleY;

			this.m_fVScrollOffset = value / yscale;
		}

		/// <summary>
		/// The scroll bar reports pixels; the value is truncated to a whole pixel before
		/// conversion, and only the list area is repainted.
		/// </summary>
		private void OnScrollBarScroll(float value)
		{
			this.SetVScrollOffset((int)value);

			this.InvalidateDropDown();
		}

		public override int HScrollOffset
		{
			get
			{
				DocumentContext dcontext = this.ActiveDocumentCanvas.DocumentContext;

				if (dcontext == null)
				{
					return (0);
				}

				float xscale = dcontext.Scale * Redline.BaseScaleX;

				return ((int)(this.m_fHScrollOffset * xscale));
			}
		}

		/// <summary>
		/// Inverse of HScrollOffset: pixels are divided by the X scale and kept in PDF units.
		/// </summary>
		private void SetHScrollOffset(int value)
		{
			DocumentContext dcontext = this.ActiveDocumentCanvas.DocumentContext;

			if (dcontext == null)
			{
				return;
			}

			float xscale = dcontext.Scale * Redline.BaseScaleX;

			this.m_fHScrollOffset = value / xscale;
		}

		/// <summary>
		/// Repaints only the list's screen area, grown by 8 pixels on each side so the border
		/// stroke and the scroll bar edge are redrawn too.
		/// </summary>
		void InvalidateDropDown()
		{
			DocumentCanvas dc = this.ActiveDocumentCanvas;

			BBRectangleF screenBorderRect = dc.PDFToScreen(this.DropDownRect);

			screenBorderRect.Inflate(8f, 8f);

			using (System.Drawing.Region region = new System.Drawing.Region(screenBorderRect.ToGDI()))
			{
				dc.Invalidate(region);
			}
		}

		internal override void OnBeforeLightRefresh()
		{
			this.UpdateScrollBar();
		}

		/// <summary>
		/// Syncs the scroll bar with the list: dh is the visible list height and evh the full list
		/// height, both in pixels. When all options fit, the bar is hidden and its range shrinks to
		/// the visible height. The offset is clamped so the last row cannot scroll above the bottom
		/// of the list. With font size 10 at scale 1 and 12 options, evh is 139 and dh is about 93,
		/// so the offset is held at or below about 46 pixels.
		/// </summary>
		private void UpdateScrollBar()
		{
			DocumentCanvas dc = this.ActiveDocumentCanvas;
			DocumentContext dcontext = dc.DocumentContext;

			if (dcontext == null)
			{
				return;
			}

			float yscale = dcontext.Scale * Redline.BaseScaleY;

            BBRectangleF textrect = this.DropDownRect;
			BBRectangleF inrect = dc.PDFToScreen(textrect);
			int dh = (int)inrect.Height;
            int evh = (int)(this.FullListHeight * yscale);

			// Refresh is suspended so changes to range, step sizes and value repaint the bar once,
			// in ResumeRefresh.
			this.m_oScrollBar.SuspendRefresh();

			if (dh >= evh)
			{
				evh = dh;

				this.m_oScrollBar.Visible = false;
			}
			else
			{
				this.m_oScrollBar.Visible = true;
			}

			if (evh > 0)
			{
				// FontSize is in PDF units while Maximum and LargeChange are screen pixels;
				// SmallChange is scaled to pixels like them.
				float fh = this.m_oWidget.FontSize;

				this.m_oScrollBar.Maximum = evh;
				this.m_oScrollBar.LargeChange = dh;
				// One small step equals one row, which is the 1.15 line height used by
				// GetListHeight.
				this.m_oScrollBar.SmallChange = fh * 1.15f * yscale;

				int dy = this.VScrollOffset;

				if (dy > evh - this.m_oScrollBar.LargeChange)
				{
                    this.SetVScrollOffset((int)(evh - this.m_oScrollBar.LargeChange));
				}
			}

			// This runs even when evh is 0, so the bar always shows the offset after any clamping.
			this.m_oScrollBar.Value = this.VScrollOffset;
			this.m_oScrollBar.ResumeRefresh(true);
		}

		/// <summary>
		/// Places the scroll bar on the right edge of the list in screen pixels, after widening the
		/// list by half a border width so the bar covers the border's inner half. A bar that is too
		/// large is narrowed: for a list 40 pixels tall it becomes 10 pixels wide whenever the
		/// default width is over 10. The width limit is checked only when the height limit did not
		/// apply.
		/// </summary>
		private void UpdateScrollBarBounds()
		{
			DocumentCanvas dc = this.ActiveDocumentCanvas;

            BBRectangleF textrect = this.DropDownRect;

			textrect.Width += this.m_oWidget.BorderWidth / 2f;

			BBRectangleF screenRect = dc.PDFToScreen(textrect);
			float barW = DocumentViewVScrollBar.DEFAULT_SCROLLBAR_WIDTH;

			if (screenRect.Height < barW * 4f)
			{
				barW = screenRect.Height / 4f;
			}
			else if (screenRect.Width < barW * 2f)
			{
				barW = screenRect.Width / 2f;
			}

            BBRectangleF bounds = new BBRectangleF(screenRect.X + screenRect.Width - barW, screenRect.Y, barW, screenRect.Height);

            this.m_oScrollBar.Bounds = bounds;
		}

		/// <summary>
		/// Height in PDF units of a list of pOptionCount rows at 1.15 times the font size, plus an
		/// extra 0.15 font size of padding. At font size 10, three rows give 34.5 + 1.5 = 36.
		/// </summary>
		float GetListHeight(int pOptionCount)
		{
			float fH = this.m_oWidget.FontSize;
			float outH = fH * 1.15f * pOptionCount;

			outH += fH * 1.15f - fH;

			return (outH);
		}

		/// <summary>
		/// Rectangle in PDF units of the option with index pVisibleIndex, shifted by the list
		/// offset so the row follows scrolling. itemSpot is the distance from the widget edge to
		/// the row's far edge, and itemH is a little taller than the font. At font size 10, row 0
		/// has itemSpot 13 and itemH 12.25. The rectangle can fall outside DropDownRect when the
		/// row is scrolled out of view.
		/// </summary>
		BBRectangleF GetOptionRect(int pVisibleIndex)
		{
			float fH = this.m_oWidget.FontSize;
			float fBorder = 1.15f - 1.0f;
			float itemSpot = (pVisibleIndex + 1) * fH * 1.15f + fBorder * fH;
			float itemH = fH * ((fBorder * 1.5f) + 1.0f);
            BBRectangleF annotRect = this.m_oWidget.RectangleF;
			// Rotate values that are negative or not a multiple of 90 fall to the default branch
			// and use the unrotated layout.
			int rotate = this.m_oWidget.Page.Rotate % 360;

            //Calculate the paint rect
            switch (rotate)
            {
                // Unrotated: each row spans the widget's width and steps away from annotRect.Y. In
                // the drop-up case it is measured from the far edge of the list placed past the
                // top edge.
                default:
                case 0:
                    if(this.m_bDropUp)
                    {
                        return (new BBRectangleF(
                            annotRect.X,
                            annotRect.Y + annotRect.Height + this.DropDownRect.Height - itemSpot + m_fVScrollOffset,
                            annotRect.Width,
                            itemH
                            ));
                    }
                    else
                    {
                        return (new BBRectangleF(
                            annotRect.X,
                            annotRect.Y - itemSpot + m_fVScrollOffset,
                            annotRect.Width,
                            itemH
                            ));
                    }

                // At 90 and 270 degrees rows step along X and span the widget's height, and the
                // offset is subtracted or added to match the rotated direction.
                case 90:
                    if (this.m_bDropUp)
                    {
                        return (new BBRectangleF(
                            annotRect.X + itemSpot - m_fVScrollOffset - itemH - this.DropDownRect.Width,
                            annotRect.Y,
                            itemH,
                            annotRect.Height
                            ));
                    }
                    else
                    {
                        return (new BBRectangleF(
                            annotRect.X + itemSpot - m_fVScrollOffset + annotRect.Width - itemH,
                            annotRect.Y,
                            itemH,
                            annotRect.Height
                            ));
                    }

                case 180:
                    if (this.m_bDropUp)
                    {
                        return (new BBRectangleF(
                            annotRect.X,
                            annotRect.Y + itemSpot - m_fVScrollOffset - this.DropDownRect.Height - itemH,
                            annotRect.Width,
                            itemH
                            ));
                    }
                    else
                    {
                        return (new BBRectangleF(
                            annotRect.X,
                            annotRect.Y + itemSpot - m_fVScrollOffset + annotRect.Height - itemH,
                            annotRect.Width,
                            itemH
                            ));
                    }

                case 270:
                    if (this.m_bDropUp)
                    {
                        return (new BBRectangleF(
                            annotRect.X - itemSpot + m_fVScrollOffset + this.DropDownRect.Width + annotRect.Width,
                            annotRect.Y,
                            itemH,
                            annotRect.Height
                            ));
                    }
                    else
                    {
                        return (new BBRectangleF(
                            annotRect.X - itemSpot + m_fVScrollOffset,
                            annotRect.Y,
                            itemH,
                            annotRect.Height
                            ));
                    }
            }
		}

		/// <summary>
		/// Returns the index of the first option whose row rectangle contains the PDF point, or -1
		/// when the point is outside the visible list or no row matches. Because GetOptionRect
		/// includes the scroll offset, the result is an option index and not a visible row number.
		/// </summary>
		int HitTestOption(BBPointF pPoint)
		{
			AcroComboBox acb = this.m_oWidget.FormField as AcroComboBox;
            BBRectangleF fullRect = this.DropDownRect;

			if (fullRect.Contains(pPoint))
			{
				for (int ic = 0; ic < acb.Options.Count; ic++)
				{
                    BBRectangleF optbox = this.GetOptionRect(ic);

					if (optbox.Contains(pPoint))
					{
						return (ic);
					}
				}
			}

			return (-1);
		}

		/// <summary>
		/// Height in PDF units of all options at once; UpdateScrollBar compares it with the visible
		/// height.
		/// </summary>
		float FullListHeight
		{
			get
			{
				AcroComboBox acb = this.m_oWidget.FormField as AcroComboBox;
				int visibleOptions = acb.Options.Count;

				return (this.GetListHeight(visibleOptions));
			}
		}

		/// <summary>
		/// Visible list area in PDF units: at most 8 rows tall, next to the widget on the side
		/// given by rotation and m_bDropUp, and inset by half the border width across the list. At
		/// font size 10 with 20 options, outH is GetListHeight(8) = 93.5.
		/// </summary>
		BBRectangleF DropDownRect
		{
			get
			{
				AcroComboBox acb = this.m_oWidget.FormField as AcroComboBox;
				int visibleOptions = acb.Options.Count;
				int columnCount = Math.Min(visibleOptions, 8);
				float outH = this.GetListHeight(columnCount);
				float borderOffset = this.m_oWidget.BorderWidth / 2f;
                BBRectangleF annotRect = this.m_oWidget.RectangleF;
				int rotate = this.m_oWidget.Page.Rotate % 360;

				//Calculate the paint rect
                switch (rotate)
                {
                    default:
                    case 0:
                        if (this.m_bDropUp)
                        {
                            return(new BBRectangleF(
                                annotRect.X + borderOffset,
                                annotRect.Y + annotRect.Height,
                                annotRect.Width - borderOffset * 2f,
                                outH
                                ));
                        }
                        else
                        {
                            return (new BBRectangleF(
                                annotRect.X + borderOffset,
                                annotRect.Y - outH,
                                annotRect.Width - borderOffset * 2f,
                                outH
                                ));
                        }

                    case 90:
                        if (this.m_bDropUp)
                        {
                            return (new BBRectangleF(
                                annotRect.X - outH,
                                annotRect.Y + borderOffset,
                                outH,
                                annotRect.Height - borderOffset * 2f
                                ));
                        }
                        else
                        {
                            return (new BBRectangleF(
                                annotRect.X + annotRect.Width,
                                annotRect.Y + borderOffset,
                                outH,
                                annotRect.Height - borderOffset * 2f
                                ));
                        }

                    case 180:
                        if (this.m_bDropUp)
                        {
                            return (new BBRectangleF(
                                annotRect.X + borderOffset,
                                annotRect.Y - outH,
                                annotRect.Width - borderOffset * 2f,
                                outH
                                ));
                        }
                        else
                        {
                            return (new BBRectangleF(
                                annotRect.X + borderOffset,
                                annotRect.Y + annotRect.Height,
                                annotRect.Width - borderOffset * 2f,
                                outH
                                ));
                        }

                    case 270:
                        if (this.m_bDropUp)
                        {
                            return (new BBRectangleF(
                                annotRect.X + annotRect.Width,
                                annotRect.Y + borderOffset,
                                outH,
                                annotRect.Height - borderOffset * 2f
                                ));
                        }
                        else
                        {
                            return (new BBRectangleF(
                                annotRect.X - outH,
                                annotRect.Y + borderOffset,
                                outH,
                                annotRect.Height - borderOffset * 2f
                                ));
                        }
                }
			}
		}

		/// <summary>
		/// Sends a left click to one of several targets in order: the drop-down button, the scroll
		/// bar, the text area, a list option, and anything else, which goes to the base class after
		/// the return mode is set to the default mode. Clicking the button while the list is
		/// already open does nothing.
		/// </summary>
		public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			DocumentCanvas dc = this.ActiveDocumentCanvas;
			DocumentContext dcontext = dc.DocumentContext;
			float xscale = dcontext.Scale * Redline.BaseScaleX;
			BBPointF pdfPoint = dc.ScreenToPDF(e.Location.ToBB());
            BBRectangleF ddcBox = this.DropDownRect;
            BBRectangleF textRect = this.TextArea;
			AcroComboBox acb = this.m_oWidget.FormField as AcroComboBox;
			// Button rectangle from the combo box itself, in PDF units, sized for the current X
			// scale.
			BBRectangleF dropDownRect = acb.GetDropDownButtonRect(xscale);

			if (dropDownRect.Contains(pdfPoint))
			{
				this.m_oCursor = Cursors.Default;

				Redline.Core.InputManager.SetDocumentViewCursor(this.Cursor);

				if (!this.m_bDropDownOpen)
				{
					this.m_bDropDownOpen = true;

					// This is measured with the current layout direction; if the list would run
					// past the bottom of the canvas it is flipped for this and all later openings
					// until Init.
					BBRectangleF screenRect = dc.PDFToScreen(this.DropDownRect);

					if (screenRect.Bottom > dc.Height)
					{
						this.m_bDropUp = true;
					}

					// Keeps the selected option visible on opening: when its index is above 7, the
					// list scrolls so it becomes the eighth visible row. For index 10 the offset
					// is GetListHeight(3), which is 36 at font size 10.
					if (this.m_iSelectedIndex > (8 - 1)) //8 = Max options shown for a drop down
					{
						this.m_fVScrollOffset = this.GetListHeight(this.m_iSelectedIndex - (8 - 1));
						this.m_oScrollBar.Value = this.VScrollOffset;
					}

					dc.Invalidate();
					return;
				}
			}
			else
			{
				if (this.m_bDropDownOpen)
				{
					// The scroll bar works in screen coordinates, so the raw mouse location is
					// tested and passed on.
					if (this.m_oScrollBar.Visible && this.m_oScrollBar.Bounds.Contains(e.Location.ToBB()))
					{
						this.m_oScrollBar.MouseDownLeft(e);
						return;
					}
				}

				if (textRect.Contains(pdfPoint))
				{
					this.m_oCursor = AInteraction.CURSOR_IBEAM;

					Redline.Core.InputManager.SetDocumentViewCursor(this.Cursor);

					base.MouseDownLeft(e, pAnnotation);
					return;
				}
				else if (this.m_bDropDownOpen && ddcBox.Contains(pdfPoint))
				{
					this.m_bIgnoreMouseUp = true;

					int hit = this.HitTestOption(dc.ScreenToPDF(e.Location.ToBB()));

					if (hit >= 0)
					{
						bool shift = this.SHIFTDown;
						bool ctrl = this.CTRLDown;
						// The previous value is the export value of the entry option, or empty
						// when there was none, while the proposed text is the display text of the
						// clicked option.
						string lastText = "";

						if (this.m_iEntryIndex >= 0)
						{
							lastText = acb.Options[this.m_iEntryIndex].Value;
						}

						string nextText = acb.Options[hit].Option;
						string commitValue = acb.Options[hit].Value;
						int selStart = -1;
						int selEnd = -1;
						IRichTextCopyItem rtci = null;

						// The field's keystroke processing may reject the choice, which leaves the
						// list open and nothing changed, or may rewrite nextText.
						if (!acb.ProcessKeystroke(
							lastText,
							null,
							CommitKeyEnu.NotCommitted,
							shift,
							ctrl,
							ref nextText,
							ref commitValue,
							ref rtci,
							ref selStart,
							ref selEnd
							))
						{
							return;
						}

						// When the processed text differs, the option with that display text is
						// selected instead; if none matches, the clicked index stays.
						if (nextText != acb.Options[hit].Option)
						{
							for (int k = 0; k < acb.Options.Count; k++)
							{
								if (acb.Options[k].Option == nextText)
								{
									hit = k;
									break;
								}
							}
						}

						// Commit-on-change fields take the value at once and end editing.
						// m_bCommitted is set first so that Reset does not roll the value back.
						if (acb.CommitOnSelChange)
						{
							this.m_bCommitted = true;

							acb.SelectedIndex = hit;

							string text = nextText;

							this.m_oRichTextEditor.UpdateCursor(0, -1, true);
							this.RichText.LoadFlatText(text);

							Redline.Core.InputManager.SetDefaultInteraction(false);
							return;
						}

						// Otherwise only the highlight and the edit text change; the field is
						// committed later through CommitText.
						this.m_iSelectedIndex = hit;

						string ntext = nextText;

						this.m_oRichTextEditor.UpdateCursor(0, -1, true);
						this.RichText.LoadFlatText(ntext);

						this.m_bDropDownOpen = false;

						dc.Invalidate();
						return;
					}
				}
				else
				{
					this.m_sReturnInterractionMode = Redline.Core.InputManager.DefaultInterractionMode;

					base.MouseDownLeft(e, pAnnotation);
				}
			}
		}

		/// <summary>
		/// A click outside the field that lands on any widget of the active page is sent back
		/// through InputManager so that widget receives it. The focused annotation is cleared in
		/// both cases, before the click is dispatched.
		/// </summary>
		protected override void CallRootMouseDown(MouseEventArgs e, Annotation pAnnotation)
		{
			DocumentCanvas dc = this.ActiveDocumentCanvas;
			DocumentContext dcontext = dc.DocumentContext;
			Page key = dcontext.ActivePage;
			bool found = false;

			foreach (Annotation annot in key.Annotations)
			{
				AnnotationWidget aw = annot as AnnotationWidget;

				if (aw != null)
				{
					BBRectangleF annotrect = dc.PDFToScreen(dcontext.GetAnnotationRect(aw));

					if (annotrect.Contains(e.Location.ToBB()))
					{
						found = true;
						break;
					}
				}
			}

			dcontext.ClearFocusedAnnotation();

			if (found)
			{
				Redline.Core.InputManager.MouseDown(e);
				return;
			}

			base.CallRootMouseDown(e, pAnnotation);
		}

		/// <summary>
		/// While the list is open, hover over the scroll bar is forwarded to it, and hover over the
		/// list moves the highlight and repaints only the list; both cases skip the base handler.
		/// Over any widget, including this one, hover goes to widget processing. Elsewhere the
		/// cursor becomes an I-beam within the text area grown by SelectionBuffer, or the default
		/// cursor otherwise.
		/// </summary>
		public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
		{
			BBPoint screenPoint = e.Location.ToBB();
			BBRectangleF sbounds = this.m_oScrollBar.Bounds;

			if (this.m_bDropDownOpen && this.m_oScrollBar.Visible && sbounds.Contains(screenPoint))
			{
				this.m_oScrollBar.MouseMove(e);
				return;
			}
			else
			{
				BBPointF pdfPoint = pDocumentCanvas.ScreenToPDF(screenPoint);
				BBRectangleF fullRect = this.DropDownRect;

				if (this.m_bDropDownOpen)
				{
					if (fullRect.Contains(pdfPoint))
					{
						this.m_oCursor = Cursors.Default;

						Redline.Core.InputManager.SetDocumentViewCursor(this.Cursor);

						int hit = this.HitTestOption(pDocumentCanvas.ScreenToPDF(screenPoint));

						// The list is repainted only when the hovered option changes, so small
						// moves inside a row cause no repaint.
						if (hit < 0 || hit == this.m_iSelectedIndex)
						{
							return;
						}

						this.m_iSelectedIndex = hit;

						this.InvalidateDropDown();

						return;
					}
				}

				bool found = false;
				AnnotationWidget aw = null;
				DocumentContext dcontext = pDocumentCanvas.DocumentContext;
				Page key = dcontext.ActivePage;

				foreach (Annotation annot in key.Annotations)
				{
					aw = annot as AnnotationWidget;

					if (aw != null)
					{
						BBRectangleF annotrect = pDocumentCanvas.PDFToScreen(dcontext.GetAnnotationRect(aw));

						if (annotrect.Contains(screenPoint))
						{
							found = true;
							break;
						}
					}
				}

				if (found)
				{
					this.ProcessMouseMoveWidget(pDocumentCanvas, e, aw);
					return;
				}

                BBRectangleF buffScreenTextArea = pDocumentCanvas.ScreenToPDF(this.ScreenTextArea);

                buffScreenTextArea.Inflate(this.SelectionBuffer, this.SelectionBuffer);

				if (buffScreenTextArea.Contains(pdfPoint))
				{
                    this.m_oCursor = AInteraction.CURSOR_IBEAM;
				}
				else
				{
					this.m_oCursor = this.DefaultCursor;
				}
			}

			base.MouseMove(pDocumentCanvas, e, pAnnotation);
		}

		/// <summary>
		/// A drag that began on the scroll bar keeps going to it; other drags extend the text
		/// selection and then scroll the text so the caret stays in view.
		/// </summary>
		public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			if (this.m_oScrollBar.IsMouseDownLeft)
			{
				this.m_oScrollBar.MouseMoveLeft(e);
				return;
			}

			base.MouseMoveLeft(e, pAnnotation);

			this.ForceCursorVisible(false);
		}

		/// <summary>
		/// The swallowed mouse-up is checked before the scroll bar, so a click on an option never
		/// ends a scroll bar drag.
		/// </summary>
		public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			if (this.m_bIgnoreMouseUp)
			{
				this.m_bIgnoreMouseUp = false;
				return;
			}

			if (this.m_oScrollBar.IsMouseDownLeft)
			{
				this.m_oScrollBar.MouseUpLeft(e);
				return;
			}

			base.MouseUpLeft(e, pAnnotation);
		}

		/// <summary>
		/// Up and Down move the highlight within the option range, load that option's text, and
		/// always report the key as handled, including at either end. They match only without
		/// modifiers, because KeyData includes them, so Shift+Up goes to the base. Other keys go to
		/// the base editor, and then the caret is kept visible if the key did not leave the field.
		/// </summary>
		public override bool KeyDown(KeyEventArgs e)
		{
			AcroComboBox acb = this.m_oWidget.FormField as AcroComboBox;

			switch (e.KeyData)
			{
				case System.Windows.Forms.Keys.Up:
					if (this.m_iSelectedIndex > 0)
					{
						--this.m_iSelectedIndex;

						string text = acb.Options[this.m_iSelectedIndex].Option;

						this.m_oRichTextEditor.UpdateCursor(0, -1, true);
						this.RichText.LoadFlatText(text);
						this.ActiveDocumentCanvas.Invalidate();
					}

					return(true);

				case System.Windows.Forms.Keys.Down:
					if (this.m_iSelectedIndex < (acb.Options.Count - 1))
					{
						++this.m_iSelectedIndex;

						string ntext = acb.Options[this.m_iSelectedIndex].Option;

						this.m_oRichTextEditor.UpdateCursor(0, -1, true);
						this.RichText.LoadFlatText(ntext);
						this.ActiveDocumentCanvas.Invalidate();
					}

					return (true);

				default:
					bool outBool = base.KeyDown(e);

					// Escape and Tab may have left this interaction, and the interaction key check
					// skips scrolling once another interaction is active.
					if (e.KeyCode != System.Windows.Forms.Keys.Escape && e.KeyCode != System.Windows.Forms.Keys.Tab &&
						Redline.Core.InputManager.CurrentInteraction.Key == "EditComboBoxContent")
					{
						this.ForceCursorVisible(e.KeyCode == System.Windows.Forms.Keys.Delete || e.KeyCode == System.Windows.Forms.Keys.Back);
					}

					return (outBool);
			}
		}

		/// <summary>
		/// Backspace (8) and DEL (127) count as deletions, so ForceCursorVisible may pull the text
		/// back to the right when it is shorter than the view.
		/// </summary>
		public override void KeyPress(KeyPressEventArgs e)
		{
			base.KeyPress(e);

			if (Redline.Core.InputManager.CurrentInteraction.Key == "EditComboBoxContent")
			{
				this.ForceCursorVisible(e.KeyChar == (int)System.Windows.Forms.Keys.Back || e.KeyChar == 127);
			}
		}

		/// <summary>
		/// Adjusts the horizontal text offset so the caret stays inside the text area, with a
		/// margin of buffer pixels. If the text area is 200 pixels wide at X 100 with a 3-pixel
		/// buffer and the caret is at 310, xForce is 13 and the text scrolls 13 pixels left. After
		/// a deletion, when the text is already scrolled and its end is short of the right margin,
		/// xForce is negative so the end moves back to the margin. The offset is never allowed
		/// below 0.
		/// </summary>
		public void ForceCursorVisible(bool pDidDelete)
		{
			DocumentCanvas dc = this.ActiveDocumentCanvas;
			BBPointF[] cursor = this.m_oRichTextEditor.GetCursor();
			BBPointF left = this.ConvertRichTextToDocumentView(cursor[0].X, cursor[0].Y);
			this.ConvertRichTextToDocumentView(cursor[1].X, cursor[1].Y);

			BBRectangleF screenTextRect = dc.PDFToScreen(this.TextArea);

			int ctW = (int)screenTextRect.Width;
			DocumentContext dcontext = dc.DocumentContext;
			// The margin is twice the border width, at least 2 PDF units, in pixels: a border of 1
			// at scale 1.5 gives 3 pixels.
			float buffer = Math.Max(2, this.BorderWidth * 2) * dcontext.Scale * Redline.BaseScaleX;
			float xForce = 0.0f;

			if (left.X < screenTextRect.X)
			{
				xForce = left.X - screenTextRect.X - buffer; //Scrolling Left, set to buffer so we don't bump edge
			}
			else if (left.X > (screenTextRect.X + ctW - buffer))
			{
				xForce = left.X - (screenTextRect.X + ctW) + buffer; //Scrolling Right, set to buffer so we don't bump edge
			}
			else if (this.m_fHScrollOffset != 0)
			{
				if (pDidDelete)
				{
					BBPointF endCur = this.m_oRichTextEditor.GetEndCursorPosition();

					endCur = this.ConvertRichTextToDocumentView(endCur.X, endCur.Y);

					if (endCur.X < screenTextRect.X + ctW - buffer)
					{
						xForce = endCur.X - (screenTextRect.X + ctW) + buffer; //Scrolling Right, set to buffer so we don't bump edge
					}
				}
			}

			if (xForce != 0)
			{
				int lxOffset = this.HScrollOffset;

				lxOffset += (int)xForce;

				if (lxOffset < 0)
				{
					lxOffset = 0;
				}

				this.SetHScrollOffset(lxOffset);

				this.InvalidateRichText(false);
			}
		}

		/// <summary>
		/// The field content is painted first and the open list on top of it. The list gets an
		/// opaque background, the highlighted row clipped to the list, an outline in the scroll
		/// bar's colour and at least one unit wide, the option texts, and then the scroll bar.
		/// </summary>
		public override void Paint(DocumentCanvas pDocumentCanvas, DradeZa.PDFGraphics.Rendering.APDFGraphics pGraphics)
		{
			base.Paint(pDocumentCanvas, pGraphics);

			if (this.m_bDropDownOpen)
			{
				DocumentContext dcontext = pDocumentCanvas.DocumentContext;
				float scale = dcontext.Scale * Redline.BaseScaleX;

                BBRectangleF ddcBox = pDocumentCanvas.PDFToScreen(this.DropDownRect);

                BBColor bk = this.m_oWidget.BackgroundColor;
				if (Annotation.IsColorTransparent(bk))
				{
					bk = BBColor.White;
				}

				IPDFBrush bkOpaque = pGraphics.CreateBrush(bk);

				pGraphics.FillRectangle(bkOpaque, ddcBox);
				bkOpaque.Dispose();

                if (this.m_iSelectedIndex >= 0)
				{
					pGraphics.IntersectClip(ddcBox);

					BBRectangleF highlightRect = pDocumentCanvas.PDFToScreen(this.GetOptionRect(this.m_iSelectedIndex));
					IPDFBrush highlight = pGraphics.CreateBrush(BBColor.BB_LIGHTBLUE);

					pGraphics.FillRectangle(highlight, highlightRect);
					highlight.Dispose();

					pGraphics.ResetClip();
				}

				IPDFPen ddcPen = pGraphics.CreatePen(this.m_oScrollBar.Color.ToBBColor(), scale * Math.Max(1.0f, this.m_oWidget.BorderWidth));

				pGraphics.DrawRectangle(ddcPen, ddcBox);
				ddcPen.Dispose();

				pGraphics.IntersectClip(ddcBox);

				//Draw text
				BBMatrix savedTransform = pGraphics.Transform;
				AcroComboBox fakecb = this.m_oWidget.FormField as AcroComboBox;
				DradeZa.Fonts.Cache.FontItem.AFontItem bfont = this.m_oWidget.FontItem;
				Mirilix.Fonts.AFont font = bfont.Font;
				float fsize = this.m_oWidget.FontSize;
				float rh = fsize * scale;
				float yOffset = this.VScrollOffset;

				// Text drawing uses a transform in which one unit is one font size in pixels. The
				// origin starts 2 scaled units inside the list's left edge, moves up by the scroll
				// offset, and drops one font height to the first baseline.
				pGraphics.TranslateTransform(
					ddcBox.Location.X + 2 * scale,
					ddcBox.Location.Y - yOffset);

				pGraphics.ScaleTransform(
					rh,
					rh
					);

				pGraphics.TranslateTransform(
					0.0f,
					1.0f
					);

				IPDFBrush txtcolor = pGraphics.CreateBrush(this.m_oWidget.TextColor);
				IPDFBrush colorBlack = pGraphics.CreateBrush(PDFColors.Black);

				for (int iv = 0; iv < fakecb.Options.Count; ++iv)
				{
					// yPos tracks the same baseline in screen pixels; ascent and descent are in
					// thousandths of the font size, as PDF font metrics are, and only rows that
					// overlap the list are drawn.
					float yPos = ddcBox.Location.Y - yOffset + rh + iv * rh * 1.15f;
					float asc = yPos - rh * (bfont.Ascent / 1000.0f);
					float dsc = yPos - rh * (bfont.Descent / 1000.0f);

					if (dsc >= ddcBox.Top && asc <= ddcBox.Bottom)
					{
						AcroChoice.ChoiceOptionItem coi = fakecb.Options[iv];
						// The highlighted option is drawn in black over its light blue background,
						// and other options use the widget's text colour.
						IPDFBrush colorSelect = iv == this.m_iSelectedIndex ? colorBlack : txtcolor;
						string optxt = coi.Option;

						if (optxt != null)
						{
							FontRenderer.DrawString(
								pGraphics,
								font,
								colorSelect,
								optxt,
								(int)fsize
								);
						}
					}

					// Each row advances 1.15 font heights, the same line height as GetListHeight,
					// even for rows that were skipped.
					pGraphics.TranslateTransform(
						0.0f,
						1.0f * 1.15f
						);
				}

				txtcolor.Dispose();
				colorBlack.Dispose();

				pGraphics.Transform = savedTransform;

				pGraphics.ResetClip();

                // The bar is repositioned on every paint because zoom or scroll may have moved the
                // list since the last layout.
                this.UpdateScrollBarBounds();

				this.m_oScrollBar.Paint(pGraphics);
			}
		}

		/// <summary>
		/// The launcher position is flipped whenever the list opens downward.
		/// </summary>
		protected override bool FlipPenInputLauncherPosition
		{
			get
			{
				return(!this.m_bDropUp);
			}
		}

		protected override Annotation Annotation
		{
			get { return (this.m_oWidget); }
		}

        /// <summary>
        /// Field rectangle in PDF units minus a strip for the drop-down button, which is
        /// DEFAULT_SCROLLBAR_WIDTH pixels divided by the X scale. Rotation picks the side: the
        /// right at 0, the far-Y side at 90, the left at 180 by shifting X, and the near-Y side at
        /// 270 by shifting Y. It is empty when no document is open.
        /// </summary>
        public override BBRectangleF TextArea
		{
			get
			{
				DocumentCanvas dc = this.ActiveDocumentCanvas;
				DocumentContext dcontext = dc.DocumentContext;

				if (dcontext == null)
				{
                    return (BBRectangleF.Empty);
				}

				float xscale = dcontext.Scale *Redline.BaseScaleX;
                BBRectangleF annotRect = this.m_oWidget.RectangleF;
				float barW = DocumentViewVScrollBar.DEFAULT_SCROLLBAR_WIDTH / xscale;
				int rotate = this.m_oWidget.Page.Rotate % 360;

				//Calculate the paint rect
                switch (rotate)
                {
                    default:
                    case 0:
                        return (new BBRectangleF(annotRect.X, annotRect.Y, annotRect.Width - barW, annotRect.Height));

                    case 90:
                        return (new BBRectangleF(annotRect.X, annotRect.Y, annotRect.Width, annotRect.Height - barW));

                    case 180:
                        return (new BBRectangleF(annotRect.X + barW, annotRect.Y, annotRect.Width - barW, annotRect.Height));

                    case 270:
                        return (new BBRectangleF(annotRect.X, annotRect.Y + barW, annotRect.Width, annotRect.Height - barW));
                }
			}
		}

		/// <summary>
		/// Edits work directly on the combo box's own rich text, so loading an option's text
		/// changes what the field shows.
		/// </summary>
		public override PDFRichText RichText
		{
			get { AcroComboBox acb = this.m_oWidget.FormField as AcroComboBox; return (acb.RichText); }
		}

		/// <summary>
		/// A transparent background is painted white, so text and caret stay readable.
		/// </summary>
		public override BBColor InteriorColor
		{
			get
			{
				BBColor result = this.m_oWidget.BackgroundColor;

				if (Annotation.IsColorTransparent(result))
				{
					result = BBColor.White;
				}

				return (result);
			}
		}

		protected override bool ClipInsideBorder
		{
			get { return (true); }
		}

		protected override bool DrawBorder
		{
			get { return (true); }
		}

		protected override BBColor BorderColor
		{
			get { return (this.m_oWidget.BorderColor); }
		}

		protected override float BorderWidth
		{
			get { return (this.m_oWidget.BorderWidth); }
		}

		/// <summary>
		/// Maps the commit mode to the commit key the field expects, with Mouse as the default, and
		/// stores the flat text as the field's custom value. The committed flag is set even when
		/// the field rejects the value; in that case LeaveMode calls Init, which clears it again.
		/// </summary>
		public override bool CommitText()
		{
			this.m_bCommitted = true;

			CommitKeyEnu key = CommitKeyEnu.CommittedMouse;

			switch (base.m_eCommitMode)
			{
				case AEditRichText.CommitModeEnu.Mouse:
					key = CommitKeyEnu.CommittedMouse;
					break;
				case AEditRichText.CommitModeEnu.Enter:
					key = CommitKeyEnu.CommittedEnter;
					break;
				case AEditRichText.CommitModeEnu.Tab:
					key = CommitKeyEnu.CommittedTab;
					break;
			}

			AcroComboBox acb = this.m_oWidget.FormField as AcroComboBox;
			bool result = acb.SetCustomText(key, this.RichText.GetFlatText());

			return (result);
		}

		public override ARTRenderer.DisplayModeEnu DisplayMode
		{
			get { return (ARTRenderer.DisplayModeEnu.FormField); }
		}

		public override ARTRenderer.WordWrapModeEnu WordWrapMode
		{
			get { return (ARTRenderer.WordWrapModeEnu.Normal); }
		}

		/// <summary>
		/// Runs the field's keystroke processing on the proposed text against the current flat
		/// text, without committing. DELAY_FOCUS is set so that focus requests made during
		/// processing are held; PostTransformText carries them out.
		/// </summary>
		public override bool TransformText(bool pShift, bool pCtrl, ref string pText, ref IRichTextCopyItem pRichText, ref int pSelStart, ref int pSelEnd)
		{
			AcroComboBox acb = this.m_oWidget.FormField as AcroComboBox;
			string value = this.RichText.GetFlatText();
			string commitValue = "";

			JSField.DELAY_FOCUS = true;

			return (acb.ProcessKeystroke(value, null, CommitKeyEnu.NotCommitted, pShift, pCtrl, ref pText, ref commitValue, ref pRichText, ref pSelStart, ref pSelEnd));
		}

		/// <summary>
		/// Carries out a focus request held during TransformText, then clears both static flags so
		/// later processing is not delayed.
		/// </summary>
		public override void PostTransformText()
		{
			if (JSField.DELAY_FOCUS_FIELD != null)
			{
				this.m_oWidget.Document.Documents.DoFormFieldDoFocus(JSField.DELAY_FOCUS_FIELD);
			}

			JSField.DELAY_FOCUS = false;
			JSField.DELAY_FOCUS_FIELD = null;
		}

		/// <summary>
		/// The text can be typed into only when the combo box has its edit flag; otherwise only the
		/// list can change the value.
		/// </summary>
		public override bool Locked
		{
			get 
			{
				AcroComboBox acb = this.m_oWidget.FormField as AcroComboBox;

				return (!acb.EditFlag);
			}
		}

		/// <summary>
		/// Ctrl+Tab is ignored. Tab commits in Tab mode, and focus moves to the previous or next
		/// annotation only when the field was left, so a rejected commit keeps the user in the
		/// field.
		/// </summary>
		protected override void OnTabKey(bool pShift, bool pCTRL)
		{
			if (pCTRL)
			{
				return;
			}

			DocumentCanvas canvas = ActiveDocumentCanvas;
			DocumentContext dc = canvas.DocumentContext;

			if (dc == null)
			{
				return;
			}

			this.m_eCommitMode = CommitModeEnu.Tab;

			if (LeaveMode("PanZoom"))
			{
				if (pShift)
				{
					dc.SelectPreviousAnnotation();
				}
				else
				{
					dc.SelectNextAnnotation();
				}
			}
		}

		public override bool ShowContextMenuProperties
		{
			get { return (false); }
		}

		/// <summary>
		/// Strokes the top, left and bottom edges as one open path and leaves the right edge
		/// undrawn. The top and bottom lines run half a pen width past the right edge so they meet
		/// the drop-down button area with no gap.
		/// </summary>
		protected override void ProcessDrawBorder(DradeZa.PDFGraphics.Rendering.APDFGraphics pGraphics, BBRectangleF pBorderRect, IPDFPen pPen, float pBorderWidth)
		{
			float bo = pBorderWidth / 2;
			BBPointF[] points = new BBPointF[4];

			points[0] = new BBPointF(pBorderRect.X + pBorderRect.Width + bo, pBorderRect.Y);
			points[1] = new BBPointF(pBorderRect.X, pBorderRect.Y);
			points[2] = new BBPointF(pBorderRect.X, pBorderRect.Y + pBorderRect.Height);
			points[3] = new BBPointF(pBorderRect.X + pBorderRect.Width + bo, pBorderRect.Y + pBorderRect.Height);

			DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath gp = pGraphics.CreateGraphicsPath();

			gp.AddLines(points);

			pGraphics.DrawPath(pPen, gp);

			gp.Dispose();
		}
	}
}
