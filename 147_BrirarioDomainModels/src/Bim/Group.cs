/*
 * Describes a named, typed group within a project and model, with a description and property
 * strings, stored under the BSON names project and model.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace Brirario.DomainModels.Bim{
    internal class Group{
        
        [BsonElement("project")]
        public string Project { get; set; }
        
        [BsonElement("model")]
        public string Model { get; set; }
        
        [BsonElement("type")]
        public string Type { get; set; }
        
        [BsonElement("name")]
        public string Name { get; set; }
        
        [BsonElement("description")]
        public string Description { get; set; }
        
        [BsonElement("properties")]
        public List<string> Properties { get; set; }

        /// <summary>
        /// Sets only the model and project, so Type, Name, Description and Properties stay null
        /// until assigned; the arguments come in the order projectId, then modelId.
        /// </summary>
        public Group(string projectId, string modelId) {
            this.Model = modelId;
            this.Project = projectId;
        }
    }
}
