using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Properties;

namespace Mirilix.Windows.Tabs.Measurement
{
    /// <summary>
    /// Represents a table containing information about Length, Area, Perimeter, Diameter, Angle, Radius, Volume, and Count.
    /// It has Current and Total information.
    /// </summary>
    public class MeasureTable : UserControl
    {
        private readonly int mItemHeight;
        private List<MeasureTableItem> mItems;
        private MeasureTableItem mLength;
        private MeasureTableItem mArea;
        private MeasureTableItem mPerimeter;
        private MeasureTableItem mDiameter;
        private MeasureTableItem mAngle;
        private MeasureTableItem mRadius;
        private MeasureTableItem mVolume;
        private MeasureTableItem mCount;
        private int mNameRightOffset;
        private int mCurrentLeftOffset;
        private ContextMenuStrip mMenu;
        private ToolStripMenuItem mCopyMenuItem;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// CTOR
        /// </summary>
        public MeasureTable()
        {
            InitializeComponent();

            // Flicker-free.
            DoubleBuffered = true;

            // Adaptively calculate the minimum height of each item according to screen DPI.
            Size pDpi = FormsUtil.ScreenDPI;
            // Row height scales the font size (points) by the horizontal DPI over 72 and pads it;
            // e.g. at 96 DPI with a 9pt font, 96/72*(9.9+2)=15.87, so rows are 16 px high.
            mItemHeight = (int)Math.Ceiling((pDpi.Width / 72f * (Font.Size * 1.1f + 2f)));

            // Create table items.
            mItems = new List<MeasureTableItem>();
            // Items are painted and hit-tested in list order, so the order of these Add calls is
            // the on-screen row order.
            mLength = new MeasureTableItem(Windows.Properties.Resources.StrLength);
            mArea = new MeasureTableItem(Windows.Properties.Resources.StrArea);
            mPerimeter = new MeasureTableItem(Windows.Properties.Resources.StrPerimeter);
            mDiameter = new MeasureTableItem(Windows.Properties.Resources.StrDiameter);
            mAngle = new MeasureTableItem(Windows.Properties.Resources.StrAngle);
            mRadius = new MeasureTableItem(Windows.Properties.Resources.StrRadius);
            mVolume = new MeasureTableItem(Windows.Properties.Resources.StrVolume);
            mCount = new MeasureTableItem(Windows.Properties.Resources.StrCount);
            // Row i of this list sits at y=(i+1)*mItemHeight, because row 0 of the table is taken
            // by the Current/Total header.
            mItems.Add(mLength);
            mItems.Add(mArea);
            mItems.Add(mPerimeter);
            mItems.Add(mDiameter);
            mItems.Add(mAngle);
            mItems.Add(mRadius);
            mItems.Add(mVolume);
            mItems.Add(mCount);

            // Initialize offsets.
            mNameRightOffset = 100;
            // Offsets are in pixels; the Current column starts at mCurrentLeftOffset, and the gap
            // after the name column's right edge keeps the two from touching.
            mCurrentLeftOffset = 108;

            // Initialize context menu.
            // Having a context menu is for touch screen users to be able to copy the value.
            mMenu = FormsUtil.BuildContextMenu();
            components.Add(mMenu);

            // Copy
            mCopyMenuItem = new ToolStripMenuItem(Windows.Properties.Resources.StrCopy, Resources.copy);
            // The menu item carries the value to copy in its Tag, which OnMouseDown fills in just
            // before it shows the menu.
            mCopyMenuItem.Click += OnCopyMenuClick;

            // Add to context menu.
            mMenu.Items.Add(mCopyMenuItem);
        }

        /// <summary>
        /// The Length measure-line.
        /// </summary>
        public MeasureTableItem Length
        {
            get { return mLength; }
        }

        /// <summary>
        /// The Area measure-line.
        /// </summary>
        public MeasureTableItem Area
        {
            get { return mArea; }
        }

        /// <summary>
        /// The Perimeter measure-line.
        /// </summary>
        public MeasureTableItem Perimeter
        {
            get { return mPerimeter; }
        }

