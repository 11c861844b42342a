using Newtonsoft.Json;

namespace Mirilix.Studio.Services.FilingCabinet.DtoModels
{
    /// <summary>
    /// Immutable by design. Json.NET reads the getter-only properties through the constructor,
    /// matching the JSON names set on its parameters.
    /// </summary>
    public class DocumentsToDrawingsDto
    {
        public DocumentsToDrawingsDto([JsonProperty("documentId")] string pId, [JsonProperty("documentName")] string pName, [JsonProperty("documentRevisionId")] string pRevisionId, [JsonProperty("parentFolderId")] string pParentFolderId)
        {
            Id = pId;
            Name = pName;
            RevisionId = pRevisionId;
            ParentFolderId = pParentFolderId;
        }

        [JsonProperty("documentId")]
        public string Id { get; }

        [JsonProperty("documentName")]
        public string Name { get; }

        [JsonProperty("documentRevisionId")]
        public string RevisionId { get; }

        [JsonProperty("parentFolderId")]
        public string ParentFolderId { get; }
    }
}
