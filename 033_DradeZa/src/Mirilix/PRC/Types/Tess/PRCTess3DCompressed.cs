/*
 * Parses, writes and decodes a compressed PRC tessellation with type tag 173, and builds a
 * Direct3D9 mesh from it. Read fills the flat arrays, or the constructor does so by running
 * PRCTess3DCompressedMeshProcessor over an existing mesh, and BuildPart must come after either one
 * because it walks those arrays. BuildPart runs a stack of tasks over one shared TaskState whose
 * cursors only move forward. A NewTriangleTask reads a triangle from scratch, an
 * ExtendTriangleTask builds one across an edge of an earlier triangle, and each pushes tasks for
 * the neighbors that its EdgeStatus byte requests. BuildMeshPN or BuildMeshPNT then merges
 * identical corners into vertex and index buffers, and recomputes normals with the crease angle
 * when none were stored.
 */
using System;
using System.Collections.Generic;
using SlimDX;
using Mirilix.PRC.Content.Data;
using DradeZa.PDFGraphics3D;
using SlimDX.Direct3D9;
using DradeZa.Annotations;
using Color = SlimDX.Color4; // I need a color class for my debug work.
using Mirilix;
using Mirilix.Framework;
using Mirilix.Common.Utility;

namespace Mirilix.PRC.Types.Tess
{
    /// <summary>
    /// Holds one compressed tessellation: quantized point deltas, per-triangle edge and face data,
    /// point reference flags, and optional blocks for normals, colors, line attributes, texture and
    /// behaviors. A flag read just before each optional block guards it.
    /// </summary>
    public class PRCTess3DCompressed : APRCTessBase
    {
        /// <summary>
        /// Near-zero threshold for vector lengths. CreateLocalAxes and the extend task's frame
        /// builder treat any norm below it as degenerate and fall back to another axis.
        /// </summary>
        internal static double ZERO = 1e-6;
        private static double f_gammaMin = 6e-3;
        private static float POINT_SIZE = 0.0003f;
        private static int LINE_WIDTH = 1;
        /// <summary>
        /// Shared by all instances. BuildPart reads it and then increments it, so each built part
        /// gets a name suffix one higher than the one before.
        /// </summary>
        public static int tess3DCount = 0;
        public bool HasFaces { get; private set; }
        /// <summary>
        /// Quantization step: Read multiplies every integer in Points by it to get vPoints, e.g.
        /// 1500 × 0.001 = 1.5.
        /// </summary>
        public double Tolerance { get; private set; } // x1 < tolerance -> x1 = x2
        public float[] Origin { get; private set; }
        /// <summary>
        /// Flattened integer coordinate triples, one triple for each new vertex the decoder
        /// creates, used only after scaling into vPoints.
        /// </summary>
        public int[] Points { get; private set; }
        /// <summary>
        /// Scaled copy of Points, built only in Read. Each new vertex made during decoding consumes
        /// exactly one entry, so vertex indices stay below its count, and TriangleEdgeID uses that
        /// count as a multiplier.
        /// </summary>
        public List<PRCVector3d> vPoints { get; private set; }
        /// <summary>
        /// One byte per triangle in decoding order. Bit 1 requests a neighbor across the triangle's
        /// right edge and bit 2 one across its left edge. The array length is the triangle count.
        /// </summary>
        public byte[] EdgeStatus { get; private set; }
        /// <summary>
        /// Face id of each triangle in decoding order. Read requires every entry to lie in [0,
        /// length) and sizes the per-face arrays as the largest id plus one.
        /// </summary>
        public int[] TriangleFaces { get; private set; }
        public uint PointIsReferencedCount { get; private set; }
        /// <summary>
        /// One flag per vertex slot the decoder fills. True takes the next PointReferences entry as
        /// an existing vertex; false builds a new vertex from the next vPoints entry.
        /// </summary>
        public bool[] PointIsReferenced { get; private set; }
        /// <summary>
        /// Number of true flags in PointIsReferenced, counted in Read. When it is above 3, both
        /// Read and Write use the compressed form of PointReferences.
        /// </summary>
        public uint ReferencedPointCount { get; private set; }
        public byte[] CharacterArrayCompressed { get; private set; }
        public byte[] CharacterArray { get; private set; }
        /// <summary>
        /// Indices into the decoded vertex list, consumed in order each time a point flag is true.
        /// </summary>
        public int[] PointReferences { get; private set; }
        /// <summary>
        /// True means no normals are stored and mesh building derives them from geometry using the
        /// crease angle. False means normals are decoded from NormalBinaryData and NormalAngles.
        /// </summary>
        public bool MustRecalculateNormals { get; private set; }
        /// <summary>
        /// Number of triangles to decode. It starts as the EdgeStatus length, is cut to the count
        /// actually decoded when decoding stops early, and becomes the mesh face count.
        /// </summary>
        private int _oldTriangleCount;
        /// <summary>
        /// Per-triangle orientation flags. They are read from the stream when normals are
        /// recalculated, and refilled during decoding when normals are stored.
        /// </summary>
        private bool[] _normalIsReversed;
        /// <summary>
        /// Face count derived in Read. Write emits this many per-face flags in the color and
        /// line-attribute blocks.
        /// </summary>
        private int _oldFaceCount;
        /// <summary>
        /// Crease angle in degrees. Mesh building turns its cosine into the threshold passed to
        /// SharedCorner when normals are recomputed.
        /// </summary>
        private double _creaseAngle;
        /// <summary>
        /// Bit width of each quantized normal angle. ReadNormalAngle maps a value v to π/2 · v /
        /// (2^bits − 1).
        /// </summary>
        public byte NormalAngleBitCount { get; private set; }
        public uint NormalBinaryDataCount { get; private set; }
        /// <summary>
        /// Stream of single-bit normal flags, read strictly in order by
        /// TaskState.ReadBoolNormalBinaryData.
        /// </summary>
        public bool[] NormalBinaryData { get; private set; }
        public short[] NormalAngles { get; private set; }
        /// <summary>
        /// Per face. True means all triangles of the face share one normal, which is read once.
        /// </summary>
        public bool[] IsFacePlanar { get; private set; }
        public bool IsPointColor { get; private set; }
        public bool[] IsPointColorOnFace { get; private set; }
        public byte[] PointColors { get; private set; }
        public bool IsMultipleLineAttribute { get; private set; }
        public bool[] IsMultipleLineAttributeOnFace { get; private set; }
        public short[] LineAttributes { get; private set; }
        public bool HasNoTexture { get; private set; }
        public PRCCompressedTextureParameter CompressedTextureParameter { get; private set; }
        public bool AllFacesHaveTexture { get; private set; }
        public bool[] FaceHasTexture { get; private set; }
        public bool HasBehaviors { get; private set; }
        public byte[] Behaviors { get; private set; }

        /// <summary>
        /// Empty instance for Read to fill; the type tag 173 goes to the base.
        /// </summary>
        public PRCTess3DCompressed()
            : base(173u)
        {
        }

        /// <summary>
        /// Builds compressed data from a rendered mesh by handing its vertices and indices to
        /// PRCTess3DCompressedMeshProcessor and copying the arrays it produces. The result asks
        /// readers to recalculate normals and carries no point colors, texture or behaviors.
        /// </summary>
        public PRCTess3DCompressed(Part3DMesh pMesh)
            : base(173u)
        {
            IsCalculated = false;
            // The tolerance actually kept is the one assigned from the bounding box diagonal
            // further down.
            Tolerance = pMesh.BoundingDiameter / 1e7;

            Vector3 vMin;
            Vector3 vMax;
            List<Vector3> vertexPositions = pMesh.GetVertices(out vMin, out vMax);
            int[] indices = pMesh.GetIndices();
            // Origin stays (0,0,0), so BuildPart adds no local translation for this data.
            this.Origin = new float[3];

            // The quantization step is one millionth of the bounding box diagonal, e.g. a diagonal
            // of 10 gives 1e-5.
            Tolerance = (vMax - vMin).Length() / 1e6f;
            PRCTess3DCompressedMeshProcessor cmp = new PRCTess3DCompressedMeshProcessor(this.Tolerance, vertexPositions, new List<int>(indices));
            cmp.CreateMesh();
            this.Points = cmp.Points.ToArray();
            this.EdgeStatus = cmp.EdgeStatus.ToArray();
            HasFaces = true;
     
            // All entries are zero, so every triangle belongs to face 0. The length matches the
            // triangle count carried by EdgeStatus.
            this.TriangleFaces = new int[this.EdgeStatus.Length];
            this.PointIsReferencedCount = (uint)cmp.PointIsReferenced.Count;
            this.PointIsReferenced = cmp.PointIsReferenced.ToArray();
            this.PointReferences = cmp.PointReferences.ToArray();
            this.ReferencedPointCount = (uint)this.PointReferences.Length;
            this._normalIsReversed = cmp.NormalIsReversed.ToArray();
            // No normals are encoded, so the normal block Write emits is the reversal flags, the
            // crease angle and a zero flags byte.
            MustRecalculateNormals = true;
            this._creaseAngle = 45.0f;  // default in compressed prc 
            IsPointColor = false;
            IsMultipleLineAttribute = false;
            // The single entry -1 fails BuildPart's non-negative style index test, so no shader is
            // created from it.
            LineAttributes = new short[] { -1 };
            HasNoTexture = true;
            HasBehaviors = false;
        }