        /// <summary>
        /// The Diameter measure-line.
        /// </summary>
        public MeasureTableItem Diameter
        {
            get { return mDiameter; }
        }

        /// <summary>
        /// The Angle measure-line.
        /// </summary>
        public MeasureTableItem Angle
        {
            get { return mAngle; }
        }

        /// <summary>
        /// The Radius measure-line.
        /// </summary>
        public MeasureTableItem Radius
        {
            get { return mRadius; }
        }

        /// <summary>
        /// The Volume measure-line.
        /// </summary>
        public MeasureTableItem Volume
        {
            get { return mVolume; }
        }

        /// <summary>
        /// The Count measure-line.
        /// </summary>
        public MeasureTableItem Count
        {
            get { return mCount; }
        }

        internal void ApplyColorSetting()
        {
            // Only the menu foreground is updated here; the table itself paints with the control's
            // own ForeColor.
            mMenu.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
        }

        internal void ClearCurrent()
        {
            // "0" is the empty state: OnMouseDown treats it as nothing to copy and shows no menu
            // for it.
            mLength.Current = "0";
            mArea.Current = "0";
            mPerimeter.Current = "0";
            mDiameter.Current = "0";
            mAngle.Current = "0";
            mRadius.Current = "0";
            mVolume.Current = "0";
            mCount.Current = "0";
            // The values live only in the items, so a repaint is needed to show the reset.
            Invalidate();
        }

        internal void ClearTotal()
        {
            // Same reset as ClearCurrent, for the Total column.
            mLength.Total = "0";
            mArea.Total = "0";
            mPerimeter.Total = "0";
            mDiameter.Total = "0";
            mAngle.Total = "0";
            mRadius.Total = "0";
            mVolume.Total = "0";
            mCount.Total = "0";
            Invalidate();
        }

        void OnCopyMenuClick(object pSender, EventArgs pE)
        {
            // The value comes from the Tag set in OnMouseDown, not from the menu text, which also
            // holds the localized prefix.
            ToolStripItem pMenuItem = pSender as ToolStripMenuItem;
            if (pMenuItem == null) return;
            string pValue = pMenuItem.Tag as string;
            // An empty or missing Tag leaves the clipboard untouched.
            if (!String.IsNullOrEmpty(pValue)) Clipboard.SetText(pValue);
        }

        /// <summary>
        /// Gets or sets the item name right offset.
        /// </summary>
        public int NameRightOffset
        {
            get { return mNameRightOffset; }
            set { mNameRightOffset = value; }
        }

        /// <summary>
        /// Gets or sets the current column left offset.
        /// </summary>
        public int CurrentLeftOffset
        {
            get { return mCurrentLeftOffset; }
            set { mCurrentLeftOffset = value; }
        }

        /// <summary>
        /// Raises the MouseDown event.
        /// </summary>
        /// <param name="e">A MouseEventArgs that contains the event data.</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Bring up the context menu.
            if (e.Button == MouseButtons.Right)
            {
                // This width math must match OnPaint, or a right-click would map to a different
                // column than the one drawn; the 4 px is the right margin.
                int pTableWidth = Width - mCurrentLeftOffset - 4;
                int pColumnWidth = pTableWidth / 2;
                string pValue = "";
                for (int i = 0; i < mItems.Count; i++)
                {
                    // Sequentially check whether the mouse is in the same line.
                    int pTop = (i + 1) * mItemHeight;
                    // Both bounds are strict, so a click on the exact border pixel between two
                    // rows hits no row.
                    if (e.Y > pTop && e.Y < (pTop + mItemHeight))
                    {
                        // Clicks on the name column copy nothing.
                        if ((e.X <= mCurrentLeftOffset))
                            break;
                        if ((e.X < (mCurrentLeftOffset + pColumnWidth)))
                        {
                            // The Current column is under.
                            pValue = mItems[i].Current;
                        }
                        else
                        {
                            // The Total column is under.
                            pValue = mItems[i].Total;
                        }
                        // Rows do not overlap, so the first match is the only one.
                        break;
                    }
                }

                // Update the context menu visibility.
                if (!String.IsNullOrEmpty(pValue) && pValue != "0")
                {
                    ToolStripItem pCopy = mCopyMenuItem;
                    pCopy.Tag = pValue;
                    // The menu text shows the exact value that will be copied.
                    pCopy.Text = String.Format(Windows.Properties.Resources.StrCopy + " '{0}'", pValue);
                    mMenu.Show(this, e.Location);
                }
            }
        }

