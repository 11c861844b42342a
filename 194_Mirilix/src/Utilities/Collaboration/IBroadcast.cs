/*
 * Declares callback signatures for commands and socket errors. HandlerCommand and
 * HandlerUdpCommand have the same shape, yet they are distinct delegate types and cannot be used
 * in place of each other.
 */
using System.Collections.Generic;
using System.Net;

namespace Mirilix.Utilities.Collaboration
{
  public delegate void HandlerCommand(EndPoint pEndPoint,
    Dictionary<string, string> pData);
  public delegate void HandlerSocketError(EndPoint pEndPoint, string pString);
  public delegate void HandlerUdpCommand(EndPoint pEndPoint,
    Dictionary<string, string> pData);
}
