/*
 * Relays events from the DradeZa document collection into the PDF model layer. The constructor
 * attaches handlers to the collection's Documents events and to the static
 * DocSecurityFlags.IsInViewModeChanged. Each handler maps the incoming Document, Page or
 * Annotation to its model through _documentsCollection.Find. It then raises a property-change
 * notification on that model, replays the event on a model method such as
 * OnSourceCollectionChanged, or re-raises it through one of this class's public events. Dispose
 * detaches the same handlers; until then the static subscription keeps this instance reachable.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Measurement;
using DradeZa.OptionalContent;
using DradeZa.Security;
using DradeZa.Spaces;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Fonts;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Layers;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels
{
    public class PDFModelEventDispatcher : IDocumentsEventDispatcher
    {
        /// <summary>
        /// Each Find result is null-guarded, so events for documents this collection does not hold
        /// are dropped without a notification.
        /// </summary>
        private readonly PDFDocumentsCollection _documentsCollection;
        
        /// <summary>
        /// Raised only for a markup annotation flagged IsGroupedParent, and only after its model's
        /// UpdateGroupParent has run.
        /// </summary>
        public event DocumentModelHandlers.HandlerAnnotationModel OnAnnotationModelGroup;
        /// <summary>
        /// Raised once per ungroup batch with the models that were found and refreshed; not raised
        /// when none were found.
        /// </summary>
        public event DocumentModelHandlers.HandlerListAnnotationModel OnAnnotationModelUngroup;
        /// <summary>
        /// Raised only when the annotation's page index is below the document model's page count.
        /// </summary>
        public event DocumentModelHandlers.HandlerAnnotationModel OnAnnotationTypeChanged;
        /// <summary>
        /// Raised only from DocumentModelTypeChanged, with the models from before and after the
        /// change.
        /// </summary>
        public event DocumentModelHandlers.HandlerDocumentModelDocumentModel OnDocumentModelTypeChanged;
        /// <summary>
        /// Carries no arguments; any space add, delete, edit or parent update raises it, and a
        /// batch raises it at both its begin and its end.
        /// </summary>
        public event DocumentModelHandlers.HandlerSpaceModel OnSpaceChanged;
        
        /// <summary>
        /// Add and update transaction ends share one handler. The six space events bind to the
        /// Documents_OnSpacesChanged overload that matches each event's parameter type.
        /// </summary>
        internal PDFModelEventDispatcher(PDFDocumentsCollection documentsCollection)
        {
            _documentsCollection = documentsCollection;
            
            documentsCollection.Documents.OnPropertyChanged += DocumentsOnOnPropertyChanged;
            documentsCollection.Documents.OnDocumentCollectionChanged += Documents_OnDocumentCollectionChanged;
            documentsCollection.Documents.OnPageCollectionChanged += Documents_OnPageCollectionChanged;
            documentsCollection.Documents.OnDocSaved += DocumentsOnOnDocSaved;
            documentsCollection.Documents.OnDocumentSecurityUpdated += DocumentsOnDocumentSecurityUpdated;
            documentsCollection.Documents.OnUpdatedProjectDocumentState += DocumentsOnUpdatedProjectDocumentState;
            
            documentsCollection.Documents.OnAnnotationAddTransactionEnd += DocumentsOnAnnotationUpdateTransactionEnd;
            documentsCollection.Documents.OnAnnotationUpdateTransactionEnd += DocumentsOnAnnotationUpdateTransactionEnd;
            documentsCollection.Documents.OnAnnotationIntentionChanged += Documents_OnAnnotationIntentionChanged;
            // A static event not tied to any document, so its handler has to notify every active
            // and inactive document model.
            DocSecurityFlags.IsInViewModeChanged += DocSecurityFlagsOnIsInViewModeChanged;
            documentsCollection.Documents.OnOptionalContentAdded += DocumentsOnOptionalContentAdded;
            documentsCollection.Documents.OnOptionalContentChanged += DocumentsOnOptionalContentChanged;
            documentsCollection.Documents.OnAnnotationUngroup += Documents_OnAnnotationUngroup;
            documentsCollection.Documents.OnAnnotationGroup += Documents_OnAnnotationGroup;

            documentsCollection.Documents.OnSpaceAdded += Documents_OnSpacesChanged;
            documentsCollection.Documents.OnSpaceDeleted += Documents_OnSpacesChanged;
            documentsCollection.Documents.OnSpaceEdited += Documents_OnSpacesChanged;
            documentsCollection.Documents.OnSpaceParentUpdated += Documents_OnSpacesChanged;
            documentsCollection.Documents.OnSpacesBatchTransactionBegin += Documents_OnSpacesChanged;
            documentsCollection.Documents.OnSpacesBatchTransactionEnd += Documents_OnSpacesChanged;
            
            documentsCollection.Documents.OnPageLabelsUpdated += Documents_OnPageLabelsUpdated;
            documentsCollection.Documents.OnPageRotate += Documents_OnPageRotate;

            documentsCollection.Documents.OnImportComments += DocumentsOnImportComments;
        }

        /// <summary>
        /// IsEditable is re-announced on the document model first, then the security model gets a
        /// notification with no property name.
        /// </summary>
        private void DocumentsOnDocumentSecurityUpdated(Document pDocument)
        {
            var model = _documentsCollection.Find(pDocument) as PDFDocumentModel;
            model?.NotifyPropertyChanged(nameof(model.IsEditable));
            (model?.DocumentSecurity as PDFDocumentSecurityModel)?.NotifyPropertyChanged();
        }

        /// <summary>
        /// Each page of the document re-announces XScale, YScale and Precision; the document model
        /// itself is not notified.
        /// </summary>
        private void DocumentsOnImportComments(Document pDocument)
        {
            if (_documentsCollection.Find(pDocument) is not PDFDocumentModel pDFDocumentModel)
            {
                return;
            }

            foreach (var page in pDFDocumentModel.Pages)
            {
                (page as PDFPageModel).NotifyPropertyChanged(nameof(PDFPageModel.XScale));
                (page as PDFPageModel).NotifyPropertyChanged(nameof(PDFPageModel.YScale));
                (page as PDFPageModel).NotifyPropertyChanged(nameof(PDFPageModel.Precision));
            }
        }

        /// <summary>
        /// The event carries only the document, so SpaceTitle is re-announced on every page rather
        /// than on the pages whose labels changed.
        /// </summary>
        private void Documents_OnPageLabelsUpdated(Document pDocument)
        {
            if (_documentsCollection.Find(pDocument) is not PDFDocumentModel pDFDocumentModel)
            {
                return;
            }

            foreach (var page in pDFDocumentModel.Pages)
            {
                (page as PDFPageModel).NotifyPropertyChanged(nameof(PDFPageModel.SpaceTitle));
            }
        }

        internal void DocumentModelTypeChanged(IDocumentModel pBeforeDocumentModel, IDocumentModel pAfterDocumentModel)
        {
            OnDocumentModelTypeChanged?.Invoke(pBeforeDocumentModel, pAfterDocumentModel);
        }

        /// <summary>
        /// Only a grouped-parent markup annotation is handled. Its model is found by the page
        /// index, then by the annotation key on that page's annotations.
        /// </summary>
        private void Documents_OnAnnotationGroup(Annotation pAnnotation)
        {
            if (pAnnotation != null)
            {
                var documentModel = _documentsCollection.Find(pAnnotation.Document) as PDFDocumentModel;
                if (documentModel==null)
                {
                    return;
                }

                // A non-markup annotation gives null here, which fails the == true test, so it is
                // skipped.
                if ((pAnnotation as AnnotationMarkup)?.IsGroupedParent == true)
                {
                    // If the page is not a PDFPageModel or the key is not found, the result is
                    // null, and nothing is updated or raised.
                    var pdfAnnotationMarkupModel = documentModel.Pages[pAnnotation.Page.Index] is PDFPageModel pdfPageModel ? (pdfPageModel.Annotations).Find(pAnnotation.Key) as PDFAnnotationMarkupModel : null;
                    if (pdfAnnotationMarkupModel == null)
                    {
                        return;
                    }
                    pdfAnnotationMarkupModel.UpdateGroupParent();
                    OnAnnotationModelGroup?.Invoke(pdfAnnotationMarkupModel);
                }
            }
        }

        /// <summary>
        /// Unlike grouping, every annotation in the list is resolved in its own document and
        /// refreshed when it maps to a PDFAnnotationMarkupModel. Example: for three annotations
        /// where one does not resolve, two models are refreshed and one event carries both.
        /// </summary>
        private void Documents_OnAnnotationUngroup(List<Annotation> pAnnotation)
        {
            if (pAnnotation!=null && pAnnotation.Count >0)
            {
                List<IAnnotationModel> modelList = new List<IAnnotationModel>();
                foreach (Annotation annotation in pAnnotation)
                {
                    var doc = _documentsCollection.Find(annotation.Document);
                    if (doc != null)
                    {
                        var pdfAnnotationMarkupModel = doc.Pages[annotation.Page.Index].Annotations.Find(annotation.Key) as PDFAnnotationMarkupModel;
                        if (pdfAnnotationMarkupModel != null)
                        {
                            pdfAnnotationMarkupModel.UpdateGroupParent();
                            modelList.Add(pdfAnnotationMarkupModel);
                        }
                    }
                }
                if (modelList.Count>0)
                {
                    OnAnnotationModelUngroup?.Invoke(modelList);
                }
            }
        }

        /// <summary>
        /// Only a PDFLayersModel receives the change; any other Layers implementation ignores it.
        /// </summary>
        private void DocumentsOnOptionalContentChanged(Document pDocument, OCChangedModeEnum pChangeMode)
        {
            if (_documentsCollection.Find(pDocument) is not PDFDocumentModel pDFDocumentModel)
            {
                return;
            }

            (pDFDocumentModel.Layers as PDFLayersModel)?.HandleOnOptionalContentChanged(pDocument, pChangeMode);
        }

        /// <summary>
        /// Same forwarding as the optional-content change handler, without a change mode.
        /// </summary>
        private void DocumentsOnOptionalContentAdded(Document pDocument)
        {
            if (_documentsCollection.Find(pDocument) is not PDFDocumentModel pDFDocumentModel)
            {
                return;
            }

            (pDFDocumentModel.Layers as PDFLayersModel)?.HandleOnOptionalContentAdded(pDocument);
        }
        
        /// <summary>
        /// Any exception from a notification is passed to PDFUtil.Report.Err. It stops the
        /// remaining notifications and does not propagate to whoever raised the static event.
        /// </summary>
        private void DocSecurityFlagsOnIsInViewModeChanged(object sender, EventArgs eventArgs)
        {
            try
            {
                // Active documents are notified before inactive ones.
                foreach (var document in _documentsCollection.ActiveDocumentsReadOnlyCopy)
                {
                    (document as PDFDocumentModel)?.NotifyPropertyChanged(nameof(PDFDocumentModel.IsEditable));
                }
                foreach (var document in _documentsCollection.InactiveDocumentsReadOnlyCopy)
                {
                    if (document is not PDFDocumentModel pDFDocumentModel)
                    {
                        continue;
                    }

                    pDFDocumentModel.NotifyPropertyChanged(nameof(PDFDocumentModel.IsEditable));
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }

        /// <summary>
        /// A null int? compared with &gt; gives false, so an unknown document never raises the
        /// event. Example: with 5 pages, index 4 raises it and index 5 does not.
        /// </summary>
        private void Documents_OnAnnotationIntentionChanged(Annotation pAnnotation)
        {
            IDocumentModel documentModel = _documentsCollection.Find(pAnnotation.Document);
            int? _pageCount = documentModel?.Pages.Count;
            int _selectedPageIndex = pAnnotation.Page.Index;

            if (_pageCount > _selectedPageIndex)
            {
                IAnnotationModel selectedAnnotation =
                    documentModel?.Pages[pAnnotation.Page.Index].Annotations.Find(pAnnotation.Key);

                OnAnnotationTypeChanged?.Invoke(selectedAnnotation);
            }
        }
        
        /// <summary>
        /// Uses the same page-range guard as the intention handler. The annotation model reloads
        /// its cloud options before it is sent a source change with a null property name. The
        /// text-style model of an ITextStyleable annotation is sent the same change.
        /// </summary>
        private void DocumentsOnAnnotationUpdateTransactionEnd(Annotation pAnnotation)
        {
            IDocumentModel documentModel = _documentsCollection.Find(pAnnotation.Document);
            int? _pageCount = documentModel?.Pages.Count;
            int _selectedPageIndex = pAnnotation.Page.Index;

            if (_pageCount > _selectedPageIndex)
            {
                IAnnotationModel selectedAnnotation =
                    documentModel?.Pages[pAnnotation.Page.Index].Annotations.Find(pAnnotation.Key);

                // reload cloud option after edit
                (selectedAnnotation as PDFAnnotationModel)?.UpdateCloudOptions();
                (selectedAnnotation as PDFAnnotationModel)?.OnSourcePropertyChanged(null);
                ((selectedAnnotation as ITextStyleable)?.TextStyle as PDFAnnotationTextStyleModel)?.OnSourcePropertyChanged(null);
            }
        }

        /// <summary>
        /// The document model is told first, then its security model, which re-announces
        /// HasSecurity and CanComment.
        /// </summary>
        private void DocumentsOnOnDocSaved(Document pDocument)
        {
            var model = _documentsCollection.Find(pDocument);
            (model as PDFDocumentModel)?.OnDocSaved();
            (model?.DocumentSecurity as PDFDocumentSecurityModel)?.OnDocSaved();
        }

        /// <summary>
        /// Only changes whose source is the Document itself or a DocumentInfo are forwarded, to the
        /// document model or its info model. Changes from any other source object are dropped.
        /// </summary>
        private void DocumentsOnOnPropertyChanged(Document pDocument, object pSourceObject, string pPropertyName)
        {
            var model = _documentsCollection.Find(pDocument);
            if (model==null)
            {
                return;
            }

            // Returns here so a Document source never reaches the DocumentInfo test.
            if (pSourceObject is Document)
            {
                (model as PDFDocumentModel)?.OnSourcePropertyChanged(pPropertyName);
                return;
            }
            if (pSourceObject is DocumentInfo)
            {
                (model.DocumentInfo as PDFDocumentInfoModel)?.OnSourcePropertyChanged(pPropertyName);
            }
        }

        /// <summary>
        /// Handles only page-annotation collection changes. For a remote document the page is taken
        /// by index from RemoteDocument.Document and matched by page object; for a local one it is
        /// matched by page key. Either way the original change args are replayed on the matching
        /// PDFPageAnnotationsCollection.
        /// </summary>
        private void Documents_OnDocumentCollectionChanged(Document pDocument, object pSourceObject, NotifyCollectionChangedEventArgs pArgs)
        {
           
            if (pSourceObject is PageAnnotations pSourceAnnotations)
            {
                PDFPageAnnotationsCollection pdfPageAnnotationsCollection = null;
                if (pDocument.IsRemote)
                {
                    var localDocument = pDocument.RemoteDocument.Document;
                    // If the remote side has no local document, this stays null and the chain
                    // below yields no collection.
                    var localPage = localDocument?.Pages[pSourceAnnotations.Page.Index];

                    pdfPageAnnotationsCollection = (((_documentsCollection.Find(localDocument) as PDFDocumentModel)?.Pages as PDFPagesCollection)?.Find(localPage))?.Annotations as
                        PDFPageAnnotationsCollection;
                }
                else
                {
                    var test = _documentsCollection.Find(pDocument);
                    var test2 = (test as PDFDocumentModel)?.Pages.Find(pSourceAnnotations.Page.Key);

                    pdfPageAnnotationsCollection =  (test2)?.Annotations as PDFPageAnnotationsCollection; 
                }
                pdfPageAnnotationsCollection?.OnSourceCollectionChanged(pArgs);
            }
        }

        /// <summary>
        /// Only viewport list changes are forwarded to the page's PDFViewportsCollection; other
        /// page-level collection changes are ignored.
        /// </summary>
        private void Documents_OnPageCollectionChanged(Page pPage, object pSourceObject, NotifyCollectionChangedEventArgs pArgs)
        {
            if (pSourceObject is List<ViewPort>)
            {
                ((_documentsCollection.Find(pPage.Document) as PDFDocumentModel)?.Pages.Find(pPage.Key)?.Viewports as PDFViewportsCollection)?.OnSourceCollectionChanged(pArgs);
            }
        }

        /// <summary>
        /// The page model is found by key and recomputes its scales via ReSyncScales.
        /// </summary>
        private void Documents_OnPageRotate(Page pPage)
        {
            ((_documentsCollection.Find(pPage.Document) as PDFDocumentModel)?.Pages.Find(pPage.Key) as PDFPageModel)?.ReSyncScales();
        }

        /// <summary>
        /// The argument is discarded; only the parameterless OnSpaceChanged is raised.
        /// </summary>
        private void Documents_OnSpacesChanged(Page ppage)
        {
            Documents_OnSpacesChanged();
        }

        private void Documents_OnSpacesChanged(Space pspace)
        {
            Documents_OnSpacesChanged();
        }

        private void Documents_OnSpacesChanged()
        {
           OnSpaceChanged?.Invoke();
        }

        /// <summary>
        /// The project-state update refreshes only CanComment on the document's security model.
        /// </summary>
        private void DocumentsOnUpdatedProjectDocumentState(Document pDocument)
        {
            (_documentsCollection.Find(pDocument)?.DocumentSecurity as PDFDocumentSecurityModel)?.OnUpdatedProjectDocumentState();
        }
        
        
        /// <summary>
        /// Detaches every handler the constructor attached, including the static view-mode one. The
        /// order differs from the constructor, with the security-update handler removed last.
        /// </summary>
        public void Dispose()
        {
            _documentsCollection.Documents.OnPropertyChanged -= DocumentsOnOnPropertyChanged;
            _documentsCollection.Documents.OnDocumentCollectionChanged -= Documents_OnDocumentCollectionChanged;
            _documentsCollection.Documents.OnPageCollectionChanged -= Documents_OnPageCollectionChanged;
            _documentsCollection.Documents.OnDocSaved -= DocumentsOnOnDocSaved;
            _documentsCollection.Documents.OnUpdatedProjectDocumentState -= DocumentsOnUpdatedProjectDocumentState;
            
            _documentsCollection.Documents.OnAnnotationAddTransactionEnd -= DocumentsOnAnnotationUpdateTransactionEnd;
            _documentsCollection.Documents.OnAnnotationUpdateTransactionEnd-= DocumentsOnAnnotationUpdateTransactionEnd;
            _documentsCollection.Documents.OnAnnotationIntentionChanged -= Documents_OnAnnotationIntentionChanged;
            DocSecurityFlags.IsInViewModeChanged -= DocSecurityFlagsOnIsInViewModeChanged;
            _documentsCollection.Documents.OnOptionalContentAdded -= DocumentsOnOptionalContentAdded;
            _documentsCollection.Documents.OnOptionalContentChanged -= DocumentsOnOptionalContentChanged;
            _documentsCollection.Documents.OnAnnotationUngroup -= Documents_OnAnnotationUngroup;
            _documentsCollection.Documents.OnAnnotationGroup -= Documents_OnAnnotationGroup;
            
            _documentsCollection.Documents.OnSpaceAdded -= Documents_OnSpacesChanged;
            _documentsCollection.Documents.OnSpaceDeleted -= Documents_OnSpacesChanged;
            _documentsCollection.Documents.OnSpaceEdited -= Documents_OnSpacesChanged;
            _documentsCollection.Documents.OnSpaceParentUpdated -= Documents_OnSpacesChanged;
            _documentsCollection.Documents.OnSpacesBatchTransactionBegin -= Documents_OnSpacesChanged;
            _documentsCollection.Documents.OnSpacesBatchTransactionEnd -= Documents_OnSpacesChanged;
            
            _documentsCollection.Documents.OnPageLabelsUpdated -= Documents_OnPageLabelsUpdated;
            _documentsCollection.Documents.OnPageRotate -= Documents_OnPageRotate;
            _documentsCollection.Documents.OnImportComments -= DocumentsOnImportComments;
            _documentsCollection.Documents.OnDocumentSecurityUpdated -= DocumentsOnDocumentSecurityUpdated;
        }
    }
}
