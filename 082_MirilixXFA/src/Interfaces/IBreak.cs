/*
 * Read-only break settings gathered in one object, covering before and after placement with
 * targets, bookend and overflow leaders and trailers, the overflow target and a StartNew flag.
 * Targets and leaders are plain strings, and no member here resolves them.
 */
using System;

namespace Mirilix.XFA.Interfaces
{
    public interface IBreak
    {
        DOMTemplate.BreakPlacement After { get; }

        String AfterTarget { get; }

        DOMTemplate.BreakPlacement Before { get; }

        String BeforeTarget { get; }

        String BookendLeader { get; }

        String BookendTrailer { get; }

        IExtras Extras { get; }

        String OverflowLeader { get; }

        String OverflowTarget { get; }

        String OverflowTrailer { get; }

        DOMTemplate.StartNew StartNew { get; }
    }
}
