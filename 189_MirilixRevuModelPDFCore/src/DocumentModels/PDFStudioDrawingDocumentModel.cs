/*
 * Wraps a PDF document whose remote source is a studio drawing sheet and exposes the sheet's
 * metadata, such as number, title, revision, dates and size, as read-only properties. Nothing is
 * cached: each property reads through the remote document every time it is accessed. The
 * constructor subscribes to four remote-document events, and each handler raises change
 * notifications for the properties that event can alter, so bindings re-read them. Dispose
 * detaches the same four handlers.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Utilities.Eventing;
using DradeZa;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Studio.Services.FilingCabinet;
using Mirilix.Core.Localization;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels
{
    public class PDFStudioDrawingDocumentModel : PDFDocumentModel, IStudioDrawingDocumentModel
    {
        /// <summary>
        /// Assigned once in the constructor from the document's remote document. Every metadata
        /// property reads through it and falls back to null, false or zero when it or its sheet is
        /// missing.
        /// </summary>
        private readonly IStudioDrawingRemoteDocument _drawingRemoteDoc;

        public override bool CanImportCustomColumns => false;

        public string Id => _drawingRemoteDoc?.Sheet?.Id;

        /// <summary>
        /// Publish version
        /// </summary>
        public int? Version => _drawingRemoteDoc?.Sheet?.PublishVersion ?? 0;

        public string DrawingNumber => _drawingRemoteDoc?.Sheet?.DrawingNumber;

        /// <summary>
        /// When the sheet has no discipline id, 0 is passed to the lookup together with the sheet's
        /// raw discipline text.
        /// </summary>
        public string Discipline => Mirilix.Studio.Client.SDK.Providers.LocalizedDisciplineTitleLookup.GetLocalizedDiscipline(_drawingRemoteDoc?.Sheet?.DisciplineId ?? 0, _drawingRemoteDoc?.Sheet?.Discipline);

        public string Title => _drawingRemoteDoc?.Sheet?.Title;

        public string Revision => _drawingRemoteDoc?.Sheet?.Revision;

        public string CreatedBy => _drawingRemoteDoc?.Sheet?.CreatedBy;

        /// <summary>
        /// Reports 0 bytes when the sheet or its size is unavailable.
        /// </summary>
        public long FileSize => _drawingRemoteDoc?.Sheet?.PdfFileSizeInBytes ?? 0;

        public DateTimeOffset? Modified => _drawingRemoteDoc?.Sheet?.ModifiedUtc;

        public DateTimeOffset? Issued => _drawingRemoteDoc?.Sheet?.IssuedUtc;

        public bool IsUpdating => _drawingRemoteDoc?.IsUpdating ?? false;

        /// <summary>
        /// Derived from IsUpdating, so the update-status handler raises both properties together.
        /// </summary>
        public string UpdatingText => IsUpdating ? CoreLoc.Translated.StrUpdating : string.Empty;

        public string VersionDisplayTitle { get; private set; }

        public IEnumerable<DrawingSheetVersionInfo> AlternateVersions => _drawingRemoteDoc?.AlternateVersions;

        public string ProjectName => _drawingRemoteDoc?.SourceName;

        public string ProjectId => _drawingRemoteDoc?.Sheet?.StudioProjectId;

        /// <summary>
        /// Command that opens the selected version of the drawing document model.  
        /// </summary>
        public RelayCommandAsync<object> OpenDrawingVersionCommand => _drawingRemoteDoc?.OpenDrawingVersionCommand;

        public bool CanAddLinks => _drawingRemoteDoc?.CanAddLinks ?? false;

        public PDFStudioDrawingDocumentModel(PDFDocumentsCollection pDocumentsCollection, Document pDoc) 
            : base(pDocumentsCollection, pDoc)
        {
            // The remote document must implement IStudioDrawingRemoteDocument. The subscriptions
            // below dereference the cast result without a null check, so any other remote document
            // type throws here.
            _drawingRemoteDoc = pDoc.RemoteDocument as IStudioDrawingRemoteDocument;
            _drawingRemoteDoc.OnVersionInfoUpdate += _drawingRemoteDoc_OnVersionInfoUpdate;
            _drawingRemoteDoc.OnAlternateVersionsUpdate += _drawingRemoteDoc_OnAlternateVersionsUpdate;
            _drawingRemoteDoc.OnOnlineChanged += _drawingRemoteDoc_OnOnlineChanged;
            _drawingRemoteDoc.OnUpdateStatusChanged += _drawingRemoteDoc_IsUpdatingChanged;
        }

        /// <summary>
        /// Detaching the handlers stops the remote document from raising notifications on this
        /// disposed model. It also stops the remote document from holding a reference to the model
        /// through its event lists.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _drawingRemoteDoc.OnVersionInfoUpdate -= _drawingRemoteDoc_OnVersionInfoUpdate;
            _drawingRemoteDoc.OnAlternateVersionsUpdate -= _drawingRemoteDoc_OnAlternateVersionsUpdate;
            _drawingRemoteDoc.OnOnlineChanged -= _drawingRemoteDoc_OnOnlineChanged;
            _drawingRemoteDoc.OnUpdateStatusChanged -= _drawingRemoteDoc_IsUpdatingChanged;
        }

        /// <summary>
        /// Sheet details may have changed all at once, so this re-announces the sheet-derived
        /// metadata properties, including CanAddLinks, for bound views to re-read.
        /// </summary>
        private void _drawingRemoteDoc_OnVersionInfoUpdate(object sender, EventArgs e)
        {
            // The project properties are not raised here, so bindings to them do
            // not refresh on this event.
            NotifyPropertyChanged(nameof(Version));
            NotifyPropertyChanged(nameof(Id));
            NotifyPropertyChanged(nameof(DrawingNumber));
            NotifyPropertyChanged(nameof(Discipline));
            NotifyPropertyChanged(nameof(Title));
            NotifyPropertyChanged(nameof(Revision));
            NotifyPropertyChanged(nameof(CreatedBy));
            NotifyPropertyChanged(nameof(Modified));
            NotifyPropertyChanged(nameof(Issued));
            NotifyPropertyChanged(nameof(FileSize));
            NotifyPropertyChanged(nameof(CanAddLinks));
        }

        /// <summary>
        /// Only the alternate-version list is re-announced, because this event leaves the current
        /// sheet's metadata untouched.
        /// </summary>
        private void _drawingRemoteDoc_OnAlternateVersionsUpdate(object sender, EventArgs e) =>
            NotifyPropertyChanged(nameof(AlternateVersions));

        /// <summary>
        /// An online-state change re-announces only CanAddLinks.
        /// </summary>
        private void _drawingRemoteDoc_OnOnlineChanged(object sender, EventArgs e) =>
            NotifyPropertyChanged(nameof(CanAddLinks));

        /// <summary>
        /// UpdatingText is computed from IsUpdating, so both must be raised for a bound label to
        /// show or clear its text.
        /// </summary>
        private void _drawingRemoteDoc_IsUpdatingChanged(object sender, EventArgs e)
        {
            NotifyPropertyChanged(nameof(IsUpdating));
            NotifyPropertyChanged(nameof(UpdatingText));
        }
    }
}
