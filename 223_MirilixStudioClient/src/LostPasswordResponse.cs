/*
 * Defines plain mutable data holders: each class either has no members or exposes read-write
 * properties over private backing fields, with no validation, computation or shared state. Values
 * are whatever a caller assigns. Anything never set keeps the field default, so strings read as
 * null, numbers as 0, booleans as false and dates as DateTime.MinValue.
 */
using System;

namespace Mirilix.Studio.Client
{
    #region Requests
    public class LostPasswordResponse
    {
        /// <summary>
        /// The explicit parameterless constructor does nothing beyond object creation; it keeps the
        /// type constructible with new() and no arguments.
        /// </summary>
        public LostPasswordResponse()
        {
        }
    }
    #endregion Requests

    #region Responses
        public class GetSessionNameResponse
        {
            public string SessionName
            {
                get { return _SessionName; }
                set { _SessionName = value; }
            }
            private string _SessionName;
        }

        /// <summary>
        /// Has no members, so an instance carries no data beyond its type; the same holds for the
        /// other empty classes that follow.
        /// </summary>
        public class UpdateAccountResponse
        {
        }

        /// <summary>
        /// The three properties are independent, so setting one never touches another, and UDPKey
        /// is stored as given, including null or empty.
        /// </summary>
        public class CreateAccountResponse
        {
            public int UserToken
            {
                get { return _UserToken; }
                set { _UserToken = value; }
            }
            private int _UserToken;

            public string UDPKey
            {
                get { return _UDPKey; }
                set { _UDPKey = value; }
            }
            private string _UDPKey;

            public int UserID
            {
                get { return _UserID; }
                set { _UserID = value; }
            }
            private int _UserID;
        }

        public class ChangePasswordResponse
        {
        }

        public class FinishSessionResponse
        {
        }

        public class UpdateSessionResponse
        {
        }

        public class SetStatusMessageResponse
        {
        }

        public class UpdateAttendeeAccessResponse
        {
        }

        public class InviteResponse
        {
        }

        public class FollowSubjectResponse
        {
            /// <summary>
            /// Stored as assigned with no range check, so 0 or a negative value passes through
            /// unchanged.
            /// </summary>
            public int ActualSubjectUserID
            {
                get { return _ActualSubjectUserID; }
                set { _ActualSubjectUserID = value; }
            }
            private int _ActualSubjectUserID;
        }

        /// <summary>
        /// Ten independent read-write properties; nothing ties them together, so a partly filled
        /// instance is valid as far as this class is concerned.
        /// </summary>
        public class JoinSessionInternalResponse
        {
            public string SessionID
            {
                get { return _SessionID; }
                set { _SessionID = value; }
            }
            private string _SessionID;
            public string SessionName
            {
                get { return _SessionName; }
                set { _SessionName = value; }
            }
            private string _SessionName;
            public int Permissions
            {
                get { return _Permissions; }
                set { _Permissions = value; }
            }
            private int _Permissions;
            public string AttendeeName
            {
                get { return _AttendeeName; }
                set { _AttendeeName = value; }
            }
            private string _AttendeeName;
            public bool RestrictAttendees
            {
                get { return _RestrictAttendees; }
                set { _RestrictAttendees = value; }
            }
            private bool _RestrictAttendees;
            public bool EmailNotifications
            {
                get { return _EmailNotifications; }
                set { _EmailNotifications = value; }
            }
            private bool _EmailNotifications;
            public bool IsHost
            {
                get { return _IsHost; }
                set { _IsHost = value; }
            }
            private bool _IsHost;
            public string ContentHost
            {
                get { return _ContentHost; }
                set { _ContentHost = value; }
            }
            private string _ContentHost;
            public int Version
            {
                get { return _Version; }
                set { _Version = value; }
            }
            private int _Version;
            /// <summary>
            /// An unset value reads as DateTime.MinValue; the setter stores an assigned value
            /// unchanged, so its Kind is kept.
            /// </summary>
            public DateTime CreatedDate
            {
                get { return _CreatedDate; }
                set { _CreatedDate = value; }
            }
            private DateTime _CreatedDate;
        }

        #endregion Responses
}
