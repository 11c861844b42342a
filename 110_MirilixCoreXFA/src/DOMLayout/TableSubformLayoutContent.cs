/*
 * TableSubformLayoutContent lays out a table subform as stacked rows and sizes its columns. Column
 * widths come from the subform's space-separated columnWidths. Adjust walks the previousPart chain
 * from this part back to the first, collecting every row and padding the widths list so it has one
 * entry per cell of the widest row. FindAdjustedColumnWidths then turns growable columns into the
 * widest single-span cell in that column. The same adjusted list is given to every part, and each
 * part's AdjustRows applies it to its row layouts. Row placement and expansion work as in the
 * top-to-bottom layout.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.XFA.DOMHierarchy;

namespace Mirilix.Core.XFA.DOMLayout
{
    class TableSubformLayoutContent : SubformLayoutContent
    {
        private List<Measurement> columnWidths;
        private List<Measurement> _adjustedWidths;
        /// <summary>
        /// Link to the earlier part of the same table, set by SetPreviousPart; Adjust follows these
        /// links until one is null.
        /// </summary>
        private TableSubformLayoutContent previousPart;
        public TableSubformLayoutContent(SubForm pSubform) : base(pSubform, false)
        {
            this.InitColumnWidths(pSubform);
        }
        protected override void SetKeepIntactDefaults()
        {
            if (_keep.intact == AreaConstraint.Default)
            {
                _keep.intact = AreaConstraint.none;
            }
        }

        public void SetPreviousPart(TableSubformLayoutContent prev)
        {
            previousPart = prev;
        }

        /// <summary>
        /// The distances between each columns. 
        /// This field is only to be set after the first pass layout.
        /// The value is a list of length N for a table with N columns.
        /// </summary>
        /// <value>The adjusted widths.</value>
        public List<Measurement> AdjustedWidths
        {
            get { return _adjustedWidths; }
            set { _adjustedWidths = value; }
        }

        public override bool AddContent(LayoutContent pContent)
        {
            Measurement contentW = null, contentH = null;
            contentW = pContent.RotatedW;
            contentH = pContent.RotatedH;

            if (!FitAndExpand(pContent, contentW, contentH, true))
                return false;

            pContent.RelativeX = _margin.leftInset;
            // The bottom of the new row meets the expanded current height, measured below the top
            // inset. With top inset 2, CurrentH 50 and row 10, the row starts at 42.
            pContent.RelativeY = (float)(MarginTopInset + CurrentH) - (float)contentH;

            return base.AddContent(pContent);

        }

        /// <summary>
        /// Forced rows skip the fit check; like AddContent they are left-aligned at the left inset.
        /// </summary>
        public override void ForceAddContent(LayoutContent pContent, bool anchorAdjusted = false)
        {
            Measurement contentW = null, contentH = null;
            contentW = pContent.RotatedW;
            contentH = pContent.RotatedH;

            ForceFitAndExpand(pContent, contentW, contentH);
            pContent.RelativeX = _margin.leftInset;
            pContent.RelativeY = (float)(MarginTopInset + CurrentH) - (float)contentH;
            base.AddContent(pContent);
        }

        public override void AddSplitContent(LayoutContent pContent, bool anchorAdjusted = false)
        {
            ForceAddContent(pContent, anchorAdjusted);
        }

        /// <summary>
        /// Adding a new content. Only used in table.
        /// Note the "w" and "h" does not include paddings and margins.
        /// </summary>
        /// <param name="lcn">Lcn.</param>
        /// <param name="w">W.</param>
        /// <param name="h">H.</param>
        /// <param name="newRowMax">Maximum width of all rows, including the new one.</param>
        /// <param name="newRowWidth">Width of all rows, including the new one.</param>
        protected override void CalculateExpansion(LayoutContent lcn, ref Measurement w, ref Measurement h, ref Measurement newRowMax, ref Measurement newRowWidth)
        {
            Measurement nw = 0f, nh = 0f;
            Measurement maxWidth = 0f, totalHeight = 0f;
            bool isNewRow = true;
            foreach (LayoutContent lt in ChildContent)
            {
                if (lt == lcn)
                {
                    nw = w;
                    nh = h;
                    isNewRow = false;
                }
                else
                {
                    nw = lt.RotatedW;
                    nh = lt.RotatedH;
                }
                if (this._isWGrowable)
                {
                    if (nw > maxWidth)
                        maxWidth = nw;
                }
                else
                    maxWidth = _currentW;
                if (this._isHGrowable)
                    totalHeight += nh;
                else
                    totalHeight = _currentH;


            }
            if (isNewRow)
            {
                if (this._isWGrowable)
                {
                    if (w > maxWidth)
                        maxWidth = w;
                }
                else
                    maxWidth = _currentW;

                totalHeight += h;
            }
            w = maxWidth;
            h = totalHeight;
        }
        /// <summary>
        /// The text is split on single spaces and empty pieces are dropped, so "1in  2in" yields
        /// two widths. If the subform has no columnWidths, the list stays null.
        /// </summary>
        private void InitColumnWidths(SubForm pSubform)
        {
            if (pSubform.columnWidths != null)
            {
                string[] strArr = pSubform.columnWidths.ToString().Split(new string[] { " " }, System.StringSplitOptions.None);
                columnWidths = new List<Measurement>();
                for (int i = 0; i < strArr.Length; i++)
                {
                    if (!String.IsNullOrWhiteSpace(strArr[i]))
                        columnWidths.Add(new Measurement(strArr[i]));
                }
            }
        }
        /// <summary>
        /// Returns null when the subform had no columnWidths and Adjust has not run yet.
        /// </summary>
        public List<Measurement> GetColumnWidths()
        {
            return columnWidths;
        }
        /// <summary>
        /// Covers only this part and the parts before it, so calling it on the last part of a table
        /// reaches all rows. Afterwards every part shares one columnWidths list and one adjusted
        /// list.
        /// </summary>
        public void Adjust()
        {

            // Adjust adjust each parts of the table's columnWidths 
            // Treat the very first (most left) subform as the master subform
            if ((FormDOMElement as SubForm).columnWidths != null)
            {
                string[] strArr = (FormDOMElement as SubForm).columnWidths.ToString().Split(new string[] { " " }, System.StringSplitOptions.None);
                columnWidths = new List<Measurement>();
                for (int i = 0; i < strArr.Length; i++)
                {
                    if (!String.IsNullOrWhiteSpace(strArr[i]))
                        columnWidths.Add(new Measurement(strArr[i]));
                }
            }
            else
                columnWidths = new List<Measurement>(ChildrenCount);

            List<LayoutContent> allRows = new List<LayoutContent>();
            List<TableSubformLayoutContent> allRowsParent = new List<TableSubformLayoutContent>();

            TableSubformLayoutContent next = this;
            // Missing columns are padded with -1 entries. For columnWidths "1in 2in" and a row of
            // three cells, a third -1 entry is added.
            int count = columnWidths.Count;
            while (true)
            {
                allRowsParent.Add(next);
                foreach (LayoutContent row in next.ChildContent)
                {
                    allRows.Add(row);
                    if (row.ChildrenCount > count)
                    {
                        for (; count < row.ChildrenCount; count++)
                            columnWidths.Add(new Measurement(-1));
                    }
                }

                // Fill subform.columnWidths
                next.columnWidths = columnWidths;

                if (next.previousPart == null)
                    break;
                else
                    next = next.previousPart;
            }

            // Calculate the most appropriate column widths
            _adjustedWidths = FindAdjustedColumnWidths(allRows);

            // With the adjusted width, the table is adjusted
            foreach(TableSubformLayoutContent layout in allRowsParent)
            {
                layout._adjustedWidths = _adjustedWidths;
                layout.AdjustRows();
            }

        }
        /// <summary>
        /// Relies on _adjustedWidths, which Adjust sets on every part of the table.
        /// </summary>
        public void AdjustRows()
        {
            // For each rows, apply the adjustedWidths
            // Table does not care about subforms containing rows.
            for (int i = 0; i < ChildrenCount; i++)
            {
                if (ChildNodes[i] is RowSubformLayoutContent)
                {
                    (ChildNodes[i] as RowSubformLayoutContent).AdjustColumns(_adjustedWidths);
                }
            }

        }

        /// <summary>
        /// Returns one width per column, converted to inches. A growable column takes the largest
        /// RotatedW of any cell at that index whose ColSpan is 1, or 0 if there is none. For cell
        /// widths 30 and 45, plus a two-column cell of 60, the column becomes 45.
        /// </summary>
        private List<Measurement> FindAdjustedColumnWidths(List<LayoutContent> allRows)
        {
            List<Measurement> adjustcolumnWidths = new List<Measurement>();
            var maxColWidth = new Measurement("-1mm");
            for (int i = 0; i < columnWidths.Count; i++)
            {
                adjustcolumnWidths.Add(new Measurement(columnWidths[i].ValueInInch, MeasurementUnits.inch));// in case -1 is stored in the column width
                if (columnWidths[i] == COLUMN_GROWABLE)
                {
                    Measurement maxWidth = 0f;
                    for (int r = 0; r < allRows.Count; r++)
                    {
                        // Rows shorter than the column index are skipped, and cells spanning
                        // several columns are ignored so they do not widen a single column.
                        if (allRows[r].ChildrenCount > i && allRows[r].ChildContent[i].RotatedW > maxWidth && allRows[r].ChildContent[i].ColSpan == 1)
                        {
                            maxWidth = allRows[r].ChildContent[i].RotatedW;
                        }
                    }
                    adjustcolumnWidths[i] = maxWidth;
                }
            }

            return adjustcolumnWidths;
        }

        /// <summary>
        /// The next row starts at the current height, directly below the rows already placed.
        /// </summary>
        public override Measurement GetLayoutLocationH(LayoutContent pNewContent)
        {
            return _currentH;
        }

    }
}
