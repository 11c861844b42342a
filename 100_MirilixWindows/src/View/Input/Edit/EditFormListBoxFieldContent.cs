/*
 * Edits the selection of a list box form field in place, on top of its widget. Init copies the
 * field's selected items into a list of option indices and sets a pivot (the focused row) and a
 * cursor (the anchor for Shift ranges). The mouse and key handlers then change these three values,
 * and Paint draws the box, highlights, focus rectangle, option text and a vertical scroll bar from
 * them. Scrolling is stored in PDF units and converted to device pixels through the document
 * scale. The selection is written back to the field at once when CommitOnSelChange is set, and
 * otherwise in Reset.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Fonts;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.Forms;
using DradeZa.JavaScript;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Windows.View.Controls;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;

namespace Mirilix.Windows.View.Input.Edit
{
	using Redline = Mirilix.Framework.Redline;

	public class EditFormListBoxFieldContent : AInteraction
	{
		#region Constants
		/// <summary>
		/// Minimum row inset in PDF units. Layout uses the larger of this and twice the widget
		/// border width, so a border width of 0.5 gives max(2, 1) = 2.
		/// </summary>
		private const float LIST_BOX_BORDER = 2.0F;
		#endregion

		#region Members
		/// <summary>
		/// Set by Init and cleared by Reset. Most other members dereference it, so they rely on
		/// Init having found a list box widget.
		/// </summary>
		private AnnotationWidget m_oWidget;
		private DocumentViewVScrollBar m_oScrollBar;
		/// <summary>
		/// Vertical scroll in unscaled PDF units. ScrollOffset multiplies it by the scale to get
		/// pixels, and SetScrollOffset divides by the scale.
		/// </summary>
		private float m_fVScrollOffset;

		/// <summary>
		/// Indices into Options of the highlighted rows. Mouse and keyboard edits sort this list,
		/// but after Init it follows the order of SelectedItems.
		/// </summary>
		private List<int> m_oActiveIndices;
		/// <summary>
		/// Focused row, moved by the arrow keys and clicks, toggled by Space and outlined with a
		/// dashed line in multi-select; -1 means none.
		/// </summary>
		private int m_iPivotIndex;
		/// <summary>
		/// Start of Shift ranges. Plain clicks and plain arrow moves set it to the new pivot; Ctrl
		/// clicks leave it alone.
		/// </summary>
		private int m_iCursorIndex;
        /// <summary>
        /// True once the current selection has been written to the field through CommitOnSelChange,
        /// so Reset skips a second write; every later change sets it back to false.
        /// </summary>
        private bool m_bCommittedValue;
		private bool m_bMultiSelect;

		/// <summary>
		/// True only while a click outside the box is being forwarded, so any MouseDownLeft reached
		/// during that call takes the in-box branch instead of forwarding again.
		/// </summary>
		private bool m_bLeavingMode;
		#endregion

		#region Constructors
		public EditFormListBoxFieldContent(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
			: base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
		{
			m_oScrollBar = new DocumentViewVScrollBar();
			// Scroll bar values are device pixels; the handler turns them back into a PDF offset.
			m_oScrollBar.OnScroll += m_oScrollbar_OnScroll;
			m_oActiveIndices = new List<int>();
			m_bCommittedValue = false;
			m_bLeavingMode = false;
		}
		#endregion

		#region Properties
		public override bool ValidateSecurity(DradeZa.Security.DocSecurityFlags pDocSecurityFlags)
		{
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
				return Cursors.Default;
			}
		}
		#endregion

		#region IInteraction Implementation
		public override void OnBeforeDocumentContextPageSwitch(DocumentContext pDocumentContext)
		{
			// Leaves editing before the page changes, because the widget rectangle and scroll
			// state belong to the current page.
			InputManager.SetDefaultInteraction(false);
		}

		public override void OnBeforeDocumentContextSwitch(Mirilix.Core.Framework.DocumentView.IDocumentContextCore pDocumentContextOld, Mirilix.Core.Framework.DocumentView.IDocumentContextCore pDocumentContextNew)
		{
			InputManager.SetDefaultInteraction(false);
		}

		public override void Init()
		{
			var oDocumentCanvas = ActiveDocumentCanvas;

			if (oDocumentCanvas.DocumentContext == null)
			{
				return;
			}

			// Only a widget whose field is a choice list box can be edited; anything else falls
			// back to the default interaction.
			m_oWidget = InputManager.CurrentInputAnnotation as AnnotationWidget;
			if(m_oWidget == null)
			{
				InputManager.SetDefaultInteraction(false);
				return;
			}

			var oListBox = m_oWidget.FormField as AcroFormFieldChoiceListBox;
			if(oListBox == null)
			{
				InputManager.SetDefaultInteraction(false);
				return;
			}

			// The working selection is rebuilt from the field each time, and the committed flag
			// starts false so Reset will write back.
			m_oActiveIndices.Clear();
            m_bCommittedValue = false;
			foreach (var oItem in oListBox.SelectedItems)
			{
				// IndexOf returns -1 for a selected item missing from Options; such items are
				// skipped.
				int iIndex = oListBox.Options.IndexOf(oItem);
				if (iIndex >= 0)
				{
					m_oActiveIndices.Add(iIndex);
				}
			}

			// The cursor becomes the first index and the pivot the last one. With indices [2, 5],
			// Shift+Down moves the pivot to 6 and selects 2 through 6.
			if (m_oActiveIndices.Count > 0)
			{
				m_iCursorIndex = m_oActiveIndices[0];
				m_iPivotIndex = m_oActiveIndices[m_oActiveIndices.Count - 1];
			}
			else
			{
				m_iCursorIndex = -1;
				m_iPivotIndex = -1;
			}
			m_bMultiSelect = oListBox.MultiSelect;

			// Positions the scroll bar before base.Init and before the metrics below are computed.
			UpdateScrollBarPosition();

			base.Init();

			var oColor = m_oWidget.BorderColor;

			// A transparent border would give an invisible scroll bar, so black is used instead.
			if (Annotation.IsColorTransparent(oColor))
			{
				oColor = BBColor.Black;
			}

			m_oScrollBar.Color = oColor.ToGDIColor();

			// Each row is FontSize × 1.15 high, so TopIndex 3 at font size 10 starts the scroll at
			// 34.5 PDF units.
			SetScrollOffsetFromTopIndex();

			m_oScrollBar.Value = ScrollOffset;
			// Sets the bar value first; UpdateScrollBar then clamps the offset to the scrollable
			// range.
			UpdateScrollBar();

			oDocumentCanvas.Invalidate();
		}

		public override void Reset()
		{
			base.Reset();

			// Writes the top index and selection only when editing really started and no commit
			// already happened. The top index comes from the current scroll position.
			if (m_oWidget != null && !m_bCommittedValue)
			{
                var oListBox = m_oWidget.FormField as AcroFormFieldChoiceListBox;
			    oListBox.SetOptimalTopIndex(FindOptimalTopIndex());
			    oListBox.SetSelectedIndices(m_oActiveIndices);
			}

			m_oWidget = null;

			ActiveDocumentCanvas.Invalidate();
		}
		#endregion

		#region Private Methods
		private BBRectangleF ListBoxRect
		{
			get
			{
				return m_oWidget.RectangleF;
			}
		}

		private int ScrollOffset
		{
			get
			{
				var oDocumentContext = ActiveDocumentCanvas.DocumentContext;

				if (oDocumentContext == null)
				{
					// Without a context no scale exists, so the offset counts as zero pixels.
					return 0;
				}

				var fScaledY = oDocumentContext.Scale * Redline.BaseScaleY;

				// At a combined factor of 2, an offset of 34.5 PDF units gives 69 pixels after
				// truncation.
				return (int)(m_fVScrollOffset * fScaledY);
			}
		}

		private void SetScrollOffsetFromTopIndex()
		{
			var oListBox = m_oWidget.FormField as AcroFormFieldChoiceListBox;

			m_fVScrollOffset = oListBox.TopIndex * m_oWidget.FontSize * 1.15F;
		}

		private void SetScrollOffset(float pOffset)
		{
			var oDocumentContext = ActiveDocumentCanvas.DocumentContext;

			if (oDocumentContext == null)
			{
				return;
			}

			var fScaledY = oDocumentContext.Scale * Redline.BaseScaleY;

			// Inverse of ScrollOffset. It does nothing when there is no context, so the stored
			// offset is kept.
			m_fVScrollOffset = pOffset / fScaledY;
		}

		void m_oScrollbar_OnScroll(float pValue)
		{
			// The pixel value is truncated to a whole pixel before it is converted to PDF units.
			SetScrollOffset((int)pValue);
			InvalidateListBox();
		}

		private void InvalidateListBox()
		{
			var oDocumentCanvas = ActiveDocumentCanvas;
			// Repaints only the box's screen area, grown by Inflate, rather than the whole canvas.
			var oRect = oDocumentCanvas.PDFToScreen(ListBoxRect);
			//inflate the rect to account for 1px differences
			oRect.Inflate(4 * 2, 4 * 2);
			using (var oRegion = new System.Drawing.Region(oRect.ToGDI()))
			{
				oDocumentCanvas.Invalidate(oRegion);
			}
		}

		internal override void OnBeforeLightRefresh()
		{
			// Zoom changes the box's pixel height, so the bar's range is recomputed before each
			// light refresh.
			UpdateScrollBar();
		}

		private void UpdateScrollBar()
		{
			var oCanvas = ActiveDocumentCanvas;
			var oContext = oCanvas.DocumentContext;

			if (oContext == null)
			{
				return;
			}

			var fScale = oContext.Scale * Redline.BaseScaleY;

			var oListBoxBounds = ListBoxRect;
			var oListBoxRect = oCanvas.PDFToScreen(oListBoxBounds);

			// Compares the visible pixel height of the box with the pixel height needed to show
			// every option.
			var iListBoxHeight = (int)oListBoxRect.Height;

			var oWidget = m_oWidget;

			var iPreferredHeight = (int)(PreferredHeight * fScale);

			// The property changes below are bracketed by SuspendRefresh and ResumeRefresh.
			m_oScrollBar.SuspendRefresh();

			// When every row fits, the bar is hidden and its maximum equals the visible height, so
			// the clamp below pulls the offset to zero.
			if (iListBoxHeight >= iPreferredHeight)
			{
				iPreferredHeight = iListBoxHeight;
				m_oScrollBar.Visible = false;
			}
			else
			{
				m_oScrollBar.Visible = true;
			}

			if (iPreferredHeight > 0)
			{
				var oField = (AcroFormFieldChoiceListBox)oWidget.FormField;
				var fFontSize = oWidget.FontSize;

				// Maximum is the content height, LargeChange the visible height and SmallChange
				// one row in pixels.
				m_oScrollBar.Maximum = (int)(iPreferredHeight);
				m_oScrollBar.LargeChange = (int)(iListBoxHeight);
				m_oScrollBar.SmallChange = fFontSize * 1.15f * fScale;

				// Keeps the last page of rows in view. With 300 px of content in a 100 px box, the
				// offset is capped at 200.
				if (ScrollOffset > iPreferredHeight - m_oScrollBar.LargeChange)
				{
					SetScrollOffset((int)(iPreferredHeight - m_oScrollBar.LargeChange));
				}
			}

			m_oScrollBar.Value = ScrollOffset;
			m_oScrollBar.ResumeRefresh(true);
		}

		private void UpdateScrollBarPosition()
		{
			var oListBoxDevRect = ActiveDocumentCanvas.PDFToScreen(m_oWidget.RectangleF);

			// The bar sits on the right edge of the box. In a short box it shrinks to a quarter of
			// the height; otherwise, in a narrow box, it shrinks to half the width. If the default
			// width were 16, a 40 px tall box would get a 10 px bar.
			var fSize = DocumentViewVScrollBar.DEFAULT_SCROLLBAR_WIDTH;

			if (oListBoxDevRect.Height < fSize * 4)
			{
				fSize = oListBoxDevRect.Height / 4;
			}
			else if (oListBoxDevRect.Width < fSize * 2)
			{
				fSize = oListBoxDevRect.Width / 2;
			}

			var oScrollRect = new BBRectangleF(
				oListBoxDevRect.X + oListBoxDevRect.Width - fSize,
				oListBoxDevRect.Y,
				fSize,
				oListBoxDevRect.Height);

			m_oScrollBar.Bounds = oScrollRect;
		}

		private float PreferredHeight
		{
			get
			{
				var oListBox = m_oWidget.FormField as AcroFormFieldChoiceListBox;
				// PDF height needed to show all options at once.
				return GetHeight(oListBox.Options.Count);
			}
		}

		private BBRectangleF GetItemRectangle(int pIndex)
		{
			var fFontSize = m_oWidget.FontSize;
			var fBorderWidth = System.Math.Max(LIST_BOX_BORDER, m_oWidget.BorderWidth * 2.0F);
			// Rows are 1.15 font sizes apart, and the 0.15 extra is used as top padding and in the
			// row thickness.
			var fTopPadding = 1.15F - 1.0F;

			// fHeight is the distance from the top edge to the far side of row i. At font size 10,
			// row 0 gives 11.5 + 1.5 = 13, and fWidth, the row thickness, is 10 × 1.225 = 12.25.
			var fHeight = (pIndex + 1) * fFontSize * 1.15F + fTopPadding * fFontSize;
			var fWidth = fFontSize * (fTopPadding * 1.5F + 1);
			var oListBoxRect = m_oWidget.RectangleF;

			// At 0 and 180 degrees, rows stack along Y and span the box width. At 90 and 270
			// degrees they stack along X, so fWidth becomes the rectangle's width. Any other
			// remainder, including negative ones, uses the 0 degree layout.
			switch (m_oWidget.Page.Rotate % 360)
			{
				case 0:
					return new BBRectangleF(oListBoxRect.X + fBorderWidth / 2, oListBoxRect.Y + oListBoxRect.Height - fHeight + m_fVScrollOffset - fBorderWidth, oListBoxRect.Width - fBorderWidth, fWidth);
				case 90:
					return new BBRectangleF(oListBoxRect.X + fHeight - m_fVScrollOffset - fWidth + fBorderWidth, oListBoxRect.Y + fBorderWidth / 2, fWidth, oListBoxRect.Height - fBorderWidth);
				case 180:
					return new BBRectangleF(oListBoxRect.X + fBorderWidth / 2, oListBoxRect.Y + fHeight - m_fVScrollOffset + fBorderWidth - fWidth, oListBoxRect.Width - fBorderWidth, fWidth);
				case 270:
					return new BBRectangleF(oListBoxRect.X - fHeight + m_fVScrollOffset - fBorderWidth + oListBoxRect.Width, oListBoxRect.Y + fBorderWidth / 2, fWidth, oListBoxRect.Height - fBorderWidth);
			}

			return new BBRectangleF(oListBoxRect.X + fBorderWidth / 2, oListBoxRect.Y + oListBoxRect.Height - fHeight + m_fVScrollOffset - fBorderWidth, oListBoxRect.Width - fBorderWidth, fWidth);
		}

		private int FindItem(BBPointF pPoint)
		{
			var oListBox = m_oWidget.FormField as AcroFormFieldChoiceListBox;
			var oListBoxRect = ListBoxRect;

			// Points outside the box miss every row, so rows scrolled out of view cannot be hit.
			if (oListBoxRect.Contains(pPoint))
			{
				// Rows are 11.5 apart but 12.25 thick at font size 10, so neighbours overlap by
				// 0.75. The lower index wins because the search stops at the first match.
				for (var i = 0; i < oListBox.Options.Count; ++i)
				{
					if (GetItemRectangle(i).Contains(pPoint))
					{
						return i;
					}
				}
			}

			return -1;
		}

		private int FindOptimalTopIndex()
		{
			var oListBox = m_oWidget.FormField as AcroFormFieldChoiceListBox;
			var oListBoxRect = ListBoxRect;

			for (var i = 0; i < oListBox.Options.Count; ++i)
			{
				var oRect = GetItemRectangle(i);
				// Returns the first row lying fully inside the box at the current scroll, or -1
				// when there are no options or no row fits.
				if (oListBoxRect.Contains(oRect))
				{
					return i;
				}
			}

			return -1;
		}

		private float GetHeight(int pCount)
		{
			float fFontSize = m_oWidget.FontSize;
			float fBorderWidth = System.Math.Max(LIST_BOX_BORDER, m_oWidget.BorderWidth * 2.0F);
			float fTopPadding = 1.15F - 1.0F;

			// Five options at font size 10 with border width 1 give 57.5 + 1.5 + 2 × 2 = 63 PDF
			// units.
			return fFontSize * 1.15F * pCount + fFontSize * fTopPadding + fBorderWidth * 2;
		}

		#endregion

		#region IInteraction implementation

		public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			var oPointer = e.Location.ToBB();

			var oScrollBarRect = m_oScrollBar.Bounds;
			// Scroll bar clicks are tested in screen coordinates and handled before any row hit
			// test.
			if (m_oScrollBar.Visible && oScrollBarRect.Contains(oPointer))
			{
				m_oScrollBar.MouseDownLeft(e);
				return;
			}

			var oCanvasPoint = ActiveDocumentCanvas.ScreenToPDF(oPointer);
			var iHoverIndex = FindItem(oCanvasPoint);

			// Clicks outside the box end editing in the else branch below, unless a forwarded
			// click is already in progress.
			if (ActiveDocumentCanvas.PDFToScreen(ListBoxRect).Contains(oPointer) || m_bLeavingMode)
			{
				var bShift = SHIFTDown;
				var bControl = CTRLDown;

				// In single-select a click on empty space is ignored. In multi-select it continues
				// with index -1, which clears the selection on a plain or Shift click and does
				// nothing on a Ctrl click.
				if (iHoverIndex < 0 && !m_bMultiSelect)
				{
					return;
				}

				var oListBox = m_oWidget.FormField as AcroFormFieldChoiceListBox;

				// The previous value is passed only when exactly one row is selected; otherwise it
				// is empty.
				var oolValue = "";
				if (m_oActiveIndices.Count == 1 && m_oActiveIndices[0] >= 0)
				{
					oolValue = oListBox.Options[m_oActiveIndices[0]].Value;
				}

				var oItem = "";
				var oValue = "";
				if (iHoverIndex >= 0)
				{
					oItem = oListBox.Options[iHoverIndex].Option;
					oValue = oListBox.Options[iHoverIndex].Value;
				}

				int iStartIndex = -1;
				int iEndIndex = -1;
				IRichTextCopyItem oRichText = null;

				oListBox.ProcessKeystroke(oolValue, null, CommitKeyEnu.V_FormField_KeyStroke, bShift, bControl, ref oItem, ref oValue, ref oRichText, ref iStartIndex, ref iEndIndex);

				m_iPivotIndex = iHoverIndex;
				m_bCommittedValue = false;

				// A plain click, or any click in single-select, makes the clicked row the whole
				// selection and moves the range start to it.
				if ((!bShift && !bControl) || !m_bMultiSelect)
				{
					m_iCursorIndex = m_iPivotIndex;
					m_oActiveIndices.Clear();

					if (m_iPivotIndex >= 0)
					{
						m_oActiveIndices.Add(m_iPivotIndex);
					}

                    if (oListBox.CommitOnSelChange)
                    {
                        m_bCommittedValue = true;
					    oListBox.SetOptimalTopIndex(FindOptimalTopIndex());
                        oListBox.SetSelectedIndices(m_oActiveIndices);
                    }
				}
				else
				{
					// Ctrl alone toggles the clicked row and keeps the cursor, so a later Shift
					// click still extends from the earlier anchor.
					if (!bShift && bControl)
					{
						if (m_iPivotIndex >= 0)
						{
							if (m_oActiveIndices.Contains(m_iPivotIndex))
							{
								m_oActiveIndices.RemoveAll(x => x == m_iPivotIndex);
							}
							else
							{
								m_oActiveIndices.Add(m_iPivotIndex);
							}

							m_oActiveIndices.Sort();
						}
					}
					else
					{
						// Shift selects the range between cursor and pivot, replacing the
						// selection unless Ctrl is also held. With cursor 2, Shift-clicking 5
						// gives {2, 3, 4, 5}, and Shift-clicking 0 gives {0, 1, 2}.
						if (!bControl)
						{
							m_oActiveIndices.Clear();
						}

						if (m_iPivotIndex >= 0)
						{
							if (m_iCursorIndex < 0)
							{
								m_iCursorIndex = m_iPivotIndex;
							}

							var iStart = m_iCursorIndex;
							var iEnd = m_iPivotIndex;

							if (iStart > iEnd)
							{
								var iTemp = iStart;
								iStart = iEnd;
								iEnd = iTemp;
							}

							for (var i = iStart; i <= iEnd; ++i)
							{
								if (!m_oActiveIndices.Contains(i))
								{
									m_oActiveIndices.Add(i);
								}
							}

							m_oActiveIndices.Sort();
						}
					}
				}

				InvalidateListBox();
			}
			else
			{
				// Switches to the default interaction and replays the press so it reaches whatever
				// lies under the pointer; finally clears the flag even if that throws.
				try
				{
					m_bLeavingMode = true;
					InputManager.SetDefaultInteraction(false);
					InputManager.MouseDown(e);
				}
				finally
				{
					m_bLeavingMode = false;
				}
			}
		}

		public override void MouseMove(Controls.DocumentCanvas pDocumentCanvas, MouseEventArgs e, DradeZa.Annotations.Annotation pAnnotation)
		{
			// Hovering over the visible scroll bar goes to the bar instead of the base handling.
			if (m_oScrollBar.Visible && m_oScrollBar.Bounds.Contains(e.Location.ToBB()))
			{
				m_oScrollBar.MouseMove(e, InputManager);
				return;
			}

			base.MouseMove(pDocumentCanvas, e, pAnnotation);
		}

		public override void MouseMoveLeft(MouseEventArgs e, DradeZa.Annotations.Annotation pAnnotation)
		{
			// While the bar holds a left-button drag, moves and the release go to it even after
			// the pointer leaves its bounds.
			if(m_oScrollBar.IsMouseDownLeft)
			{
				m_oScrollBar.MouseMoveLeft(e);
				return;
			}

			base.MouseMoveLeft(e, pAnnotation);
		}

		public override void MouseUpLeft(MouseEventArgs e, DradeZa.Annotations.Annotation pAnnotation)
		{
			if(m_oScrollBar.IsMouseDownLeft)
			{
				m_oScrollBar.MouseUpLeft(e);
				return;
			}

			base.MouseUpLeft(e, pAnnotation);
		}


		public override bool KeyDown(KeyEventArgs e)
		{
			var oListBox = m_oWidget.FormField as AcroFormFieldChoiceListBox;

			// With no options, every key is consumed without effect.
			if (oListBox.Options.Count == 0)
			{
				return true;
			}

			var bShift = InputManager.SHIFTDown;
			var bControl = InputManager.CTRLDown;

			var iHoverIndex = m_iPivotIndex;
			var bActive = false;

			switch (e.KeyCode)
			{
				case Keys.Up:
					// If nothing is focused (-1), Up does nothing and Down gives 0.
					if (m_iPivotIndex <= 0)
					{
						return true;
					}
					iHoverIndex = m_iPivotIndex - 1;
					bActive = true;
					break;
				case Keys.Down:
					// At the last row Down stops; with no focus, -1 is never Count - 1 here, so
					// Down moves to row 0.
					if (m_iPivotIndex == oListBox.Options.Count - 1)
					{
						return true;
					}
					iHoverIndex = m_iPivotIndex + 1;
					bActive = true;
					break;
				case Keys.Space:
					// Space toggles the focused row in multi-select without moving it and without
					// passing through ProcessKeystroke.
					if (!m_bMultiSelect || m_iPivotIndex < 0)
					{
						return true;
					}

					m_bCommittedValue = false;

					if (m_oActiveIndices.Contains(m_iPivotIndex))
					{
						m_oActiveIndices.RemoveAll(x => x == m_iPivotIndex);
					}
					else
					{
						m_oActiveIndices.Add(m_iPivotIndex);
						m_oActiveIndices.Sort();
					}

					break;
				default:
					// Keys other than Up, Down and Space go to the base handler, which skips the
					// repaint below.
					return base.KeyDown(e);
			}

			if (bActive)
			{
				var oolValue = "";
				if (m_oActiveIndices.Count == 1 && m_oActiveIndices[0] >= 0)
				{
					oolValue = oListBox.Options[m_oActiveIndices[0]].Value;
				}

				int iStartIndex = -1;
				int iEndIndex = -1;
				IRichTextCopyItem oRichText = null;

				var oItem = oListBox.Options[iHoverIndex].Option;
				var oValue = oListBox.Options[iHoverIndex].Value;

				oListBox.ProcessKeystroke(oolValue, null, CommitKeyEnu.V_FormField_KeyStroke, bShift, bControl, ref oItem, ref oValue, ref oRichText, ref iStartIndex, ref iEndIndex);

				m_iPivotIndex = iHoverIndex;
				m_bCommittedValue = false;

				// Plain arrows move the selection with the focus. Ctrl arrows in multi-select
				// match neither branch, so only the focus moves and Space can then toggle rows one
				// by one.
				if ((!bShift && !bControl) || !m_bMultiSelect)
				{
					m_iCursorIndex = m_iPivotIndex;
					m_oActiveIndices.Clear();

					if (m_iPivotIndex >= 0)
					{
						m_oActiveIndices.Add(m_iPivotIndex);
					}

                    if (oListBox.CommitOnSelChange)
                    {
                        m_bCommittedValue = true;
					    oListBox.SetOptimalTopIndex(FindOptimalTopIndex());
                        oListBox.SetSelectedIndices(m_oActiveIndices);
                    }
				}
				else if (bShift)
				{
					// Shift arrows replace the selection with the range between the fixed cursor
					// and the new pivot.
					m_oActiveIndices.Clear();

					if (m_iCursorIndex < 0)
					{
						m_iCursorIndex = m_iPivotIndex;
					}

					var iStart = m_iCursorIndex;
					var iEnd = m_iPivotIndex;

					if (iStart > iEnd)
					{
						var iTemp = iStart;
						iStart = iEnd;
						iEnd = iTemp;
					}

					for (var i = iStart; i <= iEnd; ++i)
					{
						m_oActiveIndices.Add(i);
					}

					m_oActiveIndices.Sort();
				}
			}

			// Every handled key, including one that changed nothing, repaints the box.
			InvalidateListBox();

			return true;
		}

		public override void Paint(Controls.DocumentCanvas pDocumentCanvas, DradeZa.PDFGraphics.Rendering.APDFGraphics pGraphics)
		{
			// Bounds are refreshed on each paint so the bar follows zoom and scrolling of the
			// canvas.
			UpdateScrollBarPosition();

			// Paint scales with BaseScaleX, while the scroll conversions use BaseScaleY.
			var fScale = pDocumentCanvas.DocumentContext.Scale * Redline.BaseScaleX;

			//Draw the bounding box / list box background
			var oListBoxDevRect = pDocumentCanvas.PDFToScreen(ListBoxRect);
			var oFillColor = m_oWidget.BackgroundColor;

			if (Annotation.IsColorTransparent(oFillColor))
			{
				oFillColor = BBColor.White;
			}

			using(var oBackgroundBrush = pGraphics.CreateBrush(oFillColor))
			{
        		pGraphics.FillRectangle(oBackgroundBrush, oListBoxDevRect);
			}

			var fBorderWidth = m_oWidget.BorderWidth;
			var oItemsRect = oListBoxDevRect;

			// The border is stroked on a rectangle inset by half its width, so the stroke stays
			// inside the widget. The item area then shrinks by another half stroke in pixels.
			if (fBorderWidth > 0)
			{
				oItemsRect = ListBoxRect;
				oItemsRect.Inflate(-(fBorderWidth / 2), -(fBorderWidth / 2));

				oItemsRect = pDocumentCanvas.PDFToScreen(oItemsRect);

				using(var oBorderPen = pGraphics.CreatePen(m_oWidget.BorderColor, fBorderWidth * fScale))
				{
					pGraphics.DrawRectangle(oBorderPen, oItemsRect);
				}

				oItemsRect.Inflate(-(fBorderWidth * fScale / 2), -(fBorderWidth * fScale / 2));
			}

			pGraphics.PushGS(GSCloneEnum.GS_FORM_FLATTENING);
			// Clipping keeps the highlights of partly scrolled rows inside the border.
			pGraphics.IntersectClip(oItemsRect);

			//Draw the active backgrounds
			foreach (var iIndex in m_oActiveIndices)
			{
				var oItemRect = pDocumentCanvas.PDFToScreen(GetItemRectangle(iIndex));
				using (var oBlueBrush = pGraphics.CreateBrush(BBColor.BB_LIGHTBLUE))
				{
					pGraphics.FillRectangle(oBlueBrush, oItemRect);
				}
			}

			pGraphics.PopGS();


			//draw the pivot
			if(m_iPivotIndex >= 0 && m_bMultiSelect)
			{
				// The dashed focus outline appears only in multi-select and runs to the scroll
				// bar's left edge when the bar overlaps the item area.
				var oRect = pDocumentCanvas.PDFToScreen(GetItemRectangle(m_iPivotIndex));

				var fMaxX = oItemsRect.X + oItemsRect.Width;

				if (m_oScrollBar.Visible && m_oScrollBar.Bounds.X < fMaxX)
				{
					fMaxX = m_oScrollBar.Bounds.X;
				}

				oRect.Width = fMaxX - oRect.X;

				// Shrinks the outline by half a pixel on each side before drawing it with a 1
				// pixel pen.
				oRect.Inflate(-1 / 2.0F, -1 / 2.0F);

				using (var oPen = pGraphics.CreatePen(BBColor.Black, 1.0F))
				{
					oPen.SetDashPattern(new float[] { 2, 2 }, 0, 0);
					pGraphics.DrawRectangle(oPen, oRect);
				}
			}

			pGraphics.PushGS(GSCloneEnum.GS_FORM_FLATTENING);
			pGraphics.IntersectClip(oItemsRect);

			//Draw Options
			var oListBox = m_oWidget.FormField as AcroFormFieldChoiceListBox;

			var oFontItem = m_oWidget.FontItem;
			if (oFontItem == null)
			{
				// Without a widget font, the standard 14 ArialMT face from the shared cache is
				// used.
				var oStandardFontCache = PDFFactory.Worker.GetFontCache();

				var strStandard = Standard14.GetNameFromStandard(Standard14.Standard14Enu.ArialMT);
				oFontItem = oStandardFontCache.Standard14Fonts[strStandard];
			}

			var oActiveFont = oFontItem.Font;
			var fFontSize = m_oWidget.FontSize;
			float fFontSizeDev = fFontSize * fScale;
			// Same inset as GetItemRectangle, converted to pixels, so the text lines up with the
			// highlight rows.
			fBorderWidth = System.Math.Max(LIST_BOX_BORDER, fBorderWidth * 2.0F) * fScale;

			var fVScrollOffsetDev = ScrollOffset;

			// After these transforms one unit equals one font size, and the origin is the first
			// row's baseline at the box's inset top-left, shifted by the scroll.
			pGraphics.TranslateTransform(oListBoxDevRect.Location.X + fBorderWidth, oListBoxDevRect.Location.Y - fVScrollOffsetDev + fBorderWidth);
			pGraphics.ScaleTransform(fFontSizeDev, fFontSizeDev);
			pGraphics.TranslateTransform(0, 1);

			var m_oTextBrush = pGraphics.CreateBrush(m_oWidget.TextColor);
			var m_oActiveBrush = pGraphics.CreateBrush(PDFColors.White);

			for(var i = 0; i < oListBox.Options.Count; ++i)
			{
				// The pixel baseline is computed separately only to skip rows whose
				// ascent-to-descent band lies entirely outside the box.
				var fY = oListBoxDevRect.Location.Y - fVScrollOffsetDev + fBorderWidth + fFontSizeDev + i * fFontSizeDev * 1.15F;

				var fTopY = fY - fFontSizeDev * (oFontItem.Ascent / 1000F);

				if (fY - fFontSizeDev * (oFontItem.Descent / 1000F) >= oListBoxDevRect.Top && fTopY <= oListBoxDevRect.Bottom)
				{
					var oOption = oListBox.Options[i];

					// Selected rows are drawn in white over their light blue highlight.
					var oBrush = m_oActiveIndices.IndexOf(i) < 0 ? m_oTextBrush : m_oActiveBrush;

					if (oOption.Option != null)
					{
						FontRenderer.DrawString(pGraphics, oActiveFont, oBrush, oOption.Option, (int)fFontSize);
					}
				}

				// The transform advances for every row, drawn or skipped, so it stays aligned with
				// i.
				pGraphics.TranslateTransform(0, 1.15F);
			}


			// Both brushes are created before the loop and released once after it.
			m_oActiveBrush.Dispose();
			m_oTextBrush.Dispose();

			pGraphics.PopGS();

			//draw scroll bar
			m_oScrollBar.Paint(pGraphics);
		}
		#endregion
	}
}
