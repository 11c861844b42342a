using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMRoots;

namespace Mirilix.Core.XFA.DOMLayout
{
    /// <summary>
    /// A table for LR subforms
    /// </summary>
    internal class LRRowSubformLayoutContent : RowSubformLayoutContent
    {
        /// <summary>
        /// Constructor. Basically shares with subform layout content
        /// </summary>
        /// <param name="pSubform"></param>
        public LRRowSubformLayoutContent(SubForm pSubform) : base(pSubform)
        {
        }

        /// <summary>
        /// Add content to a subform LR row, sizing it to the next column width when one is defined
        /// </summary>
        /// <param name="pContent">Content to add</param>
        /// <returns>Success (true) or failure (false)</returns>
        public override bool AddContent(LayoutContent pContent)
        {
            Measurement contentWidth = null;
            Measurement contentHeight = null;
            float nextColumnW;

            // A positive width means every column the span covers has a fixed width, so the
            // content is forced to their sum; a growable or out-of-range column keeps the
            // content's own width.
            nextColumnW = GetNextColumnWidth(pContent.ColSpan);
            if (nextColumnW > .0f) pContent.RotatedW = nextColumnW;

            contentWidth = pContent.RotatedW;
            contentHeight = pContent.RotatedH;

            // Expansion runs first because the position below reads CurrentW, which FitAndExpand
            // may have grown to include this content.
            if (!FitAndExpand(pContent, contentWidth, contentHeight, true)) return false;

            // Position the content
            pContent.RelativeX = _margin.leftInset + CurrentW - contentWidth;
            pContent.RelativeY = MarginTopInset;
            // The row keeps the tallest height seen so far, and each new cell is stretched to it;
            // earlier cells are only evened up by AdjustRows.
            if (contentHeight > rowMaxHeight) {
                rowMaxHeight = contentHeight;
            }
            pContent.RotatedH = rowMaxHeight;

            // The base adds the child without positioning, so position and height must be set
            // before this call.
            return base.AddContent(pContent);
        }

        /// <summary>
        /// force content even if it's not supposed to fit
        /// </summary>
        /// <param name="pContent">new layout content</param>
        /// <param name="anchorAdjusted">whether the anchor was already adjusted</param>
        public override void ForceAddContent(LayoutContent pContent, bool anchorAdjusted = false)
        {
            Measurement contentWidth = null;
            Measurement contentHeight = null;

            // it's the responsibility of the caller to check for overflow before splitting
            contentWidth = pContent.RotatedW;
            contentHeight = pContent.RotatedH;

            // There is no fit check here, so the caller must deal with overflow before calling.
            ForceFitAndExpand(pContent, contentWidth, contentHeight);

            // Position the content
            pContent.RelativeX = _margin.leftInset + CurrentW - contentWidth;
            pContent.RelativeY = MarginTopInset;
            if (contentHeight > rowMaxHeight)
            {
                rowMaxHeight = contentHeight;
            }
            pContent.RotatedH = rowMaxHeight;

            base.AddContent(pContent);
        }

        /// <summary>
        /// Adjust columns
        /// </summary>
        /// <param name="adjustedWidths">Column widths adjusted for borders</param>
        public override void AdjustColumns(IReadOnlyList<Measurement> adjustedWidths)
        {
            int pColumns = 0;
            Measurement currentX = 0f;
            Measurement currentW = 0f;

            for (int i = 0; i < ChildContent.Count(); i++)
            {
                int columns = 1;

                // A ColSpan of -1 means the cell takes every remaining column.
                columns = ChildContent[i].ColSpan;

                // Once every column is used up, later cells keep their own width and are simply
                // placed next to each other.
                if (pColumns < adjustedWidths.Count)
                {
                    int pColspan = 0;
                    ChildContent[i].RotatedW = 0f;
                    // Columns with a negative width add nothing to the cell but still count toward
                    // its span.
                    while (pColumns < adjustedWidths.Count && (pColspan < columns || columns == -1))
                    {
                        if (adjustedWidths[pColumns] >= 0f)
                        {
                            ChildContent[i].RotatedW += adjustedWidths[pColumns];
                        }
                        pColspan++;
                        pColumns++;
                    }

                    ChildContent[i].RelativeX = currentX;
                    currentX += ChildContent[i].RotatedW;
                }
                else
                {
                    ChildContent[i].RelativeX = currentX;
                    ChildContent[i].RotatedW = ChildContent[i].RotatedW;
                    currentX += ChildContent[i].RotatedW;
                }

                currentW += ChildContent[i].RotatedW;

                if (columns == -1)
                {
                    // After a cell spanning the rest, the later children are removed. Each removal
                    // shifts the next child down to the index just after this cell.
                    while (i + 1 < ChildrenCount)
                    {
                        RemoveChild(i + 1);
                    }
                    break;
                }
            }

            // The row width becomes the sum of the cell widths, and the parent table is then asked
            // to fit that width.
            _currentW = currentW;

            (ImmediateParent as TableSubformLayoutContent).FitAndExpand(this, currentW, this.RotatedH, true);
        }
    }
}
