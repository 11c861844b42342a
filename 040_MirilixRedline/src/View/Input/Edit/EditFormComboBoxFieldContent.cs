/*
 * Runs in-place editing of a PDF combo box widget. The inherited rich-text editor edits the
 * field's text, and this class draws the option list next to the field, scrolls it with its own
 * vertical scroll bar, and turns clicks, hovers and arrow keys into a highlighted row or a picked
 * value. Init must run first: it takes the widget from the current input annotation, records the
 * entry selection and sizes the scroll bar. Scroll offsets are kept in PDF units and multiplied by
 * the zoom (DocView.Scale times a base scale) for screen use. Reset writes the entry selection
 * back unless a commit has set m_bBlockChange. Page rotations of 90, 180 and 270 move the list and
 * its rows to a different side of the field.
 */
using System;

using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using Mirilix.Utilities.Ink;
using Mirilix.Utilities.GUI.Support;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Forms;
using DradeZa.PDFGraphics.Rendering;

using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Redline.View.Controls;
using DradeZa.JavaScript;
using DradeZa.Annotations.Types;


namespace Mirilix.Redline.View.Input.Edit
{
	/// <summary>
	/// Most members read m_oFormField without a null check, so they assume a session that Init
	/// started and Reset has not yet ended.
	/// </summary>
	public class EditFormComboBoxFieldContent : AEditRichText
	{
		/// <summary>
		/// Subscribing vScroll(float) means each move of the scroll bar updates m_iScrollTop and
		/// repaints the list area. The flags set here are only defaults; Init sets them again for
		/// each field.
		/// </summary>
		public EditFormComboBoxFieldContent(Redline pRedline) : base(pRedline)
		{
			m_oVScrollBar = new DocumentViewVScrollBar(m_oRedline);
			m_oVScrollBar.OnScroll += new DocumentViewVScrollBar.ScrollHandler(vScroll);

			m_bOpened = false;
			m_bReverse = false;
			m_bBlockChange = false;
			m_bDoingLeftMouseDown = false;

			m_iScrollLeft = 0f;

			m_eCursor = System.Windows.Forms.Cursors.Default;
		}

		public override bool AllowAnnotationSelection
		{
			get { return false; }
		}

		public override bool AllowAnnotationTriggers
		{
			get { return true; }
		}

		/// <summary>
		/// Mouse handlers set m_eCursor and then pass this property to the controller's SetCursor.
		/// </summary>
		public override Cursor Cursor
		{
			get { return m_eCursor; }
		}

		/// <summary>
		/// Commits only when the editor is dirty. If the field rejects the text, Init reloads the
		/// field, all text is selected for correction, and false keeps this mode active. ClearDirty
		/// sits in finally so it runs on success, on rejection and on an exception, and the next
		/// LeaveMode does not commit the same text again.
		/// </summary>
		protected override bool LeaveMode(InteractionModeEnu pNewInterractionMode)
		{
			if (m_oRichTextEditor.Dirty)
			{
				try
				{
					if (!this.CommitText())
					{
						Init();
						m_oRichTextEditor.SelectAll();

						return false;
					}
				}
				finally
				{
					m_oRichTextEditor.ClearDirty();
				}
			}
			return base.LeaveMode(pNewInterractionMode);
		}

		/// <summary>
		/// Returns early when there is no PDF tab. It switches to PanZoom when the current input
		/// annotation is not a widget with a combo box field. RecomputeVScrollBarBounds needs
		/// m_oFormField, so the field is resolved before the scroll bar is sized.
		/// </summary>
		public override void Init()
		{
			DocumentView oView = this.ActiveDocumentView;
			PDFDocumentTab oDocumentTab = oView.DocumentTab as PDFDocumentTab;
			if (oDocumentTab == null)
			{
				return;
			}

			m_oFormField = m_oRedline.CurrentInputAnnotationController.CurrentInputAnnotation as AnnotationWidget;
			if (m_oFormField == null)
			{
				m_oRedline.CurrentInteractionMode = InteractionModeEnu.PanZoom;
				return;
			}

			AcroFormFieldChoiceComboBox oComboBox = m_oFormField.FormField as AcroFormFieldChoiceComboBox;
			if (oComboBox == null)
			{
				m_oRedline.CurrentInteractionMode = InteractionModeEnu.PanZoom;
				return;
			}

			// m_iInitialIndex is the row that gets highlighted and moved. m_iEntryIndex keeps the
			// selection as it was on entry so that Reset can restore it.
			m_iInitialIndex = oComboBox.SelectedIndex;
			m_iEntryIndex = m_iInitialIndex;
			m_bOpened = false;
			m_bReverse = false;
			m_bBlockChange = false;
			m_eCursor = System.Windows.Forms.Cursors.Default;

			RecomputeVScrollBarBounds();

			base.Init();

			// The scroll bar, and later the list border, use the field's border color, or black
			// when that color is transparent.
			Color oColor = m_oFormField.BorderColor;

			if(Annotation.IsColorTransparent(oColor))
				oColor = Color.Black;
			m_oVScrollBar.Color = oColor;
			
			// Both the stored offset and the bar value go back to the top before vScroll
			// recomputes the range for the current zoom.
			DoScroll(0);
			m_oVScrollBar.Value = 0;

			vScroll();

			oView.Invalidate();
		}

		/// <summary>
		/// Unless CommitText or a commit-on-select pick set m_bBlockChange, the field goes back to
		/// the selection it had on entry. Clearing m_oFormField ends the session.
		/// </summary>
		public override void Reset()
		{
			base.Reset();

			if (m_oFormField != null)
			{
				AcroFormFieldChoiceComboBox oComboBox = m_oFormField.FormField as AcroFormFieldChoiceComboBox;
				if (oComboBox != null && !m_bBlockChange)
				{
					oComboBox.SelectedIndex = m_iEntryIndex;
				}

				m_oFormField = null;
			}

			this.ActiveDocumentView.Invalidate();
		}

