using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMRoots;

namespace Mirilix.Core.XFA.DOMLayout
{
    /// <summary>
    /// Base layout for table rows
    /// </summary>
    internal abstract class RowSubformLayoutContent : SubformLayoutContent
    {

        /// <summary>
        /// The tallest cell in the row so far. Each added cell is stretched to it, and AdjustRows
        /// applies it to all cells.
        /// </summary>
        protected Measurement rowMaxHeight = 0f;
        /// <summary>
        /// Null means no widths are set, so every column is growable.
        /// </summary>
        protected List<Measurement> _columnWidths;

        /// <summary>
        /// Constructor. Basically shares with subform layout content
        /// </summary>
        /// <param name="pSubform"></param>
        public RowSubformLayoutContent(SubForm pSubform) : base(pSubform, false)
        {
            // The widths come from the nearest table subform among the ancestors.
            InitColumnWidths(_fde.parent);
        }

        // row/table defaults to contentArea
        protected override void SetKeepIntactDefaults()
        {
            if (_keep.intact == AreaConstraint.Default)
            {
                _keep.intact = AreaConstraint.contentArea;
            }
        }

        /// <summary>
        /// Add content to the row.
        /// </summary>
        /// <param name="pContent">Content to add</param>
        /// <returns>Success (true) or failure (false)</returns>
        public override bool AddContent(LayoutContent pContent)
        {
            return base.AddContent(pContent);
        }

        public override void ForceAddContent(LayoutContent pContent, bool anchorAdjusted = false)
        {
            base.AddContent(pContent);
        }

        public void AdjustRows()
        {
            // Run this after all cells are added; cells added earlier kept the smaller maximum
            // height they had then.
            AlignedH = rowMaxHeight;

            foreach (LayoutElement eChild in ChildNodes)
            {
                (eChild as LayoutContent).RotatedH = rowMaxHeight;            
            }
        }

        /// <summary>
        /// Width of the next columns in the row
        /// </summary>
        /// <param name="pColSpan">Amount to span in column</param>
        protected Measurement GetNextColumnWidth(int pColSpan)
        {
            int childColSpan = 0;
            Measurement ret = 0f;
            int columns = 1;
            List<Measurement> columnWidths = _columnWidths;

            // Without column widths every cell keeps its own width.
            if (null == columnWidths) return COLUMN_GROWABLE;

            // The columns already used are the sum of the children's ColSpan. A span of -1 would
            // lower this count.
            for (int i = 0; i < ChildContent.Count(); i++)
            {
                columns = ChildContent[i].ColSpan;
                childColSpan += columns;
            }

            // Example: two columns used with span 2 takes columns 2 and 3, which needs at least
            // four widths. If any column falls outside the list, the whole span is growable.
            if (childColSpan + pColSpan - 1 < columnWidths.Count)
            {
                while (pColSpan > 0)
                {
                    // One growable column makes the whole span growable.
                    if (columnWidths[childColSpan + pColSpan - 1] == COLUMN_GROWABLE)
                    {
                        return COLUMN_GROWABLE;
                    }
                    ret += columnWidths[childColSpan + pColSpan - 1];
                    pColSpan--;
                }
                return ret;
            }
            else
            {
                return COLUMN_GROWABLE;
            }
        }

        /// <summary>
        /// Calculate the expansion
        /// </summary>
        /// <param name="lcn">Layout content to exclude from calculation. Needed so it does calculations
        /// before content is added to the child list</param>
        /// <param name="w">After function this is the expanded width</param>
        /// <param name="h">After function this is the expanded height</param>
        /// <param name="newRowMax">After function this is the row's maximum height</param>
        /// <param name="newRowWidth">Not used for a row layout</param>
        protected override void CalculateExpansion(LayoutContent lcn, ref Measurement w, ref Measurement h, ref Measurement newRowMax, ref Measurement newRowWidth)
        {
            Measurement entryW = .0f;
            Measurement entryH = .0f;
            Measurement newW = .0f;
            Measurement newH = .0f;
            Measurement maxH = .0f;
            bool flag = true;

            foreach (LayoutContent content in ChildContent)
            {
                // first handle page.  If one of the page content is the
                // one we're fitting, skip over it just use the arguments

                if (content == lcn)
                {
                    entryW = w;
                    entryH = h;
                    flag = false;
                }
                else
                {
                    entryW = content.RotatedW;
                    entryH = content.RotatedH;
                }

                if (_isWGrowable)
                {
                    newW += entryW;
                }
                else
                {
                    newW = _currentW;
                }

                // The row height is the tallest entry, never a sum, because every cell shares one
                // line.
                if (_isHGrowable)
                {
                    if (entryH > maxH)
                    {
                        maxH = entryH;
                        newH = maxH;
                    }
                }
                else
                {
                    newH = _currentH;
                }
            }

            if (flag)
            {

                if (_isWGrowable)
                {
                    newW += w;
                }
                else
                {
                    newW = _currentW;
                }

                if (_isHGrowable)
                {
                    if (h > maxH)
                    {
                        maxH = h;
                        newH = maxH;
                    }
                }
                else
                {
                    newH = _currentH;
                }
            }

            w = newW;
            h = newH;
            newRowMax = maxH;
        }

        /// <summary>
        /// -1 means no split point is offered inside a row.
        /// </summary>
        public override int FindSplitStart(LayoutContent afterSplit, bool isNewPage) { return -1; }

        /// <summary>
        /// Every cell starts at the row's top.
        /// </summary>
        public override Measurement GetLayoutLocationH(LayoutContent pNewContent) { return 0f; }

        public abstract void AdjustColumns(IReadOnlyList<Measurement> adjustedWidths);

        private void InitColumnWidths(XFATreeNode pParent)
        {
            SubForm fde = pParent as SubForm;
            // Only the first subform ancestor with a table layout gives the widths. If none is
            // found before the root, the list is empty rather than null.
            if (fde != null && fde.layout == Layout.table)
            {
                if (fde.columnWidths != null)
                {
                    char[] delimiters = { ' ' };
                    // Widths are separated by spaces. Empty entries from repeated spaces are
                    // skipped.
                    string[] widthTexts = fde.columnWidths.ToString().Split(delimiters);
                    _columnWidths = new List<Measurement>();
                    for (int i = 0; i < widthTexts.Length; i++)
                    {
                        if (!string.IsNullOrWhiteSpace(widthTexts[i]))
                        {
                            _columnWidths.Add(new Measurement(widthTexts[i]));
                        }
                    }
                }
            }
            else
            {
                if (pParent == null)
                {
                    _columnWidths = new List<Measurement>();
                }
                else
                {
                    InitColumnWidths(pParent.parent);
                }
            }
        }
    }
}
