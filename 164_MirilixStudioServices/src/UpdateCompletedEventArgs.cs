/*
 * Event data for a finished cache update: the origin that started it, the result, and an optional
 * exception that defaults to null.
 */
using System;

namespace Mirilix.Studio.Services
{
  public class UpdateCompletedEventArgs : EventArgs
  {
    public UpdateCompletedEventArgs(UpdateOrigin origin, UpdateResult result, Exception exception = null)
    {
      Origin = origin;
      Result = result;
      Exception = exception;
    }

    public UpdateOrigin Origin { get; }
    public UpdateResult Result { get; }
    public Exception Exception { get; }
  }
}
