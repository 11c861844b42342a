/*
 * Stores a timestamped tally of mapped users and of unmapped users on the studio and domain sides.
 */
using System;

namespace Mirilix.Studio.Data.EntityModel
{
    public class AutoMapSummary
    {
        public int Id { get; set; }
        public int MappedUserCount { get; set; }
        public int UnmappedStudioUserCount { get; set; }
        public int UnmappedDomainUserCount { get; set; }
        public DateTime Created { get; set; }
    }
}
