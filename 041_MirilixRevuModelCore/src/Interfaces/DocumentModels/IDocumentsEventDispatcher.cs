/*
 * Publishes document-wide events for grouping and ungrouping annotations, annotation and document
 * type changes, and space changes; ungrouping uses a list-based handler type. Implementers are
 * disposable.
 */
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using System;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels
{
	public interface IDocumentsEventDispatcher : IDisposable
	{
		event DocumentModelHandlers.HandlerAnnotationModel OnAnnotationModelGroup;
		event DocumentModelHandlers.HandlerListAnnotationModel OnAnnotationModelUngroup;
		event DocumentModelHandlers.HandlerAnnotationModel OnAnnotationTypeChanged;
		event DocumentModelHandlers.HandlerDocumentModelDocumentModel OnDocumentModelTypeChanged;
		event DocumentModelHandlers.HandlerSpaceModel OnSpaceChanged;
	}
}
