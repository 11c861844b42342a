namespace Mirilix.Core.Application
{
    using System.Collections.Generic;
    using Mirilix.Core.Graphics;
    using Mirilix.Core.Localization;
    using DradeZa.Annotations;

    /// <summary>
    /// Class used to set the annotation sizes as a group.
    /// </summary>
    public class AnnotationAlignerSize : IAnnotationAligner
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationAlignerSize"/> class.
        /// </summary>
        /// <param name="pTransactionText">Transaction text to display to the user.</param>
        public AnnotationAlignerSize(string pTransactionText)
        {
            this.TransactionText = pTransactionText;
        }

        /// <summary>
        /// Gets the transaction text to display to the user.
        /// </summary>
        public string TransactionText { get; private set; }

        /// <summary>
        /// Sets the sizes to match.
        /// </summary>
        /// <param name="pPrimaryAnnot">The primary annotation to align to.</param>
        /// <param name="pAnnotations">The annotations to align.</param>
        public void Align(Annotation pPrimaryAnnot, List<Annotation> pAnnotations)
        {
            // If the primary cannot be resized there is nothing to copy, so nothing changes.
            if (!pPrimaryAnnot.SupportedProperties.HasFlag(AnnotationPropertyEnu.LayoutSize))
            {
                return;
            }

            BBSizeF size = pPrimaryAnnot.LayoutSize;

            // The first annotation is the primary so we can skip it
            for (int i = 1; i < pAnnotations.Count; ++i)
            {
                var annotation = pAnnotations[i];

                bool isGroupedMarkup = annotation is AnnotationMarkup && (annotation as AnnotationMarkup).IsGroupedChild;
                if (annotation == null || isGroupedMarkup)
                {
                    continue;
                }

                // Groups get the exact size with no aspect-ratio lock, unlike the Width and Height
                // aligners.
                if (annotation.SupportedProperties.HasFlag(AnnotationPropertyEnu.LayoutSize) || annotation.IsGroupedParent)
                {
                    annotation.LayoutSize = size;
                }
            }
        }
    }
}
