/*
 * Reads and writes wire tessellations: polylines built from indices into the flat coordinate array
 * inherited from the base tessellation, with optional per-point colors. Read checks type code 175,
 * reads the base, then decodes strip headers whose top four bits are flags and whose low 28 bits
 * are a point count, expanding the continuation and loop-closing flags into duplicated points.
 * With no indices, all coordinates form one strip. When colors are present and not optimized, they
 * are read per point, with a one-bit shortcut that repeats the previous color. Write emits headers
 * and sequential indices but no colors.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX.Meshing;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Tess
{
    public class PRCTess3DWire : APRCTessBase
    {
        /// <summary>
        /// Total of strip headers plus indices, not the number of strips.
        /// </summary>
        public uint WireIndexCount { get; private set; }
        public List<List<PositionColor>> LineStrips;
        public bool HasVertexColors { get; private set; }
        public bool IsRGBA { get; private set; }
        public bool IsSegmentColor { get; private set; }
        public bool IsOptimized { get; private set; }

        public PRCTess3DWire() : base((uint)175u)
        {
            WireIndexCount = 0;
            HasVertexColors = false;
            IsRGBA = false;
            IsSegmentColor = false;
            IsOptimized = false;
            LineStrips = null;
        }

        /// <summary>
        /// When pReadType is false, the caller has already consumed the type code; a mismatching
        /// code returns null after consuming it.
        /// </summary>
        internal static PRCTess3DWire Read(PRCReader prcReader, bool pReadType = true)
        {
            if (pReadType && prcReader.ReadUnsignedInteger(null) != (uint)175u)
                return null;

            prcReader.Indent("Tess3DWire");
            PRCTess3DWire tessWire = new PRCTess3DWire();
            tessWire.ReadBase(prcReader);
            tessWire.WireIndexCount = prcReader.ReadUnsignedInteger("WireIndexCount");

            tessWire.LineStrips = new List<List<PositionColor>>();
            // j counts every index as well as each header, which is why the inner loop also
            // increments it. Example: WireIndexCount 7 covers strips of 3 and 2 points (3+1 +
            // 2+1).
            for (uint j = 0; j < tessWire.WireIndexCount; j++)
            {
                var lineStripCount = prcReader.ReadUnsignedInteger("LineStripCount[" + tessWire.LineStrips.Count + "]");
                // The top four bits are flags, and the low 28 bits give the number of indices in
                // this strip.
                var tags = (lineStripCount & 0xF0000000u);
                lineStripCount &= 0x0FFFFFFFu;

                var lineStrip = new List<PositionColor>();
                // Continuation flag: the strip starts with a copy of the previous strip's last
                // point so consecutive strips join; the flag is ignored when there is no non-empty
                // previous strip.
                if ((tags & 0x20000000u) > 0
                    && tessWire.LineStrips.Count > 0
                    && tessWire.LineStrips[tessWire.LineStrips.Count - 1].Count > 0)
                {
                    lineStrip.Add(new PositionColor(tessWire.LineStrips[tessWire.LineStrips.Count - 1][tessWire.LineStrips[tessWire.LineStrips.Count - 1].Count - 1].Position));
                    prcReader.WriteString("duplicating last point of previouse line segment to connect the segments");
                }

                for (uint i = 0; i < lineStripCount; i++)
                {
                    var wireIndex = prcReader.ReadUnsignedInteger("WireIndex[" + tessWire.LineStrips.Count + ", " + i + "]");
                    j++;
                    // Indices are component offsets into Coordinates. An index whose triple would
                    // run past the array is skipped, leaving the strip shorter than its count.
                    if ((long)wireIndex + 2 < tessWire.Coordinates.Length)
                    {
                        var coordinate = new BBVector3(tessWire.Coordinates[wireIndex], tessWire.Coordinates[wireIndex + 1], tessWire.Coordinates[wireIndex + 2]);
                        lineStrip.Add(new PositionColor(coordinate));
                    }
                }

                // Closing flag: the first point is repeated at the end of the strip.
                if ((tags & 0x10000000u) > 0 && lineStrip.Count > 0)
                {
                    lineStrip.Add(new PositionColor(lineStrip[0].Position));
                    prcReader.WriteString("duplicating first point in line segment to close the loop");
                }

                tessWire.LineStrips.Add(lineStrip);
            }

            // With no indices, consecutive coordinate triples, bounded by both CoordinatesCount
            // and the array length, form a single strip.
            if (tessWire.WireIndexCount == 0)
            {
                var lineStrip = new List<PositionColor>();
                for (int i = 0; i + 2 < tessWire.CoordinatesCount && i + 2 < tessWire.Coordinates.Length; i += 3)
                {
                    var coordinate = new BBVector3(tessWire.Coordinates[i], tessWire.Coordinates[i + 1], tessWire.Coordinates[i + 2]);
                    lineStrip.Add(new PositionColor(coordinate));
                }
                tessWire.LineStrips.Add(lineStrip);
            }

            tessWire.HasVertexColors = prcReader.ReadBoolean("HasVertexColors");

            if (tessWire.HasVertexColors)
            {
                tessWire.IsRGBA = prcReader.ReadBoolean("IsRGBA");
                tessWire.IsSegmentColor = prcReader.ReadBoolean("IsSegmentColor");
                tessWire.IsOptimized = prcReader.ReadBoolean("IsOptimized");

                //In PRC, some values are omitted in some cases
                if (!tessWire.IsOptimized)
                {
                    var stride = tessWire.IsRGBA ? 4 : 3;

                    // Carries the last read color across strips, so the first point of a later
                    // strip can repeat it.
                    var color = BBColor4.Black;
                    bool first = true;
                    // Colors are read for every point in LineStrips, including the points
                    // duplicated by the continuation and closing flags.
                    for (int i = 0; i < tessWire.LineStrips.Count; i++)
                    {
                        var strip = tessWire.LineStrips[i];
                        bool isShort;
                        for (int j = 0; j < strip.Count; j++)
                        {
                            isShort = false;

                            // Only the very first point overall always reads a full color; each
                            // later point first reads a flag, where true means reuse the previous
                            // color.
                            if (first == true)
                            {
                                strip[j] = new PositionColor(strip[j].Position, tessWire.ReadColor(prcReader, stride));
                                first = false;
                            }
                            else
                            {
                                isShort = prcReader.ReadBoolean(null);
                                if (isShort == true)
                                {
                                    strip[j] = new PositionColor(strip[j].Position, color);
                                }
                                else
                                {
                                    strip[j] = new PositionColor(strip[j].Position, tessWire.ReadColor(prcReader, stride));
                                }
                            }
                            // Saved before the overwrite below, so a following short entry repeats
                            // the color that was read, not the copied one.
                            color = strip[j].Color;

                            // The last point of a strip with at least two points takes the
                            // previous point's color, overriding the value just read.
                            if (j > 0 && j == strip.Count - 1)
                            {
                                strip[j] = new PositionColor(strip[j].Position, strip[j - 1].Color);
                            }
                            prcReader.WriteString("strip[" + i + "][" + j + "]:" + (isShort == true ? "*" : " ") + "\t" + strip[j].Position + "\t" + strip[j].Color.ToString());
                        }
                    }
                }
            }

            prcReader.Dedent("Tess3DWire");
            return tessWire;
        }

        /// <summary>
        /// Reads one byte per channel and scales it to 0–1, so 255 gives 1.0 and 128 about 0.502.
        /// RGBA bytes arrive as r, g, b, a, but BBColor4 receives alpha first. A stride other than
        /// 3 or 4 reads nothing and returns 0.
        /// </summary>
        private int ReadColor(PRCReader prcReader, int pStride)
        {
            switch (pStride)
            {
                case 3:
                    {
                        var br = prcReader.ReadCharacter(null);
                        var bg = prcReader.ReadCharacter(null);
                        var bb = prcReader.ReadCharacter(null);
                        return new BBColor4((float)br / 255, (float)bg / 255, (float)bb / 255).ToArgb();
                    }
                case 4:
                    {
                        var br = prcReader.ReadCharacter(null);
                        var bg = prcReader.ReadCharacter(null);
                        var bb = prcReader.ReadCharacter(null);
                        var ba = prcReader.ReadCharacter(null);
                        return new BBColor4((float)ba / 255, (float)br / 255, (float)bg / 255, (float)bb / 255).ToArgb();
                    }
            }
            return 0;
        }

        /// <summary>
        /// Writes one index per point, continuing from the previous strip, so the strips are
        /// taken to lie one after another in the coordinate array. The written count covers each
        /// strip header and its indices.
        /// </summary>
        internal override void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger((uint)175u);
            WriteBase(pWriter);
            uint wireIndexCount = 0;
            // Only wires that had indices get strip headers; otherwise 0 is written, and a reader
            // rebuilds one strip from the coordinates.
            if (WireIndexCount > 0)
                foreach (var strip in LineStrips)
                    wireIndexCount += (uint)strip.Count + 1;
            pWriter.WriteUnsignedInteger(wireIndexCount);

            int pointOffset = 0;
            for (int j = 0; wireIndexCount > 0 && j < LineStrips.Count; j++)
            {
                var lineStripCount = LineStrips[j].Count;
                // Headers carry no flag bits, so points duplicated on read by the continuation and
                // closing flags are written as ordinary indices.
                pWriter.WriteInteger(lineStripCount);

                for (int i = 0; i < lineStripCount; i++)
                {
                    // Example: strips of 3 and 2 points write the offsets 0, 3, 6 and then 9, 12.
                    pWriter.WriteInteger((pointOffset + i) * 3);
                }
                pointOffset += lineStripCount;
            }

            pWriter.WriteBoolean(HasVertexColors);

            if (HasVertexColors)
            {
                //Writing vertex colors is not supported
                throw new NotSupportedException("Writing wire vertex colors is not supported.");
            }
        }
    }
}
