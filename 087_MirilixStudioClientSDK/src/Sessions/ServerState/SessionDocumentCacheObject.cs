using Mirilix.Core.Utilities.DB.Sqlite;
using Mirilix.Studio.API.Model;
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState
{
    /// <summary>
    /// For a Revu session, the server state cache includes a table for all documents.
    /// The documents server state cache can be represented by this object.
    /// </summary>
    public class SessionDocumentCacheObject
    {
        /// <summary>
        /// 
        /// CRC
        /// </summary>
        [DataMember]
        public string CRC { get; set; }

        /// <summary>
        /// 
        /// Created
        /// </summary>
        [DataMember]
        public DateTime Created { get; set; }

        /// <summary>
        /// 
        /// DocumentID
        /// </summary>
        [PrimaryKey]
        public int DocumentID { get; set; }

        /// <summary>
        /// 
        /// Location
        /// </summary>
        [DataMember]
        public string Location { get; set; }

        /// <summary>
        /// 
        /// Name
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// 
        /// RSize
        /// </summary>
        [DataMember]
        public int RSize { get; set; }

        /// <summary>
        /// 
        /// Size
        /// </summary>
        [DataMember]
        public int Size { get; set; }

        /// <summary>
        /// 
        /// Source
        /// </summary>
        [DataMember]
        public string Source { get; set; }

        /// <summary>
        /// 
        /// Uploaded
        /// </summary>
        [DataMember]
        public DateTime Uploaded { get; set; }

        /// <summary>
        /// Stores the guid of the session document
        /// </summary>
        [DataMember]
        public string Guid { get; set; }
        /// <summary>
        /// UploaderID, ProjectItemID and PublicProjectID are plain columns that are copied straight
        /// to and from the dto.
        /// </summary>
        [DataMember]
        public int UploaderID { get; set; }
        [DataMember]
        public int ProjectItemID { get; set; }
        [DataMember]
        public string PublicProjectID { get; set; }

        /// <summary>
        /// Create a document cache object from its associated dto
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public static SessionDocumentCacheObject FromDto( SessionDocumentDto dto )
        {
            // The Guid is written as JSON text, so it is stored with its surrounding quotes, for
            // example "\"3f2504e0-4f89-11d3-9a0c-0305e82c3301\"". It is not stored as a bare GUID
            // string. Any code that queries or writes this column directly has to use the same
            // quoted form.
            return new SessionDocumentCacheObject
            {
                CRC = dto.CRC,
                Size = dto.Size,
                Created = dto.Created,
                DocumentID = dto.DocumentID,
                Guid = JsonConvert.SerializeObject( dto.Guid ),
                Location = dto.Location,
                Name = dto.Name,
                ProjectItemID = dto.ProjectItemID,
                PublicProjectID = dto.PublicProjectID,
                RSize = dto.RSize,
                Source = dto.Source,
                Uploaded = dto.Uploaded,
                UploaderID = dto.UploaderID,
            };
        }

        /// <summary>
        /// Convert this cache object into its associated dto
        /// </summary>
        /// <returns></returns>
        public SessionDocumentDto ToDto()
        {
            // The column is parsed as JSON, so a bare GUID without quotes is not valid JSON and
            // throws. A null column makes DeserializeObject throw because System.Guid is not
            // nullable. Rows should therefore come only from FromDto.
            return new SessionDocumentDto
            {
                CRC = CRC,
                Size = Size,
                Created = Created,
                DocumentID = DocumentID,
                Guid = JsonConvert.DeserializeObject<System.Guid>( Guid ),
                Location = Location,
                Name = Name,
                ProjectItemID = ProjectItemID,
                PublicProjectID = PublicProjectID,
                RSize = RSize,
                Source = Source,
                Uploaded = Uploaded,
                UploaderID = UploaderID,
            };
        }
    }
}
