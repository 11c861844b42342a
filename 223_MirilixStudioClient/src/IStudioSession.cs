using System;
using Mirilix.Core.Utilities.Collaboration;
using System.Collections.Generic;
using System.Threading;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Studio.Client.Cache;
using System.Linq;
using Mirilix.Studio.Client;

namespace Mirilix.Studio.Client
{
    public interface IStudioSession
    {
        string SessionName { get; set; }
        string SessionID { get; }
        string AttendeeName { get; }
        string GetProjectID();
        bool RestrictAttendees { get; set; }
        bool HostOnly { get; }
        bool HostOrFullControl { get; }
        StudioServerVersions Version { get; }
        StorageLocationType StorageLocation { get; }
        /// <summary>
        /// Reads cached state only, with no server call.
        /// </summary>
        bool Expired { get; } //fast interrogation of cached state (assumes cache has been updated elsewhere)
        DateTime? ExpirationDate { get; set; } //the datetime that the session expires in universal time; null if it never expires; set is a formality used only by offline mode which is always expired and the expiration date is never delivered to the server.

        SessionAttendees SessionAttendees { get; }
        SessionDocuments SessionDocuments { get; }
        SessionHistory SessionHistory { get; }
        IStudioSessionPermissions SessionPermissions { get; }
        IStudioSessionAttendee ActiveAttendee { get; }
        IStudioWebService StudioWebService { get; }
        DateTime CreatedDate { get; }

        /// <summary>
        /// Signalled when the session is exited; upload progress checks it alongside the transfer
        /// token.
        /// </summary>
        CancellationToken ExitSessionCancelToken { get; }
        CancellationToken TransferCancelToken { get; } //This token is signaled when a user attempts to leave the session

        IEnumerable<StudioSessionRestrictedAttendee> GetRestrictedUsers();
        List<OrganizationUnit> GetGroupsWithMembers();
        IEnumerable<OrganizationUnit> GetSessionOrganization();

        string GetInvitation(); //returns content to be sent via email
        bool Close(bool pOfferCancelBecauseUploading);
        void CancelDownload();
        void CancelDownload(bool close = false);

        IStudioSessionMarkupOrderManager MarkupOrderManager { get; }
        ISessionCacheService SessionCacheService { get; }
        /// <summary>
        /// Owns the queue of documents still waiting to upload.
        /// </summary>
        SessionPendingUploader SessionUploader { get; }

        /// <summary>
        /// Tell the session to indicate that it's getting its information from the client cache or live information
        /// </summary>
        void GoOffline();
        void GoOnline();
        /// <summary>
        /// Applies session state in one call, for example from cached or offline data.
        /// </summary>
        void SetState(int permissions, string name, bool restrictAttendees, DateTime? expiration, bool expired);
    }
}
