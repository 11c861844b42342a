/*
 * A triangle of the base mesh: a shading ID plus exactly three corner records. It is built from a
 * CLOD continuation stream, from a new-face position record, from a ready corner array, or from
 * three position indices. Write emits the shading ID and then the three corners in order, and each
 * corner uses that shading ID to decide which of its indices are present. Clone deep-copies the
 * corners.
 */
using Mirilix.NORTEVEX.U3D.Blocks.Compression;

namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    public class U3DBaseFace
    {
        // Read in the data using the correct context.
        public uint ShadingID { get; private set; }
        public U3DBaseCornerInfo[] CornerInfoArr { get; private set; }

        public U3DBaseFace(U3DBlockCLODMeshContinuation pU3DBlockCLODBaseMeshContinuation)
        {
            // The shading ID is read before the corners because each corner's layout depends on
            // it.
            ShadingID = pU3DBlockCLODBaseMeshContinuation.ReadCompressedU32(U3DContexts.cMotionSignTime);
            CornerInfoArr = new U3DBaseCornerInfo[3];
            for (int i = 0; i < 3; i++)
            {
                CornerInfoArr[i] = new U3DBaseCornerInfo(ShadingID, pU3DBlockCLODBaseMeshContinuation);
            }
        }

        public U3DBaseFace(U3DNewFacePositionInfo pU3dNewFacePositionInfo)
        {
            ShadingID = pU3dNewFacePositionInfo.ShadingID;
            CornerInfoArr = new U3DBaseCornerInfo[3];
            for (int i = 0; i < 3; i++)
            {
                CornerInfoArr[i] = new U3DBaseCornerInfo();
            }
            // Only position indices are set here. The other indices stay zero and the texture
            // arrays stay empty.
            CornerInfoArr[0].PositionIndex = pU3dNewFacePositionInfo.CornerA;
            CornerInfoArr[1].PositionIndex = pU3dNewFacePositionInfo.CornerB;
            CornerInfoArr[2].PositionIndex = pU3dNewFacePositionInfo.CornerC;
        }

        /// <summary>
        /// The array is stored as given, not copied. Clone, Write and ToString index entries 0 to
        /// 2, so it needs three corners.
        /// </summary>
        public U3DBaseFace(uint shadingID, U3DBaseCornerInfo[] cornerInfoArr)
        {
            ShadingID = shadingID;
            CornerInfoArr = cornerInfoArr;
        }

        public U3DBaseFace(uint pShadingID, uint pPositionIndex0, uint pPositionIndex1, uint pPositionIndex2)
        {
            ShadingID = pShadingID;
            CornerInfoArr = new U3DBaseCornerInfo[3];
            for (int i = 0; i < 3; i++)
            {
                CornerInfoArr[i] = new U3DBaseCornerInfo();
            }
            CornerInfoArr[0].PositionIndex = pPositionIndex0;
            CornerInfoArr[1].PositionIndex = pPositionIndex1;
            CornerInfoArr[2].PositionIndex = pPositionIndex2;
        }

        public U3DBaseFace Clone()
        {
            U3DBaseCornerInfo[] cornerInfoArr = new U3DBaseCornerInfo[3];
            // Each corner is cloned so that edits to the copy's corners, including their texture
            // index arrays, leave the original face unchanged.
            cornerInfoArr[0] = CornerInfoArr[0].Clone();
            cornerInfoArr[1] = CornerInfoArr[1].Clone();
            cornerInfoArr[2] = CornerInfoArr[2].Clone();

            U3DBaseFace rNew = new U3DBaseFace(ShadingID, cornerInfoArr);
            return rNew;
        }

        public void Write(U3DBlockCLODMeshContinuation pU3DBlockCLODBaseMeshContinuation)
        {
            // Writes the shading ID first and then the corners, matching the reading constructor's
            // order.
            pU3DBlockCLODBaseMeshContinuation.WriteCompressedU32(U3DContexts.cMotionSignTime, ShadingID);
            for (int i = 0; i < 3; i++)
            {
                CornerInfoArr[i].Write(pU3DBlockCLODBaseMeshContinuation, ShadingID);
            }
        }

         public override string ToString()
         {
             return "U3DBaseFace: ("
             + CornerInfoArr[0].PositionIndex + ","
             + CornerInfoArr[1].PositionIndex + ","
             + CornerInfoArr[2].PositionIndex + ")";
         }
    }
}
