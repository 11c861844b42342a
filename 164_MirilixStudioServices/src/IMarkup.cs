/*
 * Read-only shape of a drawing markup: identity, ownership, status, visibility, style, text, links
 * and a bounding box. Style values mix types: stroke width and font size are strings, while
 * opacities are nullable numbers. The created and modified times are nullable too.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Services
{
    /// <summary>
    /// A rectangle given by X, Y, Width and Height as doubles.
    /// </summary>
    public interface IBoundingBox
    {
        double X { get; }

        double Y { get; }

        double Width { get; }

        double Height { get; }
    }

    public interface IMarkup
    {
        string Id { get; }

        MarkupType Type { get; }

        MarkupStatus Status { get; }

        DateTimeOffset? Created { get; }

        string CreatedBy { get; }

        DateTimeOffset? Modified { get; }

        string ModifiedBy { get; }

        string ProjectId { get; }

        string SheetVersionId { get; }

        string OriginalMarkupId { get; }

        bool IsCurrentSheetVersion { get; }

        string OwnerId { get; }

        bool Private { get; }

        bool Display { get; }

        string StrokeColor { get; }

        string StrokeWidth { get; }

        string StrokeDash { get; }

        int? StrokeOpacity { get; }

        int? StrokeLineCap { get; }

        string FillColor { get; }

        double? FillOpacity { get; }

        string Text { get; }

        string FontColor { get; }

        string FontSize { get; }

        string FontType { get; }

        string FontStyles { get; }

        IReadOnlyList<IMarkupLink> Links { get; }

        IBoundingBox BoundingBox { get; }

        string Guid { get; }
    }

    public enum MarkupStatus
    {
        /// <summary>
        /// Active is 0, the default, so Deleted is 1 and Archived is 2.
        /// </summary>
        Active=0,
        Deleted,
        Archived
    }

    public enum MarkupType
    {
        /// <summary>
        /// Polygon is 0, and the link kinds follow as 1 to 4.
        /// </summary>
        Polygon=0,
        SheetLink,
        WebLink,
        IssueLink,
        DocumentLink // fcf
    }
}
