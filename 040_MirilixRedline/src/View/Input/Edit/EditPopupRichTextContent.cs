/*
 * Edits the rich text of a popup annotation's parent markup inside the document view, with a
 * hand-drawn vertical scroll bar along the right edge of the popup's text box. Init takes the
 * current input popup, marks it as editing, places the scroll bar and resets the scroll offset.
 * Text changes, keystrokes and selection drags then recompute the scroll range or scroll the view
 * to the cursor. Mouse events go first to the pen input launcher, then to the scroll bar, then to
 * the popup handler or base editor, and clicks outside the popup hand control back to the saved
 * return mode. Reset ends editing and schedules a refresh through a short timer.
 */
using DradeZa.Annotations;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Redline.View;
using Mirilix.Redline.View.Controls;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Utilities.GUI.Support;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Redline.View.Input.Edit
{
	public class EditPopupRichTextContent : AEditRichText
	{
		/// <summary>
		/// Popup being edited, taken in Init from the interaction handler's current input
		/// annotation; its PopupParent supplies the rich text, the scroll bar color and the lock
		/// state.
		/// </summary>
		private AnnotationPopup m_oPopup;

		/// <summary>
		/// When true, the next left mouse down is swallowed and the flag is cleared, so that event
		/// is not handled as a click.
		/// </summary>
		private bool m_bJustDoubleClickedPopup;

		/// <summary>
		/// One-shot timer: Reset starts it, and the first tick, 250 ms later, stops it and then
		/// asks Redline to refresh after the edit.
		/// </summary>
		private Timer m_oResetTimer;

		/// <summary>
		/// Not a WinForms control; this class sets its bounds, paints it and forwards mouse events
		/// to it itself.
		/// </summary>
		private DocumentViewVScrollBar m_oScrollBar;

		/// <summary>
		/// Vertical scroll in screen pixels, exposed as VScrollOffset; the scroll methods keep it
		/// between 0 and Maximum - LargeChange.
		/// </summary>
		private int m_iScrollOffset;

		public EditPopupRichTextContent(Redline pRedline)
			: base(pRedline)
		{
			m_oResetTimer = new Timer();
			m_oResetTimer.Interval = 250;
			m_oResetTimer.Tick += OnResetTimerTick;
			m_oScrollBar = new DocumentViewVScrollBar(m_oRedline);
			m_oScrollBar.OnScroll += OnScrollBarScroll;
			// Content height drives the scroll range, so every text change recomputes it.
			m_oRichTextEditor.OnTextChanged += OnRichTextChanged;
		}

		private void OnRichTextChanged()
		{
			UpdateScrollBar();
		}

		public override void Init()
		{
			// Only PDF tabs are handled; on other tabs Init returns without changing any state.
			PDFDocumentTab pDFTab = ActiveDocumentView.DocumentTab as PDFDocumentTab;
			if (pDFTab == null)
			{
				return;
			}
			m_bJustDoubleClickedPopup = false;
			m_oPopup = this.m_oRedline.GetInteractionHandler().CurrentInputAnnotation as AnnotationPopup;
			// Without a popup that has a parent there is nothing to edit, so the mode falls back
			// to pan and zoom.
			if (m_oPopup == null || m_oPopup.PopupParent == null)
			{
				this.m_oRedline.CurrentInteractionMode = InteractionModeEnu.PanZoom;
				return;
			}
			m_oPopup.Editing = true;
			UpdateScrollBarBounds();
			base.Init();
			// Offset and bar value are reset together so each new edit starts at the top.
			m_iScrollOffset = 0;
			m_oScrollBar.Value = 0f;
			UpdateScrollBar();
		}

		public override int VScrollOffset => m_iScrollOffset;

		/// <summary>
		/// Takes the bar's value as the new offset and repaints only the text box grown by 8 px on
		/// each side, e.g. a 100x50 box at (10,10) becomes 116x66 at (2,2).
		/// </summary>
		private void OnScrollBarScroll(float pfValue)
		{
			m_iScrollOffset = (int)pfValue;
			Rectangle pScreenPopupBox = default(Rectangle);
			Rectangle pScreenPopupTextBox = default(Rectangle);
			Rectangle pScreenPopupParentBox = default(Rectangle);
			Rectangle pScreenEditPopupDragRect = default(Rectangle);
			m_oRedline.GetInteractionHandler().PopupHandler.GetPopupMetrics(ActiveDocumentView, m_oPopup, 0, 0, out pScreenPopupBox, out pScreenPopupTextBox, out pScreenPopupParentBox, out pScreenEditPopupDragRect);
			RectangleF rc = pScreenPopupTextBox;
			rc.Inflate(8f, 8f);
			ActiveDocumentView.Invalidate(Rectangle.Round(rc));
		}

		/// <summary>
		/// Content height in rich text units times BaseScaleY gives screen pixels. Example:
		/// preferred height 200, BaseScaleY 1.5 gives 300; with a 120 px text box the bar is
		/// enabled with Maximum 300, LargeChange 120, and the offset is capped at 180. With a 400
		/// px box the range becomes 400 and the bar is disabled, capping the offset at 0.
		/// </summary>
		private void UpdateScrollBar()
		{
			if (m_oRichTextEditor != null)
			{
				Rectangle pScreenPopupBox = default(Rectangle);
				Rectangle pScreenPopupTextBox = default(Rectangle);
				Rectangle pScreenPopupParentBox = default(Rectangle);
				Rectangle pScreenEditPopupDragRect = default(Rectangle);
				m_oRedline.GetInteractionHandler().PopupHandler.GetPopupMetrics(ActiveDocumentView, m_oPopup, 0, 0, out pScreenPopupBox, out pScreenPopupTextBox, out pScreenPopupParentBox, out pScreenEditPopupDragRect);
				SizeF sizeF = m_oRichTextEditor.GetPreferredSize(ARTRenderer.WordWrapModeEnu.SOFT);
				float height = sizeF.Height;
				// Suspend and resume batch the property changes below into a single refresh.
				m_oScrollBar.SuspendRefresh();
				int num = (int)(height * Redline.BaseScaleY);
				if (pScreenPopupTextBox.Height >= num)
				{
					num = pScreenPopupTextBox.Height;
					m_oScrollBar.Enabled = false;
				}
				else
				{
					m_oScrollBar.Enabled = true;
				}
				m_oScrollBar.Color = m_oPopup.PopupParent.FilterColor;
				if (num > 0)
				{
					m_oScrollBar.Maximum = num;
					m_oScrollBar.LargeChange = pScreenPopupTextBox.Height;
					m_oScrollBar.SmallChange = 9f;
					// Only the upper bound is clamped here, which pulls the offset back when the
					// text shrinks.
					if (m_iScrollOffset > num - m_oScrollBar.LargeChange)
					{
						m_iScrollOffset = (int)(num - m_oScrollBar.LargeChange);
					}
				}
				m_oScrollBar.ResumeRefresh(doRefresh: true);
			}
		}

		/// <summary>
		/// Wheel deltas with magnitude below 120 count as one notch. Example: Delta -360 gives
		/// ScrollDown(3); Delta 40 becomes 120 and gives ScrollUp(1).
		/// </summary>
		public override void MouseWheel(MouseEventArgs e, Annotation pAnnotation)
		{
			int num = Math.Abs(e.Delta);
			if (num < 120)
			{
				num = 120;
			}
			if (e.Delta < 0)
			{
				num *= -1;
			}
			int num2 = Math.Abs(num / 120);
			if (num > 0)
			{
				ScrollUp(num2);
			}
			else
			{
				ScrollDown(num2);
			}
		}

		/// <summary>
		/// The step comes from FormsUtil.GetScrollJump and is clamped at 0; offset, bar and text
		/// are only updated when the value really changed by PDFUtil.CompareFloat.
		/// </summary>
		internal void ScrollUp(int piCount)
		{
			float num = m_oScrollBar.Value;
			float num2 = m_oScrollBar.Value - FormsUtil.GetScrollJump(m_oScrollBar.SmallChange, m_oScrollBar.LargeChange, piCount);
			if (num2 < 0f)
			{
				num2 = 0f;
			}
			if (!PDFUtil.CompareFloat(num, num2))
			{
				m_iScrollOffset = (int)num2;
				m_oScrollBar.Value = num2;
				InvalidateRichText(false);
			}
		}

		internal void ScrollDown(int piCount)
		{
			float num = m_oScrollBar.Value;
			float val = m_oScrollBar.Value + FormsUtil.GetScrollJump(m_oScrollBar.SmallChange, m_oScrollBar.LargeChange, piCount);
			// Capped at Maximum - LargeChange first and then at 0, which also covers content
			// shorter than the visible box.
			if (val > m_oScrollBar.Maximum - m_oScrollBar.LargeChange)
			{
				val = m_oScrollBar.Maximum - m_oScrollBar.LargeChange;
			}
			if (val < 0f)
			{
				val = 0f;
			}
			if (!PDFUtil.CompareFloat(num, val))
			{
				m_iScrollOffset = (int)val;
				m_oScrollBar.Value = val;
				InvalidateRichText(false);
			}
		}

		/// <summary>
		/// Scrolls just far enough to bring the cursor into the text box: the first cursor point is
		/// checked against the box top and the second against its bottom. Example: box Y 100,
		/// height 120, second point at Y 250 gives a shift of 30 px down; the result is clamped to
		/// 0..Maximum - LargeChange.
		/// </summary>
		public void ForceCursorVisible()
		{
			Rectangle pScreenPopupBox = default(Rectangle);
			Rectangle pScreenPopupTextBox = default(Rectangle);
			Rectangle pScreenPopupParentBox = default(Rectangle);
			Rectangle pScreenEditPopupDragRect = default(Rectangle);
			m_oRedline.GetInteractionHandler().PopupHandler.GetPopupMetrics(ActiveDocumentView, m_oPopup, 0, 0, out pScreenPopupBox, out pScreenPopupTextBox, out pScreenPopupParentBox, out pScreenEditPopupDragRect);
			PointF[] cursor = m_oRichTextEditor.GetCursor();
			PointF pointF = ConvertRichTextToDocumentView(cursor[0].X, cursor[0].Y);
			PointF pointF2 = ConvertRichTextToDocumentView(cursor[1].X, cursor[1].Y);
			int height = pScreenPopupTextBox.Height;
			float num = 0f;
			if (pointF.Y < (float)pScreenPopupTextBox.Y)
			{
				num = pointF.Y - (float)pScreenPopupTextBox.Y;
			}
			else if (pointF2.Y > (float)(pScreenPopupTextBox.Y + height))
			{
				num = pointF2.Y - (float)(pScreenPopupTextBox.Y + height);
			}
			if (num != 0f)
			{
				int num2 = (int)(m_oScrollBar.Maximum - m_oScrollBar.LargeChange);
				m_iScrollOffset += (int)num;
				if (m_iScrollOffset < 0)
				{
					m_iScrollOffset = 0;
				}
				else if (m_iScrollOffset > num2)
				{
					m_iScrollOffset = num2;
				}
				m_oScrollBar.Value = m_iScrollOffset;
				InvalidateRichText(false);
			}
		}

		/// <summary>
		/// Puts a 20 px strip inside the right edge of the text box, e.g. a box at X 50 and 200
		/// wide puts the bar at X 230.
		/// </summary>
		private void UpdateScrollBarBounds()
		{
			Rectangle pScreenPopupBox = default(Rectangle);
			Rectangle pScreenPopupTextBox = default(Rectangle);
			Rectangle pScreenPopupParentBox = default(Rectangle);
			Rectangle pScreenEditPopupDragRect = default(Rectangle);
			m_oRedline.GetInteractionHandler().PopupHandler.GetPopupMetrics(ActiveDocumentView, m_oPopup, 0, 0, out pScreenPopupBox, out pScreenPopupTextBox, out pScreenPopupParentBox, out pScreenEditPopupDragRect);
			RectangleF bounds = new RectangleF((float)(pScreenPopupTextBox.X + pScreenPopupTextBox.Width - 20), (float)pScreenPopupTextBox.Y, 20f, (float)pScreenPopupTextBox.Height);
			m_oScrollBar.Bounds = bounds;
		}

		public override void Reset()
		{
			base.Reset();
			// Editing is cleared at once, while the refresh waits for the timer tick.
			m_oPopup.Editing = false;
			m_oResetTimer.Start();
		}

		public override bool Locked
		{
			get
			{
				// Locked when the parent markup is locked or read-only.
				AnnotationMarkup popupParent = m_oPopup.PopupParent;
				if (!popupParent.Locked)
				{
					return popupParent.ReadOnly;
				}
				return true;
			}
		}

		public override bool ShowContextMenuProperties => false;

		public override Cursor Cursor => ActiveDocumentView.Cursor;

		public bool JustDoubleClickedPopup
		{
			get
			{
				return m_bJustDoubleClickedPopup;
			}
			set
			{
				m_bJustDoubleClickedPopup = value;
			}
		}

		public override bool AllowAnnotationSelection => true;

		public override void KeyDown(KeyEventArgs e)
		{
			// Escape or F2 closes the popup, rebuilds it and returns to the saved mode; other keys
			// go to the base editor and then scroll the cursor into view.
			if (e.KeyCode == Keys.Escape || e.KeyCode == Keys.F2)
			{
				m_oPopup.Edit();
				m_oPopup.Open = false;
				m_oPopup.Rebuild();
				m_oRedline.SetInteractionMode(m_eReturnInterractionMode);
				ActiveDocumentView.Invalidate();
			}
			else
			{
				base.KeyDown(e);
				ForceCursorVisible();
			}
		}

		public override void KeyPress(KeyPressEventArgs e)
		{
			base.KeyPress(e);
			ForceCursorVisible();
		}

		public override void MouseMove(DocumentView pDocumentView, MouseEventArgs e, Annotation pAnnotation)
		{
			// The pen input launcher takes the pointer first, showing the hover state and an arrow
			// cursor.
			if (m_oPenInputLauncherRect.Contains(e.Location) && TabletUtil.RECOGNIZER_EXISTS)
			{
				if (m_ePenInputLauncherState != PenInputLauncherStateEnu.Hover)
				{
					m_ePenInputLauncherState = PenInputLauncherStateEnu.Hover;
					pDocumentView.Invalidate();
				}
				m_oRedline.GetInteractionHandler().SetCursor(Cursors.Arrow);
				return;
			}
			if (m_ePenInputLauncherState != PenInputLauncherStateEnu.Normal)
			{
				m_ePenInputLauncherState = PenInputLauncherStateEnu.Normal;
				pDocumentView.Invalidate();
			}
			// The scroll bar comes next, then the popup handler; only if that handler declines is
			// the move passed on.
			if (m_oScrollBar.Bounds.Contains(e.Location))
			{
				m_oScrollBar.MouseMove(e);
			}
			else if (!m_oRedline.GetInteractionHandler().PopupHandler.HandleMouseMove(ActiveDocumentView, e, m_oPopup, pbIntersectOnly: false))
			{
				// With no annotation under the pointer, the cursor matches the return mode: the
				// text cursor for ReviewText, otherwise the default.
				if (pAnnotation == null)
				{
					if (m_eReturnInterractionMode == InteractionModeEnu.ReviewText)
					{
						m_oRedline.GetInteractionHandler().SetCursor(DefaultInteraction.TextCursor);
					}
					else
					{
						m_oRedline.GetInteractionHandler().SetCursor(DefaultCursor);
					}
				}
				BypassMouseMove(pDocumentView, e, pAnnotation);
			}
		}

		public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			if (m_bJustDoubleClickedPopup)
			{
				m_bJustDoubleClickedPopup = false;
				return;
			}
			// Routing order is the pen launcher, the scroll bar, the popup text box, the rest of
			// the popup, then anything outside it.
			if (m_oPenInputLauncherRect.Contains(e.Location) && TabletUtil.RECOGNIZER_EXISTS)
			{
				m_ePenInputLauncherState = PenInputLauncherStateEnu.Pressed;
				ActiveDocumentView.Invalidate();
				return;
			}
			if (m_oScrollBar.Bounds.Contains(e.Location))
			{
				m_oScrollBar.MouseDownLeft(e);
				return;
			}
			Rectangle pScreenPopupBox = default(Rectangle);
			Rectangle pScreenPopupTextBox = default(Rectangle);
			Rectangle pScreenPopupParentBox = default(Rectangle);
			Rectangle pScreenEditPopupDragRect = default(Rectangle);
			m_oRedline.GetInteractionHandler().PopupHandler.GetPopupMetrics(ActiveDocumentView, m_oPopup, 0, 0, out pScreenPopupBox, out pScreenPopupTextBox, out pScreenPopupParentBox, out pScreenEditPopupDragRect);
			if (pScreenPopupBox.Contains(e.Location))
			{
				if (pScreenPopupTextBox.Contains(e.Location))
				{
					base.MouseDownLeft(e, pAnnotation);
					return;
				}
				// A press inside the popup but outside its text box switches to EditPopupBox mode,
				// gives it the same return mode and replays the press on it with the popup.
				this.m_oRedline.CurrentInteractionMode = InteractionModeEnu.EditPopupBox;
				((EditPopupBox)this.m_oRedline.GetInteractionHandler().GetCurrentInteraction()).ReturnInterractionMode = m_eReturnInterractionMode;
				this.m_oRedline.GetInteractionHandler().GetCurrentInteraction().MouseDownLeft(e, m_oPopup);
			}
			else
			{
				// A press outside the popup leaves editing; in ReviewText the popup is also
				// closed, then the press is replayed on the return mode with the annotation under
				// it.
				if (m_eReturnInterractionMode == InteractionModeEnu.ReviewText)
				{
					m_oPopup.Edit();
					m_oPopup.Open = false;
					m_oPopup.Rebuild();
				}
				m_oRedline.SetInteractionMode(m_eReturnInterractionMode);
				m_oRedline.GetInteractionHandler().GetCurrentInteraction().MouseDownLeft(e, pAnnotation);
			}
		}

		public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			// While the scroll bar holds the left button, moves drive the bar; otherwise they
			// extend the selection and keep the cursor in view.
			if (m_oScrollBar.IsMouseDownLeft)
			{
				m_oScrollBar.MouseMoveLeft(e);
			}
			else
			{
				base.MouseMoveLeft(e, pAnnotation);
				ForceCursorVisible();
			}
		}

		public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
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

		protected override Annotation Annotation => m_oPopup;

		/// <summary>
		/// Text box less the scroll bar width, converted to PDF coordinates.
		/// </summary>
		public override RectangleF TextArea
		{
			get
			{
				Rectangle pScreenPopupBox = default(Rectangle);
				Rectangle pScreenPopupTextBox = default(Rectangle);
				Rectangle pScreenPopupParentBox = default(Rectangle);
				Rectangle pScreenEditPopupDragRect = default(Rectangle);
				m_oRedline.GetInteractionHandler().PopupHandler.GetPopupMetrics(ActiveDocumentView, m_oPopup, 0, 0, out pScreenPopupBox, out pScreenPopupTextBox, out pScreenPopupParentBox, out pScreenEditPopupDragRect);
				pScreenPopupTextBox.Width -= (int)m_oScrollBar.Bounds.Width;
				return ActiveDocumentView.ScreenToPDF(pScreenPopupTextBox);
			}
		}

		/// <summary>
		/// Layout size in rich text units: width is the text box less the bar divided by
		/// BaseScaleX, e.g. (200 - 20) / 1.5 = 120; height is the editor's preferred height.
		/// </summary>
		public override RectangleF RectangleF
		{
			get
			{
				Rectangle pScreenPopupBox = default(Rectangle);
				Rectangle pScreenPopupTextBox = default(Rectangle);
				Rectangle pScreenPopupParentBox = default(Rectangle);
				Rectangle pScreenEditPopupDragRect = default(Rectangle);
				m_oRedline.GetInteractionHandler().PopupHandler.GetPopupMetrics(ActiveDocumentView, m_oPopup, 0, 0, out pScreenPopupBox, out pScreenPopupTextBox, out pScreenPopupParentBox, out pScreenEditPopupDragRect);
				pScreenPopupTextBox.Width -= (int)m_oScrollBar.Bounds.Width;
				SizeF sizeF = m_oRichTextEditor.GetPreferredSize(ARTRenderer.WordWrapModeEnu.SOFT);
				float height = sizeF.Height;
				return new RectangleF(0f, 0f, (float)pScreenPopupTextBox.Width / Redline.BaseScaleX, height);
			}
		}

		/// <summary>
		/// Text comes from the parent markup, not from the popup itself.
		/// </summary>
		public override PDFRichText RichText => m_oPopup.PopupParent.RichText;

		public override Color InteriorColor => Color.Transparent;

		/// <summary>
		/// Pushes the editor's flat text into the parent's contents and rebuilds it; returns false
		/// when there is no popup or no parent.
		/// </summary>
		public override bool CommitText()
		{
			if (m_oPopup != null)
			{
				AnnotationMarkup popupParent = m_oPopup.PopupParent;
				if (popupParent != null)
				{
					string flatText = m_oRichTextEditor.RichText.GetFlatText();
					popupParent.Edit();
					popupParent.UpdateContentsFromRichText(flatText);
					popupParent.Rebuild();
					InvalidateRichText(false);
					return true;
				}
			}
			return false;
		}

		private void OnResetTimerTick(object pSender, EventArgs e)
		{
			m_oResetTimer.Stop();
			m_oRedline.RefreshAfterEdit();
		}

		public override ARTRenderer.DisplayModeEnu DisplayMode => ARTRenderer.DisplayModeEnu.MARKUP_RENDERED;

		public override ARTRenderer.WordWrapModeEnu WordWrapMode => ARTRenderer.WordWrapModeEnu.SOFT;

		protected override bool SupportsScale => false;

		protected override bool ClipSpellCheckUnderlines => true;

		public override void Paint(DocumentView pDocumentView, APDFGraphics pGraphics)
		{
			base.Paint(pDocumentView, pGraphics);
			// Bounds are recomputed on each paint so the bar follows the popup; the color is set
			// without a refresh because the bar is painted right after.
			UpdateScrollBarBounds();
			m_oScrollBar.SuspendRefresh();
			m_oScrollBar.Color = m_oPopup.PopupParent.FilterColor;
			m_oScrollBar.ResumeRefresh(doRefresh: false);
			m_oScrollBar.Paint(pGraphics);
		}
	}
}
