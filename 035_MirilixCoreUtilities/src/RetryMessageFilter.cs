/*
 * Installs a COM message filter on the calling thread that accepts every incoming call and retries
 * outgoing calls a busy server rejects with RETRYLATER; Revoke removes it.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Core.Utilities
{
    public class RetryMessageFilter : IOleMessageFilter
    {
        [DllImport("Ole32.dll")]
        private static extern int CoRegisterMessageFilter(IOleMessageFilter newFilter, out IOleMessageFilter oldFilter);

        public static void Register()
        {
            IOleMessageFilter newFilter = new RetryMessageFilter();
            IOleMessageFilter oldFilter = null;
            // The previous filter returned in oldFilter is discarded, so Revoke installs no filter
            // rather than restoring it.
            CoRegisterMessageFilter(newFilter, out oldFilter);
        }

        public static void Revoke()
        {
            IOleMessageFilter oldFilter = null;
            CoRegisterMessageFilter(null, out oldFilter);
        }

        int IOleMessageFilter.HandleInComingCall(
           int dwCallType,
           IntPtr hTaskCaller,
           int dwTickCount,
           IntPtr lpInterfaceInfo)
        {
            return (int)SERVERCALL.SERVERCALL_ISHANDLED;
        }

        int IOleMessageFilter.RetryRejectedCall(
                IntPtr hTaskCallee,
                int dwTickCount,
                int dwRejectType)
        {
            // A return value between 0 and 99 tells COM to retry the call immediately, while -1
            // cancels it and the caller gets the rejection error.
            if (dwRejectType == (int)SERVERCALL.SERVERCALL_RETRYLATER)
            {
                return 99;
            }

            return -1;
        }

        int IOleMessageFilter.MessagePending(
                 IntPtr hTaskCallee,
                 int dwTickCount,
                 int dwPendingType)
        {
            // Keeps waiting for the call to finish without dispatching the pending message.
            return (int)PENDINGMSG.PENDINGMSG_WAITNOPROCESS;
        }
    }
}
