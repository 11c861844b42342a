namespace Mirilix.Core.Application
{
    using System.Collections.Generic;
    using Mirilix.Core.Localization;
    using DradeZa.Annotations;

    /// <summary>
    /// Class used to set the annotation locations based on the top of the primary annotation.
    /// </summary>
    public class AnnotationAlignerTop : IAnnotationAligner
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationAlignerTop"/> class.
        /// </summary>
        /// <param name="pTransactionText">Transaction text to display to the user.</param>
        public AnnotationAlignerTop(string pTransactionText)
        {
            this.TransactionText = pTransactionText;
        }

        /// <summary>
        /// Gets the transaction text to display to the user.
        /// </summary>
        public string TransactionText { get; private set; }

        /// <summary>
        /// Aligns the objects along the top.
        /// </summary>
        /// <param name="pPrimaryAnnot">The primary annotation to align to.</param>
        /// <param name="pAnnotations">The annotations to align.</param>
        public void Align(Annotation pPrimaryAnnot, List<Annotation> pAnnotations)
        {
            // The loop starts at 1 because index 0 is taken to be the primary.
            var primaryUpperLeftCP = AnnotationAlignmentApplier.FindUpperLeftControlPoint(pPrimaryAnnot);
            var y = primaryUpperLeftCP.Y;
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
                    // One delta for the whole group so its top control point meets y and its
                    // layout stays intact.
                    var delta = y - upperLeftCP.Y;

                    foreach (var a in groupAnnots)
                    {
                        var location = a.Rect.Location;
                        a.MoveTo(new Graphics.BBPointF(location.X, location.Y + delta), true, true);
                    }
                }
                else
                {
                    var upperLeftCP = AnnotationAlignmentApplier.FindUpperLeftControlPoint(annotation);
                    var location = annotation.Rect.Location;
                    // The offset between the control point and Rect is kept, so the drawn top, not
                    // the Rect top, lands on y.
                    var annotDelta = upperLeftCP.Y - location.Y;
                    annotation.MoveTo(new Graphics.BBPointF(location.X, y - annotDelta), false, true);
                }
            }
        }
    }
}
