/*
 * Holds a line set block and the bookkeeping for continuation blocks that later add positions,
 * lines and colors. ParseData reads the name, chain index and line set description, sizes the
 * Positions and LineInfo arrays from the description's counts with their fill counters at zero,
 * then reads quality factors, inverse quantization, three skipped U32s and a skeleton description.
 * Continuation blocks are attached through SetContinuation. After new lines are filled in,
 * UpdateAnalyzer records, for each position, which lines touch it and which positions sit at their
 * other ends. WriteData emits the header parts in the same order but writes no positions or lines
 * itself.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    public class U3DBlockLineSet : U3DBlock
    {
        #region variables

        /// <summary>
        /// Null until the first SetContinuation call, so Continuations and GetContinuations can
        /// return null.
        /// </summary>
        List<U3DBlockLineSetContinuation> m_oLineSetContinuations;
        UInt32 m_iChainIndex;

        public BBVector3[] Positions;
        /// <summary>
        /// Count of Positions entries filled so far; it starts at 0 on parse, while the array
        /// length is the description's maximum.
        /// </summary>
        public UInt32 PositionCount;

        public U3DNewLineInfo[] LineInfo;
        public UInt32 LineCount;

        public BBColor4[] DiffuseColors;
        /// <summary>
        /// Pre-sized on parse to 1.5 times the description's diffuse color count; for example, 10
        /// colors gives a capacity of 15.
        /// </summary>
        public List<BBColor4> DiffuseColorsList;
        public UInt32 DiffuseCount;

        public IReadOnlyList<U3DBlockLineSetContinuation> Continuations
        {
            get { return m_oLineSetContinuations; }
        }

        public U3DLineSetDescription LineSetDescription { get; private set; }
        public U3DQualityFactors QualityFactors { get; private set; }
        public U3DInverseQuantization InverseQuantizationValues { get; private set; }

        U3DSkeletonDescription m_oSkeletonDescription;

        U3DLineSetAnalyzer m_oLineSetAnalyzer;

        public int? LastWrittenDiffuseColor;
        #endregion

        public static U3DBlock GetDefault(U3DFile pU3DFile)
        {
            // The object initializer sets properties on the InverseQuantizationValues instance
            // that the null-reader constructor path has already allocated.
            return new U3DBlockLineSet(pU3DFile, BLOCK_Line_Set1, null)
            {
                InverseQuantizationValues =
                {
                    PositionInverseQuant = .00020812837f,
                    NormalInverseQuant = 0.00006103515625f,
                    TextureCoordInverseQuant = 0.00006103515625f,
                    DiffuseColorInverseQuant = 0.00006103515625f,
                    SpecularColorInverseQuant = 0.00006103515625f
                }
            };
        }

        public U3DBlockLineSet(U3DFile pU3DFile, UInt32 pType, IU3DReader pU3DReader) :
            base(pU3DFile, pType, pU3DReader)
        {
            if (pU3DReader == null)
            {
                this.Name = String.Empty;
                this.m_iChainIndex = 0;
                this.LineSetDescription = new U3DLineSetDescription();
                this.QualityFactors = new U3DQualityFactors();
                this.InverseQuantizationValues = new U3DInverseQuantization();
                this.m_oSkeletonDescription = new U3DSkeletonDescription();

                this.m_oLineSetContinuations = null;
            }
        }

        protected override void ParseData()
        {
            this.Name = this.ReadString();
            this.m_iChainIndex = this.ReadU32();
            this.LineSetDescription = new U3DLineSetDescription(this);

            // Create the array of positions once with a predetermined max size
            this.Positions = new BBVector3[this.LineSetDescription.PositionCount];
            this.PositionCount = 0;

            // LineInfo likewise takes the description's line count as its length, with LineCount
            // as its fill counter.
            this.LineInfo = new U3DNewLineInfo[this.LineSetDescription.LineCount];
            this.LineCount = 0;

            this.DiffuseColorsList = new List<BBColor4>((int)(this.LineSetDescription.DiffuseColorCount*1.5));
            this.DiffuseCount = 0;

            // Created after the arrays and counters because the analyzer snapshots PositionCount
            // and LineCount, both 0 here, and sizes its per-position table from the description.
            m_oLineSetAnalyzer = new U3DLineSetAnalyzer(this);

            this.QualityFactors = new U3DQualityFactors(this);
            this.InverseQuantizationValues = new U3DInverseQuantization(this);

            // Skip the 3 unkowns
            this.ReadU32();
            this.ReadU32();
            this.ReadU32();

            this.m_oSkeletonDescription = new U3DSkeletonDescription(this);
        }

        /// <summary>
        /// Renaming recomputes m_iDataSize because the name length is part of the block size.
        /// </summary>
        public override void SetName(string newName)
        {
            this.Name = newName;
            this.m_iDataSize = GetSize();
        }

        /// <summary>
        /// Starts at 6 for the 2-byte name length and the 4-byte chain index, then adds the name's
        /// UTF-8 byte count, the description, any present optional parts and 12 bytes for the three
        /// U32s; name "Lines" reaches 11 before the description is added.
        /// </summary>
        public int GetSize()
        {
            int size = 6;
            if(this.Name != null)
            {
                size += System.Text.Encoding.UTF8.GetByteCount(this.Name);
            }

            size += LineSetDescription.GetSize();
            if (QualityFactors != null)
                size += QualityFactors.GetSize();
            if (InverseQuantizationValues != null)
                size += InverseQuantizationValues.GetSize();
            size += 12; //The 3 unkown Unit32s
            if (m_oSkeletonDescription != null)
                size += m_oSkeletonDescription.GetSize();

            return size;
        }


        protected override void WriteData()
        {
            this.WriteString(this.Name);
            this.WriteU32(this.m_iChainIndex);
            this.LineSetDescription.Write(this);
            this.QualityFactors.Writer(this);
            this.InverseQuantizationValues.Write(this);

            // The three unknown fields are always written as zero, whatever values were skipped
            // during parsing.
            UInt32 tempValue = 0;
            this.WriteU32(tempValue);
            this.WriteU32(tempValue);
            this.WriteU32(tempValue);
            this.m_oSkeletonDescription.Write(this);
        }

        public override string ToString()
        {
            return "Block LineSet: " + this.Name;
        }

        #region Continuation Management
        internal List<U3DBlockLineSetContinuation> GetContinuations()
        {
            return m_oLineSetContinuations;
        }

        public void SetContinuation(U3DBlockLineSetContinuation pLineSetContinuation)
        {
            if (m_oLineSetContinuations == null)
                m_oLineSetContinuations = new List<U3DBlockLineSetContinuation>();

            m_oLineSetContinuations.Add(pLineSetContinuation);
        }

        internal void UpdateAnalyzer()
        {
            this.m_oLineSetAnalyzer.Update();
        }

        /// <summary>
        /// Returns the stored list of line indices touching position pIndex, creating an empty
        /// entry on first use so callers can add to it; without an analyzer it returns a new list
        /// that is not stored anywhere.
        /// </summary>
        internal List<UInt32> GetConnectivityLines(UInt32 pIndex)
        {
            if (this.m_oLineSetAnalyzer == null)
                return new List<UInt32>();
            if (this.m_oLineSetAnalyzer.m_oPosInfo[pIndex] == null)
                this.m_oLineSetAnalyzer.m_oPosInfo[pIndex] = new U3DLineSetAnalyzer.U3DPositionConnectivity();
            return this.m_oLineSetAnalyzer.m_oPosInfo[pIndex].m_LineIndex;
        }

        /// <summary>
        /// Same pattern as GetConnectivityLines, but returns the positions at the far end of each
        /// connecting line.
        /// </summary>
        internal List<UInt32> GetConnectivityEnds(UInt32 pIndex)
        {
            if (this.m_oLineSetAnalyzer == null)
                return new List<UInt32>();
            if (this.m_oLineSetAnalyzer.m_oPosInfo[pIndex] == null)
                this.m_oLineSetAnalyzer.m_oPosInfo[pIndex] = new U3DLineSetAnalyzer.U3DPositionConnectivity();
            return this.m_oLineSetAnalyzer.m_oPosInfo[pIndex].m_EndPosIndex;
        }

        /// <summary>
        /// Adding a shading description changes the description's size, so m_iDataSize is
        /// recomputed.
        /// </summary>
        public void AddShadingDescription(U3DShadingDescription shadingDescription)
        {
            this.LineSetDescription.AddShadingDescription(shadingDescription);
            m_iDataSize = this.GetSize();
        }
        #endregion

        /// <summary>
        /// Per-position adjacency built step by step: it remembers how many lines it has processed,
        /// so each Update visits only the lines added since the previous call.
        /// </summary>
        private class U3DLineSetAnalyzer
        {
            public class U3DPositionConnectivity
            {
                /// <summary>
                /// Incremented once per line end in Update, so a line from a position to itself
                /// adds 2 to that position.
                /// </summary>
                public UInt32 m_iLineCount;
                public List<UInt32> m_LineIndex = new List<uint>();
                public List<UInt32> m_EndPosIndex = new List<uint>();
            }
            public UInt32 m_iMaxPositionCount;
            public U3DPositionConnectivity[] m_oPosInfo;

            private UInt32 m_iNumPositions;
            private UInt32 m_iNumLines;
            private U3DBlockLineSet m_oLineSet;

            public U3DLineSetAnalyzer(U3DBlockLineSet pLineSet)
            {
                this.m_oLineSet = pLineSet;

                m_iMaxPositionCount = pLineSet.LineSetDescription.PositionCount;

                m_oPosInfo = new U3DPositionConnectivity[m_iMaxPositionCount];

                m_iNumPositions = pLineSet.PositionCount;
                m_iNumLines = pLineSet.LineCount;
            }

            public void Update()
            {
                for (UInt32 i = this.m_iNumLines; i < this.m_oLineSet.LineCount; i++)
                {
                    var temp = this.m_oLineSet.LineInfo[i];
                    var t1 = (UInt32)temp.FirstPositionIndex;
                    var t2 = (UInt32)temp.SecondPositionIndex;

                    // Entries are created only on demand, so positions that no line touches stay
                    // null.
                    if (m_oPosInfo[t1] == null)
                        m_oPosInfo[t1] = new U3DPositionConnectivity();
                    if (m_oPosInfo[t2] == null)
                        m_oPosInfo[t2] = new U3DPositionConnectivity();

                    m_oPosInfo[t1].m_iLineCount++;
                    m_oPosInfo[t2].m_iLineCount++;

                    m_oPosInfo[t1].m_LineIndex.Add(i);
                    m_oPosInfo[t2].m_LineIndex.Add(i);

                    m_oPosInfo[t1].m_EndPosIndex.Add(t2);
                    m_oPosInfo[t2].m_EndPosIndex.Add(t1);
                }
                m_iNumLines = this.m_oLineSet.LineCount;
                m_iNumPositions = this.m_oLineSet.PositionCount;
            }
        }
    }
}
