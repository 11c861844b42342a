// Written for the build: IAnnotationAligner stands nowhere in the tree (grepped, also under other names). The twelve
// AnnotationAligner* classes of this part implement it and AnnotationAlignerFactory returns it; AnnotationAlignmentApplier
// calls TransactionText (the batch's undo text) and Align. Only those two members, which every implementer has.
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
