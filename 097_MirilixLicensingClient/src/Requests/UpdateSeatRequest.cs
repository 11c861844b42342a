/*
 * Holds seat update data; NewExpiration is nullable, so it can be left unset.
 */
using System;

namespace Mirilix.Licensing.Client.Requests
{
    internal class UpdateSeatRequest
    {
        public string Token { get; set; }
        public DateTimeOffset? NewExpiration { get; set; }
        public string ComputerName { get; set; }
    }
}
