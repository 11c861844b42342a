/*
 * Exposes a compressed PRC tessellation through IMesh3D by decompressing it once in the
 * constructor with Tess3DCompressedBuilder. Positions, normals and triangles are then read from
 * the builder's state. Texture dimensions are gathered from every texture item of every shader.
 * The compressed texture parameters are packed into one colour value per coordinate, using the
 * largest dimension as stride. The diffuse and specular colour arrays are empty, and every
 * per-corner diffuse index stays zero.
 */
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.NORTEVEX.PRC.Types.Tess;
using Mirilix.Core.Utilities;
using Mirilix.PRC;
using DradeZa.PDFGraphics3D.Scene;
using System.Collections.Generic;
using System.Linq;

namespace DradeZa.PDFGraphics3D.PRC
{
    internal class Tess3DCompressedMeshBridge : IMesh3D
    {
        #region Members
        private Tess3DCompressedBuilder m_oBuilder = null;
        private PRCTess3DCompressed m_oTess3D = null;
        private uint[] m_oDiffuseIndices = null;
        private List<uint> m_oTextureDimensions = null;
        private BBColor4[] m_oTextureCoords = null;
        #endregion

        #region Constructors
        public Tess3DCompressedMeshBridge(PRCTess3DCompressed pTess3D, List<Shader3D> pShaders)
        {
            m_oTess3D = pTess3D;
            m_oBuilder = new Tess3DCompressedBuilder(pTess3D);
            // Build has to run before FaceCount is read on the next line, since FaceCount counts
            // the builder's triangle list.
            m_oBuilder.Build();

            m_oDiffuseIndices = new uint[FaceCount * 3];

            if (pShaders != null && pShaders.Count > 0)
            {
                m_oTextureDimensions = new List<uint>();
                foreach (Shader3D shader3D in pShaders)
                {
                    for (int i = 0; i < shader3D.GetTextureItemCount(); i++)
                    {
                        m_oTextureDimensions.Add((uint)shader3D.GetTextureItem(i).Dimension);
                    }
                }
            }
            else
            {
                m_oTextureDimensions = new List<uint>(0);
            }

            if ((m_oTextureDimensions.Count > 0) && (m_oTess3D.CompressedTextureParameter != null)
                && (m_oTess3D.CompressedTextureParameter.Parameters.Length > 0))
            {
                int texCoordDims = m_oTextureDimensions.Max(x => (int)x);
                // The stride is the largest dimension over all items; for example, 12 parameters
                // with dimensions 2 and 3 give stride 3 and 4 coordinates.
                m_oTextureCoords = new BBColor4[m_oTess3D.CompressedTextureParameter.Parameters.Length / texCoordDims];
                int coordIndex = 0;
                for (int i = 0; i < m_oTess3D.CompressedTextureParameter.Parameters.Length; i += texCoordDims)
                {
                    switch (texCoordDims)
                    {
                        case 0: break;
                        case 1: m_oTextureCoords[coordIndex++] = new BBColor4(m_oTess3D.CompressedTextureParameter.Parameters[i], 0.0f, 0.0f); break;
                        // Two- and three-component coordinates store the second value as 1 minus
                        // itself; the four-component case passes the fourth parameter first.
                        case 2: m_oTextureCoords[coordIndex++] = new BBColor4(m_oTess3D.CompressedTextureParameter.Parameters[i], 1.0f - m_oTess3D.CompressedTextureParameter.Parameters[i + 1], 0.0f); break;
                        case 3: m_oTextureCoords[coordIndex++] = new BBColor4(m_oTess3D.CompressedTextureParameter.Parameters[i], 1.0f - m_oTess3D.CompressedTextureParameter.Parameters[i + 1], m_oTess3D.CompressedTextureParameter.Parameters[i + 2]); break;
                        case 4: m_oTextureCoords[coordIndex++] = new BBColor4(m_oTess3D.CompressedTextureParameter.Parameters[i + 3], m_oTess3D.CompressedTextureParameter.Parameters[i], 1.0f - m_oTess3D.CompressedTextureParameter.Parameters[i + 1], m_oTess3D.CompressedTextureParameter.Parameters[i + 2]); break;
                        default: break;
                    }
                }
            }
            else
            {
                m_oTextureCoords = new BBColor4[0];
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Positions and Normals build a new array on every read, and Normals returns an empty
        /// array when the builder produced no normal list.
        /// </summary>
        public BBVector3[] Positions { get { return m_oBuilder.State.VertexList.ToArray(); } }
        public BBVector3[] Normals { get { return m_oBuilder.State.NormalList != null ? m_oBuilder.State.NormalList.ToArray() : new BBVector3[0]; } }
        public BBColor4[] DiffuseColors { get { return new BBColor4[0]; } }
        public BBColor4[] SpecularColors { get { return new BBColor4[0]; } }
        public BBColor4[] TexCoords { get { return m_oTextureCoords; } }
        public List<uint> TextureDimensionsList { get { return m_oTextureDimensions; } }
        public uint FaceCount { get { return (uint)m_oBuilder.State.TriangleList.Count; } }
        public IEnumerable<IMesh3DFace> Faces
        {
            get
            {
                uint triangleIndex = 0;
                foreach (TriangleFace triFace in m_oBuilder.State.TriangleList)
                {
                    // Triangles are numbered in the builder's list order, so each face reads its
                    // three slots of the all-zero diffuse-index array.
                    yield return new Tess3DFaceBridge(triFace, m_oDiffuseIndices, triangleIndex++);
                }
            }
        }
        #endregion
    }
}