		/// <summary>
		/// Despite the name, returns the list's vertical scroll offset in screen pixels:
		/// m_iScrollTop times the Y zoom, truncated. For example, 30 units at Scale 2 and
		/// BaseScaleY 1 gives 60. Returns 0 without a PDF tab.
		/// </summary>
		private int DropDownButtonWidth
		{
			get
			{
				PDFDocumentTab oDocumentTab = this.ActiveDocumentView.DocumentTab as PDFDocumentTab;
				if (oDocumentTab == null)
				{
					return 0;
				}

				float fZoom = oDocumentTab.DocView.Scale * Redline.BaseScaleY;

				return (int)(m_iScrollTop * fZoom);
			}
		}

		/// <summary>
		/// Inverse of DropDownButtonWidth: turns screen pixels into PDF units. For example, 60 px
		/// at zoom 2 stores 30.
		/// </summary>
		private void DoScroll(float pNewValue)
		{
			PDFDocumentTab oDocumentTab = this.ActiveDocumentView.DocumentTab as PDFDocumentTab;
			if (oDocumentTab == null)
			{
				return;
			}

			float fZoom = oDocumentTab.DocView.Scale * Redline.BaseScaleY;

			m_iScrollTop = pNewValue / fZoom;
		}

		/// <summary>
		/// Scroll bar handler. The value is truncated to whole pixels before conversion, and only
		/// the list area is invalidated.
		/// </summary>
		private void vScroll(float pNewValue)
		{
			this.DoScroll((int)pNewValue);
			this.Refresh();
		}

		/// <summary>
		/// Horizontal scroll of the single-line text in screen pixels, using the X zoom rather than
		/// the Y zoom.
		/// </summary>
		public override int HScrollOffset
		{
			get 
			{
				PDFDocumentTab oDocumentTab = this.ActiveDocumentView.DocumentTab as PDFDocumentTab;
				if (oDocumentTab == null)
				{
					return 0;
				}

				float fZoom = oDocumentTab.DocView.Scale * Redline.BaseScaleX;

				return (int)(m_iScrollLeft * fZoom);
			}
		}

		/// <summary>
		/// Stores the pixel offset as PDF units so that it stays correct when the zoom changes.
		/// </summary>
		private void DoHScroll(int pNewValue)
		{
			PDFDocumentTab oDocumentTab = this.ActiveDocumentView.DocumentTab as PDFDocumentTab;
			if (oDocumentTab == null)
			{
				return;
			}

			float fZoom = oDocumentTab.DocView.Scale * Redline.BaseScaleX;

			m_iScrollLeft = pNewValue / fZoom;
		}

		/// <summary>
		/// The 8-pixel inflation also covers the border pen and the scroll bar edge that lie on the
		/// list's outline.
		/// </summary>
		private void Refresh()
		{
			DocumentView oDocumentView = this.ActiveDocumentView;
			RectangleF oRect = oDocumentView.PDFToScreen(DropDownRect);
			oRect.Inflate(8, 8);

			using (Region oRegion = new Region(oRect))
			{
				this.ActiveDocumentView.Invalidate(oRegion);
			}
		}

		/// <summary>
		/// Re-syncs the scroll bar range and value before each light refresh, so zoom changes are
		/// reflected.
		/// </summary>
		internal override void OnBeforeLightRefresh()
		{
			vScroll();
		}

		/// <summary>
		/// iMinimum is the visible list height on screen (at most 8 rows), and iMaximum is the
		/// height of all options at this zoom. For example, unrotated, font 10, zoom 1 and 12
		/// options give 93.5→93 and 139.5→139, so the bar is shown with LargeChange 93. With 5
		/// options both are 59, so the bar is hidden and the range collapses to the visible height.
		/// </summary>
		private void vScroll()
		{
			DocumentView oDocumentView = this.ActiveDocumentView;
			PDFDocumentTab oDocumentTab = oDocumentView.DocumentTab as PDFDocumentTab;
			if (oDocumentTab == null)
			{
				return;
			}

			float fZoom = oDocumentTab.DocView.Scale * Redline.BaseScaleY;
			RectangleF oDropDownHeight = this.DropDownRect;
			RectangleF oScreenRect = oDocumentView.PDFToScreen(oDropDownHeight);

			int iMinimum = (int)oScreenRect.Height;
			int iMaximum = (int)(this.DropDownHeight * fZoom);

			// The property updates are bracketed between SuspendRefresh and ResumeRefresh(true).
			m_oVScrollBar.SuspendRefresh();


			if (iMinimum >= iMaximum)
			{
				iMaximum = iMinimum;
				m_oVScrollBar.Visible = false;
			}
			else
			{
				m_oVScrollBar.Visible = true;
			}

			// SmallChange is one row in pixels. For example, font 10 at zoom 1 gives 11.5.
			if (iMaximum > 0)
			{
				float fFontSize = m_oFormField.FontSize;

				m_oVScrollBar.Maximum = iMaximum;
				m_oVScrollBar.LargeChange = iMinimum;
				m_oVScrollBar.SmallChange = fFontSize * 1.15f * fZoom;

				// Clamps the offset so that the last page of rows stays filled after a zoom
				// change. In the 12-option example, any offset above 139 − 93 = 46 px is pulled
				// back to 46.
				int iScrollTop = this.DropDownButtonWidth;

				if (iScrollTop > iMaximum - m_oVScrollBar.LargeChange)
				{
					DoScroll((int)(iMaximum - m_oVScrollBar.LargeChange));
				}
			}

			m_oVScrollBar.Value = this.DropDownButtonWidth;
			m_oVScrollBar.ResumeRefresh(true);
		}

		/// <summary>
		/// Widening by half the border width puts the bar flush with the outer edge of the border.
		/// The bar is 20 px wide. If the list is under 80 px tall, it is a quarter of the height
		/// instead, for example 15 px for 60 px. Otherwise, if the list is under 40 px wide, it is
		/// half the width. The bar hugs the right edge of the list's screen rectangle.
		/// </summary>
		private void RecomputeVScrollBarBounds()
		{
			DocumentView oDocumentView = this.ActiveDocumentView;

			RectangleF oRect = DropDownRect;
			oRect.Width += m_oFormField.BorderWidth / 2f;

			RectangleF oScreenRect = oDocumentView.PDFToScreen(oRect);

			float fScrollBarWidth = 20f;
			if (oScreenRect.Height < fScrollBarWidth * 4)
			{
				fScrollBarWidth = oScreenRect.Height / 4;
			}
			else if (oScreenRect.Width < fScrollBarWidth * 2)
			{
				fScrollBarWidth = oScreenRect.Width / 2;
			}

			RectangleF oScrollRect = new RectangleF(oScreenRect.X + oScreenRect.Width - fScrollBarWidth, oScreenRect.Y, fScrollBarWidth, oScreenRect.Height);

			m_oVScrollBar.Bounds = oScrollRect;
		}

