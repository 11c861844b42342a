namespace Mirilix.Core.Application
{
    using System;
    using System.Collections.Generic;
    using Mirilix.Core.Brand;
    using Mirilix.Core.Graphics;
    using Mirilix.Core.Utilities;

    using DradeZa.Annotations;

    /// <summary>
    /// Class used to distribute the annotations evenly in the vertical direction.
    /// </summary>
    public class AnnotationAlignerVerticalSpacing : IAnnotationAligner
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationAlignerVerticalSpacing"/> class.
        /// </summary>
        /// <param name="pTransactionText">Transaction text to display to the user.</param>
        public AnnotationAlignerVerticalSpacing(string pTransactionText)
        {
            this.TransactionText = pTransactionText;
        }

        /// <summary>
        /// Gets the transaction text to display to the user.
        /// </summary>
        public string TransactionText { get; private set; }

        /// <summary>
        /// Set the locations for vertical spacing.
        /// </summary>
        /// <param name="pPrimaryAnnot">The primary annotation to align to.</param>
        /// <param name="pAnnotations">The annotations to align.</param>
        public void Align(Annotation pPrimaryAnnot, List<Annotation> pAnnotations)
        {
            // first and last will remain the same
            // first - set upper bound
            // move middle to be equal distance from upper and lower
            // last - set lower bound

            float summedWidths = 0;
            // Sentinels so the first measured annotation always replaces both bounds. The sum
            // below adds heights despite its name.
            float minUpper = float.MaxValue;
            float maxLower = float.MinValue;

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

                var height = bounds.Height;
                summedWidths += height;

                var upper = bounds.Y;
                var lower = upper + height;

                if (upper < minUpper)
                {
                    minUpper = upper;
                }

                if (lower > maxLower)
                {
                    maxLower = lower;
                }
            }

            // Annotations will look the same, not worth doing anything if there are less than 3.
            if (annotationsWithoutGroupedMarkups.Count < 3)
            {
                return;
            }

            // Total free vertical space, for example edges 0 and 100 holding heights 10, 20 and 10
            // leave 60. This is negative when annotations overlap.
            var gapSpan = maxLower - minUpper - summedWidths;

            // Sorting this list in place is fine because it is local; the caller's list keeps its
            // order.
            var sortedAnnots = annotationsWithoutGroupedMarkups;

            // Sort the Annotations from top to bottom. If the uppers are equal, the Z order decides.
            sortedAnnots.Sort((annotX, annotY) =>
            {
                var xUpper = AnnotationAlignmentApplier.FindControlPointBounds(annotX).Y;
                var yUpper = AnnotationAlignmentApplier.FindControlPointBounds(annotY).Y;
                var xZOrder = annotX.GetIndex();
                var yZOrder = annotY.GetIndex();

                // Tolerant comparison, so near-equal tops fall back to Z order and the order stays
                // stable.
                if (BBMath.Equals(xUpper, yUpper))
                {
                    return xZOrder.CompareTo(yZOrder);
                }

                return xUpper.CompareTo(yUpper);
            });

            // Count is at least 3 here, so the divisor is never zero.
            var gapPerBreak = gapSpan / (sortedAnnots.Count - 1);

            // Iterating from top to bottom, the first annotation stays in place, so we start above the second annotation and
            // then update our current upper to be actual annotation placements
            var firstBounds = AnnotationAlignmentApplier.FindControlPointBounds(sortedAnnots[0]);
            // The first annotation keeps its place at minUpper, so the second starts after its
            // height and one gap.
            var currentUpper = minUpper + firstBounds.Height + gapPerBreak;
            // The last annotation is not moved; it already sits at maxLower, so the gaps come out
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
                        groupedAnnot.MoveTo(new BBPointF(groupedLocation.X, currentUpper + (groupedLocation.Y - annotBounds.Y)), true, true);
                    }
                }
                else
                {
                    var location = annot.Rect.Location;
                    annot.MoveTo(new BBPointF(location.X, currentUpper + (location.Y - annotBounds.Y)), false, true);
                }

                // Advances by the height measured before the move.
                currentUpper += annotBounds.Height + gapPerBreak;
            }

        }
    }
}
