/*
 * Holds one timestamp, LogDateTime, as a response type.
 */
using System;

namespace Mirilix.Licensing.Client.Responses
{
    public class Log
    {
        public DateTimeOffset LogDateTime { get; set; }
    }
}
