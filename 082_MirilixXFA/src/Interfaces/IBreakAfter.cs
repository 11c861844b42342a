/*
 * Read-only after-break settings: a placement type with its target string, leader and trailer
 * strings, an attached script and a StartNew flag.
 */
using System;

namespace Mirilix.XFA.Interfaces
{
    public interface IBreakAfter
    {
        String Leader { get; }

        IScript Script { get; }

        DOMTemplate.StartNew StartNew { get; }

        String Target { get; }        

        DOMTemplate.BreakPlacement TargetType { get; }

        String Trailer { get; }
    }
}
