/*
 * Parses a point set continuation block: a name, a chain index and a range of new point indices.
 * The name is looked up among model resources, and a point set that is found is kept for
 * getU3DBlockPointSet. The range sets how many point descriptions are read, and each one is built
 * with its absolute index. Any exception during parsing is caught and reported through a debug
 * message, so the fields read before the failure keep their values.
 */
using System;
using Mirilix.Framework;

namespace Mirilix.U3D.Blocks
{
    internal class U3DBlockPointSetContinuation : U3DBlockCompressed
    {
        #region Properties

        private uint m_uiChainIndex;
        
        private uint m_uiNewBasePointSetStartingIndex;
        private uint m_uiNewBasePointSetEndingIndex;

        private U3DExtTypes.U3DPointDescription[] m_oNewPoints;

        #endregion

        public U3DBlockPointSetContinuation(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader) :
            base(pU3DFile, pType, pU3DReader)
        {
            if (pU3DReader == null)
            {
                this.Name = string.Empty;
                this.m_uiChainIndex = 0;
                this.m_uiNewBasePointSetStartingIndex = 0;
                this.m_uiNewBasePointSetEndingIndex = 0;
            }
        }

        private U3DBlockPointSet m_oU3DPointSet;
        internal U3DBlockPointSet getU3DBlockPointSet()
        {
            return this.m_oU3DPointSet;
        }
        private void setU3DBlockPointSet(U3DBlockPointSet p)
        {
            this.m_oU3DPointSet = p;
        }

        protected override void ParseData()
        {
            try
            {
                this.Name = ReadString();
                this.m_uiChainIndex = ReadU32();

                // A missing resource, or one that is not a point set, leaves the reference null
                // but does not stop parsing.
                U3DBlock block = m_oU3DFile.GetResource(U3DResourceType.ModelRes, this.Name);
                if (block is U3DBlockPointSet)
                {
                    this.setU3DBlockPointSet(block as U3DBlockPointSet);
                }
                else
                {
                    Redline.DoMessageDebug("Invalid PointSet");
                }

                this.m_uiNewBasePointSetStartingIndex = ReadU32();
                this.m_uiNewBasePointSetEndingIndex = ReadU32();

                // The count is end minus start, or 0 when end is below start, which keeps a
                // reversed range from producing a huge unsigned count.
                uint count = this.m_uiNewBasePointSetEndingIndex >= this.m_uiNewBasePointSetStartingIndex
                    ? this.m_uiNewBasePointSetEndingIndex - this.m_uiNewBasePointSetStartingIndex
                    : 0;
                this.m_oNewPoints = new U3DExtTypes.U3DPointDescription[count];

                // Indices are absolute, so slots are offset by the start; with start 5 and end 8,
                // points 5, 6 and 7 go to slots 0, 1 and 2.
                for (uint i = this.m_uiNewBasePointSetStartingIndex; i < this.m_uiNewBasePointSetEndingIndex; i++)
                {
                    this.m_oNewPoints[i - this.m_uiNewBasePointSetStartingIndex] = new U3DExtTypes.U3DPointDescription(this, i);
                }
            }
            catch (Exception ex)
            {
                // Parsing stops at the first exception, so any points after it stay null in
                // m_oNewPoints.
                Redline.DoMessageDebug("Invalid PointSet continuation: " + ex.Message);
            }
        }
    }
}
