/*
 * Adapts an uncompressed PRC tessellation to the IMesh3D, IMesh3DFace and IMesh3DCorner interfaces
 * without copying its geometry. The mesh bridge precomputes one global diffuse index per corner
 * and a packed texture-coordinate array in its constructor. Faces then walks faces and triangles
 * in that same order, and each face bridge reads its corners' diffuse indices from the shared
 * array by triangle number. Corner bridges halve each texture index and report specular index 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.PRC.Types.Tess;
using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics3D.Scene;

namespace DradeZa.PDFGraphics3D.PRC
{
    public class Tess3DCornerBridge : IMesh3DCorner
    {
        #region Members
        private TriangleCorner m_oCorner = null;
        private uint m_oDiffuseIndex = 0;
        private uint[] m_oTexCoordIndex = null;
        #endregion

        #region Constructors
        public Tess3DCornerBridge(TriangleCorner pCorner, uint pDiffuseIndex)
        {
            m_oCorner = pCorner;
            m_oDiffuseIndex = pDiffuseIndex;
            // This applies to every texture index, so {6, 9} becomes {3, 4} by integer division.
            // TextureIndex must not be null, since Select is called on it.
            m_oTexCoordIndex = pCorner.TextureIndex.Select(x => x / 2).ToArray(); //divide by 2 for non-standard texture coordinates 
        }
        #endregion

        #region Properties
        public uint PositionIndex { get { return m_oCorner.PositionIndex; } }
        public uint NormalIndex { get { return m_oCorner.NormalIndex; } }
        public uint DiffuseIndex { get { return m_oDiffuseIndex; } }
        public uint SpecularIndex { get { return 0; } }
        public uint[] TexCoordIndex { get { return m_oTexCoordIndex; } }
        #endregion
    }

    public class Tess3DFaceBridge : IMesh3DFace
    {
        #region Members
        private TriangleFace m_oFace = null;
        private uint[] m_oDiffuseIndices = null;
        /// <summary>
        /// This triangle's place in the mesh-wide triangle order; corner i uses diffuse slot
        /// 3*index+i.
        /// </summary>
        private uint m_iTriangleIndex = 0;
        #endregion

        #region Constructors
        public Tess3DFaceBridge(TriangleFace pFace, uint[] pDiffuseIndices, uint pTriangleIndex)
        {
            m_oFace = pFace;
            m_oDiffuseIndices = pDiffuseIndices;
            m_iTriangleIndex = pTriangleIndex;
        }
        #endregion

        #region Properties
        public uint AttributeIndex { get { return (uint)m_oFace.AttributeIndex; } }
        public IEnumerable<IMesh3DCorner> Corners
        {
            get
            {
                for (int i = 0; i < 3; ++i)
                {
                    // Three corners per triangle are read, so triangle 4 reads slots 12, 13 and
                    // 14.
                    yield return new Tess3DCornerBridge(m_oFace.Corners[i], m_oDiffuseIndices[(m_iTriangleIndex * 3) + i]);
                }
            }
        }
        #endregion
    }

    public class Tess3DMeshBridge : IMesh3D
    {
        #region Members
        private PRCTess3D m_oTess3D = null;
        private BBColor4[] m_oDiffuse = null;
        private uint[] m_oDiffuseIndices = null;
        private uint m_iTriangleCount = 0;
        private List<uint> m_oTextureDimensions = null;
        private BBColor4[] m_oTextureCoords = null;
        #endregion

        #region Constructors
        public Tess3DMeshBridge(PRCTess3D pTess3D, List<Shader3D> pShaders)
        {
            m_oTess3D = pTess3D;

            // The total of triangles over all faces sizes the diffuse-index array at three entries
            // per triangle.
            m_iTriangleCount = (uint)pTess3D.FaceTessellations.Sum(ft => ft.TriangleFaces.Count);
            m_oDiffuseIndices = new uint[m_iTriangleCount * 3];
            int indexCounter = 0;
            List<BBColor4> diffuseList = new List<BBColor4>();
            foreach (PRCTessFace face in pTess3D.FaceTessellations)
            {
                foreach (TriangleFace triFace in face.TriangleFaces)
                {
                    foreach (TriangleCorner corner in triFace.Corners)
                    {
                        // The offset counts colours of earlier faces only, because this face's
                        // colours are appended after its corners. If the first face has 3 colours,
                        // a second-face corner with DiffuseIndex 1 maps to 4.
                        m_oDiffuseIndices[indexCounter++] = (uint)diffuseList.Count + corner.DiffuseIndex;
                    }
                }
                if (face.VertexColorData != null)
                    diffuseList.AddRange(face.VertexColorData.ColorData);
            }
            m_oDiffuse = diffuseList.ToArray();

            if ((pShaders != null) && (pShaders.Count > 0))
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

            // Both texture data and at least one shader texture item are needed; otherwise
            // TexCoords is empty.
            if (pTess3D.TextureCoords.Length > 0 && m_oTextureDimensions.Count > 0)
            {
                int texCoordDims = m_oTextureDimensions.Max(x => (int)x);
                // The stride is the largest item dimension, so items of different dimensions share
                // one stride. Unlike the compressed bridge, the second component is not inverted
                // here.
                m_oTextureCoords = new BBColor4[pTess3D.TextureCoords.Length / texCoordDims];
                int coordIndex = 0;
                for (int i = 0; i < pTess3D.TextureCoords.Length; i += texCoordDims)
                {
                    switch (texCoordDims)
                    {
                        case 0: break;
                        case 1: m_oTextureCoords[coordIndex++] = new BBColor4((float)(pTess3D.TextureCoords[i]), 0.0f, 0.0f); break;
                        case 2: m_oTextureCoords[coordIndex++] = new BBColor4((float)(pTess3D.TextureCoords[i]), (float)(pTess3D.TextureCoords[i + 1]), 0.0f); break;
                        case 3: m_oTextureCoords[coordIndex++] = new BBColor4((float)(pTess3D.TextureCoords[i]), (float)(pTess3D.TextureCoords[i + 1]), (float)(pTess3D.TextureCoords[i + 2])); break;
                        // For four components the fourth value is passed first, as in the
                        // compressed bridge.
                        case 4: m_oTextureCoords[coordIndex++] = new BBColor4((float)(pTess3D.TextureCoords[i + 3]), (float)(pTess3D.TextureCoords[i]), (float)(pTess3D.TextureCoords[i + 1]), (float)(pTess3D.TextureCoords[i + 2])); break;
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
        /// Positions and Normals return the tessellation's own arrays, so writes through them
        /// change the tessellation.
        /// </summary>
        public BBVector3[] Positions { get { return m_oTess3D.Positions; } }
        public BBVector3[] Normals { get { return m_oTess3D.Normals; } }
        public BBColor4[] DiffuseColors { get { return m_oDiffuse; } }
        public BBColor4[] SpecularColors { get { return new BBColor4[0]; } }
        public BBColor4[] TexCoords { get { return m_oTextureCoords; } }
        public List<uint> TextureDimensionsList { get { return m_oTextureDimensions; } }
        public uint FaceCount { get { return m_iTriangleCount; } }
        public IEnumerable<IMesh3DFace> Faces
        {
            get
            {
                uint triangleIndex = 0;
                // Same face-then-triangle order as the constructor, which keeps triangleIndex in
                // step with the diffuse-index array.
                foreach (PRCTessFace face in m_oTess3D.FaceTessellations)
                {
                    foreach (TriangleFace triFace in face.TriangleFaces)
                    {
                        yield return new Tess3DFaceBridge(triFace, m_oDiffuseIndices, triangleIndex++);
                    }
                }
            }
        }
        #endregion
    }
}
