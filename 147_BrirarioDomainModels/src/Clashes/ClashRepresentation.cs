/*
 * Ties a clash to one projection by its id, together with a 2D and a 3D position, each held as a
 * nested value under the listed element names.
 */
using MongoDB.Bson.Serialization.Attributes;

namespace Brirario.DomainModels.Clashes
{
    public class ClashRepresentation
    {
        [BsonElement("projectionId")]
        public string ProjectionId { get; set; }

        [BsonElement("location2d")]
        public Location2D Location2D { get; set; }

        [BsonElement("location3d")]
        public Location3D Location3D { get; set; }

        public ClashRepresentation(string projectionId, Location2D location2d, Location3D location3d)
        {
            ProjectionId = projectionId;
            Location2D = location2d;
            Location3D = location3d;
        }

    }
}
