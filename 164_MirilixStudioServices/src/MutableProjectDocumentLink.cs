/*
 * Settable IProjectDocumentLink carrying the usual link id, type, status and audit fields plus a
 * Path. It repeats these fields instead of deriving from MutableMarkupLink.
 */
using System;

namespace Mirilix.Studio.Services
{
  public class MutableProjectDocumentLink : IProjectDocumentLink
  {
    public string Id { get; set; }
    public MarkupLinkType Type { get; set; }
    public MarkupLinkStatus Status { get; set; }
    public string MarkupId { get; set; }
    public DateTimeOffset? Created { get; set; }
    public string CreatedBy { get; set; }
    public DateTimeOffset? Modified { get; set; }
    public string ModifiedBy { get; set; }
    public string Path { get; set; }
  }
}
