/*
 * Read-only border description in which corners come as a plain sequence while edges come as an
 * indexed read-only list. Fill, margin, hand, presence, break and a relevant string sit alongside
 * them, and no member can change the border.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.XFA.Interfaces
{
    public interface IBorder
    {
        DOMTemplate.CloseOpen Break { get; }

        IEnumerable<ICorner> Corners { get; }

        IReadOnlyList<IEdge> Edges { get; }

        IExtras Extras { get; }

        IFill Fill { get; }

        DOMTemplate.Hand Hand { get; }

        IMargin Margin { get; }

        DOMTemplate.Presence Presence { get; }

        String Relevant { get; }
    }
}
