using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Transactions;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using Xunit;
using Session = Mirilix.Studio.Data.EntityModel.Session;
using User = Mirilix.Studio.Data.EntityModel.User;
using StoredConfiguration = Mirilix.Studio.Data.EntityModel.Configuration;

namespace Mirilix.Tests.StudioData
{
    /// <summary>
    /// Creating a group, setting a session's permission for an attendee or a group, paging a
    /// session's chat history, downloading a document's markup resources, listing its 3D views, and
    /// the collaboration server's attendee status message, session exit, join and update, over a context whose tables are lists in memory (the real database's connection is a hidden
    /// string). Execute first checks the client's user agent, whose pattern is a hidden string,
    /// so the tests call the work behind that check.
    /// </summary>
    public class SessionOperationsTests
    {
        // A table held in a list: rows added and removed stay in the list.
        private class MemoryContext : StudioDbContext
        {
            public ListSet<User> users = new ListSet<User>();
            public ListSet<Group> groups = new ListSet<Group>();
            public ListSet<Session> sessions = new ListSet<Session>();
            public ListSet<Attendee> attendees = new ListSet<Attendee>();
            public ListSet<UserSessionPermission> userPermissions = new ListSet<UserSessionPermission>();
            public ListSet<GroupSessionPermission> groupPermissions = new ListSet<GroupSessionPermission>();
            public ListSet<CachedSessionPermission> cached = new ListSet<CachedSessionPermission>();
            public ListSet<SessionRestrictedUser> restricted = new ListSet<SessionRestrictedUser>();
            public ListSet<HistoryChat> chats = new ListSet<HistoryChat>();
            public ListSet<Document> documents = new ListSet<Document>();
            public ListSet<MarkupResource> resources = new ListSet<MarkupResource>();
            public ListSet<Annotation3DView> views = new ListSet<Annotation3DView>();
            public ListSet<AttendeeStatusUpdate> statusUpdates = new ListSet<AttendeeStatusUpdate>();
            public ListSet<UserRole> roles = new ListSet<UserRole>();
            public ListSet<UserNotificationSubscription> subscriptions = new ListSet<UserNotificationSubscription>();
            public ListSet<StoredConfiguration> configurations = new ListSet<StoredConfiguration>();
            public ListSet<Markup> markups = new ListSet<Markup>();
            public ListSet<Project> projects = new ListSet<Project>();
            public ListSet<ProjectUserPermission> projectUserPermissions = new ListSet<ProjectUserPermission>();
            public ListSet<ProjectGroupPermission> projectGroupPermissions = new ListSet<ProjectGroupPermission>();
            public ListSet<CachedProjectPermission> cachedProjectPermissions = new ListSet<CachedProjectPermission>();
            public int Saves;
            public override DbSet<User> Users { get { return users; } set { } }
            public override DbSet<Group> Groups { get { return groups; } set { } }
            public override DbSet<Session> Sessions { get { return sessions; } set { } }
            public override DbSet<Attendee> Attendees { get { return attendees; } set { } }
            public override DbSet<UserSessionPermission> UserSessionPermissions { get { return userPermissions; } set { } }
            public override DbSet<GroupSessionPermission> GroupSessionPermissions { get { return groupPermissions; } set { } }
            public override DbSet<CachedSessionPermission> CachedSessionPermissions { get { return cached; } set { } }
            public override DbSet<SessionRestrictedUser> SessionRestrictedUsers { get { return restricted; } set { } }
            public override DbSet<HistoryChat> HistoryChats { get { return chats; } set { } }
            public override DbSet<Document> Documents { get { return documents; } set { } }
            public override DbSet<MarkupResource> MarkupResources { get { return resources; } set { } }
            public override DbSet<Annotation3DView> Annotation3DView { get { return views; } set { } }
            public override DbSet<AttendeeStatusUpdate> AttendeeStatusUpdate { get { return statusUpdates; } set { } }
            public override DbSet<UserRole> UserRoles { get { return roles; } set { } }
            public override DbSet<UserNotificationSubscription> UserNotificationSubscriptions { get { return subscriptions; } set { } }
            public override DbSet<StoredConfiguration> Configurations { get { return configurations; } set { } }
            public override DbSet<Markup> Markups { get { return markups; } set { } }
            public override DbSet<Project> Projects { get { return projects; } set { } }
            public override DbSet<ProjectUserPermission> ProjectUserPermissions { get { return projectUserPermissions; } set { } }
            public override DbSet<ProjectGroupPermission> ProjectGroupPermissions { get { return projectGroupPermissions; } set { } }
            public override DbSet<CachedProjectPermission> CachedProjectPermissions { get { return cachedProjectPermissions; } set { } }
            public override int SaveChanges() { return ++Saves; }
        }

        private readonly User ann = new User { UserID = 1, Email = "ann@example.com", DefaultName = "Ann" };
        private readonly User bob = new User { UserID = 2, Email = "bob@example.com", DefaultName = "Bob" };

