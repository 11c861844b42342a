// BatchAnnotationManagerBase implements it; AnnotationAlignmentApplier frames the changes of one alignment
// between Begin (with the undo text and the view to return to) and End.
using DradeZa;
using Mirilix.Core.Framework.DocumentView;

namespace Mirilix.Core.Application.Annotations
{
    public interface IBatchAnnotationManager
    {
        void Begin(Document pDoc, string pTransaction, PagePosition pPagePos);

        void End(Document pDoc);
    }
}
