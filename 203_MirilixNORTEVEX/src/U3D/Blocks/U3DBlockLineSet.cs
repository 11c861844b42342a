/*
 * Holds a line-set block's header data, the position and line arrays that continuation blocks fill
 * after it is parsed, and an index of which lines meet at each position. ParseData reads the
 * header and sizes the arrays from the declared counts, but sets the live counts to zero. It then
 * creates the nested analyzer, which on each later update indexes only the lines added since the
 * previous one. WriteData emits the same field sequence that ParseData reads, and the setters that
 * change the block's size recompute m_iDataSize through GetSize.
 */
using System.Collections.Generic;

using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.NORTEVEX.U3D.Blocks
{
  public class U3DBlockLineSet : U3DBlock
  {
    /// <summary>
    /// Adjacency index built step by step: for each position, the lines that touch it and the
    /// position at the other end of each of those lines.
    /// </summary>
    private class U3DLineSetAnalyzer
    {
      public class U3DPositionConnectivity
      {
        public uint m_iLineCount;

        /// <summary>
        /// Runs in step with m_EndPosIndex, so entry i of both lists describes the same line;
        /// CalculatePredictedColorAtSplitPos indexes both lists with one counter.
        /// </summary>
        public List<uint> m_LineIndex = new List<uint>();

        public List<uint> m_EndPosIndex = new List<uint>();
      }

      public uint m_iMaxPositionCount;

      /// <summary>
      /// One slot per declared position, left null until a line touches that position or a getter
      /// asks for it.
      /// </summary>
      public U3DBlockLineSet.U3DLineSetAnalyzer.U3DPositionConnectivity[] m_oPosInfo;

      private uint m_iProcessedPositionCount;

      private uint m_iProcessedLineCount;

      private U3DBlockLineSet m_oLineSet;

      public U3DLineSetAnalyzer(U3DBlockLineSet pLineSet)
      {
        this.m_oLineSet = pLineSet;
        this.m_iMaxPositionCount = pLineSet.LineSetDescription.PositionCount;
        this.m_oPosInfo = new U3DBlockLineSet.U3DLineSetAnalyzer.U3DPositionConnectivity[this.m_iMaxPositionCount];
        this.m_iProcessedPositionCount = pLineSet.PositionCount;
        this.m_iProcessedLineCount = pLineSet.LineCount;
      }

      public void Update()
      {
        for (uint lineIndex = this.m_iProcessedLineCount; lineIndex < this.m_oLineSet.LineCount; lineIndex += 1u)
        {
          U3DNewLineInfo lineInfo = this.m_oLineSet.LineInfo[lineIndex];
          uint firstPositionIndex = lineInfo.FirstPositionIndex;
          uint secondPositionIndex = lineInfo.SecondPositionIndex;
          // A line with an endpoint outside the declared position range is skipped and never
          // appears in either endpoint's lists.
          if (firstPositionIndex >= this.m_oPosInfo.Length || secondPositionIndex >= this.m_oPosInfo.Length)
          {
            continue;
          }
          if (this.m_oPosInfo[firstPositionIndex] == null)
          {
            this.m_oPosInfo[firstPositionIndex] = new U3DBlockLineSet.U3DLineSetAnalyzer.U3DPositionConnectivity();
          }
          if (this.m_oPosInfo[secondPositionIndex] == null)
          {
            this.m_oPosInfo[secondPositionIndex] = new U3DBlockLineSet.U3DLineSetAnalyzer.U3DPositionConnectivity();
          }
          // Both endpoints record the line; if the two indices are equal, the same entry receives
          // it twice.
          this.m_oPosInfo[firstPositionIndex].m_iLineCount += 1u;
          this.m_oPosInfo[secondPositionIndex].m_iLineCount += 1u;
          this.m_oPosInfo[firstPositionIndex].m_LineIndex.Add(lineIndex);
          this.m_oPosInfo[secondPositionIndex].m_LineIndex.Add(lineIndex);
          this.m_oPosInfo[firstPositionIndex].m_EndPosIndex.Add(secondPositionIndex);
          this.m_oPosInfo[secondPositionIndex].m_EndPosIndex.Add(firstPositionIndex);
        }
        this.m_iProcessedLineCount = this.m_oLineSet.LineCount;
        this.m_iProcessedPositionCount = this.m_oLineSet.PositionCount;
      }
    }

    private List<U3DBlockLineSetContinuation> continuations;

    private uint chainIndex;

    public BBVector3[] Positions;

    public uint PositionCount;

    public U3DNewLineInfo[] LineInfo;

    public uint LineCount;

    public BBColor4[] DiffuseColors;

    public List<BBColor4> DiffuseColorsList;

    public uint DiffuseCount;

    private U3DSkeletonDescription skeletonDescription;

    private U3DBlockLineSet.U3DLineSetAnalyzer analyzer;

    private U3DLineSetDescription lineSetDescription;

    private U3DQualityFactors qualityFactors;

    private U3DInverseQuantization inverseQuantization;

    public U3DLineSetDescription LineSetDescription
    {
      get
      {
        return this.lineSetDescription;
      }
      private set
      {
        this.lineSetDescription = value;
      }
    }

    public U3DQualityFactors QualityFactors
    {
      get
      {
        return this.qualityFactors;
      }
      private set
      {
        this.qualityFactors = value;
      }
    }

    public U3DInverseQuantization InverseQuantizationValues
    {
      get
      {
        return this.inverseQuantization;
      }
      private set
      {
        this.inverseQuantization = value;
      }
    }

    /// <summary>
    /// The nested initializer sets members on the InverseQuantizationValues object the constructor
    /// already created rather than replacing it.
    /// </summary>
    public static U3DBlock GetDefault(U3DFile pU3DFile)
    {
      return new U3DBlockLineSet(pU3DFile, U3DBlock.BLOCK_Line_Set1, null)
      {
        InverseQuantizationValues = 
        {
          DiffuseColorInverseQuant = 6.1035156E-05f,
          NormalInverseQuant = 6.1035156E-05f,
          PositionInverseQuant = 0.000208128369f,
          SpecularColorInverseQuant = 6.1035156E-05f,
          TextureCoordInverseQuant = 6.1035156E-05f
        }
      };
    }

    public int? LastWrittenDiffuseColor = null;

    public U3DBlockLineSet(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader) : base(pU3DFile, pType, pU3DReader)
    {
      if (pU3DReader == null)
      {
        this.Name = string.Empty;
        this.chainIndex = 0u;
        this.LineSetDescription = new U3DLineSetDescription();
        this.QualityFactors = new U3DQualityFactors();
        this.InverseQuantizationValues = new U3DInverseQuantization();
        this.skeletonDescription = new U3DSkeletonDescription();
        this.continuations = null;
      }
    }

    protected override void ParseData()
    {
      this.Name = this.ReadString();
      this.chainIndex = this.ReadU32();
      this.LineSetDescription = new U3DLineSetDescription(this);
      // The arrays take the declared sizes while the live counts start at zero; continuation data
      // fills them later.
      this.Positions = new BBVector3[this.LineSetDescription.PositionCount];
      this.PositionCount = 0u;
      this.LineInfo = new U3DNewLineInfo[this.LineSetDescription.LineCount];
      this.LineCount = 0u;
      // Reserves 1.5 times the declared color count, e.g. 100 declared colors reserve 150 slots;
      // the cast truncates any fraction.
      this.DiffuseColorsList = new List<BBColor4>((int)(this.LineSetDescription.DiffuseColorCount * 1.5));
      this.DiffuseCount = 0u;
      // Must come after LineCount and PositionCount are zeroed, because the analyzer copies them
      // as its starting point.
      this.analyzer = new U3DBlockLineSet.U3DLineSetAnalyzer(this);
      this.QualityFactors = new U3DQualityFactors(this);
      this.InverseQuantizationValues = new U3DInverseQuantization(this);
      // Three U32 values are read here and discarded; WriteData writes zeros in the same place to
      // keep the layout.
      this.ReadU32();
      this.ReadU32();
      this.ReadU32();
      this.skeletonDescription = new U3DSkeletonDescription(this);
    }

    public void SetName(string newName)
    {
      this.Name = newName;
      // Recomputed because the name's UTF-8 length changes the block size.
      this.m_iDataSize = this.GetSize();
    }

    /// <summary>
    /// Sums the bytes WriteData produces: 6 is the name's fixed overhead together with the 4-byte
    /// chain index, and 12 is the three U32 placeholders. Example: name "Lines" adds 5 to that 6
    /// before the description and later parts.
    /// </summary>
    public int GetSize()
    {
      int size = 6;
      if (this.Name != null)
      {
        size += System.Text.Encoding.UTF8.GetByteCount(this.Name);
      }
      // Not null-checked; both the reader-less constructor and ParseData set LineSetDescription.
      size += this.LineSetDescription.GetSize();
      if (this.QualityFactors != null)
      {
        size += this.QualityFactors.GetSize();
      }
      if (this.InverseQuantizationValues != null)
      {
        size += this.InverseQuantizationValues.GetSize();
      }
      size += 12;
      if (this.skeletonDescription != null)
      {
        size += this.skeletonDescription.GetSize();
      }
      return size;
    }

    protected override void WriteData()
    {
      this.WriteString(this.Name);
      this.WriteU32(this.chainIndex);
      this.LineSetDescription.Write(this);
      this.QualityFactors.Writer(this);
      this.InverseQuantizationValues.Write(this);
      uint value = 0u;
      uint value2 = 0u;
      uint value3 = 0u;
      this.WriteU32(value);
      this.WriteU32(value2);
      this.WriteU32(value3);
      if (this.skeletonDescription != null)
      {
        this.skeletonDescription.Write(this);
      }
    }

    public override string ToString()
    {
      return "Block LineSet: " + this.Name;
    }

    /// <summary>
    /// Returns null until SetContinuation has been called at least once.
    /// </summary>
    internal List<U3DBlockLineSetContinuation> GetContinuations()
    {
      return this.continuations;
    }

    /// <summary>
    /// Creates the list on the first registration; each call appends, so registering the same
    /// continuation twice stores it twice.
    /// </summary>
    public void SetContinuation(U3DBlockLineSetContinuation pLineSetContinuation)
    {
      if (this.continuations == null)
      {
        this.continuations = new List<U3DBlockLineSetContinuation>();
      }
      this.continuations.Add(pLineSetContinuation);
    }

    internal void UpdateConnectivity()
    {
      this.analyzer.Update();
    }

    /// <summary>
    /// An out-of-range index gets a fresh empty list that is not stored. An in-range slot with no
    /// data gets an empty entry that is stored, so the returned list is the live one the analyzer
    /// appends to.
    /// </summary>
    internal List<uint> GetConnectedLines(uint positionIndex)
    {
      if (positionIndex >= this.analyzer.m_oPosInfo.Length)
      {
        return new List<uint>();
      }
      if (this.analyzer.m_oPosInfo[positionIndex] == null)
      {
        this.analyzer.m_oPosInfo[positionIndex] = new U3DBlockLineSet.U3DLineSetAnalyzer.U3DPositionConnectivity();
      }
      return this.analyzer.m_oPosInfo[positionIndex].m_LineIndex;
    }

    /// <summary>
    /// Follows the same rules as GetConnectedLines and returns the other-endpoint list, whose order
    /// matches it.
    /// </summary>
    internal List<uint> GetConnectedPositions(uint positionIndex)
    {
      if (positionIndex >= this.analyzer.m_oPosInfo.Length)
      {
        return new List<uint>();
      }
      if (this.analyzer.m_oPosInfo[positionIndex] == null)
      {
        this.analyzer.m_oPosInfo[positionIndex] = new U3DBlockLineSet.U3DLineSetAnalyzer.U3DPositionConnectivity();
      }
      return this.analyzer.m_oPosInfo[positionIndex].m_EndPosIndex;
    }

    /// <summary>
    /// Recomputes the size because the description's size may change with the added shading
    /// description.
    /// </summary>
    public void AddShadingDescription(U3DShadingDescription shadingDescription)
    {
      this.LineSetDescription.AddShadingDescription(shadingDescription);
      this.m_iDataSize = this.GetSize();
    }
  }
}
