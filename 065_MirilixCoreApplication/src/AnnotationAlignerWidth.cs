namespace Mirilix.Core.Application
{
    using System.Collections.Generic;
    using Mirilix.Core.Localization;
    using DradeZa.Annotations;

    /// <summary>
    /// Class used to set the annotation widths as a group.
    /// </summary>
    public class AnnotationAlignerWidth : IAnnotationAligner
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationAlignerWidth"/> class.
        /// </summary>
        /// <param name="pTransactionText">Transaction text to display to the user.</param>
        public AnnotationAlignerWidth(string pTransactionText)
        {
            this.TransactionText = pTransactionText;
        }

        /// <summary>
        /// Gets the transaction text to display to the user.
        /// </summary>
        public string TransactionText { get; private set; }

        /// <summary>
        /// Sets the widths to match.
        /// </summary>
        /// <param name="pPrimaryAnnot">The primary annotation to align to.</param>
        /// <param name="pAnnotations">The annotations to align.</param>
        public void Align(Annotation pPrimaryAnnot, List<Annotation> pAnnotations)
        {
            // If the primary cannot be resized there is no width to copy, so nothing changes.
            if(!pPrimaryAnnot.SupportedProperties.HasFlag(AnnotationPropertyEnu.LayoutSize))
            {
                return;
            }

            // Index 0 of pAnnotations is taken to be the primary and the loop never touches it.
            float width = pPrimaryAnnot.LayoutSize.Width;

            // The first annotation is the primary so we can skip it
            for (int i = 1; i < pAnnotations.Count; ++i)
            {
                var annotation = pAnnotations[i];

                bool isGroupedMarkup = annotation is AnnotationMarkup && (annotation as AnnotationMarkup).IsGroupedChild;
                if (annotation == null || isGroupedMarkup)
                {
                    continue;
                }

                if (annotation.SupportedProperties.HasFlag(AnnotationPropertyEnu.LayoutSize) || annotation.IsGroupedParent)
                {
                    var annotationBB = annotation.LayoutSize;
                    // A group keeps its aspect ratio: a 100 by 50 group brought to width 40
                    // becomes 20 high. A plain annotation keeps its height. A zero current width
                    // makes the group height infinite or NaN.
                    var aspectRatioScale = annotation.IsGroupedParent ? width * annotationBB.Height / annotationBB.Width : annotationBB.Height;
                    annotation.LayoutSize = new Graphics.BBSizeF(width, aspectRatioScale);
                }
            }
        }
    }
}
