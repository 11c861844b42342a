/*
 * Maps session, document, markup, view, pending-item and privilege identifiers to relative cache
 * paths. Each path is handed to a StudioCache.ConstructablePathProvider, most of them together
 * with the shared root path provider. Most paths start with the endpoint host and the session
 * value and then add a folder or file name, and document-level paths go through
 * GetDocumentSubDirectory. Each property builds its provider on first read and keeps it in a
 * backing field, so later reads return the same instance. The methods that take a session or user
 * build a new provider on every call.
 */
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState
{
    public class SessionPathsProvider
    {
        /// <summary>
        /// Current pending-activity folder version: GetPendingItemDirectoryPathForUser builds
        /// PendingActivityV3, and GetOldPendingItemDirectoryPathsForUser lists the folders for the
        /// versions below it.
        /// </summary>
        const int PendingActivityFolderVersion = 3;

        /// <summary>
        /// Passed to every provider built here except the three name-only ones:
        /// MarkupMetadataExtensionPath, PendingItemNamePath and PendingIDPath.
        /// </summary>
        readonly ICacheRootPathProvider rootPathProvider;
        public SessionPathsProvider(ICacheRootPathProvider rootPathProvider)
        {
            this.rootPathProvider = rootPathProvider;
        }

        IPathProvider<StudioSessionId> documentsMetadataPathProvider;
        /// <summary>
        /// The file listing a session's documents, host/session/documents.txt; the ?? assignment
        /// creates the provider once and then reuses it.
        /// </summary>
        public IPathProvider<StudioSessionId> DocumentsMetadataPath =>
            documentsMetadataPathProvider ?? (
                documentsMetadataPathProvider = new StudioCache.ConstructablePathProvider<StudioSessionId>(
                    rootPathProvider, 
                    key => Path.Combine(key.Endpoint.Value.Host, key.Value, "documents.txt")
                )
            );

        IPathProvider<StudioSessionDocumentId> documentFileContentPathProvider;
        /// <summary>
        /// The content file of one document, inside its documents/&lt;value&gt; folder and named by
        /// that same value; for example, document 5 gives host/session/documents/5/5.
        /// </summary>
        public IPathProvider<StudioSessionDocumentId> DocumentsFileContentPath =>
            documentFileContentPathProvider ?? (
                documentFileContentPathProvider = new StudioCache.ConstructablePathProvider<StudioSessionDocumentId>(
                    rootPathProvider, 
                    GetDocumentPath
                )
            );

        IPathProvider<StudioSessionId> sessionPathProvider;
        /// <summary>
        /// The session folder itself, host/session, which is the common prefix of the other
        /// session-level paths.
        /// </summary>
        public IPathProvider<StudioSessionId> SessionPathProvider =>
            sessionPathProvider ?? (
                sessionPathProvider = new StudioCache.ConstructablePathProvider<StudioSessionId>(
                    rootPathProvider, 
                    GetSessionSubPath
                )
            );

        IPathProvider<StudioSessionDocumentId> documentMarkupListingPathProvider;
        /// <summary>
        /// The markups folder inside the document's own directory; GetMarkupMetadataPath builds it.
        /// </summary>
        public IPathProvider<StudioSessionDocumentId> DocumentMarkupsPath =>
            documentMarkupListingPathProvider ?? (
                documentMarkupListingPathProvider = new StudioCache.ConstructablePathProvider<StudioSessionDocumentId>(
                    rootPathProvider, 
                    GetMarkupMetadataPath
                )
            );

        IPathProvider<int> markupMetadataExtensionProvider;
        /// <summary>
        /// Gives only a file name, such as 12.bmm for id 12; its root function returns an empty
        /// string rather than using the shared root provider.
        /// </summary>
        public IPathProvider<int> MarkupMetadataExtensionPath =>
            markupMetadataExtensionProvider ?? (
                markupMetadataExtensionProvider = new StudioCache.ConstructablePathProvider<int>(
                    () => "",
                    id => $"{id}.bmm"
                )
            );

        IPathProvider<SessionMarkupId> markupContentPathProvider;
        /// <summary>
        /// The markup blob file; pending and uploaded markups are placed differently, as set out in
        /// GetMarkupBlobPath.
        /// </summary>
        public IPathProvider<SessionMarkupId> MarkupFileContentPath =>
            markupContentPathProvider ?? (
                markupContentPathProvider = new StudioCache.ConstructablePathProvider<SessionMarkupId>(
                    rootPathProvider, 
                    GetMarkupBlobPath
                )
            );

        IPathProvider<SessionMarkupResourceId> markupResourceContentPathProvider;
        /// <summary>
        /// The markup resource file; it follows the same pending split as the blob path.
        /// </summary>
        public IPathProvider<SessionMarkupResourceId> MarkupResourceFileContentPath =>
            markupResourceContentPathProvider ?? (
                markupResourceContentPathProvider = new StudioCache.ConstructablePathProvider<SessionMarkupResourceId>(
                    rootPathProvider, 
                    GetMarkupResourcePath
                )
            );

        IPathProvider<StudioSessionId> attendeePathProvider;
        /// <summary>
        /// The session's attendees.txt, directly in the session folder.
        /// </summary>
        public IPathProvider<StudioSessionId> AttendeesPath =>
            attendeePathProvider ?? (
                attendeePathProvider = new StudioCache.ConstructablePathProvider<StudioSessionId>(
                    rootPathProvider, 
                    key => Path.Combine(key.Endpoint.Value.Host, key.Value, "attendees.txt")
                )
            );

        IPathProvider<StudioSessionId> historyPathProvider;
        /// <summary>
        /// The session's history.txt, directly in the session folder.
        /// </summary>
        public IPathProvider<StudioSessionId> HistoryPath =>
            historyPathProvider ?? (
                historyPathProvider = new StudioCache.ConstructablePathProvider<StudioSessionId>(
                    rootPathProvider, 
                    key => Path.Combine(key.Endpoint.Value.Host, key.Value, "history.txt")
                )
            );

        IPathProvider<StudioSessionId> pendingItemDirectoryProvider;
        /// <summary>
        /// The unversioned PendingActivity folder of a session, with no per-user subfolder; the
        /// per-user forms come from GetOldPendingItemDirectoryPathsForUser and
        /// GetPendingItemDirectoryPathForUser.
        /// </summary>
        public IPathProvider<StudioSessionId> PendingItemDirectoryPath =>
            pendingItemDirectoryProvider ?? (
                pendingItemDirectoryProvider = new StudioCache.ConstructablePathProvider<StudioSessionId>(
                    rootPathProvider,
                    key => Path.Combine(key.Endpoint.Value.Host, key.Value, "PendingActivity")
                )
            );

        IPathProvider<StudioSessionId> pendingIDDirectoryProvider;
        /// <summary>
        /// The session's PendingIDs folder.
        /// </summary>
        public IPathProvider<StudioSessionId> PendingIDDirectoryPath =>
            pendingIDDirectoryProvider ?? (
                pendingIDDirectoryProvider = new StudioCache.ConstructablePathProvider<StudioSessionId>(
                    rootPathProvider,
                    key => Path.Combine(key.Endpoint.Value.Host, key.Value, "PendingIDs")
                )
            );

        IPathProvider<PendingItemId> pendingItemNameProvider;

        /// <summary>
        /// Gives only a file name, &lt;guid&gt;.PendingItem, built from the item's Guid; no root
        /// provider is passed.
        /// </summary>
        public IPathProvider<PendingItemId> PendingItemNamePath =>
            pendingItemNameProvider ?? (
                pendingItemNameProvider = new StudioCache.ConstructablePathProvider<PendingItemId>(
                    key => $"{key.Guid}.PendingItem"
                )
            );

        IPathProvider<Guid> pendingIdNameProvider;

        /// <summary>
        /// Gives only a file name, &lt;guid&gt;.Map, which uses Guid's default hyphenated format.
        /// </summary>
        public IPathProvider<Guid> PendingIDPath =>
            pendingIdNameProvider ?? (
                pendingIdNameProvider = new StudioCache.ConstructablePathProvider<Guid>(
                    guid => $"{guid}.Map"
                )
            );

        IPathProvider<StudioSessionDocumentId> sequencesPathProvider;
        /// <summary>
        /// The document's sequences.txt, inside its document directory.
        /// </summary>
        public IPathProvider<StudioSessionDocumentId> SequencesPath =>
            sequencesPathProvider ?? (
                sequencesPathProvider = new StudioCache.ConstructablePathProvider<StudioSessionDocumentId>(
                    rootPathProvider,
                    id => Path.Combine(GetDocumentSubDirectory(id), "sequences.txt")
                )
            );

        IPathProvider<StudioSessionDocumentId> viewsPathProvider;
        /// <summary>
        /// The document's views.txt, inside its document directory.
        /// </summary>
        public IPathProvider<StudioSessionDocumentId> ViewsPath =>
            viewsPathProvider ?? (
                viewsPathProvider = new StudioCache.ConstructablePathProvider<StudioSessionDocumentId>(
                    rootPathProvider,
                    id => Path.Combine(GetDocumentSubDirectory(id), "views.txt")
                )
            );

        StudioCache.ConstructablePathProvider<SessionViewId> viewsContentPathProvider;
        /// <summary>
        /// A view content file; GetViewPath chooses between the pending and uploaded names.
        /// </summary>
        public IPathProvider<SessionViewId> ViewFileContentPath =>
            viewsContentPathProvider ?? (
                viewsContentPathProvider = new StudioCache.ConstructablePathProvider<SessionViewId>(
                    rootPathProvider,
                    GetViewPath
                )
            );

        StudioCache.ConstructablePathProvider<SessionViewId> altViewsContentPathProvider;
        /// <summary>
        /// Uses the same file names as ViewFileContentPath, but places them under document folder
        /// -1 for every document; see GetAltViewPath.
        /// </summary>
        public IPathProvider<SessionViewId> AlternateViewFileContentPath =>
            altViewsContentPathProvider ?? (
                altViewsContentPathProvider = new StudioCache.ConstructablePathProvider<SessionViewId>(
                    rootPathProvider,
                    GetAltViewPath
                )
            );

        StudioCache.ConstructablePathProvider<StudioSessionId> v1PermissionsPathProvider;
        /// <summary>
        /// The session's privileges.txt, directly in the session folder.
        /// </summary>
        public IPathProvider<StudioSessionId> V1PrivilegesPath =>
            v1PermissionsPathProvider ??= new StudioCache.ConstructablePathProvider<StudioSessionId>(
                    rootPathProvider,
                    key => Path.Combine(key.Endpoint.Value.Host, key.Value, "privileges.txt")
                );

        StudioCache.ConstructablePathProvider<StudioSessionId> v2PermissionsPathProvider;
        /// <summary>
        /// Resolves to the same host/session/privileges.txt as V1PrivilegesPath, but through its
        /// own cached provider instance.
        /// </summary>
        public IPathProvider<StudioSessionId> V2PrivilegesPath =>
            v2PermissionsPathProvider ??= new StudioCache.ConstructablePathProvider<StudioSessionId>(
                    rootPathProvider,
                    key => Path.Combine(key.Endpoint.Value.Host, key.Value, "privileges.txt")
                );

        string GetDocumentPath(StudioSessionDocumentId key)
        {
            // Adds the document value as a file name inside the document's folder; for example,
            // host h, session s and document 5 give h/s/documents/5/5.
            return Path.Combine(GetDocumentSubDirectory(key), key.value.ToString());
        }

        internal static string GetDocumentSubDirectory(StudioSessionDocumentId key)
        {
            // Shared by every document-level path here; the value is formatted with the invariant
            // culture, so -1 is written as "-1"; for example, host h, session s and document 5
            // give h/s/documents/5.
            return Path.Combine(key.sessionId.Endpoint.Value.Host, key.sessionId.Value, "documents", key.value.ToString(CultureInfo.InvariantCulture));
        }

        public IPathProvider<Guid> GetPendingDocumentsFileContentPathProvider(StudioSessionId sessionId)
        {
            // Builds a new provider on each call and captures sessionId, so the key is only the
            // pending item's Guid; for example, Guid g gives
            // host/session/pendingDocuments/g.pendingDocument.
            return new StudioCache.ConstructablePathProvider<Guid>(
                rootPathProvider,
                guid => GetPendingSubPath(sessionId, guid)
            );
        }


        string GetSessionSubPath(StudioSessionId sessionId)
        {
            return Path.Combine(sessionId.Endpoint.Value.Host, sessionId.Value);
        }

        string GetPendingSubPath(StudioSessionId sessionId, Guid pendingItemID)
        {
            return Path.Combine(sessionId.Endpoint.Value.Host, sessionId.Value, "pendingDocuments", $"{pendingItemID}.pendingDocument");
        }

        string GetMarkupMetadataPath(StudioSessionDocumentId key)
        {
            return Path.Combine(GetDocumentSubDirectory(key), "markups");
        }

        string GetMarkupBlobPath(SessionMarkupId key)
        {
            // Markups flagged IsPending are kept per session in PendingMarkups and named by
            // PendingUploadGuid; all others go under their document's markups/blobs folder by
            // value, for example markup 7 of document 5 gives h/s/documents/5/markups/blobs/7.btm.
            if (key.IsPending)
            {
                return Path.Combine(
                    key.document.sessionId.Endpoint.Value.Host, 
                    key.document.sessionId.Value, 
                    "PendingMarkups", 
                    $"{key.PendingUploadGuid}.btm");
            }
            return Path.Combine(GetDocumentSubDirectory(key.document), "markups", "blobs", $"{key.value}.btm");
        }

        string GetMarkupResourcePath(SessionMarkupResourceId key)
        {
            // Makes the same pending split as GetMarkupBlobPath, decided by the owning markup's
            // IsPending; the resource value follows the markup id, so resource 3 of markup 7 gives
            // 7.3.btr.
            if (key.markup.IsPending)
            {
                return Path.Combine(
                    key.markup.document.sessionId.Endpoint.Value.Host,
                    key.markup.document.sessionId.Value,
                    "PendingMarkups",
                    $"{key.markup.PendingUploadGuid}.{key.value}.btr"
                );
            }
            return Path.Combine(GetDocumentSubDirectory(key.markup.document), "markups", "blobs", $"{key.markup.value}.{key.value}.btr");
        }

        public IEnumerable<IPathProvider<StudioSessionId>> GetOldPendingItemDirectoryPathsForUser(StudioUserId userId)
        {
            // The user id is turned into bytes with Encoding.Default and then Base64-encoded to
            // form the per-user folder name; GetPendingItemDirectoryPathForUser encodes it the
            // same way, so both yield the same folder name for a user.
            var base64EncodedUserEmail = Convert.ToBase64String(Encoding.Default.GetBytes(userId.Value));
            // The first provider yielded is the unversioned PendingActivity folder with the user
            // subfolder.
            yield return new StudioCache.ConstructablePathProvider<StudioSessionId>(
                rootPathProvider,
                key => Path.Combine(key.Endpoint.Value.Host, key.Value, "PendingActivity", base64EncodedUserEmail)
            );

            // Range(2, PendingActivityFolderVersion - 2) covers versions 2 up to one below the
            // current version; with version 3 this is Range(2, 1), which yields only
            // PendingActivityV2, so two providers are yielded in all.
            foreach(var index in Enumerable.Range(2, PendingActivityFolderVersion - 2))
            {
                yield return new StudioCache.ConstructablePathProvider<StudioSessionId>(
                    rootPathProvider,
                    key => Path.Combine(key.Endpoint.Value.Host, key.Value, $"PendingActivityV{index}", base64EncodedUserEmail)
                );
            }
        }

        public IPathProvider<StudioSessionId> GetPendingItemDirectoryPathForUser(StudioUserId userId)
        {
            var base64EncodedUserEmail = Convert.ToBase64String(Encoding.Default.GetBytes(userId.Value));
            // The current folder, host/session/PendingActivityV3/<encoded user>.
            return new StudioCache.ConstructablePathProvider<StudioSessionId>(
                    rootPathProvider,
                    key => Path.Combine(key.Endpoint.Value.Host, key.Value, $"PendingActivityV{PendingActivityFolderVersion}", base64EncodedUserEmail)
            );
        }

        string GetViewPath(SessionViewId key)
        {
            // Pending views are named <PendingUploadGuid>.pending.bb3dv and all others
            // <value>.bb3dv; both sit in the document's views folder.
            if (key.IsPending)
            {
                return Path.Combine(GetDocumentSubDirectory(key.document), "views", $"{key.PendingUploadGuid}.pending.bb3dv");
            }
            return Path.Combine(GetDocumentSubDirectory(key.document), "views", $"{key.value}.bb3dv");
        }

        string GetAltViewPath(SessionViewId key)
        {
            // Rebuilds the document id with value -1, keeping the session and name, so every
            // document's alternate views share h/s/documents/-1/views.
            var sessionDocumentId = new StudioSessionDocumentId(key.document.sessionId, -1, key.document.name);
            if (key.IsPending)
            {
                return Path.Combine(GetDocumentSubDirectory(sessionDocumentId), "views", $"{key.PendingUploadGuid}.pending.bb3dv");
            }
            return Path.Combine(GetDocumentSubDirectory(sessionDocumentId), "views", $"{key.value}.bb3dv");
        }
    }
}
