/*
 * Holds a 3D wire tessellation as polyline strips of colored positions, and moves it to and from
 * the PRC stream and into a renderable line part. Parse reads the base data, then resolves each
 * strip's coordinate offsets into positions at once, applying the join and close flags, and
 * finally reads optional per-point colors. Write emits the strips back as sequential offsets plus
 * the color flag. BuildPart expands the same strip lists into point pairs for a line list, so
 * those lists are the state all three paths share.
 */
using System.Collections.Generic;
using System.IO;
using SlimDX;
using DradeZa.PDFGraphics3D;
using SlimDX.Direct3D9;
using DradeZa.Annotations;

namespace Mirilix.PRC.Types.Tess
{
    public class PRCTess3DWire : APRCTessBase
    {
        /// <summary>
        /// One list per strip; entries are already-resolved positions with colors, not raw indices.
        /// It is null after the parameterless constructor until Parse fills it.
        /// </summary>
        private List<List<PositionColored>> _indices2D;
        public uint WireIndexCount { get; private set; }
        public bool HasVertexColors { get; private set; }
        public bool IsRGBA { get; private set; }
        public bool IsSegmentColor { get; private set; }
        public bool IsOptimized { get; private set; }

        public PRCTess3DWire() : base((uint)TESS_OBJECT_TYPE_ID.PRC_TYPE_TESS_3D_Wire)
        {
            WireIndexCount = 0;
            HasVertexColors = false;
            IsRGBA = false;
            IsSegmentColor = false;
            IsOptimized = false;

            _indices2D = null;
        }

        /// <summary>
        /// Wraps one strip holding every vertex of the lines and flattens the positions into
        /// Coordinates as x, y, z triples, so vertex i starts at offset i*3, matching the offsets
        /// Write produces for a single strip.
        /// </summary>
        public PRCTess3DWire(Part3DLines pLines) : base((uint)TESS_OBJECT_TYPE_ID.PRC_TYPE_TESS_3D_Wire)
        {
            WireIndexCount = 1;
            HasVertexColors = false;
            IsRGBA = false;
            IsSegmentColor = false;
            IsOptimized = false;

            _indices2D = new List<List<PositionColored>>(1);
            _indices2D.Add(new List<PositionColored>(pLines.Vertices));

            this.CoordinatesCount = (uint)pLines.Vertices.Length * 3;
            this.Coordinates = new double[CoordinatesCount];
            for(int i = 0; i < pLines.Vertices.Length; ++i)
            {
                this.Coordinates[i*3] = pLines.Vertices[i].Position.X;
                this.Coordinates[i*3 + 1] = pLines.Vertices[i].Position.Y;
                this.Coordinates[i*3 + 2] = pLines.Vertices[i].Position.Z;
            }
        }

