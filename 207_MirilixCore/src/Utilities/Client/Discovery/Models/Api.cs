/*
 * Immutable description of one discoverable API, filled by Json.NET through the annotated
 * constructor, plus a comparer that treats two Api values as equal when their Id strings match, so
 * that lists can be de-duplicated by Id.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Mirilix.Core.Utilities.Client.Discovery.Models
{
    public class Api
    {
        [JsonConstructor]
        public Api(string id, string name, string version, string rootUrl, string fullUrl, string protocol)
        {
            Id = id;
            Name = name;
            Version = version;
            RootUrl = rootUrl;
            FullUrl = fullUrl;
            Protocol = protocol;
        }

        public string Id { get; }

        public string Name { get; }

        public string Version { get; }

        public string RootUrl { get; }

        public string FullUrl { get; }
        public string Protocol { get; }
    }

    public class ApiIdComparer : IEqualityComparer<Api>
    {
        public static readonly ApiIdComparer Default = new ApiIdComparer();

        public bool Equals(Api x, Api y)
        {
            // The match on Id is ordinal and case-sensitive. The hash must stay in step with it,
            // so both methods use only Id.
            return x.Id == y.Id;
        }

        public int GetHashCode(Api obj)
        {
            return obj.Id.GetHashCode();
        }
    }
}
