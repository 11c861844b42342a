namespace Mirilix.Core.Application
{
    using System.Collections.Generic;
    using Mirilix.Core.Graphics;
    using Mirilix.Core.Localization;
    using DradeZa.Annotations;

    /// <summary>
    /// Class used to set the annotation locations based on the right of the primary annotation.
    /// </summary>
    public class AnnotationAlignerRight : IAnnotationAligner
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationAlignerRight"/> class.
        /// </summary>
        /// <param name="pTransactionText">Transaction text to display to the user.</param>
        public AnnotationAlignerRight(string pTransactionText)
        {
            this.TransactionText = pTransactionText;
        }

        /// <summary>
        /// Gets the transaction text to display to the user.
        /// </summary>
        public string TransactionText { get; private set; }

        /// <summary>
        /// Aligns the objects to the right.
        /// </summary>
        /// <param name="pPrimaryAnnot">The primary annotation to align to.</param>
        /// <param name="pAnnotations">The annotations to align.</param>
        public void Align(Annotation pPrimaryAnnot, List<Annotation> pAnnotations)
        {
            // The loop starts at 1 because index 0 is taken to be the primary.
            var primaryLowerRightCP = AnnotationAlignmentApplier.FindLowerRightControlPoint(pPrimaryAnnot);
            var x = primaryLowerRightCP.X;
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
                    var lowerRightCP = AnnotationAlignmentApplier.FindLowerRightControlPoint(groupAnnots);
                    // One delta moves the whole group so its rightmost control point meets x.
                    var delta = x - lowerRightCP.X;

                    foreach (var a in groupAnnots)
                    {
                        var location = a.Rect.Location;
                        a.MoveTo(new Graphics.BBPointF(location.X + delta, location.Y), true, true);
                    }
                }
                else
                {
                    var lowerRightCP = AnnotationAlignmentApplier.FindLowerRightControlPoint(annotation);
                    var location = annotation.Rect;
                    var upperRight = new BBPointF(location.Right, location.Y);
                    // The gap between the Rect's right edge and the lower right control point is
                    // kept, so the drawn right edge lands on x.
                    var annotDelta = upperRight.X - lowerRightCP.X;
                    // Converts the target right edge back into a left X, since MoveTo takes the
                    // location.
                    annotation.MoveTo(new Graphics.BBPointF(x + annotDelta - annotation.Rect.Width, upperRight.Y), false, true);
                }
            }
        }
    }
}
