/*
 * Holds one name, value and unit triple as strings; the constructor sets each to an empty string
 * so none of them starts as null.
 */
using MongoDB.Bson.Serialization.Attributes;

namespace Brirario.DomainModels.Bim
{
    public class Property
    {
        
        [BsonElement("name")]
        public string Name { get; set; }

        [BsonElement("value")]
        public string Value { get; set; }

        [BsonElement("unit")]
        public string Unit { get; set; }

        public Property() {
            Name = "";
            Value = "";
            Unit = "";
        }
    }
}
