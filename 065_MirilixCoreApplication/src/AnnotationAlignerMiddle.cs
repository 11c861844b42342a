namespace Mirilix.Core.Application
{
    using System.Collections.Generic;
    using Mirilix.Core.Graphics;
    using Mirilix.Core.Localization;
    using DradeZa.Annotations;

    /// <summary>
    /// Class used to set the annotation locations based on the middle of the primary annotation.
    /// </summary>
    public class AnnotationAlignerMiddle : IAnnotationAligner
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationAlignerMiddle"/> class.
        /// </summary>
        /// <param name="pTransactionText">Transaction text to display to the user.</param>
        public AnnotationAlignerMiddle(string pTransactionText)
        {
            this.TransactionText = pTransactionText;
        }

        /// <summary>
        /// Gets the transaction text to display to the user.
        /// </summary>
        public string TransactionText { get; private set; }

        /// <summary>
        /// Aligns the objects to the middle.
        /// </summary>
        /// <param name="pPrimaryAnnot">The primary annotation to align to.</param>
        /// <param name="pAnnotations">The annotations to align.</param>
        public void Align(Annotation pPrimaryAnnot, List<Annotation> pAnnotations)
        {
            var primaryUpperLeftCP = AnnotationAlignmentApplier.FindUpperLeftControlPoint(pPrimaryAnnot);
            var primaryLowerRightCP = AnnotationAlignmentApplier.FindLowerRightControlPoint(pPrimaryAnnot);

            // Target line halfway between the primary's upper and lower control points. X is
            // carried along but only Y is used.
            var primaryMiddleY = (primaryUpperLeftCP.Y + primaryLowerRightCP.Y) / 2;

            var middlePoint = new BBPointF(primaryUpperLeftCP.X, primaryMiddleY);

            for (int i = 1; i < pAnnotations.Count; ++i)
            {
                var annotation = pAnnotations[i];

                bool isGroupedMarkup = annotation is AnnotationMarkup && (annotation as AnnotationMarkup).IsGroupedChild;
                if (annotation == null || isGroupedMarkup)
                {
                    continue;
                }

                if (annotation.IsGroupedParent)
                {
                    var groupAnnots = annotation.GetGroup();
                    var upperLeftCP = AnnotationAlignmentApplier.FindUpperLeftControlPoint(groupAnnots);
                    var lowerRightCP = AnnotationAlignmentApplier.FindLowerRightControlPoint(groupAnnots);
                    var groupMiddle = new BBPointF(upperLeftCP.X, (upperLeftCP.Y + lowerRightCP.Y) / 2);

                    // One Y shift for all members, so the group's own control point middle lands
                    // on the target and its layout stays intact.
                    var yDelta = middlePoint.Y - groupMiddle.Y;
                    foreach (var a in groupAnnots)
                    {
                        var location = a.Rect.Location;

                        a.MoveTo(new BBPointF(location.X, location.Y + yDelta), true, true);
                    }
                }
                else
                {
                    var upperLeftCP = AnnotationAlignmentApplier.FindUpperLeftControlPoint(annotation);
                    var lowerRightCP = AnnotationAlignmentApplier.FindLowerRightControlPoint(annotation);

                    var loc = annotation.Rect;
                    // Rect middle, taken from Y and Bottom, used to measure how far the control
                    // point middle sits from the Rect.
                    var currentMiddle = new BBPointF(loc.X, (loc.Y + loc.Bottom) / 2);

                    var annotDelta = (upperLeftCP.Y + lowerRightCP.Y) / 2 - currentMiddle.Y;
                    // Places the Rect so that its control point middle, not its Rect middle, lands
                    // on the primary's middle. With a target of 100, height 20 and an offset of 3,
                    // the new Y is 100 - 10 - 3 = 87.
                    annotation.MoveTo(new BBPointF(currentMiddle.X, middlePoint.Y - loc.Height / 2 - annotDelta), false, true);
                }
            }
        }
    }
}
