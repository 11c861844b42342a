/*
 * Holds one building-model element as a MongoDB document. Each property is written under the
 * lowercase element name in its BsonElement attribute, so renaming a C# property keeps stored
 * documents readable, but changing an attribute string does not. The parameterless constructor
 * gives the lists and the bounding box starting values. The full constructor chains to it before
 * copying its arguments.
 */
using MongoDB.Bson.Serialization.Attributes;
using System;
using System.Collections.Generic;

namespace Brirario.DomainModels.Bim
{
    public class BimObject
    {
        [BsonElement("id")]
        public string ObjectId { get; set; }

        [BsonElement("sourceId")]
        public string SourceId { get; set; }

        [BsonElement("name")]
        public string Name { get; set; }

        [BsonElement("type")]
        public string Type { get; set; }

        [BsonElement("shape")]
        public List<int> Shape { get; set; }

        [BsonElement("propertySets")]
        public List<PropertySet> PropertySets { get; set; }

        [BsonElement("projectId")]
        public string ProjectId { get; set; }

        [BsonElement("modelId")]
        public string ModelId { get; set; }

        [BsonElement("levelName")]
        public string LevelName { get; set; }

        [BsonElement("boundingBox3D")]
        public BoundingBox3D BoundingBox3D { get; set; }


        [BsonElement("objectRelation")]
        public List<string> ObjectRelation { get; set; }


        [BsonElement("group")]
        public List<string> Group { get; set; }

        /// <summary>
        /// Shape is not set here, so it stays null unless the other constructor or a setter assigns
        /// it.
        /// </summary>
        public BimObject()
        {
            PropertySets = new List<PropertySet>();
            BoundingBox3D = new BoundingBox3D();
            ObjectRelation = new List<string>();
            Group = new List<string>();
        }

        /// <summary>
        /// Chaining to this() first means the lists and the bounding box exist even though this
        /// constructor takes no values for them. The shape argument is stored as passed, null
        /// included.
        /// </summary>
        public BimObject(string id, string sourceId, string name, string type, List<int> shape, string projectId, string modelId, string levelName) : this()
        {
            ObjectId = id;
            SourceId = sourceId;
            Name = name;
            Type = type;
            Shape = shape;
            ProjectId = projectId;
            ModelId = modelId;
            LevelName = levelName;
        }
    }
}
