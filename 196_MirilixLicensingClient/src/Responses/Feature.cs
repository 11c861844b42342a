/*
 * Named feature with a status and string claims, grouped per organization within User.
 */
using System.Collections.Generic;

namespace Mirilix.Licensing.Client.Responses
{
    public class Feature
    {
        public string Name { get; set; }
        public Status Status { get; set; }
        public IDictionary<string, string> Claims { get; set; }
    }
}
