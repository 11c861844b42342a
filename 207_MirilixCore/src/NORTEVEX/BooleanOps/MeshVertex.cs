using System.Collections.Generic;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.Core.NORTEVEX.BooleanOps
{
    /// <summary>
    /// Vertex that also keeps per-face normals, colors and texture coordinates.
    /// </summary>
    public class MeshVertex : Vertex
    {
        /// <summary>
        /// Gets face normals for vertex.
        /// </summary>
        public Dictionary<PolyFace, BBVector3> FaceNormals { get; private set; }

        /// <summary>
        /// Gets diffuse colors for vertex.
        /// </summary>
        public Dictionary<PolyFace, BBColor4> FaceDiffuseColors { get; private set; }

        /// <summary>
        /// Gets specular colors for vertex.
        /// </summary>
        public Dictionary<PolyFace, BBColor4> FaceSpecularColors { get; private set; }

        /// <summary>
        /// Gets texture coordinates for vertex.
        /// </summary>
        public Dictionary<PolyFace, U3DTextureCoord> FaceTextureCoords { get; private set; }

        /// <summary>
        /// Creates a new vertex with all the math helper classes.
        /// </summary>
        /// <param name="pPosition">Position</param>
        /// <param name="pPositionIndex">Index. Set to -1 if not known</param>
        public MeshVertex(BBVector3 pPosition, int pPositionIndex) : base(pPosition, pPositionIndex)
        {
            // Attributes are keyed by face, so a vertex shared by several faces can hold a
            // different normal, color and texture coordinate for each.
            FaceNormals = new Dictionary<PolyFace, BBVector3>();
            FaceDiffuseColors = new Dictionary<PolyFace, BBColor4>();
            FaceSpecularColors = new Dictionary<PolyFace, BBColor4>();
            FaceTextureCoords = new Dictionary<PolyFace, U3DTextureCoord>();
        }

        internal override void RemoveAdjacentFace(Polyhedron pPolyhedron, PolyFace pFace)
        {
            // The base removal runs first; then this face's entries are dropped so the
            // dictionaries hold nothing for faces no longer adjacent.
            base.RemoveAdjacentFace(pPolyhedron, pFace);
            FaceNormals.Remove(pFace);
            FaceDiffuseColors.Remove(pFace);
            FaceSpecularColors.Remove(pFace);
            FaceTextureCoords.Remove(pFace);
        }
    }
}
