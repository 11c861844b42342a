using System;
namespace Mirilix.Core.Utilities.GraphicsUtil;
[Flags]
public enum RefreshFlags : long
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
    OnlyRefreshView = 1 << 4,
    /// <summary>
    /// Rebuild the changed markups' appearances before drawing them (a markup's points or shape edited).
    /// </summary>
    RebuildAnnotations = 1 << 5,
    /// <summary>
    /// Refresh every view that shows the document, not only the active one (a split or undocked view too).
    /// </summary>
    AllViews = 1 << 6,
    /// <summary>
    /// Invalidate the views so they repaint on their next paint instead of at once.
    /// </summary>
    Invalidate = 1 << 7,
    /// <summary>
    /// A markup was placed: redraw it without updating the markup list.
    /// </summary>
    MarkupNoUpdate = 1 << 8,
    /// <summary>
    /// Redraw the area a markup covers (after a markup was moved, sized or scaled).
    /// </summary>
    MarkupArea = 1 << 9,
    /// <summary>
    /// Redraw what the views display (a form field placed).
    /// </summary>
    Display = 1 << 10,
    /// <summary>
    /// Redraw without rendering the markup being edited again (the text box being typed in draws itself).
    /// </summary>
    RenderExempt = 1 << 11,
    /// <summary>
    /// Repaint the view's window.
    /// </summary>
    RefreshWindow = 1 << 12,
    /// <summary>
    /// Render the page thumbnails again.
    /// </summary>
    RefreshThumb = 1 << 13,
    /// <summary>
    /// Invalidate the overlay drawn over the pages (popups, edit boxes).
    /// </summary>
    OverlayInvalidate = 1 << 14,
    /// <summary>
    /// Redraw the view's interface drawn over the pages (handles, selection, tool feedback).
    /// </summary>
    UI = 1 << 15,
    /// <summary>
    /// Render the document's pages again.
    /// </summary>
    RefreshPages = 1 << 16,
    /// <summary>
    /// Refresh the views whatever their zoom.
    /// </summary>
    Refresh100 = 1 << 17,
    /// <summary>
    /// Refresh the views.
    /// </summary>
    Refresh = 1 << 18,
    /// <summary>
    /// Draw the views again.
    /// </summary>
    Redraw = 1 << 19,
    /// <summary>
    /// Recalculate what a page holds (its spaces or measurement totals) before redrawing.
    /// </summary>
    RecalculateContent = 1 << 20,
    /// <summary>
    /// Render the pages again (ink added by the tablet).
    /// </summary>
    RENDERING = 1 << 21,
    /// <summary>
    /// A markup's properties and its content changed: update both before redrawing.
    /// </summary>
    PropertiesAndContentChanged = 1 << 22,
    /// <summary>
    /// Render the pages again in parts as they come (a large image placed or cropped).
    /// </summary>
    Piecemeal = 1 << 23,
    /// <summary>
    /// Markups were added or replaced: take the new ones into the drawing.
    /// </summary>
    NewAnnotations = 1 << 24,
    /// <summary>
    /// Draw the view's buffer again (what the tools draw over the pages).
    /// </summary>
    DrawBuffer = 1 << 25,
    /// <summary>
    /// The whole document changed: refresh everything that shows it.
    /// </summary>
    Document = 1 << 26,
    /// <summary>
    /// Refresh the document views only, not the panels.
    /// </summary>
    CanvasesOnly = 1 << 27,
    /// <summary>
    /// Text on the pages changed: refresh the views and what searches found.
    /// </summary>
    BrowserSearch = 1 << 28,
    /// <summary>
    /// Stamps of the page changed (viewports, scales): redraw them.
    /// </summary>
    BBStamps = 1 << 29,
    /// <summary>
    /// Every refresh above.
    /// </summary>
    All = PageContent | PDF | Viewport | OnlyRefreshView | RebuildAnnotations | AllViews | Invalidate | MarkupNoUpdate | MarkupArea | Display | RenderExempt | RefreshWindow | RefreshThumb | OverlayInvalidate | UI | RefreshPages | Refresh100 | Refresh | Redraw | RecalculateContent | RENDERING | PropertiesAndContentChanged | Piecemeal | NewAnnotations | DrawBuffer | Document | CanvasesOnly | BrowserSearch | BBStamps,
    /// <summary>
    /// Redraw the page a form field or result stands on.
    /// </summary>
    Page = 1 << 30,
    /// <summary>
    /// Redraw the rendered page behind the markups.
    /// </summary>
    Background = 1L << 31,
    /// <summary>
    /// Markups were moved, sized, arranged or their shape edited: redraw them where they now stand.
    /// </summary>
    GeometryChanged = 1L << 32,
    /// <summary>
    /// Only how markups look changed (shown, hidden, their style): redraw them.
    /// </summary>
    Visual = 1L << 33,
    /// <summary>
    /// Refresh everything the document's views hold, down to the pages' parsed content.
    /// </summary>
    Deep = 1L << 34,
    /// <summary>
    /// Markups were added or removed (a redaction applied): redraw them and the markup list.
    /// </summary>
    AnnotationsChanged = 1L << 35,
    /// <summary>
    /// Invalidate every view that shows the document.
    /// </summary>
    InvalidateViews = 1L << 36,
    /// <summary>
    /// An object of the document (a tool chest item placed) changed.
    /// </summary>
    ObjectChange = 1L << 37,
    /// <summary>
    /// Refresh the views and lay their pages out again (links created on many pages).
    /// </summary>
    RefreshAndLayout = 1L << 38,
    /// <summary>
    /// Throw away the cached render so the next paint renders again.
    /// </summary>
    ResetOnNextRender = 1L << 39,
    /// <summary>
    /// Update at once when the view refreshes immediately, else on its next paint.
    /// </summary>
    UpdateIfImmediate = 1L << 40,
    /// <summary>
    /// A general refresh of a document's views after the document or one of its markups changed.
    /// </summary>
    General = 1L << 41,
    /// <summary>
    /// Markups' data changed (a custom column value their labels show): redraw them.
    /// </summary>
    Update = 1L << 42
}