        /// <summary>
        /// Parses the fields in a fixed order. Each conditional block depends on a flag read just
        /// before it, so the order cannot change. With pReadType true the tag is read first, and
        /// any value other than 173 returns null. An oversized point flag count or an out-of-range
        /// face id throws.
        /// </summary>
        public static PRCTess3DCompressed Read(PRCReader prcReader, bool pReadType)
        {
            if (pReadType)
            {
                uint sig = prcReader.ReadUnsignedInteger("Tess3DCompressed" + " (==" + 173 + ")");
                if (sig != 173u)
                {
                    return null;
                }
            }
            prcReader.Indent("Tess3DCompressed");
            PRCTess3DCompressed tCompressed = new PRCTess3DCompressed();
            tCompressed.FileStructure = prcReader.CurrentFileStructure;
            tCompressed.IsCalculated = prcReader.ReadBoolean("IsCalculated");
            tCompressed.HasFaces = prcReader.ReadBoolean("HasFaces");
            tCompressed.Tolerance = prcReader.ReadDouble("Tolerance");
            tCompressed.Origin = new float[3];
            for (int i = 0; i < 3; i++)
            {
                tCompressed.Origin[i] = prcReader.ReadFloatAsBytes("Origin[" + i + "]");
            }
            tCompressed.Points = prcReader.ReadCompressedIntegerArray();
            tCompressed.vPoints = new List<PRCVector3d>(tCompressed.Points.Length);
            // Dequantizes each integer triple times Tolerance into one point. A trailing partial
            // triple is dropped by the integer division, e.g. 7 integers give 2 points.
            for (int i = 0; i < tCompressed.Points.Length / 3; i++)
            {
                tCompressed.vPoints.Add(new PRCVector3d((tCompressed.Points[i * 3] * tCompressed.Tolerance), (tCompressed.Points[i * 3 + 1] * tCompressed.Tolerance), (tCompressed.Points[i * 3 + 2] * tCompressed.Tolerance)));
            }

            // The width argument 2 matches the one Write passes for this array.
            tCompressed.EdgeStatus = prcReader.ReadCharacterArray(2);
            tCompressed.TriangleFaces = prcReader.ReadCompressedIndiceArray();
            // Decoding is set to produce one triangle per EdgeStatus entry.
            tCompressed._oldTriangleCount = tCompressed.EdgeStatus.Length;

            tCompressed.ReferencedPointCount = 0;
            tCompressed.PointIsReferencedCount = prcReader.ReadUnsignedInteger("PointIsReferencedCount");
            // every triangle consumes at most three point reference flags
            if (tCompressed.PointIsReferencedCount > 3L * tCompressed.EdgeStatus.Length)
            {
                throw new Exception("point is referenced count out of range: " + tCompressed.PointIsReferencedCount + " > " + (3L * tCompressed.EdgeStatus.Length));
            }
            tCompressed.PointIsReferenced = new bool[tCompressed.PointIsReferencedCount];
            // Counts the true flags, e.g. flags T, F, T give ReferencedPointCount 2, the number of
            // references the decoder will consume.
            for (int i = 0; i < tCompressed.PointIsReferencedCount; i++)
            {
                tCompressed.PointIsReferenced[i] = prcReader.ReadBoolean();
                if (tCompressed.PointIsReferenced[i]) tCompressed.ReferencedPointCount++;

            }
            prcReader.WriteString("ReferencedPointCount: " + (tCompressed.ReferencedPointCount).ToString());
            try
            {
                // The compressed form is chosen when there are more than 3 references. A read
                // failure is logged to the reader output and rethrown.
                tCompressed.PointReferences = prcReader.ReadCompressedIndiceArrayCompressedOverride(tCompressed.ReferencedPointCount > 3);
            }
            catch (Exception ex)
            {
                prcReader.WriteString(ex.Message);
                throw;
            }
            // numFaces becomes the largest face id plus one, e.g. ids 0, 0, 2, 1 give 3. Ids
            // outside [0, triangle count) throw.
            int numFaces = 0;
            for (int i = 0; i < tCompressed.TriangleFaces.Length; i++)
            {
                if (tCompressed.TriangleFaces[i] < 0 || tCompressed.TriangleFaces[i] >= tCompressed.TriangleFaces.Length)
                {
                    throw new Exception("triangle face index out of range: " + tCompressed.TriangleFaces[i] + " >= " + tCompressed.TriangleFaces.Length);
                }
                if (tCompressed.TriangleFaces[i] > numFaces)
                    numFaces = tCompressed.TriangleFaces[i];
            }
            numFaces++;
            tCompressed._oldFaceCount = numFaces;
            // One reversal flag per triangle, read only in the recalculate-normals branch.
            tCompressed._normalIsReversed = new bool[tCompressed.TriangleFaces.Length];
            tCompressed.MustRecalculateNormals = prcReader.ReadBoolean("MustRecalculateNormals");
            if (tCompressed.MustRecalculateNormals)
            {
                Redline.DoMessage("Recalculate", "Normals");
                for (int i = 0; i < tCompressed.TriangleFaces.Length; i++)
                    tCompressed._normalIsReversed[i] = prcReader.ReadBoolean();
                tCompressed._creaseAngle = prcReader.ReadDouble("CreaseAngle");
                // The flags byte is read to stay in step with the stream and is not kept; Write
                // emits 0 in its place.
                prcReader.ReadCharacter("NormalRecalculationFlags");

            }
            else
            {
                Redline.DoMessage("Stored", "Normals");
                // Stored normals come as the bit width, the bit count, the bits themselves, the
                // angle array, then one planar flag per face.
                tCompressed.NormalAngleBitCount = prcReader.ReadCharacter("NormalAngleBitCount");
                tCompressed.NormalBinaryDataCount = prcReader.ReadUnsignedInteger("NormalBinaryDataCount");
                List<bool> normalBinaryData = new List<bool>();
                for (uint i = 0; i < tCompressed.NormalBinaryDataCount; i++)
                {
                    normalBinaryData.Add(prcReader.ReadBoolean());
                }
                tCompressed.NormalBinaryData = normalBinaryData.ToArray();
                tCompressed.NormalAngles = prcReader.ReadShortArray(tCompressed.NormalAngleBitCount);
                tCompressed.IsFacePlanar = new bool[numFaces];
                for (int i = 0; i < numFaces; i++)
                {
                    tCompressed.IsFacePlanar[i] = prcReader.ReadBoolean();
                }
            }
            // Optional point colors: one flag per face, then a width-8 character array.
            tCompressed.IsPointColor = prcReader.ReadBoolean("IsPointColor");
            if (tCompressed.IsPointColor)
            {
                tCompressed.IsPointColorOnFace = new bool[numFaces];
                for (int i = 0; i < numFaces; i++)
                {
                    tCompressed.IsPointColorOnFace[i] = prcReader.ReadBoolean();
                }

                tCompressed.PointColors = prcReader.ReadCharacterArray(8);
            }
            tCompressed.IsMultipleLineAttribute = prcReader.ReadBoolean("IsMultipleLineAttribute");
            if (tCompressed.IsMultipleLineAttribute)
            {
                tCompressed.IsMultipleLineAttributeOnFace = new bool[numFaces];
                for (int i = 0; i < numFaces; i++)
                {
                    tCompressed.IsMultipleLineAttributeOnFace[i] = prcReader.ReadBoolean();
                }
            }
            // Line attributes are always present, read with width 16. BuildPart turns each valid
            // entry into a style shader.
            tCompressed.LineAttributes = prcReader.ReadShortArray(16);
            // The texture block is present only when HasNoTexture is false: the parameter set,
            // then either one flag for all faces or one flag per face.
            tCompressed.HasNoTexture = prcReader.ReadBoolean("HasNoTexture");
            if (!tCompressed.HasNoTexture)
            {
                tCompressed.CompressedTextureParameter = PRCCompressedTextureParameter.Read(prcReader);
                tCompressed.AllFacesHaveTexture = prcReader.ReadBoolean("AllFacesHaveTexture");
                if (!tCompressed.AllFacesHaveTexture)
                {
                    tCompressed.FaceHasTexture = new bool[numFaces];
                    for (int i = 0; i < numFaces; i++)
                    {
                        tCompressed.FaceHasTexture[i] = prcReader.ReadBoolean();
                    }
                }
            }
            // Behaviors are read as a width-8 array only when flagged.
            tCompressed.HasBehaviors = prcReader.ReadBoolean("HasBehaviors");
            if (tCompressed.HasBehaviors)
            {
                tCompressed.Behaviors = prcReader.ReadCharacterArray(8);

            }
            prcReader.Dedent("Tess3DCompressed");

            return tCompressed;
        }

        /// <summary>
        /// Emits the tag and then each field it writes in the sequence Read consumes them. Each
        /// conditional block therefore follows the flag that announces it.
        /// </summary>
        internal override void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(173u);
            pWriter.Write(IsCalculated);
            pWriter.Write(HasFaces);
            pWriter.Write(Tolerance);
            for (int i = 0; i < 3; i++)
                pWriter.WriteFloatAsBytes(Origin[i]);
            pWriter.Write(Points);
            pWriter.Write(EdgeStatus, 2);
            pWriter.Write(TriangleFaces);
            pWriter.WriteUnsignedInteger(PointIsReferencedCount);
            // Only the first PointIsReferencedCount flags are written, matching the count written
            // just before.
            for (int i = 0; i < PointIsReferencedCount; i++)
                pWriter.Write(PointIsReferenced[i]);
            // Uses the same more-than-3 rule as Read to choose the compressed reference form.
            pWriter.Write(PointReferences, (ReferencedPointCount > 3));
            pWriter.Write(MustRecalculateNormals);
            if (MustRecalculateNormals)
            {
                // One flag per entry of _normalIsReversed; Read expects one per triangle.
                for (int i = 0; i < _normalIsReversed.Length; i++)
                    pWriter.Write(_normalIsReversed[i]);
                pWriter.Write(_creaseAngle);
                pWriter.WriteByte(0); // no special normals recaluclatin
            }
            else
            {
                pWriter.WriteByte(NormalAngleBitCount);
                pWriter.WriteUnsignedInteger(NormalBinaryDataCount);
                for (int i = 0; i < NormalBinaryDataCount; i++)
                    pWriter.Write(NormalBinaryData[i]);
                pWriter.Write(NormalAngles, NormalAngleBitCount);
                for (int i = 0; i < IsFacePlanar.Length; i++)
                    pWriter.Write(IsFacePlanar[i]);
            }
            pWriter.Write(IsPointColor);
            if (IsPointColor)
            {
                // _oldFaceCount comes from Read. An instance built from a mesh has it at zero and
                // writes no per-face flags here.
                for (int i = 0; i < _oldFaceCount; i++)
                    pWriter.Write(false); // assume no point collors on face
                pWriter.Write(PointColors, 8);
            }
            pWriter.Write(IsMultipleLineAttribute);
            if (IsMultipleLineAttribute)
            {
                for (int i = 0; i < _oldFaceCount; i++)
                    pWriter.Write(false); // assume it is only one line attribute on all faces
            }
            pWriter.Write(LineAttributes, 16); // assume only one line attribuet
            pWriter.Write(HasNoTexture);
            pWriter.Write(HasBehaviors);
            if (HasBehaviors)
            {
                pWriter.Write(Behaviors, 8); // [0xFF,0xFF] = all show
            }
        }

