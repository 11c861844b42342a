/*
 * Holds one timestamp, UpdatedOn, as a response type.
 */
using System;

namespace Mirilix.Licensing.Client.Responses
{
    public class Update
    {
        public DateTimeOffset UpdatedOn { get; set; }
    }
}
