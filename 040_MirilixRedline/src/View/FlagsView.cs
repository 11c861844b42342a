using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.JavaScript;
using DradeZa.Util;
using Mirilix.Redline.DockTabs;
using Mirilix.Redline.Dialogs.Actions;
using Mirilix.Redline.Dialogs.Bookmarks;
using Mirilix.Redline.Panel;
using Mirilix.Redline.View.DocumentTab;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Redline.View.Input;
using Mirilix.Utilities.GUI.Support;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Mirilix.Redline.View
{
	public class FlagsView : UserControl
	{
		/// <summary>
		/// Initialize the control
		/// </summary>
		public FlagsView()
		{
			InitializeComponent();

			// Opaque means no background erase happens before OnPaint, so OnPaint must fill the
			// whole client area itself, which it does first.
			SetStyle(ControlStyles.Opaque, true);
			toolStrip.Renderer = ColorUtil.BB_RENDERER_TOOLBAR;
			toolStrip.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
			contextMenuStripFlags.Renderer = ColorUtil.BB_RENDERER;

			// Reset the cursor over the toolbar items
			foreach (ToolStripItem tsi in toolStrip.Items)
			{
				// Each item gets the handler because moves over a toolbar item reach the item, not
				// the strip, and the resize cursor would otherwise remain.
				tsi.MouseMove += new MouseEventHandler(this.EventToolbarMouseMove);
			}

			// Scrolling support
			_ScrollTimer = new Timer();
			// This value is replaced before every Start: SCROLL_INITIAL_WAIT on a click, 50 ms on
			// repeats and during a drag.
			_ScrollTimer.Interval = 500;
			_ScrollTimer.Tick += new EventHandler(this.EventScrollTimerTick);
			_ScrollOffset = 0;
			_ScrollDirection = ScrollDirectionEnum.None;
			_ScrollingTo = ScrollDirectionEnum.None;

			// Hover support
			_HoverTimer = new Timer();
			// A left click on the selected flag runs DoAction from this timer instead of inside
			// OnMouseUp, so the jump or action runs after the mouse handling has returned.
			_HoverTimer.Interval = 10;
			_HoverTimer.Tick += new EventHandler(this.EventHoverTimerTick);

			// ContextMenu
			ColorUtil.UpdateContextMenu(contextMenuStripFlags);
		}

		/// <summary>
		/// Event fired when the hover timer ticks, goes to the selected flag
		/// </summary>
		/// <param name="pSender">object the event was raised by</param>
		/// <param name="pE">EventArgs for this event</param>
		private void EventHoverTimerTick(object pSender, EventArgs pE)
		{
			// Stopped first so the action runs once per click, not every 10 ms.
			_HoverTimer.Stop();
			DoAction();
		}

		/// <summary>
		/// Pass in a new reference
		/// </summary>
		/// <param name="pRedline">Redline object</param>
		/// <param name="pViewManager">ViewManager object</param>
		/// <param name="pFlagsHeader">FlagsHeader object</param>
		internal void Initialize(Redline pRedline, ViewManager pViewManager, FlagsHeader pFlagsHeader)
		{
			_Redline = pRedline;

			_ViewManager = pViewManager;
			_Header = pFlagsHeader;
			// The header is initialized with this view so it can route its mouse events back
			// through FakeMouseDown, FakeMouseMove and FakeMouseUp.
			_Header.Initialize(this, _ViewManager);

			_Redline.OnDocumentTabPageSwitch += new Redline.DocumentTabHandler(this.EventDocumentTabSwitch);
			_Redline.OnViewRefresh += new Redline.ViewHandler(this.EventViewRefreshNecessary);

			// Refresh when a document is saved
			_Redline.Documents.OnDocSaved += new DradeZa.Documents.DocumentHandler(this.EventViewingDocSaved);
		}


		#region Internal Methods
		/// <summary>
		/// React to Colors changing
		/// </summary>
		internal void ThemeColorChanged()
		{
			// Each image is assigned to both the toolbar button and the matching context menu item
			// so the two stay alike.
			_TB_Add.Image = _CM_Add.Image = ColorUtil.USE_ALTERNATE_ICONS ? Properties.Resources.FlagsAddAlt : Properties.Resources.FlagsAdd;
			_TB_Properties.Image = _CM_Properties.Image = ColorUtil.USE_ALTERNATE_ICONS ? Properties.Resources.FlagsPropertiesAlt : Properties.Resources.FlagsProperties;
			_TB_Action.Image = _CM_Action.Image = ColorUtil.USE_ALTERNATE_ICONS ? Properties.Resources.FlagsActionAlt : Properties.Resources.FlagsAction;

			ColorUtil.UpdateContextMenu(contextMenuStripFlags);
		}


		/// <summary>
		/// User has switch document tabs
		/// </summary>
		/// <param name="pDocTab">the document tab came to</param>
		internal void OnDocumentTabSwitch(ADocumentTab pDocTab)
		{
			// Ignore while a flag dialog is open
			if (_NoFlagUpdate)
				return;

			// Any edit in progress is discarded, not committed, because its flag may belong to the
			// document being left.
			if (_PhantomText.Visible)
				ShowPhantomText(true);

			// Tabs that are not PDF tabs, and documents without a catalog, leave _Flags null, and
			// the panel then draws only its background.
			_VisibleDocument = pDocTab as PDFDocumentTab;
			if ((_VisibleDocument != null) && (_VisibleDocument.Document.DocCatalog != null))
				_Flags = _VisibleDocument.Document.DocCatalog.Flags;
			else
				_Flags = null;

			// The old selection may belong to another document, so it is always dropped here.
			_MarkedFlag = null;

			UpdateToolbarStateForInputMode();

			if (this.Visible)
				this.Invalidate();
		}

		/// <summary>
		/// Helper, returns if the selected flag is locked
		/// </summary>
		internal bool IsFlagLocked
		{
			// Only flags tied to a markup can be locked; flags with an action only are never
			// locked.
			get { return (_MarkedFlag != null) && (_MarkedFlag.Markup != null) && _MarkedFlag.Markup.Locked; }
		}

		/// <summary>
		/// Enable/disable the toolbar buttons
		/// </summary>
		private void UpdateToolbarStateForInputMode()
		{
			// Every change to flags needs the document's assemble permission.
			bool bCanChange = (_VisibleDocument != null) && (_VisibleDocument.Document.DocSecurityFlags.CanAssembleDocument);
			bool bIsLocked = IsFlagLocked;

			_TB_Add.Enabled = bCanChange;
			_TB_Delete.Enabled = (_MarkedFlag != null) && (bCanChange) && (!bIsLocked);
			// Action editing is offered only for flags without a markup, because DoAction never
			// runs the action of a flag that has one.
			_TB_Action.Enabled = (_MarkedFlag != null) && (_MarkedFlag.Markup == null) && (bCanChange);
			_TB_Properties.Enabled = (_MarkedFlag != null) && (bCanChange) && (!bIsLocked);
		}

		/// <summary>
		/// The document tab page has switched
		/// </summary>
		/// <param name="pDocTab">the document tab</param>
		private void EventDocumentTabSwitch(ADocumentTab pDocTab)
		{
			if (this.Visible)
				this.Invalidate();
		}

		/// <summary>
		/// The view needs to be refreshed
		/// </summary>
		/// <param name="pViewManager">ViewManager that raised the event</param>
		private void EventViewRefreshNecessary(ViewManager pViewManager)
		{
			if ((pViewManager == _ViewManager) && (this.Visible))
				this.Invalidate();
		}

		/// <summary>
		/// Document was saved
		/// </summary>
		/// <param name="pDoc">save document</param>
		private void EventViewingDocSaved(DradeZa.Document pDoc)
		{
			// Only a save of the document shown in the active tab reloads the panel; saves of
			// other documents are ignored.
			PDFDocumentTab pdfDocTab = _ViewManager.ActiveTab as PDFDocumentTab;

			if ((pdfDocTab != null) && (pdfDocTab.Document == pDoc))
				OnDocumentTabSwitch(pdfDocTab);
		}

		/// <summary>
		/// Get the height necessary to display all flags
		/// </summary>
		/// <returns>height (int)</returns>
		private int GetFlagHeight()
		{
			// Spacing is counted between flags only. With an entry height of 20 and spacing 5,
			// three flags need 3*20 + 2*5 = 70 pixels; no flags need 0.
			if ((_Flags != null) && (_Flags.Count > 0))
				return ((_Flags.Count * _EntryHeight) + ((_Flags.Count - 1) * _EntrySpacing));

			return 0;
		}

		/// <summary>
		/// Update the resizer location
		/// </summary>
		private void UpdateResizeLocation()
		{
			// The resize grip is the 7 pixel strip along the left edge, for the full height.
			_ResizeRect = new RectangleF(0, 0, 7, Height);
		}

		/// <summary>
		/// Helper to get the client area for the tabs
		/// </summary>
		/// <returns>bounding rectangle for tab area</returns>
		private Rectangle GetTabArea()
		{
			// When the arrows show, the same band height is reserved at the top (for the up arrow)
			// and at the bottom (for the down arrow).
			int nBottomHeight = 0;

			if (IsShowingScrollBar())
				nBottomHeight = BOTTOM_SCROLL_REGIONTHICKNESS;

			// Tabs start right of the 7 pixel resize strip.
			int nLeftHeight = 7;
			// For example, with a 30 pixel toolbar and the arrows showing, tabs start at y = 30 +
			// 16 + 5 = 51 and the area is 16 + 5 pixels shorter than the rest of the control.
			int nTopHeight = _Panel_Toolbar.Height + nBottomHeight + 5;
			return new Rectangle(nLeftHeight, nTopHeight, (this.Width - nLeftHeight), (this.Height - nTopHeight - nBottomHeight) - 5);
		}

		/// <summary>
		/// Get the bounding rectangle for the scroll up button
		/// </summary>
		/// <returns>bounding rectangle for the scroll up button</returns>
		private Rectangle GetScrollUpRect()
		{
			int nLeftHeight = 7;
			// The up arrow sits directly under the toolbar panel.
			int nTopHeight = _Panel_Toolbar.Height;
			return new Rectangle(nLeftHeight, nTopHeight, (this.Width - nLeftHeight), BOTTOM_SCROLL_REGIONTHICKNESS);
		}

		/// <summary>
		/// Get the bounding rectangle for the scroll down button
		/// </summary>
		/// <returns>bounding rectangle for the scroll down button</returns>
		private Rectangle GetScrollDownRect()
		{
			int nLeftHeight = 7;
			// The down arrow takes the last 16 pixels of the control.
			int nTopHeight = this.Height - BOTTOM_SCROLL_REGIONTHICKNESS;
			return new Rectangle(nLeftHeight, nTopHeight, this.Width - nLeftHeight, BOTTOM_SCROLL_REGIONTHICKNESS);
		}

		/// <summary>
		/// Return the boundaring rectangle for the flag tab
		/// </summary>
		/// <param name="pFlag">which flag</param>
		/// <returns>boundaring rectangle</returns>
		private Rectangle GetFlagRectangle(BSIFlagItem pFlag)
		{
			if (_VisibleDocument != null)
			{
				Page pCurrentPage = _VisibleDocument.PDFView.CurrentPage;

				Rectangle tabArea = GetTabArea();
				// _ScrollOffset is zero or negative, so it moves the first flag up by the amount
				// scrolled.
				int y = tabArea.Y + _ScrollOffset;

				// The layout here must match OnPaint and GetFlagAtPoint: flags stacked in
				// collection order, each entry height plus spacing apart.
				foreach (BSIFlagItem item in _Flags)
				{
					if (item == pFlag)
					{
						// Flags whose target page is the current page are drawn wider.
						int nWidthAdjust = (item.TargetPage == pCurrentPage) ? 5 : 10;
						Rectangle rect = new Rectangle(tabArea.X, y, tabArea.Width - nWidthAdjust, _EntryHeight);

						return rect;
					}

					y += _EntryHeight + _EntrySpacing;
				}
			}

			// Also returned when the flag is not in the current collection.
			return Rectangle.Empty;
		}

		/// <summary>
		/// Return which flag is at the mouse location
		/// </summary>
		/// <param name="pPoint">Mouse location</param>
		/// <returns>Flag item at the point</returns>
		private BSIFlagItem GetFlagAtPoint(Point pPoint)
		{
			if ((_Flags != null) && (_VisibleDocument != null))
			{
				Page pCurrentPage = _VisibleDocument.PDFView.CurrentPage;

				Rectangle tabArea = GetTabArea();
				int y = tabArea.Y + _ScrollOffset;

				foreach (BSIFlagItem item in _Flags)
				{
					// Hit testing uses the same per-flag widths as painting, so clicks in the
					// narrower right margin of a flag that targets another page miss it.
					int nWidthAdjust = (item.TargetPage == pCurrentPage) ? FLAG_WIDTH_ADJUST_OFFSCREEN : FLAG_WIDTH_ADJUST_ONSCREEN;
					Rectangle rect = new Rectangle(tabArea.X, y, tabArea.Width - nWidthAdjust, _EntryHeight);

					if (rect.Contains(pPoint))
						return item;

					y += _EntryHeight + _EntrySpacing;
				}
			}

			return null;
		}

		/// <summary>
		/// Force the scroll into place if possible
		/// </summary>
		internal void FixScroll()
		{
			// Without arrows everything fits and the offset is left alone.
			if (!IsShowingScrollBar())
				return;

			// Pins the list to its bottom. For example a tab area of 100 and flags of 170 give an
			// offset of -70, so the last flag just ends at the bottom of the area.
			_ScrollOffset = GetTabArea().Height - GetFlagHeight();

			Invalidate();
		}
		#endregion




		#region Base Control Overrides
		/// <summary>
		/// Capture and feed MouseWheel events to the Current Interaction Mode
		/// </summary>
		/// <param name="pE">Description of a MouseEvent</param>
		protected override void OnMouseWheel(MouseEventArgs pE)
		{
			// The wheel goes to the current interaction mode; this panel itself never scrolls by
			// the wheel.
			_Redline.CurrentInteractionMode.MouseWheel(this, pE);
		}

		/// <summary>
		/// Capture and feed KeyDown events to the Current Interaction Mode
		/// </summary>
		/// <param name="pE">Description of a Key</param>
		protected override void OnKeyDown(KeyEventArgs pE)
		{
			// Delete is consumed here to remove the selected flag instead of being passed to the
			// interaction mode.
			if (pE.KeyCode == Keys.Delete)
			{
				pE.Handled = true;
				if ((_VisibleDocument != null) && _VisibleDocument.Document.DocSecurityFlags.CanAssembleDocument)
					RemoveSelectedFlag();
			}
			else
				_Redline.CurrentInteractionMode.KeyDown(pE);
		}

		/// <summary>
		/// Capture and feed KeyUp events to the Current Interaction Mode
		/// </summary>
		/// <param name="pE">Description of a Key</param>
		protected override void OnKeyUp(KeyEventArgs pE)
		{
			// The Delete key up is withheld too, so the interaction mode never sees an up without
			// its down.
			if (pE.KeyCode != Keys.Delete)
				_Redline.CurrentInteractionMode.KeyUp(pE);
		}

		/// <summary>
		/// Capture and feed KeyPress events to the Current Interaction Mode
		/// </summary>
		/// <param name="pE">Description of a Key</param>
		protected override void OnKeyPress(KeyPressEventArgs pE)
		{
			_Redline.CurrentInteractionMode.KeyPress(pE);
		}

		/// <summary>
		/// Convert the point and call OnMouseDown
		/// </summary>
		/// <param name="pControl">sending control</param>
		/// <param name="pArgs">mouse arguments</param>
		internal void FakeMouseDown(Control pControl, MouseEventArgs pArgs)
		{
			// Header coordinates are converted through the screen into this control's client
			// coordinates before reuse.
			Point pt = this.PointToClient(pControl.PointToScreen(pArgs.Location));
			pArgs = new MouseEventArgs(pArgs.Button, pArgs.Clicks, pt.X, pt.Y, pArgs.Delta);
			OnMouseDown(pArgs);
		}

		/// <summary>
		/// Convert the point and call OnMouseMove
		/// </summary>
		/// <param name="pControl">sending control</param>
		/// <param name="pArgs">mouse arguments</param>
		internal void FakeMouseMove(Control pControl, MouseEventArgs pArgs)
		{
			Point pt = this.PointToClient(pControl.PointToScreen(pArgs.Location));
			pArgs = new MouseEventArgs(pArgs.Button, pArgs.Clicks, pt.X, pt.Y, pArgs.Delta);
			OnMouseMove(pArgs);
		}

		/// <summary>
		/// Convert the point and call OnMouseUp
		/// </summary>
		/// <param name="pControl">sending control</param>
		/// <param name="pArgs">mouse arguments</param>
		internal void FakeMouseUp(Control pControl, MouseEventArgs pArgs)
		{
			Point pt = this.PointToClient(pControl.PointToScreen(pArgs.Location));
			pArgs = new MouseEventArgs(pArgs.Button, pArgs.Clicks, pt.X, pt.Y, pArgs.Delta);
			OnMouseUp(pArgs);
		}

		/// <summary>
		/// Override for MouseDown
		/// </summary>
		/// <param name="pE">Mouse position and button state</param>
		protected override void OnMouseDown(MouseEventArgs pE)
		{
			// Focus is needed so Delete and the other keys reach OnKeyDown.
			if (!this.Focused)
				this.Focus();

			bool bShowArrows = IsShowingScrollBar();
			// Cleared on every press; a click on an arrow sets it again.
			_ScrollDirection = ScrollDirectionEnum.None;
			if (bShowArrows)
			{
				Rectangle up = GetScrollUpRect();
				if (up.Contains(pE.Location))
				{
					ShowPhantomText(false);
					// A click on an arrow that cannot scroll still returns, so it never selects or
					// drags a flag.
					if (CanScrollUp())
					{
						ScrollUp();
						_ScrollDirection = ScrollDirectionEnum.Up;
						// The first repeat waits longer; EventScrollTimerTick then drops the
						// interval to 50 ms.
						_ScrollTimer.Interval = SCROLL_INITIAL_WAIT;
						_ScrollTimer.Start();
					}
					return;
				}
			}

			if (bShowArrows)
			{
				Rectangle down = GetScrollDownRect();
				if (down.Contains(pE.Location))
				{
					ShowPhantomText(false);
					if (CanScrollDown())
					{
						ScrollDown();
						_ScrollDirection = ScrollDirectionEnum.Down;
						_ScrollTimer.Interval = SCROLL_INITIAL_WAIT;
						_ScrollTimer.Start();
					}
					return;
				}
			}

			// The resize strip is checked only by X, so it counts anywhere along the left edge.
			_IsResizing = (pE.X >= _ResizeRect.Left) && (pE.X < _ResizeRect.Right);

			// A double click on the strip collapses or expands the panel instead of starting a
			// resize; on a flag it begins renaming.
			if (pE.Clicks == 2)
			{
				// Resize the whole control, send the standard to the _ViewManager
				if (_IsResizing)
				{
					_ViewManager.CollapseExpandPanel(true);

					_IsResizing = false;
					_ResizePanelDocs = false;
				}
				else
				{
					BSIFlagItem flag = GetFlagAtPoint(pE.Location);
					if ((flag != null) && (EditFlagText(flag)))
					{
						// Allow edit
						MovePhantomTextCursor(pE.Location);
					}
				}

				_IsResizing = false;
			}
			else
			{
				// Get ready for resize
				if (_IsResizing)
				{
					_ResizeWidth = this.Width;
					_MouseResizeStartPoint = pE.X;
					// The panel can grow to at most the view manager's width less 72 pixels.
					_MaxResizeWidth = _ViewManager.Width - 72;
				}
				else
				{
					// A press on a flag only arms a drag; OnMouseMove starts it once the pointer
					// has moved far enough.
					_MouseDragDrop = true;
					_MouseDragDrop_StartPoint = pE.Location;

					// If the textbox has focus hide it and undo selection
					if (_PhantomText.Visible)
						ShowPhantomText(false);

					// A press on empty space clears the selection, because GetFlagAtPoint returns
					// null there.
					_MarkedFlag = GetFlagAtPoint(pE.Location);
					UpdateToolbarStateForInputMode();
					this.Invalidate();
				}

				_ResizePanelDocs = false;
			}

			return;
		}

		/// <summary>
		/// Reset the cursor while the pointer is over the toolbar
		/// </summary>
		/// <param name="pSender">object the event was raised by</param>
		/// <param name="pArgs">EventArgs for this event</param>
		private void EventToolbarMouseMove(object pSender, MouseEventArgs pArgs)
		{
			if (!_IsResizing)
			{
				Cursor = Cursors.Default;
				_Header.Cursor = Cursors.Default;
			}

			return;
		}

		/// <summary>
		/// Override for MouseMove
		/// </summary>
		/// <param name="pE">Mouse position</param>
		protected override void OnMouseMove(MouseEventArgs pE)
		{
			// This branch runs only while a press armed a drag on a selected flag.
			if	(_MouseDragDrop && (_MarkedFlag != null))
			{
				int iXOffset = Math.Abs(pE.X - _MouseDragDrop_StartPoint.X);
				int iYOffset = Math.Abs(pE.Y - _MouseDragDrop_StartPoint.Y);
				// Moving more than 8 pixels on either axis starts the drag, so small jitter during
				// a click still counts as a click.
				if ((iXOffset > 8) || (iYOffset > 8))
				{
					if (_VisibleDocument == null)
						return;

					// Without assemble permission the drag never starts and the press remains a
					// plain selection.
					if (!_VisibleDocument.Document.DocSecurityFlags.CanAssembleDocument)
						return;

					// Cleared before DoDragDrop, which blocks until the drop ends, so this branch
					// does not start a second drag.
					_MouseDragDrop = false;

					DoDragDrop(new FlagDragItem(_MarkedFlag), DragDropEffects.Move);

					return;
				}
			}
			else
			{
				// Handle spin arrows
				bool bShowArrows = IsShowingScrollBar();
				ScrollDirectionEnum direction = ScrollDirectionEnum.None;
				if (bShowArrows)
				{
					Rectangle up = GetScrollUpRect();
					if (up.Contains(pE.Location) && CanScrollUp())
						direction = ScrollDirectionEnum.Up;
					else
					{
						Rectangle down = GetScrollDownRect();
						if (down.Contains(pE.Location) && CanScrollDown())
							direction = ScrollDirectionEnum.Down;
					}
				}

				// Invalidates only when the hovered arrow changes, so the highlight repaints
				// without a paint on every move.
				if (direction != _ScrollingTo)
				{
					_ScrollingTo = direction;
					Invalidate();
				}

				if (_IsResizing)
				{
					int nResizeWidth = this.Width;
					int nDelta = Int32.MaxValue;

					int maxWidth = this.Width;

					// The panel grows as the pointer moves left past the start point. For example
					// width 200, start 3 and pointer at -47 give 200 + 47 + 3 = 250. Very small
					// widths become 7 and large ones are capped at _MaxResizeWidth.
					if ((maxWidth - pE.X) < 7)
						nDelta = 7;
					else if ((maxWidth - pE.X) > _MaxResizeWidth)
						nDelta = _MaxResizeWidth;
					else
						nDelta = this.Width - pE.X + _MouseResizeStartPoint;

					// Did we actually change size?
					if ((nDelta != Int32.MaxValue) && (Math.Abs(nDelta - nResizeWidth) > 5))
					{
						_ResizePanelDocs = true;
						this.Width = nDelta;
					}

					UpdateResizeLocation();
					// Refresh paints at once, so the strip follows the pointer during the drag.
					this.Refresh();
					return;
				}
				else
				{
					if ((pE.X >= _ResizeRect.Left) && (pE.X < _ResizeRect.Right))
					{
						Cursor = Cursors.VSplit;
						_Header.Cursor = Cursors.VSplit;
					}
					else
					{
						Cursor = Cursors.Default;
						_Header.Cursor = Cursors.Default;
					}
				}
			}

			return;
		}

		/// <summary>
		/// Handle leaving the control, clears control to MouseOver state
		/// </summary>
		/// <param name="pE">ignored</param>
		protected override void OnMouseLeave(EventArgs pE)
		{
			// Clears the arrow highlight when the pointer leaves, since no more moves arrive to
			// clear it.
			if (_ScrollingTo != ScrollDirectionEnum.None)
			{
				_ScrollingTo = ScrollDirectionEnum.None;
				Invalidate();
			}
		}

		/// <summary>
		/// Override for MouseUp
		/// </summary>
		/// <param name="pE">Mouse position and button</param>
		protected override void OnMouseUp(MouseEventArgs pE)
		{
			_MouseDragDrop = false;
			// Any repeat scroll from an arrow click ends on release.
			_ScrollTimer.Stop();

			if (_IsResizing && _ResizePanelDocs)
			{
				// Shrink to nothing = close doc tray
				if ((_IsResizing) && (this.Width < MIN_PANEL_WIDTH))
				{
					// Reset because we are closing
					_ViewManager.CollapseExpandPanel(true);
					this.Width = _ResizeWidth;
				}
			}

			Cursor = Cursors.Default;
			_Header.Cursor = Cursors.Default;

			_IsResizing = false;
			_ResizePanelDocs = false;

			BSIFlagItem bsiItem = GetFlagAtPoint(pE.Location);

			switch (pE.Button)
			{
				case MouseButtons.Left:
					// Only a release on the same flag the press selected counts as a click, so
					// pressing one flag and releasing on another does nothing.
					if ((bsiItem != null) && (bsiItem == _MarkedFlag))
					{
						// Go to the flag after a short delay
						_HoverTimer.Start();
						return;
					}
					break;

				// The menu opens only on the selected flag; a right press has already selected it
				// in OnMouseDown.
				case MouseButtons.Right:
					// Show context menu
					if ((bsiItem != null) && (bsiItem == _MarkedFlag))
					{
						// These mirror the rules in UpdateToolbarStateForInputMode, plus Rename,
						// which has no toolbar button.
						bool bCanChange = (_VisibleDocument != null) && (_VisibleDocument.Document.DocSecurityFlags.CanAssembleDocument);
						bool bIsLocked = IsFlagLocked;

						_CM_GoToFlag.Enabled = _MarkedFlag != null;
						_CM_Add.Enabled = bCanChange;
						_CM_Delete.Enabled = (_MarkedFlag != null) && (bCanChange) && (!bIsLocked);
						_CM_Rename.Enabled = _MarkedFlag != null && (bCanChange) && (!bIsLocked);
						_CM_Action.Enabled = (_MarkedFlag != null) && (_MarkedFlag.Markup == null) && (bCanChange);
						_CM_Properties.Enabled = (_MarkedFlag != null) && (bCanChange) && (!bIsLocked);

						contextMenuStripFlags.Show(this, pE.Location);
					}

					return;
			}
		}
		#endregion




		#region Flag Heights and Scrolling
		/// <summary>
		/// Are we currently showing the scroll buttons
		/// </summary>
		/// <returns>Showing scroll arrows</returns>
		private bool IsShowingScrollBar()
		{
			// The 10 pixel allowance shows the arrows slightly before the flags overflow.
			return (GetFlagHeight() + BOTTOM_SCROLL_ADJUST) > (this.Height - _Panel_Toolbar.Height);
		}

		/// <summary>
		/// Helper to get the flag entry height and spacing
		/// </summary>
		/// <returns>flag entry height</returns>
		private int GetEntryOffset()
		{
			// One scroll step is one flag plus its spacing.
			return (_EntryHeight + _EntrySpacing);
		}

		/// <summary>
		/// Scroll flags up
		/// </summary>
		/// <returns>scroll successful</returns>
		private bool ScrollUp()
		{
			// Returns false once the top is reached, which ends the repeat in
			// EventScrollTimerTick.
			bool ret = true;

			// root flag panel scrolling
			int nOffsetAmount = GetEntryOffset();

			// Compute where we are
			int nNewOffset = _ScrollOffset;
			nNewOffset += nOffsetAmount;

			// Quantize to an expanded item
			int re = nNewOffset%nOffsetAmount;
			if (re != 0)
				nNewOffset -= nOffsetAmount + re;

			// We need to stop at just the right spot
			if (nNewOffset >= 0)
			{
				nNewOffset = 0;
				ret = false;
			}

			// Did we really change anything?
			if (nNewOffset != _ScrollOffset)
			{
				_ScrollOffset = nNewOffset;
				Invalidate();
			}

			return ret;
		}

		/// <summary>
		/// Scroll flags down
		/// </summary>
		/// <returns>scroll successful</returns>
		private bool ScrollDown()
		{
			// Returns false once the last flag is fully shown, which ends the repeat.
			bool ret = true;

			// root flag panel scrolling
			int nOffsetAmount = GetEntryOffset();

			// Compute where we are
			int nNewOffset = _ScrollOffset;
			nNewOffset -= nOffsetAmount;

			// Quantize to an expanded item
			int re = ((GetTabArea().Height + FLAG_SPACING) - nNewOffset)%nOffsetAmount;
			if (re != 0)
				nNewOffset += re;

			// We need to stop at just the right spot
			if ((GetTabArea().Height - nNewOffset) >= GetFlagHeight())
			{
				nNewOffset = GetTabArea().Height - GetFlagHeight();
				ret = false;
			}

			// Did we really change anything?
			if (nNewOffset != _ScrollOffset)
			{
				_ScrollOffset = nNewOffset;
				Invalidate();
			}

			return ret;
		}

		/// <summary>
		/// get if we can scroll up
		/// </summary>
		/// <returns>scroll up possible</returns>
		private bool CanScrollUp()
		{
			// An offset below zero means flags are hidden above the tab area.
			return _ScrollOffset < 0;
		}

		/// <summary>
		/// get if we can scroll down
		/// </summary>
		/// <returns>scroll down possible</returns>
		private bool CanScrollDown()
		{
			// True while the flags still reach past the bottom of the tab area.
			return (GetTabArea().Height - _ScrollOffset) < GetFlagHeight();
		}

		/// <summary>
		/// Event fired when a scroll timer ticks, fire repeated scroll behaviors
		/// </summary>
		/// <param name="pSender">object the event was raised by</param>
		/// <param name="pE">EventArgs for this event</param>
		private void EventScrollTimerTick(object pSender, EventArgs pE)
		{
			// After the first tick the repeat runs every 50 ms.
			_ScrollTimer.Interval = 50;

			// Ensure we are active
			if (!this.Visible)
			{
				_ScrollTimer.Stop();
				return;
			}

			switch (_ScrollDirection)
			{
				case ScrollDirectionEnum.Up:
					// Scrolling repeats only while the pointer stays over the arrow it started on;
					// moving off pauses it without stopping the timer.
					if ((_ScrollingTo == ScrollDirectionEnum.Up) && (!ScrollUp()))
					{
						_ScrollTimer.Stop();
						_ScrollDirection = ScrollDirectionEnum.None;
					}
					break;

				case ScrollDirectionEnum.Down:
					if ((_ScrollingTo == ScrollDirectionEnum.Down) && (!ScrollDown()))
					{
						_ScrollTimer.Stop();
						_ScrollDirection = ScrollDirectionEnum.None;
					}
					break;

				case ScrollDirectionEnum.None:
					_ScrollTimer.Stop();
					break;
			}
		}
		#endregion




		#region Painting
		/// <summary>
		/// Draw UserControl contents
		/// </summary>
		/// <param name="pE">PaintEvent arguments</param>
		protected override void OnPaint(PaintEventArgs pE)
		{
			// The grip is computed again on every paint, so it follows height changes.
			UpdateResizeLocation();

			// Fill background
			pE.Graphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushControlDarkDark, ClientRectangle);

			// Fill resizer
			pE.Graphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushControl, _ResizeRect);

			// Need to draw
			if ((_Flags != null) && (_VisibleDocument != null))
			{
				Rectangle tabArea = GetTabArea();

				// Draw up and down arrows
				if (IsShowingScrollBar())
				{
					// Up
					Color upColor = ColorUtil.BB_COLOR_TABLE.Gray;
					// Gray arrows cannot scroll; a scrollable arrow is highlighted and is brighter
					// while hovered.
					if (CanScrollUp())
						upColor = (_ScrollingTo == ScrollDirectionEnum.Up) ? ColorUtil.BB_COLOR_TABLE.ControlSelected : ColorUtil.BB_COLOR_TABLE.ControlHighlight;

					// Down
					Color downColor = ColorUtil.BB_COLOR_TABLE.Gray;
					if (CanScrollDown())
						downColor = (_ScrollingTo == ScrollDirectionEnum.Down) ? ColorUtil.BB_COLOR_TABLE.ControlSelected : ColorUtil.BB_COLOR_TABLE.ControlHighlight;

					Rectangle upRect = GetScrollUpRect();
					Rectangle downRect = GetScrollDownRect();

					// Fill background
					pE.Graphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushControl, upRect);
					pE.Graphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushControl, downRect);

					// Draw arrows
					DrawingUtil.DrawTriangle(pE.Graphics, upColor, TriangleDirectionEnu.Up, new Point(upRect.X + upRect.Width/2, upRect.Y + 4), 8);
					DrawingUtil.DrawTriangle(pE.Graphics, downColor, TriangleDirectionEnu.Down, new Point(downRect.X + downRect.Width/2, (downRect.Y + downRect.Height) - 4), 8);
				}

				// HighQuality smoothing is set for the rounded tab outlines.
				pE.Graphics.SmoothingMode = SmoothingMode.HighQuality;

				// Clipping keeps scrolled flags out of the arrow bands and the toolbar.
				pE.Graphics.SetClip(tabArea);

				// Set correct offset
				Page page = _VisibleDocument.PDFView.CurrentPage;
				int nY = tabArea.Y + _ScrollOffset;

				// Draw a flag for each entry (Only some fields are drawn)
				foreach (BSIFlagItem item in _Flags)
				{
					int nWidthAdjust = (item.TargetPage == page) ? FLAG_WIDTH_ADJUST_OFFSCREEN : FLAG_WIDTH_ADJUST_ONSCREEN;
					Rectangle rect = new Rectangle(tabArea.X, nY, tabArea.Width - nWidthAdjust, _EntryHeight);

					// Every path, brush and pen is disposed each loop, because these are created
					// for each flag on every paint.
					GraphicsPath path = GraphicUtil.BuildRoundedTabVerticalRight(rect, 6.0f);
					SolidBrush brush = new SolidBrush(item.Color);
					pE.Graphics.FillPath(brush, path);
					brush.Dispose();

					// Selected
					if (item == _MarkedFlag)
					{
						Pen pen = new Pen(Color.White);
						pen.DashPattern = new float[]{1.0f, 1.0f};
						pE.Graphics.DrawPath(pen, path);
						pen.Dispose();
					}

					path.Dispose();

					Font font = this.Font;
					// Styles outside the four cases keep the control font.
					switch (item.FontStyle)
					{
						case OutlineItem.OutlineItemFlagEnu.Plain: font = DockTabBookmarks.BookmarkPlain; break;

						case OutlineItem.OutlineItemFlagEnu.Bold: font = DockTabBookmarks.BookmarkBold; break;

						case OutlineItem.OutlineItemFlagEnu.Italics: font = DockTabBookmarks.BookmarkItalics; break;

						case OutlineItem.OutlineItemFlagEnu.BoldItalics: font = DockTabBookmarks.BookmarkBoldItalics; break;
					}

					// Markup flags get a lock circle icon, and the text rectangle is narrowed by
					// 12 so the title does not run under it.
					if (item.Markup != null)
					{
						rect.Width -= 12;
						pE.Graphics.DrawImage(Properties.Resources.tiny_lock_circle, new Rectangle(rect.Right - 6, rect.Y + (rect.Height - 12) / 2, 12, 12));
					}

					// The text color is chosen by the brightness of the flag color so the title
					// stays readable.
					Color color = PopupHandler.IsColorDark(item.Color) ? Color.White : Color.Black;

					DrawingUtil.DrawText(pE.Graphics, font, item.Title, rect, color, true, false);

					// The step here must match GetFlagRectangle, GetFlagAtPoint and EventDrop.
					nY += _EntryHeight + _EntrySpacing;
				}

				pE.Graphics.ResetClip();
			}

			return;
		}
		#endregion




		#region Actions
		/// <summary>
		/// Go to the flagged mark
		/// </summary>
		public void DoAction()
		{
			// Nothing happens when no flag is selected.
			if (_MarkedFlag != null)
			{
				// Let's go for the Markup first (not null)
				AnnotationMarkup markupTG = _MarkedFlag.Markup;
                // A markup takes precedence; a flag that has one never runs its action here.
                if (markupTG != null)
                {
                    _ViewManager.DocumentView.JumpToMarkup(markupTG);
                    _Redline.UpdateView(_ViewManager);
                    return;
				}
				
                AAction actionTG = _MarkedFlag.Action;
                if (actionTG != null)
                {
                    // The action goes to the document manager's script runner.
                    _Redline.DockContainer.DocumentManager.ExecuteJavaScript(actionTG, null, false);
                }
			}
		}

		/// <summary>
		/// Add a new flag
		/// </summary>
		/// <param name="pTitle">flag name</param>
		/// <returns>true if adding flag suceeds</returns>
		public bool Add(string pTitle)
		{
            // With no PDF tab shown nothing is added and false is returned.
            if (_VisibleDocument == null)
                return false;

            if (_ViewManager.SidePanelIsExpanded)
                _ViewManager.CollapseExpandPanel(false);

            // We're actually changing the underlying document
            DradeZa.Document pDoc = _VisibleDocument.Document;

			BSIFlagItem flagItem = null;

			// The transaction is ended in finally so it is closed even when creating the flag
			// throws.
			try
			{
				// Get current page
				Page currentPage = _VisibleDocument.PDFView.CurrentPage;

				// Add everything to Transaciton
				pDoc.TransactionStart(Properties.Resources.TransactionFlagCreate, DocTransRebuildEnum.Unknown, null);

				// A null title falls back to the page label, then to the localized word for page
				// with the one-based page number, for example index 4 gives page 5.
				if (pTitle == null)
				{
					// Set to page label or page number
					pTitle = currentPage.PageLabel(false);
					if (pTitle == null)
						pTitle = Properties.Resources.Page + " " + (currentPage.Index + 1);
				}

				// Create action if it exists
				AAction targetAction = _VisibleDocument.PDFView.GetCurrentTargetAction();

				// A document with no flags yet gets its flag collection created inside the same
				// transaction.
				if (_Flags == null)
				{
					// Create new catalog to transact
					_Flags = pDoc.DocCatalog.CreateFlags();
				}
				
				// Color and font style come from the saved preferences.
				flagItem = _Flags.Add(pTitle, targetAction, Color.FromArgb(PreferenceKeg.FlagsColor), PreferenceKeg.FlagsFontStyle);

				// Keep the new flag in view
				FixScroll();
			}
			finally
			{
				// End transactoin
				pDoc.TransactionEnd();
			}

			_Redline.RefreshView();
			Invalidate();

			// Edit centered (Ignore Markup)
            if ((flagItem != null) && (EditFlagText(flagItem)))
                _PhantomText.Focus();

			// True once the flag path has run, even if the rename box did not open.
			return true;
		}
		#endregion




		#region Mini Toolbar Actions + Helpers
		/// <summary>
		/// Delete the flag that is currently selected
		/// </summary>
		private void RemoveSelectedFlag()
		{
			if (_MarkedFlag == null)
				return;

			// Locked flags are never deleted, from the key or from the menus.
			if (IsFlagLocked)
				return;

			DradeZa.Document pDoc = _MarkedFlag.Doc;

			try
			{
				// The delete is inside a transaction so it can be undone as one step.
				pDoc.TransactionStart(Properties.Resources.TransactionFlagDelete, DocTransRebuildEnum.Unknown, null);

				_Flags.Delete(_MarkedFlag);
			}
			finally
			{
				pDoc.TransactionEnd();
			}

			_MarkedFlag = null;
			UpdateToolbarStateForInputMode();

			_Redline.UpdateView(_ViewManager);
		}

		/// <summary>
		/// Edit the action of the flag
		/// </summary>
		private void SelectedActionsProperties()
		{
			// Returns early when the interaction mode cannot be reset to the default.
			if (!_Redline.SetDefaultInteractionModeAndClearInputFlags())
				return;

			if ((_VisibleDocument == null) || (_MarkedFlag == null))
				return;

			// Look for success
			bool succeeded = false;

			// We're actually changing the underlying document
			DradeZa.Document pDoc = _VisibleDocument.Document;
				
			try
			{
				// Set before the dialog so tab switches while it is open leave _MarkedFlag alone.
				_NoFlagUpdate = true;

				pDoc.TransactionStart(Properties.Resources.TransactionFlagAction, DocTransRebuildEnum.Unknown, null);

				AAction currAction = _MarkedFlag.Action;
				// A null result means the dialog was cancelled; the transaction is then cancelled
				// instead of ended.
				AAction actionNew = DialogActions.GetAction(_Redline, pDoc, currAction);

				if (actionNew != null)
				{
					_MarkedFlag.Action = actionNew;
					// Rebuild is called after the change so the stored flag reflects the new
					// action.
					_MarkedFlag.Rebuild();

					succeeded = true;
				}
			}
			finally
			{
				if (succeeded)
					pDoc.TransactionEnd();
				else
					pDoc.TransactionCancel(true);

				// Always cleared in finally, so an exception from the dialog does not leave tab
				// switches ignored.
				_NoFlagUpdate = false;
			}

			_Redline.RefreshView();
		}

		/// <summary>
		/// Edit the properties of the flag
		/// </summary>
		private void SelectedFlagProperties()
		{
			if (!_Redline.SetDefaultInteractionModeAndClearInputFlags())
				return;

			if (_MarkedFlag == null)
				return;

			if (IsFlagLocked)
				return;

			try
			{
				_NoFlagUpdate = true;

				using (DialogBookmarkProperties properties = new DialogBookmarkProperties(_MarkedFlag))
				{
				properties.SetRedline(_Redline);
				properties.Text = Properties.Resources.PropertiesTextCoreFlag;

				// The transaction opens only after OK, so a cancelled dialog leaves the document
				// untouched.
				if (properties.ShowDialog(_Redline) == DialogResult.OK)
				{
					// find the parent file, tab, and document
					DradeZa.Document doc = _MarkedFlag.Doc;
					try
					{
						doc.TransactionStart(Properties.Resources.TransactionFlagAlter, DocTransRebuildEnum.Unknown, null);
						_MarkedFlag.Color = properties.Color;
						// The dialog's flags value is cast to the outline font style enum.
						_MarkedFlag.FontStyle = (DradeZa.OutlineItem.OutlineItemFlagEnu)properties.Flags;
						_MarkedFlag.Title = properties.Title;
						_MarkedFlag.Rebuild();
					}
					finally
					{
						doc.TransactionEnd();
					}
				}
				}
			}
			finally
			{
				_NoFlagUpdate = false;
			}

			_Redline.UpdateAllViews();
		}

		/// <summary>
		/// Move the phantom text box under the mouse, set focus
		/// </summary>
		/// <param name="pLocation">mouse location</param>
		private void MovePhantomTextCursor(Point pLocation)
		{
			Point ptScreen = this.PointToScreen(pLocation);
			Point ptRelative = _PhantomText.PointToClient(ptScreen);

			int nIndex = _PhantomText.GetCharIndexFromPosition(ptRelative);

			// The index for a point past the end of the text is that of the last character; moving
			// one on places the caret after it.
			if (nIndex == _PhantomText.Text.Length - 1)
				++nIndex;

			_PhantomText.SelectionStart = nIndex;
			_PhantomText.Focus();
		}

		/// <summary>
		/// Get ready to edit flag text
		/// </summary>
		/// <param name="pFlag">flag to modify</param>
		/// <returns>showing edit flag</returns>
		private bool EditFlagText(BSIFlagItem pFlag)
		{
			// Don't allow locked	
			if ((pFlag.Markup != null) && pFlag.Markup.Locked)
				return false;

			// Deliver BSIFlagItem to eventual handler
			_PhantomText.Tag = pFlag;

			// Rename opens only with assemble permission; otherwise false is returned and the box
			// stays hidden.
			if (pFlag.Doc.DocSecurityFlags.CanAssembleDocument)
			{
				// The tag must be set before this call, because the position is computed from the
				// tagged flag.
				PositionPhantomText();
				_PhantomText.Text = pFlag.Title;
				_PhantomText.Visible = true;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Show/Hide the phantom text
		/// </summary>
		/// <param name="pJustHide">discard the edited text</param>
		private void ShowPhantomText(bool pJustHide)
		{
			if (_PhantomText.Visible)
			{
				// Who was it
				BSIFlagItem flag = _PhantomText.Tag as BSIFlagItem;

				// Modify flag name if changed
				if (flag != null)
				{
					// A title that did not change makes no transaction, so no empty undo step is
					// recorded.
					if (!pJustHide && (_PhantomText.Text != flag.Title))
					{
						// We're actually changing the underlying document
						DradeZa.Document pDoc = flag.Doc;
						try
						{
							pDoc.TransactionStart(Properties.Resources.TransactionFlagRename, DocTransRebuildEnum.Unknown, null);
							flag.Title = _PhantomText.Text;
							flag.Rebuild();
						}
						finally
						{
							pDoc.TransactionEnd();
						}

						_Redline.UpdateView(_ViewManager);
					}
				}
			}

			// The box is always hidden and cleared, also when it was not visible or had no flag.
			_PhantomText.Visible = false;
			_PhantomText.Tag = null;
			_PhantomText.Text = String.Empty;
		}

		/// <summary>
		/// Position the phantom text in the correct place
		/// </summary>
		private void PositionPhantomText()
		{
			BSIFlagItem flag = _PhantomText.Tag as BSIFlagItem;

			// Size the phantom edit text area to match the flag
			if (flag != null)
			{
				Rectangle rect = GetFlagRectangle(flag);

				// Move the box to match the size of the flag
				_PhantomText.Location = new Point(rect.X, rect.Y + ((_EntryHeight - _PhantomText.Height)/2));
	
				// Make room for the arc
				_PhantomText.Width = rect.Width - PHANTOM_TEXT_RESIZE;
			}
		}

		/// <summary>
		/// Phantom text key handler
		/// </summary>
		/// <param name="pSender">object the event was raised by</param>
		/// <param name="pE">KeyEventArgs for this event</param>
		private void EventPhantomTextKeyDown(object pSender, KeyEventArgs pE)
		{
			// Finish
			if (pE.KeyCode == Keys.Return)
			{			
				// Enter commits; Handled stops the key from being processed further.
				ShowPhantomText(false);
				pE.Handled = true;
			}

			// Cancel (don't change the name)
			else if (pE.KeyCode == Keys.Escape)
				ShowPhantomText(true);
		}

		/// <summary>
		/// Phantom text lost focus handler
		/// </summary>
		/// <param name="pSender">object the event was raised by</param>
		/// <param name="pE">EventArgs for this event</param>
		private void EventPhantomTextLeave(object pSender, EventArgs pE)
		{
			// Leaving the box commits the text, so clicking elsewhere keeps the edit.
			ShowPhantomText(false);
		}

		/// <summary>
		/// Control resize handler, repositions the phantom text and fixes the scroll
		/// </summary>
		/// <param name="pSender">object the event was raised by</param>
		/// <param name="pE">EventArgs for this event</param>
		private void EventResize(object pSender, EventArgs pE)
		{
			if (_PhantomText.Visible)
				PositionPhantomText();

			if (_Flags != null)
			{
				// Move bottom flag up for those guys w/o the arrows
				Rectangle rTab = GetTabArea();
				// When the control grows past the end of the list, the offset moves so the last
				// flag sits at the bottom.
				if ((rTab.Height - _ScrollOffset) >= GetFlagHeight())
					_ScrollOffset = GetTabArea().Height - GetFlagHeight();

				// Remove Gap
				if (_ScrollOffset > 0)
					_ScrollOffset = 0;
			}

			Refresh();
		}

		/// <summary>
		/// Load handler, lays out the toolbar panel and computes the flag height
		/// </summary>
		/// <param name="pSender">object the event was raised by</param>
		/// <param name="pE">EventArgs for this event</param>
		private void EventLoad(object pSender, EventArgs pE)
		{
			UpdateResizeLocation();

			_Panel_Toolbar.Location = new Point(7, 0);
			_Panel_Toolbar.Size = new Size(this.Width - 7, toolStrip.PreferredSize.Height);

			// Entry height follows the control font; every layout step uses it, so it must be set
			// before any flags are drawn.
			_EntryHeight = DrawingUtil.GetStandardTextHeight(this.Font);
		}

		/// <summary>
		/// Add new Flag event
		/// </summary>
		/// <param name="pSender">object the event was raised by</param>
		/// <param name="pE">EventArgs for this event</param>
		private void EventNewFlag(object pSender, EventArgs pE)
		{
			Add(null);
		}

		/// <summary>
		/// Delete Flag event
		/// </summary>
		/// <param name="pSender">object the event was raised by</param>
		/// <param name="pE">EventArgs for this event</param>
		private void EventDeleteFlag(object pSender, EventArgs pE)
		{
			RemoveSelectedFlag();
		}

		/// <summary>
		/// Action event
		/// </summary>
		/// <param name="pSender">object the event was raised by</param>
		/// <param name="pE">EventArgs for this event</param>
		private void EventActionButtonClick(object pSender, EventArgs pE)
		{
			SelectedActionsProperties();
		}

		/// <summary>
		/// Properties event
		/// </summary>
		/// <param name="pSender">object the event was raised by</param>
		/// <param name="pE">EventArgs for this event</param>
		private void EventOptionsButtonClick(object pSender, EventArgs pE)
		{
			SelectedFlagProperties();
		}

		/// <summary>
		/// Go To event
		/// </summary>
		/// <param name="pSender">object the event was raised by</param>
		/// <param name="pE">EventArgs for this event</param>
		private void EventGoTo(object pSender, EventArgs pE)
		{
			DoAction();
		}

		/// <summary>
		/// Add new Flag event
		/// </summary>
		/// <param name="pSender">object the event was raised by</param>
		/// <param name="pE">EventArgs for this event</param>
		private void EventCMAdd(object pSender, EventArgs pE)
		{
			Add(null);
		}

		/// <summary>
		/// Delete Flag event
		/// </summary>
		/// <param name="pSender">object the event was raised by</param>
		/// <param name="pE">EventArgs for this event</param>
		private void EventCMDelete(object pSender, EventArgs pE)
		{
			RemoveSelectedFlag();
		}

		/// <summary>
		/// Rename Flag event
		/// </summary>
		/// <param name="pSender">object the event was raised by</param>
		/// <param name="pE">EventArgs for this event</param>
		private void EventCMRename(object pSender, EventArgs pE)
		{
			// Rename works on the selected flag; the menu only opens with one selected.
			if (EditFlagText(_MarkedFlag))
				_PhantomText.Focus();
		}

		/// <summary>
		/// Action event
		/// </summary>
		/// <param name="pSender">object the event was raised by</param>
		/// <param name="pE">EventArgs for this event</param>
		private void EventCMActionButtonClick(object pSender, EventArgs pE)
		{
			SelectedActionsProperties();
		}

		/// <summary>
		/// Properties event
		/// </summary>
		/// <param name="pSender">object the event was raised by</param>
		/// <param name="pE">EventArgs for this event</param>
		private void EventCMOptionsButtonClick(object pSender, EventArgs pE)
		{
			SelectedFlagProperties();
		}
		#endregion




		#region Drag and Drop
		/// <summary>
		/// Internal drag item
		/// </summary>
		private class FlagDragItem
		{
			private BSIFlagItem _Flag;
			/// <summary>
			/// constructor
			/// </summary>
			/// 
			/// <param name="pFlag">The item being dragged</param>
			public FlagDragItem(BSIFlagItem pFlag)
			{
				_Flag = pFlag;
			}

			/// <summary>
			/// the flag being dragged
			/// </summary>
			public BSIFlagItem Flag
			{
				get { return _Flag; }
			}
		}

		/// <summary>
		/// Drop handler
		/// </summary>
		/// <param name="pSender">object the event was raised by</param>
		/// <param name="pE">DragEventArgs for this event</param>
		private void EventDrop(object pSender, DragEventArgs pE)
		{
			if (_VisibleDocument != null)
			{
				// Get the format
				string[] formats = pE.Data.GetFormats();

				// Data from this panel carries just one format, the type name of FlagDragItem;
				// anything else goes to the global drop handler.
				if ((formats != null) && (formats.Length == 1))
				{
					// Make sure the data is what we want
					Type t = Type.GetType(formats[0]);
					if (t == typeof(FlagDragItem))
					{
						FlagDragItem dragItem = pE.Data.GetData(t) as FlagDragItem;
						
						// Whose document
						DradeZa.Document pDoc = dragItem.Flag.Doc;
						// Flags from another document are never moved here, and the drop is
						// consumed without change.
						if (pDoc == _VisibleDocument.Document)
						{
							// Compute where this item is to be released
							int nNewPos = _Flags.Count;
							// Drag event coordinates are in screen space and are converted to
							// client space first.
							Point ptReleaseLoc = this.PointToClient(new Point(pE.X, pE.Y));

							Rectangle tabArea = GetTabArea();
							int y = tabArea.Y + _ScrollOffset;

							for (int nu = 0; nu < _Flags.Count; ++nu)
							{
								// The flag is inserted before the first flag whose vertical
								// midpoint is below the drop. With height 20, spacing 5 and a tab
								// area top of 51, a drop at y 70 passes the first midpoint at 61
								// and is under the second at 86, so the new position is 1.
								if (ptReleaseLoc.Y < (y + _EntryHeight/2))
								{
									nNewPos = nu;
									break;
								}

								y += _EntryHeight + _EntrySpacing;
							}

							// We're actually changing the underlying document
							try
							{
								// The move is inside a transaction so it can be undone as one
								// step.
								pDoc.TransactionStart(Properties.Resources.TransactionFlagMove, DocTransRebuildEnum.Unknown, null);

								// Move the flag
								_Flags.MoveFlag(dragItem.Flag, nNewPos);
							}
							finally
							{
								pDoc.TransactionEnd();
							}

							_Redline.UpdateAllViews();
						}

						return;
					}
				}
			}

			_Redline.EventGlobalDragDrop(pSender, pE);
		}

		/// <summary>
		/// Drag enter event handler
		/// </summary>
		/// <param name="pSender">object the event was raised by</param>
		/// <param name="pE">DragEventArgs for this event</param>
		private void EventDragEnter(object pSender, DragEventArgs pE)
		{
			if (_VisibleDocument != null)
			{
				// Get the format
				string[] formats = pE.Data.GetFormats();

				if ((formats != null) && (formats.Length == 1))
				{
					// Make sure the data is what we want
					Type t = Type.GetType(formats[0]);
					if (t == typeof(FlagDragItem))
					{
						FlagDragItem dragItem = pE.Data.GetData(t) as FlagDragItem;

						// Whose document
						DradeZa.Document pDoc = dragItem.Flag.Doc;
						if (pDoc == _VisibleDocument.Document)
						{
							// Only moves within the same document are allowed; other flags show
							// the no-drop cursor instead of going to the global handler.
							pE.Effect = DragDropEffects.Move;
							return;
						}
						else
						{
							pE.Effect = DragDropEffects.None;
							return;
						}
					}
				}
			}

			// Other data, such as files, goes to the application's global drag handling.
			_Redline.EventGlobalDragEnter(pSender, pE);
		}

		/// <summary>
		/// Drag over event for any hover states
		/// </summary>
		/// <param name="pSender">object the event was raised by</param>
		/// <param name="pE">DragEventArgs for this event</param>
		private void EventDragOver(object pSender, DragEventArgs pE)
		{
			if (_VisibleDocument == null)
				return;

			// Without arrows there is nothing to auto-scroll during a drag.
			if (!IsShowingScrollBar())
				return;

			// Get the format
			string[] formats = pE.Data.GetFormats();

			if ((formats != null) && (formats.Length == 1))
			{
				// Make sure the data is what we want
				Type t = Type.GetType(formats[0]);
				if (t == typeof(FlagDragItem))
				{
					FlagDragItem dragItem = pE.Data.GetData(t) as FlagDragItem;
						
					// Whose document
					DradeZa.Document pDoc = dragItem.Flag.Doc;
					if (pDoc == _VisibleDocument.Document)
					{
						Point releaseLocation = this.PointToClient(new Point(pE.X, pE.Y));

						// Up
						if (CanScrollUp())
						{
							Rectangle up = GetScrollUpRect();
							if (up.Contains(releaseLocation))
							{
								// If already timer going and going the right direction, nothing to do
								if (!_ScrollTimer.Enabled || (_ScrollDirection != ScrollDirectionEnum.Up))
								{
									_ScrollDirection = ScrollDirectionEnum.Up;
	
									_ScrollingTo = ScrollDirectionEnum.Up;
									// During a drag the scroll repeats at once at 50 ms, with no
									// initial wait.
									_ScrollTimer.Interval = 50;
									_ScrollTimer.Start();
									Invalidate();
								}

								return;
							}
						}

						// Down
						if (CanScrollDown())
						{
							Rectangle down = GetScrollDownRect();
							if (down.Contains(releaseLocation))
							{
								// If already timer going and going the right direction, nothing to do
								if (!_ScrollTimer.Enabled || (_ScrollDirection != ScrollDirectionEnum.Down))
								{
									_ScrollDirection = ScrollDirectionEnum.Down;

									_ScrollingTo = ScrollDirectionEnum.Down;
									_ScrollTimer.Interval = 50;
									_ScrollTimer.Start();
									Invalidate();
								}

								return;
							}
						}

						// Not on the arrows
						if (_ScrollTimer.Enabled || (_ScrollDirection != ScrollDirectionEnum.None))
						{
							_ScrollDirection = ScrollDirectionEnum.None;
							_ScrollingTo = ScrollDirectionEnum.None;

							_ScrollTimer.Interval = 50;
							_ScrollTimer.Stop();
							Invalidate();
						}
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used
		/// </summary>
		/// <param name="disposing">disposing</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && _Redline != null)
			{
				_Redline.OnDocumentTabPageSwitch -= new Redline.DocumentTabHandler(this.EventDocumentTabSwitch);
				_Redline.OnViewRefresh -= new Redline.ViewHandler(this.EventViewRefreshNecessary);
				_Redline.Documents.OnDocSaved -= new DradeZa.Documents.DocumentHandler(this.EventViewingDocSaved);
			}
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Initialize the control
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlagsView));
			this.toolStrip = new ColorUtil.MirilixToolStrip();
			this._TB_Add = new System.Windows.Forms.ToolStripButton();
			this._TB_Delete = new System.Windows.Forms.ToolStripButton();
			this._TB_ToolSep0 = new System.Windows.Forms.ToolStripSeparator();
			this._TB_Action = new System.Windows.Forms.ToolStripButton();
			this._TB_Properties = new System.Windows.Forms.ToolStripButton();
			this._Panel_Toolbar = new System.Windows.Forms.Panel();
			this._PhantomText = new TextBox();
			this.contextMenuStripFlags = new ContextMenuStrip(this.components);
			this._CM_GoToFlag = new System.Windows.Forms.ToolStripMenuItem();
			this._CM_MenuItemSep0 = new System.Windows.Forms.ToolStripSeparator();
			this._CM_Add = new System.Windows.Forms.ToolStripMenuItem();
			this._CM_Delete = new System.Windows.Forms.ToolStripMenuItem();
			this._CM_Rename = new System.Windows.Forms.ToolStripMenuItem();
			this._CM_MenuItemSep1 = new System.Windows.Forms.ToolStripSeparator();
			this._CM_Action = new System.Windows.Forms.ToolStripMenuItem();
			this._CM_Properties = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStrip.SuspendLayout();
			this._Panel_Toolbar.SuspendLayout();
			this.contextMenuStripFlags.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStrip
			// 
			this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this._TB_Add,
			this._TB_Delete,
			this._TB_ToolSep0,
			this._TB_Action,
			this._TB_Properties});
			resources.ApplyResources(this.toolStrip, "toolStrip");
			this.toolStrip.Name = "toolStrip";
			this.toolStrip.MouseMove += new System.Windows.Forms.MouseEventHandler(this.EventToolbarMouseMove);
			// 
			// _TB_Add
			// 
			this._TB_Add.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this._TB_Add.Image = Properties.Resources.FlagsAdd;
			resources.ApplyResources(this._TB_Add, "toolStripButtonAddFlag");
			this._TB_Add.Name = "toolStripButtonAddFlag";
			this._TB_Add.Click += new System.EventHandler(this.EventNewFlag);
			// 
			// _TB_Delete
			// 
			this._TB_Delete.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this._TB_Delete.Image = Properties.Resources.FlagsDelete;
			resources.ApplyResources(this._TB_Delete, "toolStripButtonDeleteFlag");
			this._TB_Delete.Name = "toolStripButtonDeleteFlag";
			this._TB_Delete.Click += new System.EventHandler(this.EventDeleteFlag);
			// 
			// _TB_ToolSep0
			// 
			this._TB_ToolSep0.Name = "toolStripSeparator1";
			resources.ApplyResources(this._TB_ToolSep0, "toolStripSeparator1");
			// 
			// _TB_Action
			// 
			this._TB_Action.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this._TB_Action.Image = Properties.Resources.FlagsAction;
			resources.ApplyResources(this._TB_Action, "toolStripButtonFlagAction");
			this._TB_Action.Name = "toolStripButtonFlagAction";
			this._TB_Action.Click += new System.EventHandler(this.EventActionButtonClick);
			// 
			// _TB_Properties
			// 
			this._TB_Properties.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this._TB_Properties.Image = Properties.Resources.FlagsProperties;
			resources.ApplyResources(this._TB_Properties, "toolStripButtonFlagProperties");
			this._TB_Properties.Name = "toolStripButtonFlagProperties";
			this._TB_Properties.Click += new System.EventHandler(this.EventOptionsButtonClick);
			// 
			// _Panel_Toolbar
			// 
			resources.ApplyResources(this._Panel_Toolbar, "panelToolbar");
			this._Panel_Toolbar.Controls.Add(this.toolStrip);
			this._Panel_Toolbar.Name = "panelToolbar";
			// 
			// _PhantomText
			// 
			resources.ApplyResources(this._PhantomText, "textBoxPhantom");
			this._PhantomText.Name = "textBoxPhantom";
			this._PhantomText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.EventPhantomTextKeyDown);
			this._PhantomText.Leave += new System.EventHandler(this.EventPhantomTextLeave);
			// 
			// contextMenuStripFlags
			// 
			this.contextMenuStripFlags.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.contextMenuStripFlags.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this._CM_GoToFlag,
			this._CM_MenuItemSep0,
			this._CM_Add,
			this._CM_Delete,
			this._CM_Rename,
			this._CM_MenuItemSep1,
			this._CM_Action,
			this._CM_Properties});
			this.contextMenuStripFlags.Name = "contextMenuStripFlags";
			resources.ApplyResources(this.contextMenuStripFlags, "contextMenuStripFlags");
			// 
			// _CM_GoToFlag
			// 
			this._CM_GoToFlag.Name = "goToFlagToolStripMenuItem";
			resources.ApplyResources(this._CM_GoToFlag, "goToFlagToolStripMenuItem");
			this._CM_GoToFlag.Click += new System.EventHandler(this.EventGoTo);
			// 
			// _CM_MenuItemSep0
			// 
			this._CM_MenuItemSep0.Name = "toolStripMenuItem1";
			resources.ApplyResources(this._CM_MenuItemSep0, "toolStripMenuItem1");
			// 
			// _CM_Add
			// 
			this._CM_Add.Image = Properties.Resources.FlagsAdd;
			this._CM_Add.Name = "addToolStripMenuItem";
			resources.ApplyResources(this._CM_Add, "addToolStripMenuItem");
			this._CM_Add.Click += new System.EventHandler(this.EventCMAdd);
			// 
			// _CM_Delete
			// 
			this._CM_Delete.Image = Properties.Resources.FlagsDelete;
			this._CM_Delete.Name = "deleteToolStripMenuItem";
			resources.ApplyResources(this._CM_Delete, "deleteToolStripMenuItem");
			this._CM_Delete.Click += new System.EventHandler(this.EventCMDelete);
			// 
			// _CM_Rename
			// 
			this._CM_Rename.Name = "renameToolStripMenuItem";
			resources.ApplyResources(this._CM_Rename, "renameToolStripMenuItem");
			this._CM_Rename.Click += new System.EventHandler(this.EventCMRename);
			// 
			// _CM_MenuItemSep1
			// 
			this._CM_MenuItemSep1.Name = "toolStripMenuItem2";
			resources.ApplyResources(this._CM_MenuItemSep1, "toolStripMenuItem2");
			// 
			// _CM_Action
			// 
			this._CM_Action.Image = Properties.Resources.FlagsAction;
			this._CM_Action.Name = "actionToolStripMenuItem";
			resources.ApplyResources(this._CM_Action, "actionToolStripMenuItem");
			this._CM_Action.Click += new System.EventHandler(this.EventCMActionButtonClick);
			// 
			// _CM_Properties
			// 
			this._CM_Properties.Image = Properties.Resources.FlagsProperties;
			this._CM_Properties.Name = "propertiesToolStripMenuItem";
			resources.ApplyResources(this._CM_Properties, "propertiesToolStripMenuItem");
			this._CM_Properties.Click += new System.EventHandler(this.EventCMOptionsButtonClick);
			// 
			// FlagsView
			// 
			this.AllowDrop = true;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._PhantomText);
			this.Controls.Add(this._Panel_Toolbar);
			this.DoubleBuffered = true;
			this.Name = "FlagsView";
			this.Load += new System.EventHandler(this.EventLoad);
			this.DragOver += new System.Windows.Forms.DragEventHandler(this.EventDragOver);
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.EventDrop);
			this.Resize += new System.EventHandler(this.EventResize);
			this.DragEnter += new System.Windows.Forms.DragEventHandler(this.EventDragEnter);
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this._Panel_Toolbar.ResumeLayout(false);
			this._Panel_Toolbar.PerformLayout();
			this.contextMenuStripFlags.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#region Member Variables

		/// <summary>
		/// Designer components
		/// </summary>
		private System.ComponentModel.IContainer components;

		#region UI
		/// <summary>
		/// Mini-Toolbar for flags
		/// </summary>
		private ColorUtil.MirilixToolStrip toolStrip;

		/// <summary>
		/// Panel to hold toolbar
		/// </summary>
		private System.Windows.Forms.Panel _Panel_Toolbar;

		/// <summary>
		/// ToolStrip, Add
		/// </summary>
		private System.Windows.Forms.ToolStripButton _TB_Add;

		/// <summary>
		/// ToolStrip, Delete
		/// </summary>
		private System.Windows.Forms.ToolStripButton _TB_Delete;

		/// <summary>
		/// ToolStrip, Separator
		/// </summary>
		private System.Windows.Forms.ToolStripSeparator _TB_ToolSep0;

		/// <summary>
		/// ToolStrip, Action
		/// </summary>
		private System.Windows.Forms.ToolStripButton _TB_Action;

		/// <summary>
		/// ToolStrip, Properties
		/// </summary>
		private System.Windows.Forms.ToolStripButton _TB_Properties;

		/// <summary>
		/// Phantom text edit box used to rename a flag
		/// </summary>
		private System.Windows.Forms.TextBox _PhantomText;

		/// <summary>
		/// Context Menu for flags
		/// </summary>
		private ContextMenuStrip contextMenuStripFlags;

		/// <summary>
		/// ContextMenu, GoTo
		/// </summary>
		private System.Windows.Forms.ToolStripMenuItem _CM_GoToFlag;

		/// <summary>
		/// ContextMenu, Separator
		/// </summary>
		private System.Windows.Forms.ToolStripSeparator _CM_MenuItemSep0;

		/// <summary>
		/// ContextMenu, Add
		/// </summary>
		private System.Windows.Forms.ToolStripMenuItem _CM_Add;

		/// <summary>
		/// ContextMenu, Delete
		/// </summary>
		private System.Windows.Forms.ToolStripMenuItem _CM_Delete;

		/// <summary>
		/// ContextMenu, Rename
		/// </summary>
		private System.Windows.Forms.ToolStripMenuItem _CM_Rename;

		/// <summary>
		/// ContextMenu, Separator
		/// </summary>
		private System.Windows.Forms.ToolStripSeparator _CM_MenuItemSep1;

		/// <summary>
		/// ContextMenu, Action
		/// </summary>
		private System.Windows.Forms.ToolStripMenuItem _CM_Action;

		/// <summary>
		/// ContextMenu, Properties
		/// </summary>
		private System.Windows.Forms.ToolStripMenuItem _CM_Properties;
		#endregion

		/// <summary>
		/// Hover timer
		/// </summary>
		private Timer _HoverTimer;

		#region Scrolling
		/// <summary>
		/// Height of the scroll up and scroll down areas
		/// </summary>
		private const int BOTTOM_SCROLL_REGIONTHICKNESS = 16;

		/// <summary>
		/// Amound the flag height is adjusted when deciding to show the scroll buttons
		/// </summary>
		private const int BOTTOM_SCROLL_ADJUST = 10;

		/// <summary>
		/// Distance between flags
		/// </summary>
		private const int FLAG_SPACING = 5;

		/// <summary>
		/// Smallest width of the panel before it collapses
		/// </summary>
		private const int MIN_PANEL_WIDTH = 48;

		/// <summary>
		/// Wait before the scroll repeats
		/// </summary>
		private const int SCROLL_INITIAL_WAIT = 500;

		/// <summary>
		/// Height of the tabs
		/// </summary>
		private int _EntryHeight;

		/// <summary>
		/// Amound to adjust text responding to arc
		/// </summary>
		private const int PHANTOM_TEXT_RESIZE = 6;

		/// <summary>
		/// Adjust width of drawing arc for flags that are in the view
		/// </summary>
		private const int FLAG_WIDTH_ADJUST_OFFSCREEN = 5;

		/// <summary>
		/// Adjust width of drawing arc for flags that aren't in the view
		/// </summary>
		private const int FLAG_WIDTH_ADJUST_ONSCREEN = 10;

		/// <summary>
		/// Space between tabs
		/// </summary>
		private int _EntrySpacing
		{
			// Spacing is fixed at FLAG_SPACING; the same value enters the ScrollDown snapping.
			get { return FLAG_SPACING; }
		}

		/// <summary>
		/// Direction of scroll
		/// </summary>
		private enum ScrollDirectionEnum
		{
			/// <summary>
			/// Up enum
			/// </summary>
			Up,
			/// <summary>
			/// Down enum
			/// </summary>
			Down,
			/// <summary>
			/// None enum
			/// </summary>
			None
		};

		/// <summary>
		/// Area of the resizer
		/// </summary>
		private RectangleF _ResizeRect;

		/// <summary>
		/// Is control currently resizing
		/// </summary>
		private bool _IsResizing = false;

		/// <summary>
		/// Has the width changed during the resize
		/// </summary>
		private bool _ResizePanelDocs = false;

		/// <summary>
		/// width at start of resize
		/// </summary>
		private int _ResizeWidth;

		/// <summary>
		/// Start mouse resize point in client coordinates
		/// </summary>
		private int _MouseResizeStartPoint;

		/// <summary>
		/// Max width the panel can be expanded.
		/// </summary>
		private int _MaxResizeWidth = 0;

		/// <summary>
		/// Down Point
		/// </summary>
		private Point _MouseDragDrop_StartPoint;

		/// <summary>
		/// Has the mouse gone down in a flag
		/// </summary>
		private bool _MouseDragDrop;

		/// <summary>
		/// Direction of the active scroll
		/// </summary>
		private ScrollDirectionEnum _ScrollDirection;

		/// <summary>
		/// Is the current scroll button hovering
		/// </summary>
		private ScrollDirectionEnum _ScrollingTo;

		/// <summary>
		/// Timer for repeated scrolling
		/// </summary>
		private Timer _ScrollTimer;

		/// <summary>
		/// Current scroll offset
		/// </summary>
		private int _ScrollOffset;
		#endregion

		private Redline _Redline;

		private ViewManager _ViewManager;

		/// <summary>
		/// header of the flags panel
		/// </summary>
		private FlagsHeader _Header;

		/// <summary>
		/// document that is currently visible
		/// </summary>
		private PDFDocumentTab _VisibleDocument;
		
		/// <summary>
		/// flags for the visible document
		/// </summary>
		private BSIFlags _Flags;
		
		/// <summary>
		/// the selected flag
		/// </summary>
		private BSIFlagItem _MarkedFlag;

		/// <summary>
		/// ignores document tab switches while a flag dialog is open
		/// </summary>
		private bool _NoFlagUpdate = false;

		#endregion



	}
}
