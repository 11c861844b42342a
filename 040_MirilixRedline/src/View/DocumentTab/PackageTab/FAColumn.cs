/*
 * Draws one column of a package item table with GDI+ (a dark header with title and sort arrow,
 * then one band per row with text or a thumbnail) and sorts rows by whichever column is active.
 * Row height, the active sort key and its direction are static, so every column shares them;
 * ToggleSort changes them and Compare reads them. The constructor only sizes the header at the
 * origin, and Update or Fix must run before drawing because only they compute the sort arrow
 * rectangle. Fix places the header at a fixed top of 190, and each row is drawn 25 pixels (the
 * header height) plus its index times the row height below that.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using DradeZa;
using DradeZa.Util;
using Mirilix.Redline.View.DocumentTab.Ribbon;
using Mirilix.Redline.View.DocumentTab.MarkupList;

namespace Mirilix.Redline.View.DocumentTab.PackageTab
{
    public class FAColumn
    {
        static Brush darkBrush = new SolidBrush(Color.FromArgb(102, 102, 102));
        static Pen lightPen = new Pen(Color.FromArgb(220, 220, 220));

        internal enum RowSizeEnum { small, medium, large }

        /// <summary>
        /// Shared by all columns; the initial height of 54 matches what SetRowSize gives for medium
        /// (49 + 5).
        /// </summary>
        internal static RowSizeEnum myRowSize = RowSizeEnum.medium;
        internal static FAColumnSort aSort = FAColumnSort.filename;
        internal static bool aReverseSort = false;
        internal static int myRowHeight = 54;

        #region constructor

        private bool sizeable, mySortable, center;
        private string colHeading;
        private int colWidth;

        internal FAColumn(string pTitle, int pWidth, FAColumnSort pFAColumnSort, bool pSizeable, bool pSortable, bool pCenter)
        {
            center = pCenter;
            mySortable = pSortable;
            mySort = pFAColumnSort;
            colHeading = pTitle;
            colWidth = pWidth;
            sizeable = pSizeable;

            myHeaderRect = new Rectangle(new Point(0, 0), new Size(pWidth, 25));

            // The sizer is a 5 pixel strip from 3 pixels inside the right edge to 2 pixels past
            // it, so the grab area straddles the column border; non-sizeable columns keep
            // Rectangle.Empty, which contains no point.
            if (sizeable) SizerRect = new Rectangle(myHeaderRect.Right - 3, myHeaderRect.Top, 5, 25);
            else SizerRect = Rectangle.Empty;
        }

        #endregion

        #region public

        /// <summary>
        /// Sets the shared row height (small 29, medium 54, large 104), widens the passed column to
        /// that height plus 6 and stores the enum's ordinal as a preference. Because the Width
        /// setter clamps to 60, small gives 35 and ends at 60, medium gives exactly 60 and large
        /// gives 110.
        /// </summary>
        internal static void SetRowSize(RowSizeEnum ety, FAColumn myModDateColumn)
        {
            RowSizeEnum size = ety;
            switch (size)
            {
                case RowSizeEnum.small:
                    myRowHeight = 24 + 5;
                    break;
                case RowSizeEnum.medium:
                    myRowHeight = 49 + 5;
                    break;
                case RowSizeEnum.large:
                    myRowHeight = 99 + 5;
                    break;
            }

            myModDateColumn.Width = myRowHeight + 6;

            PreferenceKeg.PackageRowSize = (int)ety;
            myRowSize = ety;
        }
        public string Title
        {
            get { return colHeading; }
        }
        public int Width
        {
            get { return colWidth; }
            // Widths below 60 are raised to 60, and the header, sizer and sort rectangles are
            // rebuilt at the current location; the constructor does not apply this minimum.
            internal set
            {
                if (value < 60) value = 60;
                colWidth = value;
                Update(colWidth);
            }
        }
        public Rectangle HeaderRect
        {
            get { return myHeaderRect; }
        }
        public Rectangle SizerRect
        {
            get;
            private set;
        }

        internal void Update(int paramWidth)
        {
            myHeaderRect = new Rectangle(myHeaderRect.Location, new Size(paramWidth, 25));

            if (sizeable)
                this.SizerRect = new Rectangle(myHeaderRect.Right - 3, myHeaderRect.Top, 5, 25);
            // The arrow is 12 by 8, its right edge 5 pixels left of the header's right edge so it
            // clears the sizer; with Right = 200 it spans x 183 to 195 and y Top + 8 to Top + 16.
            sortRect = new Rectangle(myHeaderRect.Right - 3 - 8 - 6, myHeaderRect.Y + 8, 12, 8);
        }
        internal void Fix(int paramLeft)
        {
            // Only the left edge comes from the caller; the top is always 190 and the size is
            // kept.
            myHeaderRect = new Rectangle(new Point(paramLeft, 190), myHeaderRect.Size);

            if (sizeable)
                this.SizerRect = new Rectangle(myHeaderRect.Right - 3, myHeaderRect.Top, 5, 25);
            sortRect = new Rectangle(myHeaderRect.Right - 3 - 8 - 6, myHeaderRect.Y + 8, 12, 8);
        }
        private Rectangle myHeaderRect;
        private Rectangle sortRect;

        internal void DrawHeaderRow(Graphics gr, Font f)
        {
            gr.FillRectangle(darkBrush, myHeaderRect);
            if (center)
            {
                SizeF size = gr.MeasureString(colHeading, f);
                // Centring uses colWidth, which the Width setter keeps equal to the header width.
                gr.DrawString(colHeading, f, Brushes.White, new PointF(myHeaderRect.X + (colWidth - size.Width) / 2, myHeaderRect.Y + 4));
            }
            else gr.DrawString(colHeading, f, Brushes.White, new PointF(myHeaderRect.X + 4, myHeaderRect.Y + 4));
            gr.DrawLine(Pens.White, myHeaderRect.Right, myHeaderRect.Top, myHeaderRect.Right, myHeaderRect.Bottom);
            // Only the column whose key matches the shared active key shows an arrow: a reversed
            // sort puts the apex at the top, an ascending one at the bottom.
            if (mySort == aSort)
            {
                PointF[] flat = null;
                if (aReverseSort)
                    flat = new PointF[]{ 
                        new PointF((float)(sortRect.X + sortRect.Width / 2), (float)(sortRect.Y)),
                        new PointF((float)(sortRect.X + sortRect.Width), (float)(sortRect.Y + sortRect.Height)),
                        new PointF((float)(sortRect.X), (float)(sortRect.Y + sortRect.Height))};
                else
                    flat = new PointF[]{ 
                        new PointF((float)(sortRect.X + sortRect.Width / 2), (float)(sortRect.Y + sortRect.Height)),
                        new PointF((float)(sortRect.X + sortRect.Width), (float)(sortRect.Y)),
                        new PointF((float)(sortRect.X), (float)(sortRect.Y))};
                GraphicsPath gp = new GraphicsPath();
                gp.AddLines(flat);
                gp.CloseAllFigures();
                gr.FillPath(Brushes.White, gp);
                gp.Dispose();
            }
        }
        internal void DrawStringInRow(Graphics gr, Font f, string text, FARow far)
        {
            // For row index 2 with medium rows, pos = 2 * 54 + 25 = 133, so after Fix the band
            // starts at y 323.
            int pos = far.Index * myRowHeight + 25;
            SizeF stringSize = gr.MeasureString(text, f);
            gr.FillRectangle(far.BackBrush, myHeaderRect.Left, myHeaderRect.Top + pos, myHeaderRect.Width, myRowHeight);
            // Dividing the spare height by 2.2 rather than 2 places the text slightly above the
            // band's centre.
            gr.DrawString(text, f, Brushes.Black, new PointF(myHeaderRect.X + 4, myHeaderRect.Y + pos + (myRowHeight - stringSize.Height) / 2.2f));
            // Each row draws a light line along its own top edge, which separates it from the row
            // above.
            gr.DrawLine(lightPen, myHeaderRect.Left, myHeaderRect.Top + pos, myHeaderRect.Right, myHeaderRect.Top + pos);
        }
        internal void DrawRightStringInRow(Graphics gr, Font f, string text, FARow far)
        {
            int pos = far.Index * myRowHeight + 25;
            gr.FillRectangle(far.BackBrush, myHeaderRect.Left, myHeaderRect.Top + pos, myHeaderRect.Width, myRowHeight);
            SizeF stringSize = gr.MeasureString(text, f);
            // Right aligned with 4 pixels of padding, measured from the text's width.
            gr.DrawString(text, f, Brushes.Black, new PointF(myHeaderRect.Right - 4 - stringSize.Width, myHeaderRect.Y + pos + (myRowHeight - stringSize.Height) / 2.2f));
            gr.DrawLine(lightPen, myHeaderRect.Left, myHeaderRect.Top + pos, myHeaderRect.Right, myHeaderRect.Top + pos);
        }
        internal void DrawImageInRow(Graphics gr, Image image, FARow far)
        {
            int pos = far.Index * myRowHeight + 25;
            gr.FillRectangle(far.BackBrush, myHeaderRect.Left, myHeaderRect.Top + pos, myHeaderRect.Width, myRowHeight);
            // The default target is a square of row height minus 4, centred across the column and
            // inset 2 pixels from the band's top; a null image gets only this square's outline.
            RectangleF rect = new RectangleF((int)(myHeaderRect.X + (colWidth - myRowHeight - 4) / 2 + 2), pos + myHeaderRect.Top + 2, myRowHeight - 4, myRowHeight - 4);

            if (image == null)
            {
                gr.DrawRectangle(Pens.Black, rect.X, rect.Y, rect.Width, rect.Height);
            }
            else
            {
                Size realSize = image.Size;
                // When the row is taller than the image, the target becomes the image's own size,
                // so the scale below works out to 1 and the image is drawn unscaled; only the
                // height is tested.
                if (myRowHeight > image.Height)
                {
                    rect = new RectangleF((int)(myHeaderRect.X + (colWidth - realSize.Width - 4) / 2 + 2), pos + myHeaderRect.Top + 2, realSize.Width, realSize.Height);
                }

                float scaleFactor = 1.0f;
                float shapeRatio = (float)realSize.Width / (float)realSize.Height;

                // Portrait images are fitted by height, landscape and square ones by width. With
                // medium rows the square is 50, so a 200 by 100 image scales by 0.25 to 50 by 25
                // and is moved down 12.5 to centre it.
                if (1.0f > shapeRatio) scaleFactor = rect.Height / realSize.Height;
                else scaleFactor = rect.Width / realSize.Width;

                RectangleF newRectangleF = new RectangleF(rect.Location, new SizeF(realSize.Width * scaleFactor, realSize.Height * scaleFactor));
                newRectangleF.X = rect.X + (rect.Width - newRectangleF.Width) / 2;
                newRectangleF.Y = rect.Y + (rect.Height - newRectangleF.Height) / 2;
                try
                {
                    // A light frame is drawn one pixel outside the image; drawing errors are
                    // reported and the row's divider is still drawn afterwards.
                    gr.DrawRectangle(lightPen, newRectangleF.X - 1.0f, newRectangleF.Y - 1.0f, newRectangleF.Width + 2.0f, newRectangleF.Height + 2.0f);
                    gr.DrawImage(image, newRectangleF);
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                }
            }

            gr.DrawLine(lightPen, myHeaderRect.Left, myHeaderRect.Top + pos, myHeaderRect.Right, myHeaderRect.Top + pos);
        }

        #endregion

        #region internal
        static internal int DetailsHeight(int n)
        {
            // n rows at the shared height, plus 25 for the header, 190 for the header's top and
            // another 25; three medium rows give 162 + 240 = 402.
            return n * myRowHeight + 25 + 190 + 25;
        }
        #endregion

        #region sorting
        /// <summary>
        /// Orders two rows by the shared active key, breaking ties with the other fields in a fixed
        /// order; the result is negated for a reversed sort.
        /// </summary>
        public static int Compare(FARow fa1, FARow fa2)
        {
            int k = 0;
            switch (aSort)
            {
                case FAColumnSort.none:
                    // Unsorted mode returns 1 for every pair, or -1 when reversed.
                    k = 1;
                    break;
                case FAColumnSort.filename:
                    // Package folders always come before file attachments, and only items of the
                    // same kind compare by name. Reversing the sort at the end keeps this
                    // grouping.
                    if (fa1.IsPackageFolder && fa2.IsFileAttachment) k = -1;
                    else if (fa1.IsFileAttachment && fa2.IsPackageFolder) k = 1;
                    else k = fa1.FileName.CompareTo(fa2.FileName);
                    if (k == 0) k = fa1.ModDate.CompareTo(fa2.ModDate);
                    if (k == 0) k = fa1.FileSize.CompareTo(fa2.FileSize);
                    break;
                case FAColumnSort.description:
                    if (fa1.IsPackageFolder && fa2.IsFileAttachment) k = -1;
                    else if (fa1.IsFileAttachment && fa2.IsPackageFolder) k = 1;
                    else k = fa1.Description.CompareTo(fa2.Description);
                    if (k == 0) k = fa1.FileName.CompareTo(fa2.FileName);
                    if (k == 0) k = fa1.ModDate.CompareTo(fa2.ModDate);
                    if (k == 0) k = fa1.FileSize.CompareTo(fa2.FileSize);
                    break;
                // Sorting by date is the one keyed mode that does not group folders apart from
                // attachments.
                case FAColumnSort.modified:
                    k = fa1.ModDate.CompareTo(fa2.ModDate);
                    if (k == 0) k = fa1.FileName.CompareTo(fa2.FileName);
                    if (k == 0) k = fa1.FileSize.CompareTo(fa2.FileSize);
                    break;
                case FAColumnSort.size:
                    if (fa1.IsPackageFolder && fa2.IsFileAttachment) k = -1;
                    else if (fa1.IsFileAttachment && fa2.IsPackageFolder) k = 1;
                    else k = fa1.FileSize.CompareTo(fa2.FileSize);
                    if (k == 0) k = fa1.FileName.CompareTo(fa2.FileName);
                    if (k == 0) k = fa1.ModDate.CompareTo(fa2.ModDate);
                    break;
            }

            // A reversed sort negates the whole comparison, including the tie-breakers, but
            // keeps package folders before file attachments.
            bool folderFirst = aSort != FAColumnSort.modified && aSort != FAColumnSort.none &&
                               ((fa1.IsPackageFolder && fa2.IsFileAttachment) || (fa1.IsFileAttachment && fa2.IsPackageFolder));
            if (!aReverseSort || folderFirst) return k;
            else return k * -1;
        }

        #endregion

        #region component interaction

        internal bool SizerContains(Point paramPoint)
        {
            // A non-sizeable column's empty rectangle makes this false for every point.
            return SizerRect.Contains(paramPoint);
        }
        internal bool Contains(Point paramPoint)
        {
            // Non-sortable columns never report a hit, wherever the point is.
            return mySortable && myHeaderRect.Contains(paramPoint);
        }

        #endregion

        #region FAColumn.Pre

        /// <summary>
        /// The sort key this column stands for; it is compared with the shared active key to decide
        /// whether the arrow is drawn and what ToggleSort does.
        /// </summary>
        internal FAColumnSort mySort;

        /// <summary>
        /// Choosing the already active column only flips the direction; choosing another column
        /// makes it the active key and starts ascending.
        /// </summary>
        internal void ToggleSort()
        {
            if (aSort == mySort)
            {
                aReverseSort = !aReverseSort;
                return;
            }
            aSort = mySort;
            aReverseSort = false;
        }

        #endregion
    }
}
