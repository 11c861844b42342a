/*
 * Generic page of results for any item type: the items, a link to the next page, and a count that
 * stays null when the JSON omits it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Mirilix.Studio.Services.Issues.DtoModels
{
    public class ItemContainerDto<T>
    {
        [JsonProperty("items")]
        public List<T> Items { get; set; }

        [JsonProperty("nextPageLink")]
        public string NextPageLink { get; set; }

        [JsonProperty("count")]
        public int? Count { get; set; }
    }
}
