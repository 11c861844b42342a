using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Client.SDK.Sessions.ServerState;
using Mirilix.Utilities.Collaboration;
using CCommands = Mirilix.Core.Utilities.Collaboration.CCommands;
using StudioServerVersions = Mirilix.Core.Utilities.Collaboration.StudioServerVersions;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// The session protocol versions that the socket client sends and reads back.
    /// </summary>
    internal enum ProtocolVersion
    {
        Version1 = StudioServerVersions.Version1_0,
        Version2 = StudioServerVersions.Version2_0
    }

    /// <summary>
    /// Login refusals that the socket client tells apart by code.
    /// </summary>
    internal enum ErrorCodes
    {
        /// <summary>
        /// The server refuses this version of the client.
        /// </summary>
        UserNotAuthorizedForVersion = CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT,

        /// <summary>
        /// The server refuses this version of the client at a login that the user may repeat.
        /// </summary>
        UserNotAuthorizedForVersionLoginAttempt = 99991
    }

    /// <summary>
    /// The follow subject read when the server names none.
    /// </summary>
    internal enum FollowSubjectOptions
    {
        SubjectDoesNotExist = CClient.DefaultInvalidID
    }

    /// <summary>
    /// The session permissions read when the server sends none.
    /// </summary>
    internal enum SessionPermissions
    {
        NoPermissions = 0
    }

    /// <summary>
    /// The chat type read when a chat packet carries none: a chat to the whole session.
    /// </summary>
    internal enum ChatTypes
    {
        Session = CCommands.ChatTypeEnum.Chat
    }

    /// <summary>
    /// The access read when an access change carries none.
    /// </summary>
    internal enum AttendeeAccess
    {
        Blocked = SessionServerState.AttendeeAccess.Denied
    }

    /// <summary>
    /// The boot type read when a boot packet carries none.
    /// </summary>
    internal enum BootType
    {
        Kicked = SessionServerState.AttendeeBootType.Denied
    }

    /// <summary>
    /// The markup notification types read when a packet carries none.
    /// </summary>
    internal enum MarkupNotifyType
    {
        Remove = CCommands.MarkupNotifyTypeEnum.Delete,
        BatchUpdate = CCommands.MarkupNotifyTypeEnum.Correction + 1
    }
}
