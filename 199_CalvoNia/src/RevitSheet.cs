/*
 * Carries a sheet's id, title, model id and projection id. The JsonProperty attributes make
 * Json.NET read and write them under the names id, title, modelId and projectionId, and the empty
 * constructor lets the serializer create instances before setting properties.
 */
namespace CalvoNia
{
    using Newtonsoft.Json;

    public class RevitSheet
    {
        public RevitSheet() { }

        public RevitSheet(string id,
                          string title,
                          string modelId,
                          string projectionId)
        {
            this.Id = id;
            this.Title = title;
            this.ModelId = modelId;
            this.ProjectionId = projectionId;
        }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName= "title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "modelId")]
        public string ModelId { get; set; }

        [JsonProperty(PropertyName = "projectionId")]
        public string ProjectionId { get; set; }
    }
}
