using System;
namespace Mirilix.Core.Utilities.GraphicsUtil;
[Flags]
public enum RefreshFlags
{
    None = 0,
    Annotations = 1 << 0,
    /// <summary>
    /// PageContent is 3 and includes the Annotations bit, so a page content refresh also satisfies
    /// HasFlag(Annotations).
    /// </summary>
    PageContent = 1 << 1 | Annotations,
    /// <summary>
    /// The document's PDF content changed (an image placed, a batch of markups applied): render its pages again.
    /// </summary>
    PDF = 1 << 2,
    /// <summary>
    /// Measurement viewports of the page changed (their names or bounds): redraw what they show.
    /// </summary>
    Viewport = 1 << 3,
    /// <summary>
    /// Only repaint the view from what it already holds (a form field's text typed), rendering nothing again.
    /// </summary>
    OnlyRefreshView = 1 << 4
}