        internal static PRCTess3DWire Parse(PRCReader pReader, bool pCheckTessType = true)
        {
            // When pCheckTessType is false the caller has already consumed the type id; on a
            // mismatch null is returned after the id has been read.
            if(pCheckTessType)
            {
                uint tessType = pReader.ReadUnsignedInteger();
                if(tessType != (uint)TESS_OBJECT_TYPE_ID.PRC_TYPE_TESS_3D_Wire)
                {
                    return null;
                }
            }

            pReader.Indent("Tess3DWire");

            PRCTess3DWire tessWire = new PRCTess3DWire();
            tessWire.ReadBase(pReader);

            // The stored count covers each strip header plus every index, which is why the strip
            // loop also advances i once per index read; for example headers 2 and 1 with their
            // indices give a count of 5.
            tessWire.WireIndexCount = pReader.ReadUnsignedInteger("WireIndexCount");
            tessWire._indices2D = new List<List<PositionColored>>();
            for(int i = 0; i < (int)tessWire.WireIndexCount; i++)
            {
                int lineStripCount = pReader.ReadInteger("LineStripCount[" + tessWire._indices2D.Count + "]");
                // The top four bits of the header are flags and the low 28 bits are the index
                // count.
                uint flags = ((uint)lineStripCount) & 0xF0000000;
                lineStripCount &= 0x0FFFFFFF;

                List<PositionColored> wireIndexList = new List<PositionColored>();
                // Flag 0x20000000 joins this strip to the previous one by prepending its last
                // position; it is skipped for the first strip or when the previous strip is empty.
                if((flags & 0x20000000) > 0 && tessWire._indices2D.Count > 0 && tessWire._indices2D[tessWire._indices2D.Count - 1].Count > 0)
                {
                    wireIndexList.Add(new PositionColored(tessWire._indices2D[tessWire._indices2D.Count - 1][tessWire._indices2D[tessWire._indices2D.Count-1].Count - 1].Position));
                    pReader.WriteString("duplicating last point of previouse line segment to connect the segments");
                }

                for(int j = 0; j < lineStripCount; ++j)
                {
                    int index = pReader.ReadInteger("WireIndex[" + tessWire._indices2D.Count + ", " + j + "]");
                    i++;

                    // Indices are offsets into the flat coordinate array that point at an x
                    // component, so the largest valid one is Length - 3; a null array rejects
                    // every index.
                    if(tessWire.Coordinates == null || index < 0 || index > tessWire.Coordinates.Length - 3)
                    {
                        throw new InvalidDataException("WireIndex " + index + " is outside the coordinate array");
                    }

                    Vector3 pos = new Vector3((float)tessWire.Coordinates[index], (float)tessWire.Coordinates[index + 1], (float)tessWire.Coordinates[index + 2]);
                    wireIndexList.Add(new PositionColored(pos));
                }

                // Flag 0x10000000 closes the loop by repeating the strip's first position, which
                // is the prepended join point when one was added.
                if((flags & 0x10000000) > 0 && wireIndexList.Count > 0)
                {
                    wireIndexList.Add(new PositionColored(wireIndexList[0].Position));
                    pReader.WriteString("duplicating first point in line segment to close the loop");
                }

                tessWire._indices2D.Add(wireIndexList);
            }

            tessWire.HasVertexColors = pReader.ReadBoolean("HasVertexColors");
            if(tessWire.HasVertexColors)
            {
                tessWire.IsRGBA = pReader.ReadBoolean("IsRGBA");
                tessWire.IsSegmentColor = pReader.ReadBoolean("IsSegmentColor");
                tessWire.IsOptimized = pReader.ReadBoolean("IsOptimized");

                // Only the non-optimized layout is decoded; the duplicated join and closing points
                // sit in the lists, so each of them also consumes a color entry here.
                if(!tessWire.IsOptimized)
                {
                    int byteCount = tessWire.IsRGBA ? 4 : 3;
                    int lastColor = 0;

                    bool isFirst = true;
                    for(int k = 0; k < tessWire._indices2D.Count; ++k)
                    {
                        List<PositionColored> list = tessWire._indices2D[k];
                        bool reuseColor = false;
                        for(int j = 0; j < list.Count; ++j)
                        {
                            // Only the very first point of the whole wire reads a color
                            // unconditionally; every later point, across strips, is preceded by a
                            // boolean telling whether it repeats the previous color.
                            if(isFirst)
                            {
                                list[j] = new PositionColored(list[j].Position, tessWire.ReadColor(pReader, byteCount));
                                isFirst = false;
                            }
                            else
                            {
                                reuseColor = pReader.ReadBoolean();
                                if(reuseColor)
                                {
                                    list[j] = new PositionColored(list[j].Position, lastColor);
                                }
                                else
                                {
                                    list[j] = new PositionColored(list[j].Position, tessWire.ReadColor(pReader, byteCount));
                                }
                            }
                            // lastColor is taken before the override below, so the next point's
                            // reuse flag refers to the color actually read for this point.
                            lastColor = list[j].DiffuseColor;

                            // The last point of a strip with two or more points takes the color of
                            // the point before it.
                            if(j == list.Count - 1 && j > 0)
                            {
                                list[j] = new PositionColored(list[j].Position, list[j - 1].DiffuseColor);
                            }

                            pReader.WriteString("strip[" + k + "][" + j + "]:" + (reuseColor ? "*" : " ") + "\t" + list[j].Position + "\t" + new Color4(list[j].DiffuseColor).ToString());
                        }

                    }

                }
            }

            pReader.Dedent("Tess3DWire");

            return tessWire;
        }

