/*
 * Models what a session attendee may do, in two shapes chosen by the session version in the login
 * response. Version 1 reads a bit mask sent at login; any other version fetches a permission list
 * through the connection. Create builds the matching subclass, fills it, writes the raw
 * permissions to the SessionCache and then raises PermissionsUpdated. Callers read the abstract
 * boolean properties without knowing the version. The wrapper stores whichever subclass was built
 * in one of two typed fields so it can be serialized and read back through value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Sessions.ServerState;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.SignalR;
using Newtonsoft.Json;

namespace Mirilix.Studio.Client.SDK.Sessions
{
    public class SessionPrivilegesCacheWrapper
    {
        [DataMember]
        public StudioSessionId Id;

        [DataMember]
        public V1SessionPrivileges v1;

        [DataMember]
        public V2SessionPrivileges v2;

        /// <summary>
        /// Prefers v1 when both fields are set, and returns null when neither is, as when a wrapper
        /// is deserialized without either field.
        /// </summary>
        [IgnoreDataMember]
        public SessionPrivileges value
        {
            get
            {
                if (v1 != null)
                {
                    return v1;
                }

                return v2;
            }
        }

        [JsonConstructor]
        public SessionPrivilegesCacheWrapper()
        {
        }

        public SessionPrivilegesCacheWrapper(StudioSessionId id, SessionPrivileges privileges)
        {
            Id = id;

            // Only the two known subclasses are accepted; any other subclass, and a null
            // privileges, fall through to the throw, because an is test on null is false.
            if (privileges is V1SessionPrivileges)
            {
                v1 = (V1SessionPrivileges) privileges;
            }
            else if (privileges is V2SessionPrivileges)
            {
                v2 = (V2SessionPrivileges) privileges;
            }
            else
            {
                throw new Exception("Unexpected permission type");
            }
        }
    }

    public abstract class SessionPrivileges
    {
        public enum SessionPermissionType
        {
            SaveCopy = 0,
            PrintCopy = 1,
            Markup = 2,
            AddDocuments = 3,
            FullControl = 8,
            MarkupAlert = 9,
            CanAttendSession = 14,
            CanDraftInSession = 15,
            CanModifyLayersInSession = 16,
            CanIMInSession = 17,
            PresentInSession = 18,
            CreateAndDelete = 19,
            RevuSketchLaunch = 20,
            AttachDocs = 21,
            ManageSurveys = 22,
            ChangeProperties = 23,
            GroupChat = 24
        }

        public abstract bool SaveAs { get; }
        public abstract bool Markup { get; }
        public abstract bool MarkupAlert { get; }
        public abstract bool Print { get; }
        public abstract bool AddDocuments { get; }
        public abstract bool FullControl { get; }
        public abstract bool IsHost { get; }

        public abstract void Update(SessionPrivileges other);

        /// <summary>
        /// Only version 1 is matched exactly, so version 0 or 3 both take the V2 path. Each branch
        /// awaits its own Update overload, which writes the cache and raises PermissionsUpdated
        /// before the object is returned, so handlers attached afterwards miss that first event.
        /// </summary>
        public static async Task<SessionPrivileges> Create(StudioSessionId sessionId, LoginToSessionResponse loginResponse, IAuthenticatedStudioConnection connection, SessionCache cache)
        {
            if (loginResponse.SessionVersion == 1)
            {
                var v1Perms = new V1SessionPrivileges(loginResponse.AttendeeIsHost);
                await v1Perms.Update(loginResponse.SessionV1Permissions, cache);
                return v1Perms;
            }
            else
            {
                var v2Perms = new V2SessionPrivileges(loginResponse.AttendeeIsHost, sessionId);
                await v2Perms.Update(connection, cache);
                return v2Perms;
            }
        }

        /// <summary>
        /// Raised by every Update overload in both subclasses, including the one that copies from
        /// another instance.
        /// </summary>
        public event EventHandler PermissionsUpdated;
        protected void RaisePermissionsUpdatedEvent()
        {
            PermissionsUpdated?.Invoke(this, new EventArgs());
        }
    }
    
    [DataContract]
    public class V1SessionPrivileges : SessionPrivileges
    {
        /// <summary>
        /// Host alone grants FullControl, and thereby every other right, whatever PermissionFlags
        /// holds.
        /// </summary>
        [DataMember] 
        public bool Host;

        /// <summary>
        /// Bit mask laid out as SessionV1PermissionType; for example 5 (0x1 | 0x4) gives SaveAs and
        /// Markup but not Print, and 8 turns on every right.
        /// </summary>
        [DataMember] 
        public int PermissionFlags;

        [JsonConstructor]
        public V1SessionPrivileges() { }

        public V1SessionPrivileges(bool Host)
        {
            this.Host = Host;
        }

        /// <summary>
        /// Shape written to the cache for V1 sessions, wrapping the raw mask.
        /// </summary>
        public class V1PermissionData
        {
            public int value;
        }

        [IgnoreDataMember]
        public override bool SaveAs => this.FullControl || (this.PermissionFlags & 1) == 1;

        [IgnoreDataMember]
        public override bool Print => this.FullControl || (this.PermissionFlags & 2) == 2;

        [IgnoreDataMember]
        public override bool Markup => this.FullControl || (this.PermissionFlags & 4) == 4;

        [IgnoreDataMember]
        public override bool FullControl => this.Host || (this.PermissionFlags & 8) == 8;

        /// <summary>
        /// V1 has no separate bits for these rights, so they follow FullControl only.
        /// </summary>
        [IgnoreDataMember] public override bool MarkupAlert => this.FullControl;

        [IgnoreDataMember] public override bool AddDocuments => this.FullControl;

        [IgnoreDataMember]
        public override bool IsHost => this.Host;

        /// <summary>
        /// The cache write finishes before the event fires, so a handler that reads the cache sees
        /// the new mask.
        /// </summary>
        public async Task Update(int permissions, SessionCache cache)
        {
            PermissionFlags = permissions;
            await cache.Update(new V1PermissionData {value = permissions});
            RaisePermissionsUpdatedEvent();
        }
        
        /// <summary>
        /// Copies only the mask: Host stays as it was, and unlike the other overload nothing is
        /// written to the cache. A V2 instance or null throws ArgumentException.
        /// </summary>
        public override void Update(SessionPrivileges other)
        {
            var incomingAssign = other as V1SessionPrivileges;
            if (incomingAssign == null)
                throw new ArgumentException("Unexpected permission type");
            PermissionFlags = incomingAssign.PermissionFlags;
            RaisePermissionsUpdatedEvent();
        }

        /// <summary>
        /// Values match the masks tested by SaveAs, Print, Markup and FullControl.
        /// </summary>
        public enum SessionV1PermissionType
        {
            SaveCopy = 0x1,
            PrintCopy = 0x2,
            Markup = 0x4,
            FullControl = 0x8,
        };
    }

    [DataContract]
    public class V2SessionPrivileges : SessionPrivileges
    {
        [DataMember]
        private readonly StudioSessionId sessionId;

        [DataMember]
        public bool Host;

        [JsonProperty("permissions")]
        private List<PermissionDto> permissions;

        /// <summary>
        /// Falls back to the list stored under the "b" JSON name when "permissions" is null, and
        /// keeps that list in the field so later reads skip the fallback.
        /// </summary>
        [IgnoreDataMember]
        private List<PermissionDto> Permissions
        {
            get
            {
                if (this.permissions == null)
                {
                    this.permissions = _permissionFixForCache;
                }

                return this.permissions;
            }
            set { this.permissions = value; }
        }

        [JsonProperty("b")]
        private List<PermissionDto> _permissionFixForCache;

        [JsonConstructor]
        public V2SessionPrivileges() { }

        public V2SessionPrivileges(bool Host, StudioSessionId sessionId)
        {
            this.Host = Host;
            this.sessionId = sessionId;
        }

        /// <summary>
        /// Only the first Save entry counts, so a later duplicate is ignored. With no such entry
        /// the ?. yields null, which is not equal to true, so the right is denied unless
        /// FullControl holds.
        /// </summary>
        [IgnoreDataMember] 
        public override bool SaveAs =>
            this.FullControl
            || Permissions
                .FirstOrDefault(a => a.Type == PermissionDto.PermissionType.Save)?
                .Allow == true;

        [IgnoreDataMember] 
        public override bool Markup => 
            this.FullControl
            || Permissions
                .FirstOrDefault(a => a.Type == PermissionDto.PermissionType.Markup)?
                .Allow == true;

        [IgnoreDataMember]
        public override bool MarkupAlert =>
            this.FullControl
            || Permissions
                .FirstOrDefault(a => a.Type == PermissionDto.PermissionType.MarkupAlert)?
                .Allow == true;

        [IgnoreDataMember] 
        public override bool Print =>
            this.FullControl
            || Permissions
                .FirstOrDefault(a => a.Type == PermissionDto.PermissionType.Print)?
                .Allow == true;

        [IgnoreDataMember] 
        public override bool AddDocuments =>
            this.FullControl
            || Permissions
                .FirstOrDefault(a => a.Type == PermissionDto.PermissionType.AddDocuments)?
                .Allow == true;

        /// <summary>
        /// Same lookup as the other rights, but it rests on Host rather than on FullControl, so a
        /// host gets every right.
        /// </summary>
        [IgnoreDataMember] 
        public override bool FullControl =>
            this.Host
            || Permissions
                .FirstOrDefault(a => a.Type == PermissionDto.PermissionType.FullControl)?
                .Allow == true;

        [IgnoreDataMember] 
        public override bool IsHost =>
            this.Host;

        /// <summary>
        /// Replaces the list with what the server returns for the session id given at construction,
        /// caches that list, then notifies.
        /// </summary>
        public async Task Update(IAuthenticatedStudioConnection connection, SessionCache cache)
        {
            Permissions = await connection.GetSessionUserPermissions(sessionId);
            await cache.Update(Permissions);
            RaisePermissionsUpdatedEvent();
        }

        /// <summary>
        /// Takes the other object's list reference, so both instances share one List afterwards;
        /// Host and sessionId are kept. V1 or null throws ArgumentException.
        /// </summary>
        public override void Update(SessionPrivileges other)
        {
            var incomingAssign = other as V2SessionPrivileges;
            if (incomingAssign == null)
                throw new ArgumentException("Unexpected permission type");
            Permissions = incomingAssign.Permissions;
            RaisePermissionsUpdatedEvent();
        }
    }
}
