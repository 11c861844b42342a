namespace Mirilix.Core.Application
{
    using System.Collections.Generic;
    using Mirilix.Core.Framework.DocumentView;
    using Mirilix.Core.Graphics;
    using Mirilix.Core.Localization;
    using DradeZa.Annotations;

    /// <summary>
    /// Class been used to make Annotation Center in Document.
    /// </summary>
    public class AnnotationAlignerCenterDocument : IAnnotationAligner
    {
        /// <summary>
        /// The document context being used.
        /// </summary>
        private IDocumentContextCore _documentContext;

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationAlignerCenterDocument"/> class.
        /// </summary>
        /// <param name="pTransactionText">Transaction text to display to the user.</param>
        /// <param name="pDocumentContext">Document Context being used.</param>
        public AnnotationAlignerCenterDocument(string pTransactionText, IDocumentContextCore pDocumentContext)
        {
            this.TransactionText = pTransactionText;
            this._documentContext = pDocumentContext;
        }

        /// <summary>
        /// Gets the transaction text to display to the user.
        /// </summary>
        public string TransactionText { get; private set; }

        /// <summary>
        /// Aligns the objects to center in document.
        /// </summary>
        /// <param name="pPrimaryAnnot">The primary annotation to align to.</param>
        /// <param name="pAnnotations">The annotations to align.</param>
        public void Align(Annotation pPrimaryAnnot, List<Annotation> pAnnotations)
        {
            IDocumentContextCore context = _documentContext;
            if (context == null)
            {
                return;
            }

            // Overwritten on both branches below; the default value is never used.
            BBPointF center = new BBPointF();

            // Modulo keeps rotations of 360 or more on the same four cases; a value such as 450
            // becomes 90. Negative rotations keep their sign and fall to the unrotated branch.
            int rotation = context.ActivePage.Rotate % 360;

            // At a quarter turn the page's width and height swap places in view space, so the
            // center takes the swapped halves.
            if (rotation == 90 || rotation == 270)
            {
                center = new BBPointF(context.ActivePage.Height / 2, context.ActivePage.Width / 2);
            }
            else
            {
                center = new BBPointF(context.ActivePage.Width / 2, context.ActivePage.Height / 2);
            }

            foreach (var annotation in pAnnotations)
            {
                // Grouped children are skipped here because they are moved together with their
                // group parent below.
                bool isGroupedMarkup = annotation is AnnotationMarkup && (annotation as AnnotationMarkup).IsGroupedChild;
                if (annotation == null || isGroupedMarkup)
                {
                    continue;
                }

                if (annotation.IsGroupedParent)
                {
                    var groupAnnotations = annotation.GetGroup();

                    var groupBounds = Annotation.FindBoundingBoxControlPoints(groupAnnotations);
                    var groupCenter = new BBPointF(groupBounds.X + (groupBounds.Width / 2), groupBounds.Y + (groupBounds.Height / 2));

                    // Y is taken as group minus target, the reverse of X, so the subtraction on
                    // the next Y keeps the group moving toward the center.
                    var differenceInCenters = new BBPointF(center.X - groupCenter.X, groupCenter.Y - center.Y);

                    foreach (var groupAnnot in groupAnnotations)
                    {
                        var newAnnotLocation = new BBPointF(groupAnnot.Location.X + differenceInCenters.X, groupAnnot.Location.Y - differenceInCenters.Y);
                        groupAnnot.MoveTo(newAnnotLocation, true, true);
                    }
                }
                else
                {
                    // Aligns the annotation's own rect center with the page center, for example a
                    // 40 by 20 rect with center (300, 400) goes to (280, 390).
                    annotation.MoveTo(new BBPointF(center.X - (annotation.Rect.Width / 2), center.Y - (annotation.Rect.Height / 2)), false, true);
                }
            }
        }
    }
}
