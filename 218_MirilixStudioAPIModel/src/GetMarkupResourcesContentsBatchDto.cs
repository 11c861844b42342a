using System.Collections.Generic;

namespace Mirilix.Studio.API.Model
{
    /// <summary>
    /// Defines a request to get markup resource contents.
    /// </summary>
    public class GetMarkupResourcesContentsBatchDto
    {
        /// <summary>
        /// Gets or sets IDs of markup resources whose contents should be retrieved.
        /// </summary>
        public List<int> MarkupResourceIDs { get; set; }
    }
}
