/*
 * Holds a MongoDB-mapped record that ties a project and a model to a typed, named object with a
 * description and a list of property strings, each member under an explicit BSON element name.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace Brirario.DomainModels.Bim{
     internal class BimObjectRelation{
        [BsonElement("projectId")]
        public string ProjectId { get; set; }

        [BsonElement("modeliId")]
        public string ModeliId { get; set; }

        [BsonElement("type")]
        public string Type { get; set; }

        [BsonElement("name")]
        public string Name { get; set; }

        [BsonElement("description")]
        public string Description { get; set; }

        [BsonElement("properties")]
        public List<string> Properties { get; set; }
    }
}
