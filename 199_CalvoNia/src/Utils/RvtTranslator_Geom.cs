using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autodesk.Revit.DB;

namespace CalvoNia.Utils
{
    partial class RvtTranslator
    {
        /// <summary>
        /// Writes one geometry to the glTF writer under geomid, in the geometry's own coordinates
        /// and colour r, g, b with transparency a, and places it in the entity with the geometry's
        /// transform to the model in millimetres. Returns -1 for a geometry without triangles.
        /// </summary>
        unsafe int MakeGltfGeom(string entityguid, string geomid, string ifctype, string rvttype, Element elem, ref RvtGeom geom, float r, float g, float b, float a)
        {
            if (geom.points.Count < 9)
            {
                return -1;
            }

            float[] points = geom.points.ToArray();
            sbyte[] sb_geomid = Array.ConvertAll(Encoding.ASCII.GetBytes(geomid + "\0"), q => Convert.ToSByte(q));
            sbyte[] sb_entityguid = Array.ConvertAll(Encoding.ASCII.GetBytes(entityguid + "\0"), q => Convert.ToSByte(q));

            List<float> matrix = new List<float>();
            GetMatrix(geom, ref matrix);

            fixed (sbyte* p_geomid = sb_geomid)
            {
                fixed (float* p_points = points)
                {
                    gltfwriter.SaveGeometry(p_geomid, (uint)(points.Length / 3), p_points, r, g, b, 1 - a);
                }
                fixed (sbyte* p_entityid = sb_entityguid)
                {
                    gltfwriter.SaveEntityGeometryId(p_entityid, p_geomid,
                        matrix[0], matrix[1], matrix[2], matrix[3],
                        matrix[4], matrix[5], matrix[6], matrix[7],
                        matrix[8], matrix[9], matrix[10], matrix[11],
                        matrix[12], matrix[13], matrix[14], matrix[15]);
                }
            }
            return 1;
        }

        /// <summary>
        /// The name of the element's level: the level it is hosted on, otherwise the level at or
        /// below the bottom of its box (the lowest level when it lies below all of them). Empty
        /// when neither is known.
        /// </summary>
        string getLevelName(Element elem, ref View3D view3d)
        {
            Level level = doc.GetElement(elem.LevelId) as Level;
            if (level != null)
            {
                return level.Name;
            }

            BoundingBoxXYZ box = elem.get_BoundingBox(view3d);
            IOrderedEnumerable<Level> sortedLevels = GetSortedLevels(doc);
            if (box == null || !sortedLevels.Any())
            {
                return "";
            }
            return GetElementLevel(elem, box.Min.Z, sortedLevels).Name;
        }
    }
}
