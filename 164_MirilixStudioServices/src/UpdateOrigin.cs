/*
 * Describes what triggered an update: an origin type and the requesting objects, stored as given.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Services
{
  public class UpdateOrigin
  {
    public UpdateOrigin(UpdateOriginType type, IEnumerable<object> requesters)
    {
      Type = type;
      Requesters = requesters;
    }

    public UpdateOriginType Type { get; }

    public IEnumerable<object> Requesters { get; }
  }
}
