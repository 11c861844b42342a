/*
 * Holds seat data from a response; unlike Device and License, Expiration here is not nullable.
 */
using System;

namespace Mirilix.Licensing.Client.Responses
{
    public class Seat
    {
        public string Serial { get; set; }
        public LicenseType Type { get; set; }
        public string Token { get; set; }
        public DateTimeOffset Expiration { get; set; }
    }
}
