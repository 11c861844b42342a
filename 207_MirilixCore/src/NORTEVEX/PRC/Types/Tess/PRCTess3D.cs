using System.Collections.Generic;
using Mirilix.Core.Utilities;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Tess
{
    ///
    /// <summary>
    ///             Class PRCTess3D.
    ///             Implements the <see cref="APRCTessBase" />
    ///             </summary>
    /// <seealso cref="APRCTessBase" />
    ///
    public class PRCTess3D : APRCTessBase
    {
        ///
        /// <summary>
        ///             Gets a value indicating whether this instance has faces.
        ///             </summary>
        /// <value><c>true</c> if this instance has faces; otherwise, <c>false</c>.</value>
        ///
        public bool HasFaces { get; private set; } = false;

        ///
        /// <summary>
        ///             Gets a value indicating whether this instance has loops.
        ///             </summary>
        /// <value><c>true</c> if this instance has loops; otherwise, <c>false</c>.</value>
        ///
        public bool HasLoops { get; private set; } = false;

        ///
        /// <summary>
        ///             Gets a value indicating whether [must calculate normals].
        ///             </summary>
        /// <value><c>true</c> if [must calculate normals]; otherwise, <c>false</c>.</value>
        ///
        public bool MustCalculateNormals { get; private set; } = false;

        /// <summary>
        /// Gets the normal recalculation flags.
        /// </summary>
        /// <value>The normal recalculation flags.</value>
        public byte NormalRecalculationFlags { get; private set; } = 0;

        /// <summary>
        /// Gets the crease angle.
        /// </summary>
        /// <value>The crease angle.</value>
        public double CreaseAngle { get; private set; } = 0.0;

        /// <summary>
        /// Gets the normal coord count.
        /// </summary>
        /// <value>The normal coord count.</value>
        public uint NormalCoordCount { get; private set; } = 0;

        /// <summary>
        /// Gets the normal coords.
        /// </summary>
        /// <value>The normal coords.</value>
        public double[] NormalCoords { get; private set; } = null;

        /// <summary>
        /// Gets the wire index count.
        /// </summary>
        /// <value>The wire index count.</value>
        public uint WireIndexCount { get; private set; } = 0;

        /// <summary>
        /// Gets the wire indices.
        /// </summary>
        /// <value>The wire indices.</value>
        public uint[] WireIndices { get; private set; } = null;

        /// <summary>
        /// Gets the triangulated index count.
        /// </summary>
        /// <value>The triangulated index count.</value>
        public uint TriangulatedIndexCount { get; private set; } = 0;

        /// <summary>
        /// Gets the triangulated indices.
        /// </summary>
        /// <value>The triangulated indices.</value>
        public uint[] TriangulatedIndices { get; private set; } = null;

        /// <summary>
        /// Gets the face tessellation count.
        /// </summary>
        /// <value>The face tessellation count.</value>
        public uint FaceTessellationCount { get; private set; } = 0;

        /// <summary>
        /// Gets the face tessellations.
        /// </summary>
        /// <value>The face tessellations.</value>
        public PRCTessFace[] FaceTessellations { get; private set; } = null;

        /// <summary>
        /// Gets the texture coord count.
        /// </summary>
        /// <value>The texture coord count.</value>
        public uint TextureCoordCount { get; private set; } = 0;

        /// <summary>
        /// Gets the texture coords.
        /// </summary>
        /// <value>The texture coords.</value>
        public double[] TextureCoords { get; private set; } = null;

        public BBVector3[] Positions { get; private set; } = null;
        public BBVector3[] Normals { get; private set; } = null;

        ///
        /// <summary>
        ///             Initializes a new instance of the <see cref="PRCTess3D"/> class.
        ///             </summary>
        ///
        public PRCTess3D() : base(172u)
        {
        }

        /// <summary>
        /// Builds a single-face mesh from vertices and triangle indices. Normals are left to be
        /// computed through MustCalculateNormals and the crease angle.
        /// </summary>
        public PRCTess3D(List<BBVector3> pVertices, int[] pIndices) : base(172u)
        {
            CoordinatesCount = (uint)pVertices.Count * 3;
            Coordinates = new double[CoordinatesCount];
            for (int i = 0; i < pVertices.Count; i++)
            {
                Coordinates[i * 3] = pVertices[i].X;
                Coordinates[i * 3 + 1] = pVertices[i].Y;
                Coordinates[i * 3 + 2] = pVertices[i].Z;
            }
            TriangulatedIndexCount = (uint)pIndices.Length;
            TriangulatedIndices = new uint[TriangulatedIndexCount];
            for (int j = 0; j < pIndices.Length; j++)
            {
                // Indices are stored as offsets into the flat coordinate array, so vertex 2
                // becomes 6, the position of its X value.
                TriangulatedIndices[j] = (uint)(pIndices[j] * 3);
            }
            FaceTessellationCount = 1u;
            FaceTessellations = new PRCTessFace[1];
            FaceTessellations[0] = new PRCTessFace(this);
            IsCalculated = false;
            HasFaces = false;
            HasLoops = false;
            NormalCoordCount = 0u;
            MustCalculateNormals = true;
            CreaseAngle = 25.8419;
            WireIndexCount = 0u;
            TextureCoordCount = 0u;
        }

        ///
        /// <summary>
        ///             Reads the specified PRC reader.
        ///             </summary>
        /// <param name="prcReader">The PRC reader.</param>
        /// <param name="pReadType">if set to <c>true</c> [p read type].</param>
        /// <returns>PRCTess3D.</returns>
        ///
        internal static PRCTess3D Read(PRCReader prcReader, bool pReadType = true)
        {
            if (pReadType && prcReader.ReadUnsignedInteger() != 172)
            {
                return null;
            }
            prcReader.Indent("Tess3D");
            PRCTess3D pRCTess3D = new PRCTess3D();

            pRCTess3D.FileStructure = prcReader.CurrentFileStructure;
            pRCTess3D.ReadBase(prcReader);
            pRCTess3D.Positions = new BBVector3[pRCTess3D.Coordinates.Length / 3];

            // Any trailing one or two coordinates that do not form a full point are ignored. After
            // the three reads j is one past Z, so j / 3 - 1 is the point index. For j = 6 this
            // gives point 1.
            for (int j = 0; j + 2 < pRCTess3D.Coordinates.Length;)
            {
                BBVector3 vec = default(BBVector3);
                vec.X = pRCTess3D.Coordinates[j++];
                vec.Y = pRCTess3D.Coordinates[j++];
                vec.Z = pRCTess3D.Coordinates[j++];

                pRCTess3D.Positions[(int)(j / 3) - 1] = vec;
            }
            pRCTess3D.HasFaces = prcReader.ReadBoolean("HasFaces");
            pRCTess3D.HasLoops = prcReader.ReadBoolean("HasLoops");
            pRCTess3D.MustCalculateNormals = prcReader.ReadBoolean("MustCalculateNormals");
            // The flags and crease angle are present in the stream only when this flag is set.
            // Write mirrors the same condition.
            if (pRCTess3D.MustCalculateNormals)
            {
                pRCTess3D.NormalRecalculationFlags =
                    prcReader.ReadCharacter("NormalRecalculationFlags");
                pRCTess3D.CreaseAngle = prcReader.ReadDouble("CreaseAngle");
            }
            pRCTess3D.NormalCoordCount = prcReader.ReadUnsignedInteger("NormalCoordCount");
            if (pRCTess3D.NormalCoordCount > 0)
            {
                List<double> normalCoords = new List<double>();
                for (long i = 0; i < pRCTess3D.NormalCoordCount; i++)
                {
                    normalCoords.Add(prcReader.ReadDouble());
                }
                pRCTess3D.NormalCoords = normalCoords.ToArray();
                pRCTess3D.Normals = new BBVector3[pRCTess3D.NormalCoords.Length / 3];

                for (int i = 0; i + 2 < pRCTess3D.NormalCoords.Length; i += 3)
                {
                    BBVector3 normal = default(BBVector3);
                    normal.X = pRCTess3D.NormalCoords[i];
                    normal.Y = pRCTess3D.NormalCoords[i + 1];
                    normal.Z = pRCTess3D.NormalCoords[i + 2];
                    pRCTess3D.Normals[i / 3] = normal;
                }
            }
            else
            {
                // With no stored normals, a single zero normal is used so that Normals is never
                // null or empty.
                pRCTess3D.Normals = new BBVector3[1];
                pRCTess3D.Normals[0] = BBVector3.Zero;
            }
            pRCTess3D.WireIndexCount = prcReader.ReadUnsignedInteger("WireIndexCount");
            List<uint> wireIndices = new List<uint>();
            for (long i = 0; i < pRCTess3D.WireIndexCount; i++)
            {
                wireIndices.Add(prcReader.ReadUnsignedInteger());
            }
            pRCTess3D.WireIndices = wireIndices.ToArray();
            pRCTess3D.TriangulatedIndexCount = prcReader.ReadUnsignedInteger("TriangulatedIndexCount");
            List<uint> triangulatedIndices = new List<uint>();
            // Triangle indices from the stream are used as they are read and are not divided by 3
            // here.
            for (long i = 0; i < pRCTess3D.TriangulatedIndexCount; i++)
            {
                triangulatedIndices.Add(prcReader.ReadUnsignedInteger());
            }
            pRCTess3D.TriangulatedIndices = triangulatedIndices.ToArray();

            pRCTess3D.FaceTessellationCount = prcReader.ReadUnsignedInteger("FaceTessellationCount");
            List<PRCTessFace> faceTessellations = new List<PRCTessFace>();
            for (long i = 0; i < pRCTess3D.FaceTessellationCount; i++)
            {
                prcReader.WriteString("TessFace " + i);
                faceTessellations.Add(PRCTessFace.Read(prcReader, pRCTess3D));
            }
            pRCTess3D.FaceTessellations = faceTessellations.ToArray();
            pRCTess3D.TextureCoordCount = prcReader.ReadUnsignedInteger("TextureCoordCount");
            List<double> textureCoords = new List<double>();
            for (long i = 0; i < pRCTess3D.TextureCoordCount; i++)
            {
                textureCoords.Add(
                    prcReader.ReadDouble("TextureCoord[" + i + "]"));
            }
            pRCTess3D.TextureCoords = textureCoords.ToArray();
            prcReader.Dedent("Tess3D");
            return pRCTess3D;
        }

        ///
        /// <summary>
        ///             Writes the specified p writer.
        ///             </summary>
        /// <param name="pWriter">The p writer.</param>
        ///
        internal override void Write(PRCWriter pWriter)
        {
            // Write puts out the fields in the order Read consumes them. It emits the type tag
            // itself, unlike WriteBase.
            pWriter.WriteUnsignedInteger(172u);
            WriteBase(pWriter);
            pWriter.WriteBoolean(HasFaces);
            pWriter.WriteBoolean(HasLoops);
            pWriter.WriteBoolean(MustCalculateNormals);
            if (MustCalculateNormals)
            {
                pWriter.WriteByte(NormalRecalculationFlags);
                pWriter.WriteDouble(CreaseAngle);
            }
            pWriter.WriteUnsignedInteger(NormalCoordCount);
            // Writing uses the count properties. Through the vertex constructor NormalCoords,
            // WireIndices and TextureCoords stay null, which is only harmless while their counts
            // remain 0.
            for (int i = 0; i < NormalCoordCount; i++)
            {
                pWriter.WriteDouble(NormalCoords[i]);
            }
            pWriter.WriteUnsignedInteger(WireIndexCount);
            for (int i = 0; i < WireIndexCount; i++)
            {
                pWriter.WriteUnsignedInteger(WireIndices[i]);
            }
            pWriter.WriteUnsignedInteger(TriangulatedIndexCount);
            for (int i = 0; i < TriangulatedIndexCount; i++)
            {
                pWriter.WriteUnsignedInteger(TriangulatedIndices[i]);
            }
            pWriter.WriteUnsignedInteger(FaceTessellationCount);
            for (int i = 0; i < FaceTessellationCount; i++)
            {
                FaceTessellations[i].Write(pWriter);
            }
            pWriter.WriteUnsignedInteger(TextureCoordCount);
            for (int i = 0; i < TextureCoordCount; i++)
            {
                pWriter.WriteDouble(TextureCoords[i]);
            }
        }
    }
}
