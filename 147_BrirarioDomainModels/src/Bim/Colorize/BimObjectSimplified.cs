/*
 * Carries a reduced view of a BIM object: its identifier, name, type, an integer list for its
 * shape and an optional bounding box.
 */
using System.Collections.Generic;

namespace Brirario.DomainModels.Bim.Colorize
{
    public class BimObjectSimplified
    {
        public string ObjectId { get; set; }

        public string ObjectName { get; set; }

        public string ObjectType { get; set; }

        public List<int> Shape { get; set; }

        public BoundingBox3D BoundingBox3D { get; set; }

        /// <summary>
        /// The box parameter defaults to null, so callers that omit it get an object without a box,
        /// and readers must null-check BoundingBox3D.
        /// </summary>
        public BimObjectSimplified(string objectId,string objectName,string objectType, List<int> shape, BoundingBox3D boundingBox3D = null) {
            this.ObjectId = objectId;
            this.ObjectName = objectName;
            this.ObjectType = objectType;
            this.Shape = shape;
            this.BoundingBox3D = boundingBox3D;
        }
    }
}
