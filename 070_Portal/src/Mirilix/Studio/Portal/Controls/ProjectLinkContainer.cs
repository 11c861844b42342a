/*
 * Pairs a Project with a list of ShareLinkResponse values through settable properties.
 */
using System.Collections.Generic;
using System.Web;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Portal.Controls
{
    public class ProjectLinkContainer
    {
        public Project Project { get; set; }
        public List<ShareLinkResponse> Links { get; set; }
    }
}
