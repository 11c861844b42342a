/*
 * Groups named Property entries under a set name; the constructor starts an empty list so
 * Properties is never null, while Name stays null.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace Brirario.DomainModels.Bim{
    public class PropertySet{
        
        [BsonElement("name")]
        public string Name { get; set; }
        
        [BsonElement("properties")]
        public List<Property> Properties { get; set; }

        public PropertySet() {
            this.Properties = new List<Property>();
        }
    }
}
