/*
 * Copies markup records field by field between three shapes: the client's Markup and
 * MarkupResource, the REST DTOs, and the server's ResponseObjects forms. Each conversion builds a
 * fresh object and maps nested resources through the matching resource converter with LINQ Select,
 * so a markup and its resources are converted in one call. The overloads share names (fromDto,
 * fromMarkup, fromMarkupResource) and are chosen by the compile-time parameter type. The to-server
 * direction narrows IDs with checked casts. None of the methods keeps state, so they can be called
 * in any order.
 */
using System.Linq;
using Mirilix.Studio.API.Client.Model.Sessions;

namespace Mirilix.Studio.Client
{
    public class MarkupConvertUtilities
    {
        public static Markup fromDto(MarkupRestDto pMarkup)
        {
            // A null MarkupResources stays null rather than becoming an empty list. Otherwise each
            // resource goes through the MarkupResourceRestDto overload of fromDto, which overload
            // resolution picks from the element type, into a new list, so edits to the result's
            // list leave the DTO's list untouched.
            return new Markup()
            {
                CRC = pMarkup.CRC,
                MarkupID = pMarkup.MarkupID,
                Modified = pMarkup.Modified,
                Size = pMarkup.Size,
                UserID = pMarkup.UserID,
                Blob = pMarkup.Blob,
                IconType = pMarkup.IconType,
                MarkupResources = (pMarkup.MarkupResources == null)?null:pMarkup.MarkupResources.Select(fromDto).ToList(),
                PageNumber = pMarkup.PageNumber,
                Popup = pMarkup.Popup,
                ResourceCount = pMarkup.ResourceCount,
                ResourceSize = pMarkup.ResourceSize,
                SortKey = pMarkup.SortKey,
                Type = pMarkup.Type
            };
        }

        public static MarkupResource fromDto(MarkupResourceRestDto pMarkupResource)
        {
            // Only the eight fields listed are carried over; any other property of the DTO is not
            // copied to the new MarkupResource.
            return new MarkupResource()
            {
                CRC = pMarkupResource.CRC,
                MarkupID = pMarkupResource.MarkupID,
                Modified = pMarkupResource.Modified,
                Size = pMarkupResource.Size,
                UserID = pMarkupResource.UserID,
                DocumentID = pMarkupResource.DocumentID,
                MarkupResourceID = pMarkupResource.MarkupResourceID,
                Name = pMarkupResource.Name
            };
        }

        public static MarkupRestDto fromMarkup(Markup markup)
        {
            // Reverse of fromDto(MarkupRestDto): the same fourteen fields are copied back, and
            // nested resources go through fromMarkupResource(MarkupResource).
            return new MarkupRestDto()
            {
                CRC = markup.CRC,
                Blob = markup.Blob,
                IconType = markup.IconType,
                MarkupID = markup.MarkupID,
                MarkupResources = (markup.MarkupResources == null) ? null : markup.MarkupResources.Select(fromMarkupResource).ToList(),
                Modified = markup.Modified,
                PageNumber = markup.PageNumber,
                Popup = markup.Popup,
                ResourceCount = markup.ResourceCount,
                ResourceSize = markup.ResourceSize,
                Size = markup.Size,
                SortKey = markup.SortKey,
                Type = markup.Type,
                UserID = markup.UserID
            };
        }

        public static MarkupResourceRestDto fromMarkupResource(MarkupResource resource)
        {
            return new MarkupResourceRestDto()
            {
                CRC = resource.CRC,
                DocumentID = resource.DocumentID,
                MarkupID = resource.MarkupID,
                Modified = resource.Modified,
                Size = resource.Size,
                UserID = resource.UserID,
                MarkupResourceID = resource.MarkupResourceID,
                Name = resource.Name
            };
        }

        /// <summary>
        /// A markup as the REST upload sent it (its id the server's) in the server's form that the session cache
        /// and the session's markups keep.
        /// </summary>
        public static Mirilix.Studio.Data.ResponseObjects.Markup toServerMarkup(MarkupRestDto pMarkup)
        {
            // When an ID in the DTO does not fit in an int, the checked cast throws
            // OverflowException rather than truncating; for example, 3000000000 would wrap to
            // -1294967296 unchecked.
            return new Mirilix.Studio.Data.ResponseObjects.Markup()
            {
                CRC = pMarkup.CRC,
                MarkupID = checked((int)pMarkup.MarkupID),
                Modified = pMarkup.Modified,
                Size = pMarkup.Size,
                UserID = pMarkup.UserID,
                Blob = pMarkup.Blob,
                IconType = pMarkup.IconType,
                MarkupResources = (pMarkup.MarkupResources == null) ? null : pMarkup.MarkupResources.Select(toServerMarkupResource).ToList(),
                PageNumber = pMarkup.PageNumber,
                Popup = pMarkup.Popup,
                ResourceCount = pMarkup.ResourceCount,
                ResourceSize = pMarkup.ResourceSize,
                SortKey = pMarkup.SortKey,
                Type = pMarkup.Type
            };
        }

        public static Mirilix.Studio.Data.ResponseObjects.MarkupResource toServerMarkupResource(MarkupResourceRestDto pMarkupResource)
        {
            // MarkupID and MarkupResourceID are narrowed with the same checked cast, while
            // DocumentID is assigned without a cast.
            return new Mirilix.Studio.Data.ResponseObjects.MarkupResource()
            {
                CRC = pMarkupResource.CRC,
                MarkupID = checked((int)pMarkupResource.MarkupID),
                Modified = pMarkupResource.Modified,
                Size = pMarkupResource.Size,
                UserID = pMarkupResource.UserID,
                DocumentID = pMarkupResource.DocumentID,
                MarkupResourceID = checked((int)pMarkupResource.MarkupResourceID),
                Name = pMarkupResource.Name
            };
        }

        /// <summary>
        /// The server's form of a markup (as the session cache and the uploader keep it) as the REST upload takes it.
        /// </summary>
        public static MarkupRestDto fromMarkup(Mirilix.Studio.Data.ResponseObjects.Markup markup)
        {
            // Reverse of toServerMarkup; the int IDs are assigned without a cast, so this
            // direction cannot throw on range.
            return new MarkupRestDto()
            {
                CRC = markup.CRC,
                Blob = markup.Blob,
                IconType = markup.IconType,
                MarkupID = markup.MarkupID,
                MarkupResources = (markup.MarkupResources == null) ? null : markup.MarkupResources.Select(fromMarkupResource).ToList(),
                Modified = markup.Modified,
                PageNumber = markup.PageNumber,
                Popup = markup.Popup,
                ResourceCount = markup.ResourceCount,
                ResourceSize = markup.ResourceSize,
                Size = markup.Size,
                SortKey = markup.SortKey,
                Type = markup.Type,
                UserID = markup.UserID
            };
        }

        public static MarkupResourceRestDto fromMarkupResource(Mirilix.Studio.Data.ResponseObjects.MarkupResource resource)
        {
            // Copies the same eight fields that toServerMarkupResource reads, with no ID
            // narrowing.
            return new MarkupResourceRestDto()
            {
                CRC = resource.CRC,
                DocumentID = resource.DocumentID,
                MarkupID = resource.MarkupID,
                Modified = resource.Modified,
                Size = resource.Size,
                UserID = resource.UserID,
                MarkupResourceID = resource.MarkupResourceID,
                Name = resource.Name
            };
        }
    }
}
