/*
 * Reads a coordinate system item in three steps: the shared base fields, then a transformation,
 * then user data. GetMatrix exposes the transformation's matrix.
 */
using Mirilix.NORTEVEX.PRC.Content.These;

namespace Mirilix.NORTEVEX.PRC.Types.RI
{
    public class PRCCoordinateSystem : APRCRepresentationItem
    {
        public Misc.APRCTransformation Transformation { get; private set; }

        public PRCUserData UserData { get; private set; }


        public PRCCoordinateSystem() : base(PRCType.RI_COORDINATE_SYSTEM)
        {
            Transformation = null;
            UserData = null;
        }

        internal static PRCCoordinateSystem Read(PRCReader prcReader, bool pReadType = true)
        {
            // With pReadType true the tag is read here, and any other tag yields null. The
            // dispatcher passes false because it has already read the tag.
            if (pReadType && (prcReader.ReadUnsignedInteger() != PRCType.RI_COORDINATE_SYSTEM))
                return null;

            prcReader.Indent("CoordinateSystem");

            var coordinateSystem = new PRCCoordinateSystem();

            coordinateSystem.ReadBase(prcReader);
            coordinateSystem.Transformation = Misc.APRCTransformation.Read(prcReader);
            coordinateSystem.UserData = PRCUserData.Read(prcReader);

            prcReader.Dedent("CoordinateSystem");

            return coordinateSystem;
        }

        public BBMatrix44 GetMatrix()
        {
            // Transformation is null until Read sets it, so this needs an instance produced by
            // Read.
            return Transformation.TransformMatrix;
        }

        internal override void Write(PRCWriter pWriter)
        {
            throw new System.NotSupportedException();
        }
    }
}
