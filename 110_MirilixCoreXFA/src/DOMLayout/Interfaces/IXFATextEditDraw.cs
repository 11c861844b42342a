/*
 * Text edit draw settings: comb cells, horizontal scroll policy, maximum characters and multi-line
 * flag.
 */
using Mirilix.Core.XFA.DOMHierarchy;

namespace Mirilix.Core.XFA.DOMLayout.Interfaces
{
	public interface IXFATextEditDraw : IXFADraw
	{
		int CombCells { get; }
		ScrollPolicy HScrollPolicy { get; }
		int MaxChars { get; }
		bool MultiLine { get; }
	}
}
