/*
 * Lays out and paints one header column of the package list and that column's cell in each row.
 * Static fields hold what all columns share: the row height chosen by SetSize, the sort key and
 * the sort direction. SetLocationInternal and the Width setter rebuild the header, resize and
 * sort-arrow rectangles, and every Draw method paints relative to the header rectangle.
 * PerformSort changes the shared sort state that Draw reads for the arrow and Compare reads for
 * row order, so a click takes effect only after the rows are sorted and painted again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Core.Graphics;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.Support;
using DradeZa.Util;

namespace Mirilix.Framework.View.PackageView
{
    public class FAColumn
    {
        private static Brush brush_gray = new SolidBrush(Color.FromArgb(102, 102, 102));
        private static Pen pen_white = new Pen(Color.FromArgb(220, 220, 220));
        
        /// <summary>
        /// Shared by every column: the row size last set through SetSize, and the key and direction
        /// that Compare and Draw read and PerformSort changes.
        /// </summary>
        internal static RowSizeEnum m_rowsize = RowSizeEnum.medium;
        internal static FAColumnSort m_sorton = FAColumnSort.filename;
        internal static bool m_sortdesc = false;

        internal enum RowSizeEnum : int
        {
            small = 0,
            medium,
            large
        }

        /// <summary>
        /// These sizes pass through FormsUtil.ScaleUIHiRes once, when the class is first
        /// initialised.
        /// </summary>
        internal static readonly int SortBarHeight = FormsUtil.ScaleUIHiRes(30);
        internal static readonly int TitleBarY = FormsUtil.ScaleUIHiRes(190);
        internal static readonly int TitleHeight = FormsUtil.ScaleUIHiRes(25);
        internal static readonly int SmallRowHeight = FormsUtil.ScaleUIHiRes(29);
        internal static readonly int MediumRowHeight = FormsUtil.ScaleUIHiRes(54);
        internal static readonly int LargeRowHeight = FormsUtil.ScaleUIHiRes(104);
        
        /// <summary>
        /// FARow.SetIndex, GetRowOffset and all Draw methods read this value, so rows have to be
        /// laid out again after SetSize changes it.
        /// </summary>
        internal static int RowHeight = MediumRowHeight;
        internal static readonly int SortSize = FormsUtil.ScaleUIHiRes(8);
        
        /// <summary>
        /// Widens the given column to the row height plus 6 scaled pixels through the Width setter,
        /// so its minimum applies. With unscaled values, small gives 29 + 6 = 35, which is raised
        /// to 60; medium gives 60 and large gives 110. An unlisted value leaves RowHeight as it was
        /// but is still stored in preferences.
        /// </summary>
        internal static void SetSize(RowSizeEnum pSize, FAColumn pColumn)
        {
            switch (pSize)
            {
                case RowSizeEnum.small:
                    FAColumn.RowHeight = FAColumn.SmallRowHeight;
                    break;
                case RowSizeEnum.medium:
                    FAColumn.RowHeight = FAColumn.MediumRowHeight;
                    break;
                case RowSizeEnum.large:
                    FAColumn.RowHeight = FAColumn.LargeRowHeight;
                    break;
            }
            pColumn.Width = FAColumn.RowHeight + FormsUtil.ScaleUIHiRes(6);
            DradeZa.APreferences.Keg.PackageRowSize = (int)pSize;
            FAColumn.m_rowsize = pSize;
        }

        private bool m_resizable;
        private bool m_sortable;
        private string m_title;
        private int m_width;
        private bool m_center;
        private BBRectangle m_pTitleRect;
        private BBRectangle m_pResizeRect;
        /// <summary>
        /// Assigned only by SetWidthInternal and SetLocationInternal, so one of them must run
        /// before Draw paints a sort arrow.
        /// </summary>
        private BBRectangle m_pSortRect;
        private FAColumnSort m_pFAColumnSort;

        internal FAColumn(string pTitle, int pWidth, FAColumnSort pFAColumnSort, bool pSizeable, bool pSortable, bool pCenter)
        {
            m_center = pCenter;
            m_sortable = pSortable;
            m_pFAColumnSort = pFAColumnSort;
            m_title = pTitle;
            m_width = pWidth;
            m_resizable = pSizeable;            
            // The header starts at the origin until SetLocationInternal moves it. The resize strip
            // is 5 scaled pixels wide and starts 3 left of the right edge, so it straddles the
            // column border; columns that are not sizeable get BBRectangle.Empty instead.
            m_pTitleRect = new BBRectangle(BBPoint.Empty, new BBSize(pWidth, TitleHeight));
            if (m_resizable)
            {
                m_pResizeRect = new BBRectangle(m_pTitleRect.Right - FormsUtil.ScaleUIHiRes(3), m_pTitleRect.Top,
                                        FormsUtil.ScaleUIHiRes(5), TitleHeight);
            }
            else
            {
                m_pResizeRect = BBRectangle.Empty;
            }
        }

        public string Title
        {
            get { return m_title; }
        }
        
        public int Width
        {
            get { return m_width; }
            internal set
            {
                int min = FormsUtil.ScaleUIHiRes(60);
                if (value < min)
                    value = min;
                m_width = value;
                SetWidthInternal(m_width);
            }
        }
        
        public BBRectangle HeaderRect
        {
            get { return m_pTitleRect; }
        }
        
        public BBRectangle SizerRect
        {
            get { return m_pResizeRect; }
        }


        /// <summary>
        /// Rebuilds the rectangles without clamping and without changing m_width, which Draw and
        /// DrawFile use for centering; the Width setter keeps the two in step.
        /// </summary>
        internal void SetWidthInternal(int pnWidth)
        {
            m_pTitleRect = new BBRectangle(m_pTitleRect.Location, new BBSize(pnWidth, TitleHeight));
            if (m_resizable)
            {
                // Right-align the resizing header button with the table border
                m_pResizeRect = new BBRectangle(m_pTitleRect.Right - FormsUtil.ScaleUIHiRes(3), m_pTitleRect.Top,
                                        FormsUtil.ScaleUIHiRes(5), TitleHeight);
            }
            // With unscaled values the arrow box starts 3 + 8 + 6 = 17 pixels left of the right
            // edge and is 12 wide and 8 high. Integer division centers it (25 - 8) / 2 = 8 pixels
            // below the header top.
            m_pSortRect = new BBRectangle(m_pTitleRect.Right - FormsUtil.ScaleUIHiRes(3) - SortSize - FormsUtil.ScaleUIHiRes(6), m_pTitleRect.Y + (TitleHeight - SortSize) / 2,
                                    SortSize + FormsUtil.ScaleUIHiRes(4), SortSize);
        }

        internal void SetLocationInternal(int px)
        {
            m_pTitleRect = new BBRectangle(new BBPoint(px, TitleBarY), m_pTitleRect.Size);
            if (m_resizable)
            {
                // Right-align the resizing header button with the table border
                m_pResizeRect = new BBRectangle(m_pTitleRect.Right - FormsUtil.ScaleUIHiRes(3), m_pTitleRect.Top,
                                        FormsUtil.ScaleUIHiRes(5), TitleHeight);
            }
            m_pSortRect = new BBRectangle(m_pTitleRect.Right - FormsUtil.ScaleUIHiRes(3) - SortSize - FormsUtil.ScaleUIHiRes(6), m_pTitleRect.Y + (TitleHeight - SortSize) / 2,
                                        SortSize + FormsUtil.ScaleUIHiRes(4), SortSize);
        }
        
        internal void Draw(Graphics pg, Font pFont)
        {
            pg.FillRectangle(brush_gray, m_pTitleRect.ToGDI());
            if (m_center)
            {
                // Centering uses m_width rather than the rectangle's width: a 40-pixel title in a
                // 100-pixel column starts 30 pixels in.
                SizeF pStringSize = pg.MeasureString(m_title, pFont);
                pg.DrawString(m_title, pFont, Brushes.White, new PointF(m_pTitleRect.X + ((float)(m_width - pStringSize.Width) / 2), m_pTitleRect.Y + FormsUtil.ScaleUIHiRes(4)));
            }
            else
            {
                pg.DrawString(m_title, pFont, Brushes.White, new PointF(m_pTitleRect.X + FormsUtil.ScaleUIHiRes(4), m_pTitleRect.Y + FormsUtil.ScaleUIHiRes(4)));
            }
            pg.DrawLine(Pens.White, m_pTitleRect.Right, m_pTitleRect.Top, m_pTitleRect.Right, m_pTitleRect.Bottom);
            if (m_sorton == m_pFAColumnSort)
            {
                PointF[] pPathPoints = null;
                // Descending draws the triangle with its apex at the top middle; ascending puts
                // the apex at the bottom.
                if (m_sortdesc)
                {
                    pPathPoints = new System.Drawing.PointF[]{new PointF(m_pSortRect.X + m_pSortRect.Width / 2, m_pSortRect.Y),
                                                              new PointF(m_pSortRect.X + m_pSortRect.Width, m_pSortRect.Y + m_pSortRect.Height),
                                                              new PointF(m_pSortRect.X, m_pSortRect.Y + m_pSortRect.Height)};
                }
                else
                {
                    pPathPoints = new System.Drawing.PointF[]{new PointF(m_pSortRect.X + m_pSortRect.Width / 2, m_pSortRect.Y + m_pSortRect.Height),
                                                              new PointF(m_pSortRect.X + m_pSortRect.Width, m_pSortRect.Y),
                                                              new PointF(m_pSortRect.X, m_pSortRect.Y)};
                }
                System.Drawing.Drawing2D.GraphicsPath pPath = new System.Drawing.Drawing2D.GraphicsPath();
                pPath.AddLines(pPathPoints);
                pPath.CloseAllFigures();
                pg.FillPath(Brushes.White, pPath);
                pPath.Dispose();
            }
        }

        internal void DrawText(Graphics pg, Font pFont, string sText, FARow pFARow, bool MultiLines)
        {
            // Rows are placed relative to the header: row n starts TitleHeight plus n row heights
            // below its top, so n = 2 with unscaled medium rows gives 25 + 2 * 54 = 133.
            int y = pFARow.Index * RowHeight + TitleHeight;
            SizeF pSizeF = pg.MeasureString(sText, pFont);
            pg.FillRectangle(pFARow.BackBrush, m_pTitleRect.Left, m_pTitleRect.Top + y, m_pTitleRect.Width, RowHeight);
            TextFormatFlags pFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform;
            if (MultiLines)
            {
                pFlags |= TextFormatFlags.WordBreak;
            }
            else
            {
                pFlags |= TextFormatFlags.SingleLine;
            }
            // The free vertical space is divided by 2.2, a little under half, so text sits
            // slightly above center: with RowHeight 54 and a measured height of 15, 39 / 2.2 =
            // 17.7 truncates to 17, leaving a rectangle 37 high. Math.Max keeps the offset at 0
            // for text taller than the row.
            Rectangle pRect = new Rectangle(new Point(m_pTitleRect.X + FormsUtil.ScaleUIHiRes(4), m_pTitleRect.Y + y + (int)(Math.Max(0f, RowHeight - pSizeF.Height) / 2.2f)),
                                            new Size(m_pTitleRect.Width, RowHeight - (int)(Math.Max(0f, RowHeight - pSizeF.Height) / 2.2f)));
            TextRenderer.DrawText(pg, sText, pFont, pRect, Color.Black, pFlags);
            // The divider is drawn along the row's top edge, separating it from the row above.
            pg.DrawLine(pen_white, m_pTitleRect.Left, m_pTitleRect.Top + y, m_pTitleRect.Right, m_pTitleRect.Top + y);
        }

        internal void DrawNumber(Graphics pg, Font pFont, string sText, FARow pFARow)
        {
            int y = pFARow.Index * RowHeight + TitleHeight;
            pg.FillRectangle(pFARow.BackBrush, m_pTitleRect.Left, m_pTitleRect.Top + y, m_pTitleRect.Width, RowHeight);
            SizeF pSizeF = pg.MeasureString(sText, pFont);
            // Right-aligned 4 scaled pixels from the edge, with the same 2.2 divisor but no clamp,
            // so text taller than the row starts above the row top.
            pg.DrawString(sText, pFont, Brushes.Black, new PointF(m_pTitleRect.Right - FormsUtil.ScaleUIHiRes(4) - pSizeF.Width, m_pTitleRect.Y + y + ((float)(RowHeight - pSizeF.Height) / 2.2f)));
            pg.DrawLine(pen_white, m_pTitleRect.Left, m_pTitleRect.Top + y, m_pTitleRect.Right, m_pTitleRect.Top + y);
        }

        internal void DrawFile(Graphics pg, Image pImage, FARow pFARow)
        {
            int y = pFARow.Index * RowHeight + TitleHeight;
            pg.FillRectangle(pFARow.BackBrush, m_pTitleRect.Left, m_pTitleRect.Top + y, m_pTitleRect.Width, RowHeight);
            
            int nPadding = FormsUtil.ScaleUIHiRes(4);
            // The default box is a square RowHeight minus padding on a side, centered across
            // m_width; with no image only its black outline is drawn.
            RectangleF pImageBounds = new RectangleF(m_pTitleRect.X + (m_width - RowHeight - nPadding) / 2 + nPadding / 2,
                                        y + m_pTitleRect.Top + nPadding / 2, RowHeight - nPadding, RowHeight - nPadding);
            if (pImage == null)
            {
                pg.DrawRectangle(Pens.Black, pImageBounds.X, pImageBounds.Y, pImageBounds.Width, pImageBounds.Height);
            }
            else
            {
                Size pImageSize = pImage.Size;
                // Images shorter than the row use their own size as the box, so they end up at
                // native size: a 20 x 10 image in a 54-pixel row sits (54 - 10) / 2 + 2 = 24
                // pixels down, and the scale below comes out as 20 / 20 = 1.
                if (RowHeight > pImage.Height)
                {
                    pImageBounds = new RectangleF(m_pTitleRect.X + (m_width - pImageSize.Width - nPadding) / 2 + nPadding / 2,
                                    y + m_pTitleRect.Top + (RowHeight - pImageSize.Height) / 2 + nPadding / 2, pImageSize.Width, pImageSize.Height);
                }

                float fScale = 1;
                float fAspectRatio = (float)pImageSize.Width / pImageSize.Height;
                // Portrait images are fitted by height and all others by width, then centered:
                // with 29-pixel rows the box is 25 x 25, and a 50 x 40 image scales by 25 / 50 =
                // 0.5 to 25 x 20, placed 2.5 pixels down.
                if (1 > fAspectRatio)
                    fScale = pImageBounds.Height / pImageSize.Height;
                else
                    fScale = pImageBounds.Width / pImageSize.Width;

                RectangleF srcImageBounds = new RectangleF(pImageBounds.Location, new SizeF(pImageSize.Width * fScale, pImageSize.Height * fScale));
                srcImageBounds.X = pImageBounds.X + (pImageBounds.Width - srcImageBounds.Width) / 2;
                srcImageBounds.Y = pImageBounds.Y + (pImageBounds.Height - srcImageBounds.Height) / 2;
                try
                {
                    // Draws a frame one pixel outside the image; a drawing exception is reported
                    // through PDFUtil.Report.Err and swallowed, and the row divider is still
                    // drawn.
                    pg.DrawRectangle(pen_white, srcImageBounds.X - 1, srcImageBounds.Y - 1, srcImageBounds.Width + 2, srcImageBounds.Height + 2);
                    pg.DrawImage(pImage, srcImageBounds);
                }
                catch (Exception pException) { PDFUtil.Report.Err(pException); }
            }
            pg.DrawLine(pen_white, m_pTitleRect.Left, m_pTitleRect.Top + y, m_pTitleRect.Right, m_pTitleRect.Top + y);
        }

        /// <summary>
        /// Index 2 with unscaled medium rows gives 2 * 54 + 25 + 190 + 25 = 348.
        /// </summary>
        internal static int GetRowOffset(int pIndex)
        {
            return pIndex * RowHeight + TitleHeight + TitleBarY + TitleHeight;
        }

        #region comparers

        /// <summary>
        /// Compares two files based on the global sorting settings set in this
        /// class.  This is useful to create delegate instances to pass to an IComparer, like
        /// List&lt;FARow&gt;.Sort()
        /// </summary>
        /// <param name="fa1">The first row in the comparison.</param>
        /// <param name="fa2">The second row in the comparison.</param>
        /// <returns>Zero if fa1 and fa2 are equivalent, a positive int if fa1 is greater than
        /// fa2, and a negative int if fa1 is less than fa2.</returns>
        public static int Compare(FARow fa1, FARow fa2)
        {
            int result = 0;
            switch (m_sorton)
            {
                //	when sorting by none we ensure that the result is positive, so that the items
                //	ordering stays the same as when they were inserted.
                case FAColumnSort.none:
                    result = 1;
                    break;

                // The folder-first test applies only to a folder against an attachment; names
                // compare case-insensitively and ordinally, so 'b' and 'B' tie and fall through to
                // date and then size.
                case FAColumnSort.filename:
                    //	package folders should always appear first
                    if (fa1.IsPackageFolder && fa2.IsFileAttachment)
                        result = -1;
                    else if (fa1.IsFileAttachment && fa2.IsPackageFolder)
                        result = 1;
                    else
                        result = string.Compare(fa1.FileName, fa2.FileName, StringComparison.OrdinalIgnoreCase);

                    if (result == 0)
                        result = fa1.ModDate.CompareTo(fa2.ModDate);

                    if (result == 0)
                        result = fa1.FileSize.CompareTo(fa2.FileSize);
                    break;

                case FAColumnSort.description:
                    //	package folders should always appear first
                    if (fa1.IsPackageFolder && fa2.IsFileAttachment)
                        result = -1;
                    else if (fa1.IsFileAttachment && fa2.IsPackageFolder)
                        result = 1;
                    else
                        result = string.Compare(fa1.Description, fa2.Description, StringComparison.OrdinalIgnoreCase);

                    if (result == 0)
                        result = string.Compare(fa1.FileName, fa2.FileName, StringComparison.OrdinalIgnoreCase);

                    if (result == 0)
                        result = fa1.ModDate.CompareTo(fa2.ModDate);

                    if (result == 0)
                        result = fa1.FileSize.CompareTo(fa2.FileSize);
                    break;

                // Date sorting has no folder-first rule, so folders and files mix by date.
                case FAColumnSort.modified:
                    result = fa1.ModDate.CompareTo(fa2.ModDate);

                    if (result == 0)
                        result = string.Compare(fa1.FileName, fa2.FileName, StringComparison.OrdinalIgnoreCase);

                    if (result == 0)
                        result = fa1.FileSize.CompareTo(fa2.FileSize);
                    break;

                // Folders report a size of -1, which only matters between two folders, where they
                // tie and fall through to name and date.
                case FAColumnSort.size:
                    //	package folders should always appear first
                    if (fa1.IsPackageFolder && fa2.IsFileAttachment)
                        result = -1;
                    else if (fa1.IsFileAttachment && fa2.IsPackageFolder)
                        result = 1;
                    else
                    result = fa1.FileSize.CompareTo(fa2.FileSize);

                    if (result == 0)
                        result = string.Compare(fa1.FileName, fa2.FileName, StringComparison.OrdinalIgnoreCase);

                    if (result == 0)
                        result = fa1.ModDate.CompareTo(fa2.ModDate);
                    break;
            }

            // Negating the result reverses every tie-breaker as well as the main key; the
            // folder-first order is kept.
            bool folderFirst = m_sorton != FAColumnSort.modified && m_sorton != FAColumnSort.none &&
                               ((fa1.IsPackageFolder && fa2.IsFileAttachment) || (fa1.IsFileAttachment && fa2.IsPackageFolder));
            // Descending by size, a folder against a file keeps -1 and stays first, while files of
            // 10 and 20 bytes give -1, negated to 1, so the larger file comes first.
            if (m_sortdesc && !folderFirst)
                return result * -1;
            return result;
        }

        #endregion

        internal bool HitTestResize(BBPoint pt)
        {
            return m_pResizeRect.Contains(pt);
        }

        internal bool HitTestSort(BBPoint pt)
        {
            // The whole header is the sort target, so it overlaps the resize strip; a click goes
            // to whichever test the caller makes first.
            return m_sortable && m_pTitleRect.Contains(pt);
        }

        /// <summary>
        /// Clicking the current sort column flips the direction, and clicking another column makes
        /// it the key in ascending order; the state is static, so this affects every column and
        /// every Compare call.
        /// </summary>
        internal void PerformSort()
        {
            if (m_sorton == m_pFAColumnSort)
            {
                m_sortdesc = !m_sortdesc;
            }
            else
            {
                m_sorton = m_pFAColumnSort;
                m_sortdesc = false;
            }
        }
    }
}
