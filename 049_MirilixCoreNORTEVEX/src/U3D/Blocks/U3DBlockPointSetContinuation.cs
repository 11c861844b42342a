/*
 * Serializes the continuation of a point set: a name, a chain index, a resolution range and one
 * U3DPointDescription for each index in that range. When parsed, it looks up the point set by name
 * among the file's model resources and links itself to it. When built from positions and colors,
 * it writes those arrays, their counts and one point per position into the given point set. It
 * also sets the point set's position inverse-quantization value from the extent of the positions.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ExtTypes = Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    public class U3DBlockPointSetContinuation : U3DBlockCompressed
    {
        private uint m_iChainIndex;
        private uint m_iResolutionStart;
        private uint m_iResolutionEnd;

        /// <summary>
        /// Indexed from zero, with entry i - m_iResolutionStart describing point i.
        /// </summary>
        private ExtTypes.U3DPointDescription[] m_oPointDescriptions;

        internal U3DBlockPointSet PointSet { get; private set; }

        public U3DBlockPointSetContinuation(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader) : base(pU3DFile, pType, pU3DReader)
        {
            if (pU3DReader == null)
            {
                this.Name = string.Empty;
                m_iChainIndex = 0;
                m_iResolutionStart = 0;
                m_iResolutionEnd = 0;
            }
        }

        /// <summary>
        /// PointSet is assigned before SetContent because SetContent writes into it; the point set
        /// must already have a description and inverse-quantization object, as GetDefault provides.
        /// </summary>
        public U3DBlockPointSetContinuation(U3DBlockPointSet pPointSet, string pName, BBVector3[] positions, BBColor4[] diffuseColors) : base(U3DBlock.BLOCK_Point_Set2)
        {
            this.PointSet = pPointSet;
            this.Name = pName;
            this.SetContent(positions, diffuseColors);
        }

        /// <summary>
        /// For positions (1,2,3) and (-4,0,1), the bounds become (-4,0,1) and (1,2,3), so s_max is
        /// 4, the largest absolute bound coordinate. The result is the larger of 4 and the length
        /// of the extent (5,2,2), doubled and divided by UInt32.MaxValue.
        /// </summary>
        private void ComputeInverseQuantizationPosition(BBVector3[] positions)
        {
            BBVector3 max = BBVector3.MinValue;
            BBVector3 min = BBVector3.MaxValue;
            float s_max = float.MinValue;
            foreach (BBVector3 p in positions)
            {
                min = BBVector3.Minimize(min, p);
                max = BBVector3.Maximize(max, p);
                
                if (Math.Abs(min.X) > s_max)
                    s_max = (float)Math.Abs(min.X);
                if (Math.Abs(min.Y) > s_max)
                    s_max = (float)Math.Abs(min.Y);
                if (Math.Abs(min.Z) > s_max)
                    s_max = (float)Math.Abs(min.Z);

                if (Math.Abs(max.X) > s_max)
                    s_max = (float)Math.Abs(max.X);
                if (Math.Abs(max.Y) > s_max)
                    s_max = (float)Math.Abs(max.Y);
                if (Math.Abs(max.Z) > s_max)
                    s_max = (float)Math.Abs(max.Z);
            }
            float rs_max = (float)(max - min).Length();
            // Doubling covers the range from -max to +max, spread over the full 32-bit range.
            this.PointSet.InverseQuantizationValues.PositionInverseQuant = (float)(Math.Max(rs_max, s_max) * 2.0f / (float)UInt32.MaxValue);
        }

        /// <summary>
        /// Covers every position: the range runs from 0 to positions.Length, so 5 positions give
        /// descriptions and points 0 to 4. The positions and colors go to the point set with the
        /// counts set in both its fields and its description.
        /// </summary>
        private void SetContent(BBVector3[] positions, BBColor4[] diffuseColors)
        {
            this.ComputeInverseQuantizationPosition(positions);

            m_iChainIndex = 0;
            m_iResolutionStart = 0;
            m_iResolutionEnd = (uint)positions.Length;

            this.PointSet.Positions = positions;
            this.PointSet.PointSetDescription.PositionCount = (uint)positions.Length;
            this.PointSet.PositionCount = this.PointSet.PointSetDescription.PositionCount;

            this.PointSet.DiffuseColors = diffuseColors;
            this.PointSet.PointSetDescription.DiffuseCount = (uint)diffuseColors.Length;
            this.PointSet.DiffuseCount = this.PointSet.PointSetDescription.DiffuseCount;

            // Same as positions.Length here, since the start is fixed at 0.
            uint iResolutionDiff = m_iResolutionEnd - m_iResolutionStart;

            this.m_oPointDescriptions = new ExtTypes.U3DPointDescription[iResolutionDiff];

            this.PointSet.PointCount = iResolutionDiff;
            this.PointSet.Points = new ExtTypes.U3DPointInfo[this.PointSet.PointCount];
            this.PointSet.PointSetDescription.PointCount = this.PointSet.PointCount;

            int count = 0;
            for (uint i = m_iResolutionStart; i < m_iResolutionEnd; i++)
            {
                m_oPointDescriptions[i - m_iResolutionStart] = new ExtTypes.U3DPointDescription(i);
                this.PointSet.Points[count] = new ExtTypes.U3DPointInfo(i);
                count++;
            }
        }

        /// <summary>
        /// Any exception while reading is logged and swallowed, so a truncated block leaves the
        /// later fields at their previous values.
        /// </summary>
        protected override void ParseData()
        {
            // Read Name
            try
            {
                this.Name = this.ReadString();
                // Read ChainIndex
                m_iChainIndex = this.ReadU32();

                // As the Original PointSet is known by name, let's get it, and apply this Continuation to it.
                U3DBlock resource = m_oU3DFile.GetResource(U3DResourceType.ModelRes, this.Name);


                // If no point set of that name is found, this is logged and reading goes on, so
                // the range and descriptions are still consumed from the stream.
                if (resource is U3DBlockPointSet)
                {
                    PointSet = resource as U3DBlockPointSet;

                    //Hook up the BlockPointSetContinuation to the PointSet
                    PointSet.SetContinuation(this);
                }
                else
                {
                    Logging.DoMessageDebug("Invalid PointSet");
                }


                // Continue Reading
                m_iResolutionStart = ReadU32();
                m_iResolutionEnd = ReadU32();

                List<ExtTypes.U3DPointDescription> pointDescriptions = new List<ExtTypes.U3DPointDescription>();

                // The end bound is exclusive: a range of 2 to 5 reads three descriptions, indexed
                // 2, 3 and 4.
                for (uint i = m_iResolutionStart; i < m_iResolutionEnd; i++)
                {
                    pointDescriptions.Add(new ExtTypes.U3DPointDescription(this, i));
                }

                this.m_oPointDescriptions = pointDescriptions.ToArray();
            }
            catch (Exception ex)
            {
                Logging.DoMessageDebug("Invalid PointSet continuation: " + ex.Message);
            }
        }


        /// <summary>
        /// Writes the range and then the descriptions, the same layout ParseData reads;
        /// m_oPointDescriptions must hold one entry for each index in the range.
        /// </summary>
        protected override void WriteData()
        {
            WriteString(Name);
            WriteU32(m_iChainIndex);
            WriteU32(m_iResolutionStart);
            WriteU32(m_iResolutionEnd);
            for (uint i = m_iResolutionStart; i < m_iResolutionEnd; i++)
            {
                m_oPointDescriptions[i - m_iResolutionStart].Write(this);
            }
        }

        /// <summary>
        /// Reports only the header fields, not the point descriptions.
        /// </summary>
        public override void ToJSON(JsonTextWriter writer)
        {
            writer.WriteStartObject();
            writer.WritePropertyValue("Name", Name);
            writer.WritePropertyValue("Chain Index", m_iChainIndex);
            writer.WritePropertyValue("Resolution Start", m_iResolutionStart);
            writer.WritePropertyValue("Resolution End", m_iResolutionEnd);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Needs a linked point set with a non-null Points array, or the loop throws. It clears the
        /// colors on the point set and on every point.
        /// </summary>
        public void RemoveVertexColors()
        {
            PointSet.DiffuseColors = null;
            PointSet.DiffuseCount = 0;
            PointSet.SpecularColors = null;
            PointSet.SpecularCount = 0;
            
            foreach (U3DExtTypes.U3DPointInfo pt in PointSet.Points)
                pt.RemoveVertexColors();
        }
    }
}
