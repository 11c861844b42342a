/*
 * Event data for a starting cache update, carrying only its origin.
 */
using System;

namespace Mirilix.Studio.Services
{
  public class UpdateInitiatedEventArgs : EventArgs
  {
    public UpdateInitiatedEventArgs(UpdateOrigin origin)
    {
      Origin = origin;
    }

    public UpdateOrigin Origin { get; }
  }
}
