namespace Mirilix.Core.Application
{
    using System;
    using System.Collections.Generic;
    using Mirilix.Core.Brand;
    using Mirilix.Core.Graphics;
    using Mirilix.Core.Utilities;

    using DradeZa.Annotations;

    /// <summary>
    /// Class used to distribute the annotations evenly in the horizontal direction.
    /// </summary>
    public class AnnotationAlignerHorizontalSpacing : IAnnotationAligner
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationAlignerHorizontalSpacing"/> class.
        /// </summary>
        /// <param name="pTransactionText">Transaction text to display to the user.</param>
        public AnnotationAlignerHorizontalSpacing(string pTransactionText)
        {
            this.TransactionText = pTransactionText;
        }

        /// <summary>
        /// Gets the transaction text to display to the user.
        /// </summary>
        public string TransactionText { get; private set; }

        /// <summary>
        /// Set the locations for horizontal spacing.
        /// </summary>
        /// <param name="pPrimaryAnnot">The primary annotation to align to.</param>
        /// <param name="pAnnotations">The annotations to align.</param>
        public void Align(Annotation pPrimaryAnnot, List<Annotation> pAnnotations)
        {
            // first and last will remain the same
            // first - set left bound
            // move middle to be equal distance from first and last
            // last - set right bound

            float summedWidths = 0;
            // Sentinels so the first measured annotation always replaces both bounds.
            float minLeft = float.MaxValue;
            float maxRight = float.MinValue;

            var annotationsWithoutGroupedMarkups = new List<Annotation>();
            for (int i = 0; i < pAnnotations.Count; ++i)
            {
                var annotation = pAnnotations[i];

                bool isGroupedMarkup = annotation is AnnotationMarkup && (annotation as AnnotationMarkup).IsGroupedChild;
                if (annotation == null || isGroupedMarkup)
                {
                    continue;
                }

                annotationsWithoutGroupedMarkups.Add(annotation);
                // Spacing uses control point bounds rather than Rect, so shapes whose points stick
                // out are measured by what is drawn.
                var bounds = AnnotationAlignmentApplier.FindControlPointBounds(annotation);

                var width = bounds.Width;
                summedWidths += width;

                var left = bounds.X;
                var right = left + width;

                if (left < minLeft)
                {
                    minLeft = left;
                }

                if (right > maxRight)
                {
                    maxRight = right;
                }
            }

            // Annotations will look the same, not worth doing anything if there are less than 3.
            if (annotationsWithoutGroupedMarkups.Count < 3)
            {
                return;
            }

            // Total free space between the outer edges, for example edges 0 and 100 holding widths
            // 10, 20 and 10 leave 60. This is negative when annotations overlap, and then they are
            // packed with overlap.
            var gapSpan = maxRight - minLeft - summedWidths;

            // Sorting this list in place is fine because it is local; the caller's list keeps its
            // order.
            var sortedAnnots = annotationsWithoutGroupedMarkups;

            // Sort the Annotations from left to right. If the lefts are equal, the Z order decides.
            sortedAnnots.Sort((annotX, annotY) =>
            {
                var xLeft = AnnotationAlignmentApplier.FindControlPointBounds(annotX).X;
                var yLeft = AnnotationAlignmentApplier.FindControlPointBounds(annotY).X;
                var xZOrder = annotX.GetIndex();
                var yZOrder = annotY.GetIndex();

                // Tolerant comparison, so near-equal lefts fall back to Z order and the order
                // stays stable.
                if (BBMath.Equals(xLeft, yLeft))
                {
                    return xZOrder.CompareTo(yZOrder);
                }

                return xLeft.CompareTo(yLeft);
            });

            // Count is at least 3 here, so the divisor is never zero. The example above gives 60 /
            // 2 = 30 per gap.
            var gapPerBreak = gapSpan / (sortedAnnots.Count - 1);

            // Iterating from left to right, the first annotation stays in place, so we start left of the second annotation and
            // then update our current left to be actual annotation placements
            var firstBounds = AnnotationAlignmentApplier.FindControlPointBounds(sortedAnnots[0]);
            // The first annotation keeps its place at minLeft, so the second starts after its
            // width and one gap.
            var currentLeft = minLeft + firstBounds.Width + gapPerBreak;
            // The last annotation is not moved; it already touches maxRight, so the gaps come out
            // even.
            for (int i = 1; i < sortedAnnots.Count - 1; ++i)
            {
                var annot = sortedAnnots[i];
                var annotBounds = AnnotationAlignmentApplier.FindControlPointBounds(annot);
                if (annot.IsGroupedParent)
                {
                    var groupedAnnots = annot.GetGroup();
                    foreach (var groupedAnnot in groupedAnnots)
                    {
                        var groupedLocation = groupedAnnot.Rect.Location;
                        // Each member keeps its offset from the group bounds, so the group moves
                        // as one unit.
                        groupedAnnot.MoveTo(new BBPointF(currentLeft + (groupedLocation.X - annotBounds.X), groupedLocation.Y), true, true);
                    }
                }
                else
                {
                    var location = annot.Rect.Location;
                    annot.MoveTo(new BBPointF(currentLeft + (location.X - annotBounds.X), location.Y), false, true);
                }

                // Advances by the measured width taken before the move, so the move does not
                // change the next position.
                currentLeft += annotBounds.Width + gapPerBreak;
            }
        }
    }
}
