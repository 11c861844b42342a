using System.Collections.Generic;

namespace DradeZa.PDFGraphics3D
{
    /// <summary>
    /// A mesh face made of corners.
    /// </summary>
    public interface IMesh3DFace
    {
        /// <summary>
        /// Index into the attribute list of visible, shader, line and/or point indexes
        /// </summary>
        uint AttributeIndex { get; }
        /// <summary>
        /// Corners in order; a triangle has three.
        /// </summary>
        IEnumerable<IMesh3DCorner> Corners { get; }
    }
}
