/*
 * Shapes the response to a batch markup upload. It holds a list of items, and each item pairs a
 * markup's ID and sort key with the names and IDs of its uploaded resources.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Mirilix.Studio.API.Client.Model.SessionMarkups
{
    public class SessionUploadBatchMarkupItemResponseDto
    {
        [JsonProperty(PropertyName = "Markup")]
        public SessionUploadMarkupResponseDto Markup { get; set; }

        [JsonProperty(PropertyName = "Resources")]
        public List<SessionUploadMarkupResourceResponseDto> Resources { get; set; }
    }

    public class SessionUploadBatchMarkupResponseDto
    {
        /// <summary>
        /// Responses starts as an empty list, so items can be added without a null check.
        /// </summary>
        public SessionUploadBatchMarkupResponseDto()
        {
            Responses = new List<SessionUploadBatchMarkupItemResponseDto>();
        }

        public List<SessionUploadBatchMarkupItemResponseDto> Responses { get; set; }
    }
}
