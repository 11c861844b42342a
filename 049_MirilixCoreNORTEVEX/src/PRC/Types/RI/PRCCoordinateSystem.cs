/*
 * A coordinate system item (0xF0). It holds the base item fields, a transformation chosen by the
 * transformation dispatcher, and user data. GetMatrix exposes that transformation's matrix.
 */
using Mirilix.Core.NORTEVEX.PRC;
using Mirilix.Core.NORTEVEX.PRC.Types.Misc;

namespace Mirilix.Core.NORTEVEX.PRC.Types.RI
{
    public class PRCCoordinateSystem : APRCRepresentationItem
    {
        public APRCTransformation Transformation { get; private set; }
        public PRCUserData UserData { get; private set; }

        public PRCCoordinateSystem() : base(0xF0)
        {
            this.Transformation = null;
            this.UserData = null;
        }

        internal static PRCCoordinateSystem Read(PRCReader prcReader, bool pReadType = true)
        {
            if (pReadType && 0xF0 != prcReader.ReadUnsignedInteger())
                return null;
            prcReader.Indent("CoordinateSystem");
            PRCCoordinateSystem retItem = new PRCCoordinateSystem();
            retItem.ReadBase(prcReader);
            // The dispatcher consumes the transformation's own type code and returns null for an
            // unknown one. In that case GetMatrix throws when it dereferences Transformation.
            retItem.Transformation = APRCTransformation.Read(prcReader);
            retItem.UserData = PRCUserData.Read(prcReader);
            prcReader.Dedent("CoordinateSystem");
            return retItem;
        }

        public BBMatrix44 GetMatrix()
        {
            return this.Transformation.TransformMatrix;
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
