/*
 * A plain serializable record that pairs a server hostname, a user email and a user agent with a
 * numeric user code.
 */
using System;
using System.Xml.Serialization;

namespace Mirilix.Studio.Client.Cache.Metadata
{
    [Serializable]
    public class UserCodeMetadata
    {
        public string ServerHostname { get; set; }

        public string UserEmail { get; set; }

        public int UserCode { get; set; }

        public string UserAgent { get; set; }
    }
}
