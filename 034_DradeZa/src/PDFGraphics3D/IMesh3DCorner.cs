namespace DradeZa.PDFGraphics3D
{
    /// <summary>
    /// One corner of a face; each index must be within the matching IMesh3D array.
    /// </summary>
    public interface IMesh3DCorner
    {
        /// <summary>
        /// An index into the list of positions this mesh holds for its definition.
        /// </summary>
        uint PositionIndex { get; }
        /// <summary>
        /// An index into the list of normals this mesh holds for its definition.
        /// </summary>
        uint NormalIndex { get; }
        /// <summary>
        /// An index into the list of diffuse colors this mesh holds for its definition.
        /// </summary>
        uint DiffuseIndex { get; }
        /// <summary>
        /// An index into the list of specular colors this mesh holds for its definition.
        /// </summary>
        uint SpecularIndex { get; }
        /// <summary>
        /// Indices into the list of texture coordinates this mesh holds for its definition.
        /// </summary>
        uint[] TexCoordIndex { get; }
    }
}
