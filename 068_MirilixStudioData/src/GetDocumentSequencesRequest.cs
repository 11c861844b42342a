using Newtonsoft.Json;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Request body for sequence lookups; JSON keys are camelCase, as set by JsonProperty, so
    /// renaming a property keeps the wire format.
    /// </summary>
    public class GetDocumentSequencesRequest
    {
        #region Properties

        /// <summary>
        /// User token.
        /// </summary>
        [JsonProperty("userToken")]
        public string UserToken { get; set; }

        /// <summary>
        /// DocumentID to get latest sequence list for
        /// </summary>
        [JsonProperty("documentID")]
        public int DocumentID { get; set; }

        #endregion
    }
}
