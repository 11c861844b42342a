/*
 * Rectangle drawing with a list of edges, handedness, fill values and fill presence.
 */
using System.Collections.Generic;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.Interfaces;

namespace Mirilix.Core.XFA.DOMLayout.Interfaces
{
	public interface IXFARectangle : IXFADraw
	{
		IReadOnlyList<IEdge> Edges { get; }
		Hand Hand { get; }
		IReadOnlyList<int> Fill { get; }
		Presence FillPresence { get; }
	}
}
