/*
 * Converts markups between the client DTO, the flat SQLite cache row and the MutableMarkup model.
 * ToMarkupDto stores the client strings almost unchanged: it parses only the timestamps and
 * serialises the bounding box to JSON. ToMarkup later parses type and status into enums, rebuilds
 * UTC DateTimes from ticks, derives a Guid from the Id and unpacks the box. An invalid type or
 * status string is therefore accepted when it is cached and only fails, with
 * ArgumentOutOfRangeException, when the row is read back.
 */
using System;
using Mirilix.Core.Utilities.Cryptography;
using Mirilix.Studio.Services.MarkupCache.CacheObjects;
using Mirilix.Studio.Services.MarkupCache.StringConverters;
using Newtonsoft.Json;
using static Mirilix.Studio.Services.MarkupCache.StringConverters.DateTimeOffsetStringConverter;
using static System.Text.Encoding;
using ClientMarkupDto = Mirilix.Studio.Services.Markups.DtoModels.MarkupDto;

namespace Mirilix.Studio.Services.MarkupCache.DtoConverters
{
    public static class MarkupDtoConverter
    {
        /// <summary>
        /// Copies the scalar fields one by one, then adds the two derived values, the Guid and the
        /// bounding box.
        /// </summary>
        public static MutableMarkup ToMarkup(MarkupDto markupDto)
        {
            var markup = new MutableMarkup
            {
                Id = markupDto.Id,
                Type = MarkupTypeStringConverter.FromString(markupDto.Type),
                Status = MarkupStatusStringConverter.FromString(markupDto.Status),
                Created = new DateTime(markupDto.CreatedUtcTicks, DateTimeKind.Utc),
                CreatedBy = markupDto.CreatedBy,
                Modified = new DateTime(markupDto.ModifiedUtcTicks, DateTimeKind.Utc),
                ModifiedBy = markupDto.ModifiedBy,
                ProjectId = markupDto.ProjectId,
                SheetVersionId = markupDto.SheetVersionId,
                OriginalMarkupId = markupDto.OriginalMarkupId,
                IsCurrentSheetVersion = markupDto.IsCurrentSheetVersion,
                OwnerId = markupDto.OwnerId,
                Private = markupDto.Private,
                Display = markupDto.Display,
                StrokeColor = markupDto.StrokeColor,
                StrokeWidth = markupDto.StrokeWidth,
                StrokeDash = markupDto.StrokeDash,
                StrokeOpacity = markupDto.StrokeOpacity,
                StrokeLineCap = markupDto.StrokeLineCap,
                FillColor = markupDto.FillColor,
                FillOpacity = markupDto.FillOpacity,
                Text = markupDto.Text,
                FontColor = markupDto.FontColor,
                FontSize = markupDto.FontSize,
                FontType = markupDto.FontType,
                FontStyles = markupDto.FontStyles,
            };

            // The Guid is computed from the Id rather than stored: BBMD5.ComputeHash runs over the
            // Id's UTF-8 bytes, and new Guid(byte[]) needs exactly 16 bytes and throws
            // ArgumentException otherwise. A null Id throws in UTF8.GetBytes before any hashing.
            var hashValue = Mirilix.Utilities.Cryptography.BBMD5.ComputeHash(UTF8.GetBytes(markup.Id));
            markup.Guid = new Guid(hashValue).ToString("D");

            // The box is stored as [x1, y1, x2, y2] and converted to an origin plus a size, so
            // [10, 20, 110, 70] gives X 10, Y 20, Width 100, Height 50. A null column makes
            // DeserializeObject throw. The JSON text null gives a null list and then a
            // NullReferenceException. Fewer than four numbers throw ArgumentOutOfRangeException.
            var bbox = JsonConvert.DeserializeObject<System.Collections.Generic.List<double>>(markupDto.BoundingBox);
            markup.BoundingBox = new MutableBoundingBox
            {
                X = bbox[0],
                Y = bbox[1],
                Width = bbox[2] - bbox[0],
                Height = bbox[3] - bbox[1],
            };
            return markup;
        }

        /// <summary>
        /// Type, status and the other strings are copied without checks. When a created or modified
        /// string gives no value, GetValueOrDefault yields default(DateTimeOffset), so 0 ticks are
        /// stored. A missing checkpoint stays null.
        /// </summary>
        public static MarkupDto ToMarkupDto(ClientMarkupDto clientMarkupDto)
        {
            return new MarkupDto
            {
                Id = clientMarkupDto.id,
                Type = clientMarkupDto.type,
                Status = clientMarkupDto.status,
                CreatedUtcTicks = FromString(clientMarkupDto.created).GetValueOrDefault().UtcTicks,
                CreatedBy = clientMarkupDto.createdBy,
                ModifiedUtcTicks = FromString(clientMarkupDto.modified).GetValueOrDefault().UtcTicks,
                ModifiedBy = clientMarkupDto.modifiedBy,
                ProjectId = clientMarkupDto.projectId,
                SheetVersionId = clientMarkupDto.sheetVersionId,
                OriginalMarkupId = clientMarkupDto.originalMarkupId,
                IsCurrentSheetVersion = clientMarkupDto.isCurrentSheetVersion,
                OwnerId = clientMarkupDto.ownerId,
                Private = clientMarkupDto.@private,
                Display = clientMarkupDto.display,
                StrokeColor = clientMarkupDto.strokeColor,
                StrokeWidth = clientMarkupDto.strokeWidth,
                StrokeDash = clientMarkupDto.strokeDash,
                StrokeOpacity = clientMarkupDto.strokeOpacity,
                StrokeLineCap = clientMarkupDto.strokeLineCap,
                FillColor = clientMarkupDto.fillColor,
                FillOpacity = clientMarkupDto.fillOpacity,
                Text = clientMarkupDto.text,
                FontColor = clientMarkupDto.fontColor,
                FontSize = clientMarkupDto.fontSize,
                FontType = clientMarkupDto.fontType,
                FontStyles = clientMarkupDto.fontStyles,
                BoundingBox = JsonConvert.SerializeObject(clientMarkupDto.bBox),
                CheckpointUtcTicks = clientMarkupDto.checkpoint?.Ticks,
            };
        }
    }
}
