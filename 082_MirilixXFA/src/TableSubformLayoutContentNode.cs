/*
 * Lays out a table as rows stacked top to bottom and hands every row it receives the column-width
 * list parsed from the template's columnWidths value. A table laid out in several parts is linked
 * backwards through SetPreviousPart. Adjust on a part gathers the rows of that part and every
 * earlier one, and pads the width list to the widest row. It then resolves growable columns from
 * the widest single-span cell and has every row realign its cells. CalculateExpansion sizes the
 * table with a candidate row: widest row for width, summed heights for height.
 */
using System.Collections.Generic;
using Mirilix.XFA.DOMForm;
using Mirilix.XFA.DOMLayout;
using Mirilix.XFA.DOMTemplate;

namespace Mirilix.XFA
{
    namespace DOMLayout
    {
        internal class TableSubformLayoutContentNode : SubformLayoutContentNode
        {
            /// <summary>
            /// Null when the template has no columnWidths; after Adjust, every part in the chain
            /// refers to the same list instance.
            /// </summary>
            private List<Measurement> columnWidths;
            /// <summary>
            /// Link to the earlier part of the same table; Adjust follows these links until it
            /// reaches null, so the chain must end.
            /// </summary>
            private TableSubformLayoutContentNode previousPart;

            public TableSubformLayoutContentNode(FormDOMElement fde)
                : base(fde, false)
            {
                // Runs in the constructor so rows added later already receive the template widths.
                InitColumnWidths();
            }
            override protected void SetKeepIntactDefault()
            {
                if (_keep.Intact == AreaConstraint.Default)
                    _keep.Intact = AreaConstraint.None;
            }

            public void SetPreviousPart(TableSubformLayoutContentNode prev)
            {
                previousPart = prev;
            }
            public override bool AddContent(LayoutContentNode pContent)
            {
                Measurement contentW = null;
                Measurement contentH = null;

                contentW = pContent.AbsoluteW;
                contentH = pContent.AbsoluteH;
                if (!FitAndExpand(pContent, contentW, contentH)) return false;

                pContent.RelativeX = Margin.LeftInset;
                // CurrentH after the fit includes this row, so subtracting its height puts it just
                // under the earlier rows. For example, top inset 0 and rows of 1in and 0.5in put
                // the second row at 1in.
                pContent.RelativeY = MarginTopInset + CurrentH - contentH;

                // The row receives the list itself; Adjust later assigns a new list to the table,
                // but rows added earlier keep the one they were given.
                if (pContent is RowSubformLayoutContentNode)
                    (pContent as RowSubformLayoutContentNode).SetColumnWidths(columnWidths);

                return base.AddContent(pContent);
            }
            public override void ForceAddContent(LayoutContentNode pContent)
            {
                Measurement contentW = null;
                Measurement contentH = null;

                contentW = pContent.AbsoluteW;
                contentH = pContent.AbsoluteH;
                ForceFitAndExpand(pContent, contentW, contentH);

                pContent.RelativeX = Margin.LeftInset;
                pContent.RelativeY = MarginTopInset + CurrentH - contentH;

                if (pContent is RowSubformLayoutContentNode)
                    (pContent as RowSubformLayoutContentNode).SetColumnWidths(columnWidths);

                base.AddContent(pContent);
            }
            /// <summary>
            /// Same scheme as the stacking node: for lcn the proposed size replaces its own, a
            /// missing lcn is added at the end, and growable width takes the widest row while
            /// height sums the rows.
            /// </summary>
            protected override void CalculateExpansion(LayoutContentNode lcn, ref Measurement w, ref Measurement h, ref Measurement newRowMax, ref Measurement newRowWidth)
            {
                Measurement aw = 0;
                Measurement ah = 0;
                Measurement currentW = 0;
                Measurement currentH = 0;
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
                        if (aw > currentW)
                        {
                            currentW = aw;
                        }
                    }
                    else
                    {
                        currentW = _currentW;
                    }
                    if (_isHGrowable)
                    {
                        currentH += ah;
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
                        if (w > currentW)
                            currentW = w;
                    }
                    else
                    {
                        currentW = _currentW;
                    }
                    currentH += h;
                }

                w = currentW;
                h = currentH;
            }
            /// <summary>
            /// Splits on single spaces and skips empty tokens, so two widths separated by a double
            /// space still yield two entries; each token is parsed by the Measurement constructor.
            /// </summary>
            private void InitColumnWidths()
            {
                if ((TemplateElement as SubForm).ColumnWidths != null)
                {
                    string[] s = (TemplateElement as SubForm).ColumnWidths.ToString().Split(new string[] { " " }, System.StringSplitOptions.None);
                    columnWidths = new List<Measurement>();
                    for (int i = 0; i < s.Length; i++)
                    {
                        if (!string.IsNullOrWhiteSpace(s[i]))
                        {
                            columnWidths.Add(new Measurement(s[i]));
                        }
                    }
                }
            }

