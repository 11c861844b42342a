using Mirilix.Core.Utilities.DB.Sqlite;
using Mirilix.Studio.API.Client.Model.SessionSequences;
using System.Runtime.Serialization;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState
{
    /// <summary>
    /// For a Revu session, the server state cache includes page sequences.
    /// The page sequences can be represented by this object.
    /// </summary>
    public class SessionSequenceCacheObject
    {
        /// <summary>
        /// 
        /// SequenceID
        /// </summary>
        [PrimaryKey]
        public int SequenceID { get; set; }

        /// <summary>
        /// 
        /// Data
        /// </summary>
        [DataMember]
        public string Data { get; set; }

        /// <summary>
        /// 
        /// UserID
        /// </summary>
        [DataMember]
        public int UserID { get; set; }

        /// <summary>
        /// Create sequence cache object from a server's dto
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public static SessionSequenceCacheObject FromDto( SequenceDto dto )
        {
            // The sequence has no nested lists, so Data is stored as the same text the server
            // sent, with no JSON conversion. SequenceID is the primary key, so saving a second dto
            // with the same ID targets the same row.
            return new SessionSequenceCacheObject
            {
                Data = dto.Data,
                UserID = dto.UserID,
                SequenceID = dto.SequenceID,
            };
        }

        /// <summary>
        /// Create a sequence dto from this cache object.
        /// </summary>
        /// <returns></returns>
        public SequenceDto GetDto()
        {
            // This is the inverse of FromDto, and unlike the other cache objects it is named
            // GetDto. All three fields are copied back unchanged.
            return new SequenceDto
            {
                Data = Data,
                UserID = UserID,
                SequenceID = SequenceID,
            };
        }
    }
}
