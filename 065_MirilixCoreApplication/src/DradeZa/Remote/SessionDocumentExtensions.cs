using Mirilix.Studio.Client.SDK.Sessions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DradeZa.Remote
{
    public static class SessionDocumentExtensions
    {
        public struct SaveAsResult
        {
            public bool PDFAWasUnlocked { get; set; }
        }

        public class FailedToOpenRemoteDocumentException : Exception
        {
            public FailedToOpenRemoteDocumentException() : base() { }
        }

        public class FailedToSaveDocumentException : Exception
        {
            public FailedToSaveDocumentException() : base() { }
        }

        /// <summary>
        /// Opens the session document with no-op callbacks, commits the chosen users' markups into
        /// it, and saves a detached copy to path. When documents is null a private Documents
        /// instance is created here.
        /// </summary>
        public static async Task<SaveAsResult> SaveAs(this StudioSessionDocument document, string path, PDF.Documents documents = null, ISet<String> userIDs = null, ISet<String> allUserIDs = null)
        {
            SaveAsResult result = new SaveAsResult();

            if (documents == null)
            {
                documents = new Documents();
            }

            var remoteDocument = new StudioRemoteDocument(documents, document, (openedDoc) => { }, (markup) => { }, () => { },
                (deselect) => { });

            await remoteDocument.OpenDocument();

            // Opening can finish without reaching Open, so the status is checked rather than
            // relying on an exception from OpenDocument.
            if (remoteDocument.OpenStatus != OpenStatusEnum.Open)
            {
                throw new FailedToOpenRemoteDocumentException();
            }

            await remoteDocument.CommitMarkups(userIDs, allUserIDs);

            var doc = remoteDocument.Document;

            // Detached from the remote session before saving so the file written to path is a
            // plain local copy.
            doc.RemoteDetachSave();

            // A PDF/A file is unlocked so the saved copy can carry the markups; the caller learns
            // of this through PDFAWasUnlocked.
            if (doc.IsPDFA())
            {
                result.PDFAWasUnlocked = true;
                doc.PDFAUnlock();
            }

            if (!doc.SaveAs(path))
            {
                throw new FailedToSaveDocumentException();
            }

            // Closed only after a successful save; both exceptions above leave the document open.
            documents.Close(doc, false, false, false);

            return result;
        }

        public static bool IsPDFA(this Document document)
        {
            // Any non-blank archive format in the catalog counts as PDF/A.
            return !String.IsNullOrWhiteSpace(document.DocCatalog.PDFArchiveFormat);
        }
    }
}
