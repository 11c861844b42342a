/*
 * One edge: cap style, colour values, presence, stroke style and thickness in points.
 */
using System.Collections.Generic;
using Mirilix.Core.XFA.DOMHierarchy;

namespace Mirilix.Core.XFA.Interfaces
{
	public interface IEdge
	{
		Cap Cap { get; }
		IReadOnlyList<int> Color { get; }
		Presence Presence { get; }
		Stroke Stroke { get; }
		float ThicknessPts { get; }
	}
}
