// The twelve AnnotationAligner* classes of this part implement it and AnnotationAlignerFactory returns it;
// AnnotationAlignmentApplier calls TransactionText (the batch's undo text) and Align.
using System.Collections.Generic;
using DradeZa.Annotations;

namespace Mirilix.Core.Application
{
    public interface IAnnotationAligner
    {
        string TransactionText { get; }

        void Align(Annotation pPrimaryAnnot, List<Annotation> pAnnotations);
    }
}