        /// <summary>
        /// Builds a renderable part: resolves shaders, decodes all triangles into a TaskState,
        /// builds a Direct3D9 mesh, and wraps it with the Origin translation applied before the
        /// parent transform.
        /// </summary>
        internal override APart3D BuildPart(Device pDevice, Annotation3D pAnnotation3D, string pParentName, Matrix pParentTransform, ModelVisible pVisibility, List<Shader3D> pShaders = null)
        {
            Vector3 origin = new Vector3(this.Origin[0], this.Origin[1], this.Origin[2]);
            // SlimDX matrices use row vectors, so translation * parent applies the Origin offset
            // first and the parent transform second.
            Matrix translation = Matrix.Translation(origin);
            Matrix transform = translation * pParentTransform;
            List<Shader3D> shaders = null;
            // Without caller shaders, one shader is created per line attribute that is a valid
            // index into the global style list; other entries are skipped.
            if (pShaders == null)
            {
                shaders = new List<Shader3D>(LineAttributes.Length);
                for (int i = 0; i < LineAttributes.Length; i++)
                {
                    if (LineAttributes[i] >= 0 && LineAttributes[i] < this.FileStructure.FileStructureGlobals.GlobalData.Styles.Count)
                    {
                        shaders.Add(this.FileStructure.FileStructureGlobals.GlobalData.Styles[LineAttributes[i]].CreateShader(pDevice));
                    }
                }
            }
            else
            {
                shaders = pShaders;
            }
            // An empty list becomes null, so Part3DMesh receives no shaders.
            if (shaders.Count == 0) shaders = null;
            // Decoding starts with one new-triangle task. Each task adds at most one triangle and
            // may push tasks for its neighbors.
            TaskState ts = new TaskState(this);
            ts.Tasks.Push(new NewTriangleTask(ts));
            try
            {
                // Runs until the expected triangle count is reached. When the stack runs dry
                // early, a fresh NewTriangleTask is pushed, which reads a triangle without
                // building it on a shared edge.
                while (ts.Tasks.Count > 0 && ts.TriangleIndex < _oldTriangleCount)
                {
                    int ret = ts.Tasks.Pop().Execute();
                    // -1 signals a degenerate triangle: decoding ends, and the mesh keeps only the
                    // triangles completed so far.
                    if (ret == -1)
                    {
                        _oldTriangleCount = ts.TriangleIndex;
                        break;
                    }
                    if (ts.Tasks.Count == 0 && ts.TriangleIndex < _oldTriangleCount)
                    {
                        ts.Tasks.Push(new NewTriangleTask(ts));
                    }

                }

            }
            catch (Exception)
            {
                // Any exception, such as a cursor running past an array, also truncates the mesh
                // to the triangles completed so far instead of failing the part.
                _oldTriangleCount = ts.TriangleIndex;
            }
            Mesh mesh = this.BuildMesh(pDevice, ts, shaders);
            string part3dname = pParentName;
            // The parent name is replaced by a counter-based name taken from tess3DCount.
            part3dname = "Tess3Dcompressed" + (tess3DCount++).ToString();

            APart3D part3d = new Part3DMesh(pAnnotation3D,
                "Tess3D" + part3dname,
                mesh,
                transform,
                pVisibility, shaders);
            return part3d;
        }

        /// <summary>
        /// Returns PN for position plus normal and PNT when texture data exists. It returns none
        /// when no vertex was decoded, which makes BuildMesh return null.
        /// </summary>
        private PRCTess3D.MeshType BuildMeshType(PRCTess3DCompressed.TaskState ts)
        {
            if (ts.VertexList.Count > 0)
            {
                if (HasNoTexture)
                    return PRCTess3D.MeshType.PN;
                else
                    return PRCTess3D.MeshType.PNT;
            }
            return PRCTess3D.MeshType.none;
        }

