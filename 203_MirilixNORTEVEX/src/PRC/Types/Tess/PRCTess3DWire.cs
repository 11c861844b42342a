/*
 * Reads and writes a wire tessellation as strips of points taken from the base coordinate array.
 * Read decodes one counted stream of strip headers and indices. A header's flag bits can prepend
 * the previous strip's last point or append the strip's first point. Optional per-point colours
 * then follow in strip order, each either read or repeated. Write emits a plain sequential layout
 * with no flags and throws if vertex colours are requested.
 */
using Mirilix.NORTEVEX.Meshing;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;

namespace Mirilix.NORTEVEX.PRC.Types.Tess
{
    /// <summary>
    /// Represents a wire/skeleton/line 3D entity.
    /// </summary>
    public class PRCTess3DWire : APRCTessBase
    {
    
        /// <summary>
        /// Each LineStrip is a list of positions with their colors.
        /// </summary>
        public List<List<PositionColor>> LineStrips;

        /// <summary>
        /// Total number of wire index entries, strip counts included. 
        /// </summary>
        public uint WireIndexCount { get; private set; }
        /// <summary>
        /// Boolean, true if Points have colors.
        /// </summary>
        public bool HasVertexColors { get; private set; }
        /// <summary>
        /// IsRGBA, IsSegmentColor and IsOptimized are read only when HasVertexColors is true and
        /// otherwise stay false.
        /// </summary>
        public bool IsRGBA { get; private set; }
        public bool IsSegmentColor { get; private set; }
        public bool IsOptimized { get; private set; }

        /// <summary>
        /// Passes type code 175 to the base class; LineStrips stays null until Read fills it.
        /// </summary>
        public PRCTess3DWire()
            : base(175u)
        {
            WireIndexCount = 0u;
            HasVertexColors = false;
            IsRGBA = false;
            IsSegmentColor = false;
            IsOptimized = false;
            LineStrips = null;
        }

        /// <summary>
        /// Reads an entire tessellation from a reader feed. 
        /// </summary>
        [SuppressMessage("Minor Code Smell", "S127:\"for\" loop stop conditions should be invariant", Justification = "Native does."), SuppressMessage("Major Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Ported code.")]
        internal static PRCTess3DWire Read(PRCReader pReader, bool doBaseTypeCheck = true)
        {
            // With the check on, a different type code consumes one integer and returns null; with
            // it off, the caller has already read the code.
            if (doBaseTypeCheck && pReader.ReadUnsignedInteger(null) != 175) return null; // TESS_3D_WIRE_BASE_TYPE = 175

            pReader.Indent("Tess3DWire");

            var wire = new PRCTess3DWire();
            wire.ReadBase(pReader);


            wire.WireIndexCount = pReader.ReadUnsignedInteger(nameof(WireIndexCount));

            // Zero when the base coordinates are missing, which makes any later index fail the
            // range check.
            int coordinateCount = wire.Coordinates?.Count() ?? 0;
            wire.LineStrips = new List<List<PositionColor>>();
            // j counts every entry of the stream, advanced once here for each header and once
            // inside the inner loop for each index.
            for (int j = 0; j < (long)(ulong)wire.WireIndexCount; j++)
            {
                int num = pReader.ReadInteger("LineStripCount[" + wire.LineStrips.Count + "]");
                // The upper four bits of the header are flags and the lower 28 bits are the number
                // of indices that follow.
                uint num2 = (uint)(num & -268435456);
                num &= 268435455;
                List<PositionColor> vertexList = new List<PositionColor>();
                if ((num2 & 536870912) > 0)
                {
                    if (wire.LineStrips.Count == 0 || wire.LineStrips[wire.LineStrips.Count - 1].Count == 0)
                    {
                        throw new InvalidDataException("Wire line strip is connected to a previous line strip that has no points.");
                    }
                    // Only the position is copied; colour is assigned later, when vertex colours
                    // are read.
                    vertexList.Add(new PositionColor(wire.LineStrips[wire.LineStrips.Count - 1][wire.LineStrips[wire.LineStrips.Count - 1].Count - 1].Position));
                    pReader.WriteString("duplicating last point of previouse line segment to connect the segments");
                }
                for (int k = 0; k < num; k++)
                {
                    // Each index is the offset of an x,y,z triple in the flat coordinate array, so
                    // index 6 reads Coordinates[6..8].
                    int num3 = pReader.ReadInteger("WireIndex[" + wire.LineStrips.Count + ", " + k + "]");
                    j++;
                    // The highest valid index is the count minus three, so all three components
                    // exist; with 9 coordinates, index 6 passes and 7 throws.
                    if (num3 < 0 || num3 > coordinateCount - 3)
                    {
                        throw new InvalidDataException("Wire index " + num3 + " is outside the coordinate array.");
                    }
                    BBVector3 v = new BBVector3(wire.Coordinates[num3], wire.Coordinates[num3 + 1], wire.Coordinates[num3 + 2]);
                    vertexList.Add(new PositionColor(v));
                }
                // The closing point copies vertexList[0], which is the prepended point when the
                // connect flag was also set.
                if ((num2 & 268435456) > 0)
                {
                    vertexList.Add(new PositionColor(vertexList[0].Position));
                    pReader.WriteString("duplicating first point in line segment to close the loop");
                }
                wire.LineStrips.Add(vertexList);
            }

            wire.HasVertexColors = pReader.ReadBoolean(nameof(HasVertexColors));
            if (wire.HasVertexColors)
            {
                wire.IsRGBA = pReader.ReadBoolean(nameof(IsRGBA));
                wire.IsSegmentColor = pReader.ReadBoolean(nameof(IsSegmentColor));
                wire.IsOptimized = pReader.ReadBoolean(nameof(IsOptimized));

                // With IsOptimized set, no colour data is read and positions keep their default
                // colour.
                if (!wire.IsOptimized)
                {
                    //read vertex colors

                    int colorchannels = wire.IsRGBA ? 4 : 3;
                    BBColor4 prevColor = BBColor4.Black;
                    bool first = true;

                    for (int strip = 0; strip < wire.LineStrips.Count; strip++)
                    {
                        var lineStrip = wire.LineStrips[strip];
                        bool same = false;

                        for (int li = 0; li < lineStrip.Count; li++)
                        {
                            // Only the very first point of the whole wire reads a colour outright;
                            // every later point reads a flag for reusing the previous colour,
                            // including the duplicated connect and close points.
                            if (first)
                            {
                                var prcColor = wire.ReadColor(pReader, colorchannels);
                                lineStrip[li] = new PositionColor(lineStrip[li].Position, prcColor);
                                first = false;
                            }
                            else
                            {
                                same = pReader.ReadBoolean(null);
                                if (same)
                                {
                                    lineStrip[li] = new PositionColor(lineStrip[li].Position, prevColor);
                                }
                                else
                                {
                                    var prcColor = wire.ReadColor(pReader, colorchannels);
                                    lineStrip[li] = new PositionColor(lineStrip[li].Position, prcColor);
                                }
                            }

                            // Captured before the last-point overwrite below, so the next strip's
                            // reuse flag refers to the colour actually read for this point.
                            prevColor = lineStrip[li].Color;

                            // A strip's last point takes the colour of the point before it,
                            // whatever was read for it.
                            if (li > 0 && li == lineStrip.Count - 1)
                            {
                                lineStrip[li] = new PositionColor(lineStrip[li].Position, lineStrip[li - 1].Color);
                            }

                            pReader.WriteString($"strip[{strip}][{li}]:{(same ? "*" : " ")}\t{lineStrip[li].Position}\t{lineStrip[li].Color}");                            
                        }                       
                    }
                }
            }

            pReader.Dedent("Tess3DWire");
            return wire;
        }

