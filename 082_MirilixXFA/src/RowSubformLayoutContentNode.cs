/*
 * Lays out one table row. Each added cell is placed to the right of the cells before it at the top
 * inset, and the row tracks its tallest cell so far. The owning table hands the row a column-width
 * list, and each new cell's aligned width is set from its position in that list. AdjustColumns
 * later rewrites cell widths and x positions from the table's final widths, honouring column
 * spans, and then asks the parent table to refit the row. CalculateExpansion reports the size the
 * row would take with a candidate cell: widths add up and the height is that of the tallest cell.
 */
using Mirilix.XFA.DOMForm;
using Mirilix.XFA.DOMLayout;
using Mirilix.XFA.DOMTemplate;
using System.Collections.Generic;

namespace Mirilix.XFA
{
    namespace DOMLayout
    {
        internal class RowSubformLayoutContentNode : SubformLayoutContentNode
        {

            /// <summary>
            /// SetColumnWidths stores the list it is given rather than a copy, so this is the
            /// table's own list; it is null when the table parsed no widths.
            /// </summary>
            private List<Measurement> _columnWidths;
            /// <summary>
            /// Running maximum of the heights of cells added through AddContent or ForceAddContent;
            /// it only ever grows.
            /// </summary>
            private Measurement rowMaxHeight = 0;

            public RowSubformLayoutContentNode(FormDOMElement fde)
                : base(fde, false)
            {
            }
            /// <summary>
            /// A row left at Default is kept intact within a content area; an explicitly set keep
            /// value is left alone.
            /// </summary>
            override protected void SetKeepIntactDefault()
            {
                if (_keep.Intact == AreaConstraint.Default)
                    _keep.Intact = AreaConstraint.ContentArea;
            }
            public override bool AddContent(LayoutContentNode pContent)
            {
                Measurement contentW = null;
                Measurement contentH = null;

                contentW = pContent.AbsoluteW;
                contentH = pContent.AbsoluteH;
                // A refused fit leaves the cell unplaced and unadded and reports false to the
                // caller.
                if (!FitAndExpand(pContent, contentW, contentH)) return false;

                // CurrentW is read after the fit has grown the row to include this cell, so
                // subtracting the cell width gives its left edge. For example, inset 0, an earlier
                // 2in cell and a new 3in cell give 0 + 5 - 3 = 2in.
                pContent.RelativeX = Margin.LeftInset + CurrentW - contentW;
                pContent.RelativeY = MarginTopInset;

                if (contentH > rowMaxHeight)
                    rowMaxHeight = contentH;

                // The new cell gets the tallest height seen so far, but earlier cells keep the
                // smaller value they got until AdjustRows aligns them all.
                pContent.AlignedH = rowMaxHeight;

                // Must run before base.AddContent, because SetNextColumnWidth uses the current
                // child count as the new cell's column index.
                SetNextColumnWidth(pContent);

                return base.AddContent(pContent);
            }
            /// <summary>
            /// Places the cell the same way as AddContent, but the fit cannot be refused and the
            /// base result is discarded.
            /// </summary>
            public override void ForceAddContent(LayoutContentNode pContent)
            {
                Measurement contentW = null;
                Measurement contentH = null;

                contentW = pContent.AbsoluteW;
                contentH = pContent.AbsoluteH;
                ForceFitAndExpand(pContent, contentW, contentH);

                pContent.RelativeX = Margin.LeftInset + CurrentW - contentW;
                pContent.RelativeY = MarginTopInset;

                if (contentH > rowMaxHeight)
                    rowMaxHeight = contentH;

                pContent.AlignedH = rowMaxHeight;

                SetNextColumnWidth(pContent);

                base.AddContent(pContent);
            }

            /// <summary>
            /// Gives the row and every cell the final tallest height, so cells added before a
            /// taller one line up with it.
            /// </summary>
            public void AdjustRows()
            {
                AlignedH = rowMaxHeight;

                foreach (LayoutElement LE in ChildNodes)
                {
                    (LE as LayoutContentNode).AlignedH = rowMaxHeight;
                }
            }