        private Mesh BuildMesh(Device pDevice, PRCTess3DCompressed.TaskState ts, List<Shader3D> shaders)
        {
            switch (BuildMeshType(ts))
            {
                case PRCTess3D.MeshType.PN:
                    return this.BuildMeshPN(pDevice, ts);
                case PRCTess3D.MeshType.PNT:
                    return this.BuildMeshPNT(pDevice, ts, shaders);
                case PRCTess3D.MeshType.none:
                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds a position-and-normal mesh. Each distinct pair of normal index and position index
        /// becomes one vertex. When no normals were decoded, face normals are computed and vertices
        /// are split where the crease grouping separates their corners.
        /// </summary>
        private Mesh BuildMeshPN(Device pDevice, PRCTess3DCompressed.TaskState ts)
        {
            uint numPositions = (uint)ts.VertexList.Count;
            uint numNormals = 0;
            if (ts.NormalList != null)
            {
                numNormals = (uint)ts.NormalList.Count;
            }
            else
            {
                // With no decoded normals, one zero normal stands at index 0, so corner lookups
                // stay in range until recomputation overwrites the vertex normals.
                ts.NormalList = new List<PRCVector3d>(1);
                ts.NormalList.Add(new PRCVector3d(0.0, 0.0, 0.0));
            }

            uint vbIndex = 0;
            ulong cornerIndex = 0;
            Dictionary<ulong, uint> corners = new Dictionary<ulong, uint>();
            int oldIbIndex = 0;
            List<SlimDX.Vector3> vBuffer = new List<Vector3>();
            List<uint> iBuffer = new List<uint>();
            List<int> aBuffer = new List<int>();
            foreach (PRCTriangleFace triangle in ts.TriangleList)
            {
                foreach (PRCTriangleCorner corner in triangle.Corners)
                {
                    // The key is unique per pair because a position index is below numPositions,
                    // e.g. 10 positions, normal 2 and position 7 give 27.
                    cornerIndex = (ulong)corner.NormalIndex * numPositions + corner.PositionIndex;
                    if (!corners.ContainsKey(cornerIndex))
                    {
                        // vBuffer interleaves position and normal, two entries per vertex, so
                        // vertex k sits at 2k and 2k+1.
                        corners[cornerIndex] = vbIndex++;
                        vBuffer.Add((ts.VertexList[(int)corner.PositionIndex]).ToSlimDX());
                        vBuffer.Add((ts.NormalList[(int)corner.NormalIndex]).ToSlimDX());
                    }
                    iBuffer.Add(corners[cornerIndex]);
                }
                aBuffer.Add(TriangleFaces[oldIbIndex++]);
            }

            int numVertices = corners.Count;
            corners.Clear();

            // Normals are not necessarily equal to the normal vectors spanning the plane
            // The normal vectors of triangles may not be all unit vectors
            if (numNormals == 0)
            {
                // One SharedCorner per merged vertex. Each triangle corner is added with its face
                // normal and the crease cosine, and the resulting groups decide how many copies of
                // the vertex are needed.
                SharedCorner[] sharedCorners = new SharedCorner[numVertices];
                for (int i = 0; i < numVertices; i++)
                    sharedCorners[i] = new SharedCorner(i);
                // The crease threshold as a cosine, e.g. 45° gives about 0.7071.
                float creaseCos = (float)(Math.Cos(_creaseAngle * Math.PI / 180.0));
                // Triangle i owns iBuffer slots 3i to 3i+2.
                for (int i = 0; i < _oldTriangleCount; i++)
                {
                    int index = i * 3;
                    int op0 = (int)iBuffer[index];
                    int op1 = (int)iBuffer[index + 1];
                    int op2 = (int)iBuffer[index + 2];
                    // The face normal is the negated cross product of two edges taken from op1.
                    // For (0,0,0), (1,0,0), (0,1,0) it is (0,0,1), so counter-clockwise order in
                    // the xy plane faces +z.
                    Vector3 normal = vBuffer[op1 * 2] - vBuffer[op0 * 2];
                    Vector3 normal2 = vBuffer[op1 * 2] - vBuffer[op2 * 2];

                    normal = -Vector3.Cross(normal, normal2);
                    normal.Normalize();
                    sharedCorners[op0].AddCorner(index, normal, creaseCos);
                    sharedCorners[op1].AddCorner(index + 1, normal, creaseCos);
                    sharedCorners[op2].AddCorner(index + 2, normal, creaseCos);
                }

                foreach (SharedCorner corner in sharedCorners)
                {
                    // The first group keeps the original vertex and gets its group normal. Each
                    // further group in the friend chain gets an appended copy of the position with
                    // its own normal, and the index entries of its corners are redirected to that
                    // copy.
                    vBuffer[corner.OriginalVBIndex * 2 + 1] = corner.Normal;
                    SharedCorner friendNode = corner.GetSharedcornerFriend();
                    while (friendNode != null)
                    {
                        // Index of the vertex about to be appended, at two vBuffer entries per
                        // vertex.
                        int vIndex = vBuffer.Count / 2;
                        vBuffer.Add(vBuffer[friendNode.OriginalVBIndex * 2]);
                        vBuffer.Add(friendNode.Normal);
                        numVertices++;
                        foreach (SharedCorner.Corner c in friendNode.Corners)
                        {
                            iBuffer[c.IBIndex] = (uint)vIndex;
                        }
                        friendNode = friendNode.GetSharedcornerFriend();
                    }
                }
            }

            MeshFlags flags = MeshFlags.Managed;
            // 32-bit indices are used once vertices or triangles exceed 65535, e.g. 70000
            // vertices. The same test later picks how indices are written.
            if (numVertices > 65535 || _oldTriangleCount > 65535)
            {
                flags |= MeshFlags.Use32Bit;
            }

            Mesh mesh = new Mesh(pDevice,
                _oldTriangleCount,
                numVertices,
                flags,
                VertexFormat.Position | VertexFormat.Normal);

            // Lets copy back our vertice data

            DataStream dataStream = mesh.LockVertexBuffer(LockFlags.None);
            // Writes position then normal for each vertex, matching VertexFormat.Position |
            // VertexFormat.Normal.
            int nIndex = 0;
            while (nIndex < vBuffer.Count)
            {
                dataStream.Write(vBuffer[nIndex++]);
                dataStream.Write(vBuffer[nIndex++]);
            }
            dataStream.Close();
            mesh.UnlockVertexBuffer();

            // Lets copy back Indice Data

            dataStream = mesh.LockIndexBuffer(LockFlags.None);
            // The 16-bit path narrows each index. This holds because the same threshold keeps
            // every index below 65536 here.
            if (numVertices > 65535 || _oldTriangleCount > 65535)
            {
                dataStream.WriteRange(iBuffer.ToArray());
            }
            else
            {
                foreach (uint index in iBuffer)
                {
                    dataStream.Write((UInt16)index);
                }
            }
            dataStream.Close();
            mesh.UnlockIndexBuffer();

            return mesh;
        }

        /// <summary>
        /// Works like BuildMeshPN, but vBuffer holds indices (position, normal, then one texture
        /// parameter offset per texture stage) and vertices carry texture coordinates. The stage
        /// count comes from the first shader.
        /// </summary>
        private Mesh BuildMeshPNT(Device pDevice, PRCTess3DCompressed.TaskState ts, List<Shader3D> shaders)
        {
            uint numPositions = (uint)ts.VertexList.Count;
            uint numNormals = 0;
            if (ts.NormalList != null)
            {
                numNormals = (uint)ts.NormalList.Count;
            }
            else
            {
                // A zero normal at index 0 again keeps lookups in range. Recomputed normals are
                // appended after it.
                ts.NormalList = new List<PRCVector3d>(1);
                ts.NormalList.Add(new PRCVector3d(0.0, 0.0, 0.0));
            }
            // Number of floats in the texture parameter array. It serves as the radix for texture
            // offsets in the corner key.
            uint numTextureCoords = (uint)CompressedTextureParameter.Parameters.Length;

            VertexFormat vertexFormat = VertexFormat.Position | VertexFormat.Normal;
            // The stage count sets the vertex format. Each stage's Dimension is the number of
            // floats written for that stage.
            int dimensions = shaders[0].NumTextureStates();
            int[] dims = new int[dimensions];
            for (int i = 0; i < dimensions; i++)
            {
                dims[i] = shaders[0].GetTextureState(i).Dimension;
            }
            switch (dimensions)
            {
                case 0:
                    break;
                case 1:
                    vertexFormat |= VertexFormat.Texture1;
                    break;
                case 2:
                    vertexFormat |= VertexFormat.Texture2;
                    Redline.DoMessageDebug("PRCBuildMeshPNTComp.Textures: Found 2");
                    break;
                case 3:
                    vertexFormat |= VertexFormat.Texture3;
                    Redline.DoMessageDebug("PRCBuildMeshPNTComp.Textures: Found 3");
                    break;
                case 4:
                    vertexFormat |= VertexFormat.Texture4;
                    Redline.DoMessageDebug("PRCBuildMeshPNTComp.Textures: Found 4");
                    break;
                case 5:
                    vertexFormat |= VertexFormat.Texture5;
                    Redline.DoMessageDebug("PRCBuildMeshPNTComp.Textures: Found 5");
                    break;
                case 6:
                    vertexFormat |= VertexFormat.Texture6;
                    Redline.DoMessageDebug("PRCBuildMeshPNTComp.Textures: Found 6");
                    break;
                case 7:
                    vertexFormat |= VertexFormat.Texture7;
                    Redline.DoMessageDebug("PRCBuildMeshPNTComp.Textures: Found 7");
                    break;
                case 8:
                    vertexFormat |= VertexFormat.Texture8;
                    Redline.DoMessageDebug("PRCBuildMeshPNTComp.Textures: Found 8");
                    break;
                default:
                    // Direct3D9 vertex formats allow at most 8 texture sets, so more stages fall
                    // back to a mesh without texture coordinates.
                    return this.BuildMeshPN(pDevice, ts);
            }

            uint vbIndex = 0;
            ulong cornerIndex = 0;
            Dictionary<ulong, uint> corners = new Dictionary<ulong, uint>();
            int oldIbIndex = 0;
            List<uint> vBuffer = new List<uint>();
            List<uint> iBuffer = new List<uint>();
            List<int> aBuffer = new List<int>();
            // Builds a mixed-radix key: position plus numPositions times the normal, then each
            // texture offset times a growing power of the parameter count. E.g. 10 positions, 4
            // normals, 100 parameters and one stage give N·10 + P + T·4000.
            ulong positionMult = (numNormals > 0 ? (ulong)numNormals * numPositions : numPositions);
            ulong positionMult2 = 0;
            foreach (PRCTriangleFace triangle in ts.TriangleList)
            {
                foreach (PRCTriangleCorner corner in triangle.Corners)
                {
                    positionMult2 = positionMult;
                    cornerIndex = (ulong)corner.NormalIndex * numPositions + corner.PositionIndex;
                    for (int i = 0; i < dimensions; i++)
                    {
                        positionMult2 *= numTextureCoords;
                        cornerIndex += corner.TextureIndex[i] * positionMult2;
                    }
                    if (!corners.ContainsKey(cornerIndex))
                    {
                        corners[cornerIndex] = vbIndex++;
                        // Each vertex record holds 2 + dimensions uints: position index, normal
                        // index, then the texture offsets.
                        vBuffer.Add(corner.PositionIndex);
                        vBuffer.Add(corner.NormalIndex);
                        for (int i = 0; i < dimensions; i++)
                        {
                            vBuffer.Add(corner.TextureIndex[i]);
                        }
                    }
                    iBuffer.Add(corners[cornerIndex]);
                }
                // Face id per triangle in TriangleList order. It is written later to the attribute
                // buffer, so triangles group by face.
                aBuffer.Add(TriangleFaces[oldIbIndex++]);
            }

            int numVertices = corners.Count;
            corners.Clear();

            // Normals are not necessarily equal to the normal vectors spanning the plane
            // The normal vectors of triangles may not be all unit vectors
            if (numNormals == 0)
            {
                SharedCorner[] sharedCorners = new SharedCorner[numVertices];
                for (int i = 0; i < numVertices; i++)
                    sharedCorners[i] = new SharedCorner(i);
                // Stride of one vertex record in vBuffer.
                int step = 2 + dimensions;
                float creaseCos = (float)(Math.Cos(_creaseAngle * Math.PI / 180.0));
                for (int i = 0; i < _oldTriangleCount; i++)
                {
                    int index = i * 3;
                    int op0 = (int)iBuffer[index];
                    int op1 = (int)iBuffer[index + 1];
                    int op2 = (int)iBuffer[index + 2];
                    // Positions come from VertexList through the stored position index, because
                    // vBuffer holds indices here.
                    PRCVector3d normal = ts.VertexList[(int)vBuffer[op0 * step]];
                    PRCVector3d normal2 = ts.VertexList[(int)vBuffer[op1 * step]];
                    PRCVector3d normal3 = ts.VertexList[(int)vBuffer[op2 * step]];
                    PRCVector3d normal4 = normal2 - normal;
                    PRCVector3d normal5 = normal2 - normal3;

                    PRCVector3d normal6 = -PRCVector3d.Cross(normal4, normal5);
                    normal6.Normalize();
                    Vector3 normal7 = normal6.ToSlimDX();
                    sharedCorners[op0].AddCorner(index, normal7, creaseCos);
                    sharedCorners[op1].AddCorner(index + 1, normal7, creaseCos);
                    sharedCorners[op2].AddCorner(index + 2, normal7, creaseCos);
                }

                foreach (SharedCorner corner in sharedCorners)
                {
                    // Recomputed normals are appended to NormalList and the record's normal index
                    // is pointed at them. Split copies also carry over the texture offsets of the
                    // original record.
                    vBuffer[corner.OriginalVBIndex * step + 1] = (uint)ts.NormalList.Count;
                    ts.NormalList.Add((PRCVector3d)(corner.Normal));

                    SharedCorner friendNode = corner.GetSharedcornerFriend();
                    while (friendNode != null)
                    {
                        int vIndex = vBuffer.Count / step;
                        vBuffer.Add(vBuffer[friendNode.OriginalVBIndex * step]);
                        vBuffer.Add((uint)ts.NormalList.Count);
                        ts.NormalList.Add((PRCVector3d)friendNode.Normal);
                        for (int i = 0; i < dimensions; i++)
                        {
                            vBuffer.Add(vBuffer[friendNode.OriginalVBIndex * step + 2 + i]);
                        }
                        numVertices++;
                        foreach (SharedCorner.Corner c in friendNode.Corners)
                        {
                            iBuffer[c.IBIndex] = (uint)vIndex;
                        }
                        friendNode = friendNode.GetSharedcornerFriend();
                    }
                }
            }

            MeshFlags flags = MeshFlags.Managed;
            if (numVertices > 65535 || _oldTriangleCount > 65535)
            {
                flags |= MeshFlags.Use32Bit;
            }

            Mesh mesh = new Mesh(pDevice,
                _oldTriangleCount,
                numVertices,
                flags,
                vertexFormat);

            // Lets copy back our vertice data
            DataStream dataStream = mesh.LockVertexBuffer(LockFlags.None);
            // Each stored texture offset points into par, and each stage reads dims[i] floats from
            // it.
            float[] par = CompressedTextureParameter.Parameters;
            int bufferIndex = 0;
            while (bufferIndex < vBuffer.Count)
            {
                dataStream.Write<Vector3>(ts.VertexList[(int)vBuffer[bufferIndex]].ToSlimDX());
                bufferIndex++;
                dataStream.Write<Vector3>(ts.NormalList[(int)vBuffer[bufferIndex]].ToSlimDX());
                bufferIndex++;
                for (int i = 0; i < dimensions; i++)
                {
                    for (int j = 0; j < dims[i]; j++)
                    {
                        // The second coordinate is flipped, e.g. 0.25 becomes 0.75.
                        if (j == 1)
                        {
                            dataStream.Write<float>(1.0f - par[vBuffer[bufferIndex] + j]);
                        }
                        else
                        {
                            dataStream.Write<float>((float)par[vBuffer[bufferIndex] + j]);
                        }
                    }
                    bufferIndex++;
                }
            }

            dataStream.Close();
            mesh.UnlockVertexBuffer();
            // Lets copy back Indice Data
            dataStream = mesh.LockAttributeBuffer(LockFlags.None);
            // The attribute buffer gets each triangle's face id as a 32-bit value.
            foreach (int i in aBuffer)
            {
                uint attribute = (uint)i;
                dataStream.Write<uint>(attribute);
            }
            dataStream.Close();
            mesh.UnlockAttributeBuffer();


            dataStream = mesh.LockIndexBuffer(LockFlags.None);
            if (numVertices > 65535 || _oldTriangleCount > 65535)
            {
                dataStream.WriteRange(iBuffer.ToArray());
            }
            else
            {
                foreach (uint index in iBuffer)
                {
                    dataStream.Write((UInt16)index);
                }
            }
            dataStream.Close();
            mesh.UnlockIndexBuffer();

            return mesh;
        }

        /// <summary>
        /// Builds an orthonormal frame around pX. Y starts as the world Y axis, or the world X axis
        /// when pX is parallel to Y. Returns false when pX or a cross product is shorter than ZERO.
        /// E.g. pX = (0,1,0) gives Z = (0,0,-1) and Y = (1,0,0).
        /// </summary>
        internal static bool CreateLocalAxes(PRCVector3d pX, out PRCVector3d pY, out PRCVector3d pZ)
        {
            pY = default(PRCVector3d);
            pZ = default(PRCVector3d);
            if (pX.Norm < PRCTess3DCompressed.ZERO)
            {
                return false;
            }
            pX.Normalize();
            pY = new PRCVector3d(0.0, 1.0, 0.0);
            pZ = PRCVector3d.Cross(pX, pY);
            if (pZ.Norm < PRCTess3DCompressed.ZERO)
            {
                pY = new PRCVector3d(1.0, 0.0, 0.0);
                pZ = PRCVector3d.Cross(pX, pY);
                if (pZ.Norm < PRCTess3DCompressed.ZERO)
                {
                    return false;
                }
            }
            pZ.Normalize();
            // Recomputed so that Y is perpendicular to both X and Z.
            pY = PRCVector3d.Cross(pZ, pX);
            if (pY.Norm < PRCTess3DCompressed.ZERO)
            {
                return false;
            }
            pY.Normalize();

            return true;
        }

        /// <summary>
        /// Records which decoded triangles use an undirected edge: the creator and the latest other
        /// triangle, by TriangleList position. -1 means none yet.
        /// </summary>
        private class TriangleEdge
        {
            public int CreatorTriangleIndex;
            public int ExtendTriangleIndex;

            public TriangleEdge()
            {
                this.CreatorTriangleIndex = -1;
                this.ExtendTriangleIndex = -1;
            }
        }

        /// <summary>
        /// Shared decoding state: forward-only cursors into each input array, the growing vertex,
        /// normal and triangle lists, and normal bookkeeping per vertex and per face. Tasks must
        /// run in exactly the order the data was written, or every later read shifts.
        /// </summary>
        private class TaskState
        {
            /// <summary>
            /// Cursor into PointIsReferenced, one step per vertex slot.
            /// </summary>
            public int PointIndex;
            /// <summary>
            /// Cursor into vPoints, one step per new vertex.
            /// </summary>
            public int VPointIndex;
            /// <summary>
            /// Number of completed triangles. It also indexes EdgeStatus, TriangleFaces and
            /// _normalIsReversed for the triangle being built.
            /// </summary>
            public int TriangleIndex;
            /// <summary>
            /// Cursor into PointReferences.
            /// </summary>
            public int ReferenceIndex;
            /// <summary>
            /// Next free texture parameter offset; it advances by 2 for each new texture
            /// coordinate.
            /// </summary>
            public uint TextureParameterIndex;
            /// <summary>
            /// Cursor into the texture parameter's References.
            /// </summary>
            public uint TextureReferenceIndex;
            private int _normalBinaryIndex;
            private int _normalAngleIndex;
            public Stack<ACreateTriangleTask> Tasks;
            public PRCTess3DCompressed Tess3D;
            /// <summary>
            /// Per vertex, the count of normals recorded through AddNormalIndex.
            /// </summary>
            public uint[] NumberOfStoredNormals;
            public bool[] HasMultipleNormals;
            /// <summary>
            /// Per vertex, the first normal recorded for each face id.
            /// </summary>
            public Dictionary<int, uint>[] VertexNormals_PerFace;
            /// <summary>
            /// Per vertex, normals in read order. ReadNormal's bit mask selects among them.
            /// </summary>
            public List<uint>[] VertexNormals_ReadAt;
            /// <summary>
            /// Per vertex, texture offsets in assignment order. Reference entries select among
            /// them.
            /// </summary>
            public List<uint>[] VertexTextures;
            /// <summary>
            /// The four per-face arrays below cache each planar face's normal index, whether it was
            /// read, its reversal flag and the geometric normal of its first triangle.
            /// </summary>
            public uint[] FaceNormalIndices;
            public bool[] FaceNormalRead;
            public bool[] FaceNormalReversed;
            public PRCVector3d[] FaceNormals;
            public int CurrentFaceIndex;
            public int PreviousFaceIndex;
            public List<PRCVector3d> VertexList;
            public List<PRCVector3d> NormalList;
            public List<PRCTriangleFace> TriangleList;
            /// <summary>
            /// Maps a vertex index to the corner that introduced it. Later corners on that vertex
            /// are built as copies of it.
            /// </summary>
            public Dictionary<uint, PRCTriangleCorner> CornerDict;
            /// <summary>
            /// Keyed by TriangleEdgeID.
            /// </summary>
            private Dictionary<long, TriangleEdge> _triangleEdges;
            public bool DrawNormalInfo = true; //test
            public bool DrawExtendInfo = true; // test

            public TaskState(PRCTess3DCompressed pTess3D)
            {
                this.Tess3D = pTess3D;
                this.Tasks = new Stack<ACreateTriangleTask>();
                if (!this.Tess3D.MustRecalculateNormals)
                {
                    // These arrays are sized by the point flag count. Each new vertex consumes one
                    // false flag, so every vertex index stays below it.
                    this.NumberOfStoredNormals = new uint[this.Tess3D.PointIsReferencedCount];
                    this.HasMultipleNormals = new bool[this.Tess3D.PointIsReferencedCount];
                    this.VertexNormals_ReadAt = new List<uint>[this.Tess3D.PointIsReferencedCount];
                    this.VertexNormals_PerFace = new Dictionary<int, uint>[this.Tess3D.PointIsReferencedCount];
                    this.FaceNormalIndices = new uint[this.Tess3D.IsFacePlanar.Length];
                    this.FaceNormalRead = new bool[this.Tess3D.IsFacePlanar.Length];
                    this.NormalList = new List<PRCVector3d>();
                    // In stored-normal mode the reversal flags are rebuilt during decoding from
                    // the sign bit of each new normal.
                    this.Tess3D._normalIsReversed = new bool[pTess3D.TriangleFaces.Length];
                    this.FaceNormalReversed = new bool[pTess3D.IsFacePlanar.Length];
                    this.FaceNormals = new PRCVector3d[pTess3D.IsFacePlanar.Length];
                }
                if (!this.Tess3D.HasNoTexture)
                    this.VertexTextures = new List<uint>[this.Tess3D.vPoints.Count];
                this.VertexList = new List<PRCVector3d>(pTess3D.Points.Length);
                this.TriangleList = new List<PRCTriangleFace>(pTess3D.TriangleFaces.Length);
                this.CornerDict = new Dictionary<uint, PRCTriangleCorner>(pTess3D.TriangleFaces.Length * 3);
                this._triangleEdges = new Dictionary<long, PRCTess3DCompressed.TriangleEdge>();
                // Both start below any valid face id, so the first triangle always counts as
                // entering a new face.
                this.PreviousFaceIndex = -2;
                this.CurrentFaceIndex = -1;
            }

            /// <summary>
            /// Consumes the next normal bit and throws once the bits run out.
            /// </summary>
            public bool ReadBoolNormalBinaryData()
            {
                if (_normalBinaryIndex >= this.Tess3D.NormalBinaryDataCount)
                {
                    throw new Exception("normal binary data index out of range: " + _normalBinaryIndex + " > " + Tess3D.NormalBinaryDataCount);
                }
                return this.Tess3D.NormalBinaryData[_normalBinaryIndex++];
            }

            /// <summary>
            /// Dequantizes the next angle, e.g. 8 bits and value 85 give π/2 · 85/255 = π/6.
            /// </summary>
            private double ReadNormalAngle()
            {
                if (_normalAngleIndex >= this.Tess3D.NormalAngles.Length)
                {
                    throw new Exception("normal angle index out of range: " + _normalAngleIndex + " > " + Tess3D.NormalAngles.Length);
                }

                short normalAngle = this.Tess3D.NormalAngles[_normalAngleIndex++];
                double ret = Math.PI / 2 * normalAngle;
                ret /= Math.Pow(2, this.Tess3D.NormalAngleBitCount) - 1;

                return ret;
            }

            /// <summary>
            /// Reads three flags and two angles, flips the local axes according to the flags, and
            /// builds a direction in which angle turns around Z and devAngle tilts away from it.
            /// E.g. devAngle 0 gives exactly Z, or −Z when the sign flag is set.
            /// </summary>
            private uint ReadNewNormal(int pIndex, PRCVector3d pX, PRCVector3d pY, PRCVector3d pZ)
            {
                bool swapSign = ReadBoolNormalBinaryData();
                bool invertX = ReadBoolNormalBinaryData();
                bool invertY = ReadBoolNormalBinaryData();
                double angle = ReadNormalAngle();
                double devAngle = ReadNormalAngle();
                // The sign flag also serves as the current triangle's reversal flag.
                this.Tess3D._normalIsReversed[this.TriangleIndex] = swapSign;
                if (invertX)
                {
                    pX = -pX;
                }
                if (invertY)
                {
                    pY = -pY;
                }
                if (swapSign)
                {
                    pZ = -pZ;
                }
                PRCVector3d vector = Math.Cos(angle) * Math.Sin(devAngle) * pX + Math.Sin(angle) * Math.Sin(devAngle) * pY + Math.Cos(devAngle) * pZ;
                uint index = (uint)NormalList.Count;
                this.NormalList.Add(vector);
                this.AddNormalIndex(pIndex, index);
                return index;
            }

            /// <summary>
            /// Resolves a normal for a vertex. The first time, it reads the multiple-normals flag
            /// and then a new normal. Later, one bit chooses between a new normal and a stored one
            /// picked by a mask with one bit per stored normal.
            /// </summary>
            public uint ReadNormal(int pVertexIndex, PRCVector3d pX, PRCVector3d pY, PRCVector3d pZ)
            {
                uint ret;
                if (this.NumberOfStoredNormals[pVertexIndex] == 0)
                {
                    this.HasMultipleNormals[pVertexIndex] = this.ReadBoolNormalBinaryData();
                    ret = this.ReadNewNormal(pVertexIndex, pX, pY, pZ);
                }
                else
                {
                    bool currentHasMultipleNormals = this.ReadBoolNormalBinaryData();
                    if (currentHasMultipleNormals)
                    {
                        uint index = 0;
                        // Bit i sets 1 << i, so with 3 stored normals the bits 0, 1, 0 give index
                        // 2, the third stored normal.
                        for (int i = 0; i < this.VertexNormals_ReadAt[pVertexIndex].Count; i++)
                        {
                            bool b = this.ReadBoolNormalBinaryData();
                            if (b)
                            {
                                index |= 1u << i;
                            }
                        }
                        try
                        {
                            ret = this.VertexNormals_ReadAt[pVertexIndex][(int)index];
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e.Message);
                            ret = 0;
                        }
                    }
                    else
                    {
                        ret = this.ReadNewNormal(pVertexIndex, pX, pY, pZ);
                    }
                }
                return ret;
            }

            /// <summary>
            /// Builds the frame that normals are encoded in. It orders the first two indices, takes
            /// unit edge vectors, and picks x and z by comparing how far each corner angle is from
            /// 90°; y is then z × x.
            /// </summary>
            public void CalculateLocalAxes(int i0, int i1, int i2, out PRCVector3d x, out PRCVector3d y, out PRCVector3d z)
            {
                int min = i0;
                int middle = i1;
                int max = i2;
                int tmp;
                if (middle < min)
                {
                    tmp = middle;
                    middle = min;
                    min = tmp;
                }
                PRCVector3d v1 = VertexList[middle] - VertexList[min];
                v1.Normalize();
                PRCVector3d v2 = VertexList[max] - VertexList[min];
                v2.Normalize();
                PRCVector3d v3 = VertexList[max] - VertexList[middle];
                v3.Normalize();
                double angle_90 = Math.PI / 2.0;
                // a1, a2 and a3 are the deviations from a right angle at the min, middle and max
                // corners.
                double a1 = Math.Abs(Math.Abs(PRCVector3d.Angle(v1, v2)) - angle_90);
                double a2 = Math.Abs(Math.Abs(PRCVector3d.Angle(v3, -v1)) - angle_90);
                double a3 = Math.Abs(Math.Abs(PRCVector3d.Angle(-v2, -v3)) - angle_90);
                if (a1 < a2 && a1 < a3)
                {
                    x = v3;
                    z = PRCVector3d.Cross(v1, v2);
                }
                else if (a1 < a3)
                {
                    x = v3;
                    z = PRCVector3d.Cross(-v3, v1);
                }
                else
                {
                    x = -v2;
                    z = PRCVector3d.Cross(v2, v3);
                }
                z.Normalize();
                y = PRCVector3d.Cross(z, x);
            }

            /// <summary>
            /// Records a decoded normal as a candidate for later bit-mask selection. It also
            /// becomes the vertex's normal for the current face if the vertex has none there yet.
            /// </summary>
            internal void AddNormalIndex(int pVertexId, uint pNormalIndex)
            {
                if (this.VertexNormals_ReadAt[pVertexId] == null)
                {
                    this.VertexNormals_ReadAt[pVertexId] = new List<uint>();
                    this.VertexNormals_PerFace[pVertexId] = new Dictionary<int, uint>();
                }
                if (!this.VertexNormals_PerFace[pVertexId].ContainsKey(CurrentFaceIndex))
                {
                    this.VertexNormals_PerFace[pVertexId].Add(CurrentFaceIndex, pNormalIndex);
                }

                this.VertexNormals_ReadAt[pVertexId].Add(pNormalIndex);
                this.NumberOfStoredNormals[pVertexId]++;
            }

            /// <summary>
            /// Writes only the per-face record; the normal does not join the bit-mask candidates or
            /// the stored count.
            /// </summary>
            internal void AddVertexNormalIndex(int pVertexId, uint pNormalIndex)
            {
                if (this.VertexNormals_ReadAt[pVertexId] == null)
                {
                    this.VertexNormals_ReadAt[pVertexId] = new List<uint>();
                    this.VertexNormals_PerFace[pVertexId] = new Dictionary<int, uint>();
                }
                if (!this.VertexNormals_PerFace[pVertexId].ContainsKey(CurrentFaceIndex))
                {
                    this.VertexNormals_PerFace[pVertexId].Add(CurrentFaceIndex, pNormalIndex);
                }
            }

            /// <summary>
            /// Appends in assignment order, since reference entries index this list.
            /// </summary>
            internal void AddVetexTextureIndex(int pVertexId, uint pTextureIndex)
            {
                if (this.VertexTextures[pVertexId] == null)
                {
                    this.VertexTextures[pVertexId] = new List<uint>();
                }
                this.VertexTextures[pVertexId].Add(pTextureIndex);
            }

            /// <summary>
            /// Order-independent edge key: lower index times vPoints.Count plus higher index, e.g.
            /// 100 points and edge (7,3) give 307. Keys are unique because vertex indices stay
            /// below vPoints.Count.
            /// </summary>
            private long TriangleEdgeID(int pStartIndex, int pEndIndex)
            {
                long index;
                if (pStartIndex < pEndIndex)
                {
                    index = (long)(pStartIndex) * this.Tess3D.vPoints.Count + pEndIndex;
                }
                else
                {
                    index = (long)(pEndIndex) * this.Tess3D.vPoints.Count + pStartIndex;
                }
                return index;
            }

            public PRCTess3DCompressed.TriangleEdge GetTriangleEdge(int pStartIndex, int pEndIndex)
            {
                long index = TriangleEdgeID(pStartIndex, pEndIndex);
                TriangleEdge te;
                _triangleEdges.TryGetValue(index, out te);
                return te;
            }

            /// <summary>
            /// The first use creates the edge with its creator. Any later use records that triangle
            /// as the extender, which makes later extend tasks on the edge skip.
            /// </summary>
            public void CreateOrExtendTriangleEdge(int pStartIndex, int pEndIndex, int pCreatorTriangleIndex)
            {
                TriangleEdge te;
                long index = TriangleEdgeID(pStartIndex, pEndIndex);
                // either find an entry
                if (_triangleEdges.TryGetValue(index, out te))
                {
                    te.ExtendTriangleIndex = pCreatorTriangleIndex;
                }
                else
                {
                    // or create a new one
                    te = new TriangleEdge();
                    te.CreatorTriangleIndex = pCreatorTriangleIndex;
                    _triangleEdges.Add(index, te);
                }
            }

            internal void AddTriangle(PRCTriangleFace pTriangle)
            {
                this.TriangleList.Add(pTriangle);
            }

            /// <summary>
            /// The second argument is compared against face ids, as stored by AddNormalIndex and
            /// AddVertexNormalIndex.
            /// </summary>
            internal bool HasVertexNormalIndex(int pVertexIndex, int pTrineagleIndex)
            {
                return VertexNormals_PerFace[pVertexIndex] != null && VertexNormals_PerFace[pVertexIndex].ContainsKey(pTrineagleIndex);
            }
        }

        /// <summary>
        /// Base for decoding steps. Execute returns 0 after adding a triangle, 1 when it skips, and
        /// -1 for a degenerate triangle.
        /// </summary>
        private abstract class ACreateTriangleTask
        {
            protected TaskState m_oState;

            public abstract int Execute();

            public ACreateTriangleTask(TaskState pState)
            {
                this.m_oState = pState;
            }

            /// <summary>
            /// Pushes an extend task across one of the two edges other than corners 0–1 when
            /// EdgeStatus bit 1 is set for the current triangle. The corner pair depends on whether
            /// corner 0 is the lower index after the reversal swap, e.g. i0 = 4, i1 = 9, not
            /// reversed, gives corners 2→1 with corner 0 opposite.
            /// </summary>
            protected void PushRightNeighbor(PRCTriangleFace pTriangle, bool pNormalReversed)
            {
                int i0 = (int)pTriangle.Corners[0].PositionIndex;
                int i1 = (int)pTriangle.Corners[1].PositionIndex;
                int i2 = (int)pTriangle.Corners[2].PositionIndex;
                int index0 = System.Math.Min(i0, i1);
                int index1 = System.Math.Max(i0, i1);
                int index2 = i2;

                if (pNormalReversed)
                {
                    int tmp = index0;
                    index0 = index1;
                    index1 = tmp;
                }

                PRCVector3d middlePoint = (this.m_oState.VertexList[index0] + this.m_oState.VertexList[index1] + this.m_oState.VertexList[index2]);
                middlePoint /= 3.0;
                PRCVector3d middleEdgePoint = (this.m_oState.VertexList[index1] + this.m_oState.VertexList[index2]) / 2.0;

                bool isLeftTriangle = index0 != i0;
                int startIndex = isLeftTriangle ? 0 : 2;
                int endIndex = isLeftTriangle ? 2 : 1;
                int thirdPointIndex = isLeftTriangle ? 1 : 0;

                if ((this.m_oState.Tess3D.EdgeStatus[this.m_oState.TriangleIndex] & 1) > 0)
                {
                    this.m_oState.Tasks.Push(new ExtendTriangleTask(m_oState, pTriangle, startIndex, endIndex, thirdPointIndex));
                }
            }

            /// <summary>
            /// Mirrors PushRightNeighbor for bit 2. In the same example it gives corners 0→2 with
            /// corner 1 opposite. It is pushed after the right task, so the stack runs it first.
            /// </summary>
            protected void PushLeftNeighbor(PRCTriangleFace pTriangle, bool pNormalReversed)
            {
                int i0 = (int)pTriangle.Corners[0].PositionIndex;
                int i1 = (int)pTriangle.Corners[1].PositionIndex;
                int i2 = (int)pTriangle.Corners[2].PositionIndex;
                int index0 = System.Math.Min(i0, i1);
                int index1 = System.Math.Max(i0, i1);
                int index2 = i2;

                if (pNormalReversed)
                {
                    int tmp = index0;
                    index0 = index1;
                    index1 = tmp;
                }

                PRCVector3d middlePoint = (this.m_oState.VertexList[index0] + this.m_oState.VertexList[index1] + this.m_oState.VertexList[index2]);
                middlePoint /= 3.0;
                PRCVector3d middleEdgePoint = (this.m_oState.VertexList[index2] + this.m_oState.VertexList[index0]) / 2.0;
                bool isLeftTriangle = index0 != i0;
                int startIndex = isLeftTriangle ? 2 : 0;
                int endIndex = isLeftTriangle ? 1 : 2;
                int thirdPointIndex = isLeftTriangle ? 0 : 1;

                if ((this.m_oState.Tess3D.EdgeStatus[this.m_oState.TriangleIndex] & 2) > 0)
                {
                    this.m_oState.Tasks.Push(new ExtendTriangleTask(this.m_oState, pTriangle, startIndex, endIndex, thirdPointIndex));
                }


            }
        }

        /// <summary>
        /// Decodes a triangle not built on an earlier edge: three point slots, then normals and
        /// texture offsets, then edge registration and neighbor pushes.
        /// </summary>
        private class NewTriangleTask : ACreateTriangleTask
        {
            public NewTriangleTask(TaskState pState)
                : base(pState)
            {
            }

            /// <summary>
            /// Each call consumes one point flag. A referenced vertex reuses an existing index and
            /// copies its corner; a new one is appended to VertexList and registered in CornerDict.
            /// </summary>
            private void ReadPosition(int pIndex, PRCTriangleFace pTriangleFace, out int pVertexIndex, out bool pHasVertexIndex)
            {
                pHasVertexIndex = m_oState.Tess3D.PointIsReferenced[m_oState.PointIndex++];
                if (pHasVertexIndex)
                {
                    int[] jj = m_oState.Tess3D.PointReferences;
                    pVertexIndex = jj[m_oState.ReferenceIndex++];
                    pTriangleFace.Corners[pIndex] = new PRCTriangleCorner(this.m_oState.CornerDict[(uint)pVertexIndex]);
                }
                else
                {
                    pVertexIndex = this.m_oState.VertexList.Count;
                    this.m_oState.VertexList.Add(this.ReadPointPosition(pIndex, pTriangleFace));
                    pTriangleFace.Corners[pIndex].PositionIndex = (uint)pVertexIndex;
                    if (!this.m_oState.CornerDict.ContainsKey((uint)pVertexIndex))
                    {
                        this.m_oState.CornerDict.Add((uint)pVertexIndex, pTriangleFace.Corners[pIndex]);
                    }
                    else
                    {
                        pTriangleFace.Corners[pIndex] = new PRCTriangleCorner(this.m_oState.CornerDict[(uint)pVertexIndex]);
                    }
                }
            }

            /// <summary>
            /// New points are deltas: corner 0 is absolute, corner 1 is relative to corner 0, and
            /// corner 2 is relative to the midpoint of corners 0 and 1. E.g. (1,0,0) and delta
            /// (2,0,0) give (3,0,0); then midpoint (2,0,0) plus (0,1,0) gives (2,1,0).
            /// </summary>
            private PRCVector3d ReadPointPosition(int pIndex, PRCTriangleFace pTriangleFace)
            {
                switch (pIndex)
                {
                    case 0:
                        return m_oState.Tess3D.vPoints[m_oState.VPointIndex++];
                    case 1:
                        return this.m_oState.VertexList[(int)pTriangleFace.Corners[0].PositionIndex] + m_oState.Tess3D.vPoints[this.m_oState.VPointIndex++];
                    case 2:
                        PRCVector3d vector = (this.m_oState.VertexList[(int)pTriangleFace.Corners[0].PositionIndex] + this.m_oState.VertexList[(int)pTriangleFace.Corners[1].PositionIndex]) * 0.5;
                        return vector + m_oState.Tess3D.vPoints[this.m_oState.VPointIndex++];
                    default:
                        return PRCVector3d.Zero;
                }
            }

            public override int Execute()
            {
                PRCTess3DCompressed tess3DData = this.m_oState.Tess3D;
                List<PRCVector3d> vertices = this.m_oState.VertexList;
                PRCTriangleFace triangle = new PRCTriangleFace();

                bool p0Available;
                int i0;
                ReadPosition(0, triangle, out i0, out p0Available);

                bool p1Available;
                int i1;
                ReadPosition(1, triangle, out i1, out p1Available);

                bool p2Available;
                int i2;
                ReadPosition(2, triangle, out i2, out p2Available);

                // Read Normal
                int currentFace = tess3DData.TriangleFaces[m_oState.TriangleIndex];
                m_oState.CurrentFaceIndex = currentFace;
                // With stored normals, a planar face reads one normal per face, on the lower of
                // the first two indices, while a non-planar face reads one normal per new corner.
                if (!tess3DData.MustRecalculateNormals)
                {
                    PRCVector3d x, y, z;
                    this.m_oState.CalculateLocalAxes(i0, i1, i2, out x, out y, out z);
                    if (tess3DData.IsFacePlanar[currentFace])
                    {
                        int index0 = Math.Min(i0, i1);
                        int index1 = Math.Max(i0, i1);
                        int index2 = i2;

                        var oldNormalVec3 = PRCVector3d.Cross(vertices[index1] - vertices[index0], vertices[index2] - vertices[index1]);
                        oldNormalVec3.Normalize();

                        uint normalIndex;
                        // Later triangles of the face reuse the cached normal and copy its
                        // reversal flag, inverting it when the stored face normal and this
                        // triangle's own normal give a negative angle.
                        if (m_oState.FaceNormalRead[currentFace])
                        {
                            normalIndex = m_oState.FaceNormalIndices[currentFace];
                            m_oState.Tess3D._normalIsReversed[m_oState.TriangleIndex] = m_oState.FaceNormalReversed[currentFace];

                            if (PRCVector3d.Angle(m_oState.FaceNormals[currentFace], oldNormalVec3) < 0)
                            {
                                m_oState.Tess3D._normalIsReversed[m_oState.TriangleIndex] = !m_oState.Tess3D._normalIsReversed[m_oState.TriangleIndex];
                            }
                        }
                        else
                        {
                            m_oState.FaceNormals[currentFace] = oldNormalVec3;
                            normalIndex = m_oState.ReadNormal(Math.Min(i0, i1), x, y, z);
                            m_oState.FaceNormalReversed[currentFace] = m_oState.Tess3D._normalIsReversed[m_oState.TriangleIndex];
                            m_oState.FaceNormalIndices[currentFace] = normalIndex;
                            m_oState.FaceNormalRead[currentFace] = true;
                        }
                        triangle.Corners[0].NormalIndex = normalIndex;
                        triangle.Corners[1].NormalIndex = normalIndex;
                        triangle.Corners[2].NormalIndex = normalIndex;
                    }
                    else
                    {
                        // Only corners with new positions read a normal here. Referenced corners
                        // keep whatever their copied corner carries.
                        if (!p0Available)
                        {
                            triangle.Corners[0].NormalIndex = this.m_oState.ReadNormal(i0, x, y, z);
                        }
                        if (!p1Available)
                        {
                            triangle.Corners[1].NormalIndex = this.m_oState.ReadNormal(i1, x, y, z);
                        }
                        if (!p2Available)
                        {
                            triangle.Corners[2].NormalIndex = this.m_oState.ReadNormal(i2, x, y, z);
                        }
                    }
                }

                // On textured faces each corner reads one flag. True selects an earlier offset of
                // that vertex through the next reference; false takes the next free offset, e.g.
                // 6, and moves the counter to 8.
                if (!tess3DData.HasNoTexture)
                {
                    if (tess3DData.AllFacesHaveTexture || tess3DData.FaceHasTexture[currentFace])
                    {
                        bool hasReferedParameter = false;
                        hasReferedParameter = tess3DData.CompressedTextureParameter.ReadBool();
                        if (hasReferedParameter)
                        {
                            triangle.Corners[0].TextureIndex[0] = this.m_oState.VertexTextures[i0][(int)tess3DData.CompressedTextureParameter.References[this.m_oState.TextureReferenceIndex++]];
                        }
                        else
                        {
                            this.m_oState.AddVetexTextureIndex(i0, m_oState.TextureParameterIndex);
                            triangle.Corners[0].TextureIndex[0] = m_oState.TextureParameterIndex++;
                            m_oState.TextureParameterIndex++;
                        }
                        hasReferedParameter = tess3DData.CompressedTextureParameter.ReadBool();
                        if (hasReferedParameter)
                        {
                            triangle.Corners[1].TextureIndex[0] = this.m_oState.VertexTextures[i1][(int)tess3DData.CompressedTextureParameter.References[this.m_oState.TextureReferenceIndex++]];
                        }
                        else
                        {
                            this.m_oState.AddVetexTextureIndex(i1, m_oState.TextureParameterIndex);
                            triangle.Corners[1].TextureIndex[0] = m_oState.TextureParameterIndex++;
                            m_oState.TextureParameterIndex++;
                        }
                        hasReferedParameter = tess3DData.CompressedTextureParameter.ReadBool();
                        if (hasReferedParameter)
                        {
                            triangle.Corners[2].TextureIndex[0] = this.m_oState.VertexTextures[i2][(int)tess3DData.CompressedTextureParameter.References[this.m_oState.TextureReferenceIndex++]];
                        }
                        else
                        {
                            this.m_oState.AddVetexTextureIndex(i2, m_oState.TextureParameterIndex);
                            triangle.Corners[2].TextureIndex[0] = m_oState.TextureParameterIndex++;
                            m_oState.TextureParameterIndex++;
                        }
                    }
                }

                int trindex = m_oState.TriangleList.Count;
                m_oState.AddTriangle(triangle);
                // All three edges are registered so that extend tasks can tell when an edge
                // already has two triangles.
                m_oState.CreateOrExtendTriangleEdge(i0, i1, trindex);
                m_oState.CreateOrExtendTriangleEdge(i1, i2, trindex);
                m_oState.CreateOrExtendTriangleEdge(i2, i0, trindex);
                int oldState = tess3DData.EdgeStatus[m_oState.TriangleIndex];
                // With recalculated normals this equals the reversal flag; with stored normals it
                // is the inverse.
                bool normalSwapFlag = (!tess3DData.MustRecalculateNormals ^ m_oState.Tess3D._normalIsReversed[m_oState.TriangleIndex]);
                PushRightNeighbor(triangle, normalSwapFlag);
                PushLeftNeighbor(triangle, normalSwapFlag);
                // Advances only after the pushes, which read EdgeStatus at the pre-increment
                // index, i.e. this triangle's own entry.
                this.m_oState.TriangleIndex++;
                // Lets the next extend task detect a change of face.
                this.m_oState.PreviousFaceIndex = currentFace;
                return 0;
            }
        }

        /// <summary>
        /// Decodes the triangle across a shared edge of an earlier triangle. Corners 0 and 1 copy
        /// the edge endpoints; only the third point is new or referenced.
        /// </summary>
        private class ExtendTriangleTask : ACreateTriangleTask
        {
            private int _edgeStartCorner;
            private int _edgeEndCorner;
            private int _thirdPointIndex;
            private PRCTriangleFace _neighborTriangle;

            public ExtendTriangleTask(TaskState pState, PRCTriangleFace pNeighborTriangle, int pEdgeStartCorner, int pEdgeEndCorner, int pThirdPointCorner) : base(pState)
            {
                this._edgeStartCorner = pEdgeStartCorner;
                this._edgeEndCorner = pEdgeEndCorner;
                this._thirdPointIndex = pThirdPointCorner;
                this._neighborTriangle = pNeighborTriangle;
            }

            public override int Execute()
            {
                PRCTess3DCompressed tess3DData = m_oState.Tess3D;
                List<PRCVector3d> vertices = this.m_oState.VertexList;
                PRCTriangleFace triangle = new PRCTriangleFace();

                // Index of Edge Start
                int i0 = (int)_neighborTriangle.Corners[_edgeStartCorner].PositionIndex;
                // CornerDict supplies the vertex's first corner as the template for the copy.
                triangle.Corners[0] = new PRCTriangleCorner(m_oState.CornerDict[(uint)i0]);
                // Index of Edge End
                int i1 = (int)_neighborTriangle.Corners[_edgeEndCorner].PositionIndex;
                triangle.Corners[1] = new PRCTriangleCorner(m_oState.CornerDict[(uint)i1]);
                int i2;
                // Skips without consuming any data when the edge already has a second triangle,
                // returning 1 so the loop simply continues.
                TriangleEdge te = m_oState.GetTriangleEdge(i0, i1);
                if (te != null)
                {
                    if (te.ExtendTriangleIndex != -1)
                    {
                        return 1;
                    }
                }

                bool p2Available;
                // Consumes one point flag, as NewTriangleTask does for each corner.
                m_oState.PointIndex++;
                p2Available = m_oState.Tess3D.PointIsReferenced[m_oState.PointIndex - 1];

                if (p2Available == true)
                {
                    int[] refs = m_oState.Tess3D.PointReferences;
                    i2 = refs[m_oState.ReferenceIndex++];
                    triangle.Corners[2] = new PRCTriangleCorner(m_oState.CornerDict[(uint)i2]);
                }
                else
                {
                    i2 = vertices.Count;
                    vertices.Add(this.ReadPointPosition(i0, i1)); //different from NextTask
                    triangle.Corners[2].PositionIndex = (uint)i2;
                    if (!m_oState.CornerDict.ContainsKey((uint)i2))
                        m_oState.CornerDict.Add((uint)i2, triangle.Corners[2]);
                }

                // A repeated vertex makes the triangle degenerate, and -1 ends decoding.
                if ((i0 == i2 || i0 == i1 || i1 == i2))
                {
                    // error case
                    return -1;
                }

                int currentFace = tess3DData.TriangleFaces[m_oState.TriangleIndex];
                m_oState.CurrentFaceIndex = currentFace;
                if (!tess3DData.MustRecalculateNormals)
                {
                    // Create a coordinate system using the calculating order.
                    PRCVector3d x, y, z;
                    this.m_oState.CalculateLocalAxes(i0, i1, i2, out x, out y, out z);
                    int index0 = Math.Min(i0, i1);
                    int index1 = Math.Max(i0, i1);
                    int index2 = i2;

                    var oldNormalVec3 = PRCVector3d.Cross(vertices[index1] - vertices[index0], vertices[index2] - vertices[index1]);
                    oldNormalVec3.Normalize();

                    // A planar face reads its normal on the third vertex and records it for all
                    // three vertices on this face.
                    if (tess3DData.IsFacePlanar[currentFace])
                    {
                        uint normalIndex;
                        if (m_oState.FaceNormalRead[currentFace])
                        {
                            normalIndex = m_oState.FaceNormalIndices[currentFace];
                            m_oState.Tess3D._normalIsReversed[m_oState.TriangleIndex] = m_oState.FaceNormalReversed[currentFace];

                            if (PRCVector3d.Angle(m_oState.FaceNormals[currentFace], oldNormalVec3) < 0)
                            {
                                m_oState.Tess3D._normalIsReversed[m_oState.TriangleIndex] = !m_oState.Tess3D._normalIsReversed[m_oState.TriangleIndex];
                            }
                        }
                        else
                        {
                            m_oState.FaceNormals[currentFace] = oldNormalVec3;
                            normalIndex = m_oState.ReadNormal(i2, x, y, z);
                            m_oState.FaceNormalReversed[currentFace] = m_oState.Tess3D._normalIsReversed[m_oState.TriangleIndex];
                            m_oState.FaceNormalIndices[currentFace] = normalIndex;
                            m_oState.FaceNormalRead[currentFace] = true;
                        }
                        triangle.Corners[0].NormalIndex = normalIndex;
                        triangle.Corners[1].NormalIndex = normalIndex;
                        triangle.Corners[2].NormalIndex = normalIndex;
                        // These records are per face only, so HasVertexNormalIndex becomes true
                        // for these vertices on this face.
                        m_oState.AddVertexNormalIndex(i0, normalIndex);
                        m_oState.AddVertexNormalIndex(i1, normalIndex);
                        m_oState.AddVertexNormalIndex(i2, normalIndex);
                    }
                    else
                    {
                        // Non-planar case: the third vertex reads a normal if it is new. The edge
                        // endpoints read normals when the face changed since the previous
                        // triangle, or when they lack one for this face. The lower vertex index
                        // always reads first, because the bits are consumed in order.
                        if (!p2Available)
                        {
                            triangle.Corners[2].NormalIndex = this.m_oState.ReadNormal(i2, x, y, z);
                        }

                        if (i1 < i0)
                        {
                            if (m_oState.CurrentFaceIndex != m_oState.PreviousFaceIndex)
                            {
                                // new area
                                triangle.Corners[1].NormalIndex = this.m_oState.ReadNormal(i1, x, y, z);
                                triangle.Corners[0].NormalIndex = this.m_oState.ReadNormal(i0, x, y, z);
                            }
                            else
                            {

                                if (!m_oState.HasVertexNormalIndex(i1, currentFace))
                                {
                                    triangle.Corners[1].NormalIndex = this.m_oState.ReadNormal(i1, x, y, z);
                                }
                                if (!m_oState.HasVertexNormalIndex(i0, currentFace))
                                {
                                    triangle.Corners[0].NormalIndex = this.m_oState.ReadNormal(i0, x, y, z);
                                }
                            }
                        }
                        else
                        {
                            if (m_oState.CurrentFaceIndex != m_oState.PreviousFaceIndex)
                            {
                                // new face
                                triangle.Corners[0].NormalIndex = this.m_oState.ReadNormal(i0, x, y, z);


                                triangle.Corners[1].NormalIndex = this.m_oState.ReadNormal(i1, x, y, z);
                            }
                            else
                            {
                                if (!m_oState.HasVertexNormalIndex(i0, currentFace))
                                {
                                    triangle.Corners[0].NormalIndex = this.m_oState.ReadNormal(i0, x, y, z);
                                }
                                if (!m_oState.HasVertexNormalIndex(i1, currentFace))
                                {
                                    triangle.Corners[1].NormalIndex = this.m_oState.ReadNormal(i1, x, y, z);
                                }
                            }
                        }
                    }
                }
                if (!tess3DData.HasNoTexture)
                {
                    if (tess3DData.AllFacesHaveTexture || tess3DData.FaceHasTexture[currentFace])
                    {
                        bool hasReferedParameter = false;
                        hasReferedParameter = tess3DData.CompressedTextureParameter.ReadBool();
                        if (hasReferedParameter)
                        {
                            triangle.Corners[0].TextureIndex[0] = this.m_oState.VertexTextures[i0][(int)tess3DData.CompressedTextureParameter.References[this.m_oState.TextureReferenceIndex++]];
                        }
                        else
                        {
                            this.m_oState.AddVetexTextureIndex(i0, m_oState.TextureParameterIndex);
                            triangle.Corners[0].TextureIndex[0] = m_oState.TextureParameterIndex++;
                            m_oState.TextureParameterIndex++;
                        }
                        hasReferedParameter = tess3DData.CompressedTextureParameter.ReadBool();
                        if (hasReferedParameter)
                        {
                            triangle.Corners[1].TextureIndex[0] = this.m_oState.VertexTextures[i1][(int)tess3DData.CompressedTextureParameter.References[this.m_oState.TextureReferenceIndex++]];
                        }
                        else
                        {
                            this.m_oState.AddVetexTextureIndex(i1, m_oState.TextureParameterIndex);
                            triangle.Corners[1].TextureIndex[0] = m_oState.TextureParameterIndex++;
                            m_oState.TextureParameterIndex++;
                        }
                        hasReferedParameter = tess3DData.CompressedTextureParameter.ReadBool();
                        if (hasReferedParameter)
                        {
                            triangle.Corners[2].TextureIndex[0] = this.m_oState.VertexTextures[i2][(int)tess3DData.CompressedTextureParameter.References[this.m_oState.TextureReferenceIndex++]];
                        }
                        else
                        {
                            this.m_oState.AddVetexTextureIndex(i2, m_oState.TextureParameterIndex);
                            triangle.Corners[2].TextureIndex[0] = m_oState.TextureParameterIndex++;
                            m_oState.TextureParameterIndex++;
                        }
                    }
                }

                int trindex = m_oState.TriangleList.Count;
                m_oState.AddTriangle(triangle);
                m_oState.CreateOrExtendTriangleEdge(i0, i1, trindex);
                m_oState.CreateOrExtendTriangleEdge(i1, i2, trindex);
                m_oState.CreateOrExtendTriangleEdge(i2, i0, trindex);
                int oldState = tess3DData.EdgeStatus[m_oState.TriangleIndex];
                bool normalSwapFlag = (!tess3DData.MustRecalculateNormals ^ m_oState.Tess3D._normalIsReversed[m_oState.TriangleIndex]);

                var oldMidPoint = vertices[i0] + vertices[i1] + vertices[i2];

                oldMidPoint /= 3.0;
                PRCVector3d _oldMiddleEdgePoint = (vertices[i0] + vertices[i1]) / 2.0;

                var edgeIndex0 = Math.Min(i0, i1);
                var edgeIndex1 = Math.Max(i0, i1);
                var edgeIndex2 = i2;

                var oldNormalVec32 = PRCVector3d.Cross(vertices[edgeIndex1] - vertices[edgeIndex0], vertices[edgeIndex2] - vertices[edgeIndex1]);
                oldNormalVec32.Normalize();

                Color oldColor = new Color(1f, 1f, 0.5f);
                if (normalSwapFlag)
                    oldColor = new Color(0.5f, 1f, 1f);

                PushRightNeighbor(triangle, normalSwapFlag);
                PushLeftNeighbor(triangle, normalSwapFlag);
                m_oState.TriangleIndex++;
                m_oState.PreviousFaceIndex = currentFace;

                return 0;
            }


            /// <summary>
            /// Places the new point in a frame on the shared edge: origin at the edge midpoint, x
            /// from the higher-index end toward the lower, y across the edge toward the neighbor's
            /// third point, z normal to both. E.g. lower end (0,0,0), higher (2,0,0), third (1,1,0)
            /// and delta (0,-1,0) give (1,-1,0).
            /// </summary>
            private PRCVector3d ReadPointPosition(int pEdgeStart, int pEdgeEnd)
            {
                PRCVector3d edgeStart;
                PRCVector3d edgeEnd;
                if (pEdgeEnd > pEdgeStart)
                {
                    edgeStart = m_oState.VertexList[(pEdgeStart)];
                    edgeEnd = m_oState.VertexList[(pEdgeEnd)];
                }
                else
                {
                    edgeStart = m_oState.VertexList[(pEdgeEnd)];
                    edgeEnd = m_oState.VertexList[(pEdgeStart)];
                }
                PRCVector3d thirdPoint = m_oState.VertexList[(int)_neighborTriangle.Corners[_thirdPointIndex].PositionIndex];
                PRCVector3d middleEdgePoint = (edgeEnd + edgeStart) * 0.5;
                PRCVector3d newXAxis = (-(edgeEnd - edgeStart));
                newXAxis.Normalize();
                PRCVector3d dirToThirdPointFromCenter = thirdPoint - middleEdgePoint;
                // -(d × x) equals x × d, normal to the plane of the edge and the third point. y =
                // z × x is then d's component across the edge, normalized.
                PRCVector3d tmpYAxis = -PRCVector3d.Cross(dirToThirdPointFromCenter, newXAxis);
                PRCVector3d newYAxis;
                // When the third point is collinear with the edge, y and z come from
                // CreateLocalAxes instead.
                if (Math.Abs(tmpYAxis.Norm) < PRCTess3DCompressed.ZERO)
                {
                    PRCTess3DCompressed.CreateLocalAxes(newXAxis, out newYAxis, out tmpYAxis);
                }
                else
                {
                    tmpYAxis.Normalize();
                    newYAxis = PRCVector3d.Cross(tmpYAxis, newXAxis);
                    if (Math.Abs(newYAxis.Norm) < PRCTess3DCompressed.ZERO)
                    {
                        PRCTess3DCompressed.CreateLocalAxes(newXAxis, out newYAxis, out tmpYAxis);
                    }
                    else
                    {
                        newYAxis.Normalize();
                    }
                }

                PRCVector3d point = this.m_oState.Tess3D.vPoints[this.m_oState.VPointIndex++];
                PRCVector3d translateToX = newXAxis * point.X;
                PRCVector3d translateToY = newYAxis * point.Y;
                PRCVector3d translateToZ = tmpYAxis * point.Z;

                PRCVector3d newVertex = middleEdgePoint + translateToX + translateToY + translateToZ;
                return newVertex;
            }
        }
    }
}
