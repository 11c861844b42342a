/*
 * Names one zone, stored under the BSON element "name", and there is no parameterless constructor.
 */
using MongoDB.Bson.Serialization.Attributes;

namespace Brirario.DomainModels.Model
{
    public class Zone
    {
        [BsonElement("name")]
        public string Name { get; set; }

        public Zone(string name)
        {
            Name = name;
        }

    }
}
