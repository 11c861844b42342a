/*
 * Declares the contract for a collaboration session, its attendees and its markup stacking order,
 * plus an enum of markup download phases. A session exposes its identity, permission flags, server
 * version and storage location. It also exposes the attendee, document and history views, the web
 * service, and separate cancellation tokens for leaving the session and for transfers. Attendees
 * carry position, status and follow state, refreshed from server data, and the markup order
 * manager moves markups within the stacking order and answers order-update events.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Client.Cache;
using Mirilix.Windows.Tabs.FileManager;
using Mirilix.Windows.Tabs.Studio.Views;
using Mirilix.Studio.Client.StudioServiceReference;
using Mirilix.Windows.Tabs.Studio.DataTransferObjects;
using Mirilix.Windows.Tabs.Studio.Projects;
using System.Windows.Forms;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
  using IStudioWebService = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioWebService;
  using SessionAttendees = Mirilix.Windows.Tabs.Studio.Views.SessionAttendees;
  using SessionDocuments = Mirilix.Windows.Tabs.Studio.Views.SessionDocuments;
  using SessionHistory = Mirilix.Windows.Tabs.Studio.Views.SessionHistory;
  public interface IStudioSession
  {
    string            SessionName { get; set; }
    string            SessionID   { get; }
    string            AttendeeName{ get; }
    string            GetProjectID();

    bool              RestrictAttendees { get; set; }
    bool              HostOnly { get; }
    bool              HostOrFullControl { get; }

    StudioServerVersions  Version { get; }

    StorageLocationType StorageLocation{ get; }

    SessionAttendees  SessionAttendees    {get;}
    SessionDocuments  SessionDocuments    {get;}
    SessionHistory    SessionHistory    {get;}
    IStudioSessionPermissions SessionPermissions  {get;}

    IStudioSessionAttendee      ActiveAttendee { get; }
    IStudioWebService           StudioWebService { get; }

    DateTime CreatedDate { get; }
    /// <summary>
    /// Leaving the session and transfers each have their own token, so code must observe the token
    /// that matches the work it runs.
    /// </summary>
    CancellationToken           ExitSessionCancelToken { get; }
    CancellationToken           TransferCancelToken { get; }

    IEnumerable<StudioSessionRestrictedAttendee> GetRestrictedUsers();
    List<OrganizationUnit>      GetGroupsWithMembers();
    IEnumerable<OrganizationUnit> GetSessionOrganization();
    void CopyInvitation();
    bool Close(bool pOfferCancelBecauseUploading);
    /// <summary>
    /// With both overloads present, a call written CancelDownload() binds to the parameterless one,
    /// because C# prefers the candidate that needs no default filled in; the close argument is used
    /// only when passed explicitly.
    /// </summary>
    void CancelDownload();
    void CancelDownload(bool close = false);

    IStudioSessionView          SessionView {get;}
    IStudioSessionMarkupOrderManager MarkupOrderManager {get;}

    ISessionCacheService SessionCacheService { get; }

    /// <summary>
    /// Gets the session uploader.
    /// </summary>
    /// <value>
    /// The session uploader.
    /// </value>
    SessionPendingUploader SessionUploader { get; }
    void GoOffline ();
    void GoOnline ();

    /// <summary>
    /// Declared as a method, not an event, so callers pass SessionUpdatedEventArgs directly.
    /// </summary>
    void SessionUpdatedEvent(SessionUpdatedEventArgs pArgs);
  }

  /// <summary>
  /// Attendees also implement the non-generic IComparable, so lists of them can be sorted through
  /// CompareTo.
  /// </summary>
  public interface IStudioSessionAttendee : IBaseItem, IComparable
  {
    string  ThreeDPosition   {get;}
    string  StatusMessage    {get;}
    string  PagePosition     {get;}
    string  Email            {get;}
    string  DocumentID       {get;}
    int     UserID           {get;}
    int     Followee         {get;}
    bool    OnLine           {get;set;}
    bool    MyAttendee       {get;}
    bool    IsHost           {get;}
    Point   CursorPosition   {get;}

    void UpdateButtons();
    void Update(Mirilix.Studio.Data.ResponseObjects.SessionAttendee pData, bool pAlert);
    /// <summary>
    /// The cursor position arrives as a string here, while CursorPosition exposes it as a Point.
    /// </summary>
    void SetPagePosition(string pDocumentID, string pPagePosition, string p3DPosition, string pCursorPosition);
    void SetFollowee(int pFollowee);
  }

  public interface IStudioSessionMarkupOrderManager
  {
    void BringToFront();
    void BringForward();
    void SendToBack();
    void SendBackward();
    /// <summary>
    /// Its signature matches EventHandler&lt;MarkupOrderUpdatedEventArgs&gt;, so it can be attached
    /// directly to an event of that type.
    /// </summary>
    void StudioClient_MarkupOrderUpdatedEvent(object sender, MarkupOrderUpdatedEventArgs e);
  }

  /// <summary>
  /// Members get implicit values in declared order, Initial = 0 through Finished = 3.
  /// </summary>
  public enum SessionMarkupsDownloadProgress
  {
    Initial,
    Downloading_Session_Markups,
    Downloading_Markup_Blobs,
    Finished
  }
}