		/// <summary>
		/// Each row takes 1.15 × font size, plus one extra 0.15 × font size of padding. For
		/// example, 3 rows at font 12 give 41.4 + 1.8 = 43.2 units.
		/// </summary>
		private float GetDropDownHeight(int pNumOfRows)
		{
			float fFontSize = m_oFormField.FontSize;
			float fFontHeight = fFontSize * 1.15f * pNumOfRows;
			
			fFontHeight += fFontSize * (1.15f - 1f);

			return fFontHeight;
		}

		/// <summary>
		/// Returns a PDF-space rectangle; Paint converts it with PDFToScreen, and HitTest compares
		/// it in PDF space. The row's offset from the field edge is (pIndex+1)·1.15·font +
		/// 0.15·font, and its height is 1.225·font. For example, font 10, index 0, unrotated, no
		/// scroll: offset 13, height 12.25, so the row spans Y−13 to Y−0.75. Adding m_iScrollTop
		/// moves rows toward the field as the list scrolls.
		/// </summary>
		private RectangleF RectToScreen(int pIndex)
		{
			float fFontSize = m_oFormField.FontSize;
			float fTopPadding = 1.15f - 1f;

			float fPDFTop = (pIndex + 1) * fFontSize * 1.15f + fTopPadding * fFontSize;
			float fHeight = fFontSize * (fTopPadding * 1.5f + 1);

			RectangleF oAnnotRect = m_oFormField.RectangleF;

			// Any remainder other than 90, 180 or 270, including 0 and negative values, takes the
			// default branch.
			int iRotation = m_oFormField.Page.Rotate % 360;

			switch (iRotation)
			{
				default:
				{
					// When reversed, the list sits on the other side of the field. Rows are
					// measured from the far edge of the list area (Y + Height + list height), so
					// row order on screen is unchanged.
					if (m_bReverse)
					{
						return new RectangleF(oAnnotRect.X, oAnnotRect.Y + oAnnotRect.Height + DropDownRect.Height - fPDFTop + m_iScrollTop, oAnnotRect.Width, fHeight);
					}
					else
					{
						return new RectangleF(oAnnotRect.X, oAnnotRect.Y - fPDFTop + m_iScrollTop, oAnnotRect.Width, fHeight);
					}
				}

				case 90:
				{
					if (m_bReverse)
					{
						return new RectangleF(oAnnotRect.X + fPDFTop - m_iScrollTop - fHeight - DropDownRect.Width, oAnnotRect.Y, fHeight, oAnnotRect.Height);
					}
					else
					{
						return new RectangleF(oAnnotRect.X + fPDFTop - m_iScrollTop + oAnnotRect.Width - fHeight, oAnnotRect.Y, fHeight, oAnnotRect.Height);
					}
				}

				case 180:
				{
					if (m_bReverse)
					{
						return new RectangleF(oAnnotRect.X, oAnnotRect.Y + fPDFTop - m_iScrollTop - DropDownRect.Height - fHeight, oAnnotRect.Width, fHeight);
					}
					else
					{
						return new RectangleF(oAnnotRect.X, oAnnotRect.Y + fPDFTop - m_iScrollTop + oAnnotRect.Height - fHeight, oAnnotRect.Width, fHeight);
					}
				}

				case 270:
				{
					if (m_bReverse)
					{
						return new RectangleF(oAnnotRect.X - fPDFTop + m_iScrollTop + DropDownRect.Width + oAnnotRect.Width, oAnnotRect.Y, fHeight, oAnnotRect.Height);
					}
					else
					{
						return new RectangleF(oAnnotRect.X - fPDFTop + m_iScrollTop, oAnnotRect.Y, fHeight, oAnnotRect.Height);
					}
				}
			}
		}

		/// <summary>
		/// The point is in PDF units. Testing DropDownRect first means rows scrolled out of view
		/// cannot be hit. Rows overlap by 0.075·font, and the lowest index wins there. A point in
		/// the 0.15·font padding strip at the field edge, or in the 0.075·font gap below the last
		/// row, returns −1.
		/// </summary>
		private int HitTest(PointF pPoint)
		{
			AcroFormFieldChoiceComboBox oComboBox = m_oFormField.FormField as AcroFormFieldChoiceComboBox;
			RectangleF oOpenListRect = DropDownRect;

			if (oOpenListRect.Contains(pPoint))
			{
				for (int i = 0; i < oComboBox.Options.Count; i++)
				{
					RectangleF oOptionRect = RectToScreen(i);
					if (oOptionRect.Contains(pPoint))
					{
						return i;
					}
				}
			}

			return -1;
		}

		/// <summary>
		/// Full height of every option; vScroll uses it as the scroll range.
		/// </summary>
		private float DropDownHeight
		{
			get
			{
				AcroFormFieldChoiceComboBox oComboBox = m_oFormField.FormField as AcroFormFieldChoiceComboBox;

				return this.GetDropDownHeight(oComboBox.Options.Count);
			}
		}

