/*
 * Abstract settable base for markup links, holding the id, owning markup id, type, status and
 * audit fields. Subclasses add the destination.
 */
using System;

namespace Mirilix.Studio.Services
{
  public abstract class MutableMarkupLink : IMarkupLink
  {
    public string Id { get; set; }
    public string MarkupId { get; set; }
    public MarkupLinkType Type { get; set; }
    public MarkupLinkStatus Status { get; set; }
    public DateTimeOffset? Created { get; set; }
    public string CreatedBy { get; set; }
    public DateTimeOffset? Modified { get; set; }
    public string ModifiedBy { get; set; }
  }
}
