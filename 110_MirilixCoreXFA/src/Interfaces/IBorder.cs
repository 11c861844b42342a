/*
 * Border settings: edge list, fill values and presence, handedness, four margins and the border's
 * own presence.
 */
using System.Collections.Generic;

using Mirilix.Core.XFA.DOMHierarchy;

namespace Mirilix.Core.XFA.Interfaces
{
	public interface IBorder
	{
		IReadOnlyList<IEdge> Edges { get; }
		IReadOnlyList< int> Fill { get; }
		Presence FillPresence { get; }
		Hand Hand { get; }
		float MarginTop { get; }
		float MarginBottom { get; }
		float MarginRight { get; }
		float MarginLeft { get; }
        Presence Presence { get; }
	}
}
