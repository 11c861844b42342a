/*
 * Defines a colour scheme for one property, found by property name and property set name within a
 * project and model, and lists a colour for each value as PropertyValue entries.
 */
using System.Collections.Generic;
using System.Data.SqlTypes;
using MongoDB.Bson.Serialization.Attributes;

namespace Brirario.DomainModels.Bim
{
    public class PropertyColorSchema
    {
        [BsonElement("propertyName")]
        public string PropertyName { get; set; }

        [BsonElement("propertySetName")]
        public string PropertySetName { get; set; }

        [BsonElement("projectId")]
        public string ProjectId { get; set; }

        [BsonElement("modelId")]
        public string ModelId { get; set; }

        [BsonElement("propertyValues")]
        public List<PropertyValue> PropertyValues { get; set; }

        /// <summary>
        /// Stores the PropertyValues list by reference; it may be null, and nothing here checks its
        /// entries or rejects duplicate values.
        /// </summary>
        public PropertyColorSchema(string propertyName, string propertySetName, string projectId, string modelId, List<PropertyValue> propertyValues) {
            PropertyName = propertyName;
            PropertySetName = propertySetName;
            ProjectId = projectId;
            ModelId = modelId;
            PropertyValues = propertyValues;
        }

    }
}
