/*
 * Declares one session's contract for the studio tab. It exposes read-only identity, counts,
 * sizes, version, storage location, host and activity flags, and settable name, permissions,
 * attendee restriction and e-mail notification. It gives access to the session's history, document
 * and attendee collections, the active attendee and the web service. Its methods lay out, draw and
 * handle mouse input on a StudioPanel, apply page positions, start or cancel document transfers,
 * manage permissions and build a report. Layout, drawing and mouse methods take an attendee offset
 * and a document offset as separate arguments.
 */
using DradeZa;
using DradeZa.Remote;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Utilities.Collaboration;
using Mirilix.Windows.Tabs.Studio.DataTransferObjects;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio
{
    using RestrictedUser = Mirilix.Windows.Tabs.Studio.Models.RestrictedUser;
    using IStudioWebService = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioWebService;
    using SessionPrivilegesDTO = Mirilix.Windows.Tabs.Studio.DataTransferObjects.SessionPrivilegesDTO;
    public interface ISession
    {
        string TotalDocumentsSizeFormatted { get; }

        string SessionName { get; set; }

        string SessionID { get; }

        string AttendeeName { get; }

        long TotalDocumentsSize { get; }

        int TotalDocuments { get; }

        int TotalAttendees { get; }

        int PermissionsHostCheck { get; }

        int Permissions { get; set; }

        bool RestrictAttendees { get; set; }

        bool HostOfSession { get; }

        bool Flash { get; }

        bool EmailNotification { get; set; }

        bool Active { get; }

        StudioServerVersions Version { get; }

        StorageLocationType StorageLocation { get; }

        SessionPrivilegesDTO Privileges { get; }

        SessionHistory SessionHistory { get; }

        SessionDocuments SessionDocuments { get; }

        SessionAttendees SessionAttendees { get; }

        ISessionAttendee ActiveAttendee { get; }

        IStudioWebService StudioWebService { get; }

        DateTime CreatedDate { get; }

        /// <summary>
        /// Cancelled by CancelDownload; it covers the transfers started before that call.
        /// </summary>
        CancellationToken TransferCancelToken { get; }

        void UploadDocuments(IEnumerable<Document> pDocumentList, bool pRefreshDocuments);

        void UpdateSessionPermissions(RootSessionPermissionsDTO pPermission);

        /// <summary>
        /// Takes the same IDictionary&lt;OrganizationUnit, object&gt; shape that
        /// GetSessionPermissions returns, while UpdateSessionPermissions takes a root permissions
        /// DTO instead.
        /// </summary>
        void UpdatePermissions(IDictionary<OrganizationUnit, object> pPermissions);

        void StartMainDownloadThread();

        void SendToBack();

        void SendBackward();

        void SaveSessionInfoOnClose();

        void RefreshSessionPrivileges();

        /// <summary>
        /// Takes the same page position, 3D position and following arguments that ForceDownload
        /// takes together with a session document.
        /// </summary>
        void ProcessPagePosition(string pDocumentID, string pPagePosition, string p3DPosition, bool pFollowing);

        void MouseUp(StudioPanel pParentPanel, MouseEventArgs e, int pAttendeesOffset, int pDocumentsOffset);

        void MouseMove(StudioPanel pPanel, MouseEventArgs e, int pAttendeesOffset, int pDocumentsOffset);

        void MouseHover(StudioPanel pPanel, EventArgs e, Point pMousePosition, int pAttendeesOffset, int pDocumentsOffset);

        void Invalidate();

        /// <summary>
        /// Takes the session height, the parent control and separate float fractions for the
        /// attendee and document areas.
        /// </summary>
        void InitalLayout(int pSessionHeight, Control pParent, float pPercentAttendees, float pPercentDocuments);

        void ForceDownload(ISessionDocument pSessionDocument, string pPagePosition, string p3DPosition, bool pFollowing);

        /// <summary>
        /// Receives a scroll offset and a scroll bar width for each of the attendee and document
        /// lists, plus a status combo box.
        /// </summary>
        void Draw(Graphics pGraphics, StudioPanel pParent, Rectangle pDrawRect, ComboBox pComboBoxStatus, int pAttendeesScrollOffset, int pAttendeesScrollBarWidth, int pDocumentsScrollOffset, int pDocumentsScrollBarWidth);

        void CopyInvitation();

        void Close();

        void CancelDownload();

        void BuildReport();

        void BringToFront();

        void BringForward();

        string GetProjectID();

        /// <summary>
        /// MoveOnSizer takes a maximum height with an old and a new point, MouseOnSizer takes a
        /// single point, and both return bool.
        /// </summary>
        bool MoveOnSizer(int pMaxHeight, Point pOldPoint, Point pNewPoint);

        bool MouseOnSizer(Point pMousePosition);

        bool IsDocumentPartOfSession(Document pDoc);

        /// <summary>
        /// Overloaded to find a session document either by string ID or by Document object.
        /// </summary>
        ISessionDocument FindDocument(string pDocumentID);

        ISessionDocument FindDocument(Document pDoc);

        IEnumerable<RestrictedUser> GetRestrictedUsers();

        IEnumerable<OrganizationUnit> GetSessionOrganization();

        IDictionary<OrganizationUnit, object> GetSessionPermissions();
    }
}
