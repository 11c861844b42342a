/*
 * Holds one timestamp, PingedOn, as a response type.
 */
using System;

namespace Mirilix.Licensing.Client.Responses
{
    public class Ping
    {
        public DateTimeOffset PingedOn { get; set; }
    }
}
