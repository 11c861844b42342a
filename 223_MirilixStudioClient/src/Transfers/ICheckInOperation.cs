/*
 * Declares a file check-in that reports progress through CheckInProgressEvent and returns a bool.
 */
using System;

namespace Mirilix.Studio.Client.Transfers
{
    public interface ICheckInOperation
    {
        event EventHandler<TransferEventArgs> CheckInProgressEvent;

        bool CheckIn(string pComment, string pFullPath, bool? pIsMajor);
    }
}
