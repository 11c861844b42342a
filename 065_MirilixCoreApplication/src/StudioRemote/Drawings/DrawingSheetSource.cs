/*
 * Serves a drawing sheet as a read-only document source. It holds the Document passed to
 * SetDocument and reports that the document cannot be edited, checked in or added to a session.
 * Display names come from the document's DrawingRemoteDocument, and titles come from
 * DrawingSheetTitleBuilder. Call SetDocument before reading RemoteFilePathDisplay or FileNameOnly,
 * because both dereference Document, which starts as null.
 */
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.Dependencies.DocComponents;

namespace Mirilix.Core.Application.StudioRemote.Drawings
{
    public class DrawingSheetSource : IDocumentSource, IDMSDocumentPaths
    {
        public DrawingSheetSource()
        {
        }

        #region IDMSDocumentPaths Members

        public bool AllowRelativePath
        {
            get { return false; }
        }

        public string RemoteFilePath { get; set; }

        /// <summary>
        /// This uses a direct cast, unlike the title builder's "as", so it throws
        /// InvalidCastException when RemoteDocument is not a DrawingRemoteDocument.
        /// </summary>
        public string RemoteFilePathDisplay => ((DrawingRemoteDocument) Document.RemoteDocument).RemoteDisplayName;

        public string FileNameOnly => Document.FileName;

        public string RemoteFilePathUriString => RemoteFilePath;

        public Document Document { get; private set; } = null;

        #endregion
        public bool IsReadOnlyCopy => true;

        public bool CanSaveAs => true;

        public bool AllowsCheckinComments => false;

        public void SetDocument(Document pDocument)
        {
            Document = pDocument;
        }

        public bool CanEdit(bool pRefresh = false)
        {
            return false;
        }

        public bool CanCheckIn(bool pRefresh = false)
        {
            return false;
        }

        public bool Closed()
        {
            return true;
        }

        /// <summary>
        /// RemoteFileName and NewDocument have no setter here, so they keep their defaults of null
        /// and false.
        /// </summary>
        public string RemoteFileName { get; }
        public string LocalFileName { get; set; }
        public bool NewDocument { get; }

        public bool EnableVersionHistory => true;
        public void ShowVersionHistory()
        {
        }

        public bool CanBeAddedToSession => false;
        public IDocOpenInterceptor GetOpenInterceptor(Document d)
        {
            return null;
        }

        public ITitleBuilder GetTitleBuilder(Document d)
        {
            return new DrawingSheetTitleBuilder(d);
        }

        public IDocumentContextMenuBuilder GetContextMenuBuilder(Document d)
        {
            return null;
        }

        public bool PathEqual(string pFilenameKey)
        {
            // Only the stored path is lower-cased, so pFilenameKey must already be lower-case to
            // match. For example, a stored "C:\A.dwg" matches "c:\a.dwg" but not "C:\A.dwg". A
            // null or empty stored path never matches.
            return !string.IsNullOrEmpty(RemoteFilePath) && RemoteFilePath.ToLower() == pFilenameKey;
        }
    }
}
