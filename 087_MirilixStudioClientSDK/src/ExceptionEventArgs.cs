using System;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// Carries the exception that a failed operation raised to the event's handlers.
    /// </summary>
    public class ExceptionEventArgs : EventArgs
    {
        public ExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
    }
}
