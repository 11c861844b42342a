/*
 * Plain settable IMarkup holding one markup's identity, style, text, type, status, audit fields,
 * bounding box and links, with no validation. MarkupDtoConverter and FakeMarkupFactory fill it
 * through object initializers and set only some properties. The rest keep their defaults, such as
 * null strings and false flags.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Services
{
  public class MutableMarkup : IMarkup
  {
    public string Id { get; set; }
    public string ProjectId { get; set; }
    public string SheetVersionId { get; set; }
    public string OriginalMarkupId { get; set; }
    public bool IsCurrentSheetVersion { get; set; }
    public string OwnerId { get; set; }
    public bool Private { get; set; }
    public bool Display { get; set; }
    public string StrokeColor { get; set; }
    public string StrokeWidth { get; set; }
    public string StrokeDash { get; set; }
    public int? StrokeOpacity { get; set; }
    public int? StrokeLineCap { get; set; }
    public string FillColor { get; set; }
    public double? FillOpacity { get; set; }
    public string Text { get; set; }
    public string FontColor { get; set; }
    public string FontSize { get; set; }
    public string FontType { get; set; }
    public string FontStyles { get; set; }
    public MarkupType Type { get; set; }
    public MarkupStatus Status { get; set; }
    public DateTimeOffset? Created { get; set; }
    public string CreatedBy { get; set; }
    public DateTimeOffset? Modified { get; set; }
    public string ModifiedBy { get; set; }
    public IBoundingBox BoundingBox { get; set; }
    /// <summary>
    /// CreateMarkup and FakeMarkupFactory assign arrays here, and CreateMarkup leaves this null
    /// when the DTO has no links.
    /// </summary>
    public IReadOnlyList<IMarkupLink> Links { get; set; }
    public string Guid { get; set; }
  }
}
