/*
 * Mirrors an engine Documents collection as two observable lists of document models, active and
 * inactive, plus an optional temp model. The constructor subscribes to seven Documents events.
 * Open, unactivated-open and close events move models between the lists, while dirty, rebuild and
 * save events are forwarded to the matching model; a save can also replace a model with one of
 * another class. One non-recursive reader-writer lock guards the lists and the temp model: the
 * Find overloads take the read lock and the handlers take the write lock. Every handler therefore
 * calls Find before it takes the write lock. Batch and refresh services stay null until
 * InitializeServices is called, and Dispose removes the event subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Mirilix.Core.Utilities.Collections;
using DradeZa;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Layers;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Fonts;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Layers;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Spaces;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels
{
    public class PDFDocumentsCollection : BasePDFModel, IDocumentsCollection, IDocumentModelServices, IDocumentLocator
    {
        /// <summary>
        /// The engine collection whose events drive every list change here; the constructor uses
        /// the one it is given or creates a fresh one.
        /// </summary>
        private readonly Documents _documents;

        /// <summary>
        /// This class serves as its own services object and document locator.
        /// </summary>
        public IDocumentModelServices DocumentModelServices => this;
        public IBatchDataManager BatchDataManager { get; private set; }
        public IRefreshViewDispatcher RefreshViewDispatcher { get; private set; }
        public IDocumentsEventDispatcher EventDispatcher { get; }
        public IDocumentLocator DocumentLocator => this;
        /// <summary>
        /// NoRecursion means a thread holding the write lock would throw on entering the read lock,
        /// which is why Find is never called while the write lock is held.
        /// </summary>
        private readonly ReaderWriterLockSlim _sync = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);


        public PDFDocumentsCollection(Documents pDocuments = null) 
        {
            _documents = pDocuments ?? new Documents();
            _documents.OnDocOpen += Documents_OnDocOpen;
            _documents.OnDocClosed += Documents_OnDocClosed;
            _documents.OnDocDirty += Documents_OnDocDirty;
            _documents.OnDocRebuild += Documents_OnDocRebuild;
            _documents.OnDocSaved += Documents_OnDocSaved;
            _documents.OnDocUnactivatedOpen += Documents_OnDocUnactivatedOpen;
            _documents.OnDocUnactivatedClosed += Documents_OnDocUnactivatedClosed;
            // Both lists start empty and are filled only by the event handlers below.
            ActiveDocuments = new RangeObservableCollection<IDocumentModel>();
            InactiveDocuments = new RangeObservableCollection<IDocumentModel>();

            EventDispatcher = new PDFModelEventDispatcher(this);
        }

        /// <summary>
        /// Each call replaces both services, which are null before the first call.
        /// </summary>
        public void InitializeServices(IBatchDataManager pBatchDataManager, IRefreshViewDispatcher pRefreshDispatcher)
        {
            BatchDataManager = pBatchDataManager;
            RefreshViewDispatcher = pRefreshDispatcher;
        }
        private void Documents_OnDocOpen(Document pDocument, bool pBool)
        {
            // An existing model is reused, including one that is inactive or the current temp
            // model; a new one is created only when no model exists. For example, a document that
            // was inactive is removed from the inactive list and added to the active one.
            var pDocumentModel = Find(pDocument)??GetNewDocumentModel(pDocument);
            _sync.EnterWriteLock();
            InactiveDocuments.Remove(pDocumentModel);
            if (!ActiveDocuments.Contains(pDocumentModel))
                ActiveDocuments.Add(pDocumentModel);
            _sync.ExitWriteLock();
        }

        private IDocumentModel GetNewDocumentModel(Document pDocument)
        {
            // The model class is chosen in this order: a remote studio session document first,
            // then a DMS studio project source, otherwise a plain model. A document matching both
            // conditions gets a session model.
            if (pDocument?.RemoteDocument is DradeZa.Remote.StudioRemoteDocument)
                return new PDFStudioSessionDocumentModel(this, pDocument);
            if (pDocument?.DMSDocument is IStudioProjectDocumentSource)
                return new PDFStudioProjectDocumentModel(this, pDocument);
            return new PDFDocumentModel(this, pDocument);
        }

        /// <summary>
        /// Returns true when the model's class is the one GetNewDocumentModel would pick for the
        /// document now, so the same checks in the same order are applied.
        /// </summary>
        private bool ValidateDocumentModel(IDocumentModel pDocumentModel)
        {
            var pDocument = (pDocumentModel as PDFDocumentModel)?.GetInternalDocument();
            
            if (pDocument?.RemoteDocument is DradeZa.Remote.StudioRemoteDocument)
                return pDocumentModel is PDFStudioSessionDocumentModel;
            if (pDocument?.DMSDocument is IStudioProjectDocumentSource)
                return pDocumentModel is PDFStudioProjectDocumentModel;
            return !(pDocumentModel is PDFStudioSessionDocumentModel) && !(pDocumentModel is PDFStudioProjectDocumentModel);
        }

        private void Documents_OnDocClosed(Document pDocument, bool pBool)
        {
            var pDocumentModel = Find(pDocument);
            // The handler returns early only when there is no model and the engine no longer knows
            // the document either.
            if (pDocumentModel==null&&!_documents.ContainsActiveOrInactive(pDocument))
            {
                return;
            }
            (pDocumentModel as PDFDocumentModel)?.Dispose();
            _sync.EnterWriteLock();
            ActiveDocuments.Remove(pDocumentModel);
            _sync.ExitWriteLock();
        }

        private void Documents_OnDocDirty(Document pDocument)
        {
            (Find(pDocument) as PDFDocumentModel)?.IsDirtyPropertyChanged();
        }

        private void Documents_OnDocUnactivatedOpen(Document pDocument, bool pBool)
        {
            // Reusing the existing model keeps the same instance when an active document becomes
            // inactive.
            var pDocumentModel = Find(pDocument) ?? GetNewDocumentModel(pDocument);
            _sync.EnterWriteLock();
            // An unactivated open can repeat for the same document, so the Contains check keeps it
            // from being listed twice.
            ActiveDocuments.Remove(pDocumentModel);
            if (!InactiveDocuments.Contains(pDocumentModel))
                InactiveDocuments.Add(pDocumentModel);
            _sync.ExitWriteLock();
        }
       
        private void Documents_OnDocUnactivatedClosed(Document pDocument, bool pBool)
        {
            // This only removes the model from the inactive list; unlike OnDocClosed, it does not
            // dispose it.
            var pDocumentModel = Find(pDocument);
            _sync.EnterWriteLock();
            InactiveDocuments.Remove(pDocumentModel);
            _sync.ExitWriteLock();
        }
        private void Documents_OnDocSaved(Document pDocument)
        {
            // If the document's remote or DMS source no longer matches the model's class, a new
            // model of the right class is built. For example, a plain model whose document now has
            // a studio project source is replaced by a PDFStudioProjectDocumentModel. When no
            // model is found, nothing is replaced and the resync below is skipped.
            var pDocumentModel = Find(pDocument);
            
            var newDocumentModel = pDocumentModel;
            if (pDocumentModel != null && !ValidateDocumentModel(pDocumentModel))
            {
                newDocumentModel = GetNewDocumentModel(pDocument);
            }
            if (pDocumentModel != newDocumentModel)
            {
                _sync.EnterWriteLock();
                // The replacement takes the old model's index in whichever list holds it, so the
                // list order stays the same.
                int insertIndex = ActiveDocuments.IndexOf(pDocumentModel);
                if (insertIndex >= 0)
                    ActiveDocuments[insertIndex] = newDocumentModel;
                insertIndex = InactiveDocuments.IndexOf(pDocumentModel);
                if (insertIndex >= 0)
                    InactiveDocuments[insertIndex] = newDocumentModel;
                _sync.ExitWriteLock();

                (EventDispatcher as PDFModelEventDispatcher)?.DocumentModelTypeChanged(pDocumentModel, newDocumentModel);
            }

            (newDocumentModel as PDFDocumentModel)?.ReSyncModel(new ReSyncModelOptions{RebuildAnnotationGroups = true});
        }

        private void Documents_OnDocRebuild(Document pDocument)
        {
            (Find(pDocument) as PDFDocumentModel)?.ReSyncModel(new ReSyncModelOptions{RebuildAnnotationGroups = true});
        }

        internal Documents Documents => _documents;

        public IDocumentModel Find(Document pDocument)
        {
            // Searches the temp model first, then the active list, then the inactive list, and
            // returns the first match or null. The finally block releases the read lock on every
            // return path.
            try
            {
                _sync.EnterReadLock();
                if (TempDocument != null)
                {
                    if ((TempDocument as PDFDocumentModel)?.AreEqual(pDocument) ?? false)
                        return TempDocument;
                }
                var returnDocument = ActiveDocuments.FirstOrDefault(x => (x as PDFDocumentModel)?.AreEqual(pDocument) ?? false);
                if (returnDocument == null)
                {
                    returnDocument = InactiveDocuments.FirstOrDefault(x => (x as PDFDocumentModel)?.AreEqual(pDocument) ?? false);
                }

                return returnDocument;
            }
            finally
            {
                _sync.ExitReadLock();
            }
        }
        public IDocumentModel Find(string pFilePath)
        {
            try
            {
                _sync.EnterReadLock();
                
                if (TempDocument != null)
                {
                    // Paths are compared ordinally without regard to case; a model whose
                    // FullFileName is null never matches.
                    if ((TempDocument as PDFDocumentModel)?.FullFileName?.Equals(pFilePath, StringComparison.OrdinalIgnoreCase) ?? false)
                        return TempDocument;
                }
                var returnDocument = ActiveDocuments.FirstOrDefault(x => (x as PDFDocumentModel)?.FullFileName?.Equals(pFilePath, StringComparison.OrdinalIgnoreCase) ?? false);
                if (returnDocument == null)
                {
                    returnDocument = InactiveDocuments.FirstOrDefault(x => (x as PDFDocumentModel)?.FullFileName?.Equals(pFilePath, StringComparison.OrdinalIgnoreCase) ?? false);
                }

                return returnDocument;
            }
            finally
            {
                _sync.ExitReadLock();
            }
        }

        public IDocumentModel FindKey(string pKey)
        {
            try
            {
                _sync.EnterReadLock();
                if (TempDocument != null)
                {
                    // The temp model matches only when it is a PDFDocumentModel, while list
                    // entries are matched through IDocumentModel.Key for any non-null
                    // implementation.
                    if ((TempDocument as PDFDocumentModel)?.Key?.Equals(pKey, StringComparison.OrdinalIgnoreCase) ?? false)
                        return TempDocument;
                }
                // Temp, active and inactive keys are all compared without regard to case.
                var returnDocument = ActiveDocuments.FirstOrDefault(x => (x != null && x.Key.Equals(pKey, StringComparison.OrdinalIgnoreCase)));
                if (returnDocument == null)
                {
                    returnDocument = InactiveDocuments.FirstOrDefault(x => (x != null && x.Key.Equals(pKey, StringComparison.OrdinalIgnoreCase)));
                }

                return returnDocument;
            }
            finally
            {
                _sync.ExitReadLock();
            }
        }

        public IDocumentModel Find(IBaseModel pBaseModel)
        {
            // This overload takes no lock: it walks from a child model up to its owning document
            // model, and the first type check that matches decides the path. Types not listed
            // return null.
            if (pBaseModel is PDFAnnotationModel)
                return (pBaseModel as PDFAnnotationModel)?.Page.DocumentModel;

            if (pBaseModel is PDFAnnotationGroupModel)
                return (pBaseModel as PDFAnnotationGroupModel)?.Page.DocumentModel;

            if (pBaseModel is PDFPageModel)
                return (pBaseModel as PDFPageModel)?.DocumentModel;

            if (pBaseModel is PDFDocumentModel)
                return pBaseModel as PDFDocumentModel;

            if (pBaseModel is PDFAnnotationTextStyleModel)
                return (pBaseModel as PDFAnnotationTextStyleModel)?.AnnotationMarkupModel.Page.DocumentModel;

            if (pBaseModel is PDFPagesCollection)
                return (pBaseModel as PDFPagesCollection)?.DocumentModel;
            if (pBaseModel is PDFDocumentAnnotationsCollection)
                return (pBaseModel as PDFDocumentAnnotationsCollection)?.DocumentModel;
            
            if (pBaseModel is PDFViewportModel)
                return (pBaseModel as PDFViewportModel)?.DocumentModel;

            if (pBaseModel is PDFLayerModel)
                return (pBaseModel as PDFLayerModel)?.DocumentModel;
            if (pBaseModel is PDFLayersModel)
                return (pBaseModel as PDFLayersModel)?.DocumentModel;
            if (pBaseModel is PDFLayerTreeNode)
                return (pBaseModel as PDFLayerTreeNodeBase)?.DocumentModel;
            if (pBaseModel is PDFLayersConfigModel)
                return (pBaseModel as PDFLayersConfigModel)?.DocumentModel;

            if (pBaseModel is PDFSpaceModel)
                return (pBaseModel as PDFSpaceModel)?.PageModel.DocumentModel;
            if (pBaseModel is PDFSpacesCollection)
                return (pBaseModel as PDFSpacesCollection)?.PageModel.DocumentModel;

            if (pBaseModel is PDFPageAnnotationsCollection)
                return (pBaseModel as PDFPageAnnotationsCollection)?.PageModel.DocumentModel;

            if (pBaseModel is PDFDocumentInfoModel)
                return (pBaseModel as PDFDocumentInfoModel)?.DocumentModel;

            if (pBaseModel is PDFDocumentSecurityModel)
                return (pBaseModel as PDFDocumentSecurityModel)?.DocumentModel;
            if (pBaseModel is PDFCustomColumnsCollection)
                return (pBaseModel as PDFCustomColumnsCollection)?.DocumentModel;
            
            return null;
        }

        public IDocumentModel BuildTempDocumentModel(string pTempDocumentFileName)
        {
            // A model already registered under this path, even an active one, becomes the temp
            // model and no new document is created.
            var document = Find(pTempDocumentFileName);
            if (document != null)
                return (TempDocument = document);

            // The engine creates the temp document outside the lock; the model built for it is
            // always a plain PDFDocumentModel.
            var pDocument = _documents.CreateTempDocument(pTempDocumentFileName);
            _sync.EnterWriteLock();
            TempDocument = new PDFDocumentModel(this, pDocument);
            _sync.ExitWriteLock();
            return TempDocument;
        }

        public IDocumentModel BuildTempDocumentModel(Document pTempDocument)
        {
            // Same flow as the path overload, but the given document is wrapped as it is.
            var document = Find(pTempDocument);
            if (document != null)
                return (TempDocument = document);

            _sync.EnterWriteLock();
            TempDocument = new PDFDocumentModel(this, pTempDocument);
            _sync.ExitWriteLock();
            return TempDocument;
        }

        /// <summary>
        /// Every Find overload checks this model before the two lists.
        /// </summary>
        public IDocumentModel TempDocument { get; private set; }

        public RangeObservableCollection<IDocumentModel> ActiveDocuments { get; }

        public IReadOnlyList<IDocumentModel> ActiveDocumentsReadOnlyCopy
        {
            get
            {
                try
                {
                    _sync.EnterReadLock();
                    // The snapshot is copied under the read lock, so callers can enumerate it
                    // while handlers change the live list.
                    return new ReadOnlyCollection<IDocumentModel>(ActiveDocuments.ToList());
                }
                finally
                {
                    _sync.ExitReadLock();
                }
            }
        }

        public RangeObservableCollection<IDocumentModel> InactiveDocuments { get; }

        public IReadOnlyList<IDocumentModel> InactiveDocumentsReadOnlyCopy {
            get
            {
                try
                {
                    _sync.EnterReadLock();
                    // Inactive counterpart of the active snapshot, copied under the same read
                    // lock.
                    return new ReadOnlyCollection<IDocumentModel>(InactiveDocuments.ToList());
                }
                finally
                {
                    _sync.ExitReadLock();
                }
            }
        }

        public override void Dispose()
        {
            // The base is disposed first, then all seven subscriptions are removed, then the event
            // dispatcher is disposed.
            base.Dispose();
            _documents.OnDocOpen -= Documents_OnDocOpen;
            _documents.OnDocClosed -= Documents_OnDocClosed;
            _documents.OnDocDirty -= Documents_OnDocDirty;
            _documents.OnDocRebuild -= Documents_OnDocRebuild;
            _documents.OnDocSaved -= Documents_OnDocSaved;
            _documents.OnDocUnactivatedOpen -= Documents_OnDocUnactivatedOpen;
            _documents.OnDocUnactivatedClosed -= Documents_OnDocUnactivatedClosed;
            EventDispatcher?.Dispose();
        }
    }
}
