/*
 * Lays out a table row whose cells run right to left. AddContent sizes a cell from the table's
 * column widths through GetNextColumnWidth, fits it, places it with PositionContent and raises the
 * shared rowMaxHeight that later cells copy as their height. AdjustColumns reassigns final widths
 * from the last cell and last column backwards, then reports the new row width to the parent
 * table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.XFA.DOMHierarchy;

namespace Mirilix.Core.XFA.DOMLayout
{
    /// <summary>
    /// A table for RL subforms
    /// </summary>
    internal class RLRowSubformLayoutContent : RowSubformLayoutContent
    {
        /// <summary>
        /// Constructor. Basically shares with subform layout content
        /// </summary>
        /// <param name="pSubform"></param>
        public RLRowSubformLayoutContent(SubForm pSubform) : base(pSubform)
        {
        }

        /// <summary>
        /// Position the new content
        /// </summary>
        /// <param name="pContent">Content to position</param>
        /// <param name="pWidth">Content width</param>
        /// <param name="pHeight">Content height</param>
        private void PositionContent(LayoutContent pContent, Measurement pWidth, Measurement pHeight)
        {
            pContent.RelativeY = MarginTopInset;
            // With a fixed width X is the left inset plus CurrentW minus _rowWidth; with a
            // growable width every child already present shifts right by the new width and the new
            // content takes the left inset, so the newest cell is leftmost.
            if (!_isWGrowable)
            {
                pContent.RelativeX = _margin.leftInset + CurrentW - _rowWidth;
            }
            else
            {
                foreach (LayoutContent content in ChildContent)
                {
                    content.RelativeX += pWidth;
                }

                pContent.RelativeX = _margin.leftInset;
            }
        }

        public override bool AddContent(LayoutContent pContent)
        {
            Measurement contentWidth = null;
            Measurement contentHeight = null;
            float nextColumnW;

            nextColumnW = GetNextColumnWidth(pContent.ColSpan);
            // A column width replaces the content's own width only when positive.
            if (nextColumnW > .0f) pContent.RotatedW = nextColumnW;

            contentWidth = pContent.RotatedW;
            contentHeight = pContent.RotatedH;

            if (!FitAndExpand(pContent, contentWidth, contentHeight, true)) return false;

            // Position the content, reasoning for doing it here as AddContent only works relative to the subform
            PositionContent(pContent, contentWidth, contentHeight);

            // Earlier cells keep the height they got when added; AdjustRows later sets every child
            // to the final rowMaxHeight.
            if (contentHeight > rowMaxHeight)
            {
                rowMaxHeight = contentHeight;
            }
            pContent.RotatedH = rowMaxHeight;

            return base.AddContent(pContent);
        }

        public override void ForceAddContent(LayoutContent pContent, bool anchorAdjusted = false)
        {
            Measurement contentWidth = null;
            Measurement contentHeight = null;

            contentWidth = pContent.RotatedW;
            contentHeight = pContent.RotatedH;

            // No column width is applied here, so forced content keeps its own width.
            ForceFitAndExpand(pContent, contentWidth, contentHeight);

            // Position the content, reasoning for doing it here as AddContent only works relative to the subform
            PositionContent(pContent, contentWidth, contentHeight);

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
            // Columns are consumed from the last index down while children are also walked from
            // the last, so the last child takes the rightmost columns and gets X 0.
            int pColumns = adjustedWidths.Count - 1;//columns
            Measurement currentX = .0f;
            Measurement currentW = .0f;

            for (int i = ChildContent.Count() -1 ; i >= 0 ; i--)
            {
                int columns = 1;

                columns = ChildContent[i].ColSpan;

                if (pColumns >= 0)
                {
                    int pColspan = 0;

                    ChildContent[i].RotatedW = 0f;
                    // A ColSpan of -1 takes every remaining column; negative widths add nothing
                    // but still use a column. Widths 50, 60, 70 with children A span 1 and B span
                    // 2 give B 130 at X 0 and A 50 at X 130, total 180.
                    while (pColumns >= 0 && (pColspan < columns || columns == -1))
                    {
                        if (adjustedWidths[pColumns] >= 0f)
                        {
                            ChildContent[i].RotatedW += adjustedWidths[pColumns];
                        }
                        pColspan++;
                        pColumns--;
                    }

                    ChildContent[i].RelativeX = currentX;
                    currentX += ChildContent[i].RotatedW;
                }
                else
                {
                    // Once columns run out, a child keeps its width and is placed after the
                    // others.
                    ChildContent[i].RelativeX = currentX;
                    ChildContent[i].RotatedW = ChildContent[i].RotatedW;
                    currentX += ChildContent[i].RotatedW;
                }

                currentW += ChildContent[i].RotatedW;

                if (columns == -1)
                {
                    // Every earlier child is removed; going from i-1 down to 0 keeps each index
                    // valid as the list shrinks.
                    while (--i >= 0)
                    {
                        RemoveChild(i);
                    }
                    break;
                }
            }

            // The summed width becomes the row width before the parent table fits it.
            _currentW = currentW;

            (ImmediateParent as TableSubformLayoutContent).FitAndExpand(this, currentW, this.RotatedH, true);
        }
    }
}
