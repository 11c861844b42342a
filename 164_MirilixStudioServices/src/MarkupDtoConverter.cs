/*
 * Turns markup and link DTOs into the mutable model types. CreateMarkup copies scalar fields
 * directly and parses enum and date strings through the small Create* helpers. It converts the
 * four-number bBox into a box and converts each link through CreateMarkupLink. Bad input surfaces
 * as exceptions from Enum.Parse, DateTimeOffset.Parse or the box checks, not as null results.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Mirilix.Studio.Services.Markups.DtoModels;
using Mirilix.Studio.Services.Markups;

namespace Mirilix.Studio.Services
{
  public class MarkupDtoConverter
  {
    public IMarkup CreateMarkup(MarkupDto dto)
    {
      // Whether a bounding box is built depends on dto.bBox; a null bBox leaves BoundingBox null.
      var markup = new MutableMarkup
      {
        Id = dto.id,
        ProjectId = dto.projectId,
        SheetVersionId = dto.sheetVersionId,
        Type = CreateMarkupType(dto.type),
        Status = CreateMarkupStatus(dto.status),
        Created = dto.created == null ? null : (DateTimeOffset?)CreateDateTimeOffset(dto.created),
        CreatedBy = dto.createdBy,
        Modified = dto.modified == null ? null : (DateTimeOffset?)CreateDateTimeOffset(dto.modified),
        ModifiedBy = dto.modifiedBy,
        BoundingBox = dto.bBox != null ? CreateBoundingBox(dto.bBox) : null,
        Links = dto.links?.Select(l => CreateMarkupLink(l)).ToArray(),
        FillColor = dto.fillColor,
      };

      return markup;
    }

    public MarkupType CreateMarkupType(string value)
    {
      // Case is ignored, so "sheetlink" parses like "SheetLink". A numeric string is also
      // accepted, and a null or unknown name throws, which fails the whole markup.
      var ordinal = Enum.Parse(typeof(MarkupType), value, ignoreCase:true);
      return (MarkupType)ordinal; 
    }

    public MarkupStatus CreateMarkupStatus(string value)
    {
      return (MarkupStatus) Enum.Parse(typeof(MarkupStatus), value, ignoreCase: true);
    }

    public MarkupLinkType CreateMarkupLinkType(string value)
    {
      return (MarkupLinkType) Enum.Parse(typeof(MarkupLinkType), value, ignoreCase: true);
    }

    public MarkupLinkStatus CreateMarkupLinkStatus(string value)
    {
      return (MarkupLinkStatus) Enum.Parse(typeof(MarkupLinkStatus), value, ignoreCase: true);
    }

    /// <summary>
    /// DateTimeOffset.Parse uses the current culture, and it assumes the local offset for a string
    /// that has none.
    /// </summary>
    public DateTimeOffset CreateDateTimeOffset(string value)
    {
      return DateTimeOffset.Parse(value);
    }

    /// <summary>
    /// Reads the list as [x1, y1, x2, y2] corners and returns the first corner plus a size. For
    /// example, [10, 20, 110, 40] gives X 10, Y 20, Width 100 and Height 20. Equal corners give a
    /// zero-size box, and reversed corners throw.
    /// </summary>
    public IBoundingBox CreateBoundingBox(IList<double> values)
    {
      if (values.Count != 4)
      {
        throw new ArgumentException("values must contain 4 values");
      }

      var x1 = values[0];
      var y1 = values[1];
      var x2 = values[2];
      var y2 = values[3];
      if (x1 > x2)
      {
        throw new ArgumentOutOfRangeException("x1 cannot be greater than x2");
      }
      if (y1 > y2)
      {
        throw new ArgumentOutOfRangeException("y1 cannot be greater than y2");
      }

      return new MutableBoundingBox
      {
        X = x1,
        Y = y1,
        Width = x2 - x1,
        Height = y2 - y1
      };
    }

    /// <summary>
    /// The concrete class is chosen from destinationType before the shared fields are set. Only
    /// Sheet is supported, so any other type throws and, through CreateMarkup, fails the whole
    /// markup.
    /// </summary>
    public IMarkupLink CreateMarkupLink(MarkupLinkDto dto)
    {
      var type = CreateMarkupLinkType(dto.destinationType);
      var link = CreateMarkupLink(type, dto);
      link.Id = dto.id;
      link.MarkupId = dto.markupId;
      // Type must be set here because CreateSheetLink fills only SheetNumber.
      link.Type = type;
      link.Status = CreateMarkupLinkStatus(dto.status);
      link.Created = dto.created == null ? null : (DateTimeOffset?)CreateDateTimeOffset(dto.created);
      link.CreatedBy = dto.createdBy;
      link.Modified = dto.modified == null ? null : (DateTimeOffset?)CreateDateTimeOffset(dto.modified);
      link.ModifiedBy = dto.modifiedBy;

      return link;
    }

    private MutableMarkupLink CreateMarkupLink(MarkupLinkType type, MarkupLinkDto dto)
    {
      if (type == MarkupLinkType.Sheet)
      {
        return CreateSheetLink(dto);
      }
      
      throw new NotSupportedException(type.ToString());
    }

    private MutableSheetLink CreateSheetLink(MarkupLinkDto dto)
    {
      // A missing destination leaves SheetNumber null instead of throwing.
      return new MutableSheetLink
      {
        SheetNumber = dto.destination?.sheetNumber
      };
    }
  }
}
