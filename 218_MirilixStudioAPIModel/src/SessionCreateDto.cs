/*
 * Request to create a session; Permission and ExpirationDate may be left null, and the other
 * numbers default to 0.
 */
using System;

namespace Mirilix.Studio.API.Model
{
    public class SessionCreateDto
    {
        public string Name { get; set; }
        public int? Permission { get; set; }
        public int Notification { get; set; }
        public int Type { get; set; }
        public int Version { get; set; }
        public long? ExpirationDate { get; set; }
    }
}
