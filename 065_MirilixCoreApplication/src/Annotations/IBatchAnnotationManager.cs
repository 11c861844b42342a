// BatchAnnotationManagerBase implements it; AnnotationAlignmentApplier frames the changes of one alignment
// between Begin (with the undo text and the view to return to) and End; LayerModel moves markups onto a layer in one
// batch and cancels it when a move fails.
using DradeZa;
using Mirilix.Core.Framework.DocumentView;

namespace Mirilix.Core.Application.Annotations
{
    public interface IBatchAnnotationManager
    {
        void Begin(Document pDoc, string pTransaction);

        void Begin(Document pDoc, string pTransaction, PagePosition pPagePos);

        void End(Document pDoc);

        void Cancel(Document pDoc);
    }
}
