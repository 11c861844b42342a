/*
 * Lays out and paints one header column of the package list and the cells below it, and holds the
 * row height and sort state that every column shares. A column starts with its header rectangle at
 * the origin. UpdateLeftPoint moves it to its x position at the top border, and the Width setter
 * or UpdateColumnWidth resizes it; each of these rebuilds the grip and sort-arrow rectangles from
 * the header's right edge. Draw paints the header, and a DrawRow overload paints each cell at a y
 * taken from the row's Index and the current row height. Header clicks go through PressedSort and
 * TitleSortClick, which change the static sort fields that Compare reads when ordering FARow
 * items.
 */
using DradeZa;
using Mirilix.Properties;
using Mirilix.Utilities.GUI.Support;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Mirilix.Framework.View.PackageView
{
    public class FAColumn
    {
        static private Brush cBackBrush = new SolidBrush(Color.FromArgb(102, 102, 102));
        /// <summary>
        /// Shared grid pen, used for the row separator lines and for the one-pixel frame around
        /// preview images.
        /// </summary>
        static private Pen cGridPen =  new Pen(Color.FromArgb(220, 220, 220));

        /// <summary>
        /// The static size and sort state is shared by all columns, so changing it through one
        /// column changes how every column draws and how Compare orders rows.
        /// </summary>
        static internal RowSizeEnum sRowSizeUsed = RowSizeEnum.medium;
        static internal FAColumnSort sColumnSortUsed = FAColumnSort.filename;
        /// <summary>
        /// True negates the Compare result and points the header triangle's apex up. It resets to
        /// false whenever a different column becomes the sort column.
        /// </summary>
        static internal bool sColumnSortureDown = false;

        /// <summary>
        /// Each pixel constant is passed through FormsUtil.ScaleUIHiRes once, when the class is
        /// first used; being readonly, it keeps that value afterwards.
        /// </summary>
        static internal readonly int sLeftBorder = FormsUtil.ScaleUIHiRes(30);
        /// <summary>
        /// Top of the header row. UpdateLeftPoint places every header at this y, and FARow.SetIndex
        /// starts row hit areas below it.
        /// </summary>
        static internal readonly int sTopBorder = FormsUtil.ScaleUIHiRes(190);
        static internal readonly int sColumnHeaderHeight = FormsUtil.ScaleUIHiRes(25);
        static internal readonly int sRowHeightSmall = FormsUtil.ScaleUIHiRes(29);
        static internal readonly int sRowHeightMedium = FormsUtil.ScaleUIHiRes(54);
        static internal readonly int sRowHeightLarge = FormsUtil.ScaleUIHiRes(104);
        static internal readonly int sColumnSortSize = FormsUtil.ScaleUIHiRes(8);

        /// <summary>
        /// Current row height, read by every DrawRow overload, by CalcRowYOffset and by
        /// FARow.SetIndex. SetRowSize sets it to one of the three heights above.
        /// </summary>
        static internal int sRowHeight = sRowHeightMedium; // Default row size

        #region Class members
        /// <summary>
        /// SetRowSize stores these as integers (small 0, medium 1, large 2) in the preferences, so
        /// reordering them would change what a stored preference means.
        /// </summary>
        internal enum RowSizeEnum
        {
            small,
            medium,
            large
        }

        #endregion

        #region Class members // Instance members
        /// <summary>
        /// Width as last set. The Width setter clamps it to a scaled minimum of 60; the constructor
        /// stores pWidth without that clamp.
        /// </summary>
        private int cWidth;
        private bool cSizeable;
        private string cTitle;
        private bool cCenter;
        private bool cSortable;
        /// <summary>
        /// The cells of this column use the header's X, Width and Top, so moving or resizing the
        /// header moves the whole column.
        /// </summary>
        private Rectangle cHeaderRectangle;
        /// <summary>
        /// Thin grip over the header's right edge. It stays Rectangle.Empty for columns that cannot
        /// be resized, so IsOverSizer is false for them.
        /// </summary>
        private Rectangle cSizerRectangle;
        /// <summary>
        /// The constructor leaves this empty; UpdateColumnWidth or UpdateLeftPoint sets it. One of
        /// them must run before the column is drawn as the sort column, or the triangle collapses
        /// to a point.
        /// </summary>
        private Rectangle cColumnSortRectangle;
        /// <summary>
        /// Sort key this column stands for; Draw compares it with sColumnSortUsed to decide whether
        /// to show the triangle.
        /// </summary>
        private FAColumnSort cColumnSort;
        internal FAColumn(string pTitle, int pWidth, FAColumnSort pFAColumnSort, bool pSizeable, bool pSortable, bool pCenter) 
        {
            cCenter = pCenter;
            cSortable = pSortable;
            cColumnSort = pFAColumnSort;
            cTitle = pTitle;
            cWidth = pWidth;
            cSizeable = pSizeable;

            // The header stays at the origin until UpdateLeftPoint moves it.
            cHeaderRectangle = new Rectangle(Point.Empty, new Size(pWidth, sColumnHeaderHeight));

            if (cSizeable)
            {
                // The grip is 5 scaled pixels wide and starts 3 before the header's right edge, so
                // it extends 2 pixels past the boundary with the next column.
                cSizerRectangle = new Rectangle(cHeaderRectangle.Right - FormsUtil.ScaleUIHiRes(3), cHeaderRectangle.Top, FormsUtil.ScaleUIHiRes(5), sColumnHeaderHeight);
            }
            else
            {
                cSizerRectangle = Rectangle.Empty;
            }
        }

        /// <summary>
        /// Applies a new shared row height, widens the given column to fit a square preview of that
        /// height, stores the choice as a preference and records it in sRowSizeUsed. An enum value
        /// outside the three cases leaves sRowHeight unchanged but is still stored.
        /// </summary>
        static internal void SetRowSize(RowSizeEnum pNewRowSize, FAColumn ColumnToUpdate)
        {
            switch(pNewRowSize)
            {
                case RowSizeEnum.small:
                    sRowHeight = sRowHeightSmall;
                    break;
                case RowSizeEnum.medium:
                    sRowHeight = sRowHeightMedium;
                    break;
                case RowSizeEnum.large:
                    sRowHeight = sRowHeightLarge;
                    break;
            }
            // At a scale that leaves values unchanged, small gives 29 + 6 = 35, which the Width
            // setter raises to its minimum of 60.
            ColumnToUpdate.Width = sRowHeight + FormsUtil.ScaleUIHiRes(6);// only renders this much of the image // so the preview can be seen
            PreferenceKeg.PackageRowSize = (int) pNewRowSize;
            sRowSizeUsed = pNewRowSize;
        }

        /// <summary>
        /// Title of the file attachment column
        /// </summary> 
        public string Title
        {
            get
            {
                return cTitle;
            }
        }

        public int Width
        {
            get            
            {                
                return cWidth;
            }            

            // Clamps to a scaled minimum of 60 and then rebuilds the header, grip and sort
            // rectangles. For example, a drag to 20 leaves the column at the minimum.
            internal set
            {                
                int lMinWidth = FormsUtil.ScaleUIHiRes(60);

                if (value < lMinWidth)
                {
                    value = lMinWidth;
                }

                cWidth = value;

                UpdateColumnWidth(cWidth);
            }        
        }
        
        public Rectangle HeaderRect
        {
            get
            {
                return cHeaderRectangle;
            }
        }

        /// <summary>
        /// The area of the header the user can click and drag to resize.
        /// </summary>
        public Rectangle SizerRect
        {
            get
            {
                return cSizerRectangle;
            }
        }

        #endregion
        #region Class Public Functions


        /// <summary>
        /// Keeps the header's location, resizes it to pWidth, then recomputes the grip and sort
        /// rectangles from the new right edge. cWidth is not changed here; the Width setter stores
        /// it first and then calls this method.
        /// </summary>
        internal void UpdateColumnWidth(int pWidth)
        {
            cHeaderRectangle = new Rectangle(cHeaderRectangle.Location, new Size(pWidth, sColumnHeaderHeight));

            // A column that cannot be resized keeps its empty grip.
            if (cSizeable)
            {
                cSizerRectangle = new Rectangle(cHeaderRectangle.Right - FormsUtil.ScaleUIHiRes(3), cHeaderRectangle.Top, FormsUtil.ScaleUIHiRes(5), sColumnHeaderHeight);
            }
            // The sort arrow sits just left of where the grip starts, sort-size plus 6 pixels in,
            // and is centred vertically in the header, whether or not the column can be resized.
            cColumnSortRectangle = new Rectangle(cHeaderRectangle.Right - FormsUtil.ScaleUIHiRes(3) - sColumnSortSize - FormsUtil.ScaleUIHiRes(6), cHeaderRectangle.Y + (sColumnHeaderHeight - sColumnSortSize) / 2, sColumnSortSize + FormsUtil.ScaleUIHiRes(4), sColumnSortSize);
        }

        /// <summary>
        /// Moves the header to x = pLeftPoint and y = sTopBorder without changing its size. The
        /// grip and sort rectangles hang off the header's right edge and top, so both are
        /// recomputed.
        /// </summary>
        internal void UpdateLeftPoint(int pLeftPoint)
        {
            cHeaderRectangle = new Rectangle(new Point(pLeftPoint, sTopBorder), cHeaderRectangle.Size);
            if (cSizeable)
            {
                cSizerRectangle = new Rectangle(cHeaderRectangle.Right - FormsUtil.ScaleUIHiRes(3), cHeaderRectangle.Top, FormsUtil.ScaleUIHiRes(5), sColumnHeaderHeight);
            }
            cColumnSortRectangle = new Rectangle(cHeaderRectangle.Right - FormsUtil.ScaleUIHiRes(3) - sColumnSortSize - FormsUtil.ScaleUIHiRes(6), cHeaderRectangle.Y + (sColumnHeaderHeight - sColumnSortSize) / 2, sColumnSortSize + FormsUtil.ScaleUIHiRes(4), sColumnSortSize);
        }

        /// <summary>
        /// Fills the header, writes the title either centred or 4 scaled pixels from the left, and
        /// draws a white divider on the right edge. If this is the active sort column, it also
        /// draws a white triangle in cColumnSortRectangle.
        /// </summary>
        internal void Draw(Graphics pDC, Font pColumnTitleFont)
        {
            pDC.FillRectangle(cBackBrush, cHeaderRectangle);

            if (cCenter)
            {
                SizeF lTextSize = pDC.MeasureString(cTitle, pColumnTitleFont); 
                // Centred x = header left + (cWidth - text width) / 2. For example, a width of 100
                // and 40 of text puts the title 30 in.
                pDC.DrawString(cTitle, pColumnTitleFont, Brushes.White, new PointF(cHeaderRectangle.X + (cWidth - lTextSize.Width) / 2.0f, cHeaderRectangle.Y + FormsUtil.ScaleUIHiRes(4)));
            }
            else
            {
                pDC.DrawString(cTitle, pColumnTitleFont, Brushes.White, new PointF(cHeaderRectangle.X + FormsUtil.ScaleUIHiRes(4), cHeaderRectangle.Y + FormsUtil.ScaleUIHiRes(4)));
            }

            pDC.DrawLine(Pens.White, cHeaderRectangle.Right, cHeaderRectangle.Top, cHeaderRectangle.Right, cHeaderRectangle.Bottom);

            //Draw in sort triangle
            if (cColumnSort == sColumnSortUsed)
            {
                PointF[] lDrawTri = null;
                
                // Descending puts the apex at top-centre with the base along the bottom; ascending
                // flips it, with the apex at bottom-centre.
                if (sColumnSortureDown)
                {
                    lDrawTri = new PointF[] { new PointF(cColumnSortRectangle.X + cColumnSortRectangle.Width / 2, cColumnSortRectangle.Y),
                                              new PointF(cColumnSortRectangle.X + cColumnSortRectangle.Width, cColumnSortRectangle.Y + cColumnSortRectangle.Height),
                                              new PointF(cColumnSortRectangle.X, cColumnSortRectangle.Y + cColumnSortRectangle.Height)};
                }
                else
                {
                    lDrawTri = new PointF[] { new PointF(cColumnSortRectangle.X + cColumnSortRectangle.Width / 2, cColumnSortRectangle.Y + cColumnSortRectangle.Height),
                                              new PointF(cColumnSortRectangle.X + cColumnSortRectangle.Width, cColumnSortRectangle.Y),
                                              new PointF(cColumnSortRectangle.X, cColumnSortRectangle.Y)};

                }
                // The three points are joined and closed into one figure so FillPath fills a solid
                // triangle.
                GraphicsPath lpath = new GraphicsPath();
                lpath.AddLines(lDrawTri);
                lpath.CloseAllFigures();

                pDC.FillPath(Brushes.White, lpath);
                lpath.Dispose();
            }
        }

        /// <summary>
        /// Paints one text cell: the background from the row's state, text that ends with an
        /// ellipsis when it does not fit, and a grid line at the row's top edge. pMultLineDraw lets
        /// long text wrap within the row height instead of staying on a single line.
        /// </summary>
        internal void DrawRow(Graphics pDC, Font pRowFont, string pRowText, FARow pFARow, bool pMultLineDraw)
        {
            // The offset is measured from the header top, so row 0 starts just under the header.
            // For example, Index 3 with a row height of 54 and a header of 25 gives 3 * 54 + 25 =
            // 187.
            int lVertOffset = (pFARow.Index * sRowHeight) + sColumnHeaderHeight;
            SizeF lRowTextSize = pDC.MeasureString(pRowText, pRowFont);
            
            pDC.FillRectangle(pFARow.BackBrush, cHeaderRectangle.Left, cHeaderRectangle.Top + lVertOffset, cHeaderRectangle.Width, sRowHeight);
            
            // TextRenderer does not normally apply the Graphics clip or translate transform; the
            // two Preserve flags make it follow both as set on pDC.
            TextFormatFlags tff = TextFormatFlags.EndEllipsis | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform;
            if (pMultLineDraw)
            {
                tff |= TextFormatFlags.WordBreak;
            }
            else
            {
                tff |= TextFormatFlags.SingleLine;
            }

            // i wanted to center the text vertically
            // but this is forumals that make text appear centered
            // i dont konw how it works
            // posible that each character has some depth (i,g,y,j) below the baseline
            // while posible that the height of each charater variable (Hello,HELP)
            // many would paly with the size of the rect pushing the text to the right location
            // and magic numbers
            Rectangle lrecttext = new Rectangle(
                new Point(cHeaderRectangle.X + FormsUtil.ScaleUIHiRes(4), cHeaderRectangle.Y + lVertOffset + (int)((sRowHeight - lRowTextSize.Height) / 2.2f)),
                new Size(cHeaderRectangle.Width, sRowHeight - (int)((sRowHeight - lRowTextSize.Height) / 2.2f))
            );

            // The text rectangle moves its top down by (row height - text height) / 2.2 and
            // shrinks its height by the same amount, so its bottom stays at the row's bottom. For
            // example, a row of 54 and text of 16 give an offset of 17 and a height of 37.
            TextRenderer.DrawText(pDC, pRowText, pRowFont, lrecttext, Color.Black, tff);

            // The separator runs along the row's top edge, so row 0's line sits directly under the
            // header.
            pDC.DrawLine(cGridPen, cHeaderRectangle.Left, cHeaderRectangle.Top + lVertOffset, cHeaderRectangle.Right, cHeaderRectangle.Top + lVertOffset);
        }

        /// <summary>
        /// Draws a Right Aligned row
        /// </summary>
        internal void DrawRow(Graphics pDC, Font pRowFont, string pRowText, FARow pFARow)
        {
            // Uses the same offset and background as the text overload. The text is measured with
            // GDI+ and drawn so it ends 4 scaled pixels inside the header's right edge.
            int lVertOffset = (pFARow.Index * sRowHeight) + sColumnHeaderHeight;

            pDC.FillRectangle(pFARow.BackBrush, cHeaderRectangle.Left, cHeaderRectangle.Top + lVertOffset, cHeaderRectangle.Width, sRowHeight);
            SizeF lRowTextSize = pDC.MeasureString(pRowText, pRowFont);
            // The vertical position uses the same divide-by-2.2 offset as the other text overload,
            // kept as a float here.
            pDC.DrawString(pRowText, pRowFont, Brushes.Black, new PointF(cHeaderRectangle.Right - FormsUtil.ScaleUIHiRes(4) - lRowTextSize.Width, cHeaderRectangle.Y + lVertOffset + (sRowHeight - lRowTextSize.Height) / 2.2f));
            pDC.DrawLine(cGridPen, cHeaderRectangle.Left, cHeaderRectangle.Top + lVertOffset, cHeaderRectangle.Right, cHeaderRectangle.Top + lVertOffset);
        }

        /// <summary>
        /// Draws a row with a centered image
        /// </summary>
        internal void DrawRow(Graphics pDC, Image pImage, FARow pFARow)
        {
            // Draw the row
            int lVertOffset = (pFARow.Index * sRowHeight) + sColumnHeaderHeight;
            pDC.FillRectangle(pFARow.BackBrush, cHeaderRectangle.Left, cHeaderRectangle.Top + lVertOffset, cHeaderRectangle.Width, sRowHeight);

            // Draw the image
            int lPadding = FormsUtil.ScaleUIHiRes(4);
            // The default target is a square whose side is the row height minus the padding,
            // centred across cWidth. For example, width 60, row 54 and padding 4 give x = left +
            // (60 - 54 - 4) / 2 + 2 = left + 3 and a 50 by 50 square. A null image only gets this
            // square outlined.
            RectangleF ldrawRect = new RectangleF(cHeaderRectangle.X + (cWidth - sRowHeight - lPadding) / 2 + lPadding / 2, lVertOffset + cHeaderRectangle.Top + lPadding / 2, sRowHeight - lPadding, sRowHeight - lPadding);
            if (pImage == null)
            {
                pDC.DrawRectangle(Pens.Black, ldrawRect.X, ldrawRect.Y, ldrawRect.Width, ldrawRect.Height);
            }
            else
            {
                Size mysz = pImage.Size;

                // An image shorter than the row replaces the square with the image's own size,
                // centred in the row, so small images are not enlarged.
                if (sRowHeight > pImage.Height)
                {
                    //just draw it
                    ldrawRect = new RectangleF(cHeaderRectangle.X + (cWidth - mysz.Width - lPadding) / 2 + lPadding / 2, lVertOffset + cHeaderRectangle.Top + (sRowHeight - mysz.Height) / 2 + lPadding / 2, mysz.Width, mysz.Height);
                }

                float myscale = 1f;
                // Images taller than they are wide (the integer quotient is then 0) scale to the
                // target height; all others scale to the target width. For example, 100 by 200
                // into 50 by 50 scales by 0.25 to 25 by 50 and is centred 12.5 in.
                float mwidthscale = mysz.Width / mysz.Height;
                if (1 > mwidthscale)
                {
                    myscale = ldrawRect.Height / mysz.Height;
                }
                else
                {
                    myscale = ldrawRect.Width / mysz.Width;
                }

                RectangleF myscaledrec = new RectangleF(ldrawRect.Location, new SizeF(mysz.Width * myscale, mysz.Height * myscale));
                myscaledrec.X = ldrawRect.X + ((ldrawRect.Width - myscaledrec.Width) / 2);
                myscaledrec.Y = ldrawRect.Y + ((ldrawRect.Height - myscaledrec.Height) / 2);

                // lets draw a border now
                // we need the x,y on a gray pen and add the with and height plus 2
                try
                {
                    // The frame sits one pixel outside the image on every side. A failure in
                    // either call goes to Report.Err, and the row still gets its grid line.
                    pDC.DrawRectangle(cGridPen, myscaledrec.X - 1, myscaledrec.Y - 1, myscaledrec.Width + 2, myscaledrec.Height + 2);
                    pDC.DrawImage(pImage, myscaledrec);
                }
                catch (System.Exception lEx)
                {
                    DradeZa.Util.PDFUtil.Report.Err(lEx);
                }
            }

            // Draw in the bottom line
            pDC.DrawLine(cGridPen, cHeaderRectangle.Left, cHeaderRectangle.Top + lVertOffset, cHeaderRectangle.Right, cHeaderRectangle.Top + lVertOffset);
        }

        static internal int CalcRowYOffset(int pIndex)
        {
            // Screen y of row pIndex, with the header height appearing twice in the sum. For
            // example, Index 2, row 54, header 25 and top 190 give 108 + 25 + 190 + 25 = 348.
            return (pIndex * sRowHeight) + sColumnHeaderHeight + sTopBorder + sColumnHeaderHeight;
        }

        /// <summary>
        /// Sort based on the the column logic.
        /// For the given rows fa1 and fa2 a -1 return show fa1 should come before fa2, a 0 return means equal 
        /// a 1 return says fa1 should come after fa2
        /// </summary>
        static public int Compare(FARow fa1, FARow fa2)
        {
            int lReturnVal = 0;
           
            // The result depends on the static sort column and direction at the moment of the
            // call, so the new order appears only after TitleSortClick runs and the rows are
            // sorted again. Ties fall through to the next key in the order listed in each case.
            switch (sColumnSortUsed)
            {
                case FAColumnSort.none:
                    // With no sort column, every pair reports 1, whatever order the arguments come
                    // in.
                    lReturnVal = 1;
                    break;
                case FAColumnSort.filename:
                    // A mixed folder and file pair is settled here with -1 or 1, so the later
                    // tie-breakers see a nonzero result and leave it as it is.
                    if (fa1.IsPackageFolder && fa2.IsFileAttachment)
                    {
                        lReturnVal = -1; // FolderName   < FileName
                    }
                    else if (fa1.IsFileAttachment && fa2.IsPackageFolder)
                    {
                        lReturnVal = 1; // FileName     > FolderName
                    }
                    else
                    {
                        lReturnVal = string.Compare(fa1.FileName, fa2.FileName, StringComparison.OrdinalIgnoreCase); // compare the Filename/FolderName
                    }

                    if (lReturnVal == 0)
                    {
                        lReturnVal = fa1.ModDate.CompareTo(fa2.ModDate); // if they are the same file name compare the modification dates
                    }

                    if (lReturnVal == 0)
                    {
                        lReturnVal = fa1.FileSize.CompareTo(fa2.FileSize); // if the file names and the modification dates are the same compare the sizes
                    }
                    break;

                case FAColumnSort.description:
                    if (fa1.IsPackageFolder && fa2.IsFileAttachment)
                    {
                        lReturnVal = -1;
                    }
                    else if (fa1.IsFileAttachment && fa2.IsPackageFolder)
                    {
                        lReturnVal = 1;
                    }
                    else
                    {
                        lReturnVal = string.Compare(fa1.Description, fa2.Description, StringComparison.OrdinalIgnoreCase);
                    }

                    if (lReturnVal == 0) // if the descriptions are the same, sort by file name
                    {
                        lReturnVal = string.Compare(fa1.FileName, fa2.FileName, StringComparison.OrdinalIgnoreCase);
                    }

                    if (lReturnVal == 0) // if the names are the same, sort by mod date
                    {
                        lReturnVal = fa1.ModDate.CompareTo(fa2.ModDate); 
                    }

                    if (lReturnVal == 0) // mod dates the same, sort file size
                    {
                        lReturnVal = fa1.FileSize.CompareTo(fa2.FileSize); 
                    }
                    break;

                case FAColumnSort.modified:
                    // The modified sort has no folder check, so folders and files mix by date.
                    lReturnVal = fa1.ModDate.CompareTo(fa2.ModDate);

                    if (lReturnVal == 0) // if the mode date are the same, sort by file name
                    {
                        lReturnVal = string.Compare(fa1.FileName, fa2.FileName, StringComparison.OrdinalIgnoreCase);
                    }

                    if (lReturnVal == 0) // if name is the same, sort by file size
                    {
                        lReturnVal = fa1.FileSize.CompareTo(fa2.FileSize);
                    }

                    break;

                case FAColumnSort.size:
                    if (fa1.IsPackageFolder && fa2.IsFileAttachment)
                    {
                        lReturnVal = -1;
                    }
                    else if (fa1.IsFileAttachment && fa2.IsPackageFolder)
                    {
                        lReturnVal = 1;
                    }
                    else
                    {
                        // Folders report a FileSize of -1, so two folders tie here and are ordered
                        // by name.
                        lReturnVal = fa1.FileSize.CompareTo(fa2.FileSize);
                    }
                    
                    if (lReturnVal == 0) // if the sizes the same, sort by filename
                    {
                        lReturnVal = string.Compare(fa1.FileName, fa2.FileName, StringComparison.OrdinalIgnoreCase);
                    }

                    if (lReturnVal == 0)// if the names are the same, sort by modified date
                    {
                        lReturnVal = fa1.ModDate.CompareTo(fa2.ModDate); 
                    }

                    break;
            }

            // Package folders stay before file attachments in a reversed sort too.
            bool bFolderFirst = sColumnSortUsed != FAColumnSort.modified && sColumnSortUsed != FAColumnSort.none &&
                                ((fa1.IsPackageFolder && fa2.IsFileAttachment) || (fa1.IsFileAttachment && fa2.IsPackageFolder));
            // Descending negates the result, except for a folder and file pair under filename,
            // description or size. For example, a folder against a file returns -1 in both
            // directions, so folders lead either way.
            if (sColumnSortureDown && !bFolderFirst)
            {
                return lReturnVal * -1;
            }

            return lReturnVal;
        }

        internal bool IsOverSizer(Point pMouseLocation)
        {
            return cSizerRectangle.Contains(pMouseLocation);
        }

        internal bool PressedSort(Point pMouseDownLocatoin)
        {
            // Any point in a sortable column's header counts, including the grip area that
            // IsOverSizer also reports.
            return (cSortable && cHeaderRectangle.Contains(pMouseDownLocatoin));
        }

        /// <summary>
        /// Clicking the active sort column flips its direction; clicking another column makes it
        /// the sort column, ascending. Only the static state changes here; rows are reordered when
        /// Compare is used again.
        /// </summary>
        internal void TitleSortClick()
        {
            if (sColumnSortUsed == cColumnSort)
            {
                sColumnSortureDown = !sColumnSortureDown;
            }
            else
            {
                sColumnSortUsed = cColumnSort;
                sColumnSortureDown = false;
            }
        }

        #endregion
    }
}
