/*
 * Represents a 3D tessellation: flat vertex coordinates inherited from APRCTessBase, optional
 * normals, wire and triangle index arrays, per-face records and texture coordinates. ReadPRCTess3D
 * fills these in stream order and also unpacks coordinates and normals into BBVector3 arrays.
 * Write emits the same fields in the same order after the 172 tag. The list-based constructor
 * builds a mesh from vertices and indices, with a single face record pointing back at the new
 * object, and flags it for normal recalculation.
 */
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.PRC.Types.Tess
{
    public class PRCTess3D : APRCTessBase
    {
        bool mbHasFaces = false;
        bool mbHasLoops = false;
        bool mbMustCalculateNormals = false;
        /// <summary>
        /// Read and written only when MustCalculateNormals is true, together with CreaseAngle.
        /// </summary>
        byte mNormalRecalculationFlags = 0x0;
        double mdCreaseAngle = 0;
        uint muNormalCoordCount = 0;
        /// <summary>
        /// Flat x, y, z triples; this stays null when NormalCoordCount is zero.
        /// </summary>
        double[] mdNormalCoords = null;
        uint muWireIndexCount = 0;
        uint[] muWireIndices = null;
        uint muTriangulatedIndexCount = 0;
        /// <summary>
        /// These are offsets into Coordinates, not vertex numbers, which is why the list
        /// constructor multiplies each vertex index by 3.
        /// </summary>
        uint[] muTriangulatedIndices = null;
        uint muFaceTessellationCount = 0;
        PRCTessFace[] moFaceTessellations = null;
        uint muTextureCoordCount = 0;
        double[] mdTextureCoords = null;

        /// <summary>
        /// Coordinates regrouped as vectors, filled only by ReadPRCTess3D.
        /// </summary>
        BBVector3[] moPositions;
        /// <summary>
        /// Filled only by ReadPRCTess3D. It holds a single zero vector when the stream carries no
        /// normal coordinates.
        /// </summary>
        BBVector3[] moNormals;

        #region Public Properties

        public bool HasFaces
        {
            get { return mbHasFaces; }
            private set { mbHasFaces = value; }
        }

        public bool HasLoops
        {
            get { return mbHasLoops; }
            private set { mbHasLoops = value; }
        }

        public bool MustCalculateNormals
        {
            get { return mbMustCalculateNormals; }
            private set { mbMustCalculateNormals = value; }
        }

        public byte NormalRecalculationFlags
        {
            get { return mNormalRecalculationFlags; }
            private set { mNormalRecalculationFlags = value; }
        }

        public double CreaseAngle
        {
            get { return mdCreaseAngle; }
            private set { mdCreaseAngle = value; }
        }

        public uint NormalCoordCount
        {
            get { return muNormalCoordCount; }
            private set { muNormalCoordCount = value; }
        }

        public double[] NormalCoords
        {
            get { return mdNormalCoords; }
            private set { mdNormalCoords = value; }
        }

        public uint WireIndexCount
        {
            get { return muWireIndexCount; }
            private set { muWireIndexCount = value; }
        }

        public uint[] WireIndices
        {
            get { return muWireIndices; }
            private set { muWireIndices = value; }
        }

        public uint TriangulatedIndexCount
        {
            get { return muTriangulatedIndexCount; }
            private set { muTriangulatedIndexCount = value; }
        }

        public uint[] TriangulatedIndices
        {
            get { return muTriangulatedIndices; }
            private set { muTriangulatedIndices = value; }
        }

        public uint FaceTessellationCount
        {
            get { return muFaceTessellationCount; }
            private set { muFaceTessellationCount = value; }
        }

        public PRCTessFace[] FaceTessellations
        {
            get { return moFaceTessellations; }
            private set { moFaceTessellations = value; }
        }

        public uint TextureCoordCount
        {
            get { return muTextureCoordCount; }
            private set { muTextureCoordCount = value; }
        }

        public double[] TextureCoords
        {
            get { return mdTextureCoords; }
            private set { mdTextureCoords = value; }
        }

        public BBVector3[] Positions
        {
            get { return moPositions; }
            private set { moPositions = value; }
        }

        public BBVector3[] Normals
        {
            get { return moNormals; }
            private set { moNormals = value; }
        }

        #endregion

        #region Constructors

        public PRCTess3D()
            : base(172u)
        {
            this.HasFaces = false;
            this.HasLoops = false;
            this.MustCalculateNormals = false;
            this.NormalRecalculationFlags = 0;
            this.CreaseAngle = 0;
            this.NormalCoordCount = 0;
            this.NormalCoords = null;
            this.WireIndexCount = 0;
            this.WireIndices = null;
            this.TriangulatedIndexCount = 0;
            this.TriangulatedIndices = null;
            this.FaceTessellationCount = 0;
            this.FaceTessellations = null;
            this.TextureCoordCount = 0;
            this.TextureCoords = null;
        }

        /// <summary>
        /// Entries of pIndices are positions in pVertices, and no range check is made on them here.
        /// </summary>
        public PRCTess3D(List<BBVector3> pVertices, int[] pIndices)
            : base(172u)
        {
            // compute dense coordinate array
            this.CoordinatesCount = (uint)(pVertices.Count * 3);

            // Vertex i occupies slots 3i, 3i+1 and 3i+2; for example, two vertices give six
            // doubles.
            this.Coordinates = new double[this.CoordinatesCount];

            for (int iVert = 0; iVert < pVertices.Count; ++iVert)
            {
                this.Coordinates[iVert * 3]     = pVertices[iVert].X;
                this.Coordinates[iVert * 3 + 1] = pVertices[iVert].Y;
                this.Coordinates[iVert * 3 + 2] = pVertices[iVert].Z;
            }

            this.TriangulatedIndexCount = (uint)pIndices.Length;
            this.TriangulatedIndices = new uint[this.TriangulatedIndexCount];
            for (int i = 0; i < pIndices.Length; ++i)
            {
                // A vertex index becomes its coordinate offset, so vertex 2 maps to 6, where its X
                // starts.
                this.TriangulatedIndices[i] = (uint)(pIndices[i] * 3);
            }
            this.FaceTessellationCount = 1;
            this.FaceTessellations = new PRCTessFace[1];
            // One face record covers the whole mesh and is given a reference to this tessellation
            // after its coordinates and indices are set.
            this.FaceTessellations[0] = new PRCTessFace(this);

            // set up the rest
            this.IsCalculated = false;
            this.HasFaces = false;
            this.HasLoops = false;
            this.NormalCoordCount = 0;
            // Normals are not supplied, so recalculation is requested. Because of this, Write also
            // emits NormalRecalculationFlags, which is 0 from its initializer, and CreaseAngle.
            this.MustCalculateNormals = true;
            this.CreaseAngle = 25.8419;
            this.WireIndexCount = 0;
            // Wire, normal and texture arrays stay null, and Write never indexes them because
            // their counts are zero and its loops do not run.
            this.TextureCoordCount = 0;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// With bCheckHex true, a tag is read first and any value other than 172 returns null, with
        /// that value already consumed from the stream. ReadTessType passes false because it has
        /// already read the tag.
        /// </summary>
        internal static PRCTess3D ReadPRCTess3D(PRCReader pReader, 
                                                bool bCheckHex = true)
        {
            // http://www.prcformat.com/table-of-contents/analytical/tess/3d-tess/

            if (bCheckHex && pReader.ReadUnsignedInteger() != 172u)
            { return null; }

            pReader.Indent("Tess3D");

            PRCTess3D oResult = new PRCTess3D();
            oResult.FileStructure = pReader.CurrentFileStructure;
            // Reads the calculated flag and coordinates before any of this class's own fields,
            // matching the WriteBase call in Write.
            oResult.ReadBase(pReader);

            // Integer division drops a trailing partial triple: 10 coordinates give 3 positions,
            // and the loop below ignores the tenth value.
            oResult.Positions = new BBVector3[oResult.CoordinatesCount / 3];
            int iCrd=0;

            while (iCrd + 2 < oResult.CoordinatesCount)
            {
                BBVector3 v = new BBVector3();
                v.X = oResult.Coordinates[iCrd++];
                v.Y = oResult.Coordinates[iCrd++];
                v.Z = oResult.Coordinates[iCrd++];
                // iCrd has just advanced by 3, so iCrd/3 - 1 is the index of the triple. After
                // reading values 0 through 2, iCrd is 3 and the vector goes to slot 0.
                oResult.Positions[iCrd/3 - 1] = v;
            }
                
            oResult.HasFaces = pReader.ReadBoolean("HasFaces");
            oResult.HasLoops = pReader.ReadBoolean("HasLoops");
            oResult.MustCalculateNormals = pReader.ReadBoolean("MustCalculateNormals");
            // Flags and crease angle are present only when normals must be recalculated. Reading
            // them unconditionally would misalign every later field.
            if (oResult.MustCalculateNormals)
            {
                oResult.NormalRecalculationFlags = pReader.ReadCharacter("NormalRecalculationFlags");
                oResult.CreaseAngle = pReader.ReadDouble("CreaseAngle");
            }
            oResult.NormalCoordCount = pReader.ReadUnsignedInteger("NormalCoordCount");
            // All normal doubles are read first, then grouped into vectors the same way as
            // positions, with a trailing partial triple left out of Normals.
            if (oResult.NormalCoordCount > 0)
            {
                oResult.NormalCoords = new double[oResult.NormalCoordCount];

                oResult.Normals = new BBVector3[oResult.NormalCoordCount / 3];
                for (int i = 0; i < oResult.NormalCoordCount; ++i)
                {
                    oResult.NormalCoords[i] = pReader.ReadDouble();
                }
                for (int i = 0; i + 2 < oResult.NormalCoordCount; i += 3)
                {
                    BBVector3 v = new BBVector3();
                    v.X = oResult.NormalCoords[i];
                    v.Y = oResult.NormalCoords[i + 1];
                    v.Z = oResult.NormalCoords[i + 2];
                    oResult.Normals[i / 3] = v;
                }

            }
            else
            {
                // With no normals in the stream, a single zero vector is stored so that Normals is
                // not null after reading, while NormalCoords stays null.
                oResult.Normals = new BBVector3[1];
                oResult.Normals[0] = BBVector3.Zero;
            }

            oResult.WireIndexCount = pReader.ReadUnsignedInteger("WireIndexCount");
            oResult.WireIndices = new uint[oResult.WireIndexCount];
            for (int i = 0; i < oResult.WireIndexCount; ++i)
            {
                oResult.WireIndices[i] = pReader.ReadUnsignedInteger();
            }
            oResult.TriangulatedIndexCount = pReader.ReadUnsignedInteger("TriangulatedIndexCount");
            oResult.TriangulatedIndices = new uint[oResult.TriangulatedIndexCount];
            for (int i = 0; i < oResult.TriangulatedIndexCount; ++i)
            {
                oResult.TriangulatedIndices[i] = pReader.ReadUnsignedInteger();
            }
            oResult.FaceTessellationCount = pReader.ReadUnsignedInteger("FaceTessellationCount");
            oResult.FaceTessellations = new PRCTessFace[oResult.FaceTessellationCount];
            // Each face is read with a reference to the tessellation being built, whose
            // coordinates, normals and indices are already loaded at this point.
            for (int i = 0; i < oResult.FaceTessellationCount; ++i)
            {
                pReader.WriteString("TessFace " + i);
                oResult.FaceTessellations[i] = PRCTessFace.Read(pReader,
                                                                oResult);
            }
            oResult.TextureCoordCount = pReader.ReadUnsignedInteger("TextureCoordCount");
            oResult.TextureCoords = new double[oResult.TextureCoordCount];
            for (int i = 0; i < oResult.TextureCoordCount; ++i)
            {
                oResult.TextureCoords[i] = pReader.ReadDouble("TextureCoord[" + i + "]");
            }

            pReader.Dedent("Tess3D");
            return oResult;
        }

        /// <summary>
        /// Writes the tag itself, then the fields in exactly the order ReadPRCTess3D reads them, so
        /// any change to one side must be made to the other.
        /// </summary>
        internal override void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(172u);

            WriteBase(pWriter);

            pWriter.WriteBoolean(this.HasFaces);
            pWriter.WriteBoolean(this.HasLoops);
            pWriter.WriteBoolean(this.MustCalculateNormals);

            // Mirrors the conditional read, so flags and crease angle appear in the stream only
            // after a true recalculation flag.
            if (this.MustCalculateNormals)
            {
                pWriter.WriteByte(this.NormalRecalculationFlags);
                pWriter.WriteDouble(this.CreaseAngle);
            }

            pWriter.WriteUnsignedInteger(this.NormalCoordCount);
            for (int i = 0; i < this.NormalCoordCount; ++i)
            {
                pWriter.WriteDouble(this.NormalCoords[i]);
            }

            pWriter.WriteUnsignedInteger(this.WireIndexCount);
            for (int i = 0; i < this.WireIndexCount; ++i)
            {
                pWriter.WriteUnsignedInteger(WireIndices[i]);
            }

            pWriter.WriteUnsignedInteger(this.TriangulatedIndexCount);
            for (int i = 0; i < this.TriangulatedIndexCount; ++i)
            {
                pWriter.WriteUnsignedInteger(TriangulatedIndices[i]);
            }

            pWriter.WriteUnsignedInteger(this.FaceTessellationCount);
            // FaceTessellations must hold at least FaceTessellationCount non-null entries, since
            // each one is asked to write itself.
            for (uint i = 0; i < this.FaceTessellationCount; ++i)
            {
                this.FaceTessellations[i].Write(pWriter);
            }

            pWriter.WriteUnsignedInteger(this.TextureCoordCount);
            for (int i = 0; i < this.TextureCoordCount; ++i)
            {
                pWriter.WriteDouble(TextureCoords[i]);
            }
        }

        #endregion
    }
}
