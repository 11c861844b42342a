namespace Mirilix.Utilities.Plugin
{
    using System.Drawing;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;

    [DataContract(Name = "EntityData", Namespace = "http://Mirilix.DataContract.Types")]
    public class EntityData
    {
        /// <summary>
        /// Bounding box of the entity
        /// </summary>
        [DataMember]
        public RectangleF BoundingBox { get; set; }

        /// <summary>
        /// Bounding box lower left coordinate of the entity
        /// </summary>
        [DataMember]
        public PointF LowerLeft { get; set; }

        /// <summary>
        /// Bounding box upper right coordinate of the entity
        /// </summary>
        [DataMember]
        public PointF UpperRight { get; set; }

        /// <summary>
        /// Layout name of the entity
        /// </summary>
        public string Layout { get; set; }

        /// <summary>
        /// True if on modelspace
        /// </summary>
        [DataMember]
        public bool IsOnModelSpace { get; set; }

        /// <summary>
        /// Viewport rotation
        /// </summary>
        [DataMember]
        public float ViewportRotation { get; set; }

        /// <summary>
        /// Intersect the current bounding box with specific viewport
        /// </summary>
        /// <param name="viewport">The viewpoint</param>
        public virtual void Intersect(RectangleF viewport)
        {
            // Intesect the bounding box with the entity
            BoundingBox = RectangleF.Intersect(BoundingBox, viewport);
            // Lower left here uses Y, so Y grows upward; e.g. a box at (2,3) size
            // 4x5 gives (2,3) and (6,8).
            LowerLeft = new PointF(BoundingBox.X, BoundingBox.Y);
            UpperRight = new PointF(BoundingBox.X + BoundingBox.Width, BoundingBox.Y + BoundingBox.Height);
        }
    }
}
