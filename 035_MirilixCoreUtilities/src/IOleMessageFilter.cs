using System;
using System.Runtime.InteropServices;

namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// This Interface is for IOLEMessageFilter
    /// The functionality is to allow office applications to work
    /// I understand there is a limited class and manner in which to work with office apps via operations which may impact our products.
    /// NOTE: This may be deprecated by hosted operation applications.
    /// </summary>
    [ComImport, Guid("00000016-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IOleMessageFilter
    {
        /// <summary>
        /// To handle the functionality of incomming call.
        /// </summary>
        /// <param name="dwCallType"></param>
        /// <param name="hTaskCaller"></param>
        /// <param name="dwTickCount"></param>
        /// <param name="lpInterfaceInfo"></param>
        /// <returns></returns>
        [PreserveSig]
        int HandleInComingCall(int dwCallType, IntPtr hTaskCaller, int dwTickCount, IntPtr lpInterfaceInfo);

        /// <summary>
        /// To handle the functionality of retry on rejected call.
        /// </summary>
        /// <param name="hTaskCallee"></param>
        /// <param name="dwTickCount"></param>
        /// <param name="dwRejectType"></param>
        /// <returns></returns>
        [PreserveSig]
        int RetryRejectedCall(IntPtr hTaskCallee, int dwTickCount, int dwRejectType);

        /// <summary>
        /// To handle the functionality of message pending.
        /// 
        /// </summary>
        /// <param name="hTaskCallee"></param>
        /// <param name="dwTickCount"></param>
        /// <param name="dwPendingType"></param>
        /// <returns></returns>
        [PreserveSig]
        int MessagePending(IntPtr hTaskCallee, int dwTickCount, int dwPendingType);

    }
}
