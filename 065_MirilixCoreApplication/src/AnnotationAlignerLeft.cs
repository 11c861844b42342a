namespace Mirilix.Core.Application
{
    using System.Collections.Generic;
    using Mirilix.Core.Localization;
    using DradeZa.Annotations;

    /// <summary>
    /// Class used to set the annotation locations based on the left of the primary annotation.
    /// </summary>
    public class AnnotationAlignerLeft : IAnnotationAligner
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationAlignerLeft"/> class.
        /// </summary>
        /// <param name="pTransactionText">Transaction text to display to the user.</param>
        public AnnotationAlignerLeft(string pTransactionText)
        {
            this.TransactionText = pTransactionText;
        }

        /// <summary>
        /// Gets the transaction text to display to the user.
        /// </summary>
        public string TransactionText { get; private set; }

        /// <summary>
        /// Aligns the objects to the left.
        /// </summary>
        /// <param name="pPrimaryAnnot">The primary annotation to align to.</param>
        /// <param name="pAnnotations">The annotations to align.</param>
        public void Align(Annotation pPrimaryAnnot, List<Annotation> pAnnotations)
        {
            // The loop starts at 1 because index 0 is taken to be the primary.
            var primaryUpperLeftCP = AnnotationAlignmentApplier.FindUpperLeftControlPoint(pPrimaryAnnot);
            var x = primaryUpperLeftCP.X;
            for (int i = 1; i < pAnnotations.Count; ++i)
            {
                var annotation = pAnnotations[i];

                // Grouped children are moved only through their group parent.
                bool isGroupedMarkup = annotation is AnnotationMarkup && (annotation as AnnotationMarkup).IsGroupedChild;
                if (annotation == null || isGroupedMarkup)
                {
                    continue;
                }

                if (annotation.IsGroupedParent)
                {
                    var groupAnnots = annotation.GetGroup();
                    var upperLeftCP = AnnotationAlignmentApplier.FindUpperLeftControlPoint(groupAnnots);
                    // One shared delta for the whole group keeps the members' relative layout.
                    var delta = x - upperLeftCP.X;

                    foreach (var a in groupAnnots)
                    {
                        var location = a.Rect.Location;
                        a.MoveTo(new Graphics.BBPointF(location.X + delta, location.Y), true, true);
                    }
                }
                else
                {
                    var upperLeftCP = AnnotationAlignmentApplier.FindUpperLeftControlPoint(annotation);
                    var location = annotation.Rect.Location;
                    // The offset between the control point and Rect is kept, so the drawn left
                    // edge lands on x, not the Rect edge.
                    var annotDelta = upperLeftCP.X - location.X;
                    annotation.MoveTo(new Graphics.BBPointF(x - annotDelta, location.Y), false, true);
                }
            }
        }
    }
}
