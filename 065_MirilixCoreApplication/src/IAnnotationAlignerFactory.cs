// AnnotationAlignerFactory implements it; AnnotationAlignmentApplier asks it for the aligner of the chosen
// alignment on a page of the given rotation.
using Mirilix.Core.Framework.DocumentView;

namespace Mirilix.Core.Application
{
    public interface IAnnotationAlignerFactory
    {
        IAnnotationAligner CreateAligner(AnnotationAlignmentEnu pAlignment, int pRotation, IDocumentContextCore pDocumentContext);
    }
}
