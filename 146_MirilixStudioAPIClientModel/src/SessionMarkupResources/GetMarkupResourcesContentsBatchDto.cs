namespace Mirilix.Studio.API.Client.Model.SessionMarkupResources
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// MarkupResourceIDs is written under the key "MarkupResourceContents", not its own name.
    /// </summary>
    public class GetMarkupResourcesContentsBatchDto
    {
        /// <summary>
        /// The IDs of the markup resources whose contents are requested.
        /// </summary>
        [JsonProperty(PropertyName = "MarkupResourceContents")]
        public List<long> MarkupResourceIDs { get; set; }
    }

}
