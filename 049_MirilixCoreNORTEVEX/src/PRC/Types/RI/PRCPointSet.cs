/*
 * A point set item (0xEC): base fields, a point count with that many 3D points, and user data.
 */
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX.PRC;

namespace Mirilix.Core.NORTEVEX.PRC.Types.RI
{
    public class PRCPointSet : APRCRepresentationItem
    {
        public uint PointCount { get; private set; }
        public BBVector3[] Points { get; private set; }
        public PRCUserData UserData { get; private set; }

        public PRCPointSet() : base(0xEC)
        {
            this.PointCount = 0;
            this.Points = null;
            this.UserData = null;
        }

        internal static PRCPointSet Read(PRCReader prcReader, bool pReadType = true)
        {
            if (pReadType && 0xEC != prcReader.ReadUnsignedInteger())
                return null;
            // No Indent or Dedent calls are made here.
            PRCPointSet retItem = new PRCPointSet();
            retItem.ReadBase(prcReader);
            retItem.PointCount = prcReader.ReadUnsignedInteger();
            List<BBVector3> points = new List<BBVector3>();
            // Reads exactly PointCount points. A count of 0 gives an empty array, not null.
            for (int i = 0; i < retItem.PointCount; ++i)
                points.Add(prcReader.ReadPoint3D());
            retItem.Points = points.ToArray();
            retItem.UserData = PRCUserData.Read(prcReader);
            return retItem;
        }
    
        /// <summary>
        /// Writing is not supported; calling this always throws.
        /// </summary>
        internal override void Write(PRCWriter pWriter)
        {
            throw new System.NotSupportedException();
        }
    }
}
