/*
 * Carries the outcome of a background project file copy: an error code and the new item's ID,
 * which the copy operation sets to -1 on any failure.
 */
using Mirilix.Utilities.Threading;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Base class for copy ProjectFile status.
    /// </summary>
    public class CopyProjectFileAsyncResult : BBAsyncResult
    {
        public int ErrorCode;
        public int NewProjectItemID;

        public CopyProjectFileAsyncResult(int newProjectItemID, int errorCode, System.AsyncCallback callback, object state)
            : base(callback, state)
        {
            ErrorCode = errorCode;
            NewProjectItemID = newProjectItemID;
        }
    }
}
