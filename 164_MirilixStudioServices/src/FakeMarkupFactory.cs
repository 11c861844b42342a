/*
 * Builds in-memory sheet links and markups filled with placeholder values. CreateSheetLink makes
 * an active sheet link stamped with the current UTC time and a fixed creator. CreateLinkMarkup
 * wraps one link in an active markup that copies the link's audit fields and takes its markup type
 * from the link type. Every id is a fresh GUID string.
 */
using System;

namespace Mirilix.Studio.Services
{
  public class FakeMarkupFactory
  {
    public string CreateMarkupId()
    {
      return Guid.NewGuid().ToString();
    }

    public string CreateMarkupLinkId()
    {
      return Guid.NewGuid().ToString();
    }

    public IMarkup CreateLinkMarkup(string projectId, string sheetVersionId,
      IBoundingBox boundingBox, IMarkupLink link)
    {
      var markup = new MutableMarkup()
      {
        Id = CreateMarkupId(),
        Type = GetMarkupType(link.Type),
        Status = MarkupStatus.Active,
        Created = link.Created,
        CreatedBy = link.CreatedBy,
        Modified = link.Modified,
        ModifiedBy = link.ModifiedBy,
        ProjectId = projectId,
        SheetVersionId = sheetVersionId,
        BoundingBox = boundingBox,
        Links = new[] {link},
      };

      return markup;
    }

    public ISheetLink CreateSheetLink(string sheetNumber)
    {
      var link = new MutableSheetLink()
      {
        Id = CreateMarkupLinkId(),
        Type = MarkupLinkType.Sheet,
        Status = MarkupLinkStatus.Active,
        Created = DateTimeOffset.UtcNow,
        CreatedBy = "tester@example.com",
        SheetNumber = sheetNumber,
      };

      return link;
    }

    /// <summary>
    /// Issue maps to IssueLink, while Markup, Sheet and SheetVersion map to SheetLink. Url and any
    /// unlisted value fall back to WebLink. A link from CreateSheetLink has type Sheet and so
    /// yields SheetLink.
    /// </summary>
    private MarkupType GetMarkupType(MarkupLinkType linkType)
    {
      switch (linkType)
      {
        case MarkupLinkType.Issue:
          return MarkupType.IssueLink;
        case MarkupLinkType.Markup:
          return MarkupType.SheetLink;
        case MarkupLinkType.Sheet:
          return MarkupType.SheetLink;
        case MarkupLinkType.SheetVersion:
          return MarkupType.SheetLink;
        case MarkupLinkType.Url:
          return MarkupType.WebLink;
        default:
          return MarkupType.WebLink;
      }
    }
  }
}
