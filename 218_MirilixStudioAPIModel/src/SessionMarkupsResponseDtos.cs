/*
 * Markups as read back with their resources and content, the fields sent to update one, and the
 * update reply.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.API.Model
{
    public class SessionMarkupDto
    {
        public string Blob { get; set; }
        public string CRC { get; set; }
        public int MarkupID { get; set; }

        public List<SessionMarkupResourceDto> MarkupResources { get; set; }

        /// <summary>
        /// Modified is a DateTime here, while SessionMarkupResourceDto.Modified is a long.
        /// </summary>
        public DateTime Modified { get; set; }
        public int PageNumber { get; set; }
        public string Popup { get; set; }
        public int ResourceCount { get; set; }
        public int ResourceSize { get; set; }
        public int Size { get; set; }
        public double SortKey { get; set; }
        public string Type { get; set; }
        public int UserID { get; set; }
    }

    public class SessionMarkupUpdateDto
    {
        public string Popup { get; set; }
        /// <summary>
        /// AfterMarkupID and SortKey are nullable, so either can be left out of an update.
        /// </summary>
        public int? AfterMarkupID { get; set; }
        public int PageNumber { get; set; }
        public int Size { get; set; }
        public string CRC { get; set; }
        public string Type { get; set; }
        public double? SortKey { get; set; }
        public string IconType { get; set; }
        public int MarkupID { get; set; }
        public int ResourceCount { get; set; }
    }


    public class SessionMarkupUpdateResponseDto
    {
        /// <summary>
        /// SortKey is text here though it is a double everywhere else, so convert it before any
        /// numeric use.
        /// </summary>
        public string SortKey { get; set; }
    }
}
