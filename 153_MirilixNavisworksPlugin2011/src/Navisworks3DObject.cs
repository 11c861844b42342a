/*
 * Holds exported object data and collects triangles from the host's COM primitive callbacks into
 * an indexed mesh. Navisworks3DObject keeps meshes, a transform, bounds, opacity, colour and a
 * display name with non-ASCII characters removed. CallbackGeomListener transforms each triangle
 * corner by ActiveTransformationMatrix, merges equal points through CoordinatePositions and
 * appends the triangle to ActiveMesh; lines and points are ignored. The vertex indices come from
 * the dictionary's count, so they match positions in ActiveMesh.Vertices only while both start
 * empty together.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX;
using System.Drawing;
using System.Collections;
using Autodesk.Navisworks.Api.Interop.ComApi;

namespace Mirilix.NavisworksPlugin2011
{
    public class Navisworks3DObject
    {
        public List<Mesh> Meshes = new List<Mesh>();

        public bool HasGeometry = false;

        public BBMatrix44 TransformationMatrix = new BBMatrix44();

        /// <summary>
        /// The box starts with its minimum at MaxValue and its maximum at MinValue, so the first
        /// union sets it to that point.
        /// </summary>
        public BBBoundingBox WorldBoundingBox = new BBBoundingBox(BBVector3.MaxValue, BBVector3.MinValue);

        protected string m_sDisplayName;
        public string DisplayName
        {
            get { return this.m_sDisplayName; }
            // Every assigned name passes through the filter, so the getter returns only ASCII
            // text.
            set { this.m_sDisplayName = this.EscapeXMLEntities(value); }
        }

        public float Opacity = 1.0f;
        public Color ActiveColor = Color.Black;

        protected string EscapeXMLEntities(string inputString)
        {
            if (string.IsNullOrEmpty(inputString))
            {
                return inputString;
            }

            // Removes every character outside 0–127; for example, "Wand Ö" becomes "Wand ".
            inputString = System.Text.RegularExpressions.Regex.Replace(inputString, @"[^\u0000-\u007F]", string.Empty);

            return inputString;
        }
    }

    class CallbackGeomListener : InwSimplePrimitivesCB
    {
        /// <summary>
        /// Maps each transformed point to its index in ActiveMesh.Vertices, using
        /// BBVector3.Comparer to decide equality.
        /// </summary>
        public Dictionary<BBVector3, int> CoordinatePositions = new Dictionary<BBVector3, int>(BBVector3.Comparer);

        public Mesh ActiveMesh = new Mesh();

        public BBMatrix44 ActiveTransformationMatrix = new BBMatrix44();
        public BBMatrix44 OFfsetTransformationMatrix = new BBMatrix44();

        public void Line(InwSimpleVertex v1, InwSimpleVertex v2)
        {
        }

        public void Point(InwSimpleVertex v1)
        {
        }

        public void SnapPoint(InwSimpleVertex v1)
        {
        }

        public void Triangle(InwSimpleVertex v1, InwSimpleVertex v2, InwSimpleVertex v3)
        {
            // The COM coordinate array is indexed from 1, so x, y and z are read from positions 1,
            // 2 and 3.
            Array coord = (Array)v1.coord;
            float x = (float)coord.GetValue(1);
            float y = (float)coord.GetValue(2);
            float z = (float)coord.GetValue(3);
            BBVector3 p1 = BBVector3.TransformCoordinate(new BBVector3(x, y, z), this.ActiveTransformationMatrix);

            coord = (Array)v2.coord;
            x = (float)coord.GetValue(1);
            y = (float)coord.GetValue(2);
            z = (float)coord.GetValue(3);
            BBVector3 p2 = BBVector3.TransformCoordinate(new BBVector3(x, y, z), this.ActiveTransformationMatrix);

            coord = (Array)v3.coord;
            x = (float)coord.GetValue(1);
            y = (float)coord.GetValue(2);
            z = (float)coord.GetValue(3);
            BBVector3 p3 = BBVector3.TransformCoordinate(new BBVector3(x, y, z), this.ActiveTransformationMatrix);

            // Corners shared with earlier triangles get their existing index, so each vertex is
            // stored only once.
            int i1 = this.GetVertexPosition(p1);
            int i2 = this.GetVertexPosition(p2);
            int i3 = this.GetVertexPosition(p3);
            MeshTriangle triangle = new MeshTriangle(i1, i2, i3);
            this.ActiveMesh.Triangles.Add(triangle);
        }

        /// <summary>
        /// Updates the dictionary of coordinate positions and adds the vertex to the vertices list if it is not already present.
        /// </summary>
        /// <param name="vertex">Vertex to check and add</param>
        /// <returns>Zero index position for this vertex</returns>
        public int GetVertexPosition(BBVector3 vertex)
        {
            int index;
            if (!this.CoordinatePositions.TryGetValue(vertex, out index))
            {
                index = this.CoordinatePositions.Count;
                this.CoordinatePositions.Add(vertex, index);

                this.ActiveMesh.Vertices.Add(vertex);
                // The bounds grow by the vertex after OFfsetTransformationMatrix is applied, while
                // the vertex itself is stored without that offset.
                this.ActiveMesh.WorldBoundingBox.Union(BBVector3.TransformCoordinate(vertex, this.OFfsetTransformationMatrix));
            }
            return index;
        }
    }

}
