using System.Collections.Generic;

namespace Mirilix.Studio.Client.Utilities {
  /// <summary>
  /// Method type that accepts a dictionary of arguments and handles an r command.
  /// </summary>
  public delegate void HandlerRCommand(Dictionary<string, string> pData);
}