        /// <summary>
        /// Reads unsigned bytes, scales each by 1/255 and packs the colour with ToArgb; a 3-channel
        /// read consumes three bytes and a 4-channel read consumes four.
        /// </summary>
        private int ReadColor(PRCReader reader, int colorchannels)
        {
            if (colorchannels == 3)
            {
                byte b1 = reader.ReadCharacter(null);
                byte b2 = reader.ReadCharacter(null);
                byte b3 = reader.ReadCharacter(null);
                return new BBColor4(b1 / (float)byte.MaxValue, b2 / (float)byte.MaxValue, b3 / (float)byte.MaxValue).ToArgb();
            }
            else if (colorchannels == 4)
            {
                byte b1 = reader.ReadCharacter(null);
                byte b2 = reader.ReadCharacter(null);
                byte b3 = reader.ReadCharacter(null);
                byte b4 = reader.ReadCharacter(null);
                // The fourth byte read is passed as the first constructor argument, ahead of the
                // first three.
                return new BBColor4(b4 / (float)byte.MaxValue, b1 / (float)byte.MaxValue, b2 / (float)byte.MaxValue, b3 / (float)byte.MaxValue).ToArgb();
            }
            // Any channel count other than 3 or 4 reads nothing and returns 0.
            return 0;
        }

        /// <summary>
        /// Writes each strip as a count followed by indices that continue from the previous
        /// strip. This assumes the points were stored consecutively in Coordinates, and no flags
        /// are ever written. The written count covers each strip header and its indices.
        /// </summary>
        internal override void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(175); // TESS_3D_WIRE_BASE_TYPE = 175
            WriteBase(pWriter);

            // The sum is recomputed from LineStrips and not taken from the stored value; strips of
            // 3 and 2 points give 3+1 + 2+1 = 7. When the stored count is zero, nothing is counted
            // and no strips are written.
            uint wireIndexCount = 0;
            if (WireIndexCount > 0)
                foreach (var strip in LineStrips)
                    wireIndexCount += (uint)strip.Count + 1;
            pWriter.WriteUnsignedInteger(wireIndexCount);

            int pointOffset = 0;
            for (int i = 0; wireIndexCount > 0 && i < LineStrips.Count; i++)
            {
                int count = LineStrips[i].Count;
                pWriter.Write(count);

                for (int j = 0; j < count; j++)
                {
                    // Indices are multiplied by three to address the flat array; with strips of 3
                    // and 2 points, the written indices are 0, 3, 6 and then 9, 12.
                    pWriter.Write((pointOffset + j) * 3);
                }
                pointOffset += count;
            }

            pWriter.Write(HasVertexColors);
            if (HasVertexColors)
            {
                // The true flag has already been written when this throws, so the writer holds a
                // partial record.
                throw new NotSupportedException("Writing wire vertex colors is not supported.");
            }

        }
    }
}
