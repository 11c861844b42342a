/*
 * Installs a COM message filter on the calling thread. It accepts every incoming call, retries
 * outgoing calls the server asks to retry later, and cancels calls the server rejects outright.
 * Register replaces whatever filter was there and drops the previous one; Revoke removes the
 * current filter by registering null.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Utilities.Windows
{
    public class RetryMessageFilter : IMessageFilter2
    {
        #region Class Functions

        public static void Register()
        {
            IMessageFilter2 newFilter = new RetryMessageFilter();
            IMessageFilter2 oldFilter = null;
            CoRegisterMessageFilter(newFilter, out oldFilter);
        }

        public static void Revoke()
        {
            IMessageFilter2 oldFilter = null;
            CoRegisterMessageFilter(null, out oldFilter);
        }

        [DllImport("Ole32.dll")]
        private static extern int CoRegisterMessageFilter(
            IMessageFilter2 newFilter, out IMessageFilter2 oldFilter);

        #endregion

        #region IMessageFilter Members

        int IMessageFilter2.HandleInComingCall(
            int dwCallType, IntPtr hTaskCaller,
            int dwTickCount, IntPtr lpInterfaceInfo)
        {
            return 0; // SERVERCALL_ISHANDLED
        }

        int IMessageFilter2.RetryRejectedCall(IntPtr hTaskCallee,
            int dwTickCount, int dwRejectType)
        {
            // dwRejectType is:
            // 1 = SERVERCALL_REJECTED
            // 2 = SERVERCALL_RETRYLATER

            if (dwRejectType == 2) //SERVERCALL_RETRYLATER
            {
                // A value from 0 to 99 asks COM to retry at once; 100 or more would make it wait
                // that many milliseconds first.
                return 99; // any value greater than -1
            }

            return -1; // Cancel the call
        }
   
        int IMessageFilter2.MessagePending(IntPtr hTaskCallee,
            int dwTickCount, int dwPendingType)
        {
            return 2; // PENDINGMSG_WAITDEFPROCESS
        }

        #endregion
    }
}
