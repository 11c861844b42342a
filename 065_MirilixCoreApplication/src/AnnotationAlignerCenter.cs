/*
 * Centers annotations horizontally on the primary annotation; only X changes. Each center is the
 * midpoint of the X values of the upper-left and lower-right control points. The loop starts at
 * index 1, so the list's first entry is never moved. Grouped children are skipped, and a group
 * parent shifts every member of its group by one shared deltaX, which keeps the group's layout.
 */
using System.Collections.Generic;
using DradeZa.Annotations;
using DradeZa.Util;
using Mirilix.Core.Graphics;

namespace Mirilix.Core.Application
{
    public class AnnotationAlignerCenter : IAnnotationAligner
    {
        public AnnotationAlignerCenter(string pTransactionText)
        {
            TransactionText = pTransactionText;
        }

        public string TransactionText
        {
            get; private set;
        }


        public void Align(Annotation pPrimaryAnnot, List<Annotation> pAnnotations)
        {
            BBPointF upperLeftControlPoint;
            BBPointF lowerRightControlPoint;
            BBPointF primaryAnnotTopControl = AnnotationAlignmentApplier.FindUpperLeftControlPoint(pPrimaryAnnot);
            BBPointF primaryAnnotBottomControl = AnnotationAlignmentApplier.FindLowerRightControlPoint(pPrimaryAnnot);
            // Only the X of this point is read below; its Y comes from the upper-left control
            // point.
            BBPointF primaryAnnotCenterTop = new BBPointF((primaryAnnotTopControl.X + primaryAnnotBottomControl.X) / 2, primaryAnnotTopControl.Y);
            for (int i = 1; i < pAnnotations.Count; i++)
            {
                Annotation annot = pAnnotations[i];

                bool isGroupedChildAnnot = (annot is AnnotationMarkup) && (annot as AnnotationMarkup).IsGroupedChild;

                if (annot == null || isGroupedChildAnnot)
                {
                    continue;
                }
                else if (annot.IsGroupedParent)
                {
                    List<Annotation> groupedParentAnnot = annot.GetGroup();
                    upperLeftControlPoint = AnnotationAlignmentApplier.FindUpperLeftControlPoint(groupedParentAnnot);
                    lowerRightControlPoint = AnnotationAlignmentApplier.FindLowerRightControlPoint(groupedParentAnnot);
                    BBPointF groupedParentCenterTop = new BBPointF((upperLeftControlPoint.X + lowerRightControlPoint.X) / 2, upperLeftControlPoint.Y);
                    // Example: a primary center X of 300 and group control points at X 100 and 200
                    // give a group center of 150 and a deltaX of 150, which is added to each
                    // member's X.
                    float deltaX = primaryAnnotCenterTop.X - groupedParentCenterTop.X;

                    foreach (Annotation groupedChildAnnot in groupedParentAnnot)
                    {
                        BBPointF groupedChildAnnotLocation = groupedChildAnnot.Rect.Location;
                        groupedChildAnnot.MoveTo(new BBPointF(groupedChildAnnotLocation.X + deltaX, groupedChildAnnotLocation.Y), true, true);
                    }
                }
                else
                {
                    upperLeftControlPoint = AnnotationAlignmentApplier.FindUpperLeftControlPoint(annot);
                    lowerRightControlPoint = AnnotationAlignmentApplier.FindLowerRightControlPoint(annot);
                    BBRectangleF rect = annot.Rect;
                    BBPointF topCenter = new BBPointF((rect.Location.X + rect.Right) / 2, rect.Y);
                    // deltaX is how far the control-point center sits from the rectangle's center.
                    // The target X subtracts it, so the control-point center lands on the primary
                    // center rather than the rectangle center.
                    float deltaX = (upperLeftControlPoint.X + lowerRightControlPoint.X) / 2 - topCenter.X;
                    // Example: primary center 300, rect X 100 and width 80 (center 140), and a
                    // control-point center of 150. deltaX is 10 and the new X is 300 - 40 - 10 =
                    // 250, which puts the rectangle center at 290 and the control-point center at
                    // 300.
                    annot.MoveTo(new BBPointF(primaryAnnotCenterTop.X - rect.Width / 2 - deltaX, topCenter.Y), false, true);
                }
            }
        }
    }
}