        /// <summary>
        /// Returns a packed ARGB value; three bytes give an opaque color, and four are read in r,
        /// g, b, a order and passed to Color4 alpha first. Any other count yields 0.
        /// </summary>
        private int ReadColor(PRCReader pReader, int pByteCount)
        {
            if(pByteCount == 3)
            {
                byte r = pReader.ReadCharacter();
                byte g = pReader.ReadCharacter();
                byte b = pReader.ReadCharacter();
                return new Color4((float)r / 255.0f, (float)g / 255.0f, (float)b / 255.0f).ToArgb();
            }
            if(pByteCount == 4)
            {
                byte r = pReader.ReadCharacter();
                byte g = pReader.ReadCharacter();
                byte b = pReader.ReadCharacter();
                byte a = pReader.ReadCharacter();
                return new Color4((float)a / 255.0f, (float)r / 255.0f, (float)g / 255.0f, (float)b / 255.0f).ToArgb();
            }
            return 0;
        }

        internal override void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger((uint)TESS_OBJECT_TYPE_ID.PRC_TYPE_TESS_3D_Wire);
            WriteBase(pWriter);

            // The written count covers each strip header and its indices.
            uint wireIndexCount = 0;
            // The guard keeps the null strip list of the parameterless constructor from being
            // enumerated; WireIndexCount itself is only tested for zero and the written value is
            // recomputed. Two strips of 2 and 3 points give 3 + 4 = 7.
            if(WireIndexCount > 0)
                foreach(List<PositionColored> strip in _indices2D)
                    wireIndexCount += (uint)strip.Count + 1;
            pWriter.WriteUnsignedInteger(wireIndexCount);
            int pointOffset = 0;
            for(int i = 0; wireIndexCount > 0 && i < _indices2D.Count; ++i)
            {
                int listCount = _indices2D[i].Count;
                // The header is written without flags, so join and closing points are written back
                // as ordinary indices.
                pWriter.WriteInteger(listCount);
                for(int j = 0; j < listCount; ++j)
                {
                    // Indices continue from the previous strip, so the strips are taken to lie
                    // one after another in Coordinates.
                    pWriter.WriteInteger((pointOffset + j) * 3);
                }
                // Offsets for strips of 2 and 3 points come out as 0 and 3, then 6, 9 and 12.
                pointOffset += listCount;
            }

            // Note that even if there are colors, they are not serialized
            pWriter.WriteBoolean(HasVertexColors);
        }

        internal override APart3D BuildPart(Device pDevice, Annotation3D pAnnotation3D, string pParentName, Matrix pParentTransform, ModelVisible pVisibility, List<Shader3D> pShaders=null)
        {
            List<PositionColored> vertices = new List<PositionColored>();
            // Each strip of n points yields n - 1 segments as consecutive point pairs for a line
            // list, so single-point strips add nothing and separate strips are never bridged to
            // each other.
            for(int i = 0; i < _indices2D.Count; ++i)
            {
                for(int j = 1; j < _indices2D[i].Count; ++j)
                {
                    vertices.Add(_indices2D[i][j-1]);
                    vertices.Add(_indices2D[i][j]);
                }
            }

            return new Part3DLines(pDevice, pAnnotation3D, pParentName + "line", vertices.ToArray(), pParentTransform, ModelVisible.FrontAndBack);
        }
    }
}
