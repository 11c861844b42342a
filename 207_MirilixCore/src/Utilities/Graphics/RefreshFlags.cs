using System;

namespace Mirilix.Core.Utilities.Graphics
{
    /// <summary>
    /// Values nest as bit sets: Annotations includes UI, PageContent includes both, so a HasFlag
    /// check on UI also matches them.
    /// </summary>
    [Flags]
    public enum RefreshFlags
    {
        None        = 0,
        UI          = 1,
        Annotations = 3,
        PageContent = 7,
        // Redraw even when the cached render still matches.
        Force       = 8,
        // Render without reading or filling the cache.
        SkipCache   = 16,
        // The parsed page content was replaced.
        Contents    = 32,
        // Every part of the page: content, markups, UI and the parsed content.
        All         = PageContent | Contents
    };
}
