// IDocumentsEventDispatcher's events are typed by its delegates; their shapes follow from 189's
// PDFModelEventDispatcher, which raises them, and from the handlers in ActiveAnnotationsCollection and 189's
// PDFPageModel.
using System.Collections.Generic;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels
{
    public static class DocumentModelHandlers
    {
        public delegate void HandlerAnnotationModel(IAnnotationModel pAnnotationModel);
        public delegate void HandlerListAnnotationModel(IReadOnlyList<IAnnotationModel> pAnnotationModels);
        public delegate void HandlerDocumentModelDocumentModel(IDocumentModel pBeforeDocumentModel, IDocumentModel pAfterDocumentModel);
        public delegate void HandlerSpaceModel();
    }
}
