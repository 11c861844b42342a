/*
 * Aligns annotations vertically so that their lower control points share the primary annotation's
 * lower Y; only Y changes. The loop starts at index 1, so the list's first entry is never moved. A
 * group parent shifts every member of its group by one shared offset, and grouped children are
 * skipped so they move only with their parent.
 */
using System.Collections.Generic;
using DradeZa.Annotations;
using DradeZa.Util;
using Mirilix.Core.Graphics;

namespace Mirilix.Core.Application
{
    public class AnnotationAlignerBottom : IAnnotationAligner
    {
        public AnnotationAlignerBottom(string pTransactionText)
        {
            TransactionText = pTransactionText;
        }

        public string TransactionText
        {
            get; private set;
        }

        public void Align(Annotation pPrimaryAnnot, List<Annotation> pAnnotations)
        {
            BBPointF lowerRightControlPoint;
            BBPointF primaryLowerControlPoint = AnnotationAlignmentApplier.FindLowerRightControlPoint(pPrimaryAnnot);
            for (int i = 1; i < pAnnotations.Count; i++)
            {
                Annotation annot = pAnnotations[i];

                // For a null entry the is test is false, so this line does not throw before the
                // null check below.
                bool isGroupedChildAnnot = (annot is AnnotationMarkup) && (annot as AnnotationMarkup).IsGroupedChild;

                if (annot == null || isGroupedChildAnnot)
                {
                    continue;
                }
                else if (annot.IsGroupedParent)
                {
                    List<Annotation> parentAnnot = annot.GetGroup();
                    lowerRightControlPoint = AnnotationAlignmentApplier.FindLowerRightControlPoint(parentAnnot);
                    // Example: a primary lower Y of 500 and a group lower Y of 420 give deltaY 80,
                    // and each member's Y grows by 80.
                    float deltaY = primaryLowerControlPoint.Y - lowerRightControlPoint.Y;

                    foreach (Annotation groupChildAnnot in parentAnnot)
                    {
                        BBPointF groupedChildAnnotLocation = groupChildAnnot.Rect.Location;
                        groupChildAnnot.MoveTo(new BBPointF(groupedChildAnnotLocation.X, groupedChildAnnotLocation.Y + deltaY), true, true);
                    }
                }
                else
                {
                    lowerRightControlPoint = AnnotationAlignmentApplier.FindLowerRightControlPoint(annot);
                    BBRectangleF rect = annot.Rect;
                    BBPointF topLeft = new BBPointF(rect.X, rect.Y);
                    // Example: rect.Y 100 and lower control point Y 150 give deltaY -50. With a
                    // primary lower Y of 500 the annotation moves to Y 450, which puts its lower
                    // point on 500.
                    float deltaY = topLeft.Y - lowerRightControlPoint.Y;
                    annot.MoveTo(new BBPointF(topLeft.X, primaryLowerControlPoint.Y + deltaY), false, true);
                }
            }
        }
    }
}
