/*
 * Builds the cached DestinationDto for a link from the client destination DTO by copying its type,
 * url, sheet number and path.
 */
using Mirilix.Studio.Services.MarkupCache.CacheObjects;
using ClientDestinationDto = Mirilix.Studio.Services.Markups.DtoModels.DestinationDto;

namespace Mirilix.Studio.Services.MarkupCache.DtoConverters
{
    public class DestinationDtoConverter
    {
        public static DestinationDto ToDestinationDto(ClientDestinationDto clientDestinationDto,
            string markupLinkId)
        {
            // The destination takes the link's Id as its own primary key, which ties the row to
            // exactly one MarkupLinkDto.
            return new DestinationDto
            {
                Id = markupLinkId,
                Type = clientDestinationDto.type,
                Url = clientDestinationDto.url,
                SheetNumber = clientDestinationDto.sheetNumber,
                Path = clientDestinationDto.path,
            };
        }
    }
}
