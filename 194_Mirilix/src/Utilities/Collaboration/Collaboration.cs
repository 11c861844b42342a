/*
 * Declares a handler delegate that takes a dictionary of string keys to string values.
 */
using System.Collections.Generic;

namespace Mirilix.Utilities.Collaboration
{
    public delegate void HandlerRCommand(Dictionary<string, string> pData);
}
