// Stand-in for Navisworks' framework interop (Autodesk.Navisworks.Api.Interop): the host's command
// queue. Only the members the project's add-ins call; the host is not here, so queued commands
// are only recorded.
using System.Collections.Generic;

namespace Autodesk.Navisworks.Api.Interop
{
	public enum LcUCIPExecutionContext
	{
		lcucilcRunPluginNow,
		lcucilcRunPluginOnIdle
	}

	public static class LcRmFrameworkInterface
	{
		public static readonly List<KeyValuePair<string, LcUCIPExecutionContext>> Queued =
			new List<KeyValuePair<string, LcUCIPExecutionContext>>();

		public static void ExecuteCommand(string commandId, LcUCIPExecutionContext context) =>
			Queued.Add(new KeyValuePair<string, LcUCIPExecutionContext>(commandId, context));
	}
}
