/*
 * Wraps one engine Document as an observable document model. The constructor subscribes to the
 * document's dirty and checkout-state events and builds the child models, handing each one this
 * instance as its owner. Most properties read straight through to the wrapped document. The engine
 * events and the calls made by the owning collection only raise property-change notifications,
 * while ReSyncModel pushes a resync down to the pages, security and layer models. Dispose must run
 * so the two event subscriptions are removed and the pages are disposed.
 */
using System;
using System.Linq;
using Mirilix.Core.Utilities.Collections;
using DradeZa;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Layers;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Layers;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels
{
    public class PDFDocumentModel : BasePDFModel, IDocumentModel
    {
        /// <summary>
        /// The single engine document behind this model; AreEqual compares against this instance,
        /// which is how the owning collection maps documents to models.
        /// </summary>
        private readonly Document _document;
        #region constructor

        internal PDFDocumentModel(PDFDocumentsCollection pDocumentsCollection, Document pDocument)
        {
            DocumentsCollection = pDocumentsCollection;
            _document = pDocument;

            // Both handlers are removed again in Dispose; until then the document holds a
            // reference to this model through them.
            _document.OnDocDirtyUpdate += OnDocDirtyUpdate;
            _document.OnDocCheckoutStateSet += OnDocCheckoutStateSet;
            Pages = new PDFPagesCollection(this);
            DocumentAnnotations = new PDFDocumentAnnotationsCollection(this);
            DocumentInfo = new PDFDocumentInfoModel(this);
            DocumentSecurity = new PDFDocumentSecurityModel(this);

            CustomColumns = new PDFCustomColumnsCollection(this);
            // Layers start from the catalog's optional-content properties; ReSyncModel reads
            // DocCatalog.OCProperties again, so the layer model receives whatever the catalog
            // holds at resync time.
            Layers = new PDFLayersModel(_document.DocCatalog.OCProperties, this);
            TransactionManager = new PDFTransactionManager(pDocument);
        }

        #endregion
        #region Document Stuff

        public override void Dispose()
        {
            // The event handlers are detached before base disposal, and the pages are disposed
            // last.
            _document.OnDocDirtyUpdate -= OnDocDirtyUpdate;
            _document.OnDocCheckoutStateSet -= OnDocCheckoutStateSet;
            
            base.Dispose();
            (Pages as PDFPagesCollection)?.Dispose();
        }

        /// <summary>
        /// Only the pages receive the options; security and layers are resynced without them, and
        /// info, annotations and custom columns are not touched here.
        /// </summary>
        public void ReSyncModel(ReSyncModelOptions pResyncOptions)
        {
            (Pages as PDFPagesCollection)?.ReSyncModel(pResyncOptions);

            (DocumentSecurity as PDFDocumentSecurityModel)?.ResSyncModel();
            (Layers as PDFLayersModel)?.ResyncModel(_document.DocCatalog.OCProperties);
        }

        internal void OnSourcePropertyChanged(string pPropertyName)
        {
            // Any property name other than DocumentInfo is ignored. The info model refreshes
            // itself first, so listeners of this notification read updated info.
            if (pPropertyName == nameof(DocumentInfo))
            {
                (DocumentInfo as PDFDocumentInfoModel)?.OnSourcePropertyChanged(null);
                NotifyPropertyChanged(nameof(DocumentInfo));
            }
        }
        internal void OnDocSaved()
        {
            // Re-raises the read-through values so bindings read them again from the document
            // after the save, then lets the info model handle the save.
            NotifyPropertyChanged(nameof(IsDirty));
            NotifyPropertyChanged(nameof(Name));
            NotifyPropertyChanged(nameof(FileName));
            NotifyPropertyChanged(nameof(IsEditable));
            (DocumentInfo as PDFDocumentInfoModel)?.OnDocSaved();
        }

        internal void OnDocDirtyUpdate(Document pDoc, bool pBlah, bool pBloop)
        {
            // The handler ignores its arguments and always raises both IsDirty and IsEditable.
            NotifyPropertyChanged(nameof(IsDirty));
            NotifyPropertyChanged(nameof(IsEditable));
        }

        public bool AreEqual(Document pDocument)
        {
            return _document == pDocument;
        }

        #endregion
        #region IDocumentModel

        internal PDFDocumentsCollection DocumentsCollection { get; }

        /// <summary>
        /// Null when there is no document or no file source; FileName and FullFileName likewise
        /// yield null rather than throwing.
        /// </summary>
        public string Name => _document?.FileSource?.GetFileNameWithoutExtension();

        public string FileName => _document?.FileName;
        public string FullFileName => _document?.FullFileName;
        public string Key => _document.Key;

        /// <summary>
        /// Reports false rather than throwing when no document is attached.
        /// </summary>
        public bool IsDirty => _document?.IsDirty ?? false;

        public virtual bool CanImportCustomColumns => true;
        internal void IsDirtyPropertyChanged()
        {
            NotifyPropertyChanged(nameof(IsDirty));
        }

        public bool IsRemote => _document?.IsRemote ?? false;

        public ITransactionManager TransactionManager { get; }

        public IDocumentInfoModel DocumentInfo { get; }

        public IDocumentSecurityModel DocumentSecurity { get; }

        public ILayersModel Layers { get; }

        public IPagesCollection Pages { get; }

        public ICustomColumnsCollection CustomColumns { get; }

        public IReadonlyAnnotationsCollection DocumentAnnotations { get; }

        public void SetScale(float pScale)
        {
            _document.SetScale(pScale);
        }

        public override string ToString()
        {
            return _document.FileName;
        }

        public static bool ModelCheckErr(Documents pDocuments, string pProperty)
        {
            var errm = $"Model Sync Error: {pProperty} don't match!";
            return false;
        }
        public void ModelSyncCheck()
        {
            // A missing document is reported and ends the check, since nothing else can be
            // compared.
            if (_document == null)
            {
                ModelCheckErr(null,"Document");               
                return;
            }
            // A count mismatch is reported, and the loop below only checks pages present in both.
            if (Pages.Count!=_document.Pages.Count)
            {
                ModelCheckErr(_document.Documents,"Pages Count");
            }
            // Stops at the shorter count: with 5 model pages and 4 document pages, only indices 0
            // to 3 are checked.
            for (int i = 0; i < Pages.Count && i < _document.Pages.Count; i++)
            {
                (Pages[i] as PDFPageModel)?.ModelSyncCheck(_document.Pages[i]);
            }
        }

        public Document GetInternalDocument()
        {
            return _document;
        }

        public void OnDocCheckoutStateSet(Document pDoc, bool pIsCheckoutStateChanged, bool pForceRefresh = false)
        {
            // Editability is renotified only when the checkout state actually changed or a refresh
            // is forced; the force flag defaults to false.
            if (pIsCheckoutStateChanged || pForceRefresh)
            {
                NotifyPropertyChanged(nameof(IsEditable));
            }
        }

        /// <summary>
        /// Editable means the document's security flags allow assembling or editing it.
        /// </summary>
        public bool IsEditable => _document.DocSecurityFlags.CanAssembleOrEditDocument;

        public bool IsBusy => _document.IsBusy;

        

        #endregion
    }
}
