/*
 * Records which object IDs belong to one projection of a model within a project, with a flag that
 * separates sheet projections from the others; members map to camel-case BSON names for MongoDB
 * storage.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace Brirario.DomainModels.Bim.Colorize
{
    public class BimObjectsToProjection
    {

        [BsonElement("projectId")]
        public string ProjectId { get; set; }

        [BsonElement("modelId")]
        public string ModelId { get; set; }

        [BsonElement("projectionId")]
        public string ProjectionId { get; set; }

        [BsonElement("projectionName")]
        public string ProjectionName { get; set; }

        [BsonElement("objectIds")]
        public List<string> ObjectIds { get; set; }

        [BsonElement("isSheetProjection")]
        public bool IsSheetProjection { get; set; }

        /// <summary>
        /// Keeps the caller's list by reference, so later changes to that list show up in
        /// ObjectIds; the constructor checks no argument for null or empty.
        /// </summary>
        public BimObjectsToProjection(string projectId, string modelId, string projectionId, string projectionName, List<string> objectIds,bool isSheetProjection) {
            this.ProjectId = projectId;
            this.ModelId = modelId;
            this.ProjectionId = projectionId;
            this.ProjectionName = projectionName;
            this.ObjectIds = objectIds;
            this.IsSheetProjection = isSheetProjection;
        }
    }
}