        /// <summary>
        /// Raises the Paint event.
        /// </summary>
        /// <param name="e">A PaintEventArgs that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Prepare RIGHTEST X coordinates for both "Current" and "Total" columns.
            int pTableWidth = Width - mCurrentLeftOffset - 4;
            // Both value columns share half the remaining width; an odd width leaves the last
            // pixel unused.
            int pColumnWidth = pTableWidth / 2;
            // NoPrefix keeps '&' in values from turning into mnemonics; EndEllipsis trims values
            // that don't fit.
            TextFormatFlags pTextFormatFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.Right | TextFormatFlags.NoPadding;

            // Draw the "Current" and the "Total" text at the right of the table.
            DrawingUtil.DrawText(
                e.Graphics,
                Font,
                Windows.Properties.Resources.StrCurrent,
                new Rectangle(mCurrentLeftOffset, 0, pColumnWidth, mItemHeight),
                ForeColor,
                pTextFormatFlags);
            DrawingUtil.DrawText(
                e.Graphics,
                Font,
                Windows.Properties.Resources.StrTotal,
                new Rectangle(mCurrentLeftOffset + pColumnWidth, 0, pColumnWidth, mItemHeight),
                ForeColor,
                pTextFormatFlags);

            // Draw each measure-line.
            for (int i = 0; i < mItems.Count; i++)
            {
                MeasureTableItem pTableItem = mItems[i];

                // Height offset.
                int pTop = (i + 1) * mItemHeight;

                // Name column ends with a colon.
                string pName = pTableItem.Name + Windows.Properties.Resources.StrColon;

                // Draw the first column.
                DrawingUtil.DrawText(
                    e.Graphics,
                    Font,
                    pName,
                    new Rectangle(0, pTop, mNameRightOffset, mItemHeight),
                    ForeColor,
                    TextFormatFlags.NoPrefix | TextFormatFlags.Right | TextFormatFlags.NoPadding);

                // Draw the second column.
                DrawingUtil.DrawText(
                    e.Graphics,
                    Font,
                    pTableItem.Current,
                    new Rectangle(mCurrentLeftOffset, pTop, pColumnWidth, mItemHeight),
                    ForeColor,
                    pTextFormatFlags);

                // Draw the third column.
                DrawingUtil.DrawText(
                    e.Graphics,
                    Font,
                    pTableItem.Total,
                    new Rectangle(mCurrentLeftOffset + pColumnWidth, pTop, pColumnWidth, mItemHeight),
                    ForeColor,
                    pTextFormatFlags);
            }
        }

        /// <summary>
        /// Gets the preferred height for this table.
        /// </summary>
        public int PreferredHeight
        {
            // One header row plus one row per item.
            get { return (mItems.Count + 1) * mItemHeight; }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// AutoScaleMode.Font lets the designer-scaled layout follow font size; the row height is
        /// computed separately from DPI.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        /// <summary>
        /// Represents a measure-line in the <see cref="MeasureTable"/>,
        /// has Name, Current, and Total information.
        /// </summary>
        public class MeasureTableItem
        {
            private string mName;// read-only
            private string mCurrent;
            private string mTotal;

            /// <summary>
            /// New items start at "0", the same state ClearCurrent and ClearTotal restore.
            /// </summary>
            internal MeasureTableItem(string pName)
            {
                mName = pName;
                mCurrent = "0";
                mTotal = "0";
            }

            /// <summary>
            /// Gets the name.
            /// </summary>
            public string Name
            {
                get { return mName; }
            }

            /// <summary>
            /// Gets or sets the Current.
            /// </summary>
            public string Current
            {
                get { return mCurrent; }
                set { mCurrent = value; }
            }

            /// <summary>
            /// Gets or sets the Total.
            /// </summary>
            public string Total
            {
                get { return mTotal; }
                set { mTotal = value; }
            }
        }
    }
}