            public void SetColumnWidths(List<Measurement> pColumnWidths)
            {
                _columnWidths = pColumnWidths;
            }
            /// <summary>
            /// Uses the entry at index ChildNodes.Count; a negative entry makes the cell keep its
            /// own width. With no list, or more cells than entries, AlignedW is left untouched.
            /// </summary>
            private void SetNextColumnWidth(LayoutContentNode pContent)
            {
                if (_columnWidths != null && _columnWidths.Count > ChildNodes.Count)
                {
                    if (_columnWidths[ChildNodes.Count] >= 0)
                        pContent.AlignedW = _columnWidths[ChildNodes.Count];
                    else
                        pContent.AlignedW = pContent.AbsoluteW;
                }
            }
            /// <summary>
            /// Returns the listed width for the next cell, or COLUMN_GROWABLE when the list is
            /// missing or already used up.
            /// </summary>
            public Measurement GetNextColumnWidth()
            {
                if (_columnWidths != null && _columnWidths.Count > ChildNodes.Count)
                    return _columnWidths[ChildNodes.Count];
                else
                    return COLUMN_GROWABLE;
            }
            /// <summary>
            /// Walks the cells left to right. Each cell consumes colspan entries of adjustedWidths,
            /// or all remaining entries when colspan is -1, and sums the non-negative ones into its
            /// width. For example, widths 1, 2, 3 with cells of colspan 2 and 1 give widths 3 and 3
            /// at x 0 and 3, total 6. Cells past the last listed column use their form width, or
            /// their natural width when that is zero. The parent, which must be a
            /// TableSubformLayoutContentNode, then refits the row at the summed width.
            /// </summary>
            public void AdjustColumns(IReadOnlyList<Measurement> adjustedWidths)
            {
                int columnsDone = 0;
                Measurement x = 0;
                Measurement w = 0;

                for (int childrenCount = 0; childrenCount < ChildrenCount; ++childrenCount)
                {
                    int colspan = (ChildNodes[childrenCount].TemplateElement as Container).ColSpan.Value;

                    if (columnsDone < adjustedWidths.Count)
                    {
                        int colsAccounted = 0;

                        (ChildNodes[childrenCount] as LayoutContentNode).AlignedW = 0;
                        // A colspan of 0 consumes no columns, so that cell gets width 0 and x does
                        // not advance.
                        for (; (columnsDone < adjustedWidths.Count) && ((colsAccounted < colspan) || (colspan == -1)); ++columnsDone, colsAccounted++)
                        {
                            if (adjustedWidths[columnsDone] >= 0)
                                (ChildNodes[childrenCount] as LayoutContentNode).AlignedW += adjustedWidths[columnsDone];
                        }

                        (ChildNodes[childrenCount] as LayoutContentNode).RelativeX = x;
                        x += (ChildNodes[childrenCount] as LayoutContentNode).AlignedW;
                    }
                    else
                    {
                        (ChildNodes[childrenCount] as LayoutContentNode).RelativeX = x;
                        if (ChildNodes[childrenCount].FormDOMElement.Width != 0)
                            (ChildNodes[childrenCount] as LayoutContentNode).AlignedW = ChildNodes[childrenCount].FormDOMElement.Width;
                        else
                            (ChildNodes[childrenCount] as LayoutContentNode).AlignedW = ChildNodes[childrenCount].FormDOMElement.NaturalWidth;

                        x += (ChildNodes[childrenCount] as LayoutContentNode).AlignedW;
                    }

                    w += (ChildNodes[childrenCount] as LayoutContentNode).AlignedW;

                    // A cell spanning the rest of the row has already taken every remaining width,
                    // so the cells after it are dropped and the walk ends.
                    if (colspan == -1)
                    {
                        // RemoveChild at the same index each pass shifts the later cells down, so
                        // the index just after this cell is removed until no cells follow it.
                        while (childrenCount + 1 < ChildrenCount)
                        {
                            RemoveChild(childrenCount + 1);
                        }

                        break;
                    }

                }//end children count

                (ImmediateParent as TableSubformLayoutContentNode).FitAndExpand(this, w, AbsoluteH);
            }
            /// <summary>
            /// Treats lcn as having size w by h, and appends that size when lcn is not yet a child.
            /// A fixed dimension keeps the row's current value, and with a fixed height newRowMax
            /// stays 0. Example: cells of 2x1 and 3x0.5 plus a 1x2 candidate, both dimensions
            /// growable, give w 6, h 2, newRowMax 2. newRowWidth is never written.
            /// </summary>
            protected override void CalculateExpansion(LayoutContentNode lcn, ref Measurement w, ref Measurement h, ref Measurement newRowMax, ref Measurement newRowWidth)
            {
                Measurement aw = 0;
                Measurement ah = 0;
                Measurement currentW = 0;
                Measurement currentH = 0;
                Measurement maxH = 0;
                bool useNewVals = true;

                foreach (LayoutElement le in ChildNodes)
                {
                    if (object.ReferenceEquals(le, lcn))
                    {
                        aw = w;
                        ah = h;
                        useNewVals = false;
                    }
                    else
                    {
                        aw = le.AbsoluteW;
                        ah = le.AbsoluteH;
                    }

                    if (_isWGrowable)
                    {
                        currentW += aw;
                    }
                    else
                    {
                        currentW = _currentW;
                    }
                    if (_isHGrowable)
                    {
                        if (ah > maxH)
                        {
                            maxH = ah;
                            currentH = maxH;
                        }
                    }
                    else
                    {
                        currentH = _currentH;
                    }
                }

                if (useNewVals)
                {
                    if (_isWGrowable)
                    {
                        currentW += w;
                    }
                    else
                    {
                        currentW = _currentW;
                    }
                    if (_isHGrowable)
                    {
                        if (h > maxH)
                        {
                            maxH = h;
                            currentH = maxH;
                        }
                    }
                    else
                    {
                        currentH = _currentH;
                    }
                }

                w = currentW;
                h = currentH;
                newRowMax = maxH;
            }

            /// <summary>
            /// Returns -1 for every argument.
            /// </summary>
            public override int FindSplitStart(LayoutContentNode afterSplit, bool isNewPage)
            {
                return -1;
            }
            /// <summary>
            /// Always 0, since every cell is placed at the same vertical offset within the row.
            /// </summary>
            public override Measurement GetLayoutLocationH(LayoutContentNode pNewContent)
            {
                return 0;
            }
        }
    }

}
