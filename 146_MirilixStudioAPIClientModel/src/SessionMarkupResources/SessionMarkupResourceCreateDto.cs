/*
 * Holds the JSON body for creating a markup resource, which ties a named blob to a session and a
 * document. Json.NET writes the byte-array Blob as a base64 string. Size and CRC are sent exactly
 * as set and are not computed here.
 */
namespace Mirilix.Studio.API.Client.Model.SessionMarkupResources
{
    using Newtonsoft.Json;

    public class SessionMarkupResourceCreateDto
    {
        [JsonProperty(PropertyName = "PublicSessionID")]
        public string PublicSessionID { get; set; }

        [JsonProperty(PropertyName = "DocumentID")]
        public int DocumentID { get; set; }

        [JsonProperty(PropertyName = "Blob")]
        public byte[] Blob { get; set; }

        [JsonProperty(PropertyName = "Size")]
        public int Size { get; set; }

        [JsonProperty(PropertyName = "CRC")]
        public string CRC { get; set; }

        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }
    }
}