		/// <summary>
		/// Visible list area: at most 8 rows, inset by half the border width on both sides, placed
		/// next to the field on the side chosen by rotation and m_bReverse. For example, with field
		/// (100, 500, 150, 20), border 2, font 10, 20 options, unrotated and not reversed, it
		/// returns (101, 406.5, 148, 93.5).
		/// </summary>
		private RectangleF DropDownRect
		{
			get
			{
				AcroFormFieldChoiceComboBox oComboBox = m_oFormField.FormField as AcroFormFieldChoiceComboBox;

				float fFontSize = m_oFormField.FontSize;
				int iNumOfRows = oComboBox.Options.Count;
				int iRows = Math.Min(iNumOfRows, 8);

				float fFontHeight = this.GetDropDownHeight(iRows);

				float fAnnotBorderWidth = m_oFormField.BorderWidth / 2f;
				RectangleF oAnnotRect = m_oFormField.RectangleF;
				int iRotation = m_oFormField.Page.Rotate % 360;

				switch (iRotation)
				{
					default:
					{
						if (m_bReverse)
						{
							return new RectangleF(oAnnotRect.X + fAnnotBorderWidth, oAnnotRect.Y + oAnnotRect.Height, oAnnotRect.Width - fAnnotBorderWidth * 2, fFontHeight);
						}
						else
						{
							return new RectangleF(oAnnotRect.X + fAnnotBorderWidth, oAnnotRect.Y - fFontHeight, oAnnotRect.Width - fAnnotBorderWidth * 2, fFontHeight);
						}
					}

					case 90:
					{
						if (m_bReverse)
						{
							return new RectangleF(oAnnotRect.X - fFontHeight, oAnnotRect.Y + fAnnotBorderWidth, fFontHeight, oAnnotRect.Height - fAnnotBorderWidth * 2);
						}
						else
						{
							return new RectangleF(oAnnotRect.X + oAnnotRect.Width, oAnnotRect.Y + fAnnotBorderWidth, fFontHeight, oAnnotRect.Height - fAnnotBorderWidth * 2);
						}
					}

					case 180:
					{
						if (m_bReverse)
						{
							return new RectangleF(oAnnotRect.X + fAnnotBorderWidth, oAnnotRect.Y - fFontHeight, oAnnotRect.Width - fAnnotBorderWidth * 2, fFontHeight);
						}
						else
						{
							return new RectangleF(oAnnotRect.X + fAnnotBorderWidth, oAnnotRect.Y + oAnnotRect.Height, oAnnotRect.Width - fAnnotBorderWidth * 2, fFontHeight);
						}
					}

					case 270:
					{
						if (m_bReverse)
						{
							return new RectangleF(oAnnotRect.X + oAnnotRect.Width, oAnnotRect.Y + fAnnotBorderWidth, fFontHeight, oAnnotRect.Height - fAnnotBorderWidth * 2);
						}
						else
						{
							return new RectangleF(oAnnotRect.X - fFontHeight, oAnnotRect.Y + fAnnotBorderWidth, fFontHeight, oAnnotRect.Height - fAnnotBorderWidth * 2);
						}
					}
				}
			}
		}

		/// <summary>
		/// The click is converted to PDF units for field geometry. The scroll bar test uses raw
		/// screen coordinates instead. If the list is already open, a click on the button only
		/// resets the cursor.
		/// </summary>
		public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			DocumentView oDocumentView = this.ActiveDocumentView;
			PDFDocumentTab oPDFTab = oDocumentView.DocumentTab as PDFDocumentTab;
			float fZoom = oPDFTab.DocView.Scale * Redline.BaseScaleX;
			PointF oPoint = oDocumentView.ScreenToPDF(e.Location);

			RectangleF oDropDownRect = DropDownRect;
			RectangleF oRTRect = this.TextArea;

			AcroFormFieldChoiceComboBox oComboBox = m_oFormField.FormField as AcroFormFieldChoiceComboBox;

			RectangleF oDropDownButton = oComboBox.GetDropDownButtonRect(fZoom);

			if (oDropDownButton.Contains(oPoint))
			{
				m_eCursor = System.Windows.Forms.Cursors.Default;
				m_oRedline.CurrentInputAnnotationController.SetCursor(this.Cursor);

				if (!m_bOpened)
				{
					m_bOpened = true;

					// Reversal is decided once, when the list opens: if the list drawn below would
					// pass the bottom of the view, it opens above. The flag then stays set until
					// Init.
					RectangleF oScreenDescendRect = oDocumentView.PDFToScreen(this.DropDownRect);
					if (oScreenDescendRect.Bottom > oDocumentView.Height)
					{
						m_bReverse = true;
					}

					// Pre-scrolls so that the selected row is the eighth visible row. For example,
					// index 10 scrolls by GetDropDownHeight(3) = 3.6 × font size, and the bar
					// value is synced in pixels.
					if (m_iInitialIndex > 7)
					{
						m_iScrollTop = this.GetDropDownHeight(m_iInitialIndex - 7);
						m_oVScrollBar.Value = this.DropDownButtonWidth;
					}

					oDocumentView.Invalidate();
					return;
				}
			}
			else
			{
				if (m_bOpened)
				{
					if (m_oVScrollBar.Visible && m_oVScrollBar.Bounds.Contains(e.Location))
					{
						m_oVScrollBar.MouseDownLeft(e);
						return;
					}
				}

				// A click in the text area goes to the inherited editor, for caret placement or
				// selection.
				if (oRTRect.Contains(oPoint))
				{
					m_eCursor = DefaultInteraction.ArrowBlack;
					m_oRedline.CurrentInputAnnotationController.SetCursor(this.Cursor);

					base.MouseDownLeft(e, pAnnotation);
					return;
				}
				else if (m_bOpened && oDropDownRect.Contains(oPoint))	// Pick an option
				{
					// Makes the matching MouseUpLeft return at once, so the release that ends this
					// pick does not reach the editor.
					m_bDoingLeftMouseDown = true;

					int i = this.HitTest(oDocumentView.ScreenToPDF(e.Location));

					if (i >= 0)
					{
						bool bShiftPressed = this.SHIFTDown;
						bool bCtrlPressed = this.CTRLDown;

						// The previous export value comes from the entry selection, or "" when
						// there is none. ProcessKeystroke can veto the change by returning false,
						// which leaves the list open. It can also rewrite the display and export
						// values through ref.
						string sPrevValue = "";

						if (m_iEntryIndex >= 0)
						{
							sPrevValue = oComboBox.Options[m_iEntryIndex].Value;
						}

						string sChangeValue = oComboBox.Options[i].Option;
						string sChangeExportValue = oComboBox.Options[i].Value;

						int iSelStart = -1;
						int iSelEnd = -1;
						RichTextCopyItem oRichTextItem = null;

						// Passes Mouse only when the field commits on every selection change.
						var eCommitMode = oComboBox.CommitOnSelChange ? CommitKeyEnu.Mouse : CommitKeyEnu.None;
						if (!oComboBox.ProcessKeystroke(sPrevValue, null, eCommitMode, bShiftPressed, bCtrlPressed, ref sChangeValue, ref sChangeExportValue, ref oRichTextItem, ref iSelStart, ref iSelEnd))
						{
							return;
						}

						// If the handler rewrote the text, the first option with that display text
						// is selected. If no option matches, the clicked row stays selected.
						if (sChangeValue != oComboBox.Options[i].Option)
						{
							for (int k = 0; k < oComboBox.Options.Count; k++)
							{
								if (oComboBox.Options[k].Option == sChangeValue)
								{
									i = k;
									break;
								}
							}
						}

						if (oComboBox.CommitOnSelChange)
						{
							// Stops Reset from restoring the entry selection over the value just
							// committed, since leaving the mode follows next.
							m_bBlockChange = true;

							oComboBox.SelectedIndex = i;

							m_oRedline.SetInteractionMode(InteractionModeEnu.PanZoom);

							return;
						}
						else
						{
							// Without commit-on-select, the pick only moves the highlight and
							// loads the option's display text into the editor; SelectedIndex is
							// not written here.
							m_iInitialIndex = i;

							string sText = sChangeValue;

							this.m_oRichTextEditor.Clear(0, -1, true);
							this.RichText.LoadFlatText(sText);
						}

						m_bOpened = false;
						oDocumentView.Invalidate();
					}
				}
				else
				{
					// A click outside the field and the list sets the mode to return to as PanZoom
					// before the base class handles it.
					this.m_eReturnInterractionMode = InteractionModeEnu.PanZoom;
					base.MouseDownLeft(e, pAnnotation);
				}
			}
		}

