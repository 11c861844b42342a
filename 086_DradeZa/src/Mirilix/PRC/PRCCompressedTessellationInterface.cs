/*
 * Wraps a native tessellation library: Init hands it raw tolerance, point, reference, edge-status
 * and normal-flag buffers, and the two public getters read its results back as managed lists. Each
 * getter asks the native side for a pointer and a byte length, copies that many bytes into a
 * managed array, then decodes it with a BinaryReader, so parsing never touches native memory after
 * the copy. Finish is the third native entry point and is passed straight through.
 */
#region Namespace Imports

using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.Meshing;

#endregion

namespace Mirilix.PRC
{
    public static class PRCCompressedTessellationInterface
    {
        /// <summary>
        /// Every DllImport here resolves against this one library name, so renaming the native file
        /// means changing only this constant.
        /// </summary>
        private const string PRCDLL = "PRCCompressedTessellation.dll";

        /// <summary>
        /// Because the parameters are raw pointers, the caller must keep every buffer pinned for
        /// the duration of the call; each count tells the native side how many elements the
        /// matching pointer covers.
        /// </summary>
        [DllImport(PRCDLL, EntryPoint = "Init")]
        public static extern unsafe void Init(
            double pTolerance,
            int* pPoints,
            int pPointCount,
            bool* pPointIsReference,
            int pPointIsReferenceCount,
            int* pPointReferences,
            int pPointReferenceCount,
            int pTriangleCount,
            byte* pEdgeStatus,
            bool* pNormalIsReversed,
            bool pMustRecalculateNormals);

        [DllImport(PRCDLL, EntryPoint = "GetTriangleFaces")] 
        private static extern void GetTriangleFaces(out IntPtr pFaces, out int pDataLength);

        [DllImport(PRCDLL, EntryPoint = "GetPositions")] 
        private static extern void GetPositions(out IntPtr pPositions, out int pDataLength);

        [DllImport(PRCDLL, EntryPoint = "Finish")]
        public static extern void Finish();

        public static List<TriangleFace> GetTriangleFaces()
        {
            GetTriangleFaces(out var faceData, out var length);

            var data = new byte[length];
            // Copying first gives the reader its own buffer, and a reported length of 0 simply
            // yields an empty list.
            Marshal.Copy(faceData, data, 0, length);

            List<TriangleFace> triangles = null;

            using (var stream = new MemoryStream(data))
            {
                using (var reader = new BinaryReader(stream))
                {
                    // Each record is 3 corners times 7 uint32 values, which is 84 bytes, so a
                    // length of 168 gives 2 triangles; any trailing bytes short of a full record
                    // are dropped by the integer division.
                    int triangleCount = length / (3 * 7 * sizeof(uint));
                    triangles = new List<TriangleFace>(triangleCount);

                    for (int index = 0; index < triangleCount; index++)
                    {
                        var trianglePath = new TriangleFace();

                        for (int tIndex = 0; tIndex < 3; tIndex++)
                        {
                            // Per corner the order is normal, position and diffuse, then four
                            // texture indices, read little-endian as BinaryReader does; changing
                            // this order misaligns every later field.
                            trianglePath.Corners[tIndex].NormalIndex = reader.ReadUInt32();
                            trianglePath.Corners[tIndex].PositionIndex = reader.ReadUInt32();
                            trianglePath.Corners[tIndex].DiffuseIndex = reader.ReadUInt32();

                            for (int textureIndex = 0; textureIndex < 4; textureIndex++)
                            {
                                trianglePath.Corners[tIndex].TextureIndex[textureIndex] = reader.ReadUInt32();
                            }
                        }

                        triangles.Add(trianglePath);
                    }
                }
            }

            return triangles;
        }

        public static List<BBVector3> GetPositions()
        {
            GetPositions(out var positionData, out var length);

            var data = new byte[length];
            Marshal.Copy(positionData, data, 0, length);

            List<BBVector3> positions = null;

            using (var stream = new MemoryStream(data))
            {
                using (var reader = new BinaryReader(stream))
                {
                    // Each position is three doubles, 24 bytes, in x, y, z order, so a length of
                    // 72 gives 3 positions.
                    int positionCount = length / (3 * sizeof(double));
                    positions = new List<BBVector3>(positionCount);

                    for (int index = 0; index < positionCount; index++)
                    {
                        var x = reader.ReadDouble();
                        var y = reader.ReadDouble();
                        var z = reader.ReadDouble();
                        positions.Add(new BBVector3(x, y, z));
                    }
                }
            }

            return positions;
        }
    }
}
