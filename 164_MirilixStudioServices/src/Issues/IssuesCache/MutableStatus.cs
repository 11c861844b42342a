/*
 * Settable IStatus built by StatusDtoConverter, holding the status name as a StatusName value
 * rather than text.
 */
using Mirilix.Studio.Services.IssuesCache;

namespace Mirilix.Studio.Services.Issues.IssuesCache
{
    public class MutableStatus : IStatus
    {
        public int Id { get; set; }
        public StatusName Name { get; set; }
        public int Rank { get; set; }
        public string Color { get; set; }
    }
}
