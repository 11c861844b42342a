// SERVERCALL and PENDINGMSG: the COM message-filter return codes of objidl.h that RetryMessageFilter returns.
namespace Mirilix.Core.Utilities
{
    /// <summary>Answers of IMessageFilter.HandleInComingCall, and the reject type of RetryRejectedCall.</summary>
    public enum SERVERCALL
    {
        SERVERCALL_ISHANDLED = 0,
        SERVERCALL_RETRYLATER = 2
    }

    /// <summary>Answers of IMessageFilter.MessagePending.</summary>
    public enum PENDINGMSG
    {
        PENDINGMSG_WAITNOPROCESS = 1
    }
}
