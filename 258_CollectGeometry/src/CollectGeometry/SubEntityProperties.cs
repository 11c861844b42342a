/*
 * Holds one record per collected sub-entity. Its triangle geometry, material and color are fixed
 * at creation, while its texture projection and transform start as planar and identity and can be
 * overwritten by GeometryCollector.SetMapper. AecSubentities keeps these records in creation
 * order, and the collector treats the last one as current.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Mirilix.AcadAddin;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.GraphicsInterface;

namespace CollectGeometry
{
    public class SubEntityProperties
    {
        public TriangleFacesInfo Geometry { get; }
        public ObjectId MaterialId { get; }
        public Color Color { get; }
        public Projection Projection { get; set; }
        public Matrix3d Transform { get; set; }

        public SubEntityProperties(TriangleFacesInfo geometry, ObjectId materialId, Color color)
        {
            Geometry = geometry;
            MaterialId = materialId;
            Color = color;
            Projection = Projection.Planar;
            Transform = Matrix3d.Identity;
        }
           
    }

    public class AecSubentities
    {
        private List<SubEntityProperties> _items;

        public AecSubentities()
        {
            _items = new List<SubEntityProperties>();
        }

        public void AddAecSubentityProperties(TriangleFacesInfo geometry, ObjectId material, Color subEntityColor)
        {
            _items.Add(new SubEntityProperties(geometry, material, subEntityColor));
        }

        /// <summary>
        /// Returns the stored list itself rather than a copy.
        /// </summary>
        public List<SubEntityProperties> Items => this._items;
    }
}
