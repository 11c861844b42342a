using System.Collections.Generic;
using Mirilix.Core.NORTEVEX;

namespace DradeZa.PDFGraphics3D
{
    /// <summary>
    /// Abstracts the mesh of a u3d object so we don't need a lot of code to do geometric operations on it.
    /// </summary>
    public interface IMesh3D
    {
        /// <summary>
        /// Attribute arrays; the corner indexes point into them.
        /// </summary>
        BBVector3[] Positions { get; }
        BBVector3[] Normals { get; }
        BBColor4[] DiffuseColors { get; }
        BBColor4[] SpecularColors { get; }
        /// <summary>
        /// Texture coordinates, stored as four-component values.
        /// </summary>
        BBColor4[] TexCoords { get; }
        List<uint> TextureDimensionsList { get; }
        /// <summary>
        /// Should agree with the number of entries in Faces.
        /// </summary>
        uint FaceCount { get; }
        IEnumerable<IMesh3DFace> Faces { get; }
    }
}
