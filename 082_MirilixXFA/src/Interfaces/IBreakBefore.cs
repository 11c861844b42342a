/*
 * Read-only before-break settings, with the same members and types as IBreakAfter.
 */
using System;

namespace Mirilix.XFA.Interfaces
{
    public interface IBreakBefore
    {
        String Leader { get; }

        IScript Script { get; }

        DOMTemplate.StartNew StartNew { get; }

        String Target { get; }

        DOMTemplate.BreakPlacement TargetType { get; }

        String Trailer { get; }
    }
}
