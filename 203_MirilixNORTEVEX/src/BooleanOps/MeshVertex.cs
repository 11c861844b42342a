using System.Collections.Generic;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.NORTEVEX.BooleanOps
{
	/// <summary>
	/// Represents a <see cref="Vertex"/> within the mesh of a <see cref="Polyhedron"/>.
	/// Allows for the vertex to have face normals.
	/// </summary>
	public class MeshVertex : Vertex
	{
		/// <summary>
		/// A list of <see cref="PolyFace"/> objects that refer to a normal vector.
		/// If f is a <see cref="PolyFace"/>,
		/// then FaceNormals[f] is the vector that should be combined with the <see cref="PolyFace"/> 
		/// f when finding the normal vector for this vertex.
		/// </summary>
		public Dictionary<PolyFace, BBVector3> FaceNormals { get; private set; }

		/// <summary>
		/// Diffuse colour this vertex takes when drawn as part of the keyed face; kept in step with
		/// FaceNormals by RemoveAdjacentFace.
		/// </summary>
		public Dictionary<PolyFace, BBColor4> FaceDiffuseColors { get; private set; }

		public Dictionary<PolyFace, BBColor4> FaceSpecularColors { get; private set; }

		public Dictionary<PolyFace, U3DTextureCoord> FaceTextureCoords { get; private set; }

		/// <summary>
		/// Creates a MeshVertex.
		/// </summary>
		/// <param name="pPosition">The position of the vertex.</param>
		/// <param name="pPositionIndex">The index into the polyhedron's <see cref="Polyhedron.Positions"/> array that this vertex's position is present in.</param>
		public MeshVertex(BBVector3 pPosition, int pPositionIndex) :
			base(pPosition, pPositionIndex)
		{
			// All four per-face maps start empty, so a vertex with no adjacent faces carries no
			// normals, colours or texture coordinates.
			this.FaceNormals = new Dictionary<PolyFace, BBVector3>();
			this.FaceDiffuseColors = new Dictionary<PolyFace, BBColor4>();
			this.FaceSpecularColors = new Dictionary<PolyFace, BBColor4>();
			this.FaceTextureCoords = new Dictionary<PolyFace, U3DTextureCoord>();
		}

		/// <summary>
		/// Drops every per-face attribute for the removed face so no map keeps a key for a face the
		/// vertex no longer borders.
		/// </summary>
		internal override void RemoveAdjacentFace(Polyhedron pPolyhedron, PolyFace pFace)
		{
			base.RemoveAdjacentFace(pPolyhedron, pFace);
			// Remove on an absent key returns false rather than throwing, so a face with no
			// recorded attributes is harmless here.
			this.FaceNormals.Remove(pFace);
			this.FaceDiffuseColors.Remove(pFace);
			this.FaceSpecularColors.Remove(pFace);
			this.FaceTextureCoords.Remove(pFace);
		}
	}
}
