// Stand-in for the office suite's Word API (Microsoft.Office.Interop.Word): the host
// application object handed to an add-in. Only the members the project's add-ins read.
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
	public interface Application
	{
		CommandBars CommandBars { get; }
		string Version { get; }
	}
}
