using System;
using System.Collections.Generic;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    public class U3DLineSetDescription
    {
        private Dictionary<UInt32, int> m_ShadingDict = new Dictionary<uint, int>();

        private UInt32 m_u32LineSetReserved = 0;
        private UInt32 m_u32LineCount = 0;
        private UInt32 m_u32PositionCount = 0;
        private UInt32 m_u32NormalCount = 0;
        private UInt32 m_u32DiffuseColorCount = 0;
        private UInt32 m_u32SpecularColorCount = 0;
        private UInt32 m_u32TextureCoordCount = 0;
        private UInt32 m_u32ShadingCount = 0;
        private List<U3DShadingDescription> m_arrShadingDescriptions = null;

        /************************************ Members ************************************/

        /// <summary>
        /// Reserved
        /// </summary>
        public UInt32 LineSetReserved { get { return m_u32LineSetReserved; } private set { m_u32LineSetReserved = value; } }

        /// <summary>
        /// Specifies the number of lines in the line set. This number must be greater than zero.
        /// </summary>
        public UInt32 LineCount { get { return m_u32LineCount; } set { m_u32LineCount = value; } }

        /// <summary>
        /// Specifies the number of positions in the line set. This number must be at least 
        /// two (2) and not larger than 2 x u32LineCount
        /// </summary>
        public UInt32 PositionCount { get { return m_u32PositionCount; } set { m_u32PositionCount = value; } }

        /// <summary>
        /// Specifies the number of normals in the line set. A line set does not have
        /// any normals if u32NormalCount is zero. If not zero, then this number must be at 
        /// least two (2) and not larger than 2 × u32LineCount.
        /// </summary>
        public UInt32 NormalCount { get { return m_u32NormalCount; } private set { m_u32NormalCount = value; } }

        /// <summary>
        /// Specifies the number of diffuse colors in the line set. A line set does not have
        /// any diffuse colors if u32DiffuseColorCount is zero. If not zero, then this number
        /// must be at least two (2) and not larger than 2 x u32LineCount.
        /// </summary>
        public UInt32 DiffuseColorCount { get { return m_u32DiffuseColorCount; } set { m_u32DiffuseColorCount = value; } }

        /// <summary>
        /// Specifies the number of specular colors in the line set. A line set does not have
        /// any specular colors if u32SpecularColorCount is zero. If not zero, then this number
        /// must be at least two (2) and not larger than 2 x u32LineCount.
        /// </summary>
        public UInt32 SpecularColorCount { get { return m_u32SpecularColorCount; } private set { m_u32SpecularColorCount = value; } }

        /// <summary>
        /// Specifies the number of texture coordinates in the line set. A line set does not have
        /// any texture coordinates if u32TextureCoordCount is zero. If not zero, then this number
        /// must be at least two (2) and not larger than 2 x u32LineCount.
        /// </summary>
        public UInt32 TextureCoordCount { get { return m_u32TextureCoordCount; } private set { m_u32TextureCoordCount = value; } }

        /// <summary>
        /// Specifies the number of (unique) shading descriptions. This number must be at
        /// least one (1). A line set can contain different shading descriptions. Each 
        /// uLineAttributes[k].shadingID value defined specifies an index in the array of shading 
        /// descriptions. All specified indices must be within the bounds of this array.
        /// </summary>
        public UInt32 ShadingCount { get { return m_u32ShadingCount; } private set { m_u32ShadingCount = value; } }

        /// <summary>
        /// Specifies the array of shading descriptions. The array must contain a number of
        /// shading descriptions equal to u32ShadingCount.
        /// </summary>
        public List<U3DShadingDescription> ShadingDescriptions { get { return m_arrShadingDescriptions; } private set { m_arrShadingDescriptions = value; } }

        /************************************ Constructors ************************************/

        /// <summary>
        /// Create an empty instance of the U3DLineSetDescription class
        /// </summary>
        public U3DLineSetDescription()
        {
            this.LineSetReserved = 0;
            this.LineCount = 0;
            this.PositionCount = 0;
            this.NormalCount = 0;
            this.DiffuseColorCount = 0;
            this.SpecularColorCount = 0;
            this.TextureCoordCount = 0;
            this.ShadingCount = 0;
            this.ShadingDescriptions = new List<U3DShadingDescription>((int)this.ShadingCount);
        }

        /// <summary>
        /// Create an instance of the U3DLineSetDescription class by reading from a 
        /// block read from file.
        /// </summary>
        /// <param name="pU3DBlock">The fileMark read from file</param>
        public U3DLineSetDescription(U3DBlock pU3DBlock)
        {
            this.LineSetReserved = pU3DBlock.ReadU32();
            this.LineCount = pU3DBlock.ReadU32();
            this.PositionCount = pU3DBlock.ReadU32();
            this.NormalCount = pU3DBlock.ReadU32();
            this.DiffuseColorCount = pU3DBlock.ReadU32();
            this.SpecularColorCount = pU3DBlock.ReadU32();
            this.TextureCoordCount = pU3DBlock.ReadU32();
            this.ShadingCount = pU3DBlock.ReadU32();
            this.ShadingDescriptions = new List<U3DShadingDescription>();
            for (int i = 0; i < this.ShadingCount; i++)
            {
                this.ShadingDescriptions.Add(new U3DShadingDescription(pU3DBlock));
            }
        }

        /// <summary>
        /// Writes the line set description to the file.
        /// </summary>
        public void Write(IU3DWriter writer)
        {
            writer.WriteU32(this.LineSetReserved);
            writer.WriteU32(this.LineCount);
            writer.WriteU32(this.PositionCount);
            writer.WriteU32(this.NormalCount);
            writer.WriteU32(this.DiffuseColorCount);
            writer.WriteU32(this.SpecularColorCount);
            writer.WriteU32(this.TextureCoordCount);
            writer.WriteU32(this.ShadingCount);

            for (int i = 0; i < this.ShadingCount; i++)
                this.ShadingDescriptions[i].Write(writer);
        }

        /// <summary>
        /// Get the size of the line set description in bytes and 
        /// use that size to create a required size
        /// </summary>
        /// <returns>The required size as an int type</returns>
        public int GetSize()
        {
            int nSize = 32;
            for (int i = 0; i < ShadingCount; i++)
                nSize += ShadingDescriptions[i].GetSize();
            return nSize;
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

        /// <summary>
        /// Add a new instance of the U3DLineSetDescription to the Shading Description list
        /// </summary>
        /// <param name="shadingDescription">An instance of the U3DLineSetDescription</param>
        public void AddShadingDescription(U3DShadingDescription shadingDescription)
        {
            if (ShadingDescriptions == null)
                ShadingDescriptions = new List<U3DShadingDescription>();

            this.ShadingDescriptions.Add(shadingDescription);
            this.ShadingCount = (UInt32)this.ShadingDescriptions.Count;
        }
    }
}
