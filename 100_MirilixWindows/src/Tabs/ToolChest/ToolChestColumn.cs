/*
 * Describes one column of a detail list (title, start x, width, minimum width, whether the user
 * can drag its border) and paints its header and cell text at that position. Static helpers lay a
 * column list out across a total width, hit-test the mouse against right-hand borders, and
 * redistribute widths during a border drag. Each column after the first starts where the previous
 * one ends, so layouts are computed in list order from column 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.UI;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;

namespace Mirilix.Windows.Tabs.ToolChest
{
    public class ToolChestColumn
    {
        #region Constructors and Fields

        /// <summary>
        /// Unscaled value; DrawHeader passes it through FormsUtil.ScaleUIHiRes.
        /// </summary>
        public const int HEADER_HEIGHT = 18;
        /// <summary>
        /// Hit tolerance around a right border: a distance of 4 counts as a hit, 5 does not.
        /// </summary>
        private const int COLUMN_BORDER_COORD_COMPARISON_DELTA = 5;

        private int m_iIndex;
        private string m_sTitle;
        private int m_iStart;
        private int m_iWidth;
        private int m_iMinWidth;
        private bool m_bSizeable;

        /// <summary>
        /// The width is raised to pMinWidth when smaller; Start begins at 0 until a layout call
        /// sets it.
        /// </summary>
        public ToolChestColumn(int pIndex, string pTitle, int pWidth, int pMinWidth, bool pSizeable)
        {
            m_iIndex = pIndex;
            m_sTitle = pTitle;
            m_iMinWidth = pMinWidth;
            m_bSizeable = pSizeable;
            if (pWidth < pMinWidth)
            {
                pWidth = pMinWidth;
            }
            m_iWidth = pWidth;
            m_iStart = 0;
        }

        #endregion

        #region Misc Methods and Properties

        /// <summary>
        /// Column 0 gets a fixed width; the rest share what remains in proportion to their current
        /// widths. If no space remains, the other columns keep their old positions. If the total is
        /// below the sum of all minimum widths, they keep their widths and are only re-stacked. A
        /// column whose scaled width would fall below its minimum keeps its current width, not its
        /// minimum. Example: 600 remaining, widths 100 and 200 become 200 and 400.
        /// </summary>
        internal static void SetSizes(IList<ToolChestColumn> pColumns, int pColumn0ItemSize, int pColumn0ItemSpacing, int pTotalWidth)
        {
            if (pColumns != null && pColumns.Count > 0)
            {
                // Example: item size 32 and spacing 4 give a first column 48 wide at x 0.
                pColumns[0].SetSize(0, pColumn0ItemSize + pColumn0ItemSpacing * 4);
                int iTotalWidth = pTotalWidth - (pColumns[0].Width + pColumns[0].Start);
                if (iTotalWidth <= 0) return;

                int iTotalWidthToResize = 0;
                for (int i = 1; i < pColumns.Count; i++)
                {
                    iTotalWidthToResize += pColumns[i].Width;
                }

                if (pTotalWidth < pColumns.Sum(col => col.MinWidth))
                {
                    for (int i = 1; i < pColumns.Count; i++)
                    {
                        pColumns[i].SetSize(pColumns[i - 1].Start + pColumns[i - 1].Width,
                            pColumns[i].Width);
                    }
                }
                else
                {
                    for (int i = 1; i < pColumns.Count; i++)
                    {
                        pColumns[i].SetSize(pColumns[i - 1].Start + pColumns[i - 1].Width,
                            iTotalWidth * (pColumns[i].Width / (double)iTotalWidthToResize) < pColumns[i].MinWidth
                                ? pColumns[i].Width
                                : (int)(iTotalWidth * (pColumns[i].Width / (double)iTotalWidthToResize)));
                    }
                }
            }
        }

        public void SetSize(int pStart, int pWidth)
        {
            m_iStart = pStart;
            m_iWidth = pWidth;
        }

        /// <summary>
        /// Fills a header strip of scaled height from the column's start at the top of pIconBounds
        /// and draws the title vertically centred; a sizeable column also gets a divider line at
        /// its left edge, down to the bottom of pIconBounds.
        /// </summary>
        public void DrawHeader(System.Drawing.Graphics g, System.Drawing.Rectangle pIconBounds, ITheme theme = null)
        {
            theme = theme ?? BBTheme.Theme;
            System.Drawing.Point lPos = new System.Drawing.Point(m_iStart, pIconBounds.Top);
            TextFormatFlags lFlags = TextFormatFlags.VerticalCenter;
            System.Drawing.Rectangle lTextBounds = new System.Drawing.Rectangle(lPos, new System.Drawing.Size(m_iWidth, FormsUtil.ScaleUIHiRes(HEADER_HEIGHT)));
            using (System.Drawing.SolidBrush lBrush = new System.Drawing.SolidBrush(theme.ControlFillColor))
            {
                g.FillRectangle(lBrush, lTextBounds);
            }
            DrawingUtil.DrawText(g, DockTabToolChest.DETAIL_HEADER_FONT, m_sTitle, lTextBounds, theme.PrimaryTextColor, lFlags);
            if (m_bSizeable)
            {
                using (System.Drawing.Pen lPen = new System.Drawing.Pen(theme.RecessedUIColor, FormsUtil.ScaleUIHiRes(1)))
                {
                    g.DrawLine(lPen, lPos, new System.Drawing.Point(m_iStart, pIconBounds.Bottom));
                }
            }
        }

        /// <summary>
        /// Draws nothing for empty text. The column's text box is clipped to the item box before
        /// pOffset is applied, so the offset shifts the clipped rectangle; a clip that comes out
        /// empty suppresses drawing.
        /// </summary>
        public void Draw(System.Drawing.Graphics g, System.Drawing.Rectangle pItemBox, System.Drawing.Point pOffset, string pText, ITheme theme = null)
        {
            theme = theme ?? BBTheme.Theme;
            if (!string.IsNullOrEmpty(pText))
            {
                System.Drawing.Point lLoc = new System.Drawing.Point(m_iStart, pItemBox.Top);
                TextFormatFlags lFlags = TextFormatFlags.WordBreak | TextFormatFlags.EndEllipsis | TextFormatFlags.TextBoxControl
                                         | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter;
                System.Drawing.Rectangle lTextBounds = new System.Drawing.Rectangle(lLoc, new System.Drawing.Size(m_iWidth, pItemBox.Height));
                lTextBounds.Intersect(pItemBox);
                if (!pOffset.IsEmpty)
                    lTextBounds.Location = new System.Drawing.Point(lTextBounds.X + pOffset.X, lTextBounds.Y + pOffset.Y);
                if (!lTextBounds.IsEmpty)
                    DrawingUtil.DrawText(g, DockTabToolChest.DETAIL_FONT, pText, lTextBounds, theme.PrimaryTextColor, lFlags);
            }
        }

        /// <summary>
        /// Returns the Index of the first sizeable column whose right border is within the
        /// tolerance of the point, or -1 when none is.
        /// </summary>
        internal static int GetMovingColumnIndex(IEnumerable<ToolChestColumn> pColumns, System.Drawing.Point pLocation)
        {
            foreach (var col in pColumns)
            {
                if (col.IsColumnBorderPoint(pLocation) && col.m_bSizeable)
                    return col.Index;
            }
            return -1;
        }

        /// <summary>
        /// Treats pResizingColumnIndex as a list position, so a column's Index must equal its
        /// position. The first and last columns, and any drag that would make the column narrower
        /// than its minimum, are ignored. The dragged column ends at the mouse x; the columns after
        /// it share pTotalWidth minus x in proportion to their widths, each at least its minimum.
        /// Example: total 1000, drag to 400, following widths 150 and 450 stay 150 and 450.
        /// </summary>
        internal static void ResizeColumns(IList<ToolChestColumn> pColumns, int pResizingColumnIndex, int pResizingColumnXPosition, int pTotalWidth)
        {
            if (pResizingColumnIndex == 0 || pResizingColumnIndex == (pColumns.Count - 1))
            {
                //we need to avoid first and last column
                return;
            }

            if (pResizingColumnXPosition - pColumns[pResizingColumnIndex].Start < pColumns[pResizingColumnIndex].MinWidth)
                return;

            int dNewWidth = pTotalWidth - pResizingColumnXPosition;
            int iTotalWidthToResize = 0;
            for (int i = pResizingColumnIndex + 1; i < pColumns.Count; i++)
            {
                iTotalWidthToResize += pColumns[i].Width;
            }

            pColumns[pResizingColumnIndex].SetSize(pColumns[pResizingColumnIndex].Start,
                pResizingColumnXPosition - pColumns[pResizingColumnIndex].Start);
            for (int i = pResizingColumnIndex + 1; i < pColumns.Count; i++)
            {
                pColumns[i].SetSize(pColumns[i - 1].Start + pColumns[i - 1].Width,
                    dNewWidth * ((double)pColumns[i].Width / iTotalWidthToResize) < pColumns[i].MinWidth
                        ? pColumns[i].MinWidth
                        : (int)(dNewWidth * ((double)pColumns[i].Width / iTotalWidthToResize)));
            }
        }

        /// <summary>
        /// Only the right edge (Start + Width) is tested, so a column's left edge is never a drag
        /// handle.
        /// </summary>
        private bool IsColumnBorderPoint(System.Drawing.Point pLocation)
        {
            return Math.Abs(pLocation.X - (Start + Width)) < COLUMN_BORDER_COORD_COMPARISON_DELTA;
        }

        /// <summary>
        /// Any column whose border is near the point counts, which lets callers pick a resize
        /// cursor without needing the index.
        /// </summary>
        public static bool IsAnyColumnBorderPoint(IEnumerable<ToolChestColumn> pColumns, System.Drawing.Point pLocation)
        {
            return GetMovingColumnIndex(pColumns, pLocation) != -1;
        }

        #endregion

        #region Properties

        public int Index
        {
            get { return m_iIndex; }
        }

        public int Start
        {
            get { return m_iStart; }
        }

        public int Width
        {
            get { return m_iWidth; }
        }

        public int MinWidth
        {
            get { return m_iMinWidth; }
        }
        #endregion
    }
}
