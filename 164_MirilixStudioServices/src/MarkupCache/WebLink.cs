/*
 * A link record that adds a Url to the id, type, status, owning MarkupId and created/modified
 * audit fields shared by the link classes.
 */
using System;

namespace Mirilix.Studio.Services.MarkupCache
{
    public class WebLink : IWebLink
    {
        public string Id { get; set; }
        public MarkupLinkType Type { get; set; }
        public MarkupLinkStatus Status { get; set; }
        public string MarkupId { get; set; }
        public DateTimeOffset? Created { get; set; }
        public string CreatedBy { get; set; }
        public DateTimeOffset? Modified { get; set; }
        public string ModifiedBy { get; set; }
        public string Url { get; set; }
    }
}
