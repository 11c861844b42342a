/*
 * Declares a callback that receives command data as string key-value pairs.
 */
using System.Collections.Generic;

namespace Mirilix.Core.Utilities.Collaboration
{
	public delegate void HandlerRCommand(Dictionary<string, string> pData);
}