		/// <summary>
		/// If the click hits any widget on the active page, the input controller takes it, so
		/// another form field can start editing; otherwise the base class handles it. The focused
		/// annotation is cleared in both cases.
		/// </summary>
		protected override void CallRootMouseDown(MouseEventArgs e, Annotation pAnnotation)
		{
			DocumentView oDocumentView = this.ActiveDocumentView;
			PDFDocumentTab oDocumentTab = oDocumentView.DocumentTab as PDFDocumentTab;
			Page oPage = m_oRedline.ActivePage;
			bool bHit = false;
			foreach (Annotation oAnnot in oPage.Annotations)
			{
				AnnotationWidget oFormField = oAnnot as AnnotationWidget;
				if (oFormField != null)
				{
					RectangleF oRect = oDocumentView.PDFToScreen(oDocumentTab.ScreenRect(oFormField));
					if (oRect.Contains(e.Location))
					{
						bHit = true;
						break;
					}
				}
			}

			oDocumentTab.DocView.ClearFocusedAnnotation();

			if (bHit)
			{
				m_oRedline.CurrentInputAnnotationController.MouseDown(e);
			}
			else
			{
				base.CallRootMouseDown(e, pAnnotation);
			}
		}

		/// <summary>
		/// Checks run in this order: the scroll bar while the list is open, then hover over the
		/// list, then other widgets, then the cursor choice over the text area.
		/// </summary>
		public override void MouseMove(DocumentView pDocumentView, MouseEventArgs e, Annotation pAnnotation)
		{
			RectangleF oScrollBarRect = m_oVScrollBar.Bounds;
			if (m_bOpened && m_oVScrollBar.Visible && oScrollBarRect.Contains(e.Location))
			{
				m_oVScrollBar.MouseMove(e);
				return;
			}

			PointF oPoint = pDocumentView.ScreenToPDF(e.Location);
			if (m_bOpened)
			{
				RectangleF oOpenedRect = DropDownRect;

				if (oOpenedRect.Contains(oPoint))
				{
					m_eCursor = System.Windows.Forms.Cursors.Default;

					m_oRedline.CurrentInputAnnotationController.SetCursor(this.Cursor);

					int i = HitTest(pDocumentView.ScreenToPDF(e.Location));

					// Hovering moves the highlight by reusing m_iInitialIndex, so the hovered row
					// also becomes the one KeyDown starts from.
					if (i >= 0 && i != m_iInitialIndex)
					{
						m_iInitialIndex = i;
						this.Refresh();
					}

					return;
				}
			}

			bool bFormFieldHit = false;
			AnnotationWidget oFormField = null;
			PDFDocumentTab oDocumentTab = pDocumentView.DocumentTab as PDFDocumentTab;
			Page oPage = m_oRedline.ActivePage;
			// The loop breaks on the first hit, so oFormField is the widget under the mouse
			// whenever bFormFieldHit is true.
			foreach (Annotation oAnnot in oPage.Annotations)
			{
				oFormField = oAnnot as AnnotationWidget;
				if (oFormField != null)
				{
					RectangleF oRect = pDocumentView.PDFToScreen(oDocumentTab.ScreenRect(oFormField));
					if (oRect.Contains(e.Location))
					{
						bFormFieldHit = true;
						break;
					}
				}
			}

			if (bFormFieldHit)
			{
				ProcessMouseMoveWidget(pDocumentView, e, oFormField);

				return;
			}

			// The screen text area is turned back into PDF units so that SelectionBuffer inflates
			// it in the same units as oPoint.
			RectangleF oRichTextArea = this.ScreenTextArea;
			oRichTextArea = this.ActiveDocumentView.ScreenToPDF(oRichTextArea);
			oRichTextArea.Inflate(SelectionBuffer, SelectionBuffer);

			if (oRichTextArea.Contains(oPoint))
			{
				m_eCursor = DefaultInteraction.ArrowBlack;
			}
			else
			{
				m_eCursor = this.DefaultCursor;
			}

			base.MouseMove(pDocumentView, e, pAnnotation);
		}

		/// <summary>
		/// While the scroll bar holds a press, it takes the drag. Otherwise the drag selects text,
		/// and the view scrolls to keep the caret visible.
		/// </summary>
		public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			if (m_oVScrollBar.IsMouseDownLeft)
			{
				m_oVScrollBar.MouseMoveLeft(e);
				return;
			}

			base.MouseMoveLeft(e, pAnnotation);

