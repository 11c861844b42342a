using System.Collections.Generic;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    /// <summary>
    /// The members of the texture resource block that the 3D scene (DradeZa.PDFGraphics3D) reads
    /// and writes: the image compression formats of the block, and the compression type of a
    /// texture it writes.
    /// </summary>
    public partial class U3DBlockTextureResource
    {
        /// <summary>
        /// The compression formats of the texture image, as read from the file (one per
        /// alternative texture) or as set for writing.
        /// </summary>
        public IReadOnlyList<U3DImageCompressionFormat> ImageCompressionFormats
        {
            get { return m_alImageCompressionFormats; }
        }

        /// <summary>
        /// Makes the block hold one image, compressed as pType, which WriteData then writes.
        /// </summary>
        public void SetCompressionFormat(U3DImageCompressionFormat.ImageDecodeType pType)
        {
            m_alImageCompressionFormats = new List<U3DImageCompressionFormat> { new U3DImageCompressionFormat(pType) };
            m_uiAlternativeTextureCount = 1;
        }
    }
}
