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

	/// <summary>The host's operating state for the framework's tools.</summary>
	public class LcOpState
	{
		private static LcOpState active;
		public static LcOpState GetActiveInstance() => active ?? (active = new LcOpState());
	}

	/// <summary>The Clash Detective's current test and result, as the host shows them.</summary>
	public class LcClCurrentIssue
	{
		public static void InitialiseForState(LcOpState state) { }
		public static LcClCurrentIssue GetInstance(LcOpState state) => new LcClCurrentIssue();
		public Clash.ClashTest CurrentTest { get; private set; }
		public Clash.SavedItem CurrentIssue { get; private set; }
		public void SetCurrentTest(Clash.ClashTest test) => CurrentTest = test;
		public void SetCurrentIssueFromSavedItem(Clash.SavedItem item, int index, bool select) => CurrentIssue = item;
	}

	/// <summary>Shows the current clash result's view in the host's window (no window here).</summary>
	public class LcClClashResultHighlighter
	{
		public static LcClClashResultHighlighter GetInstance(LcOpState state) => new LcClClashResultHighlighter();
		public void LoadCurrentResultView() { }
	}
}
