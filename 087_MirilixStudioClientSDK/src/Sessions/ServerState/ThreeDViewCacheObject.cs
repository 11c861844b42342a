using Mirilix.Core.Utilities.DB.Sqlite;
using Mirilix.Studio.API.Model;
using System.Runtime.Serialization;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState
{
    /// <summary>
    /// For a Revu session, the server state cache includes 3d views for documents.
    /// The 3d view server state cache can be represented by this object.
    /// </summary>
    public class ThreeDViewCacheObject
    {
        /// <summary>
        /// 
        /// AnnotationXRef
        /// </summary>
        [DataMember]
        public int AnnotationXRef { get; set; }

        /// <summary>
        /// 
        /// DocumentID
        /// </summary>
        [DataMember]
        public int DocumentID { get; set; }

        /// <summary>
        /// 
        /// ID
        /// </summary>
        [PrimaryKey]
        public int ID { get; set; }

        /// <summary>
        /// 
        /// Name
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// 
        /// PageIndex
        /// </summary>
        [DataMember]
        public int PageIndex { get; set; }

        /// <summary>
        /// 
        /// Size
        /// </summary>
        [DataMember]
        public int Size { get; set; }

        /// <summary>
        /// Create a threeD view cache object from a threeD view dto
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public static ThreeDViewCacheObject FromDto( ThreeDViewDto dto )
        {
            // Every field is a scalar, so the conversion is a direct copy. ID is the primary key.
            // DocumentID is stored only as a plain column, so nothing here ties it to a row in the
            // document cache. This method dereferences dto without a check, so dto must not be
            // null.
            return new ThreeDViewCacheObject
            {
                Size = dto.Size,
                DocumentID = dto.DocumentID,
                Name = dto.Name,
                ID = dto.ID,
                AnnotationXRef = dto.AnnotationXRef,
                PageIndex = dto.PageIndex,
            };
        }

        /// <summary>
        /// Create a threeD view dto from this threeD view cache object
        /// </summary>
        /// <returns></returns>
        public ThreeDViewDto ToDto()
        {
            // This is the inverse of FromDto and copies the same six fields. Any new property
            // added to the dto needs both a column here and an entry in both methods, or it is
            // lost on a round trip through the cache.
            return new ThreeDViewDto
            {
                Size = Size,
                DocumentID = DocumentID,
                Name = Name,
                ID = ID,
                AnnotationXRef = AnnotationXRef,
                PageIndex = PageIndex,
            };
        }
    }
}
