using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace CalvoNia.Utils
{
    /// <summary>
    /// One piece of an element's geometry ready for glTF: triangle corners as x, y, z floats in
    /// Revit's internal feet (every three points a triangle), its material and colour, and, for
    /// geometry of a family symbol, the symbol it came from and the instance transform.
    /// </summary>
    public class RvtGeom
    {
        public List<float> points = new List<float>();

        public ElementId materialId = ElementId.InvalidElementId;

        public Color color;

        /// <summary>
        /// Transparency of the geometry's colour, 0 (opaque) to 100.
        /// </summary>
        public int transparency;

        /// <summary>
        /// Column-major 4x4 transform from the symbol's coordinates to the model; null for none.
        /// </summary>
        public List<float> matrix;

        public bool issymbol;

        public int symbolid;

        public int GetAlpha()
        {
            return transparency;
        }
    }
}
