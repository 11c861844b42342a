/*
 * Turns a requested alignment and a page rotation into the aligner object that carries it out. The
 * first switch picks the localized transaction text from the requested alignment alone, so the
 * label names what was asked for even when a different aligner is built. The second switch returns
 * aligners for sizing, spacing and centering on the document, none of which depend on page edges.
 * The third switch remaps edge and centre alignments by rotation. Any request that no branch
 * returns for ends in an ArgumentException.
 */
namespace Mirilix.Core.Application
{
    using System;
    using Mirilix.Core.Framework.DocumentView;
    using Mirilix.Core.Localization;
    using Mirilix.Core.Utilities;

    /// <summary>
    /// Class used to create annotation alignment objects.
    /// </summary>
    public class AnnotationAlignerFactory : IAnnotationAlignerFactory
    {
        /// <summary>
        /// Creates an annotation alignment object based on the user selected alignment and the page rotation.
        /// </summary>
        /// <param name="pAlignment">The alignment to use.</param>
        /// <param name="pRotation">The rotation of the page.</param>
        /// <param name="pDocumentContext">The Document context being used.</param>
        /// <returns>Returns an alignment object.</returns>
        public IAnnotationAligner CreateAligner(AnnotationAlignmentEnu pAlignment, int pRotation, IDocumentContextCore pDocumentContext)
        {
            // Stays empty only for alignments not listed below, and those never get an aligner
            // because they fall through to the exception.
            string transactionText = string.Empty;

            // Keyed on the requested alignment rather than the remapped one, so a Left request on
            // a page rotated 90 degrees builds a Bottom aligner but still carries the Left text.
            switch (pAlignment)
            {
                case AnnotationAlignmentEnu.Left:
                    transactionText = CoreLoc.Translated.StrAlignLeft;
                    break;
                case AnnotationAlignmentEnu.Top:
                    transactionText = CoreLoc.Translated.StrAlignTop;
                    break;
                case AnnotationAlignmentEnu.Right:
                    transactionText = CoreLoc.Translated.StrAlignRight;
                    break;
                case AnnotationAlignmentEnu.Bottom:
                    transactionText = CoreLoc.Translated.StrAlignBottom;
                    break;
                case AnnotationAlignmentEnu.Center:
                    transactionText = CoreLoc.Translated.StrAlignCenter;
                    break;
                case AnnotationAlignmentEnu.Middle:
                    transactionText = CoreLoc.Translated.StrAlignMiddle;
                    break;
                case AnnotationAlignmentEnu.Width:
                    transactionText = CoreLoc.Translated.StrAlignWidth;
                    break;
                case AnnotationAlignmentEnu.Height:
                    transactionText = CoreLoc.Translated.StrAlignHeight;
                    break;
                case AnnotationAlignmentEnu.Size:
                    transactionText = CoreLoc.Translated.StrAlignSize;
                    break;
                case AnnotationAlignmentEnu.SpacingHorizontal:
                    transactionText = CoreLoc.Translated.StrFeatureAlignDistributeHorizontally;
                    break;
                case AnnotationAlignmentEnu.SpacingVertical:
                    transactionText = CoreLoc.Translated.StrFeatureAlignDistributeVertically;
                    break;
                case AnnotationAlignmentEnu.CenterDocument:
                    transactionText = CoreLoc.Translated.StrAlignCenterDocument;
                    break;
            }

            // These alignments return before the rotation switch, so Width, Height and Size are
            // never remapped by rotation.
            switch (pAlignment)
            {
                case AnnotationAlignmentEnu.Width:
                    return new AnnotationAlignerWidth(transactionText);
                case AnnotationAlignmentEnu.Height:
                    return new AnnotationAlignerHeight(transactionText);
                case AnnotationAlignmentEnu.Size:
                    return new AnnotationAlignerSize(transactionText);
                case AnnotationAlignmentEnu.SpacingHorizontal:
                    // A quarter turn swaps the page axes, so horizontal distribution on a page
                    // rotated 90 or 270 degrees is done by the vertical spacing aligner; 0 and 180
                    // keep the horizontal one.
                    return pRotation % 360 == 90 || pRotation % 360 == 270 ?
                        (IAnnotationAligner)new AnnotationAlignerVerticalSpacing(transactionText) :
                        new AnnotationAlignerHorizontalSpacing(transactionText);
                case AnnotationAlignmentEnu.SpacingVertical:
                    // Mirror of the case above: vertical distribution uses the horizontal spacing
                    // aligner at 90 and 270 degrees.
                    return pRotation % 360 == 90 || pRotation % 360 == 270 ?
                        (IAnnotationAligner)new AnnotationAlignerHorizontalSpacing(transactionText) :
                        new AnnotationAlignerVerticalSpacing(transactionText);
                case AnnotationAlignmentEnu.CenterDocument:
                    // The only aligner given the document context, which it needs to read the
                    // active page size and rotation.
                    return new AnnotationAlignerCenterDocument(transactionText, pDocumentContext);
                // Every other alignment falls through to the rotation-based switch below.
                default:
                    break;
            }

            // The remainder folds full turns together, for example 450 gives 90 and 540 gives 180.
            // A negative rotation such as -90 gives -90 here, and any value that is not a multiple
            // of 90 also matches no case; both take the default branch and map as if unrotated.
            switch (pRotation % 360)
            {
                case 0:
                // Sharing the branch with 0 means any rotation not matched exactly is treated as
                // an unrotated page.
                default:
                    switch (pAlignment)
                    {
                        case AnnotationAlignmentEnu.Left:
                            return new AnnotationAlignerLeft(transactionText);
                        case AnnotationAlignmentEnu.Top:
                            return new AnnotationAlignerTop(transactionText);
                        case AnnotationAlignmentEnu.Right:
                            return new AnnotationAlignerRight(transactionText);
                        case AnnotationAlignmentEnu.Bottom:
                            return new AnnotationAlignerBottom(transactionText);
                        case AnnotationAlignmentEnu.Center:
                            return new AnnotationAlignerCenter(transactionText);
                        case AnnotationAlignmentEnu.Middle:
                            return new AnnotationAlignerMiddle(transactionText);
                    }

                    // An alignment not matched in an inner switch breaks out here and reaches the
                    // exception at the end.
                    break;
                // Each requested edge maps to the page edge that the quarter turn brings to it,
                // for example Left becomes Bottom and Top becomes Left. Center and Middle swap
                // because the horizontal and vertical axes trade places.
                case 90:
                    switch (pAlignment)
                    {
                        case AnnotationAlignmentEnu.Left:
                            return new AnnotationAlignerBottom(transactionText);
                        case AnnotationAlignmentEnu.Top:
                            return new AnnotationAlignerLeft(transactionText);
                        case AnnotationAlignmentEnu.Right:
                            return new AnnotationAlignerTop(transactionText);
                        case AnnotationAlignmentEnu.Bottom:
                            return new AnnotationAlignerRight(transactionText);
                        case AnnotationAlignmentEnu.Center:
                            return new AnnotationAlignerMiddle(transactionText);
                        case AnnotationAlignmentEnu.Middle:
                            return new AnnotationAlignerCenter(transactionText);
                    }

                    break;
                // A half turn reverses both axes, so opposite edges swap, Left with Right and Top
                // with Bottom. Center and Middle stay as they are because their axes are not
                // exchanged.
                case 180:
                    switch (pAlignment)
                    {
                        case AnnotationAlignmentEnu.Left:
                            return new AnnotationAlignerRight(transactionText);
                        case AnnotationAlignmentEnu.Top:
                            return new AnnotationAlignerBottom(transactionText);
                        case AnnotationAlignmentEnu.Right:
                            return new AnnotationAlignerLeft(transactionText);
                        case AnnotationAlignmentEnu.Bottom:
                            return new AnnotationAlignerTop(transactionText);
                        case AnnotationAlignmentEnu.Center:
                            return new AnnotationAlignerCenter(transactionText);
                        case AnnotationAlignmentEnu.Middle:
                            return new AnnotationAlignerMiddle(transactionText);
                    }

                    break;
                // The inverse of the 90-degree mapping, for example Left becomes Top and Bottom
                // becomes Left. Center and Middle again swap because the axes are exchanged.
                case 270:
                    switch (pAlignment)
                    {
                        case AnnotationAlignmentEnu.Left:
                            return new AnnotationAlignerTop(transactionText);
                        case AnnotationAlignmentEnu.Top:
                            return new AnnotationAlignerRight(transactionText);
                        case AnnotationAlignmentEnu.Right:
                            return new AnnotationAlignerBottom(transactionText);
                        case AnnotationAlignmentEnu.Bottom:
                            return new AnnotationAlignerLeft(transactionText);
                        case AnnotationAlignmentEnu.Center:
                            return new AnnotationAlignerMiddle(transactionText);
                        case AnnotationAlignmentEnu.Middle:
                            return new AnnotationAlignerCenter(transactionText);
                    }

                    break;
            }

            // Reached only when the alignment matched no case in either the early switch or the
            // selected rotation branch.
            throw new ArgumentException();
        }
    }
}
