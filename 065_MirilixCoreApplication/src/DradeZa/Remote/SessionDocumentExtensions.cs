using DradeZa.Dependencies;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Data.ResponseObjects;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
        /// Opens the session document in the engine's remote document, commits the chosen users'
        /// markups into it, and saves a detached copy to path. When documents is null a private
        /// Documents instance is created here.
        /// </summary>
        public static async Task<SaveAsResult> SaveAs(this StudioSessionDocument document, string path, Documents documents = null, ISet<String> userIDs = null, ISet<String> allUserIDs = null)
        {
            SaveAsResult result = new SaveAsResult();

            if (documents == null)
            {
                documents = new Documents();
            }

            var remoteDocument = await document.OpenRemoteDocument(documents);

            // Opening can finish without reaching Open, so the status is checked rather than
            // relying on an exception from OpenDocument.
            if (remoteDocument.OpenStatus != StudioRemoteDocument.OpenStatusEnum.Open)
            {
                throw new FailedToOpenRemoteDocumentException();
            }

            remoteDocument.CommitMarkups(CommittedUserIDs(document, userIDs, allUserIDs));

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

            if (!doc.SaveAs(path, APreferences.Keg.DocumentSaveMode))
            {
                throw new FailedToSaveDocumentException();
            }

            // Closed only after a successful save; both exceptions above leave the document open.
            documents.Close(doc, false, false, false);

            return result;
        }

        /// <summary>
        /// Opens the session document's file in the engine's remote document, as the signed-in
        /// attendee with the session's permissions, holding the document's markups and sequences as
        /// the session has them. The file and the markups are downloaded first where they are not
        /// on disk; each markup's stored data goes to the engine's markup file.
        /// </summary>
        public static async Task<StudioRemoteDocument> OpenRemoteDocument(this StudioSessionDocument document, Documents documents)
        {
            var sessionDocuments = document.documents;
            var session = sessionDocuments.Session;
            var data = document.GetData();

            if (!await document.IsFileDownloaded())
            {
                await sessionDocuments.Downloader.DownloadFile(document.Info);
            }

            var content = sessionDocuments.GetDynamicContentState(document.Id);
            await content.Refresh();
            await sessionDocuments.Downloader.DownloadAllMarkupsAndResourcesOnDocument(document.Info);

            var file = new FileProperty
            {
                DocumentID = data.DocumentID,
                Name = data.Name,
                Size = data.Size,
                RSize = data.RSize,
                CRC = data.CRC,
                Location = data.Location,
                Source = data.Source,
                Uploaded = data.Uploaded.Ticks,
                UploaderID = data.UploaderID
            };
            var privileges = session.MyPermissions;
            var permissions = (StudioRemoteDocument.PermissionsEnum)0;
            if (privileges != null)
            {
                if (privileges.SaveAs)
                    permissions |= StudioRemoteDocument.PermissionsEnum.CanSave;
                if (privileges.Print)
                    permissions |= StudioRemoteDocument.PermissionsEnum.CanPrint;
                if (privileges.Markup)
                    permissions |= StudioRemoteDocument.PermissionsEnum.CanMarkup;
            }
            var remoteDocument = new StudioRemoteDocument(documents, file, session.UserID.ToString(), session.AttendeeName, (int)permissions);

            foreach (var markup in content.Markups)
            {
                byte[] blob = await sessionDocuments.Storage.MarkupStorage.GetBlob(markup.Key);
                if (blob == null)
                {
                    continue;
                }

                var dto = markup.Value;
                var remoteMarkup = new StudioRemoteMarkup(data.DocumentID, session.Id.Value, APreferences.Keg.StudioURL, new Markup
                {
                    MarkupID = (int)dto.MarkupID,
                    PageNumber = dto.PageNumber,
                    Size = dto.Size,
                    CRC = dto.CRC,
                    Modified = dto.Modified,
                    UserID = dto.UserID,
                    Type = dto.Type,
                    ResourceCount = dto.ResourceCount,
                    SortKey = dto.SortKey,
                    Popup = dto.Popup
                });
                File.WriteAllBytes(remoteMarkup.GetLocalFileName(), blob);
                remoteDocument.AddMarkup(remoteMarkup, false);
            }

            foreach (var sequence in content.Sequences.Values)
            {
                remoteDocument.AddSequences(sequence.SequenceID, sequence.UserID.ToString(), sequence.Data);
            }

            remoteDocument.OpenDocument(new MainThreadInvokerDefault(), sessionDocuments.Storage.GetFilePath(document.Id), false);
            return remoteDocument;
        }

        /// <summary>
        /// The session document's file as the server has it, downloaded first where it is not on
        /// disk.
        /// </summary>
        public static async Task<Stream> GetFileStream(this StudioSessionDocument document)
        {
            if (!await document.IsFileDownloaded())
            {
                await document.documents.Downloader.DownloadFile(document.Info);
            }

            return File.OpenRead(document.documents.Storage.GetFilePath(document.Id));
        }

        /// <summary>
        /// The users whose markups a commit takes: null (everyone's) when none are chosen;
        /// otherwise the chosen ones and every user outside allUserIDs, whose markups were not
        /// offered for choosing.
        /// </summary>
        private static HashSet<String> CommittedUserIDs(StudioSessionDocument document, ISet<String> userIDs, ISet<String> allUserIDs)
        {
            if (userIDs == null)
            {
                return null;
            }

            var committed = new HashSet<String>(userIDs);
            if (allUserIDs != null)
            {
                var markupUsers = document.documents.GetDynamicContentState(document.Id).Markups.Values.Select(markup => markup.UserID.ToString());
                committed.UnionWith(markupUsers.Where(user => !allUserIDs.Contains(user)));
            }
            return committed;
        }

        public static bool IsPDFA(this Document document)
        {
            // Any non-blank archive format in the catalog counts as PDF/A.
            return !String.IsNullOrWhiteSpace(document.DocCatalog.PDFArchiveFormat);
        }
    }
}
