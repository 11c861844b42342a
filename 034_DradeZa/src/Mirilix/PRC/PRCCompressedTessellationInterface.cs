/*
 * Wraps a native tessellation library. Init hands it raw mesh arrays through pointers, and the
 * helper methods read the results back as triangle faces and positions. Each helper asks the
 * native side for a pointer and a byte length, copies that many bytes into a managed array, and
 * then decodes fixed-size little-endian records with a BinaryReader. The helpers never call Init
 * or Finish themselves, so the caller must run that sequence around them.
 */
#region Using Directives

using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.Meshing;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;

#endregion

namespace Mirilix.PRC
{
    public static class PRCCompressedTessellationInterface
    {
        private const string PRCDLL = "PRCCompressedTessellation.dll";               

        /// <summary>
        /// Each pointer is paired with its element count, and the caller must keep every buffer
        /// pinned (for example with a fixed block) until the call returns, because the runtime does
        /// not marshal these pointers.
        /// </summary>
        [DllImport(PRCDLL)]
        public static extern unsafe void Init(Double pTolerance, Int32* pPoints, Int32 pPointCount, Boolean* pPointIsReference, Int32 pPointIsReferenceCount, Int32* pPointReferences, Int32 pPointReferenceCount,
                                              Int32 pTriangleCount, Byte* pEdgeStatus, Boolean* pNormalIsReversed, Boolean pMustRecalculateNormals);

        [DllImport(PRCDLL)]
        private static extern void GetTriangleFaces(out IntPtr pFaces, out Int32 pDataLength);

        [DllImport(PRCDLL)]
        private static extern void GetPositions(out IntPtr pPositions, out Int32 pDataLength);

        [DllImport(PRCDLL)]
        public static extern void Finish();

        #region "Helpers"

        public static List<TriangleFace> GetTriangleFaces()
        {
            IntPtr lBufferPointer;
            Int32 lDataLength;

            GetTriangleFaces(out lBufferPointer, out lDataLength);

            //Get Data
            Byte[] lBinaryData = new Byte[lDataLength];
            // The bytes are copied out at once, so the list built below no longer depends on the
            // native buffer after this point; a length of zero yields an empty list.
            Marshal.Copy(lBufferPointer, lBinaryData, 0, lDataLength);


            List<TriangleFace> lTriFaces = null;

            using (var lStream = new MemoryStream(lBinaryData))
            using (BinaryReader lReader = new BinaryReader(lStream))
            {
                //84 bytes per triangle ( 3 corners * (3 * 4byte uint + 4 * 4byte uint) )
                Int32 lTriangleFaceCount = lDataLength / 84;
                // Integer division drops a trailing partial record, so 170 bytes gives 2 faces and
                // leaves 2 bytes unread.
                lTriFaces = new List<TriangleFace>(lTriangleFaceCount);

                TriangleFace lFace;
                for (Int32 i = 0; i < lTriangleFaceCount; i++)
                {
                    lFace = new TriangleFace();

                    // Each corner is read in the order normal, position, diffuse, then four
                    // texture indices. This order must match the native layout exactly, or every
                    // later value shifts. The indexing also requires a new TriangleFace to already
                    // provide three corners with four texture slots each.
                    for (Int32 j = 0; j < 3; j++)
                    {
                        lFace.Corners[j].NormalIndex = lReader.ReadUInt32();
                        lFace.Corners[j].PositionIndex = lReader.ReadUInt32();
                        lFace.Corners[j].DiffuseIndex = lReader.ReadUInt32();

                        for (Int32 z = 0; z < 4; z++)
                        {
                            lFace.Corners[j].TextureIndex[z] = lReader.ReadUInt32();
                        }
                    }

                    lTriFaces.Add(lFace);
                }
            }

            return lTriFaces;
        }

        public static List<BBVector3> GetPositions()
        {
            IntPtr lBufferPointer;
            Int32 lDataLength;

            GetPositions(out lBufferPointer, out lDataLength);

            //Get Data
            Byte[] lBinaryData = new Byte[lDataLength];
            Marshal.Copy(lBufferPointer, lBinaryData, 0, lDataLength);


            List<BBVector3> lVectors = null;

            using (var lStream = new MemoryStream(lBinaryData))
            using (BinaryReader lReader = new BinaryReader(lStream))
            {
                //24bytes per vector (3 * 8byte dboule)
                Int32 lVectorCount = lDataLength / 24;
                // This follows the same pattern as the faces: 72 bytes gives 3 vectors, a
                // remainder below 24 bytes is ignored, and each vector is read as x, y, z.
                lVectors = new List<BBVector3>(lVectorCount);

                Double lX;
                Double lY;
                Double lZ;
                for (Int32 i = 0; i < lVectorCount; i++)
                {
                    lX = lReader.ReadDouble();
                    lY = lReader.ReadDouble();
                    lZ = lReader.ReadDouble();
                    lVectors.Add(new BBVector3(lX, lY, lZ));
                }
            }

            return lVectors;
        }

        #endregion
    }
}