			ForceCursorVisible(false);
		}

		public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			if (m_bDoingLeftMouseDown)
			{
				m_bDoingLeftMouseDown = false;
				return;
			}

			if (m_oVScrollBar.IsMouseDownLeft)
			{
				m_oVScrollBar.MouseUpLeft(e);
				return;
			}

			base.MouseUpLeft(e, pAnnotation);
		}

		/// <summary>
		/// Up and Down move the highlight one row, stopping at the first and last option, and load
		/// that option's display text into the editor. They call neither SelectedIndex nor
		/// ProcessKeystroke. Right is listed but takes the default path. For other keys, Escape and
		/// Tab are left out of the caret check, and so is any key after which the mode is no longer
		/// EditComboBoxContent.
		/// </summary>
		public override void KeyDown(KeyEventArgs e)
		{
			AcroFormFieldChoiceComboBox oComboBox = m_oFormField.FormField as AcroFormFieldChoiceComboBox;
			 
			switch (e.KeyCode)
			{
				case System.Windows.Forms.Keys.Up:
				{
					if (m_iInitialIndex > 0)
					{
						m_iInitialIndex--;

						string sText = oComboBox.Options[m_iInitialIndex].Option;

						this.m_oRichTextEditor.Clear(0, -1, true);
						this.RichText.LoadFlatText(sText);
						this.ActiveDocumentView.Invalidate();
					}

					break;
				}
				case System.Windows.Forms.Keys.Down:
				{
					if (m_iInitialIndex < oComboBox.Options.Count - 1)
					{
						m_iInitialIndex++;

						string sText = oComboBox.Options[m_iInitialIndex].Option;

						this.m_oRichTextEditor.Clear(0, -1, true);
						this.RichText.LoadFlatText(sText);
						this.ActiveDocumentView.Invalidate();
					}

					break;
				}
				case System.Windows.Forms.Keys.Right:
				default:
				{
					base.KeyDown(e);

					if (e.KeyCode != System.Windows.Forms.Keys.Escape &&
						e.KeyCode != System.Windows.Forms.Keys.Tab &&
						m_oRedline.CurrentInteractionMode == InteractionModeEnu.EditComboBoxContent)
					{
						this.ForceCursorVisible(e.KeyCode == System.Windows.Forms.Keys.Delete || e.KeyCode == System.Windows.Forms.Keys.Back);
					}

					break;
				}
			}	
		}

		/// <summary>
		/// Backspace ('\b') and the DEL character (127) count as deletions for caret scrolling.
		/// </summary>
		public override void KeyPress(KeyPressEventArgs e)
		{
			base.KeyPress(e);

			if (m_oRedline.CurrentInteractionMode == InteractionModeEnu.EditComboBoxContent)
			{
				this.ForceCursorVisible(e.KeyChar == '\b' || e.KeyChar == 127);
			}
		}

		/// <summary>
		/// Uses the first caret point in view coordinates. A caret past the left edge scrolls left
		/// by its overshoot plus a margin. A caret past the right edge minus the margin scrolls
		/// right. For example, area X 100, width 200, margin 4: a caret at 310 gives 310 − 300 + 4
		/// = 14 px right. Otherwise, when the text is scrolled and a deletion happened, the view
		/// scrolls left so that the end of the text sits at the right margin. The result is clamped
		/// at 0.
		/// </summary>
		public void ForceCursorVisible(bool pDidDelete)
		{
			PointF[] oCaretPoints = m_oRichTextEditor.GetCursor();

			PointF oPoint = this.ConvertRichTextToDocumentView(oCaretPoints[0].X, oCaretPoints[0].Y);
			PointF oPoint2 = this.ConvertRichTextToDocumentView(oCaretPoints[1].X, oCaretPoints[1].Y);

			RectangleF oRTRect = this.ActiveDocumentView.PDFToScreen(this.TextArea);
			float fHeight = oRTRect.Height;
			int iWidth = (int)oRTRect.Width;

			PDFDocumentTab oDocumentTab = this.ActiveDocumentView.DocumentTab as PDFDocumentTab;
			// The margin is twice the border width, but at least 2 units, scaled to pixels.
			float fBorderWidth = Math.Max(2, this.BorderWidth * 2) * oDocumentTab.DocView.Scale * Redline.BaseScaleX;

			float fOffset = 0;
			if (oPoint.X < oRTRect.X)
			{
				fOffset = oPoint.X - oRTRect.X - fBorderWidth;
			}
			else if (oPoint.X > oRTRect.X + iWidth - fBorderWidth)
			{
				fOffset = oPoint.X - (oRTRect.X + iWidth) + fBorderWidth;
			}
			else if (m_iScrollLeft != 0)
			{
				if (pDidDelete)
				{
					PointF oCursor = m_oRichTextEditor.GetEndCursorPosition();
					oCursor = this.ConvertRichTextToDocumentView(oCursor.X, oCursor.Y);

					if (oCursor.X < oRTRect.X + iWidth - fBorderWidth)
					{
						fOffset = oCursor.X - (oRTRect.X + iWidth) + fBorderWidth;
					}
				}
			}

			if (fOffset != 0)
			{
				int iNew = this.HScrollOffset;
				iNew = iNew + (int)fOffset;
				if (iNew < 0)
				{
					iNew = 0;
				}
				DoHScroll(iNew);	// Track changes

				this.InvalidateRichText(false);
			}
		}

		/// <summary>
		/// Paints the open list after the base class has drawn the field. The order is: background
		/// (white if transparent), the highlighted row clipped to the list, the border, the option
		/// text, and then the scroll bar. Bar bounds are recomputed on each paint so that they
		/// follow view zoom and scrolling.
		/// </summary>
		public override void Paint(DocumentView pDocumentView, APDFGraphics pGraphics)
		{
			base.Paint(pDocumentView, pGraphics);

			if (m_bOpened)
			{
					PDFDocumentTab oPDFDocumentTab = pDocumentView.DocumentTab as PDFDocumentTab;
					float fZoom = oPDFDocumentTab.DocView.Scale * Redline.BaseScaleX;
					RectangleF oRect = pDocumentView.PDFToScreen(this.DropDownRect);

					Color oNewBackColor = m_oFormField.BackgroundColor;

					if (Annotation.IsColorTransparent(oNewBackColor))
						oNewBackColor = Color.White;
					SolidBrush oSelBrush = new SolidBrush(oNewBackColor);
					pGraphics.FillRectangle(oSelBrush, oRect);
					oSelBrush.Dispose();

					if (m_iInitialIndex >= 0)
					{
						pGraphics.Clip = new Region(oRect);

						RectangleF oBoxRect = pDocumentView.PDFToScreen(this.RectToScreen(m_iInitialIndex));

						Brush oBrush = new SolidBrush(ColorUtil.BB_LIGHTBLUE);
						pGraphics.FillRectangle(oBrush, oBoxRect);
						oBrush.Dispose();

						pGraphics.ResetClip();
					}

					Pen oPen = new Pen(m_oVScrollBar.Color, fZoom * Math.Max(1, m_oFormField.BorderWidth));
					pGraphics.DrawRectangle(oPen, oRect);
					oPen.Dispose();

					pGraphics.Clip = new Region(oRect);
					Matrix oMatrix = pGraphics.Transform;

					AcroFormFieldChoiceComboBox oComboBox = m_oFormField.FormField as AcroFormFieldChoiceComboBox;

					FontItem.AFontItem oFontItem = m_oFormField.FontItem;
					AFont oFont = oFontItem.Font;
					float fFontSize = m_oFormField.FontSize;
					float fActualFontSize = fFontSize * fZoom;
					float fValuePos = this.DropDownButtonWidth;

					// After these transforms, one unit equals one font size in pixels. The origin
					// is at the list's top-left, shifted 2·zoom inward and up by the scroll
					// offset. TranslateTransform(0, 1) moves to the first baseline.
					pGraphics.TranslateTransform(oRect.Location.X + 2 * fZoom, oRect.Location.Y - fValuePos);
					pGraphics.ScaleTransform(fActualFontSize, fActualFontSize);
					pGraphics.TranslateTransform(0, 1);

					SolidBrush oOldBrush = new SolidBrush(m_oFormField.TextColor);
					for (int i = 0; i < oComboBox.Options.Count; i++)
					{
						// Screen baseline of row i. The font metrics are per 1000 units: fDescent
						// is the baseline minus the ascent (the row's top) and fAscent the other
						// extent. Only rows that overlap the list are drawn. For example, zoom 1,
						// font 10, no scroll, top 400: baselines at 410, 421.5, …
						float fDrawPosY = oRect.Location.Y - fValuePos + fActualFontSize + i * fActualFontSize * 1.15f;
						float fDescent = fDrawPosY - fActualFontSize * (oFontItem.Ascent / 1000f);
						float fAscent = fDrawPosY - fActualFontSize * (oFontItem.Descent / 1000f);

						if (fAscent >= oRect.Top && fDescent <= oRect.Bottom)
						{
							AcroFormFieldChoice.ChoiceOptionItem oOption = oComboBox.Options[i];
							Brush oBrush = i == m_iInitialIndex ? Brushes.White : oOldBrush;

							string sText = oOption.Option;
							if (sText != null)
							{
								oFont.DrawString(pGraphics, oBrush, sText, (int)fFontSize);
							}
						}

						// Applied to every row, drawn or not, so later rows stay aligned with
						// their baselines.
						pGraphics.TranslateTransform(0, 1.15f);
					}
					oOldBrush.Dispose();

					pGraphics.Transform = oMatrix;
					pGraphics.ResetClip();

					this.RecomputeVScrollBarBounds();

					m_oVScrollBar.Paint(pGraphics);
			}
		}

		/// <summary>
		/// The launcher is flipped except when the list opens on the reversed side.
		/// </summary>
		protected override bool FlipPenInputLauncherPosition
		{
			get { return !m_bReverse; }
		}

		protected override Annotation Annotation
		{
			get { return m_oFormField; }
		}


		/// <summary>
		/// Removes the drop-down button, 20 screen pixels turned into PDF units (10 units at zoom
		/// 2). The side it is removed from depends on the page rotation.
		/// </summary>
		public override RectangleF TextArea
		{
			get
			{
				DocumentView oDocumentView = this.ActiveDocumentView;
				PDFDocumentTab oDocumentTab = oDocumentView.DocumentTab as PDFDocumentTab;
				if (oDocumentTab == null)
				{
					return RectangleF.Empty;
				}

				float fZoom = oDocumentTab.DocView.Scale * Redline.BaseScaleX;
				RectangleF oOriginalRect = m_oFormField.RectangleF;
				float fButtonWidth = 20f / fZoom;

				int iRotation = m_oFormField.Page.Rotate % 360;

				switch (iRotation)
				{
					default:
					{
						return new RectangleF(oOriginalRect.X, oOriginalRect.Y, oOriginalRect.Width - fButtonWidth, oOriginalRect.Height);
					}

					case 90:
					{
						return new RectangleF(oOriginalRect.X, oOriginalRect.Y, oOriginalRect.Width, oOriginalRect.Height - fButtonWidth);
					}

					case 180:
					{
						return new RectangleF(oOriginalRect.X + fButtonWidth, oOriginalRect.Y, oOriginalRect.Width - fButtonWidth, oOriginalRect.Height);
					}

					case 270:
					{
						return new RectangleF(oOriginalRect.X, oOriginalRect.Y + fButtonWidth, oOriginalRect.Width, oOriginalRect.Height - fButtonWidth);
					}
				}
			}
		}

		public override PDFRichText RichText
		{
			get
			{
				AcroFormFieldChoiceComboBox oComboBox = m_oFormField.FormField as AcroFormFieldChoiceComboBox;
				return oComboBox.RichText;
			}
		}

		public override Color InteriorColor
		{
			get
			{
				Color oColor = m_oFormField.BackgroundColor;
				if (Annotation.IsColorTransparent(oColor))
					oColor = Color.White;
				return oColor;
			}
		}

		protected override bool ClipInsideBorder
		{
			get { return true; }
		}

		protected override bool DrawBorder
		{
			get { return true; }
		}

		protected override Color BorderColor
		{
			get { return m_oFormField.BorderColor; }
		}

		protected override float BorderWidth
		{
			get { return m_oFormField.BorderWidth; }
		}

		/// <summary>
		/// Sets m_bBlockChange first, so that Reset does not overwrite the committed value with the
		/// entry selection. Commit modes not listed map to Mouse. SetCustomText's result decides
		/// whether LeaveMode may proceed.
		/// </summary>
		public override bool CommitText()
		{
			m_bBlockChange = true;

			CommitKeyEnu eCommitKeyState = CommitKeyEnu.Mouse;
			switch (m_eCommitMode)
			{
				case CommitModeEnu.Mouse: eCommitKeyState = CommitKeyEnu.Mouse; break;
				case CommitModeEnu.Enter: eCommitKeyState = CommitKeyEnu.Enter; break;
				case CommitModeEnu.Tab: eCommitKeyState = CommitKeyEnu.Tab; break;
			}

			AcroFormFieldChoiceComboBox oComboBox = m_oFormField.FormField as AcroFormFieldChoiceComboBox;

			return oComboBox.SetCustomText(eCommitKeyState, this.RichText.GetFlatText());
		}

		public override ARTRenderer.DisplayModeEnu DisplayMode
		{
			get { return ARTRenderer.DisplayModeEnu.SingleLine; }
		}

		public override ARTRenderer.WordWrapModeEnu WordWrapMode
		{
			get { return ARTRenderer.WordWrapModeEnu.ClipText; }
		}

		/// <summary>
		/// Runs each edit through the field's keystroke handler with the current text and no commit
		/// key. DELAY_FOCUS stays set until PostTransformText, which focuses any field recorded in
		/// DELAY_FOCUS_FIELD and then clears both statics, so the two calls must be paired.
		/// </summary>
		public override bool TransformText(bool pShift, bool pCtrl, ref string pText, ref DradeZa.Fonts.RichText.RichTextCopyItem pRichText, ref int pSelStart, ref int pSelEnd)
		{
			AcroFormFieldChoiceComboBox oComboBox = m_oFormField.FormField as AcroFormFieldChoiceComboBox;
			string sOriginal = this.RichText.GetFlatText();
			string sChange = "";

			JSField.DELAY_FOCUS = true;

			return oComboBox.ProcessKeystroke(sOriginal, null, CommitKeyEnu.None, pShift, pCtrl, ref pText, ref sChange, ref pRichText, ref pSelStart, ref pSelEnd);
		}

		public override void PostTransformText()
		{
			if (JSField.DELAY_FOCUS_FIELD != null)
				m_oFormField.Doc.Documents.DoFormFieldDoFocus(JSField.DELAY_FOCUS_FIELD);

			JSField.DELAY_FOCUS = false;
			JSField.DELAY_FOCUS_FIELD = null;
		}

		/// <summary>
		/// Typing is locked when the combo box's EditFlag is off.
		/// </summary>
		public override bool Locked
		{
			get
			{
				AcroFormFieldChoiceComboBox oComboBox = m_oFormField.FormField as AcroFormFieldChoiceComboBox;
				return !oComboBox.EditFlag;
			}
		}

		/// <summary>
		/// The commit mode is set before LeaveMode so that CommitText passes Tab. Focus moves to
		/// the next or previous annotation only if leaving succeeded.
		/// </summary>
		protected override void OnTabKey(bool pShift)
		{
			PDFDocumentTab oDocumentTab = this.ActiveDocumentView.DocumentTab as PDFDocumentTab;
			if (oDocumentTab == null)
			{
				return;
			}

			this.m_eCommitMode = CommitModeEnu.Tab;

			if (this.LeaveMode(InteractionModeEnu.PanZoom))
			{
				if (pShift)
				{
					oDocumentTab.DocView.SelectPreviousAnnotation();
				}
				else
				{
					oDocumentTab.DocView.SelectNextAnnotation();
				}
			}
		}

		public override bool ShowContextMenuProperties
		{
			get { return false; }
		}

		/// <summary>
		/// Draws an open path: top, left and bottom edges, leaving out the right edge. The top and
		/// bottom are extended by half the pen width so that they reach the outer edge.
		/// </summary>
		protected override void ProcessDrawBorder(APDFGraphics pGraphics, RectangleF pBorderRect, Pen pPen, float pBorderWidth)
		{
			float fBorderWidth = pBorderWidth / 2;

			PointF[] oBorderRectPoints = new PointF[4]; 
			oBorderRectPoints[0] = new PointF(pBorderRect.X + pBorderRect.Width + fBorderWidth, pBorderRect.Y);
			oBorderRectPoints[1] = new PointF(pBorderRect.X, pBorderRect.Y);
			oBorderRectPoints[2] = new PointF(pBorderRect.X, pBorderRect.Y + pBorderRect.Height);
			oBorderRectPoints[3] = new PointF(pBorderRect.X + pBorderRect.Width + fBorderWidth, pBorderRect.Y + pBorderRect.Height);

			GraphicsPath oPath = new GraphicsPath();
			oPath.AddLines(oBorderRectPoints);

			pGraphics.DrawPath(pPen, oPath);
			oPath.Dispose();
		}


		#region Private Members

		private AnnotationWidget m_oFormField;
		private DocumentViewVScrollBar m_oVScrollBar;
		/// <summary>
		/// Vertical list scroll in PDF units, despite the prefix.
		/// </summary>
		private float m_iScrollTop;
		/// <summary>
		/// Horizontal text scroll in PDF units; ForceCursorVisible drives it.
		/// </summary>
		private float m_iScrollLeft;

		private bool m_bOpened;
		/// <summary>
		/// Set when the list opens on the other side of the field because the normal placement
		/// would leave the view.
		/// </summary>
		private bool m_bReverse;
		/// <summary>
		/// Set by a commit so that Reset keeps the committed value.
		/// </summary>
		private bool m_bBlockChange;
		private bool m_bDoingLeftMouseDown;

		/// <summary>
		/// Current highlighted row; hovering, arrow keys and non-committing picks all change it.
		/// </summary>
		private int m_iInitialIndex;
		private int m_iEntryIndex;
		private Cursor m_eCursor;

		#endregion
	}
}
