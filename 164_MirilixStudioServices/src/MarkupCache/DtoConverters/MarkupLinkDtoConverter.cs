/*
 * Converts markup links between the client DTO, the cached MarkupLinkDto and the typed IMarkupLink
 * models. ToMarkupLinkDto turns the optional timestamps into UTC ticks, normalises the status
 * through its enum and nests a DestinationDto built from the client destination. ToMarkupLink
 * reads the destination type string to pick one concrete link class and copies into it the one
 * destination field that class takes. Destination is not persisted with the link row, so callers
 * must attach it before calling ToMarkupLink, which dereferences it for every link class it
 * builds.
 */
using System;
using Mirilix.Studio.Services.MarkupCache.CacheObjects;
using Mirilix.Studio.Services.MarkupCache.StringConverters;
using static Mirilix.Studio.Services.MarkupCache.StringConverters.DateTimeOffsetStringConverter;
using ClientMarkupLinkDto = Mirilix.Studio.Services.Markups.DtoModels.MarkupLinkDto;

namespace Mirilix.Studio.Services.MarkupCache.DtoConverters
{
    public static class MarkupLinkDtoConverter
    {
        /// <summary>
        /// Both timestamps are rebuilt once before the switch, and every link class gets the same
        /// common fields: Id, type, status, markup Id and the created and modified pairs.
        /// </summary>
        public static IMarkupLink ToMarkupLink(MarkupLinkDto markupLinkDto)
        {
            // The switch dispatches on this parsed value, so the strings that are accepted depend
            // on MarkupLinkTypeStringConverter.
            var markupLinkType = MarkupLinkTypeStringConverter.FromString(markupLinkDto.DestinationType);

            // Null ticks stay null. Otherwise the ticks become a UTC DateTime, which converts
            // implicitly to a DateTimeOffset with a zero offset. The cast on null gives both
            // branches of the conditional the type DateTimeOffset?.
            var createdTimestamp = markupLinkDto.CreatedUtcTicks == null
                ? (DateTimeOffset?)null
                : new DateTime(markupLinkDto.CreatedUtcTicks.Value, DateTimeKind.Utc);

            var modifiedTimestamp = markupLinkDto.ModifiedUtcTicks == null
                ? (DateTimeOffset?)null
                : new DateTime(markupLinkDto.ModifiedUtcTicks.Value, DateTimeKind.Utc);

            // Each case builds its own link class and copies one field from Destination; a null
            // Destination throws NullReferenceException in any of them.
            switch (markupLinkType)
            {
                case MarkupLinkType.Url:
                    return new WebLink
                    {
                        Id = markupLinkDto.Id,
                        Type = MarkupLinkTypeStringConverter.FromString(markupLinkDto.DestinationType),
                        Status = markupLinkDto.Status,
                        MarkupId = markupLinkDto.MarkupId,
                        Created = createdTimestamp,
                        CreatedBy = markupLinkDto.CreatedBy,
                        Modified = modifiedTimestamp,
                        ModifiedBy = markupLinkDto.ModifiedBy,
                        Url = markupLinkDto.Destination.Url,
                    };
                case MarkupLinkType.Sheet:
                    return new SheetLink
                    {
                        Id = markupLinkDto.Id,
                        Type = MarkupLinkTypeStringConverter.FromString(markupLinkDto.DestinationType),
                        Status = markupLinkDto.Status,
                        MarkupId = markupLinkDto.MarkupId,
                        Created = createdTimestamp,
                        CreatedBy = markupLinkDto.CreatedBy,
                        Modified = modifiedTimestamp,
                        ModifiedBy = markupLinkDto.ModifiedBy,
                        SheetNumber = markupLinkDto.Destination.SheetNumber,
                    };
                case MarkupLinkType.SheetVersion:
                    return new SheetVersionLink
                    {
                        Id = markupLinkDto.Id,
                        Type = MarkupLinkTypeStringConverter.FromString(markupLinkDto.DestinationType),
                        Status = markupLinkDto.Status,
                        MarkupId = markupLinkDto.MarkupId,
                        Created = createdTimestamp,
                        CreatedBy = markupLinkDto.CreatedBy,
                        Modified = modifiedTimestamp,
                        ModifiedBy = markupLinkDto.ModifiedBy,
                        SheetVersionId = markupLinkDto.Destination.SheetNumber,
                    };
                case MarkupLinkType.Issue:
                    return new IssueLink
                    {
                        Id = markupLinkDto.Id,
                        Type = MarkupLinkTypeStringConverter.FromString(markupLinkDto.DestinationType),
                        Status = markupLinkDto.Status,
                        MarkupId = markupLinkDto.MarkupId,
                        Created = createdTimestamp,
                        CreatedBy = markupLinkDto.CreatedBy,
                        Modified = modifiedTimestamp,
                        ModifiedBy = markupLinkDto.ModifiedBy,
                        IssueId = markupLinkDto.Destination.SheetNumber,
                    };
                case MarkupLinkType.Markup:
                    throw new NotImplementedException();
                case MarkupLinkType.ProjectDocument:
                    return new ProjectDocumentLink
                    {
                        Id = markupLinkDto.Id,
                        Type = MarkupLinkTypeStringConverter.FromString(markupLinkDto.DestinationType),
                        Status = markupLinkDto.Status,
                        MarkupId = markupLinkDto.MarkupId,
                        Created = createdTimestamp,
                        CreatedBy = markupLinkDto.CreatedBy,
                        Modified = modifiedTimestamp,
                        ModifiedBy = markupLinkDto.ModifiedBy,
                        Path = markupLinkDto.Destination.Path,
                    };
                // An enum value with no case here ends in ArgumentOutOfRangeException, and the
                // message names the value.
                default:
                    throw new ArgumentOutOfRangeException($"Cannot convert from markupLinkType '{markupLinkType.ToString()}' to an IMarkupLink");
            }
        }

