/*
 * Holds a point set's header: a reserved word, seven element counts and a list of shading
 * descriptions. The header is read from a block in a fixed order and written back in that same
 * order. GetSize reports its byte length, and GetShadingDescription maps a requested id to one of
 * the stored descriptions.
 */
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    public class U3DPointSetDescription
    {
        /// <summary>
        /// Caches, per requested id, the list index chosen by GetShadingDescription, so each id
        /// keeps the description it first resolved to.
        /// </summary>
        private Dictionary<uint, int> _shaderDictionary; //used for writing, every different time index, add it
        /// <summary>
        /// Reserved; currently not used
        /// </summary>
        public uint PointSetReserved { get; set; }
        public uint PointCount { get; set; }
        public uint PositionCount { get; set; }
        public uint NormalCount { get; set; }
        public uint DiffuseCount { get; set; }
        public uint SpecularCount { get; set; }
        public uint TexCoordCount { get; set; }
        public uint ShaderCount { get; set; }
        public List<U3DShadingDescription> ShadingDescriptions { get; private set; }

        public U3DPointSetDescription()
        {
            _shaderDictionary = new Dictionary<uint, int>();

            PointSetReserved = 0;
            PointCount = 0;
            PositionCount = 0;
            NormalCount = 0;
            DiffuseCount = 0;
            SpecularCount = 0;
            TexCoordCount = 0;
            ShaderCount = 0;
            ShadingDescriptions = new List<U3DShadingDescription>((int)ShaderCount);
        }

        /// <summary>
        /// Reads eight U32 values and then ShaderCount shading descriptions; the order must match
        /// Write.
        /// </summary>
        public U3DPointSetDescription(U3DBlock pU3DBlock)
        {
            _shaderDictionary = new Dictionary<uint, int>();

            //Read in the U3DPointSetDescription
            PointSetReserved = pU3DBlock.ReadU32();
            PointCount = pU3DBlock.ReadU32();
            PositionCount = pU3DBlock.ReadU32();
            NormalCount = pU3DBlock.ReadU32();
            DiffuseCount = pU3DBlock.ReadU32();
            SpecularCount = pU3DBlock.ReadU32();
            TexCoordCount = pU3DBlock.ReadU32();
            ShaderCount = pU3DBlock.ReadU32();

            ShadingDescriptions = new List<U3DShadingDescription>();
            for (int i = 0; i < ShaderCount; i++)
            {
                ShadingDescriptions.Add(new U3DShadingDescription(pU3DBlock));
            }
        }

        /// <summary>
        /// Writing the U3D, not writing the ChainIndex, BlockType, or MetaDataSize
        /// </summary>
        /// <param name="writer"></param>
        internal void Write(IU3DWriter writer)
        {
            writer.WriteU32(PointSetReserved);
            writer.WriteU32(PointCount);
            writer.WriteU32(PositionCount);
            writer.WriteU32(NormalCount);
            writer.WriteU32(DiffuseCount);
            writer.WriteU32(SpecularCount);
            writer.WriteU32(TexCoordCount);
            writer.WriteU32(ShaderCount);
            // Iterates by ShaderCount rather than the list length; the two agree when descriptions
            // come from the reading constructor or AddShadingDescription.
            for (int i = 0; i < ShaderCount; i++)
            {
                ShadingDescriptions[i].Write(writer);
            }
        }

        /// <summary>
        /// With a single description, every id returns it. Otherwise an id inside the list maps to
        /// that index, and an id outside maps to 0. For example, with three descriptions, id 2
        /// gives 2 and id 7 gives 0.
        /// </summary>
        internal U3DShadingDescription GetShadingDescription(uint pTimeIndex)
        {
            if (ShadingDescriptions.Count == 1)
            {
                return ShadingDescriptions[0];
            }
            else
            {
                int idx = 0;
                if (!_shaderDictionary.TryGetValue(pTimeIndex, out idx))
                {
                    idx = pTimeIndex < (uint)ShadingDescriptions.Count ? (int)pTimeIndex : 0;
                    _shaderDictionary.Add(pTimeIndex, idx);

                }
                if (idx < ShadingDescriptions.Count)
                {
                    return ShadingDescriptions[idx];
                }
                else
                {
                    return ShadingDescriptions[0];
                }
            }
        }

        internal void AddShadingDescription(U3DShadingDescription pSd)
        {
            if (ShadingDescriptions == null)
            {
                ShadingDescriptions = new List<U3DShadingDescription>();
            }

            ShadingDescriptions.Add(pSd);
            // Keeps ShaderCount equal to the list length so Write and GetSize cover every added
            // description.
            ShaderCount = (uint)ShadingDescriptions.Count;
        }

        internal int GetSize()
        {
            // 32 bytes are the eight U32 fields that Write emits before the shading descriptions.
            int size = 32;

            for (int i = 0; i < ShaderCount; i++) //Now array of shader descriptions
            {
                size += ShadingDescriptions[i].GetSize();
            }

            return size;
        }
    }
}