        private static object Run<TOp, TRequest>(TRequest request, MemoryContext context, User user, string work, params object[] args) where TOp : AStudioOperation<TRequest>
        {
            // A pool thread can carry an aborted ambient transaction that Mono's WCF host left behind; the operation's own scope would join it.
            Transaction.Current = null;
            var opParams = new StudioOperationParams<TRequest> { Request = request, UserAgent = "Studio_Server/3.5", Identity = new GenericIdentity(user.Email) };
            var op = (TOp)Activator.CreateInstance(typeof(TOp), opParams);
            typeof(AStudioOperation<TRequest>).GetField("_dbContext", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(op, context);
            try
            {
                return typeof(TOp).GetMethod(work, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(op, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        private static int Refusal(Action work)
        {
            return Assert.Throws<StudioException>(work).ErrorCode;
        }

        [Fact]
        public void A_group_is_created_for_its_owner_and_a_name_the_owner_already_uses_is_refused()
        {
            var context = new MemoryContext { users = new ListSet<User>(ann, bob), groups = new ListSet<Group>(new Group { GroupID = 3, Name = "Reviewers", Owner = bob }) };

            Run<StudioOperationCreateGroup, CreateGroupRequest>(new CreateGroupRequest { GroupName = "Reviewers" }, context, ann, "CreateGroup");
            var made = context.groups.Rows.Last();
            Assert.Same(ann, made.Owner);
            Assert.Equal("Reviewers", made.Name);
            Assert.Equal(1, context.Saves);

            Assert.Equal(CErrorCodes.ERROR_C_GROUP_EXISTS, Refusal(() =>
                Run<StudioOperationCreateGroup, CreateGroupRequest>(new CreateGroupRequest { GroupName = "Reviewers" }, context, ann, "CreateGroup")));
            Assert.Equal(2, context.groups.Rows.Count);
        }

        private MemoryContext SessionOf(User owner, params User[] attendees)
        {
            var session = new Session { SessionID = 7, PublicID = "123-456-789", UserID = owner.UserID, Version = 2, Type = (int)UserAccessControlMode.ClosedAccess };
            session.CachedSessionPermissions.Add(new CachedSessionPermission());
            var context = new MemoryContext { users = new ListSet<User>(ann, bob), sessions = new ListSet<Session>(session) };
            context.cached.Rows.AddRange(session.CachedSessionPermissions);
            foreach (var user in attendees)
            {
                context.attendees.Rows.Add(new Attendee { AttendeeID = 10 + user.UserID, UserID = user.UserID, SessionID = 7, Session = session, User = user });
            }
            return context;
        }

        [Fact]
        public void An_attendees_permission_is_stored_changed_and_cleared_and_the_sessions_cached_permissions_dropped()
        {
            var context = SessionOf(ann, bob);
            Func<int, UpdateSessionUserPermissionRequest> set = setting => new UpdateSessionUserPermissionRequest
            {
                PublicSessionID = "123-456-789", UserEmail = "bob@example.com", PermissionType = (int)SessionPermissionType.ManagePermissions, PermissionSetting = setting
            };

            Run<StudioOperationUpdateSessionUserPermission, UpdateSessionUserPermissionRequest>(set(1), context, ann, "UpdateSessionUserPermission");
            var row = Assert.Single(context.userPermissions.Rows);
            Assert.Equal(12, row.AttendeeID);
            Assert.True(row.Allow);
            Assert.Empty(context.cached.Rows);

            Run<StudioOperationUpdateSessionUserPermission, UpdateSessionUserPermissionRequest>(set(0), context, ann, "UpdateSessionUserPermission");
            Assert.False(Assert.Single(context.userPermissions.Rows).Allow);

            Run<StudioOperationUpdateSessionUserPermission, UpdateSessionUserPermissionRequest>(set(-1), context, ann, "UpdateSessionUserPermission");
            Assert.Empty(context.userPermissions.Rows);
        }

        [Fact]
        public void A_permission_is_refused_for_a_user_who_never_attended_the_session()
        {
            var context = SessionOf(ann);
            var request = new UpdateSessionUserPermissionRequest { PublicSessionID = "123-456-789", UserEmail = "bob@example.com", PermissionType = 1, PermissionSetting = 1 };

            Assert.Equal(CErrorCodes.ERROR_C_NOATTENDEE, Refusal(() =>
                Run<StudioOperationUpdateSessionUserPermission, UpdateSessionUserPermissionRequest>(request, context, ann, "UpdateSessionUserPermission")));
            Assert.Empty(context.userPermissions.Rows);
        }

        [Fact]
        public void A_group_permission_is_set_only_for_a_group_the_caller_owns()
        {
            var context = SessionOf(ann);
            context.groups.Rows.Add(new Group { GroupID = 4, Name = "Team", Owner = ann });
            context.groups.Rows.Add(new Group { GroupID = 5, Name = "Others", Owner = bob });
            Func<string, UpdateSessionGroupPermissionRequest> set = name => new UpdateSessionGroupPermissionRequest
            {
                PublicSessionID = "123-456-789", GroupName = name, PermissionType = (int)SessionPermissionType.FullControl, PermissionSetting = 2
            };

            Run<StudioOperationUpdateSessionGroupPermission, UpdateSessionGroupPermissionRequest>(set("Team"), context, ann, "UpdateSessionGroupPermission");
            var row = Assert.Single(context.groupPermissions.Rows);
            Assert.Equal(4, row.GroupID);
            Assert.Equal(7, row.SessionID);
            Assert.False(row.Allow);

            Assert.Equal(CErrorCodes.ERROR_C_NOGROUP, Refusal(() =>
                Run<StudioOperationUpdateSessionGroupPermission, UpdateSessionGroupPermissionRequest>(set("Others"), context, ann, "UpdateSessionGroupPermission")));
            Assert.Single(context.groupPermissions.Rows);
        }

        [Fact]
        public void A_page_of_chat_history_starts_at_its_chat_id_leaves_deleted_chats_out_and_numbers_each_in_the_whole_history()
        {
            var context = SessionOf(ann);
            var session = context.sessions.Rows[0];
            var at = new DateTime(2026, 3, 1, 9, 0, 0, DateTimeKind.Utc);
            Func<int, ChatHistoryItemStatus, HistoryChat> chat = (id, status) => new HistoryChat
            {
                HistoryID = id, Session = session, UserID = 1, UserName = "Ann", ChatText = "note " + id, TimeStamp = at.AddMinutes(id), Status = status,
                MarkupIDs = StudioUtilities.String2ByteArray("3,7")
            };
            context.chats.Rows.AddRange(new[] { chat(1, ChatHistoryItemStatus.Active), chat(2, ChatHistoryItemStatus.Deleted), chat(3, ChatHistoryItemStatus.Active), chat(4, ChatHistoryItemStatus.Active), chat(5, ChatHistoryItemStatus.Active) });
            context.chats.Rows.Add(new HistoryChat { HistoryID = 6, Session = new Session { SessionID = 8 }, ChatText = "elsewhere" });

            var page = (Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse)Run<StudioOperationGetSessionChatHistory, GetSessionChatHistoryRequest>(
                new GetSessionChatHistoryRequest { SessionID = "123-456-789", fromID = 4, count = 2, desc = true }, context, ann, "GetChatHistory");
            Assert.Equal(new[] { 4, 3 }, page.Chats.Select(c => c.HistoryID));
            Assert.Equal(new[] { 4, 3 }, page.Chats.Select(c => c.SequenceID));
            Assert.Equal(at.AddMinutes(4).Ticks, page.Chats[0].TimeStamp);
            Assert.Equal("3,7", page.Chats[0].MarkupIDs);

            var all = (Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse)Run<StudioOperationGetSessionChatHistory, GetSessionChatHistoryRequest>(
                new GetSessionChatHistoryRequest { SessionID = "123-456-789" }, context, ann, "GetChatHistory");
            Assert.Equal(new[] { 1, 3, 4, 5 }, all.Chats.Select(c => c.HistoryID));
        }

        [Fact]
        public void A_session_chat_without_a_document_sent_twice_is_stored_once()
        {
            var context = SessionOf(ann, ann);
            var request = new ChatRequest { UserEmail = "ann@example.com", PublicSessionID = "123-456-789", ChatMessage = "see this", MarkupIDs = new[] { 3 } };

            Run<StudioOperationChat, ChatRequest>(request, context, ann, "AssembleResponse");
            var again = (ChatResponse)Run<StudioOperationChat, ChatRequest>(request, context, ann, "AssembleResponse");

            Assert.True(again.Duplicate);
            Assert.Equal(-1, Assert.Single(context.chats.Rows).DocumentID);
        }

        [Fact]
        public void A_web_session_chat_sent_twice_is_stored_once_and_its_line_breaks_reach_the_realtime_event_as_valid_json()
        {
            var context = SessionOf(ann, ann);
            var session = context.sessions.Rows.Single();
            var request = new ChatWebRequest { PublicSessionID = "123-456-789", ChatType = ChatTypeEnum.Chat, ChatMessage = "line one\nline two\tend", MarkupIDs = new[] { 3 } };
            var queue = new RecordingQueue();
            StudioContainer.Instance.WebAPIEventQueue = queue;
            try
            {
                StudioOperationChatWeb.ChatWorker(ann, session, request, context);
                Assert.True(StudioOperationChatWeb.ChatWorker(ann, session, request, context).Duplicate);
            }
            finally
            {
                StudioContainer.Instance.WebAPIEventQueue = null;
            }

            Assert.Single(context.chats.Rows);
            var sent = Assert.Single(queue.Sent);
            Assert.DoesNotContain("\n", sent);
            Assert.DoesNotContain("\t", sent);
            Assert.Equal("line one\nline two\tend", Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(sent)["Msg"]);
        }

        [Fact]
        public void Markup_resources_come_as_base64_text_only_for_the_asked_document_and_only_with_data()
        {
            var context = SessionOf(ann);
            var document = new Document { DocumentID = 20, Session = context.sessions.Rows[0] };
            context.documents.Rows.Add(document);
            context.resources.Rows.AddRange(new[]
            {
                new MarkupResource { MarkupResourceID = 1, DocumentID = 20, Blob = new byte[] { 1, 2, 3 } },
                new MarkupResource { MarkupResourceID = 2, DocumentID = 20 },
                new MarkupResource { MarkupResourceID = 3, DocumentID = 21, Blob = new byte[] { 9 } },
                new MarkupResource { MarkupResourceID = 4, DocumentID = 20, Blob = new byte[] { 4 } },
            });

            var answer = (DownloadMarkupResourcesResponse)Run<StudioOperationDownloadMarkupResources, DownloadMarkupResourcesRequest>(
                new DownloadMarkupResourcesRequest { DocumentID = 20, MarkupResourceIDs = new List<int> { 1, 2, 3 } }, context, ann, "DownloadMarkupResources");
            var content = Assert.Single(answer.MarkupResourceContents);
            Assert.Equal(1, content.Item1);
            Assert.Equal("AQID", content.Item2);

            Assert.Equal(CErrorCodes.ERROR_C_NODOCUMENT, Refusal(() => Run<StudioOperationDownloadMarkupResources, DownloadMarkupResourcesRequest>(
                new DownloadMarkupResourcesRequest { DocumentID = 99, MarkupResourceIDs = new List<int> { 1 } }, context, ann, "DownloadMarkupResources")));
        }
    
        [Fact]
        public void A_documents_3d_views_are_listed_with_their_size_by_annotation_and_only_in_version_2_sessions()
        {
            var context = SessionOf(ann);
            var document = new Document { DocumentID = 20, Session = context.sessions.Rows[0] };
            context.documents.Rows.Add(document);
            context.views.Rows.AddRange(new[]
            {
                new Annotation3DView { Annotation3DViewID = 2, DocumentID = 20, AnnotationXRef = 11, Name = "Side", Blob = new byte[5] },
                new Annotation3DView { Annotation3DViewID = 1, DocumentID = 20, AnnotationXRef = 12, Name = "Top", PageIndex = 3 },
                new Annotation3DView { Annotation3DViewID = 3, DocumentID = 21, AnnotationXRef = 11, Name = "Other" },
            });

            var all = (Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse)Run<StudioOperationGetDocument3DViews, GetDocument3DViewsRequest>(
                new GetDocument3DViewsRequest { DocumentID = 20 }, context, ann, "ExecuteInternal");
            Assert.Equal(new[] { "Top", "Side" }, all.Annotation3DViews.Select(v => v.Name));
            Assert.Equal(new[] { 0, 5 }, all.Annotation3DViews.Select(v => v.Size));

            var one = (Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse)Run<StudioOperationGetAnnotation3DViews, GetAnnotation3DViewsRequest>(
                new GetAnnotation3DViewsRequest { DocumentID = 20, AnnotationXRef = 11 }, context, ann, "ExecuteInternal");
            Assert.Equal(2, Assert.Single(one.Annotation3DViews).ID);

            document.Session.Version = 1;
            Assert.Equal(11011, Refusal(() => Run<StudioOperationGetDocument3DViews, GetDocument3DViewsRequest>(new GetDocument3DViewsRequest { DocumentID = 20 }, context, ann, "ExecuteInternal")));
        }
    
        [Fact]
        public void An_attendees_status_message_is_stored_with_its_update_and_the_servers_chat_line_goes_to_the_history()
        {
            var context = SessionOf(ann, bob);
            context.sessions.Rows[0].Type = (int)UserAccessControlMode.OpenAccess;
            Func<string, SetAttendeeStatusMessageRequest> set = message => new SetAttendeeStatusMessageRequest
            {
                UserEmail = "bob@example.com", PublicSessionID = "123-456-789", AttendeeStatusMessage = message, ChatMessage = "updated attendee-status-message to: " + message
            };

            Run<StudioOperationSetAttendeeStatusMessage, SetAttendeeStatusMessageRequest>(set("away"), context, bob, "DoExecute");
            Assert.Equal("away", context.attendees.Rows.Single(a => a.UserID == 2).StatusMessage);
            Assert.Equal("away", Assert.Single(context.statusUpdates.Rows).StatusMessage);
            var line = Assert.Single(context.chats.Rows);
            Assert.Equal("updated attendee-status-message to: away", line.ChatText);
            Assert.Equal((int)ChatTypeEnum.Attendee, line.Type);

            Run<StudioOperationSetAttendeeStatusMessage, SetAttendeeStatusMessageRequest>(set(""), context, bob, "DoExecute");
            Assert.Equal("", context.attendees.Rows.Single(a => a.UserID == 2).StatusMessage);
            Assert.Single(context.statusUpdates.Rows);
            Assert.Equal(2, context.chats.Rows.Count);
        }

        [Fact]
        public void Exiting_a_session_marks_the_users_attendee_row_out_and_a_user_who_never_joined_is_refused()
        {
            var context = SessionOf(ann, bob);
            var attendee = context.attendees.Rows.Single(a => a.UserID == 2);
            attendee.Status = AttendeeStatus.In;
            bob.Attendees.Add(attendee);

            var userID = Run<StudioOperationExitSession, ExitSessionRequest>(new ExitSessionRequest { UserEmail = "bob@example.com", PublicSessionID = "123-456-789" }, context, bob, "ExitSession");
            Assert.Equal(2, userID);
            Assert.Equal(AttendeeStatus.Out, attendee.Status);

            Assert.Equal(CErrorCodes.ERROR_C_NOATTENDEE, Refusal(() =>
                Run<StudioOperationExitSession, ExitSessionRequest>(new ExitSessionRequest { UserEmail = "ann@example.com", PublicSessionID = "123-456-789" }, context, ann, "ExitSession")));
        }

        private static void CheckJoin(MemoryContext context, User user, Session session)
        {
            try
            {
                typeof(StudioOperationJoinSession).GetMethod("CheckSessionJoinPermissions", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { context, user, session });
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        [Fact]
        public void Joining_a_private_session_unasked_files_a_waiting_request_and_is_refused_but_a_public_one_lets_in()
        {
            var context = SessionOf(ann);
            var session = context.sessions.Rows.Single();
            session.Type = (int)SessionType.Private;

            CheckJoin(context, ann, session);
            Assert.Empty(context.restricted.Rows);

            Assert.Equal(CErrorCodes.ERROR_C_SESSION_USER_DENIED, Refusal(() => CheckJoin(context, bob, session)));
            var request = Assert.Single(context.restricted.Rows);
            Assert.Equal("bob@example.com", request.Email);
            Assert.Equal((int)RestrictedUserStatus.Pending, request.Status);

            context.restricted.Rows.Clear();
            session.Type = (int)SessionType.Public;
            CheckJoin(context, bob, session);
            Assert.Empty(context.restricted.Rows);
        }

        [Fact]
        public void A_denied_user_never_joins_and_a_waiting_one_only_a_public_session()
        {
            var context = SessionOf(ann);
            var session = context.sessions.Rows.Single();
            session.Type = (int)SessionType.Private;
            var record = new SessionRestrictedUser { Email = "bob@example.com", Session = session, Status = (int)RestrictedUserStatus.Pending };
            context.restricted.Rows.Add(record);

            Assert.Equal(CErrorCodes.ERROR_C_SESSION_USER_DENIED, Refusal(() => CheckJoin(context, bob, session)));
            session.Type = (int)SessionType.Public;
            CheckJoin(context, bob, session);

            record.Status = (int)RestrictedUserStatus.Deny;
            Assert.Equal(CErrorCodes.ERROR_C_SESSION_USER_DENIED, Refusal(() => CheckJoin(context, bob, session)));
            record.Status = (int)RestrictedUserStatus.Allow;
            session.Type = (int)SessionType.Private;
            CheckJoin(context, bob, session);
        }

        [Fact]
        public void The_owner_renames_and_restricts_a_session_and_its_attendees_without_a_record_are_approved()
        {
            var context = SessionOf(ann, ann, bob);
            var session = context.sessions.Rows.Single();
            session.Name = "Review";
            session.Type = (int)SessionType.Public;
            session.Owner = ann;

            var answer = (SessionData)Run<StudioOperationUpdateSession, UpdateSessionRequest>(new UpdateSessionRequest { UserEmail = "ann@example.com", PublicSessionID = "123-456-789", SessionName = "Final review", RestrictAttendees = true }, context, ann, "ExecuteInternal");
            Assert.Equal("Final review", answer.Name);
            Assert.Equal(1, answer.Type);

            Assert.Equal("Final review", session.Name);
            Assert.Equal((int)SessionType.Private, session.Type);
            var approved = Assert.Single(context.restricted.Rows);
            Assert.Equal("bob@example.com", approved.Email);
            Assert.Equal((int)RestrictedUserStatus.Allow, approved.Status);
        }

        // The realtime event queue: each message sent is kept.
        private class RecordingQueue : Mirilix.Studio.IStudioQueue
        {
            public readonly List<string> Sent = new List<string>();
            public bool Initialize(string pConnectionString, System.Threading.CancellationToken pToken) { return true; }
            public void DeclareQueue(string queueName) { }
            public void Send(string pQueue, string pCorrelationId, byte[] pBuffer, int pBytes) { Sent.Add(System.Text.Encoding.UTF8.GetString(pBuffer, 0, pBytes)); }
            public void Send(string pQueue, byte[] pBuffer, int pBytes) { Send(pQueue, null, pBuffer, pBytes); }
            public void BeginReceive(string pQueue, Action<string, byte[]> pOnReceive) { }
            public void Dispose() { }
        }

        [Fact]
        public void The_owner_restricts_renames_and_dates_a_session_from_the_web_and_the_change_goes_out_as_a_realtime_event()
        {
            var context = SessionOf(ann, ann, bob);
            var session = context.sessions.Rows.Single();
            session.Name = "Review";
            session.Type = (int)SessionType.Public;
            session.Owner = ann;
            session.ContentHost = ".studio";
            session.ExpirationReminderCount = 2;
            var end = new DateTime(2100, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            var queue = new RecordingQueue();
            StudioContainer.Instance.WebAPIEventQueue = queue;
            try
            {
                var answer = (SessionData)Run<StudioOperationUpdateSessionWeb, UpdateSessionWebRequest>(new UpdateSessionWebRequest { PublicSessionID = "123-456-789", SessionName = "Final review", RestrictAttendees = true, ExpirationDate = end.Ticks }, context, ann, "UpdateSessionWeb");
                Assert.Equal("Final review", answer.Name);
                Assert.Equal(1, answer.Type);
            }
            finally
            {
                StudioContainer.Instance.WebAPIEventQueue = null;
            }

            Assert.Equal(1, session.Type);
            Assert.Equal(end, session.SessionEndDate);
            Assert.Equal(0, session.ExpirationReminderCount);
            Assert.False(session.Expired);
            // The caller (the owner) is not put on the restricted list; the other attendee is.
            var listed = Assert.Single(context.restricted.Rows);
            Assert.Equal("bob@example.com", listed.Email);
            Assert.Equal(1, listed.Status);

            var sent = Assert.Single(queue.Sent);
            Assert.Contains("\"EventName\":\"REALTIME_SET_SESSION\"", sent);
            Assert.Contains("\"NAME\":\"Final review\"", sent);
            Assert.Contains("\"IS_LOCKED\":\"True\"", sent);
            Assert.Contains("\"SESSION_END_DATE\":\"" + end.Ticks + "\"", sent);
            Assert.Contains("\"UID\":\"1\"", sent);
        }

        [Fact]
        public void E_mail_notifications_turned_on_and_off_from_the_web_subscribe_and_unsubscribe_the_caller()
        {
            var context = SessionOf(ann, ann);
            var session = context.sessions.Rows.Single();
            session.Name = "Review";
            session.Owner = ann;
            session.ContentHost = ".studio";
            StudioContainer.Instance.WebAPIEventQueue = new RecordingQueue();
            try
            {
                var on = (SessionData)Run<StudioOperationUpdateSessionWeb, UpdateSessionWebRequest>(new UpdateSessionWebRequest { PublicSessionID = "123-456-789", EmailNotifications = true }, context, ann, "UpdateSessionWeb");
                Assert.Equal(1, on.Notification);
                var subscription = Assert.Single(context.subscriptions.Rows);
                Assert.Equal(UserNotificationSubscription.PROP_SESSION_ID, subscription.WatchProperty);
                Assert.Equal(7, subscription.WatchValue);

                var off = (SessionData)Run<StudioOperationUpdateSessionWeb, UpdateSessionWebRequest>(new UpdateSessionWebRequest { PublicSessionID = "123-456-789", EmailNotifications = false }, context, ann, "UpdateSessionWeb");
                Assert.Equal(0, off.Notification);
                Assert.Empty(context.subscriptions.Rows);
            }
            finally
            {
                StudioContainer.Instance.WebAPIEventQueue = null;
            }
        }

        [Fact]
        public void A_web_update_from_an_attendee_without_the_edit_permission_changes_nothing()
        {
            var context = SessionOf(ann, ann, bob);
            var session = context.sessions.Rows.Single();
            session.Name = "Review";
            session.Type = (int)SessionType.Public;
            session.Owner = ann;
            session.ContentHost = ".studio";
            // Bob's permissions as the session's cache holds them: he may mark up, no more.
            session.CachedSessionPermissions.Add(new CachedSessionPermission { UserID = bob.UserID, PermissionType = (int)SessionPermissionType.Markup, Allow = true });
            StudioContainer.Instance.WebAPIEventQueue = new RecordingQueue();
            try
            {
                var answer = (SessionData)Run<StudioOperationUpdateSessionWeb, UpdateSessionWebRequest>(new UpdateSessionWebRequest { PublicSessionID = "123-456-789", SessionName = "Mine now" }, context, bob, "UpdateSessionWeb");
                Assert.Equal("Review", answer.Name);
            }
            finally
            {
                StudioContainer.Instance.WebAPIEventQueue = null;
            }
            Assert.Equal("Review", session.Name);
            Assert.Equal(0, context.Saves);
        }

        [Fact]
        public void The_studio_configuration_lists_the_known_settings_in_order_with_the_users_own_values_over_the_organizations()
        {
            var context = new MemoryContext { users = new ListSet<User>(ann, bob) };
            context.configurations.Rows.AddRange(new[]
            {
                new StoredConfiguration { UserID = -1, Name = Consts.UserConfigurationName.SESSIONTIMEOUTINSECONDS, Value = "3600" },
                new StoredConfiguration { UserID = -1, Name = Consts.UserConfigurationName.CHAT_ENABLED, Value = "1" },
                new StoredConfiguration { UserID = -1, Name = "udpSettings_encryptionKey", Value = "secret" },
                new StoredConfiguration { UserID = 1, Name = Consts.UserConfigurationName.CHAT_ENABLED, Value = "0" },
                new StoredConfiguration { UserID = 2, Name = Consts.UserConfigurationName.ALLOW_SSA, Value = "1" },
            });

            var forAnn = (Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse)Run<StudioOperationGetStudioConfiguration, GetStudioConfigurationRequest>(new GetStudioConfigurationRequest { UserToken = "token" }, context, ann, "ProcessRequest");
            Assert.Equal(new[] { "CHAT_ENABLED=0", "SESSIONTIMEOUTINSECONDS=3600" }, forAnn.Configurations.Select(c => c.Name + "=" + c.Value));

            // No token: the organization's settings alone.
            var anonymous = (Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse)Run<StudioOperationGetStudioConfiguration, GetStudioConfigurationRequest>(new GetStudioConfigurationRequest(), context, ann, "ProcessRequest");
            Assert.Equal(new[] { "CHAT_ENABLED=1", "SESSIONTIMEOUTINSECONDS=3600" }, anonymous.Configurations.Select(c => c.Name + "=" + c.Value));
        }

        private Markup MarkupOf(Document document, int id, MarkupStatus status = MarkupStatus.Active)
        {
            var markup = new Markup { MarkupID = id, DocumentID = document.DocumentID, Document = document, Session = document.Session, SessionID = document.Session.SessionID, UserID = ann.UserID, Status = status, Blob = new byte[] { (byte)id, 1 }, CRC = "c" + id, Type = "Square", SortKey = id };
            document.Markups.Add(markup);
            return markup;
        }

        [Fact]
        public void A_page_of_a_documents_markups_starts_after_its_markup_id_leaves_deleted_ones_out_and_carries_the_content()
        {
            var context = SessionOf(ann);
            var session = context.sessions.Rows.Single();
            var document = new Document { DocumentID = 20, Session = session };
            var other = new Document { DocumentID = 21, Session = session };
            context.documents.Rows.AddRange(new[] { document, other });
            context.markups.Rows.AddRange(new[] { MarkupOf(document, 1), MarkupOf(document, 2), MarkupOf(document, 3, MarkupStatus.Deleted), MarkupOf(other, 4), MarkupOf(document, 5), MarkupOf(document, 6) });

            var page = (Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse)Run<StudioOperationDownloadMarkupPage, DownloadMarkupPageRequest>(new DownloadMarkupPageRequest { DocumentID = 20, FromID = 1, count = 2 }, context, ann, "DownloadMarkupPage");
            Assert.Equal(new[] { 2, 5 }, page.Markups.Select(m => m.MarkupID));
            Assert.Equal(Convert.ToBase64String(new byte[] { 5, 1 }), page.Markups[1].Blob);

            var rest = (Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse)Run<StudioOperationDownloadMarkupPage, DownloadMarkupPageRequest>(new DownloadMarkupPageRequest { DocumentID = 20, FromID = 2 }, context, ann, "DownloadMarkupPage");
            Assert.Equal(new[] { 5, 6 }, rest.Markups.Select(m => m.MarkupID));
        }

        [Fact]
        public void A_markup_batch_adds_new_markups_revives_deleted_ones_and_tells_the_server_whom_not_to_notify()
        {
            var context = SessionOf(ann, ann, bob);
            var session = context.sessions.Rows.Single();
            session.PublicID = "123-456-789";
            var document = new Document { DocumentID = 20, Session = session };
            context.documents.Rows.Add(document);
            var kept = MarkupOf(document, 2);
            var deleted = MarkupOf(document, 3, MarkupStatus.Deleted);
            context.markups.Rows.AddRange(new[] { kept, deleted });
            var request = new UploadBatchMarkupRequest();
            request.Requests.Add(Tuple.Create(new UploadMarkupRequest { DocumentID = 20, MarkupID = -1, Blob = new byte[] { 9 }, CRC = "n", Type = "Circle", PageNumber = 1 }, new List<UploadMarkupResourceRequest>()));
            request.Requests.Add(Tuple.Create(new UploadMarkupRequest { DocumentID = 20, MarkupID = 2, Blob = new byte[] { 8 }, CRC = "k", Type = "Square", PageNumber = 2 }, new List<UploadMarkupResourceRequest>()));
            request.Requests.Add(Tuple.Create(new UploadMarkupRequest { DocumentID = 20, MarkupID = 3, Blob = new byte[] { 7 }, CRC = "d", Type = "Square", PageNumber = 3 }, new List<UploadMarkupResourceRequest>()));
            var queue = new RecordingQueue();
            StudioContainer.Instance.WebAPIEventQueue = queue;
            UploadBatchMarkupResponse answer;
            try
            {
                answer = (UploadBatchMarkupResponse)Run<StudioOperationUploadBatchMarkup, UploadBatchMarkupRequest>(request, context, ann, "ExecuteInner");
            }
            finally
            {
                StudioContainer.Instance.WebAPIEventQueue = null;
            }

            Assert.Equal(3, answer.Responses.Count);
            var added = context.markups.Rows.Single(m => m.CRC == "n");
            Assert.Equal(4.0, added.SortKey);
            Assert.Equal(new byte[] { 8 }, kept.Blob);
            Assert.Equal(MarkupStatus.Active, deleted.Status);

            var sent = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(Assert.Single(queue.Sent));
            Assert.Equal("DocumentMarkupModifyEvent", sent["EventName"]);
            Assert.Equal("123-456-789", sent[CCommands.KEY_SESSION_ID]);
            Assert.Equal("1", sent[CCommands.KEY_USER_ID]);
            var told = Newtonsoft.Json.JsonConvert.DeserializeObject<List<MarkupNotification>>(sent[CCommands.KEY_MARKUP_LIST]);
            Assert.Equal(new[] { "Add", "Update", "Add" }, told.Select(n => n.NotifyType.ToString()));
        }

        [Fact]
        public void New_markups_of_one_batch_without_a_sort_key_each_get_their_own_place_after_the_last()
        {
            var context = SessionOf(ann, ann);
            var document = new Document { DocumentID = 20, Session = context.sessions.Rows.Single() };
            context.documents.Rows.Add(document);
            context.markups.Rows.Add(MarkupOf(document, 3));
            var request = new UploadBatchMarkupRequest();
            foreach (var crc in new[] { "a", "b" })
            {
                request.Requests.Add(Tuple.Create(new UploadMarkupRequest { DocumentID = 20, MarkupID = -1, Blob = new byte[] { 9 }, CRC = crc, Type = "Circle", PageNumber = 1 }, new List<UploadMarkupResourceRequest>()));
            }
            StudioContainer.Instance.WebAPIEventQueue = new RecordingQueue();
            try
            {
                Run<StudioOperationUploadBatchMarkup, UploadBatchMarkupRequest>(request, context, ann, "ExecuteInner");
            }
            finally
            {
                StudioContainer.Instance.WebAPIEventQueue = null;
            }

            Assert.Equal(new[] { 4.0, 5.0 }, context.markups.Rows.Where(m => m.CRC == "a" || m.CRC == "b").Select(m => m.SortKey));
        }

        [Fact]
        public void A_markup_moved_to_the_top_of_its_page_or_after_another_lands_right_there()
        {
            var context = SessionOf(ann);
            var document = new Document { DocumentID = 20, Session = context.sessions.Rows.Single() };
            Func<int, double, Markup> keyed = (id, key) => { var markup = MarkupOf(document, id); markup.SortKey = key; return markup; };
            var moved = keyed(4, 9);
            context.markups.Rows.AddRange(new[] { keyed(1, 8), keyed(2, 5), keyed(3, 2), moved });

            Run<StudioOperationMoveMarkup, MoveMarkupRequest>(new MoveMarkupRequest { MarkupID = 4, AfterMarkupID = -1 }, context, ann, "MoveMarkup");
            Assert.Equal(1.0, moved.SortKey);

            Run<StudioOperationMoveMarkup, MoveMarkupRequest>(new MoveMarkupRequest { MarkupID = 4, AfterMarkupID = 3 }, context, ann, "MoveMarkup");
            Assert.Equal(3.5, moved.SortKey);
        }

        [Fact]
        public void A_resource_streamed_for_a_markup_of_another_session_is_refused_and_that_markup_keeps_its_counts()
        {
            var context = SessionOf(ann);
            var foreign = MarkupOf(new Document { DocumentID = 30, Session = new Session { SessionID = 8, PublicID = "987-654-321" } }, 5);
            context.markups.Rows.Add(foreign);

            // The stream's content is read in the work behind a second client check; its new resource is made from the read bytes.
            Assert.Equal(CErrorCodes.ERROR_C_NOMARKUP, Refusal(() => Run<StudioOperationUploadMarkupResourceStream, UploadMarkupResourceStreamRequest>(new UploadMarkupResourceStreamRequest { PublicSessionID = "123-456-789", DocumentID = 30, MarkupID = 5, MarkupResourceID = -1, Size = 3, Name = "a.png" }, context, ann, "CreateMarkupResource", new byte[] { 1, 2, 3 }, context.sessions.Rows.Single(), ann)));
            Assert.Equal(CErrorCodes.ERROR_C_NOMARKUP, Refusal(() => Run<StudioOperationUploadMarkupResource, UploadMarkupResourceRequest>(new UploadMarkupResourceRequest { PublicSessionID = "123-456-789", DocumentID = 30, MarkupID = 5, MarkupResourceID = -1, Blob = new byte[] { 1, 2, 3 }, Size = 3, Name = "a.png" }, context, ann, "_Execute")));
            Assert.Empty(context.resources.Rows);
            Assert.Equal(0, foreign.ResourceCount);
            Assert.Equal(0, foreign.ResourcesSize);
        }

        [Fact]
        public void A_resource_uploaded_again_under_its_id_replaces_its_size_in_the_markups_totals_and_is_counted_once()
        {
            var context = SessionOf(ann);
            var markup = MarkupOf(new Document { DocumentID = 20, Session = context.sessions.Rows.Single() }, 5);
            markup.ResourceCount = 1;
            markup.ResourcesSize = 10;
            markup.ResourcesSizeTotal = 10;
            context.markups.Rows.Add(markup);
            context.resources.Rows.Add(new MarkupResource { MarkupResourceID = 3, MarkupID = 5, SessionID = 7, Markup = markup, Size = 10, Name = "a.png" });
            StudioContainer.Instance.WebAPIEventQueue = new RecordingQueue();
            try
            {
                Assert.Equal(3, Run<StudioOperationUploadMarkupResource, UploadMarkupResourceRequest>(new UploadMarkupResourceRequest { PublicSessionID = "123-456-789", DocumentID = 20, MarkupID = 5, MarkupResourceID = 3, Blob = new byte[] { 1, 2, 3, 4 }, Size = 4, Name = "a.png" }, context, ann, "_Execute"));
            }
            finally
            {
                StudioContainer.Instance.WebAPIEventQueue = null;
            }
            Assert.Single(context.resources.Rows);
            Assert.Equal(1, markup.ResourceCount);
            Assert.Equal(4, markup.ResourcesSize);
            Assert.Equal(14, markup.ResourcesSizeTotal);
        }

        [Fact]
        public void A_chunked_resource_upload_started_for_a_markup_of_another_session_adds_nothing_at_its_finalize()
        {
            var context = SessionOf(ann);
            var foreign = MarkupOf(new Document { DocumentID = 30, Session = new Session { SessionID = 8, PublicID = "987-654-321" } }, 5);
            context.markups.Rows.Add(foreign);

            var key = (string)Run<StudioOperationUploadMarkupResourceStart, UploadMarkupResourceStartRequest>(new UploadMarkupResourceStartRequest { PublicSessionID = "123-456-789", DocumentID = 30, MarkupID = 5, MarkupResourceID = -1, Size = 3, Name = "a.png" }, context, ann, "_Execute");
            var transfer = new Mirilix.Studio.Data.Core.UploadChunkTransfer(key);
            var metadata = transfer.GetMetadata<UploadMarkupResourceXml>();
            transfer.WipeCache();
            // The finalize reads the upload's metadata and content behind a second client check, then creates the resource from them.
            Assert.Equal(CErrorCodes.ERROR_C_NOMARKUP, Refusal(() => Run<StudioOperationUploadMarkupResourceFinalize, UploadMarkupResourceFinalizeRequest>(new UploadMarkupResourceFinalizeRequest { UploadKey = key }, context, ann, "_Create", metadata, new byte[] { 1, 2, 3 })));
            Assert.Equal(0, context.Saves);
            Assert.Equal(0, foreign.ResourceCount);
        }

        [Fact]
        public void A_project_permission_is_staged_for_the_named_user_or_the_callers_own_group_before_the_cache_reset_goes_to_the_database()
        {
            var context = new MemoryContext { users = new ListSet<User>(ann, bob) };
            context.projects.Rows.Add(new Project { ProjectID = 9, PublicID = "P-1", UserID = ann.UserID, Owner = ann });
            context.groups.Rows.Add(new Group { GroupID = 3, Name = "Team", Owner = ann });
            context.groups.Rows.Add(new Group { GroupID = 4, Name = "Others", Owner = bob });

            // The project's folder permission cache is reset by a database command: nothing in memory answers it.
            Assert.ThrowsAny<Exception>(() => Run<StudioOperationUpdateProjectUserPermission, UpdateProjectUserPermissionRequest>(new UpdateProjectUserPermissionRequest { PublicProjectID = "P-1", UserEmail = "bob@example.com", PermissionType = ProjectPermissionType.ReviseFiles, PermissionSetting = PermissionSetting.Deny }, context, ann, "AddOrUpdatePermission"));
            var forBob = Assert.Single(context.projectUserPermissions.Rows);
            Assert.Same(bob, forBob.User);
            Assert.Equal((int)ProjectPermissionType.ReviseFiles, forBob.PermissionType);
            Assert.False(forBob.Allow);

            Assert.Equal(CErrorCodes.ERROR_C_NOUSER, Refusal(() => Run<StudioOperationUpdateProjectUserPermission, UpdateProjectUserPermissionRequest>(new UpdateProjectUserPermissionRequest { PublicProjectID = "P-1", UserEmail = "carl@example.com", PermissionType = ProjectPermissionType.ReviseFiles, PermissionSetting = PermissionSetting.Allow }, context, ann, "AddOrUpdatePermission")));

            Assert.ThrowsAny<Exception>(() => Run<StudioOperationUpdateProjectGroupPermission, UpdateProjectGroupPermissionRequest>(new UpdateProjectGroupPermissionRequest { PublicProjectID = "P-1", GroupName = "Team", PermissionType = ProjectPermissionType.AddItems, PermissionSetting = PermissionSetting.Allow }, context, ann, "AddOrUpdatePermission"));
            var forTeam = Assert.Single(context.projectGroupPermissions.Rows);
            Assert.Equal("Team", forTeam.Group.Name);
            Assert.True(forTeam.Allow);

            Assert.Equal(CErrorCodes.ERROR_C_NOGROUP, Refusal(() => Run<StudioOperationUpdateProjectGroupPermission, UpdateProjectGroupPermissionRequest>(new UpdateProjectGroupPermissionRequest { PublicProjectID = "P-1", GroupName = "Others", PermissionType = ProjectPermissionType.AddItems, PermissionSetting = PermissionSetting.Allow }, context, ann, "AddOrUpdatePermission")));
            Assert.Single(context.projectGroupPermissions.Rows);
        }
    }
}
