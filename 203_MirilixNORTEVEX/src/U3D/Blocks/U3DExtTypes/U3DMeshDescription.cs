using System;
using System.Collections.Generic;

using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    public class U3DMeshDescription
    {
        private Dictionary<UInt32, int> m_ShadingDict = new Dictionary<uint, int>();

        public const UInt32 ATTRIB_DEFAULT = 0x00000000;
        public const UInt32 ATTRIB_EXCLUDE_NORMALS = 0x00000001;

        private UInt32 m_u32Attributes;
        private UInt32 m_u32FaceCount;
        private UInt32 m_u32PositionCount;
        private UInt32 m_u32NormalCount;
        private UInt32 m_u32DiffuseColorCount;
        private UInt32 m_u32SpecularColorCount;
        private UInt32 m_u32TextureCoordCount;
        private UInt32 m_u32ShadingCount;
        private List<U3DShadingDescription> m_arrShadingDescriptions;

        /// <summary>
        /// Reserved
        /// </summary>
        public UInt32 Attributes { get { return m_u32Attributes; } set { m_u32Attributes = value; } }

        /// <summary>
        /// The number of faces (or triangles) in the mesh. This number must be larger than zero.
        /// </summary>
        public UInt32 FaceCount { get { return m_u32FaceCount; } set { m_u32FaceCount = value; } }

        /// <summary>
        /// The number of positions in the mesh. This number must be at least three (3) and not larger than 3 x u32FaceCount
        /// </summary>
        public UInt32 PositionCount { get { return m_u32PositionCount; } set { m_u32PositionCount = value; } }

        /// <summary>
        /// The number of normals in the mesh. A mesh does not have any normals if u32NormalCount = 0. If not zero, then this number 
        /// must be at least three (3) and not larger than 3 × u32FaceCount.
        /// </summary>
        public UInt32 NormalCount { get { return m_u32NormalCount; } set { m_u32NormalCount = value; } }

        /// <summary>
        /// Specifies the number of diffuse colors in the mesh. A mesh does not have any diffuse colors if u32DiffuseColorCount is zero. 
        /// If not zero, then this number must be at least three (3) and not larger than 3 x u32FaceCount.
        /// </summary>
        public UInt32 DiffuseColorCount { get { return m_u32DiffuseColorCount; } set { m_u32DiffuseColorCount = value; } }

        /// <summary>
        /// Specifies the number of specular colors in the mesh. A mesh does not have any specular colors if u32SpecularColorCount is zero. 
        /// If not zero, then this number must be at least three (3) and not larger than 3 x u32FaceCount.
        /// </summary>
        public UInt32 SpecularColorCount { get { return m_u32SpecularColorCount; } set { m_u32SpecularColorCount = value; } }

        /// <summary>
        /// Specifies the number of texture coordinates in the mesh. A mesh does not have any texture coordinates if u32texCoordCount is zero. 
        /// If not zero, then this number must be at least three (3) and not larger than 3 x u32FaceCount.
        /// </summary>
        public UInt32 TextureCoordCount { get { return m_u32TextureCoordCount; } set { m_u32TextureCoordCount = value; } }

        /// <summary>
        /// Specifies the number of (unique) shading descriptions. This number must be at least one (1). A mesh can contain different shading descriptions. 
        /// Each aFaceAttributes[k].shadingID value defined in the Continuation Blocks specifies an index in the array of shading descriptions. All specified 
        /// indices must be within the bounds of this array.
        /// </summary>
        public UInt32 ShadingCount { get { return m_u32ShadingCount; } private set { m_u32ShadingCount = value; } }

        /// <summary>
        /// Specifies the array of shading descriptions. The array must contain a number of shading descriptions equal to u32shaderCount.
        /// </summary>
        public List<U3DShadingDescription> ShadingDescriptions { get { return m_arrShadingDescriptions; } private set { m_arrShadingDescriptions = value; } }

        /// <summary>
        /// Creates a new instance from a block
        /// </summary>
        /// <param name="pU3DBlock">The block to read from</param>
        public U3DMeshDescription(U3DBlock pU3DBlock)
        {
            this.Attributes = pU3DBlock.ReadU32(); ;
            this.FaceCount = pU3DBlock.ReadU32(); ;
            this.PositionCount = pU3DBlock.ReadU32(); ;
            this.NormalCount = pU3DBlock.ReadU32(); ;
            this.DiffuseColorCount = pU3DBlock.ReadU32(); ;
            this.SpecularColorCount = pU3DBlock.ReadU32(); ;
            this.TextureCoordCount = pU3DBlock.ReadU32(); ;
            this.ShadingCount = pU3DBlock.ReadU32(); ;
            this.ShadingDescriptions = new List<U3DShadingDescription>();
            for (int i = 0; i < this.ShadingCount; i++)
            {
                this.ShadingDescriptions.Add(new U3DShadingDescription(pU3DBlock));
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public U3DMeshDescription()
        {
            Attributes = ATTRIB_DEFAULT;
            FaceCount = 0;
            PositionCount = 0;
            NormalCount = 0;
            DiffuseColorCount = 0;
            SpecularColorCount = 0;
            TextureCoordCount = 0;
            ShadingCount = 0;
        }

        /// <summary>
        /// Returns the size of this class
        /// </summary>
        /// <returns>The size used</returns>
        public int GetSize()
        {
            int nSize = 32;
            for (int i = 0; i < ShadingCount; i++)
                nSize += ShadingDescriptions[i].GetSize();
            return nSize;
        }

        /// <summary>
        /// Writes its data to a stream using the supplied writer
        /// </summary>
        /// <param name="writer">The writer to use</param>
        public void Write(IU3DWriter writer)
        {
            writer.WriteU32(this.Attributes);
            writer.WriteU32(this.FaceCount + 1);
            writer.WriteU32(this.PositionCount);
            writer.WriteU32(this.NormalCount);
            writer.WriteU32(this.DiffuseColorCount);
            writer.WriteU32(this.SpecularColorCount);
            writer.WriteU32(this.TextureCoordCount);
            writer.WriteU32(this.ShadingCount);

            for (int i = 0; i < this.ShadingCount; i++)
                this.ShadingDescriptions[i].Write(writer);
        }

        public void AddShadingDescription(U3DShadingDescription shadingDescription)
        {
            if (ShadingDescriptions == null)
                ShadingDescriptions = new List<U3DShadingDescription>();

            this.ShadingDescriptions.Add(shadingDescription);
            this.ShadingCount = (UInt32)this.ShadingDescriptions.Count;
        }

        internal U3DShadingDescription GetShadingDescriptionForShadingID(uint shadingId)
        {
            if (ShadingDescriptions.Count == 1)
            {
                // if there's only one, we can't possibly go wrong...
                return ShadingDescriptions[0];
            }

            int currentShadingDescriptionIndex = 0;
            if (!this.m_ShadingDict.TryGetValue(shadingId, out currentShadingDescriptionIndex))
            {
                currentShadingDescriptionIndex = m_ShadingDict.Count;
                this.m_ShadingDict.Add(shadingId, currentShadingDescriptionIndex);
            }

            if (currentShadingDescriptionIndex < this.ShadingDescriptions.Count)
            {
                return this.ShadingDescriptions[currentShadingDescriptionIndex];
            }

            return this.ShadingDescriptions[0];
        }
    }
}
