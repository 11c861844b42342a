using System;
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    // Effectively it is a continuation of a primary U3DBlockLineSet block.
    public class U3DBlockLineSetContinuation : U3DBlockCompressed
    {
        private UInt32 m_iChainIndex;
        private UInt32 m_iResolutionStart;
        private UInt32 m_iResolutionEnd;
        private U3DLineDescription[] m_oLineDescriptions;
        internal U3DBlockLineSet LineSet { get; private set; }
        public U3DBlockLineSetContinuation(U3DFile pU3DFile, UInt32 pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {
            if (pU3DReader == null)
            {
                Name = String.Empty;
                m_iChainIndex = 0;
                m_iResolutionStart = 0;
                m_iResolutionEnd = 0;
            }
        }
        /// <summary>Creates a LineSetContinuation with the POSITION data and given block.</summary>
        /// <param name="blockLineSet">The block to associate with.</param>
        /// <param name="name">The name for the block.</param>
        /// <param name="positions">The array of line positions to use.</param>
        public U3DBlockLineSetContinuation(U3DBlockLineSet blockLineSet, string name, BBVector3[] positions)
            : base(0xFFFFFF3Fu)
        {
            this.LineSet = blockLineSet;
            this.Name = name;
            SetContent(positions);
        }
        /// <summary>Create a LineSetContinuation with the POSITION attributes and DIFFUSE colors.</summary>
        /// <param name="blockLineSet">The block to associate this continuation to.</param>
        /// <param name="name">The name for this continuation.</param>
        /// <param name="positions">The list of line positions.</param>
        /// <param name="diffuseColors">The list of DIFFUSE colors for the lines.</param>
        public U3DBlockLineSetContinuation(U3DBlockLineSet blockLineSet, string name,
            BBVector3[] positions, BBColor4[] diffuseColors)
            : base(0xFFFFFF3Fu)
        {
            this.LineSet = blockLineSet;
            this.Name = name;

            SetContent(positions, diffuseColors);
        }
        /// <summary>Create a line set continuation, but do not have any attributes associated with it.</summary>
        /// <remarks>Be sure to set the appropriate block, name, and content later.</remarks>
        /// <param name="blockLineSet">Set's the block until the content can be set.</param>
        /// <param name="name">Sets the name until the content is populated.</param>
        public U3DBlockLineSetContinuation(U3DBlockLineSet blockLineSet, string name)
            : base(0xFFFFFF3Fu)
        {
            this.LineSet = blockLineSet;
            this.Name = name;
        }

        /// <summary>Sets the POSITION array and the DIFFUSE color array.</summary>
        /// This will clear the current content, if present, before adding the new content.
        /// <param name="positions">The new array of positions to populate.</param>
        /// <param name="diffuseColors">The new array of DIFFUSE colors to populate.</param>
        private void SetContent(BBVector3[] positions, BBColor4[] diffuseColors)
        {
            // Create line set attributes.
            ComputeInverseQuantizationPosition(positions);

            // Continuation and resolution.
            m_iChainIndex = 0;
            m_iResolutionStart = 0;
            m_iResolutionEnd = (UInt32)positions.Length;

            // Positions.
            this.LineSet.Positions = positions;
            this.LineSet.LineSetDescription.PositionCount = (UInt32)positions.Length;
            this.LineSet.PositionCount = this.LineSet.LineSetDescription.PositionCount;

            // Diffuse colors.
            this.LineSet.DiffuseColors = diffuseColors;
            this.LineSet.LineSetDescription.DiffuseColorCount = (UInt32)diffuseColors.Length;
            this.LineSet.DiffuseCount = this.LineSet.LineSetDescription.DiffuseColorCount;

            // Compute line count.
            var delta = m_iResolutionEnd - m_iResolutionStart;
            this.m_oLineDescriptions = new U3DLineDescription[delta];

            this.LineSet.LineCount = delta / 2;
            this.LineSet.LineInfo = new U3DNewLineInfo[this.LineSet.LineCount];
            this.LineSet.LineSetDescription.LineCount = this.LineSet.LineCount;

            // Compute resolution attributes.
            uint index = 0;
            for (uint i = this.m_iResolutionStart; i < this.m_iResolutionEnd; i++)
            {
                this.m_oLineDescriptions[i - m_iResolutionStart] = new U3DLineDescription(i);

                // Create a LineSet to mimic the delta change.
                if ((index % 2) != 0)
                {
                    this.LineSet.LineInfo[index / 2] = new U3DNewLineInfo((i - 1), i, (i - 1), i);
                }
                index++;
            }
        }

        /// <summary>Sets the POSITION array only.</summary>
        /// This will clear the current content, if present, before adding the new content.
        /// <param name="positions">The new array of positions to populate.</param>
        public void SetContent(BBVector3[] positions)
        {
            // Create line set attributes.
            ComputeInverseQuantizationPosition(positions);

            // Continuation and resolution.
            m_iChainIndex = 0;
            m_iResolutionStart = 0;
            m_iResolutionEnd = (UInt32)positions.Length;

            // Compute line count.
            this.LineSet.LineSetDescription.PositionCount = (UInt32)positions.Length;
            this.LineSet.LineSetDescription.LineCount = (UInt32)positions.Length / 2;

            // Compute resolution attributes.
            var delta = m_iResolutionEnd - m_iResolutionStart;
            this.m_oLineDescriptions = new U3DLineDescription[delta];

            // Create LineSet attributes.
            this.LineSet.LineInfo = new U3DNewLineInfo[(int)(delta / 2)];

            // Set the line count.
            this.LineSet.LineCount = delta / 2;

            uint index = 0;
            for (uint i = this.m_iResolutionStart; i < this.m_iResolutionEnd; i++)
            {
                this.m_oLineDescriptions[i - m_iResolutionStart] = new U3DLineDescription(i);

                // Create a LineSet to mimic the delta change.
                if ((index % 2) != 0)
                {
                    this.LineSet.LineInfo[index / 2] = new U3DNewLineInfo(i);
                }
                index++;
            }
        }

        /// <summary>Calculates the inverseQuantizationPosition attribute for the U3DLineSet</summary>
        /// <param name="positions">The list of line positions.</param>
        private void ComputeInverseQuantizationPosition(BBVector3[] positions)
        {
            BBVector3 maxPosition = BBVector3.MinValue;
            BBVector3 minPosition = BBVector3.MaxValue;
            float maxSideLength = float.MinValue;

            foreach (var position in positions)
            {
                // Get minimum and maximum values for each dimension in positions.
                minPosition = BBVector3.Minimize(minPosition, position);
                maxPosition = BBVector3.Maximize(maxPosition, position);

                // Get longest side length from x, y, z lengths from the origin
                if (Math.Abs(minPosition.X) > maxSideLength)
                {
                    maxSideLength = (float)Math.Abs(minPosition.X);
                }
                if (Math.Abs(minPosition.Y) > maxSideLength)
                {
                    maxSideLength = (float)Math.Abs(minPosition.Y);
                }
                if (Math.Abs(minPosition.Z) > maxSideLength)
                {
                    maxSideLength = (float)Math.Abs(minPosition.Z);
                }
                if (Math.Abs(maxPosition.X) > maxSideLength)
                {
                    maxSideLength = (float)Math.Abs(maxPosition.X);
                }
                if (Math.Abs(maxPosition.Y) > maxSideLength)
                {
                    maxSideLength = (float)Math.Abs(maxPosition.Y);
                }
                if (Math.Abs(maxPosition.Z) > maxSideLength)
                {
                    maxSideLength = (float)Math.Abs(maxPosition.Z);
                }
            }

            // Get maximum length measurement of the bounding volume.
            var longestDist = (float)(maxPosition - minPosition).Length();

            // InverseQuantizatioPosition should provide the ability to bring all position
            // quantized values into the range of [-1.0f, 1.0f], therefore we set it to double the
            // maximum estimated range of coordinate values in any dimension, divided by the largest
            // possible unsigned 32-bit integer (UInt32.MaxValue).
            this.LineSet.InverseQuantizationValues.PositionInverseQuant =
                (Math.Max(longestDist, maxSideLength) * 2.0f) / 4294967295.0f;
        }

        /// <summary>Calculates data size in bytes.</summary>
        public int CalculateDataSize()
        {
            byte[] serializedData = SerializeBlockData();
            return serializedData.Length;
        }

        protected override void WriteData()
        {
            WriteString(Name);         // Not currently embedded into the U3DLineSet block.
            WriteU32(m_iChainIndex);   // Not currently embedded into the U3DLineSet block.
            WriteU32(m_iResolutionStart);
            WriteU32(m_iResolutionEnd);

            for (var index = m_iResolutionStart; index < m_iResolutionEnd; index++)
            {
                m_oLineDescriptions[index - m_iResolutionStart].Write(this);
            }
        }

        protected override void ParseData()
        {
            try
            {
                Name = ReadString();
                m_iChainIndex = ReadU32(); //  Not currently embedded into the U3DLineSet block.

                var parentBlock = m_oU3DFile.GetResource(U3DResourceType.ModelRes, Name);
                if (parentBlock is U3DBlockLineSet)
                {
                    LineSet = parentBlock as U3DBlockLineSet;
                    (parentBlock as U3DBlockLineSet).SetContinuation(this);
                }
                else
                {
                    Logging.DoMessageDebug("Invalid LineSet");
                }

                m_iResolutionStart = ReadU32();
                m_iResolutionEnd = ReadU32();

                // The description list grows with the data actually read, so the resolution
                // range stored in the file does not decide the size of an allocation up front.
                var oLineDescriptions = new List<U3DLineDescription>();
                m_oLineDescriptions = new U3DLineDescription[0];

                for (UInt32 i = m_iResolutionStart; i < m_iResolutionEnd; i++)
                {
                    oLineDescriptions.Add(new U3DLineDescription(this, i));
                    
                    // Colors are interleaved, so we must process each one as it comes. This updates line mappings for our analyzer.
                    LineSet.UpdateAnalyzer();
                }

                m_oLineDescriptions = oLineDescriptions.ToArray();

                // Assign LineSet DiffuseColors array after everything was read.
                // Don't move this block into constructor, because continuation might be
                // deserialized after the line set without issues.
                LineSet.DiffuseColors = LineSet.DiffuseColorsList.ToArray();
            }
            catch (Exception ex)
            {
                Logging.DoMessageDebug("Invalid LineSet continuation: " + ex.Message);
            }
        }

        public BBColor4 CalculatePredictedColorAtSplitPos(Boolean pDiffuse, UInt32 pCurrPosInd, UInt32 pSplitPosInd)
        {
            var oPredColor = new BBColor4(0f, 0f, 0f);

            if ((LineSet.LineSetDescription.LineCount == 0) || (LineSet.LineSetDescription.PositionCount == 0)
                || (pCurrPosInd == 0)
                || ((LineSet.LineSetDescription.DiffuseColorCount == 0) & pDiffuse)
                || ((LineSet.LineSetDescription.SpecularColorCount == 0) && !pDiffuse))
            {
                return oPredColor;
            }

            #region Gather connectivity data.
            var iConnectiveLines = LineSet.GetConnectivityLines(pSplitPosInd); // Positions with index "pSplitPosInd" share connectivity to these line indexes.
            var iConnectiveEnds = LineSet.GetConnectivityEnds(pSplitPosInd); // The line slopes ends here, either at position[0] or position[1].
            #endregion

            var iConnFromF1 = new List<UInt32>();
            var iConnFromF2 = new List<UInt32>();

            #region Iterate thru and filter the connectivities.
            if (iConnectiveLines.Count == 0) return oPredColor; // No connections? No splits.

            int iConnCount = 0;
            for (int i = 0; i < iConnectiveLines.Count; i++)
            {
                if (iConnectiveEnds[i] < pCurrPosInd)
                {
                    iConnFromF1.Add(iConnectiveLines[i]);
                    iConnFromF2.Add(iConnectiveEnds[i]);
                    iConnCount++;
                }
            }

            if (iConnCount == 0) return oPredColor;
            #endregion

            #region Get predicted color of new split position.
            for (int i = 0; i < iConnCount; i++)
            {
                var descrip = LineSet.LineInfo[iConnFromF1[i]];
                if (descrip.FirstPositionIndex == pSplitPosInd)
                {
                    oPredColor += LineSet.DiffuseColorsList[(int)descrip.DiffuseColorIndices[0]];
                }
                else
                {
                    oPredColor += LineSet.DiffuseColorsList[(int)descrip.DiffuseColorIndices[1]];
                }
            }

            var scale = (1f / (float)iConnCount);
            oPredColor = BBColor4.Multiply(oPredColor, scale);
            #endregion

            return oPredColor;
        }

        /// <summary>Gets the block name and type as string.</summary>
        /// <returns>Containing name and type.</returns>
        public override String ToString()
        {
            return ("Block LineSetContinuation: " + this.Name);
        }

        #region Utilities
        /// <summary>Removes all VertexColors from both the ContinuationSet and its LineSet.</summary>
        public void RemoveVertexColors()
        {
            this.LineSet.DiffuseColors = null;
            this.LineSet.DiffuseColorsList = null;
            this.LineSet.DiffuseCount = 0;
            foreach (var l in this.LineSet.LineInfo)
            {
                l.RemoveVertexColors();
            }
        }
        #endregion
    }
}
