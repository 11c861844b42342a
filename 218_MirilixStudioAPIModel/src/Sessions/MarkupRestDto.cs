/*
 * A markup and its attached resources as exchanged with the REST API; the markup is a struct, so
 * each assignment copies it.
 */
using Mirilix.Studio.API.Model.Sessions;
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.API.Model.Sessions
{
    public class MarkupResourceRestDto
    {
        public Int32 MarkupResourceID { get; set; }
        public Int32 Size { get; set; }
        public String CRC { get; set; }
        public String Name { get; set; }
        /// <summary>
        /// Modified is an Int64 here but a DateTime in MarkupRestDto.
        /// </summary>
        public Int64 Modified { get; set; }
        public Int32 MarkupID { get; set; }
        public Int32 DocumentID { get; set; }
        public Int32 UserID { get; set; }
    }
    
    /// <summary>
    /// default(MarkupRestDto) has null strings and list and DateTime.MinValue; copies still share
    /// one MarkupResources list, since List is a reference type.
    /// </summary>
    public struct MarkupRestDto
    {
        public Int32 MarkupID { get; set; }
        public Int32 Size { get; set; }
        public String CRC { get; set; }
        public DateTime Modified { get; set; }
        public Int32 UserID { get; set; }
        public Int32 PageNumber { get; set; }
        public String Type { get; set; }
        public Int32 ResourceCount { get; set; }
        public Int32 ResourceSize { get; set; }
        public Double SortKey { get; set; }
        public String Popup { get; set; }
        public List<MarkupResourceRestDto> MarkupResources { get; set; }
        public String Blob { get; set; }
        public String IconType { get; set; }
    }
}
