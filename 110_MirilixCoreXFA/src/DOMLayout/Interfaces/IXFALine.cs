/*
 * Line drawing with slope, handedness and a single edge.
 */
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.Interfaces;

namespace Mirilix.Core.XFA.DOMLayout.Interfaces
{
	public interface IXFALine : IXFADraw
	{
		Slope LineSlope { get; }
		Hand Hand { get; }
		IEdge Edge { get; }
	}
}
