using Mirilix.Core.Shared.ALGO;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Misc
{
    public class PRCCartesianTransformation : APRCTransformation
    {
        public PRCTransformation Transform { get; private set; }

        public PRCCartesianTransformation() : base(APRCType.TRANSFORMATION_CARTESIAN)
        {

        }

        public static PRCCartesianTransformation Read(PRCReader prcReader, bool pReadType = true)
        {
            if(pReadType && APRCType.TRANSFORMATION_CARTESIAN !=  prcReader.ReadUnsignedInteger())
                return null;
            prcReader.Indent("CartesianTransformation");
            PRCCartesianTransformation retCT = new PRCCartesianTransformation();
            retCT.Transform = PRCTransformation.Read(prcReader, false);
            retCT.TransformMatrix = retCT.Transform.TransformMatrix;
            prcReader.Dedent("CartesianTransformation");
            return retCT;
        }
    }
}
