/*
 * A base mesh triangle made of one shading ID and three corners. It can be read from a CLOD mesh
 * continuation, built from new-face position info, or assembled from given parts, and it writes
 * itself back to a continuation.
 */
using Mirilix.U3D.Blocks.Compression;

namespace Mirilix.U3D.Blocks.U3DExtTypes
{
    public class U3DBaseFace
    {
        private uint m_iShadingID;
        public uint ShadingID
        {
            get { return m_iShadingID; }
            private set { m_iShadingID = value; }
        }

        private U3DBaseCornerInfo[] m_oCornerInfoArr; 
        public U3DBaseCornerInfo[] CornerInfoArr
        {
            get { return m_oCornerInfoArr; }
            private set { m_oCornerInfoArr = value; }
        }

        public U3DBaseFace(U3DBlockCLODMeshContinuation pU3DBlockCLODBaseMeshContinuation)
        {
            // The shading ID is read with the cMotionSignTime context, and Write uses the same
            // context, so the two must match.
            ShadingID = pU3DBlockCLODBaseMeshContinuation.ReadCompressedU32(U3DContexts.cMotionSignTime);
            CornerInfoArr = new U3DBaseCornerInfo[3];
            for (int i = 0; i < 3; i++)
            {
                CornerInfoArr[i] = new U3DBaseCornerInfo(pU3DBlockCLODBaseMeshContinuation);
            }
        }

        public U3DBaseFace(U3DNewFacePositionInfo pU3dNewFacePositionInfo)
        {
            ShadingID = pU3dNewFacePositionInfo.ShadingID;
            CornerInfoArr = new U3DBaseCornerInfo[3];
            for(int i=0; i<3; i++)
            {
                CornerInfoArr[i] = new U3DBaseCornerInfo();
            }
            // Only the positions come from the new-face info; the other corner indices stay 0 and
            // the texture coordinates stay empty.
            CornerInfoArr[0].PositionIndex = pU3dNewFacePositionInfo.CornerA;
            CornerInfoArr[1].PositionIndex = pU3dNewFacePositionInfo.CornerB;
            CornerInfoArr[2].PositionIndex = pU3dNewFacePositionInfo.CornerC;
        }

        public U3DBaseFace(uint shadingID, U3DBaseCornerInfo[] cornerInfoArr)
        {
            ShadingID = shadingID;
            // The array is stored as passed, and Write expects it to hold at least three corners.
            CornerInfoArr = cornerInfoArr;
        }

        public void Write(U3DBlockCLODMeshContinuation pU3DBlockCLODBaseMeshContinuation)
        {
            pU3DBlockCLODBaseMeshContinuation.WriteCompressedU32(U3DContexts.cMotionSignTime, ShadingID);
            for (int i = 0; i < 3; i++)
            {
                CornerInfoArr[i].Write(pU3DBlockCLODBaseMeshContinuation);
            }
        }
    }
}
