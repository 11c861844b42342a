using Mirilix.Core.Utilities.DB.Sqlite;
using Mirilix.Studio.API.Client.Model.SessionMarkupResources;
using Mirilix.Studio.API.Client.Model.SessionMarkups;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState
{
    /// <summary>
    /// For Markups cache, session's server cache file contains markups.
    /// The entire markup including 'Resources' can be represented by this object
    /// </summary>
    public class MarkupCacheObject
    {
        /// <summary>
        /// 
        /// Blob
        /// </summary>
        [DataMember]
        public string Blob { get; set; }

        /// <summary>
        /// 
        /// CRC
        /// </summary>
        [DataMember]
        public string CRC { get; set; }

        /// <summary>
        /// 
        /// MarkupID
        /// </summary>
        [PrimaryKey]
        public long MarkupID { get; set; }

        /// <summary>
        /// 
        /// MarkupResources
        /// </summary>
        [DataMember]
        public string MarkupResources { get; set; }

        /// <summary>
        /// 
        /// Modified
        /// </summary>
        [DataMember]
        public DateTime Modified { get; set; }

        /// <summary>
        /// 
        /// PageNumber
        /// </summary>
        [DataMember]
        public int PageNumber { get; set; }

        /// <summary>
        /// 
        /// Popup
        /// </summary>
        [DataMember]
        public string Popup { get; set; }

        /// <summary>
        /// 
        /// ResourceCount
        /// </summary>
        [DataMember]
        public int ResourceCount { get; set; }

        /// <summary>
        /// 
        /// ResourceSize
        /// </summary>
        [DataMember]
        public int ResourceSize { get; set; }

        /// <summary>
        /// 
        /// Size
        /// </summary>
        [DataMember]
        public int Size { get; set; }

        /// <summary>
        /// 
        /// SortKey
        /// </summary>
        [DataMember]
        public double SortKey { get; set; }

        /// <summary>
        /// 
        /// Type
        /// </summary>
        [DataMember]
        public string Type { get; set; }

        /// <summary>
        /// 
        /// UserID
        /// </summary>
        [DataMember]
        public int UserID { get; set; }

        /// <summary>
        /// Owner within Studio Sessions will be set to the person running Revu.
        /// OriginalOwnerID will be set to the person that created the markup originally.
        /// </summary>
        [DataMember]
        public int? OriginalOwnerID { get; set; }

        /// <summary>
        /// Create a markup cache object from its dto.
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public static MarkupCacheObject FromDto( SessionMarkupDto dto )
        {
            // MarkupResources is a nested list, so it is stored as a single JSON text column. A
            // null list serializes to the text "null" rather than to a null column, and an empty
            // list serializes to "[]". This method reads dto without a null check, so dto must not
            // be null.
            return new MarkupCacheObject
            {
                MarkupID = dto.MarkupID,
                Blob = dto.Blob,
                CRC = dto.CRC,
                MarkupResources = JsonConvert.SerializeObject( dto.MarkupResources ),
                Modified = dto.Modified,
                PageNumber = dto.PageNumber,
                Popup = dto.Popup,
                ResourceCount = dto.ResourceCount,
                UserID = dto.UserID,
                ResourceSize = dto.ResourceSize,
                Size = dto.Size,
                SortKey = dto.SortKey,
                Type = dto.Type,
                OriginalOwnerID = dto.OriginalOwnerID,
            };
        }

        /// <summary>
        /// Convert this cache object into markup dto
        /// </summary>
        /// <returns></returns>
        public SessionMarkupDto ToDto()
        {
            // This is the inverse of FromDto. The stored text "null" comes back as a null list and
            // "[]" as an empty list. Text that is not a JSON array of resource objects makes
            // DeserializeObject throw, so the column must only ever be written through FromDto.
            // Every other field is copied as it stands.
            return new SessionMarkupDto
            {
                MarkupID = MarkupID,
                Blob = Blob,
                CRC = CRC,
                MarkupResources = JsonConvert.DeserializeObject<List<SessionMarkupResourceDto>>( MarkupResources ),
                Modified = Modified,
                PageNumber = PageNumber,
                Popup = Popup,
                ResourceCount = ResourceCount,
                UserID = UserID,
                ResourceSize = ResourceSize,
                Size = Size,
                SortKey = SortKey,
                Type = Type,
                OriginalOwnerID = OriginalOwnerID,
            };
        }
    }
}
