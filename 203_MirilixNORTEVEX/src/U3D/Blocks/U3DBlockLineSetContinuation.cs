/*
 * Fills or reads the per-position line descriptions that follow a line-set block, and ties each
 * continuation to the line set it extends. The content constructors pass positions to SetContent,
 * which rescales the line set's position quantization, pairs consecutive positions into lines and
 * updates the line set's counts. ParseData instead finds the line set by name, registers itself on
 * it, reads one description per resolution step and refreshes the line set's adjacency after each
 * one. CalculatePredictedColorAtSplitPos reads that adjacency to average the colors of earlier
 * neighbours.
 */
using System;
using System.Collections.Generic;

using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.NORTEVEX.U3D.Blocks
{
  public class U3DBlockLineSetContinuation : U3DBlockCompressed
  {
    private uint chainIndex;

    private uint startResolution;

    private uint endResolution;

    /// <summary>
    /// Holds one entry per resolution from startResolution up to but not including endResolution,
    /// indexed from zero.
    /// </summary>
    private U3DLineDescription[] lineDescriptions;

    private U3DBlockLineSet lineSet;

    internal U3DBlockLineSet LineSet
    {
      get
      {
        return this.lineSet;
      }
      private set
      {
        this.lineSet = value;
      }
    }

    public U3DBlockLineSetContinuation(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader) : base(pU3DFile, pType, pU3DReader)
    {
      if (pU3DReader == null)
      {
        this.Name = string.Empty;
        this.chainIndex = 0u;
        this.startResolution = 0u;
        this.endResolution = 0u;
      }
    }

    public U3DBlockLineSetContinuation(U3DBlockLineSet blockLineSet, string name, BBVector3[] positions) : base(4294967103u)
    {
      this.LineSet = blockLineSet;
      this.Name = name;
      this.SetContent(positions);
    }

    public U3DBlockLineSetContinuation(U3DBlockLineSet blockLineSet, string name, BBVector3[] positions, BBColor4[] diffuseColors) : base(4294967103u)
    {
      this.LineSet = blockLineSet;
      this.Name = name;
      this.SetContent(positions, diffuseColors);
    }

    /// <summary>
    /// Leaves lineDescriptions unset with both bounds at 0, so WriteData emits no descriptions
    /// until SetContent runs.
    /// </summary>
    public U3DBlockLineSetContinuation(U3DBlockLineSet blockLineSet, string name) : base(4294967103u)
    {
      this.LineSet = blockLineSet;
      this.Name = name;
    }

    /// <summary>
    /// Each position becomes one resolution step, and each odd step closes a line with the step
    /// before it. Example: 5 positions give 5 descriptions and LineCount 2, with lines (0,1) and
    /// (2,3); position 4 gets a description but no line.
    /// </summary>
    private void SetContent(BBVector3[] positions, BBColor4[] diffuseColors)
    {
      this.UpdatePositionQuantization(positions);
      this.chainIndex = 0u;
      this.startResolution = 0u;
      this.endResolution = (uint)positions.Length;
      this.LineSet.Positions = positions;
      this.LineSet.LineSetDescription.PositionCount = (uint)positions.Length;
      this.LineSet.PositionCount = this.LineSet.LineSetDescription.PositionCount;
      // diffuseColors must be non-null; its length becomes both the description's diffuse count
      // and the line set's.
      this.LineSet.DiffuseColors = diffuseColors;
      this.LineSet.LineSetDescription.DiffuseColorCount = (uint)diffuseColors.Length;
      this.LineSet.DiffuseCount = this.LineSet.LineSetDescription.DiffuseColorCount;
      uint resolutionCount = this.endResolution - this.startResolution;
      this.lineDescriptions = new U3DLineDescription[resolutionCount];
      this.LineSet.LineCount = resolutionCount / 2u;
      this.LineSet.LineInfo = new U3DNewLineInfo[this.LineSet.LineCount];
      this.LineSet.LineSetDescription.LineCount = this.LineSet.LineCount;
      int pointIndex = 0;
      for (uint resolution = this.startResolution; resolution < this.endResolution; resolution += 1u)
      {
        this.lineDescriptions[resolution - this.startResolution] = new U3DLineDescription(resolution);
        if (pointIndex % 2 != 0)
        {
          // The same pair of indices is also passed as the last two arguments.
          this.LineSet.LineInfo[pointIndex / 2] = new U3DNewLineInfo(resolution - 1u, resolution, resolution - 1u, resolution);
        }
        pointIndex++;
      }
    }

    /// <summary>
    /// Unlike the two-argument overload, this leaves LineSet.Positions, PositionCount and the
    /// diffuse data untouched and updates only the description counts, LineInfo and LineCount. An
    /// odd trailing position again gets a description but no line.
    /// </summary>
    public void SetContent(BBVector3[] positions)
    {
      this.UpdatePositionQuantization(positions);
      this.chainIndex = 0u;
      this.startResolution = 0u;
      this.endResolution = (uint)positions.Length;
      this.LineSet.LineSetDescription.PositionCount = (uint)positions.Length;
      this.LineSet.LineSetDescription.LineCount = (uint)positions.Length / 2u;
      uint resolutionCount = this.endResolution - this.startResolution;
      this.lineDescriptions = new U3DLineDescription[resolutionCount];
      this.LineSet.LineInfo = new U3DNewLineInfo[resolutionCount / 2u];
      this.LineSet.LineCount = resolutionCount / 2u;
      int pointIndex = 0;
      for (uint resolution = this.startResolution; resolution < this.endResolution; resolution += 1u)
      {
        this.lineDescriptions[resolution - this.startResolution] = new U3DLineDescription(resolution);
        if (pointIndex % 2 != 0)
        {
          this.LineSet.LineInfo[pointIndex / 2] = new U3DNewLineInfo(resolution);
        }
        pointIndex++;
      }
    }

    /// <summary>
    /// Builds a bounding box over all positions and tracks the largest absolute coordinate seen on
    /// either corner. The scale is the larger of the box diagonal and that coordinate, doubled and
    /// divided by 4.2949673E+09. Example: (1,2,3) and (-4,0,0) give corners (-4,0,0) and (1,2,3), a
    /// largest coordinate of 4 and a diagonal of √38 ≈ 6.16, so the scale is about 12.33 / 4.29e9 ≈
    /// 2.87e-9.
    /// </summary>
    private void UpdatePositionQuantization(BBVector3[] positions)
    {
      BBVector3 maxCorner = BBVector3.MinValue;
      BBVector3 minCorner = BBVector3.MaxValue;
      float maxAbsolute = float.MinValue;
      BBVector3[] array = positions;
      for (int i = 0; i < array.Length; i++)
      {
        BBVector3 position = array[i];
        minCorner = BBVector3.Minimize(minCorner, position);
        maxCorner = BBVector3.Maximize(maxCorner, position);
        if (Math.Abs(minCorner.X) > maxAbsolute)
        {
          maxAbsolute = (float)Math.Abs(minCorner.X);
        }
        if (Math.Abs(minCorner.Y) > maxAbsolute)
        {
          maxAbsolute = (float)Math.Abs(minCorner.Y);
        }
        if (Math.Abs(minCorner.Z) > maxAbsolute)
        {
          maxAbsolute = (float)Math.Abs(minCorner.Z);
        }
        if (Math.Abs(maxCorner.X) > maxAbsolute)
        {
          maxAbsolute = (float)Math.Abs(maxCorner.X);
        }
        if (Math.Abs(maxCorner.Y) > maxAbsolute)
        {
          maxAbsolute = (float)Math.Abs(maxCorner.Y);
        }
        if (Math.Abs(maxCorner.Z) > maxAbsolute)
        {
          maxAbsolute = (float)Math.Abs(maxCorner.Z);
        }
      }
      float diagonal = (float)(maxCorner - minCorner).Length();
      this.LineSet.InverseQuantizationValues.PositionInverseQuant = Math.Max(diagonal, maxAbsolute) * 2f / 4.2949673E+09f;
    }

    /// <summary>
    /// Serializes the whole block to measure it, so each call costs a full write of the data.
    /// </summary>
    public int CalculateDataSize()
    {
      byte[] array = this.SerializeBlockData();
      return array.Length;
    }

    /// <summary>
    /// The field order must match ParseData, and lineDescriptions must hold endResolution -
    /// startResolution entries.
    /// </summary>
    protected override void WriteData()
    {
      this.WriteString(this.Name);
      this.WriteU32(this.chainIndex);
      this.WriteU32(this.startResolution);
      this.WriteU32(this.endResolution);
      for (uint resolution = this.startResolution; resolution < this.endResolution; resolution += 1u)
      {
        this.lineDescriptions[resolution - this.startResolution].Write(this);
      }
    }

    protected override void ParseData()
    {
      try
      {
        this.Name = this.ReadString();
        this.chainIndex = this.ReadU32();
        // If the lookup does not return a line set, LineSet keeps its previous value and a debug
        // message is logged. If that value is null, reading PositionCount below throws, and the
        // catch logs it.
        U3DBlock resource = this.m_oU3DFile.GetResource(U3DResourceType.ModelRes, this.Name);
        if (resource is U3DBlockLineSet)
        {
          this.LineSet = resource as U3DBlockLineSet;
          (resource as U3DBlockLineSet).SetContinuation(this);
        }
        else
        {
          Logging.DoMessageDebug("Invalid LineSet");
        }
        this.startResolution = this.ReadU32();
        this.endResolution = this.ReadU32();
        // endResolution may equal the position count but not exceed it. On failure, parsing stops
        // and lineDescriptions stays unset. Example: start 0 and end 10 with 8 declared positions
        // is rejected.
        if (this.endResolution < this.startResolution || this.endResolution > this.LineSet.LineSetDescription.PositionCount)
        {
          Logging.DoMessageDebug("Invalid LineSet resolution range");
          return;
        }
        uint resolutionCount = this.endResolution - this.startResolution;
        this.lineDescriptions = new U3DLineDescription[resolutionCount];
        for (uint resolution = this.startResolution; resolution < this.endResolution; resolution += 1u)
        {
          this.lineDescriptions[resolution - this.startResolution] = new U3DLineDescription(this, resolution);
          // Called after every description, so any lines appended to the line set by then are
          // indexed before the next description is read.
          this.LineSet.UpdateConnectivity();
        }
        // The snapshot is taken after all descriptions are read; colors added to the list later do
        // not appear in the array.
        this.LineSet.DiffuseColors = this.LineSet.DiffuseColorsList.ToArray();
      }
      catch (Exception ex)
      {
        // Any exception ends parsing of this block with only a debug message, and the fields read
        // so far keep their values.
        Logging.DoMessageDebug("Invalid LineSet continuation: " + ex.Message);
      }
    }

    /// <summary>
    /// Returns black when the line set has no lines or positions, when pCurrPosInd is 0, or when
    /// the requested color kind has a count of 0. Otherwise it looks at the lines at pSplitPosInd
    /// whose other endpoint index is below pCurrPosInd. For each one it takes the DiffuseColorsList
    /// entry given by the line's color index at the split end, then averages them. Example: split
    /// position 5 linked to 2, 7 and 3 with pCurrPosInd 6 sums the colors of the lines to 2 and 3
    /// and scales by 1/2.
    /// </summary>
    public BBColor4 CalculatePredictedColorAtSplitPos(bool pDiffuse, uint pCurrPosInd, uint pSplitPosInd)
    {
      BBColor4 pColor = new BBColor4(0f, 0f, 0f);
      if (this.LineSet.LineSetDescription.LineCount == 0u || this.LineSet.LineSetDescription.PositionCount == 0u || pCurrPosInd == 0u || (this.LineSet.LineSetDescription.DiffuseColorCount == 0u && pDiffuse) || (this.LineSet.LineSetDescription.SpecularColorCount == 0u && !pDiffuse))
      {
        return pColor;
      }
      List<uint> connectedLines = this.LineSet.GetConnectedLines(pSplitPosInd);
      List<uint> connectedPositions = this.LineSet.GetConnectedPositions(pSplitPosInd);
      List<uint> previousLines = new List<uint>();
      List<uint> previousPositions = new List<uint>();
      if (connectedLines.Count == 0)
      {
        return pColor;
      }
      int previousCount = 0;
      // Index i addresses both lists, which relies on the analyzer adding to them in step.
      for (int i = 0; i < connectedLines.Count; i++)
      {
        if (connectedPositions[i] < pCurrPosInd)
        {
          previousLines.Add(connectedLines[i]);
          previousPositions.Add(connectedPositions[i]);
          previousCount++;
        }
      }
      if (previousCount == 0)
      {
        return pColor;
      }
      for (int j = 0; j < previousCount; j++)
      {
        U3DNewLineInfo lineInfo = this.LineSet.LineInfo[previousLines[j]];
        // Color index 0 belongs to the first endpoint and index 1 to the second, so the split
        // end's own color is taken.
        if (lineInfo.FirstPositionIndex == pSplitPosInd)
        {
          pColor += this.LineSet.DiffuseColorsList[(int)lineInfo.DiffuseColorIndices[0]];
        }
        else
        {
          pColor += this.LineSet.DiffuseColorsList[(int)lineInfo.DiffuseColorIndices[1]];
        }
      }
      pColor = BBColor4.Scale(pColor, 1f / (float)previousCount);
      return pColor;
    }

    public override string ToString()
    {
      return "Block LineSetContinuation: " + this.Name;
    }
  }
}