        /// <summary>
        /// Prepares a link for the cache from the client DTO. The nested Destination is marked
        /// Ignore on MarkupLinkDto, so it is not written with this row.
        /// </summary>
        public static MarkupLinkDto ToMarkupLinkDto(ClientMarkupLinkDto clientMarkupLinkDto)
        {
            // A null result from FromString keeps the ticks null instead of storing 0, which
            // differs from MarkupDtoConverter.ToMarkupDto; otherwise the UTC ticks of the parsed
            // offset are kept.
            var created = FromString(clientMarkupLinkDto.created);
            long? createdUtcTicks =
                created == null ? (long?)null : created.GetValueOrDefault().UtcTicks;

            var modified = FromString(clientMarkupLinkDto.modified);
            long? modifiedUtcTicks =
                modified == null ? (long?)null : modified.GetValueOrDefault().UtcTicks;

            // Status goes through MarkupLinkStatusStringConverter.FromString, and the Status
            // setter writes it back with ToString, so the stored string is the converter's form of
            // the client value. A null destination on the client DTO throws NullReferenceException
            // here.
            return new MarkupLinkDto
            {
                // Root level markup obj properties
                Id = clientMarkupLinkDto.id,
                MarkupId = clientMarkupLinkDto.markupId,
                CreatedUtcTicks = createdUtcTicks,
                CreatedBy = clientMarkupLinkDto.createdBy,
                ModifiedUtcTicks = modifiedUtcTicks,
                ModifiedBy = clientMarkupLinkDto.modifiedBy,
                Status = MarkupLinkStatusStringConverter.FromString(clientMarkupLinkDto.status),

                DestinationType = clientMarkupLinkDto.destinationType,

                // Destination obj props
                Destination = new DestinationDto
                {
                    Url = clientMarkupLinkDto.destination.url,
                    SheetNumber = clientMarkupLinkDto.destination.sheetNumber,
                    Path = clientMarkupLinkDto.destination.path,
                },
            };
        }
    }
}
