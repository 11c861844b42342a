/*
 * Shows a scrolling, owner-drawn list of session record items (chat, markup, document and attendee
 * entries), each numbered in a left gutter. Items are appended through AddChat. Added one at a
 * time, only the new item is measured and stacked under the existing content. Added in a batch
 * between BeginAddChat and EndAddChat, layout waits until the end. LayoutItems stacks every
 * visible item into rectangles in content coordinates and totals mContentHeight, which the scroll
 * bar, EnsureVisible, hit-testing and OnPaint all read, shifting by the scroll value. The Show*
 * flags decide which item types take part in layout, painting, hit-testing and keyboard
 * navigation, and the markup progress calls hop to the UI thread with BeginInvoke before touching
 * an item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Text;

using Mirilix.Framework;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.Collaboration;
using DradeZa;
using Mirilix.Windows.Tabs.Studio.Sessions;

namespace Mirilix.Windows.Tabs.Studio
{
    using Redline = Mirilix.Framework.Redline;
    using ProgessStateEnum = Mirilix.Studio.Client.ProgessStateEnum;
    public class RecordControl : UserControl
    {
        /// <summary>
        /// Horizontal space kept at the left of each item for its image; the paint code
        /// right-aligns the image inside this offset and starts the label after it.
        /// </summary>
        public static readonly int ICON_OFFSET = FormsUtil.ScaleUIHiRes(22);
        /// <summary>
        /// Indent of an item's continuation lines, measured from the item's left edge.
        /// </summary>
        internal static readonly int ITEM_PADDING = FormsUtil.ScaleUIHiRes(16);
        /// <summary>
        /// Vertical gap placed above the first item and below every visible item when stacking.
        /// </summary>
        internal static readonly int ITEM_SPACE = FormsUtil.ScaleUIHiRes(4);
        // Lines after an item's first start at the padding (see the paint code), so wrapping
        // narrows them by it.
        internal static readonly int MAX_LINES = ITEM_PADDING;

        #region Private Fields

        /// <summary>
        /// Shared by every instance and created once, from the Font of the first control that reads
        /// SmallFont; used for the row numbers and for sizing their gutter.
        /// </summary>
        static Font sSmallFont;

        /// <summary>
        /// The larger of the standard text height and the scaled image height, so a one-line row
        /// always fits its icon.
        /// </summary>
        private int mLineHeight;
        /// <summary>
        /// Measured height of a line of text in the control font; the paint code uses it as the
        /// step from the first line down to the continuation lines.
        /// </summary>
        private int mTextHeight;
        /// <summary>
        /// Total height of all visible items plus their gaps, in content coordinates; it becomes
        /// the scroll bar Maximum.
        /// </summary>
        private int mContentHeight;

        private Font mBoldFont;

        /// <summary>
        /// Every item in insertion order, hidden ones included; each item's Index equals its
        /// position. Appends, and the copies made for iteration, take a lock on this list.
        /// </summary>
        private List<ARecordItem> mItems;
        /// <summary>
        /// Selected item, highlighted when painted; cleared whenever a filter changes, because it
        /// may no longer be shown.
        /// </summary>
        private ARecordItem mActive;

        private Timer mResizeTimer;
        /// <summary>
        /// True between BeginAddChat and EndAddChat; while set, AddChat only appends and leaves
        /// layout to EndAddChat.
        /// </summary>
        private bool mAdding;

        /// <summary>
        /// Width of the left number gutter. It only grows, to fit the widest item count seen, and
        /// Clear resets it to zero.
        /// </summary>
        private int mNumberWidth;

        private bool mShowChat;
        private bool mShowMarkup;
        private bool mShowDocument;
        private bool mShowAttendee;

        /// <summary>
        /// Last mouse position from OnMouseMove, needed because the hover event carries no
        /// coordinates.
        /// </summary>
        private Point mMouseLocation;

        private ToolTip mToolTip;
        /// <summary>
        /// Item whose tooltip is showing; once the mouse moves onto a different item, or off every
        /// item, the tooltip is hidden.
        /// </summary>
        private ARecordItem mToolTipItem;

        private ContextMenuStrip mContextMenu;

        private IContainer components;
        private VScrollBar vScrollBar;
        #endregion

        #region Public Properties
        /// <summary>
        /// Toggles chat items. A change relays out all items and keeps the view pinned to the end
        /// if it was there before.
        /// </summary>
        public bool ShowChat
        {
            get
            {
                return mShowChat;
            }

            set
            {
                if (value != mShowChat)
                {
                    mShowChat = value;
                    // Cleared because the active item may be one of the items now hidden.
                    mActive = null;

                    // Read before LayoutItems, which changes mContentHeight, so the check reflects
                    // the scroll position the user was actually at.
                    bool lAtBottom = AtBottom;
                    LayoutItems();

                    if (lAtBottom)
                    {
                        ForceBottomVisible();
                    }

                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Toggles markup items, with the same relayout and bottom-pinning steps as ShowChat.
        /// </summary>
        public bool ShowMarkup
        {
            get
            {
                return mShowMarkup;
            }

            set
            {
                if (value != mShowMarkup)
                {
                    mShowMarkup = value;
                    mActive = null;

                    bool lAtBottom = AtBottom;
                    LayoutItems();

                    if (lAtBottom)
                    {
                        ForceBottomVisible();
                    }

                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Toggles document items, with the same relayout and bottom-pinning steps as ShowChat.
        /// </summary>
        public bool ShowDocument
        {
            get
            {
                return mShowDocument;
            }

            set
            {
                if (value != mShowDocument)
                {
                    mShowDocument = value;
                    mActive = null;

                    bool lAtBottom = AtBottom;
                    LayoutItems();

                    if (lAtBottom)
                    {
                        ForceBottomVisible();
                    }

                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Toggles attendee items, with the same relayout and bottom-pinning steps as ShowChat. The
        /// constructor leaves this flag false, so attendee items start hidden.
        /// </summary>
        public bool ShowAttendee
        {
            get
            {
                return mShowAttendee;
            }

            set
            {
                if (value != mShowAttendee)
                {
                    mShowAttendee = value;
                    mActive = null;

                    bool lAtBottom = AtBottom;
                    LayoutItems();

                    if (lAtBottom)
                    {
                        ForceBottomVisible();
                    }

                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Three quarters of the control font's size, created lazily and cached in the static
        /// field.
        /// </summary>
        private Font SmallFont
        {
            get
            {
                if (sSmallFont == null)
                    sSmallFont = new Font(Font.FontFamily, Font.Size * 0.75f);
                return sSmallFont;
            }
        }

        /// <summary>
        /// True when all content fits in the view, or when the scroll value is within 16 pixels of
        /// its lowest position. Example: content 1000 and view height 300 give a threshold of 684,
        /// so a value of 684 counts as at the bottom.
        /// </summary>
        public bool AtBottom
        {
            get
            {
                var lBounds = ItemBounds;
                return mContentHeight <= lBounds.Height || vScrollBar.Value >= (mContentHeight - lBounds.Height - 16);
            }
        }

        /// <summary>
        /// The setter repaints only when the item changes, but it calls Activate whenever a
        /// non-null item is assigned, so clicking the already active item activates it again.
        /// </summary>
        public ARecordItem Active
        {
            get
            {
                return mActive;
            }

            set
            {
                if (mActive != value)
                {
                    mActive = value;
                    Invalidate();
                }

                if (mActive != null)
                {
                    mActive.Activate();
                }
            }
        }

        internal int LineHeight
        {
            get
            {
                return mLineHeight;
            }
        }

        /// <summary>
        /// Height of a one-line item: the line height with a text border above and below.
        /// </summary>
        internal int RowHeight
        {
            get
            {
                return mLineHeight + 2 * DrawingUtil.TEXT_BORDER;
            }
        }

        internal int TextHeight
        {
            get
            {
                return mTextHeight;
            }
        }

        internal Font BoldFont
        {
            get
            {
                return mBoldFont;
            }
        }

        /// <summary>
        /// Area available to items: starts right of the number gutter and leaves out the scroll bar
        /// plus one pixel, over the full control height. Example: Width 400, scroll bar 17 and
        /// gutter 20 give a width of 362.
        /// </summary>
        internal Rectangle ItemBounds
        {
            get
            {
                return new Rectangle(mNumberWidth, 0, Width - vScrollBar.Width - mNumberWidth - 1, Height);
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Sets up fonts, measurements, the resize timer, the tooltip and the copy context menu,
        /// then subscribes to colour updates, which Dispose undoes.
        /// </summary>
        public RecordControl() : base()
        {
            InitializeComponent();

            // OnPaint clears and fills the whole client area itself, so the control skips its own
            // background erase.
            SetStyle(ControlStyles.Opaque, true);

            mBoldFont = new Font(Font, FontStyle.Bold);
            mLineHeight = Math.Max(DrawingUtil.GetStandardTextHeight(Font), FormsUtil.ImageScalingSize.Height);
            mTextHeight = DrawingUtil.MeasureText(Font, "Test", 100).Height;
            mContentHeight = 0;
            mNumberWidth = 0;

            mItems = new List<ARecordItem>();
            mActive = null;

            // Long lists are laid out again only once resizing has paused for a second.
            mResizeTimer = new Timer();
            mResizeTimer.Interval = 1000;
            mResizeTimer.Tick += ResizeTimer_Tick;
            mAdding = false;

            vScrollBar.Scroll += VScrollBar_Scroll;

            // Attendee items are left out of the list by default because mShowAttendee is never
            // set here.
            mShowChat = true;
            mShowMarkup = true;
            mShowDocument = true;

            mMouseLocation = Point.Empty;

            mToolTip = new ToolTip();
            mToolTip.ReshowDelay = 500;
            mToolTip.AutomaticDelay = 500;
            mToolTipItem = null;

            mContextMenu = FormsUtil.BuildContextMenu();
            // The copy entry acts on the item stored in the menu's Tag by the right-click handler.
            mContextMenu.Items.Add(Properties.Resources.StrCopy, (Image)Properties.Resources.copy, CopyMenuItem_Click);

            ColorUtil.UpdateContextMenu((ToolStripDropDownMenu)mContextMenu);

            // Keeps the context menu colours in step with theme changes; Dispose removes this
            // handler.
            if (Redline.Core != null)
                Redline.Core.OnColorUpdate += UpdateContextMenuColors;
        }
        #endregion

        #region Public Methods
        private void UpdateContextMenuColors()
        {
            ColorUtil.UpdateContextMenu((ToolStripDropDownMenu)mContextMenu);
        }

        /// <summary>
        /// Linear scan from the newest item back to the oldest, hidden items included.
        /// </summary>
        public bool Contains(int pChatID)
        {
            for (int i = mItems.Count - 1; i >= 0; i -= 1)
            {
                if (mItems[i].ChatID == pChatID) return true;
            }

            return false;
        }

        /// <summary>
        /// Resetting the gutter width lets it shrink again. The following layout leaves
        /// mContentHeight at just ITEM_SPACE and pulls the scroll value back to zero.
        /// </summary>
        public void Clear()
        {
            mItems.Clear();

            mNumberWidth = 0;
            LayoutItems();
            UpdateScrollBar();

            this.Invalidate();
        }

        // Indicates whether an item should currently be visible.
        private bool IsItemVisible(ARecordItem lItem)
        {
            // Items of any type other than these four are never visible, whatever the flags.
            if (mShowChat && lItem is RecordItemChat)
                return true;

            if (mShowMarkup && lItem is RecordItemMarkups)
                return true;

            if (mShowDocument && lItem is RecordItemDocument)
                return true;

            if (mShowAttendee && lItem is RecordItemAttendee)
                return true;

            return false;
        }

        /// <summary>
        /// When called from another thread, it reposts itself to the UI thread with BeginInvoke and
        /// returns at once.
        /// </summary>
        public void MarkupProgressBegin(int pMarkupID)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new HandlerInt(MarkupProgressBegin), new object[] { pMarkupID });
                return;
            }

            var lItemMarkup = FindMarkupItem(pMarkupID);
            if (lItemMarkup != null)
            {
                // If there is more than one chat item for this compress it with "..."
                lItemMarkup.ProgressBegin(lItemMarkup.MarkupIDs.Length != 1);

                // Refresh repaints at once rather than waiting for the message loop, so progress
                // shows right away; items filtered out skip the repaint.
                if (IsItemVisible(lItemMarkup))
                {
                    this.Refresh();
                }
            }
        }

        public void MarkupProgress(int pMarkupID, float pProgress)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new HandlerIntFloat(MarkupProgress), new object[] { pMarkupID, pProgress });
                return;
            }

            var lItemMarkup = FindMarkupItem(pMarkupID);
            if (lItemMarkup != null)
            {
                // Force start
                if (lItemMarkup.ProgressState == ProgessStateEnum.None)
                {
                    // Starts the progress first if no begin call came, so the item leaves the None
                    // state before the value is applied.
                    MarkupProgressBegin(pMarkupID);
                }

                // Don't show progress if we've combined chat items
                if (lItemMarkup.MarkupIDs.Length == 1)
                {
                    lItemMarkup.Progress(pProgress);

                    if (IsItemVisible(lItemMarkup))
                    {
                        Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Ends progress on the first markup item holding the ID and repaints it if shown; calls
        /// from another thread are reposted with BeginInvoke.
        /// </summary>
        public void MarkupProgressEnd(int pMarkupID)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new HandlerInt(MarkupProgressEnd), new object[] { pMarkupID });
                return;
            }

            var lItemMarkup = FindMarkupItem(pMarkupID);
            if (lItemMarkup != null)
            {
                lItemMarkup.ProgressEnd();

                if (IsItemVisible(lItemMarkup))
                {
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Iterates a copy taken under the lock, so an item appended from another thread cannot
        /// break the loop. Returns the first markup item whose ID list includes the ID, or null
        /// when none does.
        /// </summary>
        private RecordItemMarkups FindMarkupItem(int pMarkupID)
        {
            List<ARecordItem> lList;

            lock (mItems)
            {
                lList = mItems.ToList();
            }

            foreach (ARecordItem lItem in lList)
            {
                var lItemMarkup = lItem as RecordItemMarkups;

                if (lItemMarkup != null && lItemMarkup.MarkupIDs != null && lItemMarkup.MarkupIDs.Contains(pMarkupID))
                {
                    return lItemMarkup;
                }
            }

            return null;
        }

        /// <summary>
        /// Starts a batch. AddChat then skips layout until EndAddChat.
        /// </summary>
        public void BeginAddChat()
        {
            mAdding = true;
        }

        /// <summary>
        /// Builds the item for the chat type; any type not listed becomes a chat item. Outside a
        /// batch, it either relays everything or places only the new item.
        /// </summary>
        public void AddChat(ISession pSession, CCommands.ChatTypeEnum pChatType, DateTime pTimeStamp, int pUserID, int pChatID, string pMessage, string pDocumentID, string pPagePosition, string p3DPosition, int[] pMarkupIDs)
        {
            ARecordItem lItem = null;

            switch (pChatType)
            {
                case CCommands.ChatTypeEnum.Markup:
                    lItem = new RecordItemMarkups(pSession, pTimeStamp, pUserID, pChatID, pMessage, pDocumentID, pPagePosition, p3DPosition, pMarkupIDs);
                    break;
                case CCommands.ChatTypeEnum.Document:
                    lItem = new RecordItemDocument(pSession, pTimeStamp, pUserID, pChatID, pMessage, pDocumentID, pPagePosition, p3DPosition);
                    break;
                case CCommands.ChatTypeEnum.Attendee:
                    lItem = new RecordItemAttendee(pSession, pTimeStamp, pUserID, pChatID, pMessage);
                    break;
                case CCommands.ChatTypeEnum.Chat:
                default:
                    lItem = new RecordItemChat(pSession, pTimeStamp, pUserID, pChatID, pMessage, pDocumentID, pPagePosition, p3DPosition);
                    break;
            }

            // Set before the add, so it equals the item's position; the gutter shows Index + 1.
            lItem.Index = mItems.Count;

            lock (mItems)
            {
                mItems.Add(lItem);
            }

            // Inside a batch nothing is measured or scrolled here.
            if (!mAdding)
            {
                bool lAtBottom = AtBottom;

                // A wider gutter narrows ItemBounds, so every item must be relaid. Example: adding
                // the 10th item measures "10", which is wider than "9".
                if (UpdateNumberWidth())
                {
                    LayoutItems();

                    if (lAtBottom)
                    {
                        ForceBottomVisible();
                    }
                }
                else if (IsItemVisible(lItem))
                {
                    // Only the new item is placed, at the current content bottom; the existing
                    // layout is still valid because the bounds did not change.
                    var lBounds = ItemBounds;

                    lItem.CalculateLabel(this, lBounds, mContentHeight);
                    mContentHeight += lItem.Rectangle.Height;

                    mContentHeight += RecordControl.ITEM_SPACE;
                    UpdateScrollBar();

                    // Follows new items only when the user was already at the bottom, so reading
                    // further up is not interrupted.
                    if (lAtBottom)
                    {
                        EnsureVisible(lItem);
                    }

                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Measures the current item count in the small font and widens the gutter only when the
        /// text is wider; returns whether it grew.
        /// </summary>
        private bool UpdateNumberWidth()
        {
            var lAvailable = System.Windows.Forms.TextRenderer.MeasureText(mItems.Count.ToString(), SmallFont);

            if (lAvailable.Width > mNumberWidth)
            {
                mNumberWidth = lAvailable.Width;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Ends a batch with one full layout and always scrolls to the end, wherever the view was
        /// before.
        /// </summary>
        public void EndAddChat()
        {
            mAdding = false;
            UpdateNumberWidth();
            LayoutItems();

            ForceBottomVisible();
            Invalidate();
        }

        /// <summary>
        /// Scrolls so the last visible item is in view. When called from another thread, it reposts
        /// itself through Revu.Application.
        /// </summary>
        public void ForceBottomVisible()
        {
            if (DesignMode)
                return;

            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.BeginInvoke(new Handler(ForceBottomVisible));
                return;
            }

            if (mItems.Count > 0)
            {
                int i = mItems.Count - 1;
                var lFrom = mItems[i];
                ARecordItem lNext;

                // Search downwards for an item we can use.
                while (lFrom != null && !IsItemVisible(lFrom))
                {
                    i--;
                    lNext = i >= 0 ? mItems[i] : null;
                    lFrom = lNext;
                }

                if (lFrom != null)
                {
                    EnsureVisible(lFrom);
                    Invalidate();
                }
            }
        }
        #endregion

        #region Interaction Events (Mouse, keyboard)
        // Indicates the user has clicked on something.
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // Any tooltip is dismissed on click.
            if (mToolTip.Active)
            {
                mToolTip.SetToolTip(this, null);
                mToolTip.Active = false;
                mToolTipItem = null;
            }

            if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
            {
                ARecordItem lItemHit = null;
                // Item rectangles are in content coordinates, so they are shifted by the negative
                // scroll value to compare with the click point.
                int lScroll = -vScrollBar.Value;

                foreach (ARecordItem lItem in mItems)
                {
                    if (IsItemVisible(lItem))
                    {
                        var lRct = lItem.Rectangle;
                        lRct.Offset(0, lScroll);

                        if (lRct.Contains(e.Location))
                        {
                            lItemHit = lItem;
                            break;
                        }
                    }
                }
                // A click on empty space assigns null, which clears the selection.
                Active = lItemHit;

                if (lItemHit != null && e.Button == MouseButtons.Right)
                {
                    // The copy handler reads the target item back from the Tag.
                    mContextMenu.Tag = lItemHit;
                    mContextMenu.Show(this, e.Location);
                }
            }
        }

        // Since we keep moving the mouse around, no tooltips could be shown.
        // We must manually create one when the users remains hovering over an item.
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            mMouseLocation = e.Location;

            // Only runs while a tooltip is shown; it hides the tooltip once the item under the
            // mouse is no longer the tooltip's item.
            if (mToolTip.Active)
            {
                ARecordItem lItemHit = null;
                int lScroll = -vScrollBar.Value;

                foreach (ARecordItem lItem in mItems)
                {
                    if (IsItemVisible(lItem))
                    {
                        var lRct = lItem.Rectangle;
                        lRct.Offset(0, lScroll);

                        if (lRct.Contains(mMouseLocation))
                        {
                            lItemHit = lItem;
                            break;
                        }
                    }
                }

                if (lItemHit != mToolTipItem)
                {
                    mToolTip.Hide(this);
                    mToolTip.SetToolTip(this, null);
                    mToolTip.Active = false;
                    mToolTipItem = null;
                }
            }
        }

        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);

            try
            {
                // Works on a copy of the list taken under the lock, and shows the tooltip of the
                // first visible item under the last mouse position that has non-empty tooltip
                // text.
                var lScroll = -vScrollBar.Value;
                List<ARecordItem> lList;
                lock (mItems)
                {
                    lList = mItems.ToList();
                }

                foreach (ARecordItem lItem in lList)
                {
                    if (IsItemVisible(lItem))
                    {
                        var lRct = lItem.Rectangle;
                        lRct.Offset(0, lScroll);

                        if (lRct.Contains(mMouseLocation))
                        {
                            string lTip = lItem.ToolTip;

                            if (!string.IsNullOrEmpty(lTip))
                            {
                                var lvScroll = vScrollBar.Visible ? vScrollBar.Width : 0;
                                // Anchors the tooltip at the right edge of the item area, beside
                                // the scroll bar when one is visible, level with the item's top.
                                var lPoint = new Point(this.Width - lvScroll, lRct.Top);
                                var lWorkingBounds = Screen.GetWorkingArea(this);
                                var lScreenPos = this.PointToScreen(lPoint);

                                var lSize = DrawingUtil.MeasureText(this.Font, lTip);
                                // If the tooltip would run past the right of the screen's working
                                // area, it is moved left by the control width plus the text width
                                // and 16 pixels, adding the scroll bar width back.
                                if (lScreenPos.X + lSize.Width > lWorkingBounds.Right)
                                {
                                    lPoint = new Point(lPoint.X - this.Width - lSize.Width - 16 + lvScroll, lPoint.Y);
                                }

                                mToolTip.Active = true;
                                mToolTip.Show(lTip, this, lPoint);
                                mToolTipItem = lItem;
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                // In a finally block so it runs even if showing the tooltip throws.
                FormsUtil.ResetMouseHover(this.Handle);
            }
        }

        // User has turned the mouse wheel; scroll the control.
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            if (this.ClientRectangle.Contains(e.Location))
            {
                // One wheel notch is 120, so a delta of -240 scrolls down by 2 notches.
                float lDelta = Math.Abs(e.Delta / 120f);

                if (e.Delta > 0)
                    ScrollUp(lDelta);
                else
                    ScrollDown(lDelta);
            }
            else
            {
                // A wheel event outside the client area goes to the shared input manager instead
                // of scrolling.
                Redline.Core.InputManager.MouseWheel(this, e);
            }
        }

        /// <summary>
        /// Converts the event position from the sender's coordinates into this control's, ignores
        /// it when that point falls outside the client area, and otherwise scrolls. A sender that
        /// is not a Control passes the event through unchanged.
        /// </summary>
        public void DoMouseWheel(object sender, MouseEventArgs e)
        {
            var lControl = sender as Control;
            if (lControl != null)
            {
                var lPoint = lControl.PointToScreen(e.Location);
                var lLocal = this.PointToClient(lPoint);

                if (!this.ClientRectangle.Contains(lLocal))
                {
                    return;
                }

                e = new MouseEventArgs(e.Button, e.Clicks, lLocal.X, lLocal.Y, e.Delta);
            }

            this.OnMouseWheel(e);
        }

        /// <summary>
        /// Moves up by the jump for the given notch count, clamped to Minimum.
        /// </summary>
        internal void ScrollUp(float pDelta)
        {
            var lOldValue = vScrollBar.Value;
            var lNewValue = vScrollBar.Value - FormsUtil.GetScrollJump(vScrollBar, pDelta);

            if (lNewValue < vScrollBar.Minimum)
            {
                lNewValue = vScrollBar.Minimum;
            }

            if (lOldValue != lNewValue)
            {
                var lScrollArgs = new ScrollEventArgs(ScrollEventType.SmallDecrement, lOldValue, lNewValue);

                // Setting Value in code does not raise the Scroll event, so the handler is called
                // directly to repaint.
                VScrollBar_Scroll(vScrollBar, lScrollArgs);
                vScrollBar.Value = lScrollArgs.NewValue;
            }
        }

        internal void ScrollDown(float pDelta)
        {
            var lOldValue = vScrollBar.Value;
            var lNewValue = vScrollBar.Value + FormsUtil.GetScrollJump(vScrollBar, pDelta);
            // Treats Maximum minus the view height as the lowest scroll position. Example: content
            // 1000 and view 300 give 700.
            var lMaxValue = vScrollBar.Maximum - vScrollBar.LargeChange;

            if (lNewValue > lMaxValue)
            {
                lNewValue = lMaxValue;
            }

            // When the content is shorter than the view, lMaxValue is negative and the range check
            // stops any scroll.
            if (lOldValue != lNewValue && lNewValue >= vScrollBar.Minimum && lNewValue <= vScrollBar.Maximum)
            {
                var lScrollArgs = new ScrollEventArgs(ScrollEventType.SmallIncrement, lOldValue, lNewValue);

                VScrollBar_Scroll(vScrollBar, lScrollArgs);
                vScrollBar.Value = lScrollArgs.NewValue;
            }
        }

        /// <summary>
        /// Treating every key as an input key keeps arrows and Escape from being taken for dialog
        /// navigation, so they reach OnKeyDown.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            return true;
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Up:
                    if (Active != null)
                    {
                        // Moves the selection to the nearest visible item above, skipping hidden
                        // ones; nothing happens at the first item or when no item is active.
                        for (int i = mItems.IndexOf(Active); i > 0; i -= 1)
                        {
                            ARecordItem lNext = mItems[i - 1];
                            if (IsItemVisible(lNext))
                            {
                                Active = lNext;
                                EnsureVisible(Active);
                                Invalidate();
                                break;
                            }
                        }
                    }
                    break;
                case Keys.Down:
                    if (Active != null)
                    {
                        // Moves the selection to the nearest visible item below, skipping hidden
                        // ones; nothing happens at the last item.
                        for (int i = mItems.IndexOf(Active); i < mItems.Count - 1; i += 1)
                        {
                            ARecordItem lNext = mItems[i + 1];
                            if (IsItemVisible(lNext))
                            {
                                Active = mItems[i + 1];
                                EnsureVisible(Active);
                                Invalidate();
                                break;
                            }
                        }
                    }
                    break;
                case Keys.Escape:
                    Active = null;
                    break;
                default:
                    // Keys this control does not handle go to the shared input manager.
                    Redline.Core.InputManager.KeyDown(e);
                    break;
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            Redline.Core.InputManager.KeyUp(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            Redline.Core.InputManager.KeyPress(e);
        }
        #endregion Interaction Events

        #region Helpers
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // OnResize may run before the constructor has assigned the timer and the list.
            if (mResizeTimer == null || mItems == null)
                return;

            mResizeTimer.Stop();

            // Below 500 items, layout runs on every resize. Otherwise each resize restarts the
            // timer, so layout happens only after a second with no resize.
            if (mItems.Count < 500)
            {
                bool lAtBottom = AtBottom;
                LayoutItems();

                if (lAtBottom)
                    ForceBottomVisible();
                else if (Active != null)
                    EnsureVisible(Active);
            }
            else
            {
                mResizeTimer.Start();
            }

            // Repaints even when layout is deferred, drawing the old layout in the new size.
            Invalidate();
        }

        /// <summary>
        /// Runs the deferred layout once, keeping the view at the bottom or on the active item, as
        /// the immediate path does.
        /// </summary>
        private void ResizeTimer_Tick(object sender, EventArgs e)
        {
            mResizeTimer.Stop();

            bool lAtBottom = AtBottom;
            LayoutItems();

            if (lAtBottom)
                ForceBottomVisible();
            else if (Active != null)
                EnsureVisible(Active);

            Invalidate();
        }

        /// <summary>
        /// Every scroll just repaints, since painting reads the scroll value directly.
        /// </summary>
        private void VScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// Stacks visible items top to bottom, giving each one the current bounds and its top y.
        /// Example: heights 20 and 40 with a gap of 4 give tops 4 and 28 and a content height of
        /// 72.
        /// </summary>
        private void LayoutItems()
        {
            var lBounds = ItemBounds;
            mContentHeight = RecordControl.ITEM_SPACE;

            List<ARecordItem> lList;
            lock (mItems)
            {
                lList = mItems.ToList();
            }

            foreach (ARecordItem lItem in lList)
            {
                if (IsItemVisible(lItem))
                {
                    lItem.CalculateLabel(this, lBounds, mContentHeight);
                    mContentHeight += lItem.Rectangle.Height;
                    mContentHeight += RecordControl.ITEM_SPACE;
                }
            }

            UpdateScrollBar();
        }

        private void UpdateScrollBar()
        {
            if (Revu.Application != null && Revu.Application.InvokeRequired)
            {
                Revu.Application.BeginInvoke(new Handler(UpdateScrollBar));
                return;
            }

            var lBounds = ItemBounds;

            vScrollBar.SmallChange = mLineHeight + RecordControl.ITEM_SPACE;
            // LargeChange equal to the view height makes the thumb match the visible share of the
            // content.
            vScrollBar.LargeChange = lBounds.Height;

            vScrollBar.Minimum = 0;
            vScrollBar.Maximum = mContentHeight;
            // The bar is enabled only when the content is taller than the view.
            vScrollBar.Enabled = mContentHeight > lBounds.Height;

            // Pulls the value back into range after the content shrinks, so the view never scrolls
            // past the end.
            if (mContentHeight < lBounds.Height)
            {
                vScrollBar.Value = 0;
            }
            else if (vScrollBar.Value > (mContentHeight - lBounds.Height))
            {
                vScrollBar.Value = (mContentHeight - lBounds.Height);
            }
        }

        /// <summary>
        /// Scrolls by the least amount needed. An item above the view, or one taller than the view,
        /// is aligned to the top; an item below the view has its bottom plus ITEM_SPACE placed at
        /// the view bottom. Example: bottom 900, view 300 and gap 4 give a value of 604.
        /// </summary>
        private void EnsureVisible(ARecordItem pItem)
        {
            var lBounds = ItemBounds;
            var lRct = pItem.Rectangle;
            lRct.Offset(0, -vScrollBar.Value);

            if (!lBounds.Contains(lRct))
            {
                if (lRct.Top < 0)
                {
                    int lScroll = pItem.Rectangle.Top;

                    if (lScroll < vScrollBar.Minimum)
                    {
                        lScroll = vScrollBar.Minimum;
                    }

                    vScrollBar.Value = lScroll;
                }
                else if (lRct.Bottom > lBounds.Height)
                {
                    int lScroll = pItem.Rectangle.Bottom + RecordControl.ITEM_SPACE - lBounds.Height;

                    if (lScroll > vScrollBar.Maximum)
                    {
                        lScroll = vScrollBar.Maximum;
                    }

                    vScrollBar.Value = lScroll;
                }
            }
        }
        #endregion

        #region Drawing
        protected override void OnPaint(PaintEventArgs e)
        {
            // Paint the background.
            e.Graphics.Clear(BackColor);
            // Fills the number gutter down the left side before the items are drawn.
            e.Graphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushGradientEnd, 0, 0, mNumberWidth, Height);

            var lBounds = ItemBounds;
            var lScroll = -vScrollBar.Value;

            List<ARecordItem> lList;

            lock (mItems)
            {
                lList = mItems.ToList();
            }

            foreach (ARecordItem lItem in lList)
            {
                if (IsItemVisible(lItem))
                {
                    var lRect = lItem.Rectangle;
                    lRect.Offset(0, lScroll);
                    // Text area of the item, starting after the icon space.
                    Rectangle lRect2 = new Rectangle(lRect.X + ICON_OFFSET, lRect.Y, lRect.Width - ICON_OFFSET, lRect.Height);

                    // Items outside the view are skipped.
                    if (lRect.IntersectsWith(lBounds))
                    {
                        // Make sure the item has at least one drawing line, or exclude.
                        var lItemLines = lItem.Lines;

                        if (lItemLines.Length > 0)
                        {
                            // Paint the number.
                            DrawingUtil.DrawText(e.Graphics, SmallFont, (lItem.Index + 1).ToString(), new Rectangle(0, lRect.Y, mNumberWidth, mLineHeight), ColorUtil.BB_COLOR_TABLE.ForeColor, false, false, true);

                            // Paint the background.
                            var lColorBack = lItem.GrayedOut ? SystemColors.GrayText : SystemColors.ControlText;
                            var lItemActive = Active;

                            var lColorFore = (lItem == lItemActive) ? Color.White : lColorBack;
                            var lColorFore_Label = (lItem == lItemActive) ? Color.White : Color.FromArgb(100, 100, 100);

                            if (lItem.ProgressState == ProgessStateEnum.Progress)
                            {
                                // ProgressValue is treated as a fraction of the item width.
                                // Example: 0.25 on a 200-pixel item fills 50 pixels. This bar
                                // replaces the selection highlight while progress runs.
                                int lProgress = (int)(lItem.ProgressValue * lRect.Width);
                                Rectangle lRect_Progress = new Rectangle(lRect.X, lRect.Y, lProgress, lRect.Height);

                                SolidBrush lBrush = new SolidBrush(Color.FromArgb(112, 185, 38));
                                e.Graphics.FillRectangle(lBrush, lRect_Progress);
                                lBrush.Dispose();
                            }
                            else if (lItem == lItemActive)
                            {
                                e.Graphics.FillRectangle(SystemBrushes.Highlight, lRect);
                            }

                            // Paint the image.
                            Image lImage = lItem.Image;

                            if (lImage != null)
                            {
                                Size lSize = FormsUtil.ImageScalingSize;
                                int lImageWidth = lSize.Width;
                                int lImageHeight = lSize.Height;

                                e.Graphics.DrawImage(lImage, new Rectangle(lRect2.X - lImageWidth, lRect2.Y, lImageWidth, lImageHeight));
                            }

                            // Paint the label.
                            string lLabel = lItem.Label;

                            if (!string.IsNullOrEmpty(lLabel))
                            {
                                // The colon is added only when drawing; the item's Label stays
                                // unchanged.
                                lLabel += ":";
                                DrawingUtil.DrawText(e.Graphics, mBoldFont, lLabel, lRect2, lColorFore_Label, false, false);
                            }

                            // Paint the first lines.
                            string lLine = lItemLines[0];

                            // The first line starts right after the label.
                            lRect2.Offset(lItem.LabelWidth, 0);
                            DrawingUtil.DrawText(e.Graphics, Font, lLine, lRect2, lColorFore, false, false);

                            // Paint the remaining lines.
                            StringBuilder lSB = new StringBuilder();

                            for (int i = 1; i < lItemLines.Length; i += 1)
                            {
                                lLine = lItemLines[i];
                                lSB.Append(lLine);

                                if (i < (lItemLines.Length - 1))
                                {
                                    // Continuation lines are joined with '\r' and drawn as one
                                    // block.
                                    lSB.Append('\r');
                                }
                            }

                            if (lSB.Length > 0)
                            {
                                // Moves the text back by the label width and the icon offset, then
                                // right by the padding, so continuation lines start at
                                // ITEM_PADDING from the item's left edge, one text height below
                                // the first line.
                                lRect2.Offset(-lItem.LabelWidth + RecordControl.ITEM_PADDING - ICON_OFFSET, mTextHeight);
                                DrawingUtil.DrawText(e.Graphics, Font, lSB.ToString(), lRect2, lColorFore, false, true);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Iterator over the live list, run lazily; the Show flags are checked at the time each
        /// item is enumerated, not when this is called.
        /// </summary>
        public IEnumerable<ARecordItem> GetItems(bool pIncludeFiltered)
        {
            foreach (ARecordItem lItem in mItems)
            {
                if (pIncludeFiltered || IsItemVisible(lItem))
                {
                    yield return lItem;
                }
            }
        }

        /// <summary>
        /// Copies the message of the item that was right-clicked to open the menu.
        /// </summary>
        private void CopyMenuItem_Click(object sender, EventArgs e)
        {
            var lItem = mContextMenu.Tag as ARecordItem;
            if (lItem != null)
            {
                Clipboard.SetText(lItem.Message);
            }
        }

        /// <summary>
        /// Unsubscribes from colour updates so the shared core keeps no reference to a disposed
        /// control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && Redline.Core != null)
            {
                Redline.Core.OnColorUpdate -= UpdateContextMenuColors;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the scroll bar and applies its placement and the control's settings from the
        /// resources, with double buffering on.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecordControl));
            this.vScrollBar = new System.Windows.Forms.VScrollBar();
            this.SuspendLayout();
            // 
            // vScrollBar
            // 
            resources.ApplyResources(this.vScrollBar, "vScrollBar");
            this.vScrollBar.Name = "vScrollBar";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.vScrollBar);
            this.DoubleBuffered = true;
            this.Name = "HistoryControl";
            this.ResumeLayout(false);

        }
    }
}
