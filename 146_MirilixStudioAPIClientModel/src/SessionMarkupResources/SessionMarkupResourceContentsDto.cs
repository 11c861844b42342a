/*
 * Carries the contents of one markup resource as JSON, pairing its numeric ID with the Blob text.
 */
namespace Mirilix.Studio.API.Client.Model.SessionMarkupResources
{
    using Newtonsoft.Json;

    public class SessionMarkupResourceContentsDto
    {
        [JsonProperty(PropertyName = "MarkupResourceID")]
        public long MarkupResourceID { get; set; }

        /// <summary>
        /// Base64 encoded blob of the resource.
        /// </summary>
        [JsonProperty(PropertyName = "Blob")]
        public string Blob { get; set; }
    }

}
