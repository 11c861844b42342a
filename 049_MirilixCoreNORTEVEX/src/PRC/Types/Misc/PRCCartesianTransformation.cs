
/*
 * Reads a Cartesian transformation (type 202) by delegating to PRCTransformation. Its matrix is
 * copied into the inherited TransformMatrix.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Misc
{
    public class PRCCartesianTransformation : APRCTransformation
    {
        public PRCTransformation Transform { get; private set; }

        public PRCCartesianTransformation() : base(202u)
        {

        }

        /// <summary>
        /// Pass pReadType false when the caller has already consumed the type code, as the base
        /// dispatcher does.
        /// </summary>
        public static PRCCartesianTransformation Read(PRCReader prcReader, bool pReadType = true)
        {
            if(pReadType && 202u !=  prcReader.ReadUnsignedInteger())
                return null;
            prcReader.Indent("CartesianTransformation");
            PRCCartesianTransformation retCT = new PRCCartesianTransformation();
            retCT.Transform = PRCTransformation.Read(prcReader, false);
            // Copying the matrix lets callers read TransformMatrix the same way for every
            // transformation subtype.
            retCT.TransformMatrix = retCT.Transform.TransformMatrix;
            prcReader.Dedent("CartesianTransformation");
            return retCT;
        }
    }
}