            public List<Measurement> GetColumnWidths()
            {
                return columnWidths;
            }
            /// <summary>
            /// Rebuilds the list from the template, or starts from an empty one, so repeated calls
            /// do not pile up padding entries.
            /// </summary>
            public void Adjust()
            {
                if ((TemplateElement as SubForm).ColumnWidths != null)
                {
                    string[] s = (TemplateElement as SubForm).ColumnWidths.ToString().Split(new string[] { " " }, System.StringSplitOptions.None);
                    columnWidths = new List<Measurement>();
                    for (int i = 0; i < s.Length; i++)
                    {
                        if (!string.IsNullOrWhiteSpace(s[i]))
                        {
                            columnWidths.Add(new Measurement(s[i]));
                        }
                    }
                }
                else
                {
                    columnWidths = new List<Measurement>(ChildrenCount);
                }

                List<LayoutElement> rows = new List<LayoutElement>();
                List<TableSubformLayoutContentNode> tableParts = new List<TableSubformLayoutContentNode>();
                TableSubformLayoutContentNode part = this;
                int numWidths = columnWidths.Count;

                //gather tree
                while (true)
                {
                    tableParts.Add(part);
                    foreach (LayoutElement le in part.ChildNodes)
                    {
                        rows.Add(le);

                        // A row with more cells than known widths pads the list with -1 entries,
                        // one per missing column; for example, two template widths and a four-cell
                        // row add two.
                        if (le.ChildrenCount > numWidths)
                        {
                            while (numWidths < le.ChildrenCount)
                            {
                                columnWidths.Add(new Measurement((float)-1));
                                numWidths++;
                            }
                        }
                    }

                    // Every visited part gets this same list instance, so padding added while
                    // visiting a later part is seen by all of them.
                    part.columnWidths = columnWidths;

                    if (part.previousPart == null)
                        break;
                    else
                        part = part.previousPart;

                }//end tree

                // Widths are computed once from the rows of every part, so all parts realign to
                // identical columns.
                List<Measurement> adjustedWidths = FindAdjustedColumnWidths(rows);

                foreach (TableSubformLayoutContentNode tableLine in tableParts)
                {
                    tableLine.AdjustRows(adjustedWidths);
                }
            }

            /// <summary>
            /// Every child must be a RowSubformLayoutContentNode; any other child makes the cast
            /// yield null and the call throw.
            /// </summary>
            private void AdjustRows(List<Measurement> adjustedWidths)
            {
                for (int rowIdx = 0; rowIdx < ChildrenCount; ++rowIdx)
                {
                    (ChildNodes[rowIdx] as RowSubformLayoutContentNode).AdjustColumns(adjustedWidths);
                }
            }
            /// <summary>
            /// Copies each width converted to inches. A growable column instead takes the widest
            /// cell at that child index, among rows that have such a cell spanning exactly one
            /// column, or 0 when none qualifies. For example, cells of 1.5in and 2in give 2in. The
            /// child index stands in for the column index, so a spanning cell earlier in a row
            /// changes which cell is compared.
            /// </summary>
            private List<Measurement> FindAdjustedColumnWidths(List<LayoutElement> allRows)
            {
                List<Measurement> result = new List<Measurement>();
                for (int colIdx = 0; colIdx < columnWidths.Count; ++colIdx)
                {
                    result.Add(new Measurement(columnWidths[colIdx].ValueInInch, MeasurementUnits.inch));

                    if (columnWidths[colIdx] == LayoutContentNode.COLUMN_GROWABLE)
                    {
                        Measurement largest = 0;
                        for (int rowIdx = 0; rowIdx < allRows.Count; ++rowIdx)
                        {
                            if (allRows[rowIdx].ChildrenCount > colIdx && allRows[rowIdx].ChildNodes[colIdx].AbsoluteW > largest
                                && (allRows[rowIdx].ChildNodes[colIdx].TemplateElement as Container).ColSpan.Value == 1)
                            {
                                largest = allRows[rowIdx].ChildNodes[colIdx].AbsoluteW;
                            }
                        }
                        result[colIdx] = largest;
                    }

                }

                return result;
            }
            /// <summary>
            /// The next row's vertical location is the height already filled.
            /// </summary>
            public override Measurement GetLayoutLocationH(LayoutContentNode pNewContent)
            {
                return _currentH;
            }

        }
    }
}
