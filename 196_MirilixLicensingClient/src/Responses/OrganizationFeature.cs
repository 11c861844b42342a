/*
 * Groups the features that a User holds within one organization.
 */
using System.Collections.Generic;

namespace Mirilix.Licensing.Client.Responses
{
    public class OrganizationFeature
    {
        public string OrganizationId { get; set; }
        public IEnumerable<Feature> Features { get; set; }
    }
}
