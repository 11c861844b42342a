/*
 * Read-only view of an arc drawing: circle flag, start and sweep angles, handedness, edge, fill
 * values and fill presence.
 */
using System.Collections.Generic;

using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.Interfaces;

namespace Mirilix.Core.XFA.DOMLayout.Interfaces
{
	public interface IXFAArc : IXFADraw
	{
		bool IsCircular { get; }
		Hand Hand { get; }
		float StartAngle { get; }
		float SweepAngle { get; }
		IEdge Edge { get; }
		IReadOnlyList<int> Fill { get; }
		Presence FillPresence { get; }
	}
}
