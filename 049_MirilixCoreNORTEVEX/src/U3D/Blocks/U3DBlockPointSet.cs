/*
 * Holds a point set model resource: its header and the position, normal, color, point and
 * texture-coordinate arrays that a U3DBlockPointSetContinuation fills or supplies. ParseData reads
 * the name, chain index, point set description, quality factors, inverse quantization values,
 * three unused U32 values and a skeleton description. WriteData writes them back in the same
 * order, with zeros in the three unused slots. Built without a reader, as GetDefault does, the
 * block starts with default sub-objects but with null data arrays.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ExtTypes = Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    public class U3DBlockPointSet : U3DBlock
    {
        /// <summary>
        /// Read and written as is; ToJSON also reports it.
        /// </summary>
        private uint m_iChainIndex;

        /// <summary>
        /// Each array below pairs with a count; after parsing, the array is sized from the
        /// description while the count starts at 0.
        /// </summary>
        public BBVector3[] Positions;
        public uint PositionCount;

        public BBVector3[] Normals;
        public uint NormalCount;

        public BBColor4[] DiffuseColors;
        public uint DiffuseCount;

        public BBColor4[] SpecularColors;
        public uint SpecularCount;

        public ExtTypes.U3DPointInfo[] Points;
        public uint PointCount;

        public ExtTypes.U3DTextureCoord[] TexCoords;
        public uint TexCount;

        /// <summary>
        /// Represents the most recently written diffuse color to remove duplicated colors
        /// </summary>
        public int? LastWrittenDiffuseColor;
        /// <summary>
        /// Represents the most recently written specular color to remove duplicated colors
        /// </summary>
        public int? LastWrittenSpecularColor;
        /// <summary>
        /// Represents the most recently written texture coordinates to remove duplicated colors
        /// </summary>
        public ExtTypes.U3DTextureCoord LastWrittenTextureCoord;

        public ExtTypes.U3DPointSetDescription PointSetDescription { get; private set; }

        public U3DBlockPointSetContinuation PointSetContinuation { get; private set; }

        public ExtTypes.U3DQualityFactors QualityFactors { get; private set; }

        public ExtTypes.U3DInverseQuantization InverseQuantizationValues { get; private set; }

        private ExtTypes.U3DSkeletonDescription m_oSkeletonDescription;


        /// <summary>U3DBlockPointSet static method to return default blocks - to be used in creation only</summary>
        public static U3DBlockPointSet GetDefault(U3DFile pU3DFile)
        {
            // Gives a block with default sub-objects and no stream; its data arrays stay null
            // until a continuation sets them.
            return new U3DBlockPointSet(pU3DFile, U3DBlock.BLOCK_Point_Set1, null);
        }


        /// <summary>U3DBlockPointSet Contructor</summary>
        public U3DBlockPointSet(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader) : base(pU3DFile, pType, pU3DReader)
        {
            // A null reader means the block is being created, so the sub-objects that WriteData,
            // GetSize and ToJSON rely on are created here.
            if (pU3DReader == null)
            {
                this.Name = string.Empty;
                m_iChainIndex = 0;
                this.PointSetDescription = new ExtTypes.U3DPointSetDescription();
                this.QualityFactors = new ExtTypes.U3DQualityFactors();
                this.InverseQuantizationValues = new ExtTypes.U3DInverseQuantization();
                this.m_oSkeletonDescription = new ExtTypes.U3DSkeletonDescription();
            }
        }

        protected override void ParseData()
        {
            // Read Name + ChainIndex
            this.Name = this.ReadString();
            m_iChainIndex = this.ReadU32();

            // Create all sub blocks with default data
            this.PointSetDescription = new ExtTypes.U3DPointSetDescription(this);
            // Array sizes come from the counts in the description just read; the matching count
            // fields are set to zero, apart from the sizes.
            this.Positions = new BBVector3[PointSetDescription.PositionCount];
            this.PositionCount = 0;
            this.Normals = new BBVector3[PointSetDescription.NormalCount];
            this.NormalCount = 0;
            this.DiffuseColors = new BBColor4[PointSetDescription.DiffuseCount];
            this.DiffuseCount = 0;
            this.SpecularColors = new BBColor4[PointSetDescription.SpecularCount];
            this.SpecularCount = 0;
            this.Points = new ExtTypes.U3DPointInfo[PointSetDescription.PointCount];
            this.PointCount = 0;
            this.TexCoords = new ExtTypes.U3DTextureCoord[PointSetDescription.TexCoordCount];
            this.TexCount = 0;

            // Read quality factors
            this.QualityFactors = new ExtTypes.U3DQualityFactors(this);

            // Read inverse quantization values
            this.InverseQuantizationValues = new ExtTypes.U3DInverseQuantization(this);

            // Three U32 values are read and dropped to keep the stream in step; WriteData writes
            // zeros in their place.
            ReadU32();
            ReadU32();
            ReadU32();

            this.m_oSkeletonDescription = new ExtTypes.U3DSkeletonDescription(this);
        }
        /// <summary>
        /// The write order must match ParseData exactly, or the skeleton description would be read
        /// from the wrong offset.
        /// </summary>
        protected override void WriteData()
        {
            WriteString(Name);
            WriteU32(m_iChainIndex);
            PointSetDescription.Write(this);
            QualityFactors.Writer(this);
            InverseQuantizationValues.Write(this);
            // Write PointSetDetail stuff
            uint Final = 0, Base = 0, Delta = 0;
            WriteU32(Final);
            WriteU32(Base);
            WriteU32(Delta);
            m_oSkeletonDescription.Write(this);
        }

        // ====================================================================
        // OVERRIDE METHODS
        // ====================================================================
        public override string ToString()
        {
            return "Block PointSet: " + this.Name;
        }

        public override void SetName(string pName)
        {
            this.Name = pName;
        }

        /// <summary>
        /// Recomputes m_iDataSize straight after the change, so the stored size takes in the new
        /// shading description.
        /// </summary>
        public void AddShadingDescription(ExtTypes.U3DShadingDescription shadingDescription)
        {
            this.PointSetDescription.AddShadingDescription(shadingDescription);
            this.m_iDataSize = this.GetSize();
        }



        /// <summary>
        /// Adds a fixed 6, the name's character count, the sizes the sub-objects report, 12 bytes
        /// for the three U32 values and the skeleton size. Null quality factors, inverse
        /// quantization values or skeleton are left out of the sum.
        /// </summary>
        public int GetSize()
        {
            int retval = 6; //32bit chainIndex and 32bit MeshDescriptionCount
            if (this.Name != null)
                retval += this.Name.Length;

            retval += PointSetDescription.GetSize();

            if (this.QualityFactors != null)
                retval += this.QualityFactors.GetSize();

            if (this.InverseQuantizationValues != null)
                retval += this.InverseQuantizationValues.GetSize();

            retval += sizeof(uint) + sizeof(uint) + sizeof(uint);

            if (m_oSkeletonDescription != null) retval += m_oSkeletonDescription.GetSize();

            return retval;
        }

        /// <summary>
        /// Only stores the link; ParseData of the continuation calls this when it finds this point
        /// set by name.
        /// </summary>
        public void SetContinuation(U3DBlockPointSetContinuation pointSetContinuation)
        {
            this.PointSetContinuation = pointSetContinuation;
        }

        /// <summary>
        /// The Continuation property name is always written, but its value only when a continuation
        /// is linked; the skeleton description is not included.
        /// </summary>
        public override void ToJSON(JsonTextWriter writer)
        {
            writer.WriteStartObject();

            writer.WritePropertyValue("Type", this.GetType().ToString());
            writer.WritePropertyValue("Name", Name);
            writer.WritePropertyValue("Chain Index", m_iChainIndex);
            writer.WritePropertyName("Point Set Description");
            PointSetDescription.ToJSON(writer);
            writer.WritePropertyName("Quality Factors");
            QualityFactors.ToJSON(writer);
            writer.WritePropertyName("Inverse Quantization Values");
            InverseQuantizationValues.ToJSON(writer);
            writer.WritePropertyName("Continuation");
            if (PointSetContinuation != null)
                PointSetContinuation.ToJSON(writer);

            writer.WriteEndObject();
        }
    }
}
