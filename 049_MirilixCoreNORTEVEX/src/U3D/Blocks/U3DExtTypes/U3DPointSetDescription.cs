/*
 * Holds the header of a point set: seven counts, a reserved field and the list of shading
 * descriptions that point records refer to by shading ID. It is read from a block or built in code
 * and written back in the same fixed order: the eight uint fields, then each shading description.
 * GetShadingDesc turns a point's shading ID into a description and caches the mapping. ToJSON
 * writes the counts and descriptions into a JSON object that the caller must already have opened.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    //This is a lot simpler than the Point Description class.
    public class U3DPointSetDescription
    {
        #region Public Properties
        /// <summary>
        /// Reserved for future use (RFU)
        /// </summary>
        public uint PointSetReserved { get; set; }
        /// <summary>
        /// The eight uint header fields, including PointSetReserved, are read and written in
        /// exactly this declared order.
        /// </summary>
        public uint PointCount { get; set; }
        public uint PositionCount { get; set; }
        public uint NormalCount { get; set; }
        public uint DiffuseCount { get; set; }
        public uint SpecularCount { get; set; }
        public uint TexCoordCount { get; set; }
        public uint ShaderCount { get; set; }
        /// <summary>
        /// Write and GetSize walk this list up to ShaderCount, so the list must hold at least
        /// ShaderCount entries. AddShadingDescription keeps the two in step.
        /// </summary>
        public List<U3DShadingDescription> ShadingDescriptions { get; private set; }
        #endregion

        #region Private Members
        /// <summary>
        /// Caches the shading ID to list index mapping computed in GetShadingDesc. Once an entry is
        /// added, it is reused for later lookups.
        /// </summary>
        private Dictionary<uint, int> m_oShadingIDDict;
        #endregion

        #region Public Methods
        //Base constructor
        public U3DPointSetDescription()
        {
            this.m_oShadingIDDict = new Dictionary<uint, int>();
            this.PointSetReserved = 0;
            this.PointCount = 0;
            this.PositionCount = 0;
            this.NormalCount = 0;
            this.DiffuseCount = 0;
            this.SpecularCount = 0;
            this.TexCoordCount = 0;
            this.ShaderCount = 0;
            // Because ShaderCount is 0 here, the list starts empty with capacity 0, and
            // descriptions are added through AddShadingDescription.
            this.ShadingDescriptions = new List<U3DShadingDescription>((int)this.ShaderCount);
        }

        //Block constructor to load the data
        public U3DPointSetDescription(U3DBlock pU3DBlock)
        {
            this.m_oShadingIDDict = new Dictionary<uint, int>();
            this.PointSetReserved = pU3DBlock.ReadU32();
            this.PointCount = pU3DBlock.ReadU32();
            this.PositionCount = pU3DBlock.ReadU32();
            this.NormalCount = pU3DBlock.ReadU32();
            this.DiffuseCount = pU3DBlock.ReadU32();
            this.SpecularCount = pU3DBlock.ReadU32();
            this.TexCoordCount = pU3DBlock.ReadU32();
            this.ShaderCount = pU3DBlock.ReadU32();
            this.ShadingDescriptions = new List<U3DShadingDescription>();
            // Exactly ShaderCount descriptions follow the header fields in the block.
            for (int i = 0; i < this.ShaderCount; i++)
            {
                this.ShadingDescriptions.Add(new U3DShadingDescription(pU3DBlock));
            }
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Write method to write out the block data to file
        /// </summary>
        /// <param name="writer"></param>
        internal void Write(IU3DWriter writer)
        {
            writer.WriteU32(this.PointSetReserved);
            writer.WriteU32(this.PointCount);
            writer.WriteU32(this.PositionCount);
            writer.WriteU32(this.NormalCount);
            writer.WriteU32(this.DiffuseCount);
            writer.WriteU32(this.SpecularCount);
            writer.WriteU32(this.TexCoordCount);
            writer.WriteU32(this.ShaderCount);
            for (int i = 0; i < this.ShaderCount; i++)
            {
                this.ShadingDescriptions[i].Write(writer);
            }
        }

        /// <summary>
        /// Gets a Shading Description for the particular PointSet
        /// </summary>
        /// <param name="pShadingID">The ShadingID tag that indexes the shadingDescription</param>
        /// <returns></returns>
        internal U3DShadingDescription GetShadingDesc(uint pShadingID)
        {
            // With a single description, every shading ID resolves to it without touching the
            // cache.
            if (this.ShadingDescriptions.Count == 1) return this.ShadingDescriptions[0];
            else
            {
                int pShadingIDIndex = 0;
                if (!this.m_oShadingIDDict.TryGetValue(pShadingID, out pShadingIDIndex))
                {
                    // An ID beyond the list maps to index 0. For example, with 3 descriptions, ID
                    // 5 is cached as 0 and returns the first description.
                    pShadingIDIndex = pShadingID < (uint)this.ShadingDescriptions.Count ? (int)pShadingID : 0;
                    m_oShadingIDDict.Add(pShadingID, pShadingIDIndex);
                }
                if (pShadingIDIndex < this.ShadingDescriptions.Count)
                {
                    return this.ShadingDescriptions[pShadingIDIndex];
                }
            }
            // Reached when a cached index no longer fits the list; the first description is used.
            return this.ShadingDescriptions[0];
        }

        internal void AddShadingDescription(U3DShadingDescription shadingDescription)
        {
            if (this.ShadingDescriptions == null)
            {
                this.ShadingDescriptions = new List<U3DShadingDescription>();
            }
            this.ShadingDescriptions.Add(shadingDescription);
            // ShaderCount is recomputed from the list so that Write and GetSize cover every added
            // description.
            this.ShaderCount = (uint)ShadingDescriptions.Count;
        }

        /// <summary>
        /// Gets the total length of this block
        /// </summary>
        /// <returns></returns>
        internal int GetSize()
        {
            // 32 bytes for the eight uint header fields, plus the size each shading description
            // reports.
            int ret = 8 * sizeof(uint);
            for (int i = 0; i < this.ShaderCount; ++i)
            {
                ret += this.ShadingDescriptions[i].GetSize();
            }
            return ret;
        }

        /// <summary>
        /// Writes fields to  JSON
        /// </summary>
        /// <param name="writer"></param>
        public void ToJSON(JsonTextWriter writer)
        {
            // Writes properties only, without opening an object, so the caller must be inside an
            // open JSON object. PointSetReserved is not included.
            writer.WritePropertyValue("Point Count", PointCount);
            writer.WritePropertyValue("Position Count", PositionCount);
            writer.WritePropertyValue("Normal Count", NormalCount);
            writer.WritePropertyValue("Diffuse Count", DiffuseCount);
            writer.WritePropertyValue("Specular Count", SpecularCount);
            writer.WritePropertyValue("TexCoord Count", TexCoordCount);
            writer.WritePropertyValue("Shader Count", ShaderCount);

            writer.WritePropertyName("Shaders");
            writer.WriteStartArray();
            // The whole list is emitted here, while Write emits only the first ShaderCount
            // entries.
            foreach (var desc in this.ShadingDescriptions)
                desc.ToJSON(writer);
            writer.WriteEndArray();
        }
        #endregion
    }
}
